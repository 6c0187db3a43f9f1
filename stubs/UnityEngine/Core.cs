// Stand-in for Unity's core object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject, attributes, Debug, Application, Time, LayerMask and coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        [NonSerialized] internal int m_id = ++s_nextId;
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] internal bool m_pendingDestroy;
        [NonSerialized] string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o == null ? m_destroyed : ReferenceEquals(this, o) && !m_destroyed;
        public override int GetHashCode() => m_id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object o) => Engine.Destroy(o);
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) SceneManager.MoveToDontDestroy(go.transform.root.gameObject);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Instantiate(original, parent, true, position, rotation);

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.LiveComponents().Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_components = new List<Component>();
        [NonSerialized] internal int m_scene;
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_wasActive;
        public int layer;
        public string tag = "Untagged";
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_scene = SceneManager.SceneForNewObject();
            m_components.Add(new Transform { m_gameObject = this });
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        public Scene scene => new Scene(m_scene);
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool before = activeInHierarchy;
            m_activeSelf = value;
            if (!before && activeInHierarchy) Engine.OnActivated(this);
            else if (before && !activeInHierarchy) Engine.OnDeactivated(this);
        }

        /// <summary>
        /// Compares the strings only, so a tag that is not defined just gives false; Unity logs an
        /// error for an undefined tag.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            return c;
        }

        public T GetComponent<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => m_components.FirstOrDefault(c => !c.m_destroyed && t.IsInstanceOfType(c));
        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform c in go.transform) Collect(c.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name) =>
            Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.m_scene != 0);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public bool CompareTag(string t) => m_gameObject.tag == t;
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
        /// <summary>
        /// Prints the type name only, unlike Unity, where a component prints as its object's name
        /// followed by the type in brackets.
        /// </summary>
        public override string ToString() => GetType().Name;
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        [NonSerialized] internal int m_enabledFrame;
        public bool enabled
        {
            get { return m_enabled; }
            set { if (value && !m_enabled) m_enabledFrame = Engine.frame; m_enabled = value; }
        }
        public bool isActiveAndEnabled => m_enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine c) { if (c != null) c.m_stopped = true; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_waitStart;
        internal int m_readyFrame;
        internal bool m_stopped;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        /// <summary>
        /// keepWaiting is not overridden, so it stays false; Unity's WaitForSecondsRealtime keeps
        /// waiting until that many unscaled seconds have passed.
        /// </summary>
        internal float m_seconds;
        public WaitForSecondsRealtime(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        /// <summary>
        /// keepWaiting is not overridden, so it stays false whatever the predicate returns; Unity's
        /// WaitUntil keeps waiting while the predicate is false.
        /// </summary>
        internal Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    /// <summary>
    /// The header text, the space height and the range bounds are dropped; Unity's attributes keep
    /// them in public fields for the inspector.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogError(object message) => Engine.Print("Error: " + message);
    }

    public static class Application
    {
        static string s_dataPath;
        /// <summary>A folder under the system's temp folder unless set (tests point it elsewhere).</summary>
        public static string persistentDataPath
        {
            get { return s_dataPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Interlude"); }
            // Unity's persistentDataPath is read-only; this setter belongs to the stub.
            set { s_dataPath = value; }
        }
        public static bool isQuitting { get; internal set; }
        public static void Quit()
        {
            Engine.Print("Application.Quit");
            isQuitting = true;
        }
    }

    public static class Time
    {
        public const float frameTime = 1f / 60f;
        internal static bool s_inFixed;
        internal static float s_time, s_unscaledTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Each frame counts as exactly 1/60 s times timeScale, so at timeScale 0.5 deltaTime is
        /// about 0.0083; Unity measures the real frame time instead.
        /// </summary>
        public static float deltaTime => s_inFixed ? fixedDeltaTime : frameTime * timeScale;
        public static float unscaledDeltaTime => frameTime;
        public static float time => s_time;
        public static float unscaledTime => s_unscaledTime;
        internal static void Reset() { s_time = s_unscaledTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; s_inFixed = false; }
    }

    public struct LayerMask
    {
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "ignoreCollider", "", "", "", "Ghost" };
        /// <summary>
        /// Layer names come from this fixed table rather than project settings; an unknown name
        /// gives -1, as in Unity.
        /// </summary>
        public static int NameToLayer(string name) => Array.IndexOf(s_names, name);
    }
}
