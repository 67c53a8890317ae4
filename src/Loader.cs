/*
 * Runs the startup sequence and survives the scene change it triggers. Awake applies the saved
 * graphics quality and language. Start waits for ad data, then sets up the ad manager and starts
 * Load. Load fetches or reads the kill-switch config, opens MainMenu and may wait on the privacy
 * panel. WaitForInterstitialCache then either shows an entry interstitial, leaving the finish to
 * EntryClosed, or finishes at once; both paths call MarkLoaderFinished and destroy the loader.
 */
using UnityEngine;
using System.Collections;
using MIVEFEN.Ads;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Loader : MonoBehaviour
{
    bool loaderFinished = false;
    /// <summary>
    /// True while the entry interstitial is on screen; WaitForInterstitialCache polls it each frame
    /// and only EntryClosed clears it.
    /// </summary>
    bool entryShowing = false;

    public float adLoadTimeout = 20.0f;

    public GameObject loadPanel;
    public GameObject loaderObject;
    public GameObject PrivacyPolicyPanel;
    private float speed = 200.0f;

	void Awake()
	{

		Multiplayer.multiplayerAsynchronous = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Needed because Load keeps running after it loads MainMenu; without it the object, and
		// its coroutines, would be destroyed by the scene change.
		DontDestroyOnLoad (gameObject);

		// Maps the stored setting 0/1/2 to quality levels 0/2/4; a missing key reads as 0, and any
		// other value leaves the current level untouched.
		switch (PlayerPrefs.GetInt ("graphics")) {
		case 0:
			QualitySettings.SetQualityLevel (0, false);
			break;

		case 1:
			QualitySettings.SetQualityLevel (2, false);
			break;

		case 2:
			QualitySettings.SetQualityLevel (4, false);
			break;
		}
        LanguageController.Init();
        // An empty default means no language was saved, so the default language id is used
        // instead.
        string savedLang = PlayerPrefs.GetString("lang",string.Empty);
        if (savedLang != string.Empty)
        {
            LocalizationManager.SwitchTo(LanguageController.LangVal(savedLang));
        }
        else
        {
            LocalizationManager.SwitchTo(LocalizationManager.DefaultLangId);
        }
        
	}
    
	IEnumerator Start()
    {
        Global.SetLastActivity();
    
        // Ad setup depends on the downloaded data, so this polls once per frame until it arrives.
        while (AdsDataDownloader.dataLoaded == false)
        {
            yield return null;
        }

        // Create must run before Instance is used by the following calls.
        AdManager.Create();
        AdManager.Instance.Init();
        AdManager.Instance.MarkSceneLoaded();

        loaderFinished = true;
        StartCoroutine("Load");
        yield break;
    }

    IEnumerator Load()
    {

        // On the first session the config download is awaited; otherwise the stored config is read
        // synchronously.
        if (Global.KIllSwitchFirstSesion)
        {
            yield return StartCoroutine(KIllSwitch.DownloadConfig());
        }
        else
        {
            KIllSwitch.LoadConfig();
        }
        DailyQuestsManager.Init();
        SceneManager.LoadScene("MainMenu");
        // The new scene's MenuController is not available the moment LoadScene returns, so this
        // waits until it registers itself.
        while (MenuController.instance == null)
        {
            yield return null;
        }
        MenuController.instance.FindHighestStage();
        
        // Runs only when the policy has not been accepted and the session count is not 1; it hides
        // the load panel and waits until PPPlay, or anything else, deactivates the privacy panel.
        if(PlayerPrefs.GetInt("PrivacyPolicy" , 0) == 0 && PlayerPrefs.GetInt("sessionsCount") != 1)
        {
            loadPanel.SetActive(false);
            while (PrivacyPolicyPanel.activeSelf)
            {
                yield return null;
            }
        }
        
        yield return StartCoroutine("WaitForInterstitialCache");
        yield break;
    }

    IEnumerator WaitForInterstitialCache()
    {
        Global.loaderDone = true;

        yield return null;
        // Waits frame by frame for an ad while every condition holds; any false one ends the wait.
        // For example, session 1 with entryFirst false exits at once.
        while (!AdManager.Instance.IsReady()
              && ((SessionInfo.Session == 1 && AdsDataDownloader.entryFirst) || SessionInfo.Session > 1)//first sesion + entry first or more sesions
              && Connectivity.IsInternetConnected()
              && Global.CanShowAds
              )
        {
            yield return null;
        }
        // Same session rule as the wait, plus CanShowEntry and IsReady.
        if((SessionInfo.Session == 1 && AdsDataDownloader.entryFirst && AdManager.Instance.CanShowEntry() && AdManager.Instance.IsReady() || SessionInfo.Session > 1 && AdManager.Instance.CanShowEntry() && AdManager.Instance.IsReady()))
        {
            if(Connectivity.IsInternetConnected())
            {
                // Subscribes before TryShowEntry so the close event cannot be missed, and
                // unsubscribes again if the show fails.
                AdManager.InterstitialClosedEvent += EntryClosed;
                    if(AdManager.Instance.TryShowEntry())
                    {
                        entryShowing = true;
                        while(entryShowing)
                        {
                            yield return null;
                        }
                        // Skips the finish below, because EntryClosed performs it when the ad
                        // closes.
                        yield break;
                    }
                else
                {
                    AdManager.InterstitialClosedEvent -= EntryClosed;
                }
            }
            
        }
        
        
        AdManager.Instance.MarkLoaderFinished();

        Destroy(gameObject);
        yield break;
    }
    
    /// <summary>
    /// Runs once per shown entry ad: it unsubscribes itself, releases the wait loop, then finishes
    /// and destroys the loader, which also stops its coroutines.
    /// </summary>
    void EntryClosed()
    {
        AdManager.InterstitialClosedEvent -= EntryClosed;
        entryShowing = false;
        AdManager.Instance.MarkLoaderFinished();
        Destroy(gameObject);
    }
    
    /// <summary>
    /// Stores acceptance so the check in Load passes on later launches, and hides the panel, ending
    /// the current wait.
    /// </summary>
    public void PPPlay()
    {
        PlayerPrefs.SetInt("PrivacyPolicy" , 1);
        PrivacyPolicyPanel.SetActive(false);
    }
}
