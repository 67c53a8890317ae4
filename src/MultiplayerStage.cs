/*
 * Drives the multiplayer opponent panel on a stage screen. It shows one layout at a time
 * (searching, offline, not signed in, locked, hidden, or local against online player) by toggling
 * child objects and texts. An enabled instance registers with Multiplayer, and the static Instance
 * lets RefreshUI reach it. Layouts raise EnableObjectMultiplayer or DisableObjectMultiplayer,
 * whose handlers on each enabled stage set the static EnableMultiplayer flag, and they set
 * Multiplayer.endSearch. Most layout methods do nothing when KIllSwitch.multiplayerAvailable() is
 * false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerStage : MonoBehaviour
{
    /// <summary>
    /// Static events: every enabled instance subscribes, so raising one updates EnableMultiplayer
    /// through each subscriber's handler.
    /// </summary>
    public static event Action EnableObjectMultiplayer;

    public static event Action DisableObjectMultiplayer;

    private void Start()
    {
        // Instance is set in Start and is not cleared here, so it refers to the component whose
        // Start ran last.
        MultiplayerStage.Instance = this;
    }

    private void OnEnable()
    {
        MultiplayerStage.EnableObjectMultiplayer += this.EnableMulti;
        MultiplayerStage.DisableObjectMultiplayer += this.DisableMulti;
        Multiplayer.RegisterMultiplayerStage(this);
        // The panel is hidden unless all three conditions hold: story mode is on, tutorialOn is
        // true, and multiplayer is available.
        if (!Multiplayer.isStoryMode || !TutorialController.tutorialOn || !KIllSwitch.multiplayerAvailable())
        {
            this.Hide();
        }
        // The local avatar is refreshed even when the panel was just hidden.
        this.RefreshLocalAvatar();
    }

    private void OnDisable()
    {
        Multiplayer.UnregisterMultiplayerStage();
        MultiplayerStage.EnableObjectMultiplayer -= this.EnableMulti;
        MultiplayerStage.DisableObjectMultiplayer -= this.DisableMulti;
        // Instance is not cleared when the component is disabled, so this call still refreshes
        // whatever Instance points to, which may be this component.
        MultiplayerStage.RefreshUI();
    }

    public void SignedInEvent()
    {
        // The search is retried only after this component's login button was pressed, and the flag
        // is cleared so it happens once per press.
        if (!this.ClickLoginButton)
        {
            return;
        }
        Multiplayer.RetrySearchPlayer();
        this.ClickLoginButton = false;
    }

    public void LoginButton()
    {
        this.ClickLoginButton = true;
        // ClickLoginButton stays set on this offline path, so a later SignedInEvent call still
        // retries the search.
        if (!Connectivity.IsInternetConnected())
        {
            string message = "PLEASE CHECK YOUR CONNECTION \nAND SIGN IN TO GAME SERVICES";
            if (MenuController.instance != null)
            {
                MenuController.instance.ShowOneButtonPopup(message, "BACK", delegate
                {
                    MenuController.instance.CloseOneButtonPopup();
                });
            }
            return;
        }
        // A user who is already authenticated gets no further action here, and the flag stays set.
        if (!Social.localUser.authenticated)
        {
            // When authentication succeeds, the callback goes through SignedInEvent, which retries
            // the player search.
            Social.localUser.Authenticate(delegate(bool success)
            {
                if (success)
                {
                    this.SignedInEvent();
                }
            });
        }
    }

    public void EnableMulti()
    {
        MultiplayerStage.EnableMultiplayer = true;
    }

    public void DisableMulti()
    {
        MultiplayerStage.EnableMultiplayer = false;
    }

    public static void RefreshUI()
    {
        if (MultiplayerStage.Instance != null)
        {
            // Connected leads to the searching layout; not connected leads to the offline layout.
            MultiplayerStage.Instance.RefreshUI(MultiplayerStage.CheckConnectivity());
        }
    }

    public void RefreshUI(bool connect)
    {
        if (connect)
        {
            this.RefreshGame();
        }
        else
        {
            this.OfflineGame();
        }
        // These texts are written even when RefreshGame or OfflineGame returned early. Power comes
        // from InGameTSVManager for the selected car and its speed.
        this.PowerLocalPlayer.text = LocalizationManager.GetText("power_new2") + " " + InGameTSVManager.instance.GetCarPower(GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed).ToString();
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
    }

    private static bool CheckConnectivity()
    {
        return Connectivity.IsInternetConnected();
    }

    public void NoAuthorization()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        this.Vs.SetActive(true);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(false);
        this.Refresh.SetActive(false);
        this.Offline.SetActive(false);
        this.Lock.SetActive(false);
        this.NoLogin.SetActive(true);
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        // A static event has no invocation list when nobody has subscribed, hence the null check.
        if (MultiplayerStage.EnableObjectMultiplayer != null)
        {
            MultiplayerStage.EnableObjectMultiplayer();
        }
        MultiplayerStoreModeUI.RefreshUIAction();
        // Ends the opponent search, because a player who is not signed in cannot be matched.
        Multiplayer.endSearch = true;
    }

    public void OfflineGame()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        this.Vs.SetActive(true);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(false);
        this.Refresh.SetActive(false);
        this.NoLogin.SetActive(false);
        this.Lock.SetActive(false);
        this.Offline.SetActive(true);
        // Offline always falls back to the default local avatar.
        this.AvatarLocalPlayer.sprite = this.DefaultAvatar;
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        if (MultiplayerStage.EnableObjectMultiplayer != null)
        {
            MultiplayerStage.EnableObjectMultiplayer();
        }
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = true;
    }

    public void RefreshGame()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        this.Vs.SetActive(true);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(false);
        this.Refresh.SetActive(true);
        this.Offline.SetActive(false);
        this.Lock.SetActive(false);
        this.NoLogin.SetActive(false);
        if (MultiplayerStage.DisableObjectMultiplayer != null)
        {
            // RefreshGame is the only layout that raises the disable event and leaves endSearch
            // false, so the search keeps running.
            MultiplayerStage.DisableObjectMultiplayer();
        }
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = false;
    }

    public void LockStage()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        this.Vs.SetActive(true);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(false);
        this.Refresh.SetActive(false);
        this.Offline.SetActive(false);
        this.Lock.SetActive(true);
        this.NoLogin.SetActive(false);
        // The locked layout raises neither event and does not end the search.
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = false;
    }

    public void Hide()
    {
        // Unlike the other layouts, Hide runs regardless of the kill switch and checks Vs for
        // null. It calls RefreshUIAction both before and after its changes.
        MultiplayerStoreModeUI.RefreshUIAction();
        this.PositionLocalPlayer.text = "- " + LocalizationManager.GetText("position_mult_new");
        if (this.Vs != null)
        {
            this.Vs.SetActive(false);
        }
        if (MultiplayerStage.EnableObjectMultiplayer != null)
        {
            MultiplayerStage.EnableObjectMultiplayer();
        }
        MultiplayerStoreModeUI.RefreshUIAction();
        Multiplayer.endSearch = true;
    }

    public void RefreshOnlineAvatar()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        // Uses the online player's avatar once it is ready; otherwise the default sprite is shown.
        if (Multiplayer.online.AvatarIsReady())
        {
            this.AvatarOnlinePlayer.sprite = Multiplayer.online.getAvatar();
            return;
        }
        this.AvatarOnlinePlayer.sprite = this.DefaultAvatar;
    }

    public void RefreshLocalAvatar()
    {
        if (!KIllSwitch.multiplayerAvailable())
        {
            return;
        }
        // There is nothing to show before a local user exists.
        if (Multiplayer.local == null)
        {
            return;
        }
        if (Multiplayer.local.AvatarIsReady())
        {
            this.AvatarLocalPlayer.sprite = Multiplayer.local.getAvatar();
            return;
        }
        this.AvatarLocalPlayer.sprite = this.DefaultAvatar;
    }

    public void ShowPlayer(MultiplayerUser local, MultiplayerUser online)
    {
        MultiplayerStoreModeUI.RefreshUIAction();
        this.Refresh.SetActive(false);
        this.Vs.SetActive(true);
        this.Offline.SetActive(false);
        this.LocalPlayer.SetActive(true);
        this.OnlinePlayer.SetActive(true);
        this.Lock.SetActive(false);
        this.NoLogin.SetActive(false);
        MultiplayerStage.EnableObjectMultiplayer();
        // EnableMultiplayer is also set directly here, on top of the event raised above.
        this.EnableMulti();
        this.NameLocalPlayer.text = LocalizationManager.GetText("you_new");
        int? position = local.position;
        string text;
        // The local rank is shown only when it is positive; a null or 0 rank shows "-".
        if (position != null && position.GetValueOrDefault() > 0)
        {
            text = local.position.ToString() + " " + LocalizationManager.GetText("position_mult_new");
        }
        else
        {
            text = "- " + LocalizationManager.GetText("position_mult_new");
        }
        this.PositionLocalPlayer.text = text;
        this.PowerLocalPlayer.text = LocalizationManager.GetText("power_new2") + " " + local.power.ToString();
        this.NameOnlinePlayer.text = online.getName();
        this.PositionOnlinePlayer.text = online.position.ToString() + " " + LocalizationManager.GetText("position_mult_new");
        this.PowerOnlinePlayer.text = LocalizationManager.GetText("power_new2") + " " + online.power.ToString();
        this.RefreshOnlineAvatar();
        // The difference is local minus online. For example, local 5 and online 3 gives 2, which
        // shows "2" with the up arrow. Local 3 and online 5 gives -2, which shows "2" with the
        // down arrow. Equal ranks give 0, which shows the down arrow. When either rank is null,
        // the text is empty and both arrows are hidden.
        int? positionDifference = (local.position != null && online.position != null) ? new int?(local.position.GetValueOrDefault() - online.position.GetValueOrDefault()) : null;
        if (positionDifference != null)
        {
            this.ComparisonText.text = Mathf.Abs(positionDifference.Value).ToString();
            if (positionDifference != null && positionDifference.GetValueOrDefault() > 0)
            {
                this.ComparisonUp.SetActive(true);
                this.ComparisonDown.SetActive(false);
            }
            else
            {
                this.ComparisonUp.SetActive(false);
                this.ComparisonDown.SetActive(true);
            }
        }
        else
        {
            this.ComparisonText.text = string.Empty;
            this.ComparisonUp.SetActive(false);
            this.ComparisonDown.SetActive(false);
        }
        // A shown opponent ends the search.
        Multiplayer.endSearch = true;
    }

    [Header("Local Player")]
    public GameObject LocalPlayer;

    public Image AvatarLocalPlayer;

    public Text NameLocalPlayer;

    public Text PositionLocalPlayer;

    public Text PowerLocalPlayer;

    [Header("Player Online")]
    public GameObject OnlinePlayer;

    public Image AvatarOnlinePlayer;

    public Text NameOnlinePlayer;

    public Text PositionOnlinePlayer;

    public Text PowerOnlinePlayer;

    [Header("Comparison")]
    public GameObject ComparisonUp;

    public GameObject ComparisonDown;

    public Text ComparisonText;

    [Header("Other object")]
    public GameObject Refresh;

    public GameObject Offline;

    public GameObject NoLogin;

    public GameObject Vs;

    public GameObject Lock;

    public Sprite DefaultAvatar;

    public static MultiplayerStage Instance;

    /// <summary>
    /// Set only through EnableMulti and DisableMulti, which are reached directly or through the
    /// static events.
    /// </summary>
    public static bool EnableMultiplayer;

    public static int? SelectedTier;

    /// <summary>
    /// Set by LoginButton and cleared by SignedInEvent once the search has been retried.
    /// </summary>
    private bool ClickLoginButton;
}
