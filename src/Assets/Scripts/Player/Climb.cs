/*
 * Detects whether the character can climb the obstacle in front of it and stores the result for
 * later reads. DetectClimb fills four stacked overlap boxes ahead of the character, keeps at most
 * the nearest relevant collider per box, and rejects layouts that do not fit a climbable pattern.
 * It then casts a ray forward to find the wall face and a ray down from above to find the top
 * surface. Those two hits fill m_param_climb, which Param_Climb, HeightClimb and IsASmallClimb
 * read afterwards. Awake must run before DetectClimb because it allocates the four collider lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Player {
public class Climb : MonoBehaviour {

    //Source of climb
    private ParameterClimb m_param_climb;
    /// <summary>
    /// One list per stacked box; index i holds what the box i units above the base box touches.
    /// </summary>
    private List<Collider>[] m_colDetec;
    /// <summary>
    /// Reused buffer for raycast results, cleared before each cast.
    /// </summary>
    private List<RaycastHit> m_hit;

    #region Methods

    internal ParameterClimb Param_Climb {
        get {
            return m_param_climb;
        }
    }

    /// <summary>
    /// Both positions are stored relative to the same transform, so its position cancels and this
    /// is the vertical rise from the start point by the wall to the top point.
    /// </summary>
    internal float HeightClimb {
        get {
            return m_param_climb.posFinal.y - m_param_climb.posInit.y;
        }
    }

    /// <summary>
    /// Type -1 is set when box 0 held a collider while boxes 1 and 2 were empty.
    /// </summary>
    internal bool IsASmallClimb {
        get {
            return m_param_climb.type == -1;
        }
    }

    private void Awake() {

        m_colDetec = new List<Collider>[4];
        m_hit = new List<RaycastHit>();

        for(int i = 0; i < m_colDetec.Length; ++i) { m_colDetec[i] = new List<Collider>(); }
    }

    //Detect if we can climb where we are
    public bool DetectClimb( bool _bost = false ) {

        //Init the value for the overlapbox
        Vector3 extents = new Vector3(.15f, .3f, .75f);
        // The base box is centred 0.75 ahead and 0.5 up; with _bost it is twice as deep and moved
        // 0.75 further forward.
        Vector3 detect = transform.position + transform.forward * .75f + transform.up * .5f;

        RaycastHit hit =  new RaycastHit();
        RaycastHit otherHit = new RaycastHit();

        if( _bost ) {

            extents.z *= 2f;
            detect += transform.forward * .75f;
        }

        //For each sub-detection we calculate the potential collider list
        for(int i = 0; i < m_colDetec.Length; ++i) {

            m_colDetec[i].Clear();
            // Each box is shifted i units up, so for i = 0..3 the centres sit 0.5, 1.5, 2.5 and
            // 3.5 above the base position.
            m_colDetec[i].AddRange(Physics.OverlapBox(detect + transform.up * i, extents, transform.rotation));
        }

        //Identify the early collider detect
        int y = 0;
        for(int i = 0; i < m_colDetec.Length; ++i) {

            List<Collider> col = m_colDetec[i];
            y = 0;

            float closestDistance = 0, otherDistance = 0;

            // Drops colliders sharing this object's tag, triggers, this object, "PlayerGhost",
            // layer 13 and non-convex mesh colliders. Among survivors the one with the smaller
            // forward distance stays at index 0 and the other is removed, so each list ends with
            // zero or one collider.
            while( col.Count != y ) {

                if( col[y].tag == tag || col[y].isTrigger || col[y].gameObject == gameObject || col[y].tag == "PlayerGhost" || col[y].gameObject.layer == 13 || (col[y].GetComponent<MeshCollider>() != null && !col[y].GetComponent<MeshCollider>().convex) ) { col.RemoveAt(y); }
                else {

                    if(y == 0) {

                        closestDistance = col.Count > 1 ? Vector3.Dot( col[0].ClosestPoint(detect + transform.up * i) - transform.forward * extents.z, transform.forward ) : 0f;
                        otherDistance = closestDistance;
                        y++;
                    }
                    else {

                        otherDistance = Vector3.Dot( col[1].ClosestPoint(detect + transform.up * i) - transform.forward * extents.z, transform.forward );

                        if( otherDistance < closestDistance ) {

                            closestDistance = otherDistance;
                            col.RemoveAt(0);
                        }
                        else { col.RemoveAt(y); }
                    }
                }
            }
        }

        //Check the list to find if we can climb here
        if(m_colDetec[0].Count == 0 && m_colDetec[1].Count == 0 || ( m_colDetec[0].Count != 0 && m_colDetec[1].Count == 0 && m_colDetec[2].Count != 0 || m_colDetec[1].Count != 0 && (  m_colDetec[2].Count != 0 || m_colDetec[3].Count != 0 ) ) ) {

            return false;
        }

        //Find the first raycast spawn
        bool isSmallClimb = m_colDetec[1].Count == 0;
        Vector3 spawn;

        // The probe height follows the lowest filled box: 0.1 up for box 0, 1.1 up when only box 1
        // holds a collider.
        if(isSmallClimb) { spawn = m_colDetec[0][0].bounds.ClosestPoint(transform.position + transform.up*.1f); } 
        else {

            if(m_colDetec[0].Count == 0) { spawn = m_colDetec[1][0].ClosestPoint(transform.position + transform.up * 1.1f); }
            else { spawn = m_colDetec[0][0].ClosestPoint(transform.position + transform.up * .1f); }
        }

        // Stepping back 0.5 lets the 1-unit forward ray start in front of the wall face.
        spawn -= transform.forward * .5f;
        m_hit.Clear();

        //Find the wall point
        m_hit.AddRange(Physics.RaycastAll(spawn, transform.forward, 1f));
        y = 0;
        while(m_hit.Count != y) {

            if( m_hit[y].collider.tag == tag || m_hit[y].collider.isTrigger || m_hit[y].collider.gameObject == gameObject || m_hit[y].collider.tag == "PlayerGhost") { m_hit.RemoveAt(y); }
            else { y++; }
        }
        // A null transform marks that no hit was taken yet, so the nearest remaining hit wins.
        foreach(RaycastHit hit2 in m_hit) { if(hit.transform == null || hit.distance > hit2.distance) { hit = hit2; } }

        if(m_hit.Count == 0) { return false; }

        //Find the height
        spawn = hit.point - hit.normal * .5f;
        // The downward ray starts 0.5 behind the wall face, 2 or 3 units above the base box
        // centre. For a small climb that is position.y + 2.5, and the 2.5-long ray reaches down to
        // position.y.
        spawn.y = (detect + transform.up * (isSmallClimb ? 2f : 3f)).y;
        m_hit.Clear();

        //Find the limit point
        m_hit.AddRange(Physics.RaycastAll(spawn, -transform.up, 2.5f));
        y = 0;
        while(m_hit.Count != y) {

            if( m_hit[y].collider.tag == tag || m_hit[y].collider.isTrigger || m_hit[y].collider.gameObject == gameObject || m_hit[y].collider.tag == "PlayerGhost" ) { m_hit.RemoveAt(y); }
            else { y++; }
        }
        foreach(RaycastHit hit2 in m_hit) { if(otherHit.transform == null || otherHit.distance > hit2.distance) { otherHit = hit2; } }

        if(m_hit.Count == 0) { return false; }

        if(hit.transform == null || otherHit.transform == null) { return false; }

        //Init values
        m_param_climb.normal = hit.normal;
        m_param_climb.obj = otherHit.transform;
        // Start point is 0.5 out from the wall face; both points are kept as offsets from the top
        // surface's transform position.
        m_param_climb.posInit = hit.point + hit.normal * .5f - otherHit.transform.position;
        m_param_climb.posFinal = otherHit.point - otherHit.transform.position;
        m_param_climb.type = -1;

        // Type 1 when box 0 was filled, type 2 when only box 1 was.
        if(!isSmallClimb) { m_param_climb.type = m_colDetec[0].Count == 0 ? 2 : 1; }

        return true;
    }

    #endregion
}
}
