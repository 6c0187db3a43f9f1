/*
 * Animator state behaviour for holding and pushing a box. On entry it takes the box axis most
 * aligned with the character-to-box direction as the push axis, steps back, faces along it and
 * links the character to the box with a FixedJoint. Each update turns input into a velocity along
 * the box or camera axes, sphere-casts ahead and gives that velocity to the box only when the way
 * is clear or the hit is the box. It records pose and animation values and returns to Base on a
 * new action press, when the box stops being pushed or when ground is lost. Exit removes the joint
 * and releases the box; the three events fire at the end of their callbacks.
 */
using System;
using UnityEngine;

namespace Player {
public class PlayerPushBehaviour : StateMachineBehaviour {

    /// <summary>
    /// Starting with empty handlers lets the callbacks invoke these events without a null check.
    /// </summary>
    public event DelegatePlayerPushBehaviour OnEnter = () => { };
    public event DelegatePlayerPushBehaviour OnUpdate = () => { };
    public event DelegatePlayerPushBehaviour OnExit = () => { };

    public delegate void DelegatePlayerPushBehaviour();

    [Header("Sound")]
    [SerializeField]
    private AudioClip m_grabClip;
    [SerializeField]
    private AudioClip m_releaseClip;

    // Coroutine
    private Coroutine m_coroutine;

    private float m_angle;

    private Controller s_controller;
    private Recorder s_rec;

    private Vector3 m_direction;
    private Vector3 s_velocity;

    public MovingType m_mType;

    private Entity s_entity;
    private Transform m_transform;
    private Rigidbody m_rb;
    private Boxes2 m_pushable;

    private FixedJoint m_hj;

    private Physic s_physic;

    public enum MovingType {

        CAMERA,
        BOXES
    }

    /// <summary>
    /// Push axes; rightPush is forwardPush turned 90° about world up.
    /// </summary>
    private Vector3 forwardPush;
    private Vector3 rightPush;
    private Vector3 m_entityToBox;
    private float m_motionValue;
    private float m_directionValue;
    private float powerValue;
    private Vector2 saveAnimation;
    private float m_inputForward;

    /// <summary>
    /// True while an action press held on entry is still down, so that press does not end the push.
    /// </summary>
    private bool m_wait;
    private bool m_placed;

    private void Init(Animator animator) {

        s_controller = animator.GetComponent<Controller>();
        s_entity = animator.GetComponentInChildren<Entity>();
        m_pushable = animator.GetComponent<Controller>().m_pushableBox;
        m_rb = s_entity.rb;
        m_transform = s_entity.transform;

        s_rec = animator.GetComponent<Recorder>();
        s_physic = s_entity.physic;

        saveAnimation = new Vector2();
    }

    //Behaviour of state enter the state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		//If it's the first time you enter the state, are made of initialization
        if(s_entity == null) { Init(animator); }

        TheSounds.PlayClip(m_grabClip, "Action");

        // Read again on every entry because Init runs only once and the controller's box may
        // differ between pushes.
        m_pushable = animator.GetComponent<Controller>().m_pushableBox;
        m_pushable.isPushed = true;
        m_entityToBox = m_pushable.transform.position - s_entity.transform.position;
        m_entityToBox.Normalize();

        float forwardProduct = Vector3.Dot(m_entityToBox, m_pushable.transform.forward);
        float rightProduct = Vector3.Dot(m_entityToBox, m_pushable.transform.right);
        // With a unit direction of (0.6, 0, 0.8) and the box's forward along z, the forward
        // product 0.8 beats 0.6, so the push follows forward; a negative product flips the axis so
        // it points from the character toward the box.
        bool forwardBox = Mathf.Abs(forwardProduct) > Mathf.Abs(rightProduct);

        if(forwardBox) {

            forwardPush = m_pushable.transform.forward;

            if(forwardProduct < 0) { forwardPush = -forwardPush; }
        }
        else {

            forwardPush = m_pushable.transform.right;

            if(rightProduct < 0) { forwardPush = -forwardPush; }
        }

        // A 90° turn about up maps (0,0,1) to (1,0,0), giving the side axis.
        rightPush = Quaternion.AngleAxis(90f, Vector3.up) * forwardPush;
        // The character steps back 0.3 along the push axis before being joined to the box.
        s_entity.transform.position -= forwardPush * .3f;

        m_angle = Vector3.SignedAngle(m_transform.forward, forwardPush, m_transform.up);
        m_transform.RotateAround(m_transform.position, m_transform.up, m_angle);

