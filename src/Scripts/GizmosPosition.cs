/*
 * Draws a sphere of radius 0.5 in the chosen color at this object's position as a gizmo.
 */
using UnityEngine;

// On Scene Only
public class GizmosPosition : MonoBehaviour
{
    public Color color = Color.blue;

    private void OnDrawGizmos()
    {
        Gizmos.color = color;
        Gizmos.DrawSphere(transform.position, .5f);
    }
}
