/*
 * Stand-in for Unity's Camera: not Unity. Nothing is drawn; it converts between screen, viewport and
 * world points for an orthographic (or simple perspective) camera whose pixel size is Screen's.
 * Camera.main is the first enabled camera on an active object tagged MainCamera.
 */
using System;

namespace UnityEngine {

	public class Camera : Behaviour {
		[SerializeField] bool m_Orthographic;
		[SerializeField] float m_OrthographicSize = 5f, m_FieldOfView = 60f, m_NearClipPlane = 0.3f;

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		public static Camera main {
			get {
				foreach (Component c in Engine.SceneComponents()) {
					Camera cam = c as Camera;
					if (cam != null && cam.enabled && cam.go.activeInHierarchy && cam.go.CompareTag("MainCamera")) return cam;
				}
				return null;
			}
		}

		// Half the view's size at distance z (z ignored when orthographic).
		Vector2 HalfExtents(float z) {
			float hy = m_Orthographic ? m_OrthographicSize : z * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(hy * aspect, hy);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
		Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z); }

		/// <summary>Orthographic: from the screen point on the near clip plane, along the camera's forward.</summary>
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
		Ray ViewportPointToRay(Vector3 v) {
			Transform t = transform;
			if (m_Orthographic) {
				Vector2 h = HalfExtents(1f);
				Vector3 origin = t.position + t.forward * m_NearClipPlane + t.right * ((v.x - 0.5f) * 2f * h.x) + t.up * ((v.y - 0.5f) * 2f * h.y);
				return new Ray(origin, t.forward);
			}
			Vector2 e = HalfExtents(1f);
			Vector3 dir = t.forward + t.right * ((v.x - 0.5f) * 2f * e.x) + t.up * ((v.y - 0.5f) * 2f * e.y);
			return new Ray(t.position, dir);
		}
		/// <summary>z of the result is the distance in front of the camera.</summary>
		Vector3 WorldToViewportPoint(Vector3 w) {
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (w - t.position);
			Vector2 h = HalfExtents(l.z);
			if (h.x == 0f || h.y == 0f) return new Vector3(0.5f, 0.5f, l.z);
			return new Vector3(l.x / (2f * h.x) + 0.5f, l.y / (2f * h.y) + 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
	}
}
