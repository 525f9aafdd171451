/*
 * Stand-in for Unity's Resources and TextAsset: not Unity. Prefabs come from Host.BuildPrefab /
 * RegisterPrefab; text assets are read from the files under Host.ResourcesFolder (any extension);
 * art (materials, sprites, meshes) is a blank placeholder named by the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		/// <summary>The file's text (a UTF-8 byte order mark dropped).</summary>
		public string text {
			get {
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		public byte[] bytes { get { return (byte[])data.Clone(); } }
		public override string ToString() { return text; }
	}

	public static class Resources {
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		static readonly Type[] artTypes = { typeof(Material), typeof(Sprite), typeof(Mesh) };

		internal static void Reset() { prefabs.Clear(); placeholders.Clear(); }
		internal static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		/// <summary>The registered prefab (or its component of that type), a text asset, an art placeholder, or null.</summary>
		public static Object Load(string path, Type systemTypeInstance) {
			path = Normalize(path);
			Type type = systemTypeInstance ?? typeof(Object);
			GameObject prefab;
			if (prefabs.TryGetValue(path, out prefab) && prefab != null) {
				if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
				if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
			}
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				string file = FindFile(path);
				if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			foreach (Type art in artTypes) {
				if (type != art) continue;
				string key = art.Name + ":" + path;
				Object o;
				if (!placeholders.TryGetValue(key, out o) || o == null) {
					o = (Object)Activator.CreateInstance(art, true);
					o.name = Path.GetFileName(path);
					placeholders[key] = o;
				}
				return o;
			}
			return null;
		}
		static string FindFile(string path) {
			string root = Host.ResourcesFolder;
			if (root == null) return null;
			string full = Path.Combine(root, path);
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string ext in new[] { ".xml", ".txt", ".bytes", ".json", ".csv" })
				if (File.Exists(full + ext)) return full + ext;
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")) return f;
			return null;
		}
	}
}
