/*
 * Stand-in for the SmartLocalization plug-in's LanguageManager: not the plug-in. Texts of one language
 * come from the TextAsset "Localization/<language>" (Assets/Resources/Localization/<language>.xml):
 *   <Texts><Text key="KEY">value</Text>...</Texts>
 * The default language is "en". A key the language lacks gives the key itself. The manager lives on
 * a scene object made on first use, so a new scene (or Host.Reset) starts over in English with no listeners.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization {
	/// <summary>Raised after ChangeLanguage switched the texts.</summary>
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class LanguageManager : MonoBehaviour {
		const string defaultLanguage = "en";
		static LanguageManager instance;
		Dictionary<string, string> texts;

		public event ChangeLanguageEventHandler OnChangeLanguage;

		/// <summary>The scene's manager, made (in the default language) when there is none.</summary>
		public static LanguageManager Instance {
			get {
				if (instance == null) {
					instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
				}
				return instance;
			}
		}

		/// <summary>The text of key in the current language, or key itself when it has none.</summary>
		public string GetTextValue(string key) {
			if (texts == null) {
				texts = Load(defaultLanguage) ?? new Dictionary<string, string>();
			}
			string value;
			return key != null && texts.TryGetValue(key, out value) ? value : key;
		}

		/// <summary>Switches to the texts of languageName and tells the listeners; an unknown
		/// language is logged and changes nothing.</summary>
		public void ChangeLanguage(string languageName) {
			Dictionary<string, string> loaded = Load(languageName);
			if (loaded == null) {
				Debug.LogError("LanguageManager: no texts for language '" + languageName + "'");
				return;
			}
			texts = loaded;
			if (OnChangeLanguage != null) {
				OnChangeLanguage(this);
			}
		}

		static Dictionary<string, string> Load(string language) {
			TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
			if (asset == null) {
				return null;
			}
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (XElement text in XDocument.Parse(asset.text.TrimStart((char)0xFEFF)).Root.Elements("Text")) {
				result[(string)text.Attribute("key")] = text.Value;
			}
			return result;
		}
	}
}
