/*
 * Stand-in for Unity's Animator, ParticleSystem and AudioSource: not Unity.
 * Plain holders: the Animator keeps its parameters and its current state (the one last played, or a
 * bool state the start gave it: entered while its bool is set, left for its exit state when its clip
 * has played), the ParticleSystem keeps its play state and the particles set on it (while it plays, and
 * for a particle's lifetime after, it counts one particle of its own), the AudioSource keeps its
 * settings. No animation, particle or sound is produced.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
	public struct AnimatorStateInfo {
		internal int hash, shortHash;
		public int nameHash { get { return hash; } }
		public int fullPathHash { get { return hash; } }
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == hash || h == shortHash; }
	}

	public class Animator : Behaviour {
		/// <summary>A state the controller enters (from any other) while the bool parameter is true; it
		/// plays for length seconds, then transitions to exitState.</summary>
		[Serializable]
		public class BoolState {
			public string parameter, state, exitState;
			public float length;
		}

		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		[SerializeField] List<BoolState> boolStates = new List<BoolState>();
		string current, next;
		BoolState playing;
		float enteredAt;
		int transitionFrame = -1;

		/// <summary>Stands in for a transition of the controller asset: see BoolState.</summary>
		public void AddBoolState(string parameter, string state, string exitState, float length = 1.5f) {
			boolStates.Add(new BoolState { parameter = parameter, state = state, exitState = exitState, length = length });
		}

		/// <summary>A stable hash of the name (CRC-32 of its UTF-8 bytes).</summary>
		public static int StringToHash(string name) {
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return (int)~crc;
		}

		T Get<T>(int id) { object v; return parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
		void Set(string name, object v) { parameters[StringToHash(name)] = v; }
		public void SetBool(string name, bool value) { Set(name, value); Evaluate(); }
		public void SetBool(int id, bool value) { parameters[id] = value; Evaluate(); }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetTrigger(string name) { Set(name, true); }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void ResetTrigger(string name) { Set(name, false); }
		public void ResetTrigger(int id) { parameters[id] = false; }

		/// <summary>Goes to the state at once (no transition).</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) {
			Enter(stateName, null);
		}
		public void StopPlayback() { }

		void Enter(string state, BoolState bs) {
			current = state;
			playing = bs;
			enteredAt = Time.FrameTime;
			next = null;
			transitionFrame = -1;
		}
		/// <summary>Brings the state up to now (frame time): a bool state whose clip ended during this
		/// frame is in transition to its exit state for this frame, one whose clip ended earlier is in
		/// its exit state; then a set bool enters its state.</summary>
		void Evaluate() {
			if (next != null && Time.frameCount > transitionFrame) Enter(next, null);
			if (next == null && playing != null && playing.exitState != null && Time.FrameTime - enteredAt >= playing.length) {
				next = playing.exitState;
				transitionFrame = Time.frameCount;
				if (Time.FrameTime - Time.FrameDelta >= enteredAt + playing.length) Enter(next, null);
			}
			if (next != null) return;
			foreach (BoolState bs in boolStates) {
				if (bs != playing && GetBool(bs.parameter)) { Enter(bs.state, bs); return; }
			}
		}
		static AnimatorStateInfo Info(string state) {
			if (state == null) return new AnimatorStateInfo();
			int shortHash = StringToHash(state);
			return new AnimatorStateInfo { shortHash = shortHash, hash = state.Contains(".") ? shortHash : StringToHash("Base Layer." + state) };
		}
		/// <summary>A name without a layer path also answers to "Base Layer.name".</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { Evaluate(); return Info(current); }
		/// <summary>The state a transition goes to (an empty info when there is none).</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { Evaluate(); return Info(next); }
		public bool IsInTransition(int layerIndex) { Evaluate(); return next != null; }
	}

	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position { get; set; }
			public float lifetime { get; set; }
		}

		[SerializeField] bool m_PlayOnAwake = true, m_Loop = true;
		[SerializeField] float m_Duration = 5f, m_StartLifetime = 5f;
		bool playing;
		float playStart, lastEmit = float.NegativeInfinity;
		Particle[] particles = new Particle[0];

		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float duration { get { return m_Duration; } set { m_Duration = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }

		internal override void EngineAwake() { if (m_PlayOnAwake) Play(false); }

		/// <summary>A non-looping system stops by itself after duration + startLifetime.</summary>
		public bool isPlaying {
			get {
				if (playing && !m_Loop && Time.time - playStart >= m_Duration + m_StartLifetime) playing = false;
				return playing;
			}
		}
		/// <summary>While it plays, and for startLifetime after, a system has one live particle
		/// of its own, unless particles were set.</summary>
		public int particleCount { get { return Live().Length; } }
		Particle[] Live() {
			if (isPlaying) lastEmit = Time.time;
			if (particles.Length > 0 || Time.time - lastEmit >= m_StartLifetime) return particles;
			return new[] { new Particle { position = transform.position, lifetime = m_StartLifetime - (Time.time - lastEmit) } };
		}

		ParticleSystem[] WithChildren(bool withChildren) {
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
		public void Play() { Play(true); }
		public void Play(bool withChildren) {
			foreach (ParticleSystem p in WithChildren(withChildren)) {
				if (!p.playing || !p.isPlaying) p.playStart = Time.time;
				p.playing = true;
			}
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) {
			foreach (ParticleSystem p in WithChildren(withChildren)) {
				if (p.isPlaying) p.lastEmit = Time.time;
				p.playing = false;
			}
		}
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) {
			foreach (ParticleSystem p in WithChildren(withChildren)) {
				p.particles = new Particle[0];
				p.lastEmit = float.NegativeInfinity;
			}
		}
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) {
			foreach (ParticleSystem p in WithChildren(withChildren)) if (p.isPlaying || p.particleCount > 0) return true;
			return false;
		}
		public int GetParticles(Particle[] result) {
			Particle[] live = Live();
			int n = Math.Min(result.Length, live.Length);
			Array.Copy(live, result, n);
			return n;
		}
		/// <summary>Keeps the first size particles; those with lifetime &lt;= 0 are dropped.</summary>
		public void SetParticles(Particle[] ps, int size) {
			List<Particle> l = new List<Particle>();
			for (int i = 0; i < Math.Min(size, ps.Length); i++) if (ps[i].lifetime > 0f) l.Add(ps[i]);
			particles = l.ToArray();
		}
	}

	public class AudioSource : Behaviour {
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		bool playing;
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		/// <summary>There are no clips, so it plays only when told to.</summary>
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
