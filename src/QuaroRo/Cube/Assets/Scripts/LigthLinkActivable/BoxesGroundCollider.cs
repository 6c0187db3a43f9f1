/*
 * Sets the grounded flag of the Boxes on the same GameObject each frame from a box overlap: two or
 * more non-trigger colliders mean grounded, while fewer mean airborne and also detach the box from
 * its parent. A Boxes component must be present or Update fails; the yellow gizmo shows the tested
 * region.
 */
using UnityEngine;

public class BoxesGroundCollider : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_center = new Vector3(0, 0, 0);
    [SerializeField]
    private Vector3 m_halfExtents = new Vector3(1.01f, 0.05f, 1.01f);
    [SerializeField]
    private Collider m_mine;
    
    private Boxes m_boxes;

    void Awake()
    {
        m_boxes = GetComponent<Boxes>();
    }
    // Update is called once per frame
    void Update()
    {
        Collider[] overlaps = Physics.OverlapBox(transform.position + m_center,
            m_halfExtents, Quaternion.identity, 0xFFFFFF, QueryTriggerInteraction.Ignore);
        
        if (overlaps.Length < 2)
        {
            m_boxes.m_isGrounded = false;
            m_boxes.transform.parent = null;
        }
        else
        {
            m_boxes.m_isGrounded = true;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position + m_center, m_halfExtents * 2.0f);
    }
}
