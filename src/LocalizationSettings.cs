using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Asset listing the supported language ids, their resource names and the fonts.
/// LocalizationManager loads it from Resources.
/// </summary>
public class LocalizationSettings : ScriptableObject
{
	[Serializable]
	public class Language
	{
		public string id;		//Language specific prefix for localized text
		public string resourceId; //Leave blank to point to main resource
	}

	public List<Language> languages = new List<Language>();
	public Font[] fonts;
	List<string> allDefinedLanguages = new List<string>();

	public List<string> AllDefinedLanguages
	{
		get
		{
			// The id cache is rebuilt only when the counts differ, so editing an id without
			// changing the count keeps the old list.
			if (allDefinedLanguages.Count != languages.Count)
			{
				RefreshAllDefinedLanguages();
			}
			return allDefinedLanguages;
		}
	}

	public bool HasLanguage(string langId)
	{
		// Ids compare exactly and case-sensitively, and the first match wins.
		return languages.FindIndex(l => l.id == langId) >= 0;
	}

	public Language GetLanguage(string langId)
	{
		return languages.Find(l => l.id == langId);
	}

	public string GetLanguageResourceName(string langId)
	{
		var l = GetLanguage(langId);
		return l == null ? null : l.resourceId;		//it's ok if resId is null: then we refer to the default resource
	}

	void RefreshAllDefinedLanguages()
	{
		allDefinedLanguages.Clear();
		foreach (var l in languages)
		{
			allDefinedLanguages.Add(l.id);
		}
	}
}
