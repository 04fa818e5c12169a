// Stand-in for the game engine's rendering, particles, animation and textures: they keep values
// only (no pixels are drawn). Renderers report bounds from their mesh and hear
// OnBecameVisible / OnBecameInvisible as cameras see them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // Any non-empty name gives a shader, made and kept on first use; Unity's Shader.Find
            // returns null for a shader it does not know.
            if (!s_shaders.TryGetValue(name, out var shader)) s_shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out var id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> Values = new Dictionary<int, object>();
        public void Clear() => Values.Clear();
        public void SetColor(string name, Color c) => Values[Shader.PropertyToID(name)] = c;
        public void SetFloat(string name, float v) => Values[Shader.PropertyToID(name)] = v;
        public Color GetColor(string name) => Values.TryGetValue(Shader.PropertyToID(name), out var v) ? (Color)v : default;
        public float GetFloat(string name) => Values.TryGetValue(Shader.PropertyToID(name), out var v) ? (float)v : 0f;
    }

    public class Material : Object
    {
        public Shader shader;
        [NonSerialized] internal Dictionary<int, object> m_values = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; m_values = new Dictionary<int, object>(source.m_values); }

        public void SetColor(string name, Color c) => m_values[Shader.PropertyToID(name)] = c;
        public Color GetColor(string name) => m_values.TryGetValue(Shader.PropertyToID(name), out var v) ? (Color)v : default;
        public void SetFloat(string name, float v) => SetFloat(Shader.PropertyToID(name), v);
        public void SetFloat(int id, float v) => m_values[id] = v;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => m_values.TryGetValue(id, out var v) ? (float)v : 0f;
    }

    public class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Vector3[] tangents = new Vector3[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;
        public int vertexCount => m_vertices.Length;

        public Vector3[] vertices
        {
            get => (Vector3[])m_vertices.Clone();
            set { m_vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public Color32[] colors32
        {
            get => colors.Select(c => (Color32)c).ToArray();
            set => colors = value.Select(c => (Color)c).ToArray();
        }

        public void GetVertices(List<Vector3> list) { list.Clear(); list.AddRange(m_vertices); }
        /// <summary>
        /// The submesh and UV channel arguments are ignored here and below: one triangle list and
        /// one UV set serve them all, where Unity keeps them apart.
        /// </summary>
        public void GetTriangles(List<int> list, int submesh) { list.Clear(); list.AddRange(triangles); }
        public void GetUVs(int channel, List<Vector2> list) { list.Clear(); list.AddRange(uv); }
        public void GetNormals(List<Vector3> list) { list.Clear(); list.AddRange(normals); }
        public void GetColors(List<Color> list) { list.Clear(); list.AddRange(colors); }
        public void SetVertices(List<Vector3> list) => vertices = list.ToArray();
        public void SetTriangles(List<int> list, int submesh) => triangles = list.ToArray();
        public void SetUVs(int channel, List<Vector2> list) => uv = list.ToArray();
        public void SetNormals(List<Vector3> list) => normals = list.ToArray();
        public void SetColors(List<Color> list) => colors = list.ToArray();

        public void RecalculateBounds()
        {
            bounds = m_vertices.Length == 0 ? new Bounds() : new Bounds(m_vertices[0], Vector3.zero);
            foreach (var v in m_vertices) bounds.Encapsulate(v);
        }

        /// <summary>Per vertex, the direction in which u grows, summed over its triangles.</summary>
        public void RecalculateTangents()
        {
            var result = new Vector3[m_vertices.Length];
            for (int i = 0; i + 2 < triangles.Length && uv.Length == m_vertices.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 e1 = m_vertices[b] - m_vertices[a], e2 = m_vertices[c] - m_vertices[a];
                Vector2 d1 = uv[b] - uv[a], d2 = uv[c] - uv[a];
                float det = d1.x * d2.y - d2.x * d1.y;
                if (Math.Abs(det) < 1e-8f) continue;
                var t = (e1 * d2.y - e2 * d1.y) / det;
                result[a] += t; result[b] += t; result[c] += t;
            }
            // Tangents are plain unit vectors here, not made orthogonal to the normals and with no
            // w sign, unlike Unity's Vector4 tangents.
            tangents = result.Select(t => t.normalized).ToArray();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh returns the shared mesh itself; Unity's MeshFilter.mesh makes and returns a
        /// copy the first time it is read.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] internal MaterialPropertyBlock m_block = new MaterialPropertyBlock();
        [NonSerialized] private bool m_ownMaterial;
        [NonSerialized] internal bool m_visible;

        public Material material
        {
            get
            {
                // The copy keeps the source's name, where Unity adds (Instance) to the name of an
                // instanced material.
                if (!m_ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
                m_ownMaterial = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_ownMaterial = true; }
        }

        public bool isVisible => m_visible;

        public void GetPropertyBlock(MaterialPropertyBlock block)
        {
            block.Clear();
            foreach (var kv in m_block.Values) block.Values[kv.Key] = kv.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock block)
        {
            m_block.Clear();
            foreach (var kv in block.Values) m_block.Values[kv.Key] = kv.Value;
        }

        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                // Only a MeshFilter's mesh gives bounds, so a sprite or line renderer without one
                // reports a zero-size box at its position, unlike Unity.
                if (mesh == null || mesh.vertexCount == 0) return new Bounds(transform.position, Vector3.zero);
                var local = mesh.bounds;
                var world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? local.min.x : local.max.x,
                        (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z)));
                return world;
            }
        }

        /// <summary>Sends OnBecameVisible / OnBecameInvisible when a renderer enters or leaves
        /// every camera's view.</summary>
        internal static void UpdateVisibility()
        {
            var cameras = Camera.allCameras;
            var planes = cameras.Select(GeometryUtility.CalculateFrustumPlanes).ToArray();
            foreach (var r in Scene.AllComponents().OfType<Renderer>().ToArray())
            {
                bool visible = r.enabled && r.gameObject.activeInHierarchy && planes.Any(p => GeometryUtility.TestPlanesAABB(p, r.bounds));
                if (visible == r.m_visible) continue;
                r.m_visible = visible;
                Scene.SendMessage(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [NonSerialized] private Vector3[] m_positions = new Vector3[0];

        public int positionCount
        {
            get => m_positions.Length;
            set => Array.Resize(ref m_positions, value);
        }

        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
        public Vector3 GetPosition(int index) => m_positions[index];
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = Color.white;
        public static Color fogColor { get; set; } = Color.white;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        [NonSerialized] private bool m_playing;
        [NonSerialized] private int m_emitted;

        public bool isPlaying => m_playing;
        public bool isStopped => !m_playing;
        public int particleCount => m_emitted;

        /// <summary>
        /// Play and Stop ignore withChildren, and Play emits nothing; particleCount only counts
        /// Emit calls and drops only on StopEmittingAndClear, never as particles would die in
        /// Unity.
        /// </summary>
        public void Play(bool withChildren = true) => m_playing = true;

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            m_playing = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) m_emitted = 0;
        }

        public void Emit(int count) => m_emitted += count;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        /// <summary>
        /// A trigger is stored as a true bool that nothing consumes, so GetBool keeps reporting it;
        /// in Unity a trigger resets once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => m_parameters[name] = true;
        public void SetBool(string name, bool value) => m_parameters[name] = value;
        public bool GetBool(string name) => m_parameters.TryGetValue(name, out var v) && (bool)v;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        [NonSerialized] internal Rect m_read;
        [NonSerialized] internal bool m_applied;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }

        /// <summary>Keeps the rectangle read from the active render texture; there are no pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => m_read = source;
        public void Apply() => m_applied = true;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        [NonSerialized] internal bool m_rendered;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour { }
}
