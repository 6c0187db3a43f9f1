/*
 * Keeps the player standing as an Animator state while watching for the inputs and conditions that
 * leave it. Held Action next to something pushable fires Push. Jump fires Climb when the ledge is
 * higher than TheData.HeightAuto, or Jump when grounded and a jump is detected. Losing ground for
 * TheData.FallTime fires Fall. A random timer starts idle variations through the recorder, and
 * exit unlocks them. Each frame the body's velocity follows a moving ground rigidbody or keeps
 * only its vertical part, and the pose is recorded.
 */
using UnityEngine;

namespace Player
{
    
public class PlayerLocomotionIdle : StateMachineBehaviour
{
    // Readonly --------------------------------------------------------------

    private Animator m_animator;
    private Controller m_controller;
    private Recorder m_rec;
    private Entity m_entity;
    private Physic m_physic;
    private Transform m_transform;

    Rigidbody s_rb;
    
    private float m_wait = 6.0f;
    private bool m_ignoreAction;
    private bool m_ignoreJump;
    private float m_fallTime = 0.1f;
    private bool m_hasLaunchedRandom;
    
    private static Command c_TransparentOff = new Command(delegate(Entity en)
    {
        en.animController.ActiveOnGround();
    });

    private static Command c_Idle = new Command( (Entity en) => en.animController.SetMotion(0f));

    private static Command c_UnlockAnim = new Command(delegate(Entity en) 
    {
        en.animController.UnlockAnim();
    });
    
    private static Command c_ResetRandom = new Command(delegate(Entity en)
    {
        en.animController.ResetRandom();
    });

    private void Init(Animator animator)
    {
        m_animator = animator;

        m_controller = animator.GetComponent<Controller>();
        m_entity = animator.GetComponentInChildren<Entity>();
        m_rec = animator.GetComponent<Recorder>();

        m_physic = m_entity.physic;
        m_transform = m_entity.transform;
        s_rb = m_entity.rb;
    }

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(m_entity == null) Init(animator);
        m_wait = Random.Range(10f, 20f);
        m_fallTime = TheData.FallTime;
        m_physic.IsGrounded();
        m_entity.rb.velocity = Vector3.zero;
        m_rec.ToRec(c_Idle, m_entity);
        m_rec.ToRec(c_TransparentOff, m_entity);
        // A button already held on entry is ignored until it is released, so the press that led
        // into this state does not retrigger an action.
        m_ignoreAction = TheInput.ActionDown() || TheInput.ActionActive();
        m_ignoreJump =  TheInput.JumpDown() || TheInput.JumpActive();
        // The first idle variation comes 6 to 20 s after entry.
        m_wait = Random.Range(6f, 20f);
        m_hasLaunchedRandom = false;
    }

    private void BaseInput()
    {
        // Once the button is released the ignore flag clears and stays false for the rest of the
        // visit.
        m_ignoreAction = m_ignoreAction ? TheInput.ActionActive() : false;
        m_ignoreJump = m_ignoreJump ? TheInput.JumpActive() : false;
        if(m_controller.CanPush() && !m_ignoreAction)
        {
            if(TheInput.ActionActive() || TheInput.ActionDown())
            {
                if(!m_controller.FromAction && m_physic.IsGrounded())
                {
                    m_animator.SetTrigger("Push");
                }
            }
        }
        if(!m_ignoreJump)
        {
            if(TheInput.JumpActive() || TheInput.JumpDown())
            {
                // Climb takes priority over jump, and ledges at or below HeightAuto fall through
                // to the jump check.
                if(m_physic.DetectClimb(false) && m_physic.HeightClimb() > TheData.HeightAuto)
                {
                    m_animator.SetTrigger("Climb");
                }
                else
                if(m_physic.IsGrounded() && m_physic.DetectJump())
                {
                    m_animator.SetTrigger("Jump");
                }
            }
        }
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        s_rb.constraints = RigidbodyConstraints.FreezeRotation; 
        
        if(ToolBox.gameIsPaused || ToolBox.gameIsInCutScene)
        {
            s_rb.constraints = RigidbodyConstraints.FreezeAll;
            return;
        }

        m_animator.SetFloat("Motion", TheInput.Motion().sqrMagnitude);
        BaseInput();

        m_wait -= Time.deltaTime;


        UpdateToRecord();

        // Grace timer: Fall fires only after TheData.FallTime without ground, and the timer resets
        // whenever ground is found.
        if(m_physic.IsGrounded())
        {
            m_fallTime = TheData.FallTime;
        }
        else
        {
            m_fallTime -= Time.deltaTime;
        }

        if(m_fallTime <= 0f)
        {
            m_animator.SetTrigger("Fall");
        }
        if(m_wait <= 0f)
        {
            // Casting a float in [1.5, 2.5] to int yields 1 or 2, picking one of two variations.
            // The next wait is 10 to 25 s.
            m_rec.ToRec(new Command((Entity en) => en.animController.SetRandom((int)Random.Range(1.5f, 2.5f))), m_entity);
            m_hasLaunchedRandom = true;
            m_wait = Random.Range(10f, 25f);
        }

        // On a ground rigidbody the body copies that rigidbody's velocity; otherwise horizontal
        // drift is removed.
        if(m_physic.FindGround && m_physic.m_hitGround.rigidbody != null)
        {
            s_rb.velocity = m_physic.m_hitGround.rigidbody.velocity;
        }
        else
        {
            s_rb.velocity = Vector3.up * s_rb.velocity.y; 
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        // Unlocks only when a variation was started during this visit; the random value is reset
        // on every exit.
        if(m_hasLaunchedRandom)
        {
            m_rec.ToRec(c_UnlockAnim, m_entity);
        }

        m_rec.ToRec(c_ResetRandom, m_entity);
    }

    private void UpdateToRecord()
    {
        Vector3 pos = m_transform.position;
        Quaternion rot = m_transform.rotation;

        m_rec.ToRec(new CommandSequenced((Entity en, float percent) =>
        {
            en.rb.MovePosition(Vector3.Lerp(en.transform.position, pos, percent));
            en.rb.MoveRotation(Quaternion.Lerp(en.transform.rotation, rot, percent));
        }), null);
    }
}
}
