/*
 * Stand-in for Unity's Transform: not Unity. Local position, rotation and scale
 * composed through the parents into world values; the hierarchy (parent, children in sibling order,
 * Find by path, root) and the usual moves (Rotate, Translate, LookAt, Transform/InverseTransformPoint).
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable {
		[SerializeField] Vector3 m_LocalPosition = Vector3.zero;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.normalized; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position {
			get { return parentTr == null ? m_LocalPosition : parentTr.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentTr == null ? m_LocalRotation : parentTr.rotation * m_LocalRotation; }
			set { m_LocalRotation = (parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value).normalized; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentTr == null ? m_LocalScale : Vector3.Scale(parentTr.lossyScale, m_LocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 w = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return parentTr == null ? w : parentTr.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 l = parentTr == null ? p : parentTr.InverseTransformPoint(p);
			l = Quaternion.Inverse(m_LocalRotation) * (l - m_LocalPosition);
			return new Vector3(Div(l.x, m_LocalScale.x), Div(l.y, m_LocalScale.y), Div(l.z, m_LocalScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) {
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// Hierarchy.
		public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (newParent == parentTr) return;
			for (Transform t = newParent; t != null; t = t.parentTr) {
				if (t == this) { Debug.LogError("SetParent: a transform can't be its own ancestor"); return; }
			}
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			bool was = go.activeInHierarchy;
			if (parentTr != null) Engine.RemoveRef(parentTr.children, this);
			parentTr = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) {
				position = p;
				rotation = r;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				m_LocalScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
			bool now = go.activeInHierarchy;
			if (was != now) {
				if (now) Engine.Activate(go); else Engine.Deactivate(go);
			}
		}
		public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>A descendant by path of child names ("a/b"), inactive ones included.</summary>
		public Transform Find(string name) {
			if (name == null) return null;
			Transform cur = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in cur.children) if (c.go.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}
		public Transform FindChild(string name) { return Find(name); }
		/// <summary>As Unity's: by index over the live children, so a child moved away during the loop
		/// shifts the next one into its place.</summary>
		public IEnumerator GetEnumerator() { return new Enumerator(this); }
		class Enumerator : IEnumerator {
			readonly Transform outer;
			int index = -1;
			internal Enumerator(Transform outer) { this.outer = outer; }
			public object Current { get { return outer.GetChild(index); } }
			public bool MoveNext() { return ++index < outer.childCount; }
			public void Reset() { index = -1; }
		}
		public int GetSiblingIndex() { return parentTr == null ? Engine.RootIndex(this) : Engine.IndexOfRef(parentTr.children, this); }
		public void SetSiblingIndex(int index) {
			// A root transform keeps its place in this stub, unlike Unity, which reorders it among
			// the scene's root objects; GetSiblingIndex still reports a root's index.
			if (parentTr == null) return;
			List<Transform> l = parentTr.children;
			Engine.RemoveRef(l, this);
			l.Insert(Mathf.Clamp(index, 0, l.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null, true); }
	}
}
