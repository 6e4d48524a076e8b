// Stand-in for the SmartLocalization library: LanguageManager serves the strings of one language,
// read from the Resources text asset "Localization/<code>" (a flat {"key": "text"} JSON object).
// A language is supported when its file exists; "en" is the default.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;

		public SmartCultureInfo(string languageCode)
		{
			this.languageCode = languageCode;
		}

		public override string ToString()
		{
			return languageCode;
		}
	}

	public class LanguageManager
	{
		private const string DefaultLanguage = "en";
		private const string ResourceFolder = "Localization/";

		private static LanguageManager instance;

		private string currentLanguage;
		private Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
					instance.ChangeLanguage(DefaultLanguage);
				}
				return instance;
			}
		}

		// The text of the key in the current language; a key with no text gives the key itself.
		public string GetTextValue(string key)
		{
			string text;
			if (texts.TryGetValue(key, out text))
			{
				return text;
			}
			Debug.LogWarning("LanguageManager: no text for key " + key + " in " + currentLanguage);
			return key;
		}

		// The device's language (Application.systemLanguage) when a strings file exists for it, else null.
		public SmartCultureInfo GetDeviceCultureIfSupported()
		{
			string code = CodeOf(Application.systemLanguage);
			if (code == null || Load(code) == null)
			{
				return null;
			}
			return new SmartCultureInfo(code);
		}

		// Switches to the language's strings; an unsupported code keeps the current language.
		public void ChangeLanguage(string languageCode)
		{
			Dictionary<string, string> loaded = Load(languageCode);
			if (loaded == null)
			{
				Debug.LogError("LanguageManager: language " + languageCode + " is not supported");
				return;
			}
			texts = loaded;
			currentLanguage = languageCode;
			Debug.Log("LanguageManager: language is " + languageCode);
		}

		private static Dictionary<string, string> Load(string languageCode)
		{
			TextAsset asset = Resources.Load<TextAsset>(ResourceFolder + languageCode);
			if (asset == null)
			{
				return null;
			}
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (KeyValuePair<string, JToken> entry in JObject.Parse(asset.text))
			{
				result[entry.Key] = (string) entry.Value;
			}
			return result;
		}

		// Culture codes of the phone's languages.
		private static string CodeOf(SystemLanguage systemLanguage)
		{
			switch (systemLanguage)
			{
				case SystemLanguage.English: return "en";
				case SystemLanguage.ChineseSimplified: return "zh-CHS";
				case SystemLanguage.ChineseTraditional: return "zh-CHT";
				default: return null;
			}
		}
	}
}
