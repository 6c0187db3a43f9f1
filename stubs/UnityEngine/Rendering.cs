// Stand-in for Unity's rendering (the renderer is not rebuilt): renderers, materials, cameras, render textures,
// particles, gizmos, post-processing, screen and quality settings keep their values and draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum DepthTextureMode { None = 0, Depth = 1 }
    public enum RenderTextureFormat { ARGB32, Depth }
    public enum LineAlignment { View, TransformZ }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
        readonly HashSet<string> m_keywords = new HashSet<string>();
        public Color color = Color.white;

        public Material(string name) { this.name = name; }
        public Material(Material source) : this(source.name)
        {
            color = source.color;
            foreach (var f in source.m_floats) m_floats[f.Key] = f.Value;
            foreach (var o in source.m_offsets) m_offsets[o.Key] = o.Value;
            m_keywords.UnionWith(source.m_keywords);
        }
        public void SetFloat(string n, float v) => m_floats[n] = v;
        public float GetFloat(string n) => m_floats.TryGetValue(n, out float v) ? v : 0f;
        public void EnableKeyword(string k) => m_keywords.Add(k);
        public void DisableKeyword(string k) => m_keywords.Remove(k);
        public void SetTextureOffset(string n, Vector2 v) => m_offsets[n] = v;
        public Vector2 GetTextureOffset(string n) => m_offsets.TryGetValue(n, out Vector2 v) ? v : Vector2.zero;
        public override string ToString() =>
            $"{name} color={color} " + string.Join(" ", m_floats.Select(f => $"{f.Key}={f.Value:0.00}")) +
            string.Join("", m_keywords.Select(k => " +" + k)) + string.Join("", m_offsets.Select(o => $" {o.Key}@{o.Value}"));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        bool m_instanced;
        /// <summary>The first material, copied for this renderer on first use (as Unity does).</summary>
        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material("Default") };
                if (!m_instanced) { sharedMaterials[0] = new Material(sharedMaterials[0]); m_instanced = true; }
                return sharedMaterials[0];
            }
            set { sharedMaterials = new[] { value }; m_instanced = true; }
        }
        public Material[] materials { get { return sharedMaterials.ToArray(); } set { sharedMaterials = value.ToArray(); } }
        public override string ToString() => $"{GetType().Name} enabled={enabled} materials=[{string.Join("; ", sharedMaterials.Select(m => m?.ToString()))}]";
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override string ToString() => base.ToString() + $" color={color}";
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        public bool useWorldSpace = true;
        public float widthMultiplier = 1f;
        public LineAlignment alignment;
        public int positionCount
        {
            get { return m_positions.Length; }
            set { System.Array.Resize(ref m_positions, value); }
        }
        public void SetPositions(Vector3[] p) { for (int i = 0; i < m_positions.Length && i < p.Length; i++) m_positions[i] = p[i]; }
        public Vector3 GetPosition(int i) => m_positions[i];
        public override string ToString() => $"LineRenderer enabled={enabled} positions=[{string.Join(" ", m_positions)}]";
    }

    public sealed class RenderTexture : Object
    {
        public static RenderTexture GetTemporary(int width, int height, int depth, RenderTextureFormat format) =>
            new RenderTexture { name = $"{width}x{height} {format}" };
        public static void ReleaseTemporary(RenderTexture t) { }
    }

    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;
        public RenderTexture targetTexture;
        public override string ToString() =>
            $"Camera enabled={enabled} depthTextureMode={depthTextureMode} target={(targetTexture ? targetTexture.name : "none")}";
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest) { }
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;
        internal static void Reset() { fullScreenMode = FullScreenMode.FullScreenWindow; QualitySettings.SetQualityLevel(0); }
    }

    public static class QualitySettings
    {
        static int s_level;
        public static void SetQualityLevel(int level) { s_level = level; }
        public static int GetQualityLevel() => s_level;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public override string ToString() => $"ParticleSystem playing={isPlaying}";
    }

    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessLayer : Behaviour
    {
        public Transform volumeTrigger;
        public override string ToString() => $"PostProcessLayer volumeTrigger={(volumeTrigger ? volumeTrigger.name : "none")}";
    }
}
