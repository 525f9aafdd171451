/*
 * Stand-in for Unity's Physics queries and colliders (Collider, BoxCollider, SphereCollider,
 * CapsuleCollider, MeshCollider, CharacterController, Rigidbody, RaycastHit): not Unity. No
 * simulation: rays are tested against each enabled collider's world bounding box.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
	}

	public static class Physics {
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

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
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}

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
		public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask);
		}

		/// <summary>Nothing collides in the stand-in, so nothing is kept.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2) { }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return false; }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
	}

	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public Material material { get; set; }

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
		public Vector3 ClosestPointOnBounds(Vector3 p) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, p)); }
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

	public class MeshCollider : Collider {
		[SerializeField] Mesh m_SharedMesh;
		[SerializeField] bool m_Convex;
		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
		public bool convex { get { return m_Convex; } set { m_Convex = value; } }
		internal override Bounds LocalBox() {
			Mesh m = m_SharedMesh;
			if (m == null) { MeshFilter f = GetComponent<MeshFilter>(); if (f != null) m = f.sharedMesh; }
			return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
		}
	}

	/// <summary>Moves without physics: SimpleMove goes speed x deltaTime on the ground plane; always grounded.</summary>
	public class CharacterController : Collider {
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] float m_Radius = 0.5f, m_Height = 2f, m_SlopeLimit = 45f, m_StepOffset = 0.3f;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public float slopeLimit { get { return m_SlopeLimit; } set { m_SlopeLimit = value; } }
		public float stepOffset { get { return m_StepOffset; } set { m_StepOffset = value; } }
		public bool isGrounded { get { return true; } }
		public Vector3 velocity { get; private set; }
		public bool detectCollisions { get; set; } = true;
		internal override Bounds LocalBox() {
			return new Bounds(m_Center, new Vector3(2f * m_Radius, Math.Max(m_Height, 2f * m_Radius), 2f * m_Radius));
		}
		public bool SimpleMove(Vector3 speed) {
			velocity = new Vector3(speed.x, 0f, speed.z);
			transform.position += velocity * Time.deltaTime;
			return true;
		}
		public int Move(Vector3 motion) {
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return 0;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void AddForce(Vector3 force) { }
	}
}
