/*
 * Stand-in for Unity's rendering types (Renderer, MeshRenderer, Material, Sprite, Mesh, MeshFilter,
 * Gizmos): not Unity. Nothing is drawn; they hold the values the game sets
 * and reads.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Sprite : Object { }

	/// <summary>Keeps colours and texture offsets/scales by property name.</summary>
	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();

		internal Material() { }
		public Material(Material source) {
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}
		internal override Object CloneAsset() { return new Material(this); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string name, Color c) { colors[name] = c; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 scale) { scales[name] = scale; }
		public Vector2 GetTextureScale(string name) { Vector2 v; return scales.TryGetValue(name, out v) ? v : new Vector2(1, 1); }
	}

	/// <summary>Vertices and colours as plain arrays; bounds from the vertices.</summary>
	public class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		/// <summary>
		/// colors hands out and keeps the array itself, so writing into the returned array changes
		/// the mesh, and its length isn't checked against vertexCount; Unity's Mesh.colors returns
		/// and stores copies.
		/// </summary>
		public Color[] colors { get; set; } = new Color[0];
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds {
			get {
				if (verts.Length == 0) return new Bounds();
				Bounds b = new Bounds(verts[0], Vector3.zero);
				foreach (Vector3 v in verts) b.Encapsulate(v);
				return b;
			}
			// Setting bounds does nothing in this stub, so the getter always recomputes the box
			// from the vertices; in Unity an assigned box is kept until it is recalculated.
			set { }
		}
				internal override Object CloneAsset() {
			Mesh m = new Mesh { verts = (Vector3[])verts.Clone(), colors = (Color[])colors.Clone() };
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
		bool instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		/// <summary>The renderer's own copies of its materials, made on first use (as Unity does).</summary>
		public Material material {
			get { Instance(); return m_Materials[0]; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); instanced = true; } }
		void Instance() {
			if (m_Materials.Length == 0) m_Materials = new Material[] { new Material() { name = "Default-Material" } };
			if (instanced) return;
			instanced = true;
			for (int i = 0; i < m_Materials.Length; i++) {
				Material m = m_Materials[i] ?? new Material();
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

	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// DrawLine draws nothing here; in Unity it draws a line in the Scene view in Gizmos.color.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
