// Stand-in for the localization package: Language and LanguageCode, reading the plain key=value string tables in Resources/Languages.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The languages the string tables can be in; each code names its table file.
/// </summary>
public enum LanguageCode { DE, EN, ES, FR, IT, JA, KO, ZHS, ZHT }

/// <summary>
/// Looks strings up in the current language's table, falling back to English. The choice is kept
/// in PlayerPrefs under "M2H_lastLanguage".
/// </summary>
public static class Language
{
	private const string m_lastLanguageKey = "M2H_lastLanguage";

	private static bool m_currentChosen = false;
	private static LanguageCode m_current = LanguageCode.EN;
	private static Dictionary<LanguageCode, Dictionary<string, string>> m_tables = new Dictionary<LanguageCode, Dictionary<string, string>>();

	/// <summary>
	/// The current language's string, else the English one, else the key itself.
	/// </summary>
	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return "";
		}

		string value;
		if (GetTable(GetCurrent()).TryGetValue(key, out value))
		{
			return value;
		}
		if (GetTable(LanguageCode.EN).TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		m_current = code;
		m_currentChosen = true;
		PlayerPrefs.SetString(m_lastLanguageKey, code.ToString());
	}

	/// <summary>
	/// At first use the language is the one last chosen, else English.
	/// </summary>
	private static LanguageCode GetCurrent()
	{
		if (!m_currentChosen)
		{
			string last = PlayerPrefs.GetString(m_lastLanguageKey);
			if (!string.IsNullOrEmpty(last) && Enum.IsDefined(typeof(LanguageCode), last))
			{
				m_current = (LanguageCode)Enum.Parse(typeof(LanguageCode), last);
			}
			m_currentChosen = true;
		}
		return m_current;
	}

	/// <summary>
	/// Reads a table once; a missing file gives an empty table.
	/// </summary>
	private static Dictionary<string, string> GetTable(LanguageCode code)
	{
		Dictionary<string, string> table;
		if (m_tables.TryGetValue(code, out table))
		{
			return table;
		}

		table = new Dictionary<string, string>();
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", code.ToString() + ".txt");
		if (File.Exists(path))
		{
			foreach (string line in File.ReadAllLines(path))
			{
				int split = line.IndexOf('=');
				if (line.Trim().Length == 0 || line.StartsWith("#") || split < 0)
				{
					continue;
				}
				table[line.Substring(0, split).Trim()] = line.Substring(split + 1);
			}
		}
		m_tables[code] = table;
		return table;
	}
}
