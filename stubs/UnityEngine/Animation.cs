// Stand-in for Unity's Animator: parameters, and a state machine built by the host (RuntimeAnimatorController) whose
// states run their StateMachineBehaviours and whose transitions fire on triggers, bools and floats. No animation clips.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
    public enum AvatarIKHint { LeftKnee, RightKnee, LeftElbow, RightElbow }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public int shortNameHash => m_name == null ? 0 : Animator.StringToHash(m_name);
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        internal StateMachineBehaviour Copy() => (StateMachineBehaviour)MemberwiseClone();
    }

    /// <summary>Built by the host: states (the first is the default) and transitions, checked in order, from-any first.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<(string name, StateMachineBehaviour[] behaviours)> m_states = new List<(string, StateMachineBehaviour[])>();
        internal readonly List<(string from, string to, string parameter, Func<Animator, bool> condition, bool trigger)> m_transitions =
            new List<(string, string, string, Func<Animator, bool>, bool)>();

        public RuntimeAnimatorController(string name) { this.name = name; }

        public void AddState(string name, params StateMachineBehaviour[] behaviours) => m_states.Add((name, behaviours));

        /// <summary>from null = any state. Fires when the trigger is set, and consumes it.</summary>
        public void OnTrigger(string from, string to, string trigger) =>
            m_transitions.Add((from, to, trigger, a => a.GetBool(trigger), true));
        public void OnBool(string from, string to, string name, bool value) =>
            m_transitions.Add((from, to, name, a => a.GetBool(name) == value, false));
        public void OnFloatAbove(string from, string to, string name, float value) =>
            m_transitions.Add((from, to, name, a => a.GetFloat(name) > value, false));
        public void OnFloatBelow(string from, string to, string name, float value) =>
            m_transitions.Add((from, to, name, a => a.GetFloat(name) < value, false));
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_controller;
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        readonly Dictionary<string, StateMachineBehaviour[]> m_behaviours = new Dictionary<string, StateMachineBehaviour[]>();
        string m_state;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set
            {
                m_controller = value;
                m_state = null;
                m_behaviours.Clear();
                if (value != null)
                    foreach (var s in value.m_states) m_behaviours[s.name] = s.behaviours.Select(b => b.Copy()).ToArray();
            }
        }

        /// <summary>
        /// The hash is this stub's own formula, so its numbers are not Unity's and match only other
        /// hashes made here; for "A" it gives 23 * 31 + 65 = 778.
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = 23;
                foreach (char c in name) h = h * 31 + c;
                return h;
            }
        }

        public string currentState => m_state;
        /// <summary>
        /// Any name can be set or read here; it is created on first set, and a missing one reads
        /// false or 0. Unity's Animator works only with parameters its controller defines and warns
        /// on any other.
        /// </summary>
        public void SetTrigger(string name) => m_bools[name] = true;
        public void ResetTrigger(string name) => m_bools[name] = false;
        public void SetBool(string name, bool value) => m_bools[name] = value;
        public bool GetBool(string name) => m_bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public float GetFloat(string name) => m_floats.TryGetValue(name, out float v) ? v : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { m_name = m_state };
        /// <summary>Transitions are instant: there is never a next state.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) => new AnimatorStateInfo();

        /// <summary>IK poses a skeleton that nothing draws here.</summary>
        public void SetIKPosition(AvatarIKGoal goal, Vector3 p) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion r) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float w) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float w) { }
        public void SetIKHintPosition(AvatarIKHint hint, Vector3 p) { }
        public void SetIKHintPositionWeight(AvatarIKHint hint, float w) { }

        void Enter(string state)
        {
            m_state = state;
            foreach (StateMachineBehaviour b in m_behaviours[state])
                Engine.Guard(b, "OnStateEnter", () => b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0));
        }

        void Tick()
        {
            if (m_controller == null || m_controller.m_states.Count == 0) return;
            if (m_state == null) Enter(m_controller.m_states[0].name);
            var fired = m_controller.m_transitions.Where(t => t.from == null).Concat(m_controller.m_transitions.Where(t => t.from == m_state))
                                                  .FirstOrDefault(t => t.condition(this));
            if (fired.to != null)
            {
                if (fired.trigger) m_bools[fired.parameter] = false;
                foreach (StateMachineBehaviour b in m_behaviours[m_state])
                    Engine.Guard(b, "OnStateExit", () => b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0));
                Enter(fired.to);
            }
            foreach (StateMachineBehaviour b in m_behaviours[m_state])
                Engine.Guard(b, "OnStateUpdate", () => b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0));
        }

        internal static void UpdateAll()
        {
            List<Animator> animators = Engine.LiveComponents().OfType<Animator>().Where(a => a.isActiveAndEnabled).ToList();
            foreach (Animator a in animators) a.Tick();
            // OnAnimatorIK goes to every active animator's object each frame, with layer 0, after
            // all animators have ticked; Unity sends it only for layers whose IK Pass is on.
            foreach (Animator a in animators) Engine.SendToObject(a.gameObject, "OnAnimatorIK", 0);
        }

        /// <summary>
        /// Shows the state, the true bools and all floats, unlike Unity, where an Animator prints
        /// as its object's name and type.
        /// </summary>
        public override string ToString() =>
            $"Animator enabled={enabled} state={m_state ?? "-"} " +
            string.Join(" ", m_bools.Where(b => b.Value).Select(b => b.Key)) + " " +
            string.Join(" ", m_floats.Select(f => $"{f.Key}={f.Value:0.00}"));
    }
}
