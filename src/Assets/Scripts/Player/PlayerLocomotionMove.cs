/*
 * Animator state behaviour for ground movement. The first entry caches components from the
 * animator object and creates a looping footstep source; every entry resets timers and records an
 * on-ground command. Each update reads input, may fire Push, Climb, Jump, Fall or Idle triggers,
 * and sets horizontal velocity along the physic's reference axes plus any moving floor's velocity.
 * It then derives the motion value that drives footstep volume, turns the character toward its
 * velocity and sends position, rotation and motion to the Recorder. While paused it freezes the
 * rigidbody and footsteps and skips the rest.
 */
using System;
using UnityEngine;

using EX;

namespace Player {

public class PlayerLocomotionMove : StateMachineBehaviour {

    #region Attributes

    //Private values of components
    private Animator m_animator;
    private AnimatorController m_animController;
    private Controller m_controller;
    private Entity m_entity;
    private Physic m_physic;
    private Recorder m_rec;
    private Rigidbody m_rb;
    private Transform m_transform;

    //Private values for movement
    private float m_angle;
    /// <summary>
    /// Countdown before an automatic climb while jump is held next to a climbable obstacle.
    /// </summary>
    private float m_tAuto;
    private Vector3 m_direction;
    private Vector3 m_velocity;
    private RaycastHit m_futurContact;
    /// <summary>
    /// Time left off the ground before Fall is triggered.
    /// </summary>
    private float m_fallTime;
    /// <summary>
    /// True once an obstacle that is not auto-climbed right away was seen and the hold countdown
    /// started.
    /// </summary>
    private bool m_detect;

    [SerializeField]
    private AudioClip m_footStepClip;
    private AudioSource m_audioSource;
    private float m_motion;
    private Vector3 m_prevPos;
    private float m_wait = 6f;

    /// <summary>
    /// True while a button already held on entry is still held, so that press does not act in this
    /// state.
    /// </summary>
    private bool m_ignoreAction;
    private bool m_ignoreJump;

    #endregion

    #region Callbacks

    private void Init(Animator animator)
    {
        m_controller = animator.GetComponent<Controller>();
        m_animator = animator;
        m_entity = animator.GetComponentInChildren<Entity>();
        m_rec = animator.GetComponent<Recorder>();

        m_physic = m_entity.physic;
        m_rb = m_entity.rb;
        m_animController = m_entity.animController;
        m_transform = m_entity.transform;

        m_audioSource = TheSounds.AddSource(m_footStepClip, "Ambiant");
        m_audioSource.loop = true;

        // Runs once per behaviour instance because Init is guarded in OnStateEnter, so the
        // subscription is added once.
        LoadNextLevel.onTriggerNextLevel += m_audioSource.Stop;
	}

    //Behaviour of enter the state for init
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		//If it's the first time you enter the state, are made of initialization
        if(m_controller == null) { Init(animator); }

        m_velocity = Vector3.zero;
        m_tAuto = TheData.AutoClimb;
        m_wait = UnityEngine.Random.Range(10f, 20f);
        m_detect = false;
        m_fallTime = TheData.FallTime;

        m_physic.IsGrounded();
        m_prevPos = m_transform.position;

        m_rec.ToRec(new Command(en => { en.animController.ActiveOnGround(); }), m_entity);

        // Buttons already down on entry are ignored until released; see BaseInput.
        m_ignoreAction = TheInput.ActionDown() || TheInput.ActionActive();
        m_ignoreJump = TheInput.JumpDown() || TheInput.JumpActive();

        m_audioSource.Play();
    }

    private void UpdateRefCam() {

        // Moves halfway toward the target offset each update, so the gap halves every frame.
        m_entity.refCam.localPosition = Vector3.Lerp(m_entity.refCam.localPosition, TheData.OffsetRefCam, 0.5f);
    }

    //Behaviour of state during the update
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reapplied every update because the pause path below sets FreezeAll.
        m_rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

        if(ToolBox.gameIsPaused || ToolBox.gameIsInCutScene) {

            m_rb.constraints = RigidbodyConstraints.FreezeAll;
            m_audioSource.Pause();
            m_animController.SetMotion(0f);
            // Keeping the previous position current means motion after resuming is measured from
            // where the pause ended.
            m_prevPos = m_transform.position;
            m_motion = 0f;

            return;
        }

        if(!m_audioSource.isPlaying) {

            m_audioSource.UnPause();
        }

        //Check player input
        BaseInput();
        UpdateRefCam();

        //Get the weight informations
        m_velocity = TheData.SpeedMove * ( m_direction.z*m_physic.m_refForward + m_physic.m_refRight*m_direction.x ).normalized;
        m_angle = Vector3.SignedAngle(m_transform.forward, m_velocity, m_transform.up);

        m_rb.velocity = m_velocity + Vector3.up*m_rb.velocity.y;
        // m_motion here is still the squared raw input set in BaseInput; the distance-based value
        // is computed below.
        m_animator.SetFloat("Motion", m_motion);

