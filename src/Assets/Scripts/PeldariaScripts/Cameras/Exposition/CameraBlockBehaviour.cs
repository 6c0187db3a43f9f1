/*
 * Aims a Cinemachine virtual camera through a rig of empty objects that follows the player's
 * shield. Awake builds the rig under a root kept across scene loads, and Start sets the camera's
 * Follow and LookAt to children of that rig. FixedUpdate places the root on the shield, then moves
 * the look-at point to the first collider between the follow point and the desired look-at.
 * OnDestroy removes the root together with its children.
 */
using UnityEngine;
using Cinemachine;
using Player;

public class CameraBlockBehaviour : MonoBehaviour
{
    GameObject m_lookAt = null;
    GameObject m_pivot = null;
    GameObject m_follow = null;
    GameObject m_origin = null;
    GameObject m_updateLookAt = null;

    Entity m_entity = null;
    Transform m_target = null;

    CinemachineVirtualCamera m_cam = null;

    [SerializeField]
    Vector3 m_lookAtPosition = new Vector3(0f, 0f, -100f);
    [SerializeField]
    Vector3 m_followPosition = new Vector3(-1.5f, 0.3f, 4f);

    void Awake()
    {
        m_cam = GetComponent<CinemachineVirtualCamera>();

        // m_origin is null on a new component, so each instance builds its own rig.
        if (!m_origin)
        {
            m_origin = new GameObject("CameraBlockTemplate");
            m_follow = new GameObject("Follow");
            m_lookAt = new GameObject("DesiredLookAt");
            m_updateLookAt = new GameObject("CollidingLookAt");

            DontDestroyOnLoad(m_origin);

            m_follow.transform.parent = m_origin.transform;
            m_lookAt.transform.parent = m_origin.transform;
            m_updateLookAt.transform.parent = m_origin.transform;

            m_lookAt.transform.localPosition = m_lookAtPosition;
            m_updateLookAt.transform.localPosition = m_lookAtPosition;
            m_follow.transform.localPosition = m_followPosition;
        }
    }

    void Start()
    {
        m_entity = ToolBox.player;
        m_target = m_entity.shield.transform;

        m_cam.Follow = m_follow.transform;
        m_cam.LookAt = m_updateLookAt.transform;
    }

    void FixedUpdate()
    {
        m_origin.transform.position = m_target.transform.position;
        m_origin.transform.rotation = m_target.transform.rotation;

        // Reset before the raycast so an old hit point does not linger once the view is clear.
        m_updateLookAt.transform.position = m_lookAt.transform.position;

        RaycastHit hit;
        // The cast stops at 100 units, whatever the gap between the two points.
        if (Physics.Raycast(m_follow.transform.position, m_lookAt.transform.position - m_follow.transform.position, out hit,100.0f))
        {
            m_updateLookAt.transform.position = hit.point;
        }
    }

    void OnDestroy()
    {
        Destroy(m_origin);
    }

    void OnDrawGizmos()
    {
        if (m_lookAt && m_follow)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(m_lookAt.transform.position, .5f);
            Gizmos.DrawSphere(m_updateLookAt.transform.position, .5f);
            Gizmos.DrawSphere(m_follow.transform.position, .5f);


            Gizmos.DrawRay(m_follow.transform.position, m_lookAt.transform.position - m_follow.transform.position);
        }
    }
}
