/*
 * Stand-in for Unity's GameObject: not Unity. Holds the components (the Transform first), name, tag,
 * layer and active state; adds components (honouring RequireComponent), finds components in the
 * hierarchy and finds scene objects by name, path and tag. Lifecycle work is done by Engine.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool activeFlag = true;
		internal readonly bool isAsset;
		internal bool dontDestroyOnLoad;
		internal bool dying;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			isAsset = Engine.assetDepth > 0;
			Engine.RegisterObject(this);
			tr = new Transform();
			Attach(tr);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// A tag that is not defined is stored as is here, and null becomes "Untagged". Unity
		/// throws a UnityException for a tag that is not defined.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is kept as the layer here. Unity accepts only layers 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer { get; set; }
		public bool CompareTag(string tag) { return tagName == tag; }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy {
			get { return activeFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Sends OnEnable/OnDisable (and Awake at the first activation) when activeInHierarchy changes.</summary>
		public void SetActive(bool value) {
			if (activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			bool now = activeInHierarchy;
			if (was != now) {
				if (now) Engine.Activate(this); else Engine.Deactivate(this);
			}
		}

		internal void Attach(Component c) {
			c.go = this;
			components.Add(c);
			Engine.RegisterComponent(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) {
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract) {
				Debug.LogError("AddComponent: " + componentType + " is not a component type that can be added");
				return null;
			}
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 }) {
					if (t != null && GetComponent(t) == null) {
						Type add = t.IsAbstract && t.IsAssignableFrom(typeof(BoxCollider)) ? typeof(BoxCollider) : t;
						AddComponent(add);
					}
				}
			}
			if (componentType == typeof(Transform)) return tr;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> l = new List<T>();
			CollectInChildren(this, includeInactive, l);
			return l.ToArray();
		}
		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> l) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T) l.Add((T)(object)c);
			foreach (Transform child in go.tr.children) CollectInChildren(child.gameObject, includeInactive, l);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = tr; t != null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>Calls methodName on every MonoBehaviour of this object and its active children.</summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			bool received = false;
			foreach (MonoBehaviour c in GetComponentsInChildren<MonoBehaviour>(false))
				if (!c.destroyed) received |= Engine.SendWithValue(c, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		/// <summary>Active scene object by name, or by path from a root ("a/b/c").</summary>
		public static GameObject Find(string name) {
			if (name == null) return null;
			if (name.Contains("/")) {
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.SceneObjects()) {
					if (go.tr.parent != null || go.name != first || !go.activeInHierarchy) continue;
					Transform t = slash < 0 ? go.tr : go.tr.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined simply matches nothing here, so this gives null. Unity throws
		/// a UnityException for such a tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tagName == tag && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array here. Unity throws a UnityException
		/// instead.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tagName == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}

		/// <summary>An object with a MeshFilter (blank mesh named after the type), a MeshRenderer and the matching collider.</summary>
		public static GameObject CreatePrimitive(PrimitiveType type) {
			GameObject go = new GameObject(type.ToString());
			MeshFilter mf = go.AddComponent<MeshFilter>();
			mf.sharedMesh = Mesh.Placeholder(type.ToString());
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Default-Material" };
			switch (type) {
				case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
				case PrimitiveType.Capsule: go.AddComponent<CapsuleCollider>(); break;
				case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
				// Plane and Quad also land here and get a BoxCollider sized to the placeholder
				// mesh's bounds. Unity gives those two primitives a MeshCollider.
				default: go.AddComponent<BoxCollider>().size = mf.sharedMesh.bounds.size; break;
			}
			return go;
		}
	}
}
