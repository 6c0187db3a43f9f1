/*
 * Keeps the shield object hidden from the start and draws a long cyan ray along its forward
 * direction in the editor.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    [SerializeField] private Transform m_outLight;
    public Transform outLight { get { return m_outLight; } }

    void Start() { gameObject.SetActive(false); }

    void Update()
    {
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawRay(transform.position, transform.forward * 100);
    }
}
