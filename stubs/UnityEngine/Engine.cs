// Stand-in for the Unity player loop: the host (example/, tests/) builds scenes in code and steps frames here.
// Objects, messages, Awake/Start order, coroutines, Instantiate, Destroy and the frame's phases (design.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> s_objects = new List<GameObject>();
        static List<Component> s_components = new List<Component>();
        static Stack<List<MonoBehaviour>> s_deferred = new Stack<List<MonoBehaviour>>();
        static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<Object> s_pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Assembly> s_reloaded = new List<Assembly>();
        static readonly List<(FieldInfo, object)> s_initialStatics = new List<(FieldInfo, object)>();
        static bool s_inStep;
        static float s_fixedAccumulator;

        public static int frame { get; private set; }
        /// <summary>Where Debug.Log, scene loads and played clips print.</summary>
        public static Action<string> output = Console.WriteLine;

        public static void Print(string line) => output(line);

        /// <summary>The build list: index = order of the calls.</summary>
        public static void AddScene(string name, Action build) => SceneManager.AddToBuild(name, build);

        /// <summary>Static fields of these assemblies return to their initial values on Reset (Unity's domain reload).</summary>
        public static void ReloadOnReset(Assembly assembly)
        {
            if (s_reloaded.Contains(assembly)) return;
            s_reloaded.Add(assembly);
            var types = assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
            foreach (Type t in assembly.GetTypes())
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && !b.ContainsGenericParameters && b.Assembly == assembly && !types.Contains(b)) types.Add(b);
            foreach (Type t in types)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) s_initialStatics.Add((f, f.GetValue(null)));
            }
        }

        public static void Reset()
        {
            s_objects = new List<GameObject>();
            s_components = new List<Component>();
            s_deferred = new Stack<List<MonoBehaviour>>();
            s_coroutines = new List<Coroutine>();
            s_pendingDestroy = new List<Object>();
            s_inStep = false;
            s_fixedAccumulator = 0;
            frame = 0;
            Application.isQuitting = false;
            Time.Reset();
            Random.Reset();
            Input.Reset();
            SceneManager.Reset();
            Physics.Reset();
            Cinemachine.CinemachineBrain.Reset();
            EventSystems.EventSystem.Reset();
            Screen.Reset();
            foreach (var (field, value) in s_initialStatics)
                field.SetValue(null, value is IList list && value.GetType().IsGenericType
                    ? Activator.CreateInstance(value.GetType(), list) : value);
        }

        // ---- objects and components -------------------------------------------------------------

        internal static void Register(GameObject go) => s_objects.Add(go);
        internal static IEnumerable<GameObject> LiveObjects() => s_objects.Where(g => !g.m_destroyed).ToList();
        internal static IEnumerable<Component> LiveComponents() => s_components.Where(c => !c.m_destroyed).ToList();

        internal static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            if (c is RectTransform rt)
            {
                Transform old = go.transform;
                rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
                rt.m_parent = old.m_parent; rt.m_children = old.m_children;
                if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
                foreach (Transform ch in rt.m_children) ch.m_parent = rt;
                old.m_destroyed = true;
                go.m_components[0] = rt;
                return;
            }
            go.m_components.Add(c);
            s_components.Add(c);
            if (c is Behaviour b) b.m_enabledFrame = frame;
            if (c is MonoBehaviour mb && go.activeInHierarchy) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (s_deferred.Count > 0) s_deferred.Peek().Add(mb);
            else if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
            }
        }

        internal static void BeginDefer() => s_deferred.Push(new List<MonoBehaviour>());
        internal static void EndDefer()
        {
            foreach (MonoBehaviour mb in s_deferred.Pop())
                if (!mb.m_destroyed && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        internal static void OnActivated(GameObject go)
        {
            go.m_wasActive = true;
            foreach (Component c in go.m_components.ToList())
            {
                if (c is Behaviour b) b.m_enabledFrame = frame;
                // This sends Awake but no OnEnable, while Unity sends OnEnable after Awake to each
                // enabled script whose object becomes active.
                if (c is MonoBehaviour mb && !mb.m_awoken) Awake(mb);
            }
            foreach (Transform ch in go.transform)
                if (ch.gameObject.m_activeSelf) OnActivated(ch.gameObject);
        }

        internal static void OnDeactivated(GameObject go)
        {
            foreach (Coroutine c in s_coroutines)
                if (c.m_owner.gameObject == go) c.m_stopped = true;
            foreach (Transform ch in go.transform) OnDeactivated(ch.gameObject);
        }

        // ---- messages ---------------------------------------------------------------------------

        static MethodInfo FindMessage(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return s_methods[(type, name)] = m;
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMessage(c.GetType(), name);
            if (m == null) return;
            Guard(c, name, () => m.Invoke(c, args.Take(m.GetParameters().Length).ToArray()));
        }

        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToList())
                if (!mb.m_destroyed) Send(mb, name, args);
        }

        internal static void Guard(object where, string what, Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                // Unity logs the exception to its console with the full stack trace; this prints a
                // single line through output.
                Print($"Exception in {where?.GetType().Name}.{what}: {e.GetType().Name}: {e.Message} {at}");
            }
        }

        static readonly Dictionary<Type, int> s_executionOrder = new Dictionary<Type, int>();

        /// <summary>The project's script execution order: lower runs first in each phase (default 0, then creation order).</summary>
        public static void SetExecutionOrder(Type type, int order) => s_executionOrder[type] = order;

        /// <summary>
        /// OrderBy is stable, so scripts with the same order run in creation order; Unity leaves
        /// the order among equal priorities undefined.
        /// </summary>
        static List<Component> Ordered() =>
            s_components.OrderBy(c => s_executionOrder.TryGetValue(c.GetType(), out int o) ? o : 0).ToList();

        static bool Ready(MonoBehaviour mb, bool enabledThisFrame = false) =>
            !mb.m_destroyed && !mb.m_pendingDestroy && mb.enabled && mb.gameObject.activeInHierarchy && (enabledThisFrame || mb.m_enabledFrame != frame);

        static void Phase(string message)
        {
            foreach (Component c in Ordered())
                if (c is MonoBehaviour mb && mb.m_started && Ready(mb)) Send(mb, message);
        }

        /// <summary>Pending Starts; with enabledThisFrame, also those of scripts enabled in this frame, until none is left.</summary>
        internal static void RunStarts(bool enabledThisFrame)
        {
            bool more = true;
            while (more)
            {
                more = false;
                foreach (Component c in s_components.ToList())
                    if (c is MonoBehaviour mb && !mb.m_started && mb.m_awoken && Ready(mb, enabledThisFrame))
                    {
                        mb.m_started = true;
                        more = enabledThisFrame;
                        Send(mb, "Start");
                    }
            }
        }

        // ---- the frame --------------------------------------------------------------------------

        /// <summary>One frame of 1/60 s unscaled time, in the order of design.md.</summary>
        public static void Step()
        {
            s_inStep = true;
            frame++;
            Time.s_time += Time.frameTime * Time.timeScale;
            Time.s_unscaledTime += Time.frameTime;

            SceneManager.UpdateOperations();
            RunStarts(false);

            s_fixedAccumulator += Time.frameTime * Time.timeScale;
            while (Time.timeScale > 0 && s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixed = true;
                Phase("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.s_inFixed = false;
            }

            // Input advances only after the fixed steps, so FixedUpdate still reads the previous
            // frame's keys and axes, whereas Unity takes new input at the start of the frame,
            // before FixedUpdate.
            Input.NextFrame();
            EventSystems.EventSystem.Process();
            Phase("Update");
            RunCoroutines(false);
            Animator.UpdateAll();
            Phase("LateUpdate");
            Cinemachine.CinemachineBrain.UpdateAll();
            foreach (Camera cam in LiveComponents().OfType<Camera>().ToList())
                if (cam.isActiveAndEnabled) SendToObject(cam.gameObject, "OnRenderImage", new RenderTexture(), new RenderTexture());
            RunCoroutines(true);
            AudioSource.Advance(Time.unscaledDeltaTime);
            ProcessDestroys();
            s_inStep = false;
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !Application.isQuitting; i++) Step();
        }

        // ---- coroutines -------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_owner = owner };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_stopped && c.m_stack.Count > 0)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more = false;
                Guard(c.m_owner, "coroutine", () => more = top.MoveNext());
                if (!more) { c.m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.m_stack.Push(nested); continue; }
                c.m_wait = y;
                c.m_waitStart = y is WaitForSecondsRealtime ? Time.unscaledTime : Time.time;
                c.m_readyFrame = y is WaitForEndOfFrame && s_inStep ? frame : frame + 1;
                return;
            }
            c.m_stopped = true;
        }

        static bool IsReady(Coroutine c, bool endOfFrame)
        {
            if (frame < c.m_readyFrame || (c.m_wait is WaitForEndOfFrame) != endOfFrame) return false;
            switch (c.m_wait)
            {
                case WaitForSeconds w: return Time.time - c.m_waitStart >= w.m_seconds - 1e-5f;
                case WaitForSecondsRealtime r: return Time.unscaledTime - c.m_waitStart >= r.m_seconds - 1e-5f;
                case WaitUntil u: return u.m_predicate();
                case Coroutine other: return other.m_stopped;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToList())
            {
                if (c.m_owner.m_destroyed) c.m_stopped = true;
                if (c.m_stopped) continue;
                bool ready = false;
                Guard(c.m_owner, "coroutine", () => ready = IsReady(c, endOfFrame));
                if (ready) Advance(c);
            }
            s_coroutines.RemoveAll(c => c.m_stopped);
        }

        // ---- destroy ----------------------------------------------------------------------------

        internal static void Destroy(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_destroyed || o.m_pendingDestroy) return;
            o.m_pendingDestroy = true;
            s_pendingDestroy.Add(o);
        }

        static void ProcessDestroys()
        {
            while (s_pendingDestroy.Count > 0)
            {
                List<Object> list = s_pendingDestroy;
                s_pendingDestroy = new List<Object>();
                foreach (Object o in list)
                {
                    if (o is GameObject go) DestroyImmediate(go);
                    else if (o is Component c) DestroyComponent(c);
                    else o.m_destroyed = true;
                }
            }
        }

        internal static void DestroyImmediate(GameObject go)
        {
            if (go.m_destroyed) return;
            // Destroyed objects get OnDestroy but no OnDisable, while Unity first sends OnDisable
            // to each enabled script on an active object.
            foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToList())
                if (mb.m_awoken && !mb.m_destroyed) Send(mb, "OnDestroy");
            foreach (Transform ch in go.transform) DestroyImmediate(ch.gameObject);
            go.transform.m_parent?.m_children.Remove(go.transform);
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
            s_components.RemoveAll(c => c.m_gameObject == go);
            s_objects.Remove(go);
            foreach (Coroutine c in s_coroutines) if (c.m_owner.m_gameObject == go) c.m_stopped = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_destroyed || c is Transform) return;
            // As with whole objects, no OnDisable comes before OnDestroy here, unlike Unity.
            if (c is MonoBehaviour mb && mb.m_awoken) Send(mb, "OnDestroy");
            c.m_destroyed = true;
            c.m_gameObject.m_components.Remove(c);
            s_components.Remove(c);
        }

        // ---- Instantiate ------------------------------------------------------------------------

        internal static T Instantiate<T>(T original, Transform parent, bool world, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original;
            var map = new Dictionary<Object, Object>();
            BeginDefer();
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            root.transform.SetParent(parent, false);
            if (world) root.transform.SetPositionAndRotation(position, rotation);
            EndDefer();
            return (T)(original is GameObject ? root : map[original]);
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, isStatic = src.isStatic };
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            foreach (Component c in src.m_components)
            {
                if (c.m_destroyed) continue;
                Component copy = c == src.transform && !(c is RectTransform) ? go.transform : go.AddComponent(c.GetType());
                map[c] = c is RectTransform ? go.transform : copy;
            }
            foreach (Transform ch in src.transform)
            {
                GameObject child = CloneTree(ch.gameObject, map);
                child.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (t.Assembly != engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && from is Component) continue;
                    f.SetValue(to, DeepCopy(f.GetValue(from), map));
                }
        }

        static object DeepCopy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object r) ? r : o;
                // Delegates are shared with the clone. Unity does not serialize delegate fields,
                // so its clone keeps whatever value its constructor gives them.
                case string _: case Delegate _: return v;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(DeepCopy(a.GetValue(i), map), i);
                    return arr;
                case IList list when v.GetType().IsGenericType:
                    IList copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list) copy.Add(DeepCopy(item, map));
                    return copy;
            }
            Type t = v.GetType();
            // Values of types not marked Serializable are shared with the original. Unity does not
            // serialize such fields, so its clone keeps the value its constructor gives.
            if (t.IsValueType || !t.IsSerializable) return v;
            object clone = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, clone, map);
            return clone;
        }
    }
}
