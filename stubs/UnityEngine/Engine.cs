/*
 * Stand-in for Unity's player loop and scene bookkeeping: not Unity. Internal to the stand-in: keeps
 * the scene's objects and components in creation order, sends the lifecycle messages by reflection,
 * clones hierarchies for Instantiate (serialized fields copied, inner references remapped), runs
 * coroutines and Invokes, and destroys objects. Host drives it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class Engine {
		internal static int assetDepth;
		internal static bool loading;
		internal static bool inFrame, inLevelLoad;
		internal static int pendingLevel = -1;
		static List<Component> loadComponents = new List<Component>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<ValueTuple<Type, string, int>, MethodInfo> methods = new Dictionary<ValueTuple<Type, string, int>, MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

		class InvokeEntry {
			public MonoBehaviour owner;
			public string name;
			public float due, rate;
			public bool cancelled;
		}

		/// <summary>Forgets the scene; its objects become Unity-null without any message.</summary>
		internal static void Reset() {
			foreach (GameObject g in objects) g.destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear();
			loadComponents = new List<Component>();
			assetDepth = 0; loading = false; inFrame = inLevelLoad = false; pendingLevel = -1;
		}

		// ---- Registry ----
		internal static void RegisterObject(GameObject g) { if (!g.isAsset) objects.Add(g); }
		internal static void RegisterComponent(Component c) {
			if (c.go.isAsset) return;
			components.Add(c);
			if (loading) loadComponents.Add(c);
		}
		internal static IEnumerable<GameObject> SceneObjects() {
			for (int i = 0; i < objects.Count; i++) if (!objects[i].destroyed) yield return objects[i];
		}
		internal static IEnumerable<Component> SceneComponents() {
			for (int i = 0; i < components.Count; i++) if (!components[i].destroyed) yield return components[i];
		}
		/// <summary>Scene objects (never assets) of the type on active objects, in creation order.</summary>
		internal static IEnumerable<Object> FindObjects(Type type) {
			if (type == typeof(GameObject)) {
				foreach (GameObject g in SceneObjects()) if (g.activeInHierarchy) yield return g;
				yield break;
			}
			for (int i = 0; i < components.Count; i++) {
				Component c = components[i];
				if (!c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy) yield return c;
			}
		}
		internal static int RootIndex(Transform t) {
			int i = 0;
			foreach (GameObject g in SceneObjects()) {
				if (g.tr.parent != null) continue;
				if (g.tr == t) return i;
				i++;
			}
			return 0;
		}
		/// <summary>Index by identity (Equals treats every destroyed object as null).</summary>
		internal static int IndexOfRef<T>(List<T> l, T item) where T : class { return l.FindIndex(x => ReferenceEquals(x, item)); }
		internal static void RemoveRef<T>(List<T> l, T item) where T : class { int i = IndexOfRef(l, item); if (i >= 0) l.RemoveAt(i); }
		static void Compact() {
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		// ---- Messages ----
		static MethodInfo FindMethod(Type type, string name, int argc) {
			ValueTuple<Type, string, int> key = ValueTuple.Create(type, name, argc);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
				}
			}
			methods[key] = found;
			return found;
		}
		/// <summary>Calls the method; an exception from the game's code is logged and swallowed, as Unity does.</summary>
		static object Call(object target, MethodInfo m, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
		internal static object Send(Component c, string message) {
			MethodInfo m = FindMethod(c.GetType(), message, 0);
			return m == null ? null : Call(c, m, null);
		}
		internal static bool SendWithValue(Component c, string message, object value) {
			MethodInfo m = FindMethod(c.GetType(), message, 1);
			if (m != null) {
				Type p = m.GetParameters()[0].ParameterType;
				if (value == null ? !p.IsValueType : p.IsInstanceOfType(value)) { Call(c, m, new[] { value }); return true; }
			}
			m = FindMethod(c.GetType(), message, 0);
			if (m == null) return false;
			Call(c, m, null);
			return true;
		}
		internal static IEnumerator CallForEnumerator(MonoBehaviour b, string methodName) {
			MethodInfo m = FindMethod(b.GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Call(b, m, null) as IEnumerator;
		}

		// ---- Activation ----
		static void CollectActive(GameObject g, List<Component> l) {
			if (!g.activeFlag) return;
			l.AddRange(g.components);
			foreach (Transform child in g.tr.children) CollectActive(child.gameObject, l);
		}
		static void Wake(Component c) {
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awoken) {
				c.awoken = true;
				c.EngineAwake();
				Send(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.enableSent && !c.destroyed && c.go.activeInHierarchy) {
				c.enableSent = true;
				Send(c, "OnEnable");
			}
		}
		/// <summary>g became active in the hierarchy: Awake (first time) and OnEnable, component by component.</summary>
		internal static void Activate(GameObject g) {
			if (g.isAsset || loading) return;
			List<Component> l = new List<Component>();
			CollectActive(g, l);
			foreach (Component c in l) Wake(c);
		}
		internal static void Deactivate(GameObject g) {
			if (g.isAsset) return;
			List<Component> l = new List<Component>(g.components);
			foreach (Transform child in g.tr.children) CollectActive(child.gameObject, l);
			foreach (Component c in l) Disable(c);
		}
		static void Disable(Component c) {
			if (c.enableSent) {
				c.enableSent = false;
				Send(c, "OnDisable");
			}
			if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, co => true);
		}
		internal static void ComponentAdded(Component c) {
			if (!c.go.isAsset && !loading && c.go.activeInHierarchy) Wake(c);
		}
		internal static void EnabledChanged(Behaviour b) {
			if (b.go == null || b.go.isAsset || loading || b.destroyed || !b.go.activeInHierarchy) return;
			if (b.enabled) Wake(b);
			else if (b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
		}
		/// <summary>The level builder returned: Awake on every active new component, then OnEnable.</summary>
		internal static void BeginLoading() { loading = true; loadComponents = new List<Component>(); }
		internal static void EndLoading() {
			loading = false;
			List<Component> l = loadComponents;
			loadComponents = new List<Component>();
			foreach (Component c in l) {
				if (c.destroyed || c.awoken || !c.go.activeInHierarchy) continue;
				c.awoken = true;
				c.EngineAwake();
				Send(c, "Awake");
			}
			foreach (Component c in l) Wake(c);
		}
		internal static void DestroyScene() {
			foreach (GameObject g in new List<GameObject>(SceneObjects()))
				if (!g.destroyed && g.tr.parent == null && !g.dontDestroyOnLoad) DestroyNow(g);
			Compact();
		}

		// ---- Frame ----
		internal static void StartPass() {
			for (int round = 0; round < 10; round++) {
				bool any = false;
				foreach (Component c in components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed || !b.awoken || b.started || !b.enabled || !b.go.activeInHierarchy) continue;
					b.started = true;
					any = true;
					IEnumerator e = Send(b, "Start") as IEnumerator;
					if (e != null && b.go.activeInHierarchy) StartCoroutine(b, e, "Start");
				}
				if (!any) break;
			}
		}
		/// <summary>
		/// Each eligible script gets the message in creation order, the order the components list
		/// holds. Unity promises no order between scripts unless a script execution order is set.
		/// </summary>
		internal static void UpdatePass(string message) {
			foreach (Component c in components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed || !b.started || !b.enabled || !b.go.activeInHierarchy) continue;
				Send(b, message);
			}
		}
		internal static void BroadcastApplicationMessage(string message, object arg) {
			foreach (Component c in components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed || !b.awoken || !b.go.activeInHierarchy) continue;
				if (arg == null) Send(b, message); else SendWithValue(b, message, arg);
			}
		}
		internal static void EndFrame() {
			ProcessDestroys();
			Compact();
		}

		// ---- Coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co) {
			co.waitingFor = null;
			while (true) {
				if (co.stack.Count == 0) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				object y = top.Current;
				co.yieldFrame = Time.frameCount;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.stack.Push(nested); continue; }
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) co.resumeAt = Time.time + w.seconds;
				co.waitingFor = y;
				return;
			}
		}
		static bool Ready(Coroutine co, bool endOfFrame) {
			object w = co.waitingFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.yieldFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time + 1e-5f >= co.resumeAt;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			return true;
		}
		internal static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co, endOfFrame)) Advance(co);
			}
			coroutines.RemoveAll(co => co.done);
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which) {
			foreach (Coroutine co in coroutines) if (co.owner == (object)owner && which(co)) co.done = true;
		}

		// ---- Invokes ----
		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate) {
			invokes.Add(new InvokeEntry { owner = owner, name = name, due = Time.time + time, rate = rate });
		}
		internal static void CancelInvokes(MonoBehaviour owner, string name) {
			foreach (InvokeEntry e in invokes) if (e.owner == (object)owner && (name == null || e.name == name)) e.cancelled = true;
		}
		internal static bool IsInvoking(MonoBehaviour owner, string name) {
			foreach (InvokeEntry e in invokes) if (!e.cancelled && e.owner == (object)owner && (name == null || e.name == name)) return true;
			return false;
		}
		/// <summary>Every Invoke due by now, earliest first; repeating ones come again each repeatRate.</summary>
		internal static void RunInvokes() {
			for (int guard = 0; guard < 100000; guard++) {
				InvokeEntry next = null;
				foreach (InvokeEntry e in invokes)
					if (!e.cancelled && e.due <= Time.time + 1e-5f && (next == null || e.due < next.due)) next = e;
				if (next == null) break;
				if (next.owner.destroyed) { next.cancelled = true; continue; }
				if (next.rate > 0f) next.due += next.rate; else next.cancelled = true;
				MethodInfo m = FindMethod(next.owner.GetType(), next.name, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + next.owner.GetType().Name + "." + next.name + " couldn't be called.");
				else Call(next.owner, m, null);
			}
			invokes.RemoveAll(e => e.cancelled);
		}

		// ---- Destroy ----
		internal static void DestroyLater(Object o, float t) {
			pendingDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}
		static void ProcessDestroys() {
			List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(p => p.Value <= Time.time + 1e-5f);
			pendingDestroys.RemoveAll(p => p.Value <= Time.time + 1e-5f);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
		}
		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null) {
				if (g.dying) return;
				if (g.activeInHierarchy) Deactivate(g);
				DestroyTree(g);
				if (g.tr.parentTr != null) RemoveRef(g.tr.parentTr.children, g.tr);
			} else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			} else if (o is Component) {
				Component c = (Component)o;
				if (c.go != null) {
					if (c.go.activeInHierarchy) Disable(c);
					DestroyComponent(c);
					RemoveRef(c.go.components, c);
				} else {
					c.destroyed = true;
				}
			} else {
				o.destroyed = true;
			}
		}
		static void DestroyTree(GameObject g) {
			if (g.dying) return;
			g.dying = true;
			foreach (Component c in g.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			foreach (Transform child in g.tr.children.ToArray()) DestroyTree(child.gameObject);
			g.tr.destroyed = true;
			g.destroyed = true;
		}
		static void DestroyComponent(Component c) {
			if (c.destroyed) return;
			if (c.awoken && !c.go.isAsset) Send(c, "OnDestroy");
			c.EngineDestroyed();
			c.destroyed = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) { StopCoroutines(b, co => true); CancelInvokes(b, null); }
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject g = original as GameObject ?? (original is Component ? ((Component)original).go : null);
			if (g == null) {
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> originals = new List<Component>();
			GameObject root = CloneObject(g, null, map, originals);
			foreach (Component c in originals) CopyFields(c, map[c], c.GetType(), map, 0);
			root.name = g.name + "(Clone)";
			root.tr.localPosition = position ?? g.tr.position;
			root.tr.localRotation = rotation ?? g.tr.rotation;
			if (root.activeFlag) Activate(root);
			return map[original];
		}
		static GameObject CloneObject(GameObject o, Transform parent, Dictionary<Object, Object> map, List<Component> originals) {
			GameObject c = new GameObject(o.name);
			c.activeFlag = o.activeFlag;
			c.tag = o.tag;
			c.layer = o.layer;
			map[o] = c;
			map[o.tr] = c.tr;
			originals.Add(o.tr);
			if (parent != null) { c.tr.parentTr = parent; parent.children.Add(c.tr); }
			foreach (Component oc in o.components) {
				if (oc is Transform) continue;
				Component nc = (Component)CreateInstance(oc.GetType());
				c.Attach(nc);
				map[oc] = nc;
				originals.Add(oc);
			}
			foreach (Transform child in o.tr.children) CloneObject(child.gameObject, c.tr, map, originals);
			return c;
		}
		static object CreateInstance(Type t) {
			try {
				return Activator.CreateInstance(t, true);
			} catch (MissingMethodException) {
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}

#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] flags are what Unity's serializer reads too
		/// <summary>Fields Unity would serialize: public or [SerializeField], not [NonSerialized], of a serializable type.</summary>
		static FieldInfo[] SerializedFields(Type t) {
			FieldInfo[] fs;
			if (serializedFields.TryGetValue(t, out fs)) return fs;
			List<FieldInfo> l = new List<FieldInfo>();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
				if (IsSerializable(f.FieldType, 0)) l.Add(f);
			}
			return serializedFields[t] = l.ToArray();
		}
		static bool IsSerializable(Type t, int level) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return level == 0 && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), 1);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return level == 0 && IsSerializable(t.GetGenericArguments()[0], 1);
			if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}
#pragma warning restore SYSLIB0050
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth) {
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in SerializedFields(t)) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
		}
		static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth) {
			if (typeof(Object).IsAssignableFrom(type)) {
				Object o = v as Object;
				if (ReferenceEquals(o, null)) return null;
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (type == typeof(string)) return v ?? "";
			if (type.IsValueType) return v;
			if (type.IsArray) {
				Type et = type.GetElementType();
				Array a = v as Array;
				Array r = Array.CreateInstance(et, a == null ? 0 : a.Length);
				for (int i = 0; i < r.Length; i++) r.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
				return r;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = type.GetGenericArguments()[0];
				IList r = (IList)Activator.CreateInstance(type);
				if (v != null) foreach (object e in (IList)v) r.Add(CopyValue(e, et, map, depth + 1));
				return r;
			}
			if (depth > 7) return null;
			object inst = CreateInstance(type);
			if (v != null) CopyFields(v, inst, type, map, depth + 1);
			return inst;
		}
	}
}
