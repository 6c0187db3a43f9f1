/*
 * Tracks ground contact for a character and answers climb, jump-clearance and camera-relative
 * direction queries. A coroutine started in Start probes every frame with a sphere at the feet,
 * setting IsGrounded and, when a ray down hits the same collider, FindGround and the hit data.
 * LateUpdate copies the camera's forward and right each frame. Climb queries defer to an optional
 * Climb component and return false, zero or default parameters when there is none.
 */
using System.Collections;
using UnityEngine;

namespace Player
{
    public class Physic : MonoBehaviour
    {
        #region Platform
        bool m_isOnGround;

        bool isOnGhostPlate = false;

        //climb
        public bool DetectClimb(bool _bost = false) {
            return s_climb != null ? s_climb.DetectClimb(_bost) : false;
        }

        public bool IsASmallClimb()
        {
            return s_climb != null ? s_climb.IsASmallClimb : false;
        }

        public float HeightClimb()
        {
            return s_climb != null ? s_climb.HeightClimb : 0;
        }

        internal ParameterClimb Param_Climb
        {
            get
            {
                // When no Climb component exists, a fresh default ParameterClimb is returned on
                // each read.
                if (s_climb != null)
                    return s_climb.Param_Climb;
                else
                    return new ParameterClimb();
            }
        }

        //Slope
        public Vector3 m_refForward;
        public Vector3 m_refRight;

        public RaycastHit m_hitGround;
        bool m_findGround;
        public bool FindGround { get { return m_findGround; } }

        Climb s_climb;
        CameraController m_camera;

        public bool IsOnGhostPlate { get => isOnGhostPlate; set => isOnGhostPlate = value; }

        public CapsuleCollider s_capsule;
        ParameterClimb s_param_climb;

        #endregion
        Transform todebug;
        // Use this for initialization
        private void Start()
        {
            s_climb = GetComponent<Climb>();
            s_capsule = GetComponent<CapsuleCollider>();
            StartCoroutine(DetectGround());
        }


        public bool IsGrounded() { return m_isOnGround; }

        // Update is called once per frame
        void LateUpdate()
        {
            AlligneRefForward(ToolBox.camera.GetForward());
            AlligneRefRight(ToolBox.camera.GetRight());
        }

        void AlligneRefRight(Vector3 _otherRight)
        {
            m_refRight = _otherRight;
        }

        void AlligneRefForward(Vector3 _otherForward)
        {
            m_refForward = _otherForward;
        }

            
        IEnumerator DetectGround()
        {
            while (true)
            {
                // Both flags are cleared first, so they are true only for a frame in which ground
                // is found.
                m_isOnGround = false;
                m_findGround = false;

                Collider[] colliders = Physics.OverlapSphere(transform.position + transform.up * .13f, .4f);

                foreach (Collider col in colliders)
                {
                    // Ground is a solid collider on another object, with a tag different from this
                    // one, that is not the ghost and is not on layer 13.
                    if (col.gameObject != gameObject &&
							col.tag != tag &&
                            !col.isTrigger &&
							col.tag != "PlayerGhost"
							&& col.gameObject.layer != 13)
                    {

                            m_isOnGround = true;

                        // The ray starts 0.5 above the pivot and reaches 1.0, so it finds ground
                        // up to 0.5 below the feet; m_hitGround is set only when the ray hits the
                        // collider the sphere found.
                        Ray ray = new Ray(transform.position + new Vector3(0, .5f, 0), -transform.up);
                        RaycastHit[] hits = Physics.RaycastAll(ray, 1.0f);

                        foreach (RaycastHit hit in hits)
                        {
                            if (hit.collider == col)
                            {
                                m_hitGround = hit;
                                m_findGround = true;
                                break;
                            }
                        }
                        // Only the first qualifying collider is used.
                        break;

                    }
                }

                yield return null;
            }
        }
			
        public bool DetectJump()
        {

			// Checks headroom with a 0.2-radius sphere 1.9 up; any solid collider on another,
			// differently tagged, non-ghost object blocks the jump, and unlike the ground probe,
			// layer 13 is not excluded.
			Collider[] colliders = Physics.OverlapSphere(transform.position + transform.up * 1.9f, .2f);

			foreach (Collider col in colliders) {
				if (col.gameObject != gameObject &&
				    col.tag != tag &&
				    !col.isTrigger &&
				    col.tag != "PlayerGhost")
                    {
                        return false;
                    }
            }
 
               

            return true;
        }

        public bool CanBeUpdate() { return !ToolBox.gameIsPaused && !ToolBox.gameIsInCutScene; }
    }
}