        //Check if we take the ground
        if(m_physic.FindGround && m_physic.m_hitGround.rigidbody != null) {

            Rigidbody floor = m_physic.m_hitGround.rigidbody;
            
            float lateralVelocity = Vector3.Dot(floor.velocity, m_transform.right);
            // Floor velocity along the character's forward is added only when it and the
            // character's forward velocity have the same sign; lateral floor velocity is always
            // added.
            float forwardVelocity = Vector3.Dot(floor.velocity, m_transform.forward) * Vector3.Dot(m_rb.velocity, m_transform.forward) > 0f ? Vector3.Dot(floor.velocity, m_transform.forward) : 0f;

            m_rb.velocity = new Vector3(m_rb.velocity.x, floor.velocity.y, m_rb.velocity.z) + lateralVelocity*m_transform.right + m_transform.forward*forwardVelocity;
        }

        //Keep sync for motion, audiosource and rotation
        m_motion = Mathf.Sqrt((m_prevPos - m_transform.position).magnitude / Time.deltaTime / TheData.SpeedMove);
        m_prevPos = m_transform.position;

        m_audioSource.volume = Mathf.Clamp(m_motion, 0, 1);

        OrientePlayer();
        UpdateToRecord();

        // The fall timer refills while grounded and counts down in the air; at zero Fall is
        // triggered.
        if( m_physic.IsGrounded() ) { m_fallTime = TheData.FallTime; }
        else { m_fallTime -= Time.deltaTime; }

		//If the player fall check if we trigger the fall animation
        if(m_fallTime <= 0) { m_animator.SetTrigger("Fall"); }

        // Counts down only while a tall obstacle is detected and jump is held; otherwise it goes
        // back to AutoClimb.
        m_tAuto = m_detect && TheInput.JumpActive() ? m_tAuto - Time.deltaTime : TheData.AutoClimb;

		//Detect if a player climb in enough speed
        if(m_physic.DetectClimb(true) && m_motion > 0.001f) {

            // A low obstacle (at most HeightAuto) climbs at once when input points mostly along
            // the facing; other cases start the hold countdown on first sight and climb when it
            // runs out.
            if(m_physic.HeightClimb() <= TheData.HeightAuto && Vector3.Dot(m_direction, m_transform.forward) > .25f) { m_animator.SetTrigger("Climb"); }
            else {

                if(m_detect == false) {

                    m_tAuto = .5f;
                    m_detect = true;
                }
                else {

                    if(m_tAuto <= 0f) {

                        m_detect = false;
                        m_animator.SetTrigger("Climb");
                    }
                }
            }
        }
    }

    //Behaviour of exit the state for deinit
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_audioSource.Stop();
    }

    #endregion

    #region Methods

    //Method for capt the input values
    private void BaseInput() {

        //Init values
        m_direction.y = 0.0f;
        m_direction.z = TheInput.RawVerticalMotion();
        m_direction.x = TheInput.RawHorizontalMotion();
        m_motion = m_direction.sqrMagnitude;
        
        // Once a held button is released the ignore flag clears and never comes back until the
        // next entry.
        m_ignoreAction = m_ignoreAction ? TheInput.ActionActive() : false;
        m_ignoreJump = m_ignoreJump ? TheInput.JumpActive() : false;

        // Push needs a pushable target, a fresh action press, no action carried over from the push
        // state and ground contact.
        if(m_controller.CanPush() && !m_ignoreAction && (TheInput.ActionActive() || TheInput.ActionDown()) && !m_controller.FromAction && m_physic.IsGrounded()) { m_animator.SetTrigger("Push"); }

        if(!m_ignoreJump) {
            if(TheInput.JumpActive() || TheInput.JumpDown()) {
                // Jumping at a climbable obstacle taller than HeightAuto climbs instead of
                // jumping.
                if(m_physic.DetectClimb(true) && m_physic.HeightClimb() > TheData.HeightAuto) {

                    m_animator.SetTrigger("Climb");
                }
                else {
                    if(m_physic.IsGrounded() && m_physic.DetectJump()) { m_animator.SetTrigger("Jump"); }
                }
            }
        }

        // The O key forces the Idle trigger directly.
        if(Input.GetKeyDown(KeyCode.O)) { m_animator.SetTrigger("Idle"); }
    }

    /// <summary>
    /// Copies this frame's pose and motion into locals so the recorded closures keep these values
    /// rather than reading fields later.
    /// </summary>
    private void UpdateToRecord() {

        Vector3 pos = m_transform.position;
        Quaternion rotation = m_transform.rotation;
        var motion = m_motion;

        // Percent blends the recorded entity from its current pose toward this frame's pose.
        m_rec.ToRec(new CommandSequenced( (en, percent) => {

            en.rb.MovePosition(Vector3.Lerp(en.transform.position, pos, percent));
            en.rb.MoveRotation(Quaternion.Lerp(en.transform.rotation, rotation, percent));
        }));

        m_rec.ToRec(new Command( en => { en.animController.SetMotion(motion); } ), m_entity);
    }

    //Rotate correctly the character with this limit speed
    private void OrientePlayer() {

        // Below a squared speed of 0.01 the facing is left alone. Larger angles turn at most
        // SpeedRotation·deltaTime degrees per frame: with 360 and 0.02 s the cap is 7.2°, and any
        // smaller angle is applied in one step.
        if(m_velocity.sqrMagnitude >= .01f) {

            if(Mathf.Abs(m_angle) < TheData.SpeedRotation*Time.deltaTime)
                m_transform.RotateAround(m_transform.position, m_transform.up, m_angle);
            else
                m_transform.RotateAround(m_transform.position, m_transform.up, Mathf.Sign(m_angle) * TheData.SpeedRotation * Time.deltaTime);
        }
    }

    #endregion
}
}