        // Joins the character to the box's rigidbody while keeping collisions between them.
        m_hj = m_transform.gameObject.AddComponent<FixedJoint>();
        m_hj.connectedBody = m_pushable.GetComponent<Rigidbody>();
        m_hj.enableCollision = true;

        s_rec.ToRec(new Command(en => { en.animController.ActivePullPush(); }), s_entity);

        m_wait = TheInput.ActionActive() || TheInput.ActionDown();
        m_placed = true;

        OnEnter();
    }

    //Behaviour of state during the update
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        if(ToolBox.gameIsPaused || ToolBox.gameIsInCutScene) {

            return;
        }

        if(!m_placed) { return; }

        Control();

        Vector3 pushDirection = new Vector3();

        if(m_mType == MovingType.BOXES) {

            // BOXES moves along the box's own axes; CAMERA moves along the camera's axes.
            pushDirection = forwardPush * m_direction.z + rightPush * m_direction.x;
            s_velocity = TheData.SpeedPush * pushDirection;
        }
        if(m_mType == MovingType.CAMERA) {

            pushDirection = ToolBox.camera.GetForward() * m_direction.z + ToolBox.camera.GetRight() * m_direction.x;
            s_velocity = TheData.SpeedPush * pushDirection;
        }

        // Input projected on the push axes, sent to animation as motion and direction.
        m_motionValue = Vector3.Dot(pushDirection, forwardPush);
        m_directionValue = Vector3.Dot(pushDirection, rightPush);

        // Looks three fixed steps ahead with a 0.5 sphere from 1 unit up, ignoring triggers; zero
        // input gives zero distance.
        var hasHit = Physics.SphereCast( s_entity.transform.position + Vector3.up, .5f, s_velocity.normalized, out RaycastHit hit, s_velocity.magnitude * Time.fixedDeltaTime * 3f, 16777215, QueryTriggerInteraction.Ignore );

        // The box only gets velocity when nothing, or the box itself, blocks the way; otherwise
        // its offset is zeroed.
        if(!hasHit || (hasHit && hit.collider.gameObject == m_pushable.gameObject)) { m_pushable.SetOffset(s_velocity); }
        else { m_pushable.SetOffset(Vector3.zero); }

        UpdateToRecord();

        // Stays true only while the entry press is held; once released it stays false.
        m_wait = m_wait ? TheInput.ActionActive() || TheInput.ActionDown() : m_wait;

        // Leaves on a new action press after release, or when the box stops being pushed, or when
        // the character is off the ground.
        if((TheInput.ActionActive() || TheInput.ActionDown()) && !m_wait || (!m_pushable.isPushed || !s_physic.IsGrounded())) { animator.SetTrigger("Base"); }

        OnUpdate();
    }

    //Behaviour of state exit the state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

        // Resets the animation controller's local offset.
        s_entity.animController.transform.localPosition = Vector3.zero;
        // Tells the controller whether action is still held, so the locomotion state does not grab
        // a box again straight away.
        s_controller.FromAction = TheInput.ActionActive() || TheInput.ActionDown();

        // Removes the joint, then clears the box flag and reference.
        Destroy(m_hj);
        m_pushable.isPushed = false;
        m_pushable = null;

        TheSounds.PlayClip(m_releaseClip, "Action");

        s_rec.ToRec(new Command(en => { en.animController.DesactivePullPush(); }), s_entity);

        OnExit();
    }

    #region Methods

    //Method to take cotrol who boost the player
    private void Control() {

        // Raw input normalized, so diagonal pushes are not faster; no input stays zero.
        m_direction.z = TheInput.RawVerticalMotion();
        m_direction.x = TheInput.RawHorizontalMotion();
        m_direction.Normalize();
    }

    /// <summary>
    /// Copies pose and animation values into locals so the recorded closures keep this frame's
    /// values.
    /// </summary>
    private void UpdateToRecord() {

        Vector3 pos = m_transform.position;
        Quaternion rotation = m_transform.rotation;
        var motion = m_motionValue;
        var direction = m_directionValue;

        s_rec.ToRec(new CommandSequenced( (en, percent) => {

            en.rb.MovePosition(Vector3.Lerp(en.transform.position, pos, percent));
            en.rb.MoveRotation(Quaternion.Lerp(en.transform.rotation, rotation, percent));
        }));

        s_rec.ToRec(new Command( en => { en.animController.SetMotion(motion); en.animController.SetDirection(direction); } ), s_entity);
    }

    #endregion
}
}
