/*
 * Converts Unity's detected system language into the language id that LocalizationManager looks up
 * in its settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationUtils : MonoBehaviour {

	/// <summary>
	/// Ids are compared as-is with LocalizationSettings ids; one that has no matching entry, such
	/// as "xx" for Unknown, makes SwitchTo fall back to "en".
	/// </summary>
	public static readonly Dictionary<SystemLanguage, string> langToIdMap = new Dictionary<SystemLanguage, string>()
	{
            {SystemLanguage.English,	    "en"},
            {SystemLanguage.Polish,	        "pl"},
            {SystemLanguage.German,	        "de"},
            {SystemLanguage.Danish,	        "dk"},
            {SystemLanguage.Spanish,		"es"},
            {SystemLanguage.French,			"fr"},
            {SystemLanguage.Indonesian,		"id"},
            {SystemLanguage.Italian,		"it"},
            {SystemLanguage.Japanese,		"jp"},
            {SystemLanguage.Korean,			"ko"},
            {SystemLanguage.Dutch,		    "nl"},
            {SystemLanguage.Portuguese,		"pt"},
            {SystemLanguage.Russian,		"ru"},
            {SystemLanguage.Thai,			"th"},
            {SystemLanguage.Turkish,		"tr"},
            {SystemLanguage.Chinese,		"zh"},
            {SystemLanguage.ChineseSimplified,			"zhs"},
            {SystemLanguage.ChineseTraditional,			"zht"},
            {SystemLanguage.Arabic,         "ar"},
            {SystemLanguage.Unknown,        "xx"}
	};
    
    public static string GetSystemLanguageId(string defaultLanguageId)
    {
		// For example, French returns "fr", while a language absent from the map returns the given
		// default.
		if (langToIdMap.ContainsKey(Application.systemLanguage))
        {
			return langToIdMap[Application.systemLanguage];
		}
        else
        {
			return defaultLanguageId;
		}
	}
}
