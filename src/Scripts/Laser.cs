/*
 * Builds a laser beam of up to five segments along this object's forward direction, drawn by a
 * six-point LineRenderer and backed by five capsule hit boxes made from prefabHitBox. Init must
 * run after Awake and before Activate or Desactivate, since it creates the capsules those methods
 * toggle. Each active frame Update collapses every capsule and corner back onto the emitter.
 * LaunchRayCast then walks the beam recursively, bouncing off Reflective colliders and tracking
 * the ILaserable currently hit, so OnLaser and OutLaser calls bracket each target.
 */
using UnityEngine;
public class Laser : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabHitBox;
    private bool m_isActive;

    private ILaserable m_laserable;

    private float m_defaultBeamHeight;
    private float m_beamWidth;

    // Laser Collider
    private GameObject[] p_cColliderObj;
    private CapsuleCollider[] p_cCollider;

    // Laser representation
    private LineRenderer s_lineRenderer;
    /// <summary>
    /// Corner i is where segment i starts and corner i+1 where it ends, so six corners bound five
    /// segments.
    /// </summary>
    private Vector3[] m_lineCornerPos;

    // I draw little sphere at each laser ray cast
    void OnDrawGizmos()
    {
        if (m_lineCornerPos == null)
            return;

        Gizmos.color = Color.cyan;
        foreach (Vector3 vect in m_lineCornerPos)
        {
            Gizmos.DrawSphere(vect, 0.4f);
        }
    }
    void Awake()
    {
        p_cColliderObj = new GameObject[5];
        p_cCollider = new CapsuleCollider[5];
        m_lineCornerPos = new Vector3[6];
        s_lineRenderer = GetComponent<LineRenderer>();
    }

    public void Init(float beamWidth = 0.5f, float beamHeight = 10f)
    {
        m_defaultBeamHeight = beamHeight;
        m_beamWidth = beamWidth;

        // LineRenderer Init
        s_lineRenderer.positionCount = 6;
        s_lineRenderer.useWorldSpace = true;
        s_lineRenderer.widthMultiplier = m_beamWidth;
        s_lineRenderer.SetPositions(m_lineCornerPos);
        s_lineRenderer.alignment = LineAlignment.View;

        // Init Capsules
        for (int i = 0; i < p_cCollider.Length; i++)
        {
            p_cColliderObj[i] = Instantiate(prefabHitBox, transform.position, transform.rotation);
            p_cCollider[i] = p_cColliderObj[i].GetComponent<CapsuleCollider>();
            p_cCollider[i].radius = 0.25f;
            p_cCollider[i].height = 0f;
            // Direction 2 is the Z axis, so each capsule extends along its object's forward, which
            // LaunchRayCast points down the segment.
            p_cCollider[i].direction = 2;
        }

        for (int i = 0; i < s_lineRenderer.positionCount; i++)
        {
            m_lineCornerPos[i] = transform.position;
        }
    }

    void Update()
    {
        if (m_isActive)
        {
            for (int i = 0; i < p_cCollider.Length; i++)
            {
                // Reset Capsules
                p_cColliderObj[i].transform.position = transform.position;
                p_cColliderObj[i].transform.rotation = transform.rotation;
                p_cCollider[i].center = Vector3.zero;
                p_cCollider[i].height = 0;
            }

            for (int i = 0; i < s_lineRenderer.positionCount; i++)
            {
                m_lineCornerPos[i] = transform.position;
            }

            // I cast my ray for first time with index = 0
            int index = 0;
            LaunchRayCast(transform.position, transform.forward, ref index);

            // Unused corners collapse onto the last ray start
            for (int i = index + 2; i < s_lineRenderer.positionCount; i++)
            {
                m_lineCornerPos[i] = m_lineCornerPos[index];
            }

            s_lineRenderer.SetPositions(m_lineCornerPos);
        }
    }

    public void LaunchRayCast(Vector3 start, Vector3 direction, ref int idx)
    {
        RaycastHit hit;

        // I check how far my ray go
        if (Physics.Raycast(start, direction, out hit, m_defaultBeamHeight))
        {
            // Segment length is the hit distance, or the full beam height when nothing is hit
            // within that range.
            p_cCollider[idx].height = hit.distance;
        }
        else
        {
            p_cCollider[idx].height = m_defaultBeamHeight;
        }

        Vector3 vectorForRay = direction * p_cCollider[idx].height;

        // I draw my Corner
        m_lineCornerPos[idx + 1] = start + vectorForRay;

        p_cColliderObj[idx].transform.position = m_lineCornerPos[idx];
        if (idx > 0)
        {
            Vector3 cross = Vector3.Cross(start + m_lineCornerPos[idx + 1], m_lineCornerPos[idx - 1] - start);
            p_cColliderObj[idx].transform.rotation = Quaternion.LookRotation(direction.normalized, cross);
        }
        else
        {
            p_cColliderObj[idx].transform.rotation = Quaternion.LookRotation(direction.normalized, transform.up);
        }


        Vector3 originalCenter = p_cCollider[idx].center;
        // Shifting the centre by half the height along Z makes the capsule run from the corner to
        // the segment's end instead of being centred on the corner.
        originalCenter.z = p_cCollider[idx].height / 2f;
        p_cCollider[idx].center = originalCenter;

        if (hit.collider != null)
        {
            ILaserable iLaserable = hit.collider.GetComponent<ILaserable>();
            if (iLaserable != null)
            {
                iLaserable.OnLaser();
                // Moving straight to a different target sends OutLaser to the old one; the
                // Equals(null) check also treats a destroyed Unity object as absent.
                if (iLaserable != m_laserable && m_laserable != null && !m_laserable.Equals(null))
                {
                    m_laserable.OutLaser();
                }
            }
            else if (!(hit.collider.CompareTag("Reflective") && idx < s_lineRenderer.positionCount - 2) && m_laserable != null && !m_laserable.Equals(null))
            {
                m_laserable.OutLaser();
            }
            if (iLaserable != null || !(hit.collider.CompareTag("Reflective") && idx < s_lineRenderer.positionCount - 2))
                m_laserable = iLaserable;


            // Bounces are allowed only while idx is below 4 (positionCount - 2), giving at most
            // five segments, one per capsule.
            if (hit.collider.CompareTag("Reflective") && idx < s_lineRenderer.positionCount - 2)
            {
                Vector3 inVector = (vectorForRay - start).normalized;

                Vector3 normal = hit.normal * Vector3.Dot(vectorForRay.normalized, hit.normal);
                Vector3 right = hit.transform.right * Vector3.Dot(vectorForRay.normalized, hit.transform.right);
                Vector3 up = hit.transform.up * Vector3.Dot(vectorForRay.normalized, hit.transform.up);

                // Flips the component along the hit normal and keeps those along the hit object's
                // right and up axes; the result is normalized before the recursive call.
                Vector3 reflectVector = (-normal + right + up) /3f;
                
                
                // increment my key for another ray cast
                idx++;
                
                
                // idx is passed by reference, so once the recursion returns the caller holds the
                // index of the last segment drawn.
                LaunchRayCast(m_lineCornerPos[idx], reflectVector.normalized, ref idx);
            }
        }
        else
        {
            if (m_laserable != null && !m_laserable.Equals(null))
            {
                m_laserable.OutLaser();
                m_laserable = null;
            }
        }
    }

    public void Activate()
    {
        m_isActive = true;
        foreach (var collider in p_cCollider)
        {
            collider.enabled = true;
        }
        s_lineRenderer.enabled = true;
    }
    public void Desactivate()
    {
        m_isActive = false;
        // The current target gets OutLaser before the beam and its colliders are switched off.
        if (m_laserable != null && !m_laserable.Equals(null))
        {
            m_laserable.OutLaser();
            m_laserable = null;
        }
        foreach (var collider in p_cCollider)
        {
            collider.enabled = false;
        }
        s_lineRenderer.enabled = false;
    }
}
