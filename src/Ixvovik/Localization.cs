using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Ixvovik
{
	/// <summary>
	/// The game's texts by key in the current language. The languages shipped with the game are
	/// listed in Resources/Languages/languages (one "name,sort,icon,content" a line) and each one's
	/// texts are in Resources/Languages/&lt;name&gt; (one "key=text" a line, "\n" for a line break);
	/// language files downloaded to persistentDataPath/lang add or replace languages. The chosen
	/// language is kept in PlayerPrefs.
	/// </summary>
	public class Localization
	{
		/// <summary>
		/// The key a Label starts with; it maps to an empty text.
		/// </summary>
		public const string defaultKey = "default";

		const string PrefsKey = "Language";
		const string DefaultLanguage = "en";
		const string ResourceFolder = "Languages/";

		static Localization _instance;

		public static Localization Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Localization();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Language name to the place its texts are read from: a resource path, or a file path for a
		/// downloaded language.
		/// </summary>
		Dictionary<string, string> _supportedLanguages = new Dictionary<string, string>();
		Dictionary<string, Dictionary<string, string>> _languagesInfo = new Dictionary<string, Dictionary<string, string>>();
		Dictionary<string, string> _texts;
		string _curLanguage;

		Localization()
		{
			TextAsset list = Resources.Load(ResourceFolder + "languages") as TextAsset;
			if (list != null)
			{
				foreach (string line in list.text.Split('\n'))
				{
					string[] parts = line.Trim().Split(',');
					if (parts.Length < 4)
					{
						continue;
					}
					Dictionary<string, string> info = new Dictionary<string, string>();
					info["name"] = parts[0];
					info["sort"] = parts[1];
					info["icon"] = parts[2];
					info["content"] = parts[3];
					_languagesInfo[parts[0]] = info;
					_supportedLanguages[parts[0]] = ResourceFolder + parts[0];
				}
			}
			_curLanguage = PlayerPrefs.GetString(PrefsKey, DefaultLanguage);
			if (!_supportedLanguages.ContainsKey(_curLanguage))
			{
				_curLanguage = DefaultLanguage;
			}
		}

		public string CurLanguage
		{
			get { return _curLanguage; }
		}

		public Dictionary<string, string> SupportedLanguages
		{
			get { return _supportedLanguages; }
		}

		/// <summary>
		/// The row of a language for the language list ("name", "sort", "icon", "content"), or null.
		/// </summary>
		public Dictionary<string, string> GetLanguagesInfo(string name)
		{
			Dictionary<string, string> info;
			return _languagesInfo.TryGetValue(name, out info) ? info : null;
		}

		/// <summary>
		/// Adds the downloaded language files (persistentDataPath/lang/&lt;name&gt;.txt) of the
		/// languages the game lists.
		/// </summary>
		public void ScanLocalLanguageFiles()
		{
			string dir = Application.persistentDataPath + "/lang";
			if (!Directory.Exists(dir))
			{
				return;
			}
			foreach (string file in Directory.GetFiles(dir, "*.txt"))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				if (_languagesInfo.ContainsKey(name))
				{
					_supportedLanguages[name] = file;
				}
			}
		}

		/// <summary>
		/// True when the player never chose a language and the system language is a supported one
		/// other than the current language.
		/// </summary>
		public bool ShouldPromptSwithLanguage()
		{
			if (PlayerPrefs.HasKey(PrefsKey))
			{
				return false;
			}
			string sys = SystemLanguage2Simple(Application.systemLanguage.ToString());
			return sys != _curLanguage && _supportedLanguages.ContainsKey(sys);
		}

		public void LoadLanguageFromFile()
		{
			_texts = new Dictionary<string, string>();
			string source;
			if (!_supportedLanguages.TryGetValue(_curLanguage, out source))
			{
				return;
			}
			string content = null;
			if (File.Exists(source))
			{
				content = File.ReadAllText(source);
			}
			else
			{
				TextAsset asset = Resources.Load(source) as TextAsset;
				if (asset != null)
				{
					content = asset.text;
				}
			}
			if (content == null)
			{
				return;
			}
			foreach (string raw in content.Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				int eq = line.IndexOf('=');
				if (eq <= 0 || line.StartsWith("#"))
				{
					continue;
				}
				_texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
		}

		/// <summary>
		/// Makes the language current, remembers the choice and loads its texts; an unknown name
		/// keeps the current language.
		/// </summary>
		public void SwitchLanguage(string name)
		{
			if (name != null && _supportedLanguages.ContainsKey(name))
			{
				_curLanguage = name;
				PlayerPrefs.SetString(PrefsKey, name);
			}
			LoadLanguageFromFile();
		}

		/// <summary>
		/// The text of the key in the current language, formatted with the arguments when there are
		/// any; a key without a text comes back as itself.
		/// </summary>
		public string GetText(string key, params object[] args)
		{
			if (_texts == null)
			{
				LoadLanguageFromFile();
			}
			if (key == null)
			{
				return string.Empty;
			}
			string text;
			if (!_texts.TryGetValue(key, out text))
			{
				text = key;
			}
			return args == null || args.Length == 0 ? text : string.Format(text, args);
		}

		/// <summary>
		/// The short language name for a UnityEngine.SystemLanguage name ("English" gives "en").
		/// </summary>
		public static string SystemLanguage2Simple(string systemLanguage)
		{
			switch (systemLanguage)
			{
				case "Chinese":
				case "ChineseSimplified":
				case "ChineseTraditional":
					return "zh";
				default:
					return "en";
			}
		}
	}
}
