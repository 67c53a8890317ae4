/*
 * Looks up localized text by id, returns an empty string when none is found, and turns the escaped
 * newline sequence into a real line break.
 */
using UnityEngine;

public class Translations{

    public Translations()
    {

    }

    public static string Get(string id)
    {
        LocalizedText textValue = LocalizationManager.Get(id);
        if (textValue != null)
        {
            return GetText(textValue.text);
        }
        else
            return string.Empty;
    }

    public static string GetText(string newText)
    {
            newText=newText.Replace("\\\\n", "\n");
        return newText;
    }
}
