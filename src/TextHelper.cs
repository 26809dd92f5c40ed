using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's strings for each language that Resources/Texts holds: one file a language, named
/// by its code ("en", "fr"), of "key=value" lines; "\n" in a value is a line break.
/// </summary>
public class TextHelper : Singleton<TextHelper>
{
	public enum LocsConfig
	{
		LC_One,
		LC_FrEn,
		LC_DeEn
	}

	// The codes that ChooseLanguagePanel and ProfileSettings use.
	private static string[] sm_codes = { "en", "fr", "it", "es", "de", "ru" };

	private Dictionary<string, Dictionary<string, string>> m_languages = new Dictionary<string, Dictionary<string, string>>();
	private Dictionary<string, string> m_words;
	private string m_language;

	protected override void Init()
	{
		foreach (string code in sm_codes)
		{
			TextAsset asset = Resources.Load("Texts/" + code) as TextAsset;
			if (asset != null)
			{
				m_languages[code] = Parse(asset.text);
			}
		}

		// A saved or device language with no strings falls back to English.
		string language = SingletonGameObject<Profile>.Instance().Settings().GetLanguage();
		if (!m_languages.ContainsKey(language))
		{
			language = "en";
		}
		Select(language);
	}

	private static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> words = new Dictionary<string, string>();
		foreach (string line in text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
			{
				words[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			}
		}
		return words;
	}

	private void Select(string code)
	{
		m_language = code;
		if (!m_languages.TryGetValue(code, out m_words))
		{
			m_words = new Dictionary<string, string>();
		}
	}

	/// <summary>
	/// Returns the key itself when the current language has no such word.
	/// </summary>
	public string Translate(string key)
	{
		string word;
		if (m_words.TryGetValue(key, out word))
		{
			return word;
		}
		return key;
	}

	public bool HasWord(string key)
	{
		return m_words.ContainsKey(key);
	}

	public string GetLanguage()
	{
		return m_language;
	}

	/// <summary>
	/// Also stores the code in the settings, so the next start uses it.
	/// </summary>
	public void SetLanguage(string code)
	{
		Select(code);

		ProfileSettings settings = SingletonGameObject<Profile>.Instance().Settings();
		settings.SetLanguage(code);
		settings.Save();
	}

	public LocsConfig GetLocsConfig()
	{
		if (m_languages.ContainsKey("fr"))
		{
			return LocsConfig.LC_FrEn;
		}
		if (m_languages.ContainsKey("de"))
		{
			return LocsConfig.LC_DeEn;
		}
		return LocsConfig.LC_One;
	}
}
