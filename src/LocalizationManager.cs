/*
 * Holds the game's localized strings in a static dictionary keyed by id. The static constructor
 * loads the settings asset and the forced-English flag, then picks English or the system language.
 * Switching resolves a language to a resource asset named with the langres- prefix under
 * Languages, falling back to main. It then reloads the dictionary, chooses a font and refreshes
 * every active LocalizedLabel and LocalizedLabelCanvas. Missing ids give null, 1 or placeholder
 * strings rather than exceptions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class LocalizationManager
{
	const string PrefsKey = "Lang";
	const string ForcedPrefsKey = "ForcedEn";

	public const string DefaultLangId = "en";
	const string DefaultLangResourceName = "main";
    public static string langPrefs = null;

	const string TranslationsPath = "Languages";
	const string SettingsPath = "LocalizationSettings";
	const string LangResourceNamePrefix = "langres-";
	const string NoStringPlaceholder = "#ARGH";
	const string InvalidFormatPlaceholder = "#FOARGH";

	static LocalizationSettings settings;
	static LanguageResource langResource;
	static Dictionary<string, LocalizedText> localizedStrings = new Dictionary<string, LocalizedText>();
	/// <summary>
	/// Stays true only if Init stops before Load; a missing prefs key reads as 0, which sets it to
	/// false.
	/// </summary>
	static bool forceEnglish = true;
	public static string currentLangId = DefaultLangId;
	
	public static Font CurrentFont { get; private set; }
	public static bool ForceEnglish
	{
		get { return forceEnglish; }
		set
		{
			// Only a real change triggers the language re-pick and the save.
			if (forceEnglish != value)
			{
				forceEnglish = value;
				RefreshLang();
				Save();
			}
		}
	}

	static LocalizationManager()
	{
		// Exceptions from Init are discarded, so type initialization does not fail; fields keep
		// whatever state Init reached.
		try
		{
			Init();
		}
		catch (Exception)
		{
		}
	}

	//Init
	public static void Init()
	{
		settings = Resources.Load<LocalizationSettings>(SettingsPath);
		
		if (!settings)
		{
			return;
		}
		
		Load();
		RefreshLang();
	}

	//Getters
	public static bool Has(string id)
    {
		return localizedStrings.ContainsKey(id);
	}

	public static LocalizedText Get(string id)
	{
        LocalizedText lText = null;
		// TryGetValue leaves lText null on a miss, so unknown ids return null.
		if (localizedStrings.TryGetValue(id, out lText))
		{
			return lText;
		}
		return lText;
	}

	public static float GetSize(string id)
	{
		LocalizedText text = null;
		if (localizedStrings.TryGetValue(id, out text))
		{
			return text.size_mod;
		}
		else
		{
			// 1 is the neutral size modifier for ids with no entry.
			return 1f;
		}
	}

	public static string GetText(string id)
	{
		LocalizedText loc = Get(id);

		return loc != null ? loc.text : NoStringPlaceholder;
	}

	public static string GetText(string id, params string[] args)
	{
		LocalizedText loc = Get(id);

		if (loc != null)
		{
			try
			{
				// A pattern that needs more arguments than given, such as "{1}" with one argument,
				// throws and yields the format placeholder.
				return string.Format(loc.text, args);
			}
			catch (Exception)
			{
				return InvalidFormatPlaceholder;
			}
		}
		else
		{
			return NoStringPlaceholder;
		}
	}

	//Language switching
	public static void SwitchTo(string langId)
	{

        // An unknown id retries once with the default; if the default itself is unknown, it
        // returns without loading anything, which prevents endless recursion.
        if (!HasLanguage(langId))
		{
			if (langId == DefaultLangId)
				return;
			SwitchTo(DefaultLangId);
		}
		else
		{
			LoadLang(langId);
			// Save stores only the forced-English flag, not the chosen language.
			Save();
		}
	}

	public static bool HasLanguage(string langId)
	{
		return settings.HasLanguage(langId);
	}

	public static List<string> GetAllDefinedLanguages()
    {
		return settings.AllDefinedLanguages;
	}


	static bool LoadLanguageResource(string assetName)
	{
		langResource = Resources.Load<LanguageResource>(TranslationsPath + "/" + assetName);
		// On a failed load the dictionary keeps the previous strings, and langResource becomes
		// null.
		if (langResource)
        {
			localizedStrings.Clear();
			foreach (var s in langResource.localizedStrings)
			{
				localizedStrings[s.id] = s;
			}
			return true;
		}
        else
        {
            return false;
		}
	}

	static void UnloadLanguageResource()
	{
		if (langResource)
		{
			Resources.UnloadAsset(langResource);
		}
	}

	static bool LoadFont(LanguageResource res)
	{
		return res && LoadFont(res.fontName);
	}

	static bool LoadFont(string name)
    {
		Font f = null;

		// Picks the font with a matching name, or the first font if none matches; with no fonts it
		// returns false and CurrentFont is unchanged.
		if (settings.fonts.Length > 0)
		{
			f = Array.Find(settings.fonts, font => font.name == name);
			
			if (!f)
			{
				f = settings.fonts[0];
			}
		}
		
		if (f != null)
		{
			CurrentFont = f;
			return true;
        }
		else
        {
            return false;
		}
	}

    enum LanguageLoadResult
	{
		None = 0,
		StayedSame = 1,
		LoadedNew = 2,
		Error = 3
	}

	static LanguageLoadResult EnsureCurrentLanguageResource(string langId)
	{
		string assetName = LangResourceNamePrefix + langId;

        

		// Reports LoadedNew whenever a load was attempted, even if the asset was not found.
		if (!langResource)
		{
			LoadLanguageResource(assetName);
			LoadFont(langResource);
			return LanguageLoadResult.LoadedNew;
		}

		if (langResource.name != assetName)
		{
            UnloadLanguageResource();
			LoadLanguageResource(assetName);
			LoadFont(langResource);
			return LanguageLoadResult.LoadedNew;
		}
		return LanguageLoadResult.StayedSame;
	}

	//Saving and loading
	static void Load()
	{
		forceEnglish = PlayerPrefs.GetInt(ForcedPrefsKey) == 1;
	}

	static void Save()
	{
		PlayerPrefs.SetInt(ForcedPrefsKey, forceEnglish ? 1 : 0);
		PlayerPrefs.Save();
	}

	//Language switching
	static string GetResourceForLanguage(string langId)
	{
		// An unknown language, or one with a null or blank resourceId, maps to the "main" resource.
		string resName = settings.GetLanguageResourceName(langId);
		
		if (!string.IsNullOrEmpty(resName))
		{
			return resName;
		}
		else
		{
			return DefaultLangResourceName;
		}
	}

	static void RefreshLang()
	{
		// Forced mode always asks for "en"; otherwise the system language id is used, with "en"
		// when the system language is unmapped.
		SwitchTo(
			forceEnglish 
			? DefaultLangId
			: LocalizationUtils.GetSystemLanguageId(DefaultLangId));
	}

	static void LoadLang(string langId)
    {
		// Set before loading, so it changes even when two languages share one resource and the
		// result is StayedSame.
		currentLangId = langId;
		LanguageLoadResult ensureResult = EnsureCurrentLanguageResource(GetResourceForLanguage(langId));
        
        // Labels are refreshed only when a different resource was loaded.
        if (ensureResult != LanguageLoadResult.StayedSame)
        { 
                RefreshLabels();
        }
	}

	static void RefreshLabels()
    { 
        // FindObjectsOfType returns only active objects, so inactive labels keep their old text.
        LocalizedLabel[] labels = UnityEngine.Object.FindObjectsOfType<LocalizedLabel>();

        foreach (var label in labels)
        {
            label.Refresh();
        } 

        LocalizedLabelCanvas[] canvasLabels = UnityEngine.Object.FindObjectsOfType<LocalizedLabelCanvas>();

        foreach (var label in canvasLabels)
        {
            label.Refresh();
        }

	}

	static string GetTag()
	{
		return "[" + typeof(LocalizationManager).Name + "] ";
	}
}
