/*
 * Acts as a common base for the game's MonoBehaviours. It caches the transform, looks up the
 * HtmlLogger singleton in Awake, and marks when OnDestroy has run. It also offers debug-logging
 * hooks that can be overridden: they write to Unity's console from debugLogging.level up, and to
 * the HtmlLogger (under logMessageType) from that level up, or always with alwaysLogToHtml; with
 * breakOnError an error pauses the editor.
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
		if (debugLogging.level <= DebugLevel.Info) Debug.Log(message);
		if (LogsToHtml(DebugLevel.Info)) logger.Log(message, debugLogging.logMessageType);
	}
	public virtual void DebugLogWarning(object message) {
		if (debugLogging.level <= DebugLevel.Warning) Debug.LogWarning(message);
		if (LogsToHtml(DebugLevel.Warning)) logger.LogWarning(message);
	}
	public virtual void DebugLogError(object message) {
		if (debugLogging.level <= DebugLevel.Error) Debug.LogError(message);
		if (LogsToHtml(DebugLevel.Error)) logger.LogError(message);
		if (debugLogging.breakOnError) Debug.Break();
	}
	public virtual void DebugLogException(Exception exception) {
		if (debugLogging.level <= DebugLevel.Error) Debug.LogException(exception);
		if (LogsToHtml(DebugLevel.Error)) logger.LogException(exception);
		if (debugLogging.breakOnError) Debug.Break();
	}

	/// <summary>
	/// False while there is no logger: before Awake, or once the HtmlLogger is being destroyed.
	/// </summary>
	private bool LogsToHtml(DebugLevel messageLevel) {
		return logger != null && !logger.BeingDestroyed && (debugLogging.alwaysLogToHtml || debugLogging.level <= messageLevel);
	}
}
