/*
 * Animator state behaviour for a climb in which the character first hangs from a ledge and waits
 * for input. OnStateUpdate advances a step counter through a timed approach to the hang point, the
 * hang, where motion and jump input are read, the pull-up, a teleport to the ledge top and the
 * Base trigger. Pulling back while hanging instead records ActiveFixed and fires the Fall trigger.
 * Animation changes and each frame's pose are sent to the Recorder as commands, and OnStateExit
 * restores physics whichever way the state is left.
 */
using UnityEngine;

namespace Player
{
    public class PlayerClimbLock : StateMachineBehaviour
    {
        [SerializeField] private AudioClip m_climbSound;

        private Controller s_controller;
        private Entity s_entity;
        private Animator s_animator;
        private Physic s_physic;
        private Recorder s_rec;
        private Rigidbody s_rb;
        private Transform m_transform;
        private ParameterClimb m_param;
        private int m_step;
        private float m_time;

        private void Init(Animator _animator)
        {
            s_controller = _animator.GetComponent<Controller>();
            s_animator = _animator;
            s_entity = _animator.GetComponentInChildren<Entity>();
            s_rec = _animator.GetComponent<Recorder>();
            s_physic = s_entity.physic;
            s_rb = s_entity.rb;
            m_transform = s_entity.transform;
        }

        private void OrientePlayer()
        {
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

        private float MotionValue()
        {
            // Turns stick input into a world direction on the physic's reference axes and returns
            // how much of it points the way the character faces. Example: if m_refForward is a
            // unit vector equal to the facing, full forward input gives 1 and full back gives -1.
            // Inputs shorter than 0.1 (squared length 0.01) give 0.
            Vector2 value = TheInput.Motion();
            Vector3 direction = s_physic.m_refForward * value.y + s_physic.m_refRight * value.x;
            if (direction.sqrMagnitude > 0.01f)
            {
                return Vector3.Dot(direction, m_transform.forward);
            }
            return 0.0f;
        }

        private void UpdateToRecord()
        {
            Vector3 pos = m_transform.position;
            Quaternion rotation = m_transform.rotation;
            // Unlike the big climb, the recorded pose is applied directly rather than eased by a
            // percent.
            s_rec.ToRec(new Command((Entity en) => { en.rb.MovePosition(pos); en.rb.MoveRotation(rotation); }), null);
        }

        private void UpdateRefCam(bool type)
        {
            if (type)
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
            m_param = s_physic.Param_Climb;
            m_step = 0;
            s_rb.isKinematic = true;
            // Clears Fall so the hang starts without a pending fall, then records the hanging
            // setup: LockClimb on, Wake and OnGround off.
            animator.SetBool("Fall", false);
            s_rec.ToRec(new Command((Entity en) => { en.animController.ActiveLockClimb(); en.animController.DesactiveWake(); en.animController.DesactiveOnGround(); }), s_entity);
            m_param.posInit.y = m_param.posFinal.y - 1.8f;
            // The approach lasts 0.5 s, even if the hang point is reached sooner.
            m_time = 0.5f;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!s_physic.CanBeUpdate())
            {
                return;
            }

            m_time -= Time.deltaTime;

            OrientePlayer();
            if (m_step == 0)
            {
                Vector3 vDir = m_param.posInit + m_param.obj.position - m_transform.position;
                float dist = vDir.magnitude;
                // After 0.5 s the character snaps to the hang point and starts hanging. Until then
                // it moves SpeedMove units per second toward the point, snapping early once within
                // one frame's travel.
                if (m_time <= 0.0f)
                {
                    m_transform.position = m_param.posInit + m_param.obj.position;
                    m_step++;
                    m_time = 1.04f;
                }

                if (dist <= TheData.SpeedMove * Time.deltaTime)
                {
                    m_transform.position = m_param.posInit + m_param.obj.position;
                }
                else
                {
                    m_transform.position += (vDir / dist) * TheData.SpeedMove * Time.deltaTime;
                }
            }
            else if (m_step == 1)
            {
                float motion = MotionValue();
                m_transform.position = m_param.posInit + m_param.obj.position;
                // Jump, or forward input beyond 0.01, starts the pull-up with a 1.06 s timer;
                // backward input below -0.01 drops the character.
                if (TheInput.JumpActive() || motion > 0.01f)
                {
                    m_step++;
                    TheSounds.PlayClip(m_climbSound, "Action");
                    s_rec.ToRec(new Command((Entity en) => { en.animController.ActiveWake(); }), s_entity);
                    m_time = 1.06f;
                }
                else if(motion < -0.01f)
                {
                    s_rec.ToRec(new Command((Entity en) => { en.animController.ActiveFixed(); }), s_entity);
                    s_animator.SetTrigger("Fall");
                    // Returns before the camera and pose updates below.
                    return;
                }
            }
            else if (m_step == 2)
            {
                m_transform.position = m_param.posInit + m_param.obj.position;
                if (m_time <= 0.0f)
                {
                    Vector3 posFinal = m_param.posFinal + m_param.obj.position;
                    // When the teleport is recorded, the camera reference jumps to 80% of its
                    // usual offset.
                    s_entity.refCam.localPosition = TheData.OffsetRefCam * 0.8f;
                    s_rec.ToRec(new Command((Entity en) => { en.transform.position = posFinal; en.animController.ActiveWake(); en.animController.ActiveOnGround(); }), s_entity);
                    m_step++;
                    m_time = 0.25f;
                }
            }
            else if (m_step == 3)
            {
                // Pulls the camera reference halfway toward the hips here; UpdateRefCam(false)
                // below then eases it 30% back toward the offset in the same frame.
                s_entity.refCam.position = Vector3.Lerp(s_entity.refCam.position, s_entity.hips.position, 0.5f);
                m_transform.position = m_param.posFinal + m_param.obj.position;
                if (m_time <= 0.0f)
                {
                    m_step++;
                }
            }
            else if(m_step == 4)
            {
                m_step++;
                // Unlike the big climb, physics is restored in OnStateExit rather than here.
                s_animator.SetTrigger("Base");
            }

            UpdateRefCam((m_step < 3));

            if ((m_step < 3))
            {
                UpdateToRecord();
            }
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            // Runs on any exit, including a fall from step 1, so the body leaves the state
            // non-kinematic and LockClimb is also cleared in the recorded timeline.
            s_rb.isKinematic = false;
            s_rec.ToRec(new Command((Entity en) => { en.animController.c_animator.ResetTrigger("LockClimb"); }), s_entity);
        }
    }
}
