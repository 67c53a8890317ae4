/*
 * One selectable language entry in the language popup. LanguagePopup sets its lang, label, flag
 * and btnNum and then calls Init. Selecting an entry reports it to the popup, and ChooseLanguage
 * applies the language immediately and leaves the current screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageBtn : MonoBehaviour
{
    public LanguagePopup langPopup;
    public string lang;
    public Text langText;
    public Image image;
    public GameObject selection;
    public int btnNum;

    public bool options = false;

    /// <summary>
    /// Only in options mode does it highlight the language saved in PlayerPrefs. Outside options
    /// mode the selection marker is left as it was.
    /// </summary>
    public void Init()
    {
        if(options)
        {
            if(lang != string.Empty && lang == PlayerPrefs.GetString("lang"))
            {
                SelectLanguage();
            }
            else
            {
                Unselect();
            }
        }
    }

    public void SelectLanguage()
    {
        // The popup first unselects its previously selected button, so only one marker stays
        // active.
        langPopup.SelectLanguage(btnNum);
        selection.SetActive(true);
    }

    public void Unselect()
    {
        selection.SetActive(false);
    }

    public void ChooseLanguage()
    {
        // LangVal turns "en2" into "en", so both English entries share one table. PlayerPrefs
        // keeps the raw code, so Init can still match the British entry later.
        LocalizationManager.SwitchTo(LanguageController.LangVal(lang));
        LocalizationManager.langPrefs = LanguageController.LangVal(lang);
        PlayerPrefs.SetString("lang", lang);
        PlayerPrefs.Save();

        // Returns to the menu when one exists; otherwise it toggles the in-game pause screen.
        if(MenuController.instance != null)
        {
            MenuController.instance.Back();
        }
        else if(GameInterface.instance != null)
        {
            GameInterface.instance.Pause();
        }
    }
}
