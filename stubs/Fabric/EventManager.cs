/*
 * Stand-in for the Fabric audio middleware's EventManager: not the middleware. No sound is made:
 * PostEvent records each event posted (action, name, parameter) and reports it handled. Instance is
 * the EventManager in the scene, or one made on a new object when the scene has none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fabric {
	public enum EventAction { PlaySound, StopSound, PauseSound, UnpauseSound, SetSwitch }

	public class EventManager : MonoBehaviour {
		static EventManager instance;

		/// <summary>The events posted so far, as "Action name" or "Action name parameter".</summary>
		public readonly List<string> postedEvents = new List<string>();

		public static EventManager Instance {
			get {
				if (instance == null) {
					instance = (EventManager)FindObjectOfType(typeof(EventManager));
					if (instance == null) {
						instance = new GameObject("EventManager").AddComponent<EventManager>();
					}
				}
				return instance;
			}
		}

		public bool PostEvent(string eventName, EventAction eventAction) {
			return PostEvent(eventName, eventAction, null);
		}

		public bool PostEvent(string eventName, EventAction eventAction, object parameter) {
			postedEvents.Add(eventAction + " " + eventName + (parameter == null ? "" : " " + parameter));
			return true;
		}
	}
}
