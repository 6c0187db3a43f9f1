// Stand-in for the Cinemachine package, plain: a virtual camera sits on its Follow target and looks at its LookAt
// target; a state-driven camera takes the place of the child camera that its instructions give for its animated
// target's state, else of its first child; the brain's object takes the enabled camera of
// highest Priority (the latest enabled wins a tie), moving there over a blend and standing exactly on it after.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }
        int Priority { get; set; }
        void OnTargetObjectWarped(Transform target, Vector3 positionDelta);
    }

    public class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public int m_Priority = 10;
        public Transform m_Follow;
        public Transform m_LookAt;
        public string Name => name;
        public int Priority { get { return m_Priority; } set { m_Priority = value; } }
        public Transform Follow { get { return m_Follow; } set { m_Follow = value; } }
        public Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }

        public void OnTargetObjectWarped(Transform target, Vector3 positionDelta) { transform.position += positionDelta; }

        /// <summary>Places the camera and returns the transform that holds its pose.</summary>
        internal virtual Transform UpdatePose()
        {
            // The camera stands exactly on its Follow target and turns toward its LookAt target,
            // with no offset, damping or lens; Cinemachine's own cameras place themselves through
            // their body and aim stages.
            if (m_Follow) transform.position = m_Follow.position;
            if (m_LookAt) transform.LookAt(m_LookAt.position);
            return transform;
        }

        public override string ToString() => $"{GetType().Name} priority={m_Priority} follow={(m_Follow ? m_Follow.name : "-")} lookAt={(m_LookAt ? m_LookAt.name : "-")}";
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase { }

    public class CinemachineStateDrivenCamera : CinemachineVirtualCameraBase
    {
        /// <summary>Set in the scene: the child camera for the animated target's state (its name's hash).</summary>
        [System.Serializable]
        public struct Instruction
        {
            public int m_FullHash;
            public CinemachineVirtualCameraBase m_VirtualCamera;
        }

        public Animator m_AnimatedTarget;
        public Instruction[] m_Instructions = new Instruction[0];

        /// <summary>The instruction's camera for the target's current state, else the first child camera.</summary>
        internal override Transform UpdatePose()
        {
            int state = m_AnimatedTarget ? m_AnimatedTarget.GetCurrentAnimatorStateInfo(0).shortNameHash : 0;
            CinemachineVirtualCameraBase child = m_Instructions.FirstOrDefault(i => i.m_FullHash == state && i.m_VirtualCamera).m_VirtualCamera
                ?? GetComponentsInChildren<CinemachineVirtualCameraBase>().FirstOrDefault(c => c != this);
            return child == null ? transform : child.UpdatePose();
        }
    }

    public class CinemachineBlend
    {
        public float Duration { get; internal set; }
        public float TimeInBlend { get; internal set; }
        internal Vector3 m_fromPosition;
        internal Quaternion m_fromRotation;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public float m_DefaultBlendTime = 2f;
        public ICinemachineCamera ActiveVirtualCamera { get; private set; }
        string m_live;
        public CinemachineBlend ActiveBlend { get; private set; }

        static int s_order;
        static Dictionary<CinemachineVirtualCameraBase, int> s_liveSince = new Dictionary<CinemachineVirtualCameraBase, int>();

        internal static void Reset()
        {
            s_order = 0;
            s_liveSince = new Dictionary<CinemachineVirtualCameraBase, int>();
        }

        internal static void UpdateAll()
        {
            List<CinemachineVirtualCameraBase> live = Object.FindObjectsOfType<CinemachineVirtualCameraBase>().Where(c => c.enabled).ToList();
            foreach (var c in s_liveSince.Keys.Where(c => !live.Contains(c)).ToList()) s_liveSince.Remove(c);
            foreach (var c in live) if (!s_liveSince.ContainsKey(c)) s_liveSince[c] = ++s_order;
            List<CinemachineVirtualCameraBase> candidates =
                live.Where(c => c.transform.parent == null || c.transform.parent.GetComponentInParent<CinemachineStateDrivenCamera>() == null).ToList();
            var poses = candidates.ToDictionary(c => c, c => c.UpdatePose());
            CinemachineVirtualCameraBase best = candidates.OrderByDescending(c => c.m_Priority).ThenByDescending(c => s_liveSince[c]).FirstOrDefault();
            if (best == null) return;
            foreach (CinemachineBrain brain in Object.FindObjectsOfType<CinemachineBrain>())
                if (brain.enabled) brain.Follow(best, poses[best]);
        }

        void Follow(CinemachineVirtualCameraBase best, Transform pose)
        {
            m_live = pose.name;
            if (!ReferenceEquals(best, ActiveVirtualCamera))
            {
                // Every camera switch after the first blends over m_DefaultBlendTime with one
                // smoothstep curve; Cinemachine's brain can also take custom blends for given
                // pairs of cameras.
                if (ActiveVirtualCamera != null && !(ActiveVirtualCamera as Object == null))
                    ActiveBlend = new CinemachineBlend { Duration = m_DefaultBlendTime, m_fromPosition = transform.position, m_fromRotation = transform.rotation };
                else
                    ActiveBlend = null;
                ActiveVirtualCamera = best;
            }
            if (ActiveBlend != null)
            {
                ActiveBlend.TimeInBlend += Time.deltaTime;
                float t = Mathf.Clamp01(ActiveBlend.TimeInBlend / ActiveBlend.Duration);
                t = t * t * (3f - 2f * t);
                if (ActiveBlend.TimeInBlend >= ActiveBlend.Duration) ActiveBlend = null;
                else
                {
                    transform.SetPositionAndRotation(Vector3.Lerp(ActiveBlend.m_fromPosition, pose.position, t),
                                                     Quaternion.Lerp(ActiveBlend.m_fromRotation, pose.rotation, t));
                    return;
                }
            }
            transform.SetPositionAndRotation(pose.position, pose.rotation);
        }

        public override string ToString() =>
            $"CinemachineBrain active={ActiveVirtualCamera?.Name ?? "-"} live={m_live ?? "-"} blending={(ActiveBlend != null ? "yes" : "no")}";
    }

    public class CinemachineDollyCart : MonoBehaviour
    {
        public float m_Speed;
        public float m_Position;

        /// <summary>
        /// Only the number advances here, with no path to clamp or wrap it against and no motion of
        /// the object; Cinemachine's dolly cart moves its transform along its path.
        /// </summary>
        void Update() { m_Position += m_Speed * Time.deltaTime; }

        public override string ToString() => $"CinemachineDollyCart speed={m_Speed:0.00} position={m_Position:0.00}";
    }
}
