// Stand-in for the engine (UnityEngine): renderers, meshes, materials, textures, immediate GUI and gizmos.
// Plain replacement so the game's scripts run here: it draws nothing, it keeps the data and records the draws.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        // This renderer's own copy of slot i, made on first read.
        Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m != null && m.m_Owner != this)
            {
                m = new Material(m);
                m.name = m_Materials[i].name + " (Instance)";
                m.m_Owner = this;
                m_Materials[i] = m;
            }
            return m;
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        // This filter's own mesh: a copy of the shared one (or a new empty one) made on first read.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null || m_Mesh.m_Owner != this)
                {
                    Mesh m = m_Mesh == null ? new Mesh() : new Mesh(m_Mesh);
                    if (m_Mesh != null) m.name = m_Mesh.name + " Instance";
                    m.m_Owner = this;
                    m_Mesh = m;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; value.m_Owner = this; }
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    // Holds the arrays; the getters and setters copy them, as the engine's do.
    public class Mesh : Object
    {
        internal MeshFilter m_Owner;
        Vector3[] m_Vertices = new Vector3[0];
        int[][] m_Triangles = { new int[0] };   // one array a sub-mesh
        Vector2[] m_Uv = new Vector2[0];
        Color32[] m_Colors = new Color32[0];

        public Mesh() { }

        internal Mesh(Mesh src)
        {
            name = src.name;
            m_Vertices = src.vertices; m_Triangles = (int[][])src.m_Triangles.Clone(); m_Uv = src.uv; m_Colors = src.colors32;
        }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        // All sub-meshes' triangles; setting them leaves one sub-mesh.
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (int[] t in m_Triangles) all.AddRange(t); return all.ToArray(); }
            set { m_Triangles = new[] { (int[])value.Clone() }; }
        }
        public int subMeshCount
        {
            get { return m_Triangles.Length; }
            set { int n = m_Triangles.Length; System.Array.Resize(ref m_Triangles, value); for (; n < value; n++) m_Triangles[n] = new int[0]; }
        }
        public void SetTriangles(int[] triangles, int submesh) { m_Triangles[submesh] = (int[])triangles.Clone(); }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        public Color32[] colors32 { get { return (Color32[])m_Colors.Clone(); } set { m_Colors = (Color32[])value.Clone(); } }

        // Appends every instance's mesh: vertices through its matrix (when useMatrices), the triangles of its sub-mesh
        // subMeshIndex offset by the vertices before them; uv and colours are kept when any part has them (zero /
        // white for the others). The result is one sub-mesh here, so mergeSubMeshes changes nothing.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            var uvs = new List<Vector2>();
            var cols = new List<Color32>();
            bool anyUv = false, anyCol = false;
            foreach (CombineInstance ci in combine)
            {
                anyUv |= ci.mesh.m_Uv.Length > 0;
                anyCol |= ci.mesh.m_Colors.Length > 0;
            }
            foreach (CombineInstance ci in combine)
            {
                Mesh m = ci.mesh;
                int start = verts.Count;
                foreach (Vector3 v in m.m_Vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint(v) : v);
                foreach (int t in m.m_Triangles[ci.subMeshIndex]) tris.Add(t + start);
                for (int i = 0; i < m.m_Vertices.Length; i++)
                {
                    if (anyUv) uvs.Add(i < m.m_Uv.Length ? m.m_Uv[i] : Vector2.zero);
                    if (anyCol) cols.Add(i < m.m_Colors.Length ? m.m_Colors[i] : new Color32(255, 255, 255, 255));
                }
            }
            m_Vertices = verts.ToArray();
            m_Triangles = new[] { tris.ToArray() };
            m_Uv = uvs.ToArray();
            m_Colors = cols.ToArray();
        }
    }

    // A property bag: colours and vectors as Vector4, floats, textures; a texture's offset and scale are the
    // vector "<name>_ST" = (scale.x, scale.y, offset.x, offset.y). HasProperty says whether a value was set.
    public class Material : Object
    {
        internal Renderer m_Owner;
        Dictionary<string, object> m_Props = new Dictionary<string, object>();

        // For the host: a blank material of that name (the engine would give it a shader).
        public Material(string a_Name) { name = a_Name; }

        public Material(Material source)
        {
            name = source.name;
            m_Props = new Dictionary<string, object>(source.m_Props);
        }

        T Get<T>(string key, T fallback) { object v; return m_Props.TryGetValue(key, out v) ? (T)v : fallback; }

        public bool HasProperty(string propertyName) { return m_Props.ContainsKey(propertyName); }

        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }

        public void SetVector(string propertyName, Vector4 value) { m_Props[propertyName] = value; }
        public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }

        public void SetColor(string propertyName, Color value) { SetVector(propertyName, value); }

        public void SetTexture(string propertyName, Texture value) { m_Props[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }

        Vector4 ST(string propertyName) { return Get(propertyName + "_ST", new Vector4(1, 1, 0, 0)); }
        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            Vector4 st = ST(propertyName); st.z = offset.x; st.w = offset.y; m_Props[propertyName + "_ST"] = st;
        }
        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            Vector4 st = ST(propertyName); st.x = scale.x; st.y = scale.y; m_Props[propertyName + "_ST"] = st;
        }
        public Vector2 GetTextureOffset(string propertyName) { Vector4 st = ST(propertyName); return new Vector2(st.z, st.w); }
        public Vector2 GetTextureScale(string propertyName) { Vector4 st = ST(propertyName); return new Vector2(st.x, st.y); }
    }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        int m_Width, m_Height;
        Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width; m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }

        public void SetPixel(int x, int y, Color color) { m_Pixels[y * m_Width + x] = color; }
        public Color GetPixel(int x, int y) { return m_Pixels[y * m_Width + x]; }

        // Would upload the pixels to the graphics card; there is none here.
        public void Apply() { }
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    // Immediate-mode GUI: each call is recorded in Drawn, which holds the draws of the last frame that drew.
    public static class GUI
    {
        public class Item
        {
            public Rect position;
            public string text;
            public Texture image;
            public GUIStyle style;
            public int depth;
            public Color color;
        }

        public static int depth;
        public static Color color = Color.white;
        public static readonly List<Item> Drawn = new List<Item>();
        static int s_Frame = -1;

        static void Record(Rect position, string text, Texture image, GUIStyle style)
        {
            if (Time.frameCount != s_Frame) { Drawn.Clear(); s_Frame = Time.frameCount; }
            Drawn.Add(new Item { position = position, text = text, image = image, style = style, depth = depth, color = color });
        }

        internal static void Reset() { depth = 0; color = Color.white; Drawn.Clear(); s_Frame = -1; }

        public static void Label(Rect position, string text) { Record(position, text, null, null); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Record(position, null, image, style); }
    }

    // Editor gizmos: each call is recorded in Drawn (with the colour at the time), which holds the draws of the
    // last frame that drew.
    public static class Gizmos
    {
        public class Item
        {
            public string kind;   // "Cube" or "WireCube"
            public Vector3 center, size;
            public Color color;
        }

        public static Color color = Color.white;
        public static readonly List<Item> Drawn = new List<Item>();
        static int s_Frame = -1;

        static void Record(string kind, Vector3 center, Vector3 size)
        {
            if (Time.frameCount != s_Frame) { Drawn.Clear(); s_Frame = Time.frameCount; }
            Drawn.Add(new Item { kind = kind, center = center, size = size, color = color });
        }

        internal static void Reset() { color = Color.white; Drawn.Clear(); s_Frame = -1; }

        public static void DrawCube(Vector3 center, Vector3 size) { Record("Cube", center, size); }
        public static void DrawWireCube(Vector3 center, Vector3 size) { Record("WireCube", center, size); }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        float m_StartWidth = 1, m_EndWidth = 1;

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
        public float startWidth { get { return m_StartWidth; } }
        public float endWidth { get { return m_EndWidth; } }
    }
}
