/*
 * Drives a short climb as an Animator state. The body is made kinematic and first slides at a
 * fixed speed to the climb's start point. It is then carried along a timed arc from the start
 * point to the end point, with both points taken relative to the climbed object. Each frame it
 * turns the body toward the wall, reads input to allow a jump or a backward abort, and passes the
 * resulting pose to the recorder. At the end of the arc it may chain into another small climb if
 * input still pushes forward. OnStateEnter must run before the update, because it fetches the
 * components and climb parameters the update uses.
 */
using UnityEngine;

namespace Player {

public class PlayerClimbSmall : StateMachineBehaviour
{
    // Readonly --------------------------------------------------------------
    Controller s_controller;
    Entity s_entity;
    Animator s_animator;
    Physic s_physic;
    Recorder s_rec;
    Rigidbody s_rb;
    Transform m_transform;
    // Param
    ParameterClimb m_param;
    // Temp a variable
    private Vector3 m_move;
    private Vector3 m_direction;
    /// <summary>
    /// 0 while sliding to the start point, 1 during the arc, and 2 once the Base trigger has fired
    /// at the end.
    /// </summary>
    private int m_step;
    /// <summary>
    /// Seconds left in the arc, counting down from m_timeMax, which is the travel distance divided
    /// by TheData.SpeedMove.
    /// </summary>
    private float m_time;
    private float m_timeMax;
    
    // --------------------------------------------------------------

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
    // Return:
    //  - 0 : player and forward are perpendicular
    //  - 1 : player move to forward
    //  - -1 : player move to backward
    private float MotionValue()
    {
        Vector2 rawMotion = TheInput.Motion();
        // Input is mapped onto the camera-relative reference axes. The dot product is not
        // normalized, so a half-tilted stick gives about half the value.
        Vector3 move = s_physic.m_refForward * rawMotion.y + s_physic.m_refRight * rawMotion.x;
        if(move.sqrMagnitude > 0.01f)
        {
            return Vector3.Dot(move, m_transform.forward);
        }
        else return 0f;
    }

    private void OrientePlayer()
    {
        // Turns toward the inverse wall normal by at most SpeedRotation*deltaTime degrees per
        // frame, and snaps once the remaining angle is smaller. For example, 360 deg/s at 0.02 s
        // caps a step at 7.2 degrees.
        float angle = Vector3.SignedAngle(m_transform.forward, -m_param.normal, m_transform.up);
        if(Mathf.Abs(angle) < TheData.SpeedRotation * Time.deltaTime)
        {
            m_transform.RotateAround(m_transform.position, m_transform.up, angle);
        }
        else
        {
            m_transform.RotateAround(m_transform.position, m_transform.up, Mathf.Sign(angle) * TheData.SpeedRotation *  Time.deltaTime);
        }
    }

    private void UpdateToRecord()
    {
        Vector3 pos = m_transform.position;
        Quaternion rot = m_transform.rotation;
        s_rec.ToRec(
            new Command((Entity en) => {
                en.rb.MovePosition(pos);
                en.rb.MoveRotation(rot);
            }), null);
    }

    // _k in [0; 1]
    private float CurveA(float _k)
    {
        // Normalized height profile: k=0 gives about 0.26, it peaks near 1.42 around k=0.63, and
        // k=1 gives about 1.016, so the body rises above the ledge height before settling.
        return -0.95f * (1.75f * _k - 0.5f)*(1.75f * _k - 0.5f) + 0.5f + 2f*_k;
    }
/* STATES ---------------------------------------------------------------------- */

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(s_entity == null)Init(animator);

        m_param = s_physic.Param_Climb;
        m_step = 0;

        // Kinematic so physics does not fight the scripted position; OnStateExit restores it.
        s_rb.isKinematic = true;
        
        s_rec.ToRec(new Command( (Entity en) => en.animController.DesactiveWake()), s_entity);
        // Example: start and end points 1.5 apart with SpeedMove 3 give a 0.5 s arc.
        m_timeMax = (m_param.posFinal - m_param.posInit).magnitude / TheData.SpeedMove;
    }

    private void UpdateInput()
    {
        m_direction = TheInput.RawVerticalMotion() * s_physic.m_refForward + TheInput.RawHorizontalMotion() * s_physic.m_refRight;
        if(TheInput.JumpDown())
        {
            s_animator.SetTrigger("Jump");
        }
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(!s_physic.CanBeUpdate())
        {
            s_entity.animController.BlockUpdate();
            return;
        }

        s_entity.animController.ReleaseUpdate();

        if(TheInput.GhostRecDown() && s_rec.isRecording)
        {
            s_rec.Stop();
        }

        OrientePlayer();
        
        UpdateInput();
        
        // Input pointing more than slightly away from the facing direction aborts the climb back
        // to Base.
        if((Vector3.Dot(m_transform.forward, m_direction) < -0.1f))
        {
            s_animator.SetTrigger("Base");
            return;
        }
        m_time -= Time.deltaTime;
        if(m_step == 0f)
        {
            m_move = m_param.posInit + m_param.obj.position - m_transform.position;
            float d = m_move.magnitude;
            // Snaps when the remaining distance is within one frame's travel, so the approach
            // never overshoots, and then starts the timed arc.
            if(d <= TheData.SpeedMove * Time.deltaTime)
            {
                m_transform.position = m_param.posInit + m_param.obj.position;
                m_step = 1;
                s_rec.ToRec(new Command( (Entity en) => en.animController.SetMotion(3f)), s_entity);
                m_time = m_timeMax;
            }
            else
            {
                m_transform.position += (m_move / d) * TheData.SpeedMove * Time.deltaTime;
            }
        }
        // Step 1
        else if(m_step == 1)
        {
            if(m_time <= 0f)
            {
                float value = MotionValue();
                // player can climb another climb ?
                if(value > 0.55f && s_physic.DetectClimb(false) && s_physic.IsASmallClimb())
                {
                    m_param = s_physic.Param_Climb;
                    m_step = 1;
                    m_timeMax = (m_param.posFinal - m_param.posInit).magnitude / TheData.SpeedMove;
                    m_time = m_timeMax;
                }
                else
                {
                    s_animator.SetTrigger("Base");
                    s_rec.ToRec(new Command( (Entity en) => en.animController.SetMotion(0f)), s_entity);
                    Time.timeScale = 1f;
                    m_step ++;
                }
            }
            if(m_step == 1)
                s_rec.ToRec(new Command( (Entity en) => en.animController.SetMotion(3f)), s_entity);
            // Horizontal position is linear in progress, while height follows CurveA. Progress 1 -
            // m_time/m_timeMax runs from 0 to 1 over the arc.
            m_move = Vector3.Lerp(m_param.posInit, m_param.posFinal, 1f - (m_time / m_timeMax));
            m_move.y = m_param.posInit.y + (m_param.posFinal.y - m_param.posInit.y) * CurveA(1f - (m_time / m_timeMax));
            m_transform.position = m_move + m_param.obj.position;
        }

        // The pose is recorded on every active frame, including frames of the approach.
        UpdateToRecord();
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        s_rb.isKinematic = false;
    }
}

}
