/*
 * Routes entry into the climb state to a concrete climb animation by Param_Climb.type. A type of
 * -1 fires SmallClimb, and 1 or 2 fire BigClimb when grounded or LockClimb when airborne. Any
 * other type falls back to Base. The state acts only on entry and has no update logic.
 */
using UnityEngine;

namespace Player
{

public class PlayerClimbState : StateMachineBehaviour
{
    // Readonly --------------------------------------------------------------
    Entity s_entity;
    Animator s_animator;
    Physic s_physic;
    
    // --------------------------------------------------------------
    private void Init(Animator _animator)
    {
        s_animator = _animator;
        s_entity = _animator.GetComponentInChildren<Entity>();
        s_physic = s_entity.physic;
    }

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Components are looked up once, on the first entry.
        if(s_entity == null) Init(animator);
        switch(s_physic.Param_Climb.type)
        {
            case -1:
                s_animator.SetTrigger("SmallClimb");
                break;
            case 1: case 2:
                if(s_physic.IsGrounded())s_animator.SetTrigger("BigClimb");
                else s_animator.SetTrigger("LockClimb");
                break;
            default:
                s_animator.SetTrigger("Base");
                break;

        }
    }
}

}
