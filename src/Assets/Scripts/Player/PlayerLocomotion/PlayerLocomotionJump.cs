/*
 * Applies a jump impulse on entry and then steers the body in the air as an Animator state, using
 * the same input-to-velocity and turning scheme as the fall state. Entry plays the jump sound,
 * resets the time scale, sets or adds TheData.JumpPow to vertical speed, and sends the jump
 * activation to the recorder. The first unpaused update sends the off-ground command. Once
 * vertical speed turns negative, Fall is triggered. After 0.5 s, climb checks run every 0.2 s.
 * Exit sends a command that resets the Jump trigger on the recorded entity's animator.
 */
using UnityEngine;

namespace Player
{
    
public class PlayerLocomotionJump : StateMachineBehaviour
{
    // Readonly --------------------------------------------------------------

    Animator m_animator;

    Entity m_entity;
    Physic m_physic;
    Recorder m_rec;
    Rigidbody m_rb;
    Transform m_transform;
    Controller s_controller;

    [SerializeField] private AudioClip m_jumpSound;

    private Vector3 m_direction = Vector3.zero;
    private Vector3 m_velocity = Vector3.zero;
    private float m_angle;
    private float m_tAuto;

    /// <summary>
    /// Defers the off-ground command to the first unpaused update after entry.
    /// </summary>
    private bool firstUpdate;

    private static Command c_ActiveOnJump = new Command(delegate(Entity en)
    {
        en.animController.ActiveOnJump();
    });

    private static Command C_jumpStateOff = new Command( (Entity en) => en.animController.c_animator.ResetTrigger("Jump"));
    private static Command c_TransparentOn = new Command(delegate(Entity en)
    {
        en.animController.DesactiveOnGround();
    });

    private void Init(Animator animator)
    {
        s_controller = ToolBox.playerController;

        m_animator = animator;
        m_entity = animator.GetComponentInChildren<Entity>();
        m_rec = animator.GetComponent<Recorder>();

        m_physic = m_entity.physic;
        m_rb = m_entity.rb;
        m_transform = m_entity.transform;
    }

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(m_entity == null) Init(animator);

        m_velocity = Vector3.zero;
        m_tAuto = 0.5f;
        Time.timeScale = 1f;
        TheSounds.PlayClip(m_jumpSound, "Action", 1f);
        // When already rising, vertical speed is replaced by JumpPow; otherwise JumpPow is added,
        // so -2 with a JumpPow of 5 gives 3.
        if(m_rb.velocity.y > 0)
            m_rb.velocity = new Vector3(m_rb.velocity.x, TheData.JumpPow, m_rb.velocity.z);
        else
            m_rb.velocity += Vector3.up * TheData.JumpPow;
        m_rec.ToRec(c_ActiveOnJump, m_entity);
        firstUpdate = true;
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Reassigned every frame so that FreezeAll from a paused frame is lifted once play
        // resumes.
        m_rb.constraints = RigidbodyConstraints.FreezeRotation; 
        
        if(ToolBox.gameIsPaused || ToolBox.gameIsInCutScene)
        {
            m_rb.constraints = RigidbodyConstraints.FreezeAll;
            return;
        }


        if(firstUpdate)
        {
            m_rec.ToRec(c_TransparentOn, m_entity);
            firstUpdate = false;
        }
        
        BaseInput();
        // With no input the normalized vector is zero, so air control only ever sets zero or full
        // SpeedMove horizontally.
        m_velocity = TheData.SpeedMove * (m_direction.z * m_physic.m_refForward + m_physic.m_refRight * m_direction.x).normalized;
        m_angle = Vector3.SignedAngle(m_transform.forward, m_velocity, m_transform.up);
        m_rb.velocity = m_velocity + (Vector3.up * m_rb.velocity.y);
        m_direction = Vector3.zero;
        OrientePlayer();
        UpdateToRecord();

        // While descending, the off-ground command and the Fall trigger are sent on every such
        // frame until the state is left.
        if(m_rb.velocity.y < 0)
        {
            m_rec.ToRec(new Command((Entity en) => en.animController.DesactiveOnGround()), m_entity);
            m_animator.SetTrigger("Fall");
        }

        m_tAuto -= Time.deltaTime;
        // The first check waits 0.5 s after entry, and later checks run every 0.2 s.
        if(m_tAuto <= 0f)
        {
            if(m_physic.DetectClimb(false) && m_velocity.sqrMagnitude > .1f)
            {
                m_animator.SetTrigger("Climb");
            }
            m_tAuto = 0.2f;

        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        m_rec.ToRec(C_jumpStateOff, m_entity);
    }
    /* SETUP ----------------------------------------------------------------------- */

    private void BaseInput()
    {
        m_direction.z = TheInput.RawVerticalMotion();
        m_direction.x = TheInput.RawHorizontalMotion();
        // Holding Jump near a climbable surface fires Climb at once, without waiting for the
        // throttled check.
        if(TheInput.JumpActive() &&
        m_physic.DetectClimb(false))
        {
            m_animator.SetTrigger("Climb");
        }
    }

    private void OrientePlayer()
    {
        if(m_velocity.sqrMagnitude >= 0.01f)
        {
            // A capped turn: at most SpeedRotation*deltaTime degrees per frame, snapping once the
            // remaining angle is smaller.
            if(Mathf.Abs(m_angle) < TheData.SpeedRotation * Time.deltaTime)
            {
                m_transform.RotateAround(m_transform.position, m_transform.up, m_angle);
            }
            else
            {
                m_transform.RotateAround(m_transform.position, m_transform.up, Mathf.Sign(m_angle) * TheData.SpeedRotation * Time.deltaTime);
            }
        }
    }

    private void UpdateToRecord()
    {
        Vector3 pos = m_transform.position;
        Quaternion rot = m_transform.rotation;
        
        // The replay command blends toward this frame's pose by percent. It is passed with a null
        // entity, unlike the state commands.
        m_rec.ToRec(new CommandSequenced((Entity en, float percent) =>
        {
            en.rb.MovePosition(Vector3.Lerp(en.transform.position, pos, percent));
            en.rb.MoveRotation(Quaternion.Lerp(en.transform.rotation, rot, percent));
        }), null);
    }
}
}
