/*
 * Sets a label and its shadow to the localized "on_new" or "off_new" text, depending on whether
 * there is an internet connection and a GPS login. It refreshes when enabled, when touched, and
 * whenever MultiplayerStoreModeUI raises RefreshUI.
 */
using UnityEngine;

public class LeaderboardsCashModeUI : Touchable
{
    [SerializeField]
    private TextMesh text;
    [SerializeField]
    private TextMesh textshadow;

    [SerializeField]
    private GameObject[] HideObjectMultiplayer;

    public Color red;
    public Color green;

    void OnEnable()
    {
        Refresh();
        // Subscribed only while enabled. OnDisable removes the handler so a disabled object is not
        // refreshed.
        MultiplayerStoreModeUI.RefreshUI += Refresh;
    }

    void OnDisable()
    {
        MultiplayerStoreModeUI.RefreshUI -= Refresh;
    }

    public override void OnTouchUp()
    {
        Refresh();
    }

    public void Refresh()
    {
        if(Connectivity.IsInternetConnected() && GPSManager.instance.IsLoggedIn())
        {
            text.text = LocalizationManager.GetText("on_new");
        }
        else
        {
            text.text = LocalizationManager.GetText("off_new");
        }
        // The shadow always copies the main text, so the two never differ.
        textshadow.text = text.text;
    }
}
