/*
 * Collects the components of a character body (animation, rigidbody, physics, shield, sign) from
 * itself and its children at Awake, so the player and the ghost can reach them through one object.
 */
using UnityEngine;

namespace Player
{
    public class Entity : MonoBehaviour
    {
        public AnimatorController animController;
        public Rigidbody rb;
        public Physic physic;
        public Shield  shield;
        public Sign    sign;
        public Transform refCam;
        public Transform hips;

        [Header("IK Transform")]
        public Transform m_handIKShield;
        public Transform m_elbowIKShield;
        public Transform m_shoulder;

        void Awake()
        {
            animController = GetComponentInChildren<AnimatorController>();
            rb              = GetComponent<Rigidbody>();
            physic          = GetComponent<Physic>();
            shield          = GetComponentInChildren<Shield>();
            sign            = GetComponentInChildren<Sign>();
            // Requires a MainChar child that holds the spine joint; if either is missing, Find
            // returns null and this line throws.
            hips            = transform.Find("MainChar").transform.Find("joint_Out_spine_C1_Kitsune").transform;
            refCam          = transform.Find("refCam");

            // If no refCam child exists, one is created, so refCam is set after Awake; Start then
            // places it at the configured offset.
            if (refCam == null)
            {
                refCam = new GameObject().transform;
                refCam.parent = transform;
                refCam.name = "refCam";
            }
        }

        private void Start()
        {
            refCam.localPosition = TheData.OffsetRefCam;
        }
    }
}
