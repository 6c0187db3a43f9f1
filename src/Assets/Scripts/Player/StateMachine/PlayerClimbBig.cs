/*
 * Animator state behaviour that scripts a tall climb. It moves the character to a hang point below
 * the ledge, triggers the climb animation, then teleports the character onto the ledge top and
 * returns it to physics. OnStateUpdate advances a step counter with per-step timers. Animation
 * triggers, the teleport and each frame's pose are also sent to the Recorder as commands.
 * Positions in ParameterClimb are offsets from the climbed object's position, so the route moves
 * with that object.
 */
using UnityEngine;

namespace Player
{
    public class PlayerClimbBig : StateMachineBehaviour
    {
        [SerializeField] private AudioClip m_climbSound;
        private Entity s_entity;
        private Animator s_animator;
        private Physic s_physic;
        private Recorder s_rec;
        private Rigidbody s_rb;
        private Transform m_transform;
        private AnimatorStateInfo m_prevState;
        private ParameterClimb m_param;
        private int m_step;
        private float m_time;

        /// <summary>
        /// Caches the components on the first state entry; a null s_entity is what OnStateEnter
        /// checks to decide whether this has run.
        /// </summary>
        private void Init(Animator _animator)
        {
            s_animator = _animator;
            s_entity = _animator.GetComponentInChildren<Entity>();
            s_rec = _animator.GetComponent<Recorder>();
            s_physic = s_entity.physic;
            s_rb = s_entity.rb;
            m_transform = s_entity.transform;
        }

        private void OrientePlayer()
        {
            // Signed yaw from the current facing to facing the wall (-normal), capped per frame.
            // Example: with a 5-degree cap this frame, an angle of 12 turns 5 and an angle of 3
            // turns exactly 3, so the turn never overshoots.
            float angle = Vector3.SignedAngle(m_transform.forward, -m_param.normal, m_transform.up);
            if (Mathf.Abs(angle) < TheData.SpeedRotation * Time.deltaTime)
            {
                m_transform.RotateAround(m_transform.position, m_transform.up, angle);
            }
            else
            {
                m_transform.RotateAround(m_transform.position, m_transform.up, Mathf.Sign(angle) * TheData.SpeedRotation * Time.deltaTime);
            }
        }

        private void UpdateToRecord()
        {
            Vector3 pos = m_transform.position;
            Quaternion rotation = m_transform.rotation;
            // Records a command that eases an entity toward this frame's pose by the given
            // percent. It is recorded with a null entity, unlike the one-shot commands.
            s_rec.ToRec(new CommandSequenced
                (
                       (Entity en, float percent) => 
                       {
                           en.rb.MovePosition(Vector3.Lerp(en.transform.position, pos, percent));
                           en.rb.MoveRotation(Quaternion.Lerp(en.transform.rotation, rotation, percent)); 
                       }
                ), null);
        }

        /// <summary>
        /// true pulls the camera reference 30% of the way to the hips each frame; false eases its
        /// local position 30% back toward TheData.OffsetRefCam.
        /// </summary>
        private void UpdateRefCam(bool type)
        {
            if(type)
            {
                s_entity.refCam.position = Vector3.Lerp(s_entity.refCam.position, s_entity.hips.position, 0.3f);
            }
            else
            {
                s_entity.refCam.localPosition = Vector3.Lerp(s_entity.refCam.localPosition, TheData.OffsetRefCam, 0.3f);
            }
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (s_entity == null)
            {
                Init(animator);
            }
            m_param  = s_physic.Param_Climb;
            m_step = 0;
            // Kinematic, so gravity and collisions do not move the body while the script positions
            // it; step 4 restores this.
            s_rb.isKinematic = true;
            s_rec.ToRec(new Command((Entity en) => { en.animController.DesactiveWake(); }), s_entity);
            // Places the hang point 1.8 units below the ledge top, whatever height ParameterClimb
            // held.
            m_param.posInit.y = m_param.posFinal.y - 1.8f;
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!s_physic.CanBeUpdate())
            {
                return;
            }

            // The recording input stops an active recording mid-climb.
            if (TheInput.GhostRecDown() && s_rec.isRecording)
            {
                s_rec.Stop();
            }

            // Counts down every frame, so each step's timer runs from the moment it is set.
            m_time -= Time.deltaTime;

            OrientePlayer();
            if (m_step == 0)
            {
                Vector3 vDir = m_param.posInit + m_param.obj.position - m_transform.position;
                float dist = vDir.magnitude;
                // Snaps to the hang point once it is within one frame's travel; otherwise moves
                // SpeedMove units per second toward it. Arrival plays the sound, records the
                // BigClimb trigger and waits 1.04 s in step 2.
                if (dist <= TheData.SpeedMove * Time.deltaTime)
                {
                    TheSounds.PlayClip(m_climbSound, "Action");
                    m_transform.position = m_param.posInit + m_param.obj.position;
                    m_step = 2;
                    m_prevState = s_entity.animController.GetNextStateInfo(0);
                    s_rec.ToRec(new Command((Entity en) => { en.animController.ActiveBigClimb(); }), s_entity);
                    m_time = 1.04f;
                }
                else
                {
                    m_transform.position += (vDir / dist) * TheData.SpeedMove * Time.deltaTime;
                }
            }
            else if (m_step == 1)
            {
                m_transform.position = m_param.posInit + m_param.obj.position;
                if (m_prevState.shortNameHash == s_entity.animController.GetCurrentStateInfo(0).shortNameHash)
                {
                    m_prevState = s_entity.animController.GetNextStateInfo(0);
                    m_step++;
                    m_time = 1.5f;
                }
            }
            else if (m_step == 2)
            {
                // Holds at the hang point while the animation plays. When the timer ends, a
                // recorded command teleports the entity to the ledge top and sets Wake and
                // OnGround, and the camera reference jumps to half its usual offset.
                m_transform.position = m_param.posInit + m_param.obj.position;
                if (m_time <= 0.0f)
                {
                    Vector3 posFinal = m_param.posFinal + m_param.obj.position;
                    s_entity.refCam.localPosition = TheData.OffsetRefCam * 0.5f;
                    s_rec.ToRec(new Command((Entity en) => { en.transform.position = posFinal; en.animController.ActiveWake(); en.animController.ActiveOnGround(); }), s_entity);
                    m_time = 0.25f;
                    m_step++;
                }
            }
            else if (m_step == 3)
            {
                // Holds on the ledge top for 0.25 s before releasing.
                m_transform.position = m_param.posFinal + m_param.obj.position;
                if (m_time <= 0.0f)
                {
                    m_step++;
                }
            }
            else if (m_step == 4)
            {
                // The step becomes 5, so this runs once and later updates only ease the camera
                // back.
                m_step++;
                s_animator.SetTrigger("Base");
                s_rb.isKinematic = false;
                s_animator.ResetTrigger("BigClimb");
            }

            // Steps 0 to 2 track the hips and record the pose; from step 3 on, the teleport
            // command has already placed the entity.
            UpdateRefCam((m_step < 3));

            if ((m_step < 3))
            {
                UpdateToRecord();
            }
        }
    }
}
