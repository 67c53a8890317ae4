/*
 * Drives the main-menu scene as a state machine of panes: each Open method activates one pane,
 * records it in paneCurrent and installs a matching Back method in backAction, and each Back
 * method restores the previous pane and installs the next step back. Back() runs backAction when
 * one is set and otherwise falls through to whichever popup is showing; the Escape key reaches it
 * from Update. Overlays such as the shop, extra money and the popups hide or cover paneCurrent and
 * then call SetBackAction, which rebuilds backAction from paneCurrent alone. Start routes the
 * first screen from static Global flags, and StartGame resolves a scene name before loading the
 * loader scene asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MIVEFEN.Ads;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;

/// <summary>
/// Singleton set in Awake; other code reaches the menu through instance, so only one MenuController
/// should be alive per scene.
/// </summary>
public class MenuController : MonoBehaviour
{
    public static MenuController instance;

    public GameObject paneMainMenu;
    public GameObject paneGarage;
    public GameObject paneModeSelect;
    public GameObject paneFreeModeSelect;
    public GameObject paneStageSelect;
    public GameObject _spawnedCar;
    public GameObject paneSceneSelect;
    public GameObject paneOptions;
    public GameObject paneExtraMoney;
    public GameObject paneShop;
    public GameObject paneFreeRide;
    public GameObject buttonBack;
    public GameObject paneLoader;
    public GameObject blend;
    public GameObject buttonShop;
    public GameObject paneDaily;
    public GameObject colliderGO;
    public GameObject loadingNew;
    public GameObject upperBar;
    public GameObject specialOffer;
    public GameObject paneControllsSelect;
    public GameObject paneStageMenu;
    public GameObject popupLangTut;
    public GameObject optionsLanguage;
    public BuyPopupController popupBuy;
    public TwoButtonsPopupController popupTwoButtons;
    public OneButtonPopupController popupOneButton;
    public BuyMoneyPopupController buyMoneyPopupController;
    public TextMesh resetTime;
    public TextMesh dailyQuestTime;
    public TextMesh starterPackTime;
    public GameObject AchievementsBtn;
    public StarterGiftController starterGiftPopup;
    public VideoClaimPopup videoClaimPopup;
    public AvatarPopup avatarPopup;
    public FreeBikePopup freeBikePopup;

    public int highestStage;
    public PanStageCamera panStageCamera;
    [SerializeField]
    private CurrencyPanel _CurrencyPanel;
    [SerializeField]
    private GameObject garageCamera;

    /// <summary>
    /// Static, so it outlives scene reloads: it is true only until the first ShowDaily call and
    /// lets Start tell an app launch from a return to the menu.
    /// </summary>
    private static bool firstTime = true;
    
    /// <summary>
    /// The pane that overlays and Back methods return to; OpenShop and OpenExtraMoney call
    /// SetActive on it, so it must be assigned before either runs.
    /// </summary>
    private GameObject paneCurrent;

    public GameObject PaneCurrent
    {
        get { return paneCurrent; }
    }

    /// <summary>
    /// The step Back() runs for the screen now showing; each Open method replaces it and
    /// SetBackAction rebuilds it after an overlay closes.
    /// </summary>
    public Action backAction;
    private bool doublePopup = false;

    /// <summary>
    /// Raised after the language pane closes.
    /// </summary>
    public event Action RefreshEvent;

	private void Awake()
	{
        instance = this;
        // Each menu load begins with ads allowed; the shop, buy-money popup and StartGame set this
        // flag, and BackShop and BuyMoneyPopupBack clear it.
        Global.noAds = false;
    }

	private IEnumerator Start()
    {
        // Captured before anything can call ShowDaily, which clears firstTime, so the routing
        // below still knows whether this was the launch.
        bool wasFirstTime = firstTime;

        TimeManager.instance.UpdateResetTime(resetTime);

        // Polls once per frame until ad management is ready, so the ad rotation start read below
        // is valid.
        while (InGameTSVManager.instance.IsAdManagementReady == false)
		{
            yield return null;
		}

        if (firstTime)
        {
            // On launch these flags are cleared so the launch never jumps straight to the garage
            // or shop.
            Global.garageFirst = false;
            Global.shopFirst = false;
            // The daily bonus waits until the rater window is gone so the two never overlap.
            while (RaterManager.instance.raterWindow.activeInHierarchy)
                yield return null;

            // With no saved language the daily bonus is skipped here; Back() later stores a
            // language and calls ShowDaily, so the language step comes first.
            if (PlayerPrefs.GetString("lang", String.Empty) != String.Empty)
                ShowDaily();

            ShowResultsOrVideo.s_ShowAdGamplayCount = InGameTSVManager.instance.IngameRotationStart;
        }

        SoundManager.instance.PlayMenuMusic();
        UpdateMoney();

        // Routing on return to the menu: garage takes precedence over shop; with neither flag set
        // the main menu opens, but on launch the screen set up by ShowDaily is left alone.
        if (Global.garageFirst)
        {
            Global.garageFirst = false;
            OpenGarageAfterLoading();
        }
        else if (Global.shopFirst)
        {
            Global.shopFirst = false;
            OpenMainMenu();
            OpenShop();
        }
        else if (!wasFirstTime)
        { 
            OpenMainMenu();
        }
        CheckFreeBikePopup();
    }

    /// <summary>
    /// Unsubscribes itself so it runs once per subscription, then sets the next ad point to the
    /// current gameplay counter plus the rotation counter, e.g. counter 7 and rotation 3 give 10.
    /// </summary>
    private void WatchedVideo()
    {
        AdManager.RewardedVideoLoadedEvent -= WatchedVideo;
        ShowResultsOrVideo.s_ShowAdGamplayCount = ShowResultsOrVideo.s_GameplayCounter + InGameTSVManager.instance.IngameRotationCounter;
    }
    
    /// <summary>
    /// Shows the daily bonus pane when its controller reports one is due, otherwise opens the main
    /// menu unless options are open. In every case it clears firstTime.
    /// </summary>
    public void ShowDaily()
    {
        DailyBonusController dailyBonus = paneDaily.GetComponent<DailyBonusController>();

        bool show = dailyBonus.ShowDaily();
        if (show)
        {
            paneDaily.SetActive(true);
            dailyBonus.StartCheckingTime();
            blend.SetActive(true);
        }
        else if (paneOptions.activeSelf == false)
            OpenMainMenu();

        // Checks the pane state rather than show, so a daily pane that is already open still gets
        // Back wired to claiming the reward.
        if (paneDaily.activeSelf)
        {
            paneCurrent = paneDaily;
            backAction = dailyBonus.ClaimReward;
        }
        firstTime = false;
    }

    public void ShowDailyLate()
    {
        // Invoke looks the method up by name, so renaming ShowDaily breaks this delay silently.
        Invoke("ShowDaily", 0.5f);
    }

    private void OnDestroy()
    {
        if (SoundManager.instance != null)
            SoundManager.instance.StopMenuMusic();
    }

    /// <summary>
    /// While true, Update can never hide the input-blocking collider.
    /// </summary>
    static public bool BlockUI;

    private void CloseCollider()
    {
        if(BlockUI) return;
        colliderGO.SetActive(false);
    }

    private void Update()
    {
        // The collider stays up until the loader is done; a delayed CloseCollider is scheduled on
        // every frame it is still active, and the first that fires hides it.
        if (colliderGO.activeSelf)
        {
            if (Global.loaderDone)
                Invoke("CloseCollider", 0.1f);
        }

        if (Input.GetKeyDown(KeyCode.Escape) && Global.loaderDone)
        {
            // During the menu tutorial Escape is ignored unless the language popup is showing.
            if (!Global.menuTutorialRunning || (popupLangTut != null && popupLangTut.activeSelf))
            Back();
        }
    }

    /// <summary>
    /// Precedence: the installed backAction first, then the language popup (or its absence), a
    /// failed purchase notice, the starter gift, the video claim, the free bike popup and finally
    /// the rater window.
    /// </summary>
    public void Back()
    {
        // Any Back clears the selected multiplayer tier before handling the screen.
        MultiplayerStage.SelectedTier = null;
        if (backAction != null)
            backAction();
        else if (popupLangTut == null || popupLangTut.activeSelf)
        {
            // An empty saved language means none was chosen; English is stored before the daily
            // bonus is shown.
            if (PlayerPrefs.GetString("lang", String.Empty) == String.Empty )        //EN by default
                PlayerPrefs.SetString("lang", "en");
            ShowDaily();
        }
        else if (failedPurchase)
        {
            CloseOneButtonPopup();
            failedPurchase = false;
        }
        else if (starterGiftPopup.gameObject.activeInHierarchy)
            starterGiftPopup.GetWithoutAd();
        
        else if (videoClaimPopup.gameObject.activeInHierarchy)
            videoClaimPopup.Claim();
        else if (freeBikePopup.gameObject.activeInHierarchy)
            freeBikePopup.Claim();
        else if (RaterManager.instance.raterWindow.activeInHierarchy)
            RaterManager.instance.RaterController.RateLater();
    }

    public void UpdateMoney()
    {
        _CurrencyPanel.UpdateCurrency(CurrencyPanel.CurrencyToUpdate.both);
    }

    /// <summary>
    /// Resets the scene to the main menu from any state: it hides the stage, car, daily and loading
    /// views, installs the exit prompt on Back and refreshes money and the one-way leaderboard.
    /// </summary>
    public void OpenMainMenu()
    {
        paneMainMenu.SetActive(true);
        paneStageSelect.SetActive(false);
        _spawnedCar.SetActive(false);
        paneDaily.SetActive(false);
        blend.SetActive(false);
        loadingNew.SetActive(false);
        upperBar.SetActive(true);
        specialOffer.SetActive(false);
        paneCurrent = paneMainMenu;
        _CurrencyPanel.Show();
        backAction = ShowExitPopup;
        UpdateMoney();
        OpenOneWayLeaderboard();
        // A one-shot flag that sends the player on through the garage into stage select once the
        // main menu is up.
        if (Global.StageSelectFirst)
        {
            Global.StageSelectFirst = false;
            OpenGarage();
            OpenStageSelect();
        }
    }

    public void OpenOptions()
    {
        // Every visit to options asks the SDK for an interstitial before the pane appears.
        CytarenSdk.Instance.ShowInterstitial();
        paneOptions.SetActive(true);
        paneCurrent = paneOptions;
        paneMainMenu.SetActive(false);
        buttonBack.SetActive(true);
        upperBar.SetActive(true);
        backAction = BackOptions;
    }

    private void BackOptions()
    {
        paneMainMenu.SetActive(true);
        paneCurrent = paneMainMenu;
        paneOptions.SetActive(false);
        buttonBack.SetActive(false);
        upperBar.SetActive(true);
        backAction = ShowExitPopup;
    }

    /// <summary>
    /// Hides the menu at once but shows the garage only through OpeningGarage, after car data and
    /// steering data are ready.
    /// </summary>
    public void OpenGarage()
    {
        _CurrencyPanel.Hide();
        paneMainMenu.SetActive(false);
        upperBar.SetActive(false);
        buttonBack.SetActive(false);
        // Started by name, so StopCoroutine("OpeningGarage") could cancel it and renaming the
        // method breaks the call.
        StartCoroutine("OpeningGarage");
    }

    private IEnumerator OpeningGarage()
    {
        while(CarsData.IsInitialized == false || InGameTSVManager.instance.IsSteeringDataReady == false)
            yield return null;
        OpenGarageAfterLoading();
    }

    /// <summary>
    /// Also called directly from Start when the garage is requested first, without waiting for
    /// data.
    /// </summary>
    public void OpenGarageAfterLoading()
    {
        paneMainMenu.SetActive(false);
        paneGarage.SetActive(true);
        paneCurrent = paneGarage;
        buttonBack.SetActive(true);
        _CurrencyPanel.Show();
        upperBar.SetActive(true);
        specialOffer.SetActive(true);
        backAction = BackGarage;
    }

    private void BackGarage()
    {
        // Clears the leaderboard cache and shows the one-way board before OpenMainMenu also
        // requests it.
        GPSManager.instance.ResetCache();
        GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
        paneCurrent = paneMainMenu;
        paneGarage.SetActive(false);
        _spawnedCar.SetActive(false);
        buttonBack.SetActive(false);
        specialOffer.SetActive(false); 
        backAction = ShowExitPopup;
        OpenMainMenu();
    }

    private void OpenModeSelect()
    {
        paneModeSelect.SetActive(true);
        paneCurrent = paneModeSelect;
        paneGarage.SetActive(false);
        blend.SetActive(true);
        backAction = BackModeSelect;
    }

    private void BackModeSelect()
    {
        paneGarage.SetActive(true);
        paneCurrent = paneGarage;
        paneModeSelect.SetActive(false);
        blend.SetActive(false);
        backAction = BackGarage; 
    }

    /// <summary>
    /// Outside the tutorial the stage select switches multiplayer to story mode. The garage camera
    /// is turned off and the spawned car shown.
    /// </summary>
    public void OpenStageSelect()
    {
        if (TutorialController.tutorialOn == false)
        {
            Multiplayer.isStoryMode = true;
        }
        garageCamera.SetActive(false);
        paneMainMenu.SetActive(false);
        paneStageSelect.SetActive(true);
        paneCurrent = paneStageSelect;
        paneGarage.SetActive(false);
        buttonBack.SetActive(true);
        Global.isStoryMode = true;
        _spawnedCar.SetActive(true);
        // backAction must not be null here. The loop compares each delegate in backAction with
        // OpenStageSelectWithSideBars; delegates are equal when target and method match, so the
        // stage menu is shown only when that method is in backAction.
        foreach (var item in backAction.GetInvocationList())
        {
            if(item == new Action(OpenStageSelectWithSideBars))
            {
                paneStageMenu.GetComponent<StageMenu>().Show();
            }
        }
        // Back becomes a multicast pair: return to the garage, then hide the stage menu.
        backAction = BackStageSelect;
        backAction += paneStageMenu.GetComponent<StageMenu>().Hide;
    }
    public void OpenStageSelectWithSideBars()
    {
        OpenStageSelect();
    }

    public void BackStageSelect()
    {
        garageCamera.SetActive(true);
        paneCurrent = paneGarage;
        paneGarage.SetActive(true);
        paneStageSelect.SetActive(false);
        paneStageMenu.GetComponent<StageMenu>().Hide();
        backAction = BackGarage;
    }

    /// <summary>
    /// Runs the current back step (from stage select this returns to the garage), then makes the
    /// next Back go from the garage to the main menu.
    /// </summary>
    public void OpenGarageFromStageSelect()
    {
        backAction();
        backAction = OpenMainMenuFromGarage;
    }

    public void OpenMainMenuFromGarage()
    {
        paneGarage.SetActive(false);
        _spawnedCar.SetActive(false);
        OpenMainMenu();
    }

    private void OpenFreeModeSelect()
    {
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneModeSelect.SetActive(false);
        blend.SetActive(true);

        Global.isStoryMode = false;

        backAction = BackFreeModeSelect;
    }

    private void BackFreeModeSelect()
    {
        paneModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneFreeModeSelect.SetActive(false);
        blend.SetActive(true);
        backAction = BackModeSelect;
    }

    public void OpenFreeRide()
    {
        paneFreeRide.SetActive(true);
        paneCurrent = paneFreeRide;

        paneFreeModeSelect.SetActive(false);
        buttonBack.SetActive(false);

        backAction = BackFreeRide;
    }

    private void BackFreeRide()
    {

        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneFreeModeSelect;
        paneFreeRide.SetActive(false);

        buttonBack.SetActive(true);
        backAction = BackFreeModeSelect;
    }

    public void OpenSceneSelectAfterFreeRide()
    {
        paneSceneSelect.SetActive(true);
        paneCurrent = paneSceneSelect;
        paneFreeRide.SetActive(false);
        
        buttonBack.SetActive(true);

        backAction = BackSceneSelectAfterFreeRide;
    }

    private void BackSceneSelectAfterFreeRide()
    {
        paneFreeRide.SetActive(true);
        paneCurrent = paneFreeRide;
        paneSceneSelect.SetActive(false);
        
        buttonBack.SetActive(false);
        backAction = BackFreeRide;
    }

    /// <summary>
    /// Assumes the free mode select pane leads here; Back returns to it via BackSceneSelect.
    /// </summary>
    public void OpenSceneSelect()
    {
        paneMainMenu.SetActive(false);
        paneSceneSelect.SetActive(true);
        paneCurrent = paneSceneSelect;
        paneFreeModeSelect.SetActive(false);
        backAction = BackSceneSelect;
    }

    public void OpenSteeringSelect()
    {
        paneStageSelect.SetActive(false);
        _spawnedCar.SetActive(false);
        paneControllsSelect.SetActive(true);
        paneCurrent = paneControllsSelect;
        backAction = BackSteeringSelect;
    }

    private void BackSteeringSelect()
    {
        paneControllsSelect.SetActive(false);
        paneCurrent = paneSceneSelect;
        paneStageSelect.SetActive(true);
        _spawnedCar.SetActive(true);
        backAction = BackStageSelect;
    }
    
    /// <summary>
    /// Opens scene select without updating paneCurrent, so an overlay opened now restores the pane
    /// recorded before.
    /// </summary>
    public void OpenDailyQuest()
    {
        paneMainMenu.SetActive(false);
        paneSceneSelect.SetActive(true);

        backAction = BackFromDailyQuest;
    }

    void BackFromDailyQuest()
    {
        paneSceneSelect.SetActive(false);
        paneMainMenu.SetActive(true);

        backAction = ShowExitPopup;
    }

    private void BackSceneSelect()
    {
        paneFreeModeSelect.SetActive(true);
        paneCurrent = paneModeSelect;
        paneSceneSelect.SetActive(false);
        backAction = BackFreeModeSelect;
    }

    /// <summary>
    /// Hides whatever paneCurrent is and the stage menu, and blocks ads while the shop is open.
    /// </summary>
    public void OpenShop()
    {
        paneShop.SetActive(true);
        paneCurrent.SetActive(false);
        buttonShop.SetActive(false);
        buttonBack.SetActive(true);
        paneStageMenu.SetActive(false);
        Global.noAds = true;
        backAction = BackShop;
    }

    private void BackShop()
    {
        paneCurrent.SetActive(true);
        paneStageMenu.SetActive(true);
        paneShop.SetActive(false);
        buttonShop.SetActive(true);

        // The main menu and free ride panes have no back button of their own, so it stays hidden
        // when returning to them.
        if (paneCurrent == paneFreeRide || paneCurrent == paneMainMenu)
            buttonBack.SetActive(false);
        Global.noAds = false;

        SetBackAction();
    }

    private void OpenExtraMoney()
    {
        paneExtraMoney.SetActive(true);
        paneCurrent.SetActive(false);
        backAction = BackExtraMoney;
    }

    private void BackExtraMoney()
    {
        paneCurrent.SetActive(true);
        paneExtraMoney.SetActive(false);
        SetBackAction();
    }

    public void OpenLanguage()
    {
        optionsLanguage.SetActive(true);
        backAction = BackLanguage;
    }

    private void BackLanguage()
    {
        optionsLanguage.SetActive(false);
        backAction = BackOptions;
        if(RefreshEvent != null)
            RefreshEvent();
    }
    
    /// <summary>
    /// The popup's right button and Back both close it; only the left button leaves the app.
    /// </summary>
    void ShowExitPopup()
    {
        string text = "ARE YOU SURE YOU WANT TO QUIT?";
        ShowTwoButtonsPopup(text, "YES", "NO", CloseGame, CloseTwoButtonPopup, CloseTwoButtonPopup);
    }

    void CloseGame()
    {
        CloseTwoButtonPopup();
        // Calls the Android activity's moveTaskToBack, which sends the app to the background
        // rather than ending the process; this only works on an Android player.
        using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {    
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call<bool>("moveTaskToBack", true);
        }
    }

    /// <summary>
    /// Rebuilds backAction from paneCurrent after an overlay or popup closes. An open shop wins
    /// over every pane; a paneCurrent not listed leaves backAction as it was.
    /// </summary>
    void SetBackAction()
    {
        if (paneShop.activeInHierarchy)
        {
            backAction = BackShop;
            return;
        }
        if (paneCurrent == paneGarage)
        {
            backAction = BackGarage;
            return;
        }
        if (paneCurrent == paneFreeModeSelect)
        {
            backAction = BackFreeRide;
            return;
        }
        if (paneCurrent == paneModeSelect)
        {
            backAction = BackModeSelect;
            return;
        }
        if (paneCurrent == paneSceneSelect)
        {
            backAction = BackSceneSelect;
            return;
        }
        if (paneCurrent == paneStageSelect)
        {
            backAction = BackStageSelect;
            return;
        }
        if (paneCurrent == paneControllsSelect)
        {
            backAction = BackSteeringSelect;
            return;
        }
        if (paneCurrent == paneMainMenu)
        {
            // This inner shop check is never reached, because an open shop already returned at the
            // top.
            if (paneShop.activeInHierarchy)
            {
                backAction = BackShop;
                return;
            }
            backAction = ShowExitPopup;
            return;
        }
        if (paneCurrent == paneOptions)
        {
            backAction = BackOptions;
            return;
        }
        if (paneCurrent == paneDaily)
        {
            backAction = paneDaily.GetComponent<DailyBonusController>().ClaimReward;
            return;
        }
    }

    /// <summary>
    /// Steering selection is offered only before the first race; later starts go straight to the
    /// game.
    /// </summary>
    public void ShowSteeringOrStartGame()
    {
        if (Global.RacesPlayed == 0)
            OpenSteeringSelect();
        else
            StartGame();
    }

    /// <summary>
    /// Builds the spawn and difficulty tables, picks Global.sceneToLoad and starts loading the
    /// loader scene. Any SceneType outside the four cases leaves the previous scene name in place.
    /// </summary>
    public void StartGame()
    {
        Global.noAds = true;
        InGameTSVManager.instance.CreateSpawnCarsTable();
        InGameTSVManager.instance.CreateDifficultyData();

        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            switch (Global.sceneType)
            {
                case Global.SceneType.suburbs:
                    Global.sceneToLoad = "Hawaii_Final";
                    break;
                case Global.SceneType.desert:
                    Global.sceneToLoad = "Desert";
                    break;
                case Global.SceneType.snow:
                    Global.sceneToLoad = "Snow_bis";
                    break;
                case Global.SceneType.night_city:
                    Global.sceneToLoad = "Hawaii_night";
                    break;
            }
        }
        else
        {
            // With the daily update switch on, the scene comes from the daily quest's map id, cast
            // straight to SceneType; ids 0 to 3 use the same four scene names as the story mode
            // switch.
            if (KIllSwitch.dailyUpdate)
            {
                var dailyQuest = DailyQuestsManager.GetDailyQuestMissionInfo();
                Global.sceneType = (Global.SceneType)dailyQuest.dailyQuestRaceInfo.stageMapId;
                switch (dailyQuest.dailyQuestRaceInfo.stageMapId)
                {
                    case 0:
                        {
                            Global.sceneToLoad = "Hawaii_Final";
                        }
                        break;
                    case 1:
                        {
                            Global.sceneToLoad = "Desert";
                        }
                        break;
                    case 2:
                        {
                            Global.sceneToLoad = "Snow_bis";
                        }
                        break;
                    case 3:
                        {
                            Global.sceneToLoad = "Hawaii_night";
                        }
                        break;
                }
            }
            else
            {
                // Indexes 0 and 1 are always playable; the other two are playable once their
                // PlayerPrefs key, the SceneType name, holds 1.
                bool[] map = new bool[4] { true, true, false, false };
                map[(int)Global.SceneType.snow] = PlayerPrefs.GetInt(Global.SceneType.snow.ToString(), 0) == 1;
                map[(int)Global.SceneType.night_city] = PlayerPrefs.GetInt(Global.SceneType.night_city.ToString(), 0) == 1;

                // Rejection sampling: draws 0 to 3 until a playable index comes up, e.g. with only
                // snow unlocked the draws 3, 2 stop at 2. Indexes 0 and 1 are always true, so the
                // loop ends.
                int sceneIndex = UnityEngine.Random.Range(0, 4);
                while (!map[sceneIndex])
                    sceneIndex = UnityEngine.Random.Range(0, 4);
                Global.sceneType = (Global.SceneType)sceneIndex;
                switch (sceneIndex)
                {
                    case 0:
                        {
                            Global.sceneToLoad = "Hawaii_Final";
                        }
                        break;
                    case 1:
                        {
                            Global.sceneToLoad = "Desert";
                        }
                        break;
                    case 2:
                        {
                            Global.sceneToLoad = "Snow_bis";
                        }
                        break;
                    case 3:
                        {
                            Global.sceneToLoad = "Hawaii_night";
                        }
                        break;
                }
            }
        }

        // The async handle is kept in Global so the loader scene can track progress toward
        // sceneToLoad.
        Global.loadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("loader_scene");

        GarageController.CheckFavouriteCar();
        // Counted when the race starts, so ShowSteeringOrStartGame skips steering select from the
        // next start on.
        Global.IncreaseRacesPlayed();
        buttonBack.SetActive(false);
        paneSceneSelect.SetActive(false);
        paneModeSelect.SetActive(false);
        _CurrencyPanel.Hide();
    }

    /// <summary>
    /// Opens the buy-money popup for the given amount and currency; onCancel is stored and run only
    /// if the popup is dismissed through BuyMoneyPopupBack.
    /// </summary>
    public void ShowBuyMoneyPopup(int money, ShopManager.CurrencyType currency = ShopManager.CurrencyType.soft, Action onCancel = null)
    {
        Global.noAds = true;
        buyMoneyPopupController.gameObject.SetActive(true);
        buyMoneyPopupController.SetMoney(money, currency);
        buyMoneyPopupCancel = onCancel;
        backAction = BuyMoneyPopupBack;
    }

    private Action buyMoneyPopupCancel;

    public void BuyMoneyPopupBack()
    {
        // Removes itself so the delegate no longer refers to this popup; SetBackAction below then
        // installs the back step of the pane underneath.
        backAction -= BuyMoneyPopupBack;
        if (buyMoneyPopupCancel != null)
            buyMoneyPopupCancel();
        Global.noAds = false;
        buyMoneyPopupController.gameObject.SetActive(false);
        SetBackAction();
    }

    private Action buyConfirmAction;
    private Action buyPopupCancel;

    public void ShowBuyPopup(string name, int price, Action completeAction, Action cancelAction = null, ShopManager.CurrencyType currencyType = ShopManager.CurrencyType.soft)
    {
        popupBuy.gameObject.SetActive(true);
        popupBuy.SetTexts(name, price, currencyType);
        backAction = BuyPopupBack;
        buyPopupCancel = cancelAction;
        buyConfirmAction = completeAction;
    }

    /// <summary>
    /// Runs the stored cancel, hides the popup and restores Back for the pane beneath.
    /// </summary>
    private void BuyPopupBack()
    {
        if (buyPopupCancel != null)
            buyPopupCancel();
        popupBuy.gameObject.SetActive(false);
        SetBackAction();
    }

    /// <summary>
    /// Clears the cancel before reusing BuyPopupBack to close, so a confirmed purchase never also
    /// fires its cancel.
    /// </summary>
    private void BuyPopupConfirm()
    {
        if (buyConfirmAction != null) buyConfirmAction();
        buyPopupCancel = null;
        BuyPopupBack();
    }

    private Action twoButtonsLeftAction;
    private Action twoButtonsRightAction;

    private void TwoButtonPopupRight()
    {
        if (twoButtonsRightAction != null)
            twoButtonsRightAction();

    }

    private void TwoButtonPopupLeft()
    {

        if (twoButtonsLeftAction != null)
            twoButtonsLeftAction();
    }

    private Action oneButtonAction;

    private void OneButtonPopup()
    {
        failedPurchase = false;
        if (oneButtonAction != null)
            oneButtonAction();
    }

    /// <summary>
    /// The backAction parameter shadows the field, hence this.backAction when storing it. gps
    /// chooses which of the two button sets the popup shows.
    /// </summary>
    private void ShowTwoButtonsPopup(string popupText, string leftButton, string rightButton, Action leftAction, Action rightAction, Action backAction, bool gps = false)
    {
        popupTwoButtons.gameObject.SetActive(true);
        popupTwoButtons.text.text = popupText;
        popupTwoButtons.left.text = leftButton;
        popupTwoButtons.right.text = rightButton;
        twoButtonsLeftAction = leftAction;
        twoButtonsRightAction = rightAction;
        popupTwoButtons.normalButton.SetActive(!gps);
        popupTwoButtons.gpsButton.SetActive(gps);
        this.backAction = backAction;
    }

    /// <summary>
    /// Back does exactly what the button does.
    /// </summary>
    public void ShowOneButtonPopup(string popupText, string button, Action buttonAction)
    {
        popupOneButton.gameObject.SetActive(true);
        popupOneButton.text.text = popupText;
        popupOneButton.button.text = button;
        oneButtonAction = buttonAction;
        backAction = buttonAction;
    }

    bool gpsPopup = false;
    /// <summary>
    /// Starts a non-silent sign-in and closes the popup; when it came from the sign-in prompt, a
    /// flag is saved so the prompt is not offered again.
    /// </summary>
    void LogToLeaderBoards()
    {
        GPSManager.instance.LogIn(false);
        popupTwoButtons.gameObject.SetActive(false);
        if (gpsPopup)
        {
            gpsPopup = false;
            PlayerPrefs.SetInt("gpsLogin", 1);
        }
    }

    void CloseTwoButtonPopup()
    {
        popupTwoButtons.gameObject.SetActive(false);
        SetBackAction();
    }

    /// <summary>
    /// Declining the sign-in prompt also stores the flag, so it is not shown again.
    /// </summary>
    void CloseTwoButtonPopupGPS()
    {
        gpsPopup = false;
        PlayerPrefs.SetInt("gpsLogin", 1);
        popupTwoButtons.gameObject.SetActive(false);
        SetBackAction();
    }

    public void CloseOneButtonPopup()
    {
        popupOneButton.gameObject.SetActive(false);
        SetBackAction();
    }
    
    private bool failedPurchase = false;

    /// <summary>
    /// failedPurchase is set before BackShop, which closes the shop and rebuilds backAction; Back()
    /// only checks failedPurchase when backAction is null.
    /// </summary>
    public void ShowFailedPurchase(string message)
    {
        ShowOneButtonPopup(message, Translations.Get("button_back"), CloseOneButtonPopup);
        failedPurchase = true;
        BackShop();
    }

    /// <summary>
    /// If the current week's data is active the board is shown at once, otherwise it is fetched
    /// first. The two-way and time boards below follow the same rule.
    /// </summary>
    public void OpenOneWayLeaderboard()
    {
        if (GPSManager.instance.IsCurrentWeekActive)
        {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.OneWay);
            return;
        }
        GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.OneWay);
    }

    public void OpenTwoWayLeaderboard()

    {
        if (GPSManager.instance.IsCurrentWeekActive)
        {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.TwoWay);
            return;
        }
        GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.TwoWay);
    }

    public void OpenTimeChallangeLeaderboard()
    {
        if (GPSManager.instance.IsCurrentWeekActive)
        {
            GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Time);
            return;
        }
        GPSManager.instance.RetrieveLeaderboards(GPSManager.LeaderboardType.Time);
    }

    /// <summary>
    /// For each free bike entry whose stage has a saved value above zero and whose grant flag is
    /// still 0, unlocks a bike, saves it, shows the popup and marks the stage as granted.
    /// </summary>
    private void CheckFreeBikePopup()
    {
        if (KIllSwitch.freeBike == false) 
            return;

        int freeBikesAmount = FreeBikeData.GetFreeBikesAmount();

        for (int i = 0; i < freeBikesAmount; i++)
        {
            int stageId = FreeBikeData.GetStageId(i);
            if (PlayerPrefs.GetInt("stage" + stageId, -1) > 0)
            {
                bool show = PlayerPrefs.GetInt("FreeBike" + stageId, 0) == 0;
                if(show)
                {
                    int freeBikeId = FreeBikeData.GetFreeBikeId(i);
				// When the helper key for this stage is set, the grant walks forward to the first
				// car below 15 not yet available, e.g. id 4 with 4 and 5 owned grants 6. If every
				// id up to 14 is owned nothing is granted, but the stage is still marked.
				if (PlayerPrefs.GetInt ("version1.10helper" + stageId, -1) > 0) {
					for (; freeBikeId < 15 && CarsData.carsInfo [freeBikeId].available; freeBikeId++) {
					}
					if (freeBikeId < 15) {
						CarsData.carsInfo [freeBikeId].available = true;
						CarsData.carsInfo [freeBikeId].Save ();
						freeBikePopup.ShowFreeBikePopup (freeBikeId);
					}
				} else {
					CarsData.carsInfo [freeBikeId].available = true;
					CarsData.carsInfo [freeBikeId].Save ();
					freeBikePopup.ShowFreeBikePopup (freeBikeId);
				}
					PlayerPrefs.SetInt("FreeBike" + stageId, 1);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Counts consecutive stages with a saved value above zero, starting at 0, e.g. stages 0 and 1
    /// set and 2 unset give 2. That index becomes the current stage and picks its map controller,
    /// so the controller list must have an entry at that index.
    /// </summary>
    public void FindHighestStage()
    {
        highestStage = 0;

        while (PlayerPrefs.GetInt("stage" + highestStage, -1) > 0)
        {
            highestStage++;
        }

        StageController.s_currentStageID = highestStage;

        StageController._CurentStageController = panStageCamera.mapStageControllers[highestStage];
    }

    public void FreeRewords()
    {
        // WatchAd is passed as the callback for the video ad, so the reward is credited only
        // through that callback.
        CytarenSdk.ShowVideoAd(WatchAd);
    }

    /// <summary>
    /// Credits 300 soft and 5 hard currency and writes both balances with the "N0" format, grouped
    /// digits with no decimals, e.g. 12345 as "12,345" in an English culture.
    /// </summary>
    public void WatchAd()
    {
        ShopManager.instance.CreditBalance(300, ShopManager.CurrencyType.soft);
        ShopManager.instance.CreditBalance(5, ShopManager.CurrencyType.hard);

        CurrencyPanel.Instance._SoftText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString("N0");
        CurrencyPanel.Instance._HardText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString("N0");
    }
}
