// Stand-in for Unity's renderers, materials, shaders, textures, meshes and lights (engine stand-in; see DESIGN.md).
// Nothing is drawn: these keep their values; a renderer is visible while enabled and active in hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Renderer.materials and MeshFilter.mesh copy their shared assets on first use and mark
    /// themselves instanced, while the shared setters drop that mark. A renderer's bounds are its
    /// mesh's local box, or a unit box when there is no mesh, made into a world box by
    /// Mesh.WorldBounds.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[1];
        [NonSerialized] bool m_Instanced;
        public int sortingOrder;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// Unlike Unity, where isVisible holds only while some camera renders the object, this
        /// follows enabled and active state alone, so PresentationWorld's visibility messages and
        /// animator culling follow it too.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) { m_Materials = new Material[1]; } m_Materials[0] = value; m_Instanced = false; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = false; }
        }
        public Material material
        {
            get { return materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterial = value; m_Instanced = true; }
        }
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    // As in Unity, the first access gives this renderer its own copies.
                    for (int i = 0; i < m_Materials.Length; i++)
                    {
                        if (m_Materials[i] != null) { m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" }; }
                    }
                    m_Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set { sharedMaterials = value; m_Instanced = true; }
        }

        public virtual Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                Mesh mesh = mf != null ? mf.sharedMesh : null;
                return Mesh.WorldBounds(transform, mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public bool updateWhenOffscreen;
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
        [SerializeField] List<float> m_BlendShapeWeights = new List<float>();

        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0) { throw new IndexOutOfRangeException("Blend shape index out of range"); }
            while (m_BlendShapeWeights.Count <= index) { m_BlendShapeWeights.Add(0f); }
            m_BlendShapeWeights[index] = value;
        }
        public override Bounds bounds { get { return Mesh.WorldBounds(rootBone != null ? rootBone : transform, sharedMesh != null ? sharedMesh.bounds : localBounds); } }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3>();
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;

        public int positionCount
        {
            get { return m_Positions.Count; }
            set { while (m_Positions.Count < value) { m_Positions.Add(Vector3.zero); } if (m_Positions.Count > value) { m_Positions.RemoveRange(value, m_Positions.Count - value); } }
        }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public void SetPositions(Vector3[] positions) { m_Positions = new List<Vector3>(positions); }
    }

    public class Material : Object
    {
        internal Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader;
            renderQueue = mat.renderQueue;
            m_Props = new Dictionary<string, object>(mat.m_Props);
        }

        T Get<T>(string key, T fallback) { object v; return m_Props.TryGetValue(key, out v) && v is T t ? t : fallback; }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color(0, 0, 0, 0)); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST.offset"] = value; }
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
        /// <summary>
        /// Returns a new shader for any name given, where Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width = 1, m_Height = 1;

        internal Texture() { }
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format = TextureFormat.RGBA32;

        internal Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;

        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;

        internal Sprite() { m_Rect = new Rect(0, 0, 1, 1); }
        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];
        public Bounds bounds;

        public Mesh() { }
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Uv = new Vector2[0];
            m_Triangles = new int[0];
            bounds = new Bounds();
        }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) { b.Encapsulate(v); }
            bounds = b;
        }
        // The world-space box around a local box placed by a transform.
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 c = local.center, e = local.extents;
            var b = new Bounds(t.TransformPoint(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
            }
            return b;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        [NonSerialized] bool m_Instanced;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Mesh = m_Mesh == null ? new Mesh() : new Mesh { name = m_Mesh.name + " Instance", vertices = m_Mesh.vertices, normals = m_Mesh.normals, uv = m_Mesh.uv, triangles = m_Mesh.triangles };
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float range = 10f;
        public LightShadows shadows;
    }

    public class Projector : Behaviour
    {
        public Material material;
        public float nearClipPlane = 0.1f, farClipPlane = 100f, fieldOfView = 60f, orthographicSize = 10f;
        public bool orthographic;
    }

    public sealed class OcclusionPortal : Component
    {
        public bool open = true;
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public sealed class RenderSettings : Object
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogEndDistance = 300f;
        public static Material skybox;
    }

    public enum ShadowQuality { Disable, HardOnly, All }

    public sealed class QualitySettings : Object
    {
        /// <summary>
        /// Fixed names, where Unity lists the quality levels set up in the project.
        /// </summary>
        public static string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int masterTextureLimit;
        public static ShadowQuality shadows = ShadowQuality.All;

        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        /// <summary>
        /// Empty: the level is not stored, unlike Unity, where SetQualityLevel changes the current
        /// quality level.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }
}

namespace UnityEngine.Rendering
{
    // Nothing calls it; a type keeps the namespace, which a script imports, in this assembly.
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
