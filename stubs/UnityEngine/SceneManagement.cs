// Stand-in for UnityEngine.SceneManagement: scenes are built in code by the host (Engine.AddScene) and loaded here.
// An async unload destroys the scene when it completes: the next frame, or before a later load, which waits for it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int m_frame;
        internal int m_buildIndex = -1;
        internal SceneManagement.LoadSceneMode m_mode;
        internal SceneManagement.SceneData m_unload;
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            isDone = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public int handle;
        public string name;
        public int buildIndex;
        public bool loaded;
    }

    public struct Scene
    {
        internal int m_handle;
        internal Scene(int handle) { m_handle = handle; }
        SceneData data => SceneManager.Data(m_handle);
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public string path => data == null ? "" : "Assets/Scenes/" + data.name + ".unity";
        public bool isLoaded => data != null && data.loaded;
        public int handle => m_handle;
        public bool IsValid() => isLoaded;
        public GameObject[] GetRootGameObjects()
        {
            int h = m_handle;
            return Engine.LiveObjects().Where(g => g.m_scene == h && g.transform.parent == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_handle == b.m_handle;
        public static bool operator !=(Scene a, Scene b) => a.m_handle != b.m_handle;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_handle;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> s_buildList = new List<(string, Action)>();
        static Dictionary<int, SceneData> s_data = new Dictionary<int, SceneData>();
        static List<SceneData> s_loaded = new List<SceneData>();
        static Stack<SceneData> s_building = new Stack<SceneData>();
        static List<AsyncOperation> s_operations = new List<AsyncOperation>();
        static SceneData s_active;
        static int s_nextHandle = 1;
        const int kDontDestroyHandle = -1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            s_data = new Dictionary<int, SceneData>();
            s_data[kDontDestroyHandle] = new SceneData { handle = kDontDestroyHandle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            s_loaded = new List<SceneData>();
            s_building = new Stack<SceneData>();
            s_operations = new List<AsyncOperation>();
            s_active = null;
            sceneLoaded = null;
        }

        internal static void AddToBuild(string name, Action build)
        {
            s_buildList.RemoveAll(b => b.name == name);
            s_buildList.Add((name, build));
        }

        internal static SceneData Data(int handle) => s_data.TryGetValue(handle, out SceneData d) ? d : null;
        internal static int SceneForNewObject() => s_building.Count > 0 ? s_building.Peek().handle : s_active?.handle ?? 0;

        public static int sceneCount => s_loaded.Count;
        public static Scene GetSceneAt(int i) => new Scene(s_loaded[i].handle);
        public static Scene GetActiveScene() => new Scene(s_active?.handle ?? 0);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            s_active = Data(scene.handle);
            return true;
        }
        public static Scene GetSceneByName(string name) => new Scene(s_loaded.FirstOrDefault(d => d.name == name)?.handle ?? 0);
        public static Scene GetSceneByBuildIndex(int i) => new Scene(s_loaded.FirstOrDefault(d => d.buildIndex == i)?.handle ?? 0);
        public static Scene GetSceneByPath(string path) => new Scene(s_loaded.FirstOrDefault(d => new Scene(d.handle).path == path)?.handle ?? 0);

        static int IndexOf(string name) => s_buildList.FindIndex(b => b.name == name);

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => Load(IndexOf(name), mode, name);
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) => Load(index, mode, "#" + index);

        static void Load(int index, LoadSceneMode mode, string asked)
        {
            if (index < 0 || index >= s_buildList.Count)
            {
                Debug.LogError($"Scene '{asked}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (AsyncOperation op in s_operations.Where(o => o.m_unload != null).ToList())
                Finish(op);
            if (mode == LoadSceneMode.Single)
                foreach (SceneData d in s_loaded.ToList()) Unload(d);
            var data = new SceneData { handle = s_nextHandle++, name = s_buildList[index].name, buildIndex = index, loaded = true };
            s_data[data.handle] = data;
            s_loaded.Add(data);
            if (s_active == null) s_active = data;
            Engine.Print("Scene loaded: " + data.name);
            s_building.Push(data);
            Engine.BeginDefer();
            try { s_buildList[index].build(); }
            finally { s_building.Pop(); Engine.EndDefer(); }
            sceneLoaded?.Invoke(new Scene(data.handle), mode);
        }

        static void Unload(SceneData data)
        {
            if (!data.loaded) return;
            data.loaded = false;
            s_loaded.Remove(data);
            if (s_active == data) s_active = s_loaded.FirstOrDefault();
            Engine.Print("Scene unloaded: " + data.name);
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.m_scene == data.handle && g.transform.parent == null))
                Engine.DestroyImmediate(go);
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadAsync(IndexOf(name), mode, name);
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) => LoadAsync(index, mode, "#" + index);

        static AsyncOperation LoadAsync(int index, LoadSceneMode mode, string asked)
        {
            if (index < 0 || index >= s_buildList.Count)
            {
                Debug.LogError($"Scene '{asked}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { m_frame = Engine.frame, m_buildIndex = index, m_mode = mode, progress = 0.9f };
            s_operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid())
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var op = new AsyncOperation { m_frame = Engine.frame, m_unload = Data(scene.handle), progress = 0.9f };
            s_operations.Add(op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));
        public static AsyncOperation UnloadSceneAsync(int index) => UnloadSceneAsync(GetSceneByBuildIndex(index));

        /// <summary>Called once a frame: async loads run once allowed, operations end the frame after they began.</summary>
        internal static void UpdateOperations()
        {
            foreach (AsyncOperation op in s_operations.ToList())
                if (op.m_frame < Engine.frame && op.allowSceneActivation && s_operations.Contains(op)) Finish(op);
        }

        static void Finish(AsyncOperation op)
        {
            s_operations.Remove(op);
            if (op.m_unload != null) Unload(op.m_unload);
            if (op.m_buildIndex >= 0) Load(op.m_buildIndex, op.m_mode, "");
            op.Complete();
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (!scene.IsValid()) throw new ArgumentException("The scene to move the object to is invalid.");
            go.transform.SetParent(null, true);
            MoveTree(go, scene.handle);
        }

        internal static void MoveToDontDestroy(GameObject go) => MoveTree(go, kDontDestroyHandle);

        internal static void MoveTree(GameObject go, int handle)
        {
            go.m_scene = handle;
            foreach (Transform ch in go.transform) MoveTree(ch.gameObject, handle);
        }

        /// <summary>The loaded scenes, the active one first.</summary>
        public static IEnumerable<Scene> LoadedScenes() =>
            s_loaded.OrderBy(d => d == s_active ? 0 : 1).Select(d => new Scene(d.handle));
    }
}
