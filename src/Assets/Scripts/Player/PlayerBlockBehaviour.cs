/*
 * Animator state behaviour for a shield stance. On entry it shows the shield, pins the left hand
 * and elbow with IK and saves the shoulder's local rotation. Each update moves the rigidbody from
 * movement input and turns the shoulder and body from view input. On exit it releases the IK, puts
 * the saved shoulder rotation back and hides the shield, so vertical aiming never outlasts the
 * state.
 */
using System;
using UnityEngine;
namespace Player{
public class PlayerBlockBehaviour : StateMachineBehaviour
{

    
    [SerializeField]
    private float m_speed = 4f;
    private Entity m_Entity;
    [SerializeField]
    private float m_speedHorizontal = 4f;
    [SerializeField]
    private float m_speedVertical = 4f;
    private Rigidbody rb;
    private Quaternion rotation;
    private Vector3 m_direction;
    /// <summary>
    /// Summed vertical pitch in degrees, kept roughly between -75 and 30 by the check in
    /// OnStateUpdate.
    /// </summary>
    private float m_angleVertical;
    private float m_angleHorizontal;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        m_Entity = animator.GetComponentInChildren<Entity>();
        rb = m_Entity.GetComponent<Rigidbody>();

        m_Entity.animController.SetIK(AvatarIKGoal.LeftHand, m_Entity.m_handIKShield, 1f, 1f);
        m_Entity.animController.SetIK(AvatarIKHint.LeftElbow, m_Entity.m_elbowIKShield, 1f);

        m_angleVertical = 0;
        m_angleHorizontal = 0;
        rotation = m_Entity.m_shoulder.localRotation;
        m_Entity.shield.gameObject.SetActive(true);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        // While paused or in a cutscene, motion is set to zero and no input is read this frame.
        if(ToolBox.gameIsPaused || ToolBox.gameIsInCutScene) {

            m_Entity.animController.SetMotion(0f);

            return;
        }

        if(TheInput.ShieldDown() > 0f) {
            // A shield press requests the Base state; the rest of this update still runs.
            animator.SetTrigger("Base");

        }
        m_direction = m_Entity.transform.forward * TheInput.VerticalMotion() + m_Entity.transform.right * TheInput.HorizontalMotion();
        m_direction.Normalize();

        // Horizontal velocity comes from normalized input, so diagonals are not faster; the
        // current vertical velocity is kept so gravity still applies.
        rb.velocity = m_direction * m_speed + new Vector3(0, rb.velocity.y, 0);
       
        float vert = TheInput.VerticalView() * m_speedVertical;
        // Pitch only grows while inside the limit for its direction, so the last step can
        // overshoot: at -74 with vert -3 the angle becomes -77.
        if ((m_angleVertical > -75f && vert < 0 ) || (m_angleVertical < 30f && vert > 0)) {

            m_angleVertical += vert;
            // Rotate takes a local axis by default, so the shoulder's world right axis is
            // converted into its local space first.
            m_Entity.m_shoulder.Rotate(m_Entity.m_shoulder.worldToLocalMatrix * m_Entity.m_shoulder.right, vert);
        }

        float hori = TheInput.HorizontalView() * m_speedHorizontal;

        m_angleHorizontal += hori;
        // Horizontal view input yaws the whole entity around its up axis with no limit.
        m_Entity.transform.Rotate(m_Entity.transform.up, hori);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        m_Entity.animController.SetIK(AvatarIKGoal.LeftHand, null, 0f, 0f);
        m_Entity.animController.SetIK(AvatarIKHint.LeftElbow, null, 0f);
        m_Entity.m_shoulder.localRotation = rotation;
        m_Entity.shield.gameObject.SetActive(false);
    }
}
}
