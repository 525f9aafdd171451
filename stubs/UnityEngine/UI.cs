/*
 * Stand-in for Unity's UI (UnityEngine.UI: Graphic, Image, Text, Selectable, Button, Slider;
 * UnityEngine: Canvas, CanvasGroup), its events (UnityEngine.Events) and event system
 * (UnityEngine.EventSystems): not Unity. Nothing is laid out or drawn and no pointer is raycast;
 * the components hold their values and the events call their listeners.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Listeners added at run time (they are not copied by Instantiate, as in Unity).</summary>
	[Serializable]
	public abstract class UnityEventBase {
		[NonSerialized] internal List<Delegate> listeners = new List<Delegate>();
		public void RemoveAllListeners() { listeners.Clear(); }
		internal void Add(Delegate d) { if (d != null) listeners.Add(d); }
		internal void Remove(Delegate d) { listeners.Remove(d); }
		internal Delegate[] Snapshot() { return listeners.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		/// <summary>
		/// Only listeners added with AddListener run: this stub keeps no persistent calls set in
		/// the inspector, which Unity's Invoke also calls.
		/// </summary>
		public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
	}

}

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
	}

	/// <summary>current is the last EventSystem that woke; nothing is ever under the pointer.</summary>
	public class EventSystem : UIBehaviour {
		static EventSystem currentSystem;
		public static EventSystem current { get { return currentSystem != null ? currentSystem : null; } set { currentSystem = value; } }
		/// <summary>
		/// Set on wake and cleared only on destroy, so a disabled EventSystem stays current here;
		/// Unity tracks enabled systems in OnEnable and OnDisable.
		/// </summary>
		internal override void EngineAwake() { currentSystem = this; }
		internal override void EngineDestroyed() { if (currentSystem == (object)this) currentSystem = null; }
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
		internal static void Reset() { currentSystem = null; }
	}

}

namespace UnityEngine {

	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour {
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic {
	}

	public class Image : MaskableGraphic {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}


	public class Text : MaskableGraphic {
		[SerializeField] string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Selectable : UIBehaviour {
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		
	}

	public class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Slider : Selectable {
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue = 0f, m_MaxValue = 1f, m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		/// <summary>Clamped to [minValue, maxValue]; onValueChanged fires when it changes.</summary>
		public virtual float value { get { return m_Value; } set { Set(value); } }
		/// <summary>
		/// There is no wholeNumbers rounding here, unlike Unity's Slider.
		/// </summary>
		void Set(float v) {
			v = Mathf.Clamp(v, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (v == m_Value) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}

}
