// Stand-in for the Unity engine's rendering objects: Renderer, MeshRenderer, SkinnedMeshRenderer,
// Material, Shader, Texture, Texture2D, RenderTexture, Mesh, BoneWeight, CombineInstance, Light and
// StaticBatchingUtility. They hold what the game sets; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        bool m_Instanced;

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public bool useLightProbes { get; set; }

        /// <summary>
        /// A zero-size box at the transform's position, whereas Unity gives the world-space box
        /// around what the renderer draws.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
            set { SetFirst(value); m_Instanced = false; }
        }

        // As in Unity, reading material (or materials) gives this renderer its own copies of the shared ones.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { SetFirst(value); m_Instanced = true; }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])m_Shared.Clone(); }
        }

        void SetFirst(Material m)
        {
            if (m_Shared.Length == 0) m_Shared = new Material[1];
            m_Shared[0] = m;
        }

        void Instance()
        {
            if (m_Instanced) return;
            if (m_Shared.Length == 0) m_Shared = new Material[] { new Material() };
            for (int i = 0; i < m_Shared.Length; i++)
                if (m_Shared[i] != null)
                {
                    m_Shared[i] = new Material(m_Shared[i]);
                    m_Shared[i].name = m_Shared[i].name + " (Instance)";
                }
            m_Instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

        // No shaders are built here: every name finds a shader, the same object for the same name.
        public static Shader Find(string name)
        {
            Shader s;
            // Unity gives null for a name no shader has; here a name that is missing or maps to
            // null gets a fresh shader that is kept for later calls.
            if (!s_Found.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                s_Found[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material() { m_Props["_Color"] = Color.white; m_Props["_MainTex"] = null; }
        public Material(Shader shader) : this() { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            m_Props = new Dictionary<string, object>(source.m_Props);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// Unity asks the shader; here the answer is true only for _Color, _MainTex and names set
        /// on this material or on the one it was copied from.
        /// </summary>
        public bool HasProperty(string propertyName) { return m_Props.ContainsKey(propertyName); }
        public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }

        public Color GetColor(string propertyName)
        {
            object v;
            return m_Props.TryGetValue(propertyName, out v) && v is Color ? (Color)v : new Color(0f, 0f, 0f, 0f);
        }

        public Texture GetTexture(string propertyName)
        {
            object v;
            return m_Props.TryGetValue(propertyName, out v) ? v as Texture : null;
        }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // The engine's small all-white texture, one object.
        static Texture2D s_White;
        public static Texture2D whiteTexture { get { if (s_White == null) s_White = new Texture2D(4, 4); return s_White; } }

        // Lays the textures side by side in one row, resizes this texture to hold them and returns
        // each one's rect in 0..1 atlas coordinates, in input order.
        public Rect[] PackTextures(Texture2D[] textures, int padding)
        {
            // Unlike Unity, no pixels are copied and no size limit applies; for example 64x32 and
            // 32x64 with padding 2 give a 98x64 atlas, with rects starting at x 0 and 66/98.
            int w = 0, h = 1;
            foreach (Texture2D t in textures)
            {
                w += Mathf.Max(t.width, 1) + padding;
                h = Mathf.Max(h, t.height);
            }
            w = Mathf.Max(w - padding, 1);
            Rect[] rects = new Rect[textures.Length];
            int x = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                int tw = Mathf.Max(textures[i].width, 1);
                rects[i] = new Rect((float)x / w, 0f, (float)tw / w, (float)Mathf.Max(textures[i].height, 1) / h);
                x += tw + padding;
            }
            width = w;
            height = h;
            return rects;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth is dropped here, whereas Unity keeps it as the depth buffer's bit count.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
        public int subMeshCount { get; set; } = 1;

        public int vertexCount { get { return vertices.Length; } }

        // Appends every instance's vertices (moved by its matrix when useMatrices) and UVs in order.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // Only positions and UVs are merged; Unity also joins triangles, normals and other
            // vertex data, none of which this Mesh holds, and boneWeights and bindposes stay as
            // they were.
            List<Vector3> verts = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            int subs = 0;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                foreach (Vector3 v in ci.mesh.vertices)
                    verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                uvs.AddRange(ci.mesh.uv);
                subs += ci.mesh.subMeshCount;
            }
            vertices = verts.ToArray();
            uv = uvs.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : subs;
        }

        // Nothing reads a mesh's bounds here.
        public void RecalculateBounds() { }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public static class StaticBatchingUtility
    {
        // Batching only speeds up drawing; nothing is drawn here.
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
