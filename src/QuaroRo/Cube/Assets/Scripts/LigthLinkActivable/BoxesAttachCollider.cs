/*
 * Only draws an editor gizmo: a blue wire box at m_center, and since DrawWireCube takes the full
 * size, half extents of (0.8, 0.02, 0.8) give a 1.6 by 0.04 by 1.6 box.
 */
using UnityEngine;

public class BoxesAttachCollider : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_center = new Vector3(0,0,0);
    [SerializeField]
    private Vector3 m_halfExtents = new Vector3(0.8f, 0.02f, 0.8f);

    private Boxes m_boxes;

    void Awake()
    {
        m_boxes = GetComponent<Boxes>();
    }
    // Update is called once per frame
    void Update()
    {
            
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position + m_center, m_halfExtents * 2.0f);
    }
}
