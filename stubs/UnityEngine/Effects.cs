/*
 * Stand-in for Unity's Animator, ParticleSystem and AudioSource: not Unity.
 * Plain holders: the Animator keeps its parameters and the state last played, the ParticleSystem
 * keeps its play state and the particles set on it, the AudioSource keeps its settings. No animation,
 * particle or sound is produced.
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
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		int stateHash, stateShortHash;
		/// <summary>The name of the state last played (null before any Play).</summary>
		public string playedState { get; private set; }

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
		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetBool(int id, bool value) { parameters[id] = value; }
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

		/// <summary>Records the state; a name without a layer path also answers to "Base Layer.name".</summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) {
			playedState = stateName;
			stateShortHash = StringToHash(stateName);
			stateHash = stateName.Contains(".") ? stateShortHash : StringToHash("Base Layer." + stateName);
		}
		public void StopPlayback() { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = stateHash, shortHash = stateShortHash }; }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { hash = stateHash, shortHash = stateShortHash }; }
		/// <summary>There is no state machine, so never.</summary>
		public bool IsInTransition(int layerIndex) { return false; }
	}

	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position { get; set; }
			public float lifetime { get; set; }
		}

		[SerializeField] bool m_PlayOnAwake = true, m_Loop = true;
		[SerializeField] float m_Duration = 5f, m_StartLifetime = 5f;
		bool playing;
		float playStart;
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
		public int particleCount { get { return particles.Length; } }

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
		public void Stop(bool withChildren) { foreach (ParticleSystem p in WithChildren(withChildren)) p.playing = false; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in WithChildren(withChildren)) p.particles = new Particle[0]; }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) {
			foreach (ParticleSystem p in WithChildren(withChildren)) if (p.isPlaying || p.particles.Length > 0) return true;
			return false;
		}
		public int GetParticles(Particle[] result) {
			int n = Math.Min(result.Length, particles.Length);
			Array.Copy(particles, result, n);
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
