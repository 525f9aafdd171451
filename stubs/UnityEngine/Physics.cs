/*
 * Stand-in for Unity's Physics queries and colliders (Collider, BoxCollider, SphereCollider,
 * CapsuleCollider, CharacterController, RaycastHit): not Unity. No
 * simulation: rays are tested against each enabled collider's world bounding box, and a
 * CharacterController's SimpleMove settles it on the top of the box below it.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	public static class Physics {
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		/// <summary>Every hit of the ray within maxDistance on colliders whose layer is in layerMask
		/// (enabled colliders on active scene objects; a ray starting inside a box doesn't hit it).</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Component c in Engine.SceneComponents()) {
				Collider col = c as Collider;
				if (col == null || !col.enabled || !col.gameObject.activeInHierarchy || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
				RaycastHit hit;
				if (col.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
			}
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }

		/// <summary>The nearest hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask)) {
				if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
			}
			return any;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

		static readonly HashSet<int> ignoredPairs = new HashSet<int>();
		/// <summary>Kept for CharacterController.SimpleMove: it doesn't stand on a collider whose layer
		/// ignores its own.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) {
			if (layer1 < 0 || layer2 < 0) return;
			int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) ignoredPairs.Add(key); else ignoredPairs.Remove(key);
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) {
			return ignoredPairs.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}
		internal static void Reset() { ignoredPairs.Clear(); }
	}

	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>The local box the collider occupies (centre, size) before the transform.</summary>
		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }

		/// <summary>World axis-aligned box around the transformed local box.</summary>
		public Bounds bounds {
			get {
				Bounds lb = LocalBox();
				Transform t = transform;
				Vector3 mn = lb.min, mx = lb.max;
				Bounds b = new Bounds(t.TransformPoint(mn), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
				return b;
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Bounds b = bounds;
			float d;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > maxDistance) return false;
			Vector3 p = ray.GetPoint(d), n = Vector3.zero, rel = p - b.center;
			float best = -1f;
			for (int i = 0; i < 3; i++) {
				float e = b.extents[i] == 0f ? 1f : Math.Abs(rel[i]) / b.extents[i];
				if (e > best) { best = e; n = Vector3.zero; n[i] = Math.Sign(rel[i]); }
			}
			hitInfo = new RaycastHit { collider = this, point = p, distance = d, normal = n };
			return true;
		}
	}

	public class BoxCollider : Collider {
		[SerializeField] Vector3 m_Center = Vector3.zero, m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		internal override Bounds LocalBox() { return new Bounds(m_Center, m_Size); }
	}

	public class SphereCollider : Collider {
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		internal override Bounds LocalBox() { return new Bounds(m_Center, Vector3.one * (2f * m_Radius)); }
	}

	public class CapsuleCollider : Collider {
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f, m_Height = 2f;
		[SerializeField] int m_Direction = 1;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public int direction { get { return m_Direction; } set { m_Direction = value; } }
		internal override Bounds LocalBox() {
			Vector3 s = Vector3.one * (2f * m_Radius);
			s[m_Direction] = Math.Max(m_Height, 2f * m_Radius);
			return new Bounds(m_Center, s);
		}
	}

	/// <summary>Moves without a physics simulation: SimpleMove goes speed x deltaTime on the ground
	/// plane, then gravity settles the controller on the top of the nearest collider below its centre
	/// (none below: it stays at its height). Always grounded.</summary>
	public class CharacterController : Collider {
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f, m_Height = 2f;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public bool isGrounded { get { return true; } }
		internal override Bounds LocalBox() {
			return new Bounds(m_Center, new Vector3(2f * m_Radius, Math.Max(m_Height, 2f * m_Radius), 2f * m_Radius));
		}
		public bool SimpleMove(Vector3 speed) {
			Transform t = transform;
			t.position += new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
			Vector3 centre = t.TransformPoint(m_Center);
			float bottom = centre.y - bounds.extents.y, ground = float.NegativeInfinity;
			int layer = gameObject.layer;
			foreach (Component c in Engine.SceneComponents()) {
				Collider col = c as Collider;
				if (col == null || !col.enabled || IsOwn(col.transform) || !col.gameObject.activeInHierarchy || Physics.GetIgnoreLayerCollision(layer, col.gameObject.layer)) continue;
				Bounds b = col.bounds;
				if (centre.x >= b.min.x && centre.x <= b.max.x && centre.z >= b.min.z && centre.z <= b.max.z && b.max.y <= centre.y && b.max.y > ground) ground = b.max.y;
			}
			if (!float.IsNegativeInfinity(ground)) t.position += new Vector3(0f, ground - bottom, 0f);
			return true;
		}
		/// <summary>On this object or under it.</summary>
		bool IsOwn(Transform o) {
			for (; o != null; o = o.parent) if (o == transform) return true;
			return false;
		}
	}
}
