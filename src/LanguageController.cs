/*
 * Static helpers that translate language names and codes. GetShort maps Unity's SystemLanguage
 * names to the short codes the popup uses, and GetCurrentLang maps the saved code to an upper-case
 * display name. Init must run before systemLangShort is read, because LanguagePopup reads it on
 * enable.
 */
using UnityEngine;

public static class LanguageController
{
    /// <summary>
    /// Holds "English" until Init replaces it with the device setting.
    /// </summary>
    public static string systemLanguage = "English";
    public static string systemLangShort;

    public static void Init()
    {
        // The SystemLanguage enum's ToString gives names such as "German", which GetShort then
        // matches.
        systemLanguage = Application.systemLanguage.ToString();
        systemLangShort = GetShort(systemLanguage);
    }

    /// <summary>
    /// For example, "German" gives "de". Any name not listed falls through to "en". The codes "vn",
    /// "jap" and "kor" are the app's own codes, matching LanguagePopup.
    /// </summary>
    public static string GetShort(string langLong)
    {
        switch(langLong)
        {
            case "English":
            return "en";

            case "German":
            return "de";

            case "Spanish":
            return "es";

            case "Hungarian":
            return "hu";

            case "French":
            return "fr";

            case "Indonesian":
            return "id";

            case "Italian":
            return "it";

            case "Dutch":
            return "nl";

            case "Polish":
            return "pl";

            case "Portuguese":
            return "pt";

            case "Russian":
            return "ru";

            case "Thai":
            return "th";

            case "Turkish":
            return "tr";

            case "Vietnamese":
            return "vn";

            case "Japanese":
            return "jap";

            case "Korean":
            return "kor";
        }

        return "en";
    }

    /// <summary>
    /// The key "lang" is the one LanguageBtn and LanguagePopup write. An unset key or a code not
    /// listed, including "en2", gives "ENGLISH".
    /// </summary>
    public static string GetCurrentLang()
    {
        string shortLang = PlayerPrefs.GetString("lang");

        switch(shortLang)
        {
            case "en":
            return "ENGLISH";

            case "de":
            return "GERMAN";

            case "es":
            return "SPANISH";

            case "hu":
            return "HUNGARIAN";

            case "fr":
            return "FRENCH";

            case "id":
            return "INDONESIAN";

            case "it":
            return "ITALIAN";

            case "nl":
            return "DUTCH";

            case "pl":
            return "POLISH";

            case "pt":
            return "PORTUGUESE";

            case "ru":
            return "RUSSIAN";

            case "th":
            return "THAI";

            case "tr":
            return "TURKISH";

            case "vn":
            return "VIETNAMESE";
            
            // GetShort never produces "brazil"; the code reaches PlayerPrefs only through the
            // popup's Brazilian button.
            case "brazil":
            return "BRAZILIAN";

            case "kor":
            return "KOREAN";

            case "jap":
            return "JAPANESE";
        }

        return "ENGLISH";
    }

    /// <summary>
    /// Only "en2" is rewritten, to "en". Every other code, including null, passes through
    /// unchanged.
    /// </summary>
    public static string LangVal(string langShort)
    {
        if(langShort == "en2")
        {
            return "en";
        }
        return langShort;
    }
}
