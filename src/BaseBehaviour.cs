/*
 * Acts as a common base for the game's MonoBehaviours. It caches the transform, looks up the
 * HtmlLogger singleton in Awake, and marks when OnDestroy has run. It also offers debug-logging
 * hooks that can be overridden; here their bodies are empty.
 */
using UnityEngine;
using System;

public class BaseBehaviour : MonoBehaviour {
	[Serializable]
	public class DebugSettings {
		public bool breakOnError = false;
		public DebugLevel level = DebugLevel.Warning;
		public bool alwaysLogToHtml = true;
		public string logMessageType = "system";
	}
	public enum DebugLevel {
		Info,
		Warning,
		Error,
		None
	}
	[SerializeField]
	protected DebugSettings debugLogging = new DebugSettings();

	private HtmlLogger logger;
	private Transform cachedTransform;

	public bool BeingDestroyed {
		get;private set;
	}

	/// <summary>
	/// Hides MonoBehaviour.transform: the first read stores base.transform, and later reads return
	/// that stored reference.
	/// </summary>
	public new Transform transform {
		get {
			return cachedTransform ?? (cachedTransform = base.transform);
		}
	}

	/// <summary>
	/// A subclass that overrides Awake must call base.Awake, as Quest does, or logger is never
	/// assigned.
	/// </summary>
	protected virtual void Awake() {
		logger = Singleton<HtmlLogger>.Instance;

		BeingDestroyed = false;
	}

	protected virtual void OnDestroy() {
		BeingDestroyed = true;
	}

	public virtual void DebugLog(object message) {
	}
	public virtual void DebugLogWarning(object message) {
	}
	public virtual void DebugLogError(object message) {
	}
	public virtual void DebugLogException(Exception exception) {
	}
}
