/*
 * Stand-in for the Fabric audio middleware's component types: not the middleware. They only keep the
 * state the game sets (volume, pause, selected switch entry); nothing ever plays, so an
 * AudioComponent is never playing.
 */
using UnityEngine;

namespace Fabric {
	/// <summary>A node of the audio hierarchy.</summary>
	public class Component : MonoBehaviour {
		public float Volume = 1f;
	}

	public class GroupComponent : Component {
	}

	public class SequenceComponent : Component {
		bool paused;

		public void Pause(bool pause) {
			paused = pause;
		}
	}

	public class SwitchComponent : Component {
		public Component _selectedComponent;
	}

	public class AudioComponent : Component {
		public bool IsPlaying() {
			return false;
		}

		public void Stop() {
		}
	}
}
