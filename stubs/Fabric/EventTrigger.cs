/*
 * Stand-in for the Fabric audio middleware's EventTrigger component: not the middleware. It holds an
 * event (name, action, value) and PostEvent posts it to EventManager.Instance.
 */
using UnityEngine;

namespace Fabric {
	public enum EventTriggerType { OnPlay }

	public class EventTrigger : MonoBehaviour {
		public string _eventName = "_UnSet_";
		public EventAction _eventAction = EventAction.PlaySound;
		public string _eventValue;
		public EventTriggerType _eventTriggerType = EventTriggerType.OnPlay;

		public void PostEvent() {
			EventManager.Instance.PostEvent(_eventName, _eventAction, string.IsNullOrEmpty(_eventValue) ? null : _eventValue);
		}
	}
}
