// Stand-in for SmartLocalization's LanguageManager (the plugin cannot be had here): one language,
// read from the game's TextAsset at Resources "Localization/en", lines `key=value`; blank lines and
// lines starting with '#' are ignored. A missing key gives null.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

	public class LanguageManager : MonoBehaviour
	{
		const string LANGUAGE_FILE = "Localization/en";

		static LanguageManager instance;

		readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		/// <summary>Raised when the language changes; only one language exists here, so never.</summary>
#pragma warning disable CS0067
		public event ChangeLanguageEventHandler OnChangeLanguage;
#pragma warning restore CS0067

		/// <summary>False before first use and once the manager's object was destroyed.</summary>
		public static bool HasInstance
		{
			get { return instance != null; }
		}

		/// <summary>Made on first use, kept across scene loads, and the language file read then.</summary>
		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("LanguageManager");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<LanguageManager>();
					instance.Load(Resources.Load<TextAsset>(LANGUAGE_FILE));
				}
				return instance;
			}
		}

		void Load(TextAsset file)
		{
			foreach (string raw in file.text.Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.StartsWith('#'))
					continue;
				int eq = line.IndexOf('=');
				if (eq < 0)
					continue;
				texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
			}
		}

		public string GetTextValue(string key)
		{
			string value;
			return texts.TryGetValue(key, out value) ? value : null;
		}
	}
}
