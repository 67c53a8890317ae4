/*
 * Shows or hides the store's multiplayer entry and labels it on or off. Every enabled instance
 * hangs its Refresh on the static RefreshUI event, so one RefreshUIAction call updates them all;
 * enabling or touching an instance refreshes just that one.
 */
using System;
using UnityEngine;

public class MultiplayerStoreModeUI : Touchable
{
    public static event Action RefreshUI;

    private void OnEnable()
    {
        this.Refresh();
        // Subscribed after the first refresh; OnDisable removes the same method, so disabled
        // instances are skipped and the static event stops holding them.
        MultiplayerStoreModeUI.RefreshUI = (Action)Delegate.Combine(MultiplayerStoreModeUI.RefreshUI, new Action(this.Refresh));
    }

    private void OnDisable()
    {
        MultiplayerStoreModeUI.RefreshUI = (Action)Delegate.Remove(MultiplayerStoreModeUI.RefreshUI, new Action(this.Refresh));
    }

    public override void OnTouchUp()
    {
        this.Refresh();
    }

    public void Refresh()
    {
        // While KIllSwitch reports multiplayer off, the objects are hidden and the label keeps its
        // old text.
        if (!KIllSwitch.multiplayerAvailable())
        {
            foreach (GameObject gameObject in this.HideObjectMultiplayer)
            {
                if (gameObject != null)
                {
                    gameObject.SetActive(false);
                }
            }
            return;
        }
        foreach (GameObject gameObject in this.HideObjectMultiplayer)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
        }
        // Reads on only when the internet is connected and GPSManager reports a login; either
        // missing gives off.
        this.text.text = ((Connectivity.IsInternetConnected() && GPSManager.instance.IsLoggedIn()) ? LocalizationManager.GetText("on_new") : LocalizationManager.GetText("off_new"));
    }

    public static void RefreshUIAction()
    {
        // With no enabled instance the event has no subscribers, and invoking null would throw.
        if (MultiplayerStoreModeUI.RefreshUI != null)
        {
            MultiplayerStoreModeUI.RefreshUI();
        }
    }

    [SerializeField]
    private TextMesh text;

    [SerializeField]
    private TextMesh textshadow;

    [SerializeField]
    private GameObject[] HideObjectMultiplayer;

    public Color red;

    public Color green;
}
