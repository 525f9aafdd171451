/*
 * Stand-in for Unity's rendering types (Renderer, MeshRenderer, Material, Shader, Texture, Texture2D,
 * Sprite, Mesh, MeshFilter, Light, Gizmos): not Unity. Nothing is drawn; they hold the values the
 * game sets and reads.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object {
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
	}

	/// <summary>Keeps colours, floats and texture offsets/scales by property name.</summary>
	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; }

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
			textures = new Dictionary<string, Texture>(source.textures);
		}
		internal override Object CloneAsset() { return new Material(this); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public bool HasProperty(string name) { return true; }
		public void SetColor(string name, Color c) { colors[name] = c; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetFloat(string name, float f) { floats[name] = f; }
		public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
		public void SetTexture(string name, Texture t) { textures[name] = t; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
		public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 scale) { scales[name] = scale; }
		public Vector2 GetTextureScale(string name) { Vector2 v; return scales.TryGetValue(name, out v) ? v : Vector2.one; }
	}

	/// <summary>Vertices, colours and triangles as plain arrays; bounds from the vertices.</summary>
	public class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Color[] colors { get; set; } = new Color[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds {
			get {
				if (verts.Length == 0) return new Bounds();
				Bounds b = new Bounds(verts[0], Vector3.zero);
				foreach (Vector3 v in verts) b.Encapsulate(v);
				return b;
			}
			set { }
		}
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void MarkDynamic() { }
		public void Clear() { verts = new Vector3[0]; colors = new Color[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
		internal override Object CloneAsset() {
			Mesh m = new Mesh { verts = (Vector3[])verts.Clone(), colors = (Color[])colors.Clone(), normals = (Vector3[])normals.Clone(), uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone() };
			return m;
		}

		/// <summary>A stand-in mesh: the corners of a unit cube (a 10x10 plane, a 1x1 quad).</summary>
		internal static Mesh Placeholder(string name) {
			Mesh m = new Mesh { name = name };
			Vector3 half = name == "Plane" ? new Vector3(5, 0, 5) : name == "Quad" ? new Vector3(0.5f, 0.5f, 0) : new Vector3(0.5f, 0.5f, 0.5f);
			List<Vector3> v = new List<Vector3>();
			for (int i = 0; i < 8; i++) {
				Vector3 p = new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z);
				if (!v.Contains(p)) v.Add(p);
			}
			m.vertices = v.ToArray();
			Color[] c = new Color[v.Count];
			for (int i = 0; i < c.Length; i++) c[i] = Color.white;
			m.colors = c;
			return m;
		}
	}

	public class MeshFilter : Component {
		[SerializeField] Mesh m_Mesh;
		Mesh instance;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; instance = null; } }
		/// <summary>A copy of the shared mesh made on first use, as Unity does.</summary>
		public Mesh mesh {
			get {
				if (instance == null) {
					instance = m_Mesh != null ? (Mesh)m_Mesh.CloneAsset() : new Mesh();
					instance.name = (m_Mesh != null ? m_Mesh.name : "") + " Instance";
					m_Mesh = instance;
				}
				return instance;
			}
			set { m_Mesh = value; instance = value; }
		}
	}

	public class Renderer : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] int m_SortingOrder;
		[SerializeField] string m_SortingLayerName = "Default";
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; } }
		/// <summary>The renderer's own copies of its materials, made on first use (as Unity does).</summary>
		public Material material {
			get { Instance(); return m_Materials[0]; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { sharedMaterials = value; instanced = true; } }
		void Instance() {
			if (m_Materials.Length == 0) m_Materials = new Material[] { new Material((Shader)null) { name = "Default-Material" } };
			if (instanced) return;
			instanced = true;
			for (int i = 0; i < m_Materials.Length; i++) {
				Material m = m_Materials[i] ?? new Material((Shader)null);
				m_Materials[i] = new Material(m) { name = m.name + " (Instance)" };
			}
		}
		/// <summary>The mesh's box (or a unit box) in world space.</summary>
		public Bounds bounds {
			get {
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds lb = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(lb.min), Vector3.zero);
				b.Encapsulate(t.TransformPoint(lb.max));
				for (int i = 1; i < 7; i++)
					b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? lb.max.x : lb.min.x, (i & 2) != 0 ? lb.max.y : lb.min.y, (i & 4) != 0 ? lb.max.z : lb.min.z)));
				return b;
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh { get; set; }
	}
	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class LineRenderer : Renderer {
		public void SetPosition(int index, Vector3 position) { }
		public void SetVertexCount(int count) { }
	}

	public enum LightType { Spot, Directional, Point, Area }
	public class Light : Behaviour {
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
	}

	/// <summary>Nothing is drawn.</summary>
	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}
}
