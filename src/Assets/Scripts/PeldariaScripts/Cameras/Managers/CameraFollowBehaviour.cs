/*
 * Orbits a Cinemachine third-person camera around the player's camera reference. Awake reuses or
 * builds a root with Follow, Pivot and LookAt children and passes it to TheScenes.MoveObject, and
 * Start aims the virtual camera at those children. Each LateUpdate, mouse and right-stick input
 * yaw the root and shift a clamped pitch. The follow point is then placed behind the pivot, at a
 * distance read from the curve for that pitch.
 */
using UnityEngine;
using Cinemachine;

public class CameraFollowBehaviour : MonoBehaviour
{
    GameObject m_lookAt = null;
    GameObject m_pivot = null;
    GameObject m_follow = null;
    GameObject m_origin = null;

    Transform m_target = null;

    CinemachineVirtualCamera m_cam = null;

    /// <summary>
    /// Static, so one value scales mouse or stick input for every instance.
    /// </summary>
    public static float m_mouseSensitivity = 1.0f;
    public static float m_joystickSensitivity = 1.0f;

    [Header("Transition")]
    [SerializeField]
    float m_lerpTime = 0.5f;
    [SerializeField]
    float m_relocateDuration = 0.5f;
    [SerializeField]
    float m_joystickHorizontalSpeed = 1.0f;
    [SerializeField]
    float m_joystickVerticalSpeed = 1.0f;
    [SerializeField]
    float m_mouseHorizontalSpeed = 5.0f;
    [SerializeField]
    float m_mouseVerticalSpeed = 5.0f;

    /// <summary>
    /// Pitch limits in degrees; x must be below y, since LateUpdate divides by their gap.
    /// </summary>
    [SerializeField]
    Vector2 m_clampingVertical = new Vector2(-89.0f, 89.0f);
    [SerializeField]
    float m_relocatingVertical = 45.0f;

    [Header("Animation Curve")]
    [SerializeField]
    AnimationCurve m_animationCurveDistance;

    private bool m_isRelocating = false;
    private float m_horizontal = 0.0f;
    private float m_vertical = 0.0f;

    private Quaternion m_relocateBeginRotation;
    private Quaternion m_relocateEndRotation;

    void Awake()
    {
        m_cam = GetComponent<CinemachineVirtualCamera>();

        if (!m_origin)
        {
            // A rig found by name must already have Follow, Pivot and LookAt children for the
            // lookups below.
            m_origin = GameObject.Find("CameraFollowTemplate");
            if (m_origin)
            {
                m_follow = m_origin.transform.Find("Follow").gameObject;
                m_pivot = m_origin.transform.Find("Pivot").gameObject;
                m_lookAt = m_origin.transform.Find("LookAt").gameObject;
            }
            else
            {
                m_origin = new GameObject("CameraFollowTemplate");
                m_follow = new GameObject("Follow");
                m_pivot = new GameObject("Pivot");
                m_lookAt = new GameObject("LookAt");
            }

            TheScenes.MoveObject(m_origin, "InGame");

            m_follow.transform.parent = m_origin.transform;
            m_pivot.transform.parent = m_origin.transform;
            m_lookAt.transform.parent = m_origin.transform;

            m_pivot.transform.localPosition = new Vector3(0.0f, 2.0f, 0.0f);
            m_lookAt.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
        }
    }

    void Start()
    {
        m_target = ToolBox.player.refCam;
        m_origin.transform.position = m_target.position;

        m_cam.Follow = m_follow.transform;
        m_cam.LookAt = m_lookAt.transform;
    }

	void ControlInputs()
	{
        // While ViewLock is held, the pitch is set to m_relocatingVertical, 45 by default, before
        // LateUpdate clamps it.
        m_isRelocating = TheInput.ViewLock();

        float controllerAxis = TheInput.RawHorizontalView();

        if (m_isRelocating)
        {
            m_relocateBeginRotation = m_origin.transform.rotation;
            m_relocateEndRotation = m_target.transform.rotation;

            m_vertical = m_relocatingVertical;
        }
        else
        {
            float horizontalInverter = TheInput.RawVerticalView();
        }
    }

    void LateUpdate()
    {
        m_horizontal = 0.0f;

        if (!ToolBox.gameIsPaused && !ToolBox.gameIsInCutScene)
        {
            // Mouse axes are already per-frame deltas, so only the stick terms are scaled by
            // Time.deltaTime.
            m_horizontal = Input.GetAxis("Mouse X") * m_mouseHorizontalSpeed * m_mouseSensitivity + 
                           Input.GetAxis("HJoyRight") * m_joystickHorizontalSpeed * m_joystickSensitivity * Time.deltaTime;

            // Moving the mouse up lowers the pitch, while a positive VJoyRight raises it.
            m_vertical -= Input.GetAxis("Mouse Y") * m_mouseVerticalSpeed * m_mouseSensitivity -
                          Input.GetAxis("VJoyRight") * m_joystickVerticalSpeed * m_joystickSensitivity * Time.deltaTime;
        }
		
        ControlInputs();

        m_vertical = Mathf.Clamp(m_vertical, m_clampingVertical.x, m_clampingVertical.y);

        // The root takes the target's position but keeps its own rotation, so yaw does not follow
        // the player's facing.
        m_origin.transform.position = m_target.position;
        m_origin.transform.Rotate(m_origin.transform.up, m_horizontal);

        // Maps pitch to 0..1 for the curve: with limits of -89..89, a pitch of 45 gives 134/178,
        // about 0.75.
        float cameraDistance = (m_vertical - m_clampingVertical.x) / (m_clampingVertical.y - m_clampingVertical.x);
        // Rotating the backward vector about X by pitch p gives (0, d times sin p, -d times cos p)
        // for curve distance d, so p = 45 gives about (0, 0.71d, -0.71d), above and behind the
        // pivot.
        Vector3 translation = Quaternion.AngleAxis(m_vertical, Vector3.right) * -Vector3.forward * m_animationCurveDistance.Evaluate(cameraDistance);

        // Only y and z are used, along the root's up and forward axes, so the camera stays in the
        // vertical plane of the root's heading.
        m_follow.transform.position = m_pivot.transform.position + m_origin.transform.up * translation.y + m_origin.transform.forward * translation.z;
    }

    void OnDrawGizmos()
    {
        if(m_lookAt && m_follow)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(m_lookAt.transform.position, .1f);
            Gizmos.DrawSphere(m_follow.transform.position, .1f);

            Gizmos.DrawRay(m_follow.transform.position, m_lookAt.transform.position - m_follow.transform.position);
        }
        
    }
}
