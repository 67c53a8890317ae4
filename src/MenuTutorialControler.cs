/*
 * Runs a first-session menu tutorial whose step is saved in the PlayerPrefs key
 * "MenuTutorialProgress": 0 means not started, 1 means the first part is done, 2 means finished.
 * Awake adjusts Global flags before the menu starts. Start either launches WaitForLoadingToEnd
 * when sessionsCount is 1, or marks the tutorial finished and offers the starter gift. The
 * coroutine waits for Global.loaderDone and then advances by polling each frame on MenuController
 * panes, animation state and Global flags, switching the hand objects on and off as each condition
 * is met.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuTutorialControler : MonoBehaviour
{
	[SerializeField] StarterGiftController starterGiftPopup;    
	
	[SerializeField] GameObject handPlayMenu;
	[SerializeField] GameObject handGarage;
	[SerializeField] GameObject stageMenuContent;
	Animation contentAnimation;    
	
	[SerializeField] StageController pinStage0;	
	[SerializeField] StageMenu stageSidePanels;	
	[SerializeField] GameObject XSidePanels;	
	
	[SerializeField] GameObject blendSelectStageUI;	
	[SerializeField] GameObject handStageMode; 
	
	[SerializeField] GameObject handPlay;
	[SerializeField] GameObject privacyPolicy;
	
	
	[SerializeField] GameObject handGarageSpeed; 
	[SerializeField] GameObject buyPopup;
	
	[SerializeField] GameObject handGarageSpeedBuy; 
	
	void Awake() 
	{
		// Progress 1 while sessionsCount is still 1 means the first part was finished in this same
		// session, so garage-related flags are set in Awake, before other scripts run their Start.
		int tutProgress = PlayerPrefs.GetInt("MenuTutorialProgress",0);
		if(tutProgress == 1 && PlayerPrefs.GetInt("sessionsCount") == 1)
		{
			Global.garageFirst = true;
			Global.StageSelectFirst = false;			
		}
	}    
	
	void Start()
	{
		if(PlayerPrefs.GetInt("sessionsCount") == 1)
		{
			StartCoroutine(WaitForLoadingToEnd());
		}
		else
		{
			// Any session other than the first marks the tutorial finished, so a tutorial left at
			// step 0 or 1 is never resumed later.
			PlayerPrefs.SetInt("MenuTutorialProgress",2);
			Global.canShowRater = true;
			StartCoroutine(TryShowLangPopup());
			// A KIllSwitch.starterGift value of 2 suppresses the starter gift.
			if(KIllSwitch.starterGift != 2) starterGiftPopup.TryGetWithoutAd();
		}
	}
	
	/// <summary>
	/// Polls once per frame until Global.loaderDone is set, then reads whether a language
	/// preference is stored.
	/// </summary>
	IEnumerator TryShowLangPopup()
	{
		while (!Global.loaderDone)
			yield return null;
		if(string.Empty == PlayerPrefs.GetString("lang", string.Empty))
		{
		}
		yield return null;
	}
	
	IEnumerator WaitForLoadingToEnd()
	{
		while (!Global.loaderDone)
			yield return null;
		
		int tutProgress = PlayerPrefs.GetInt("MenuTutorialProgress",0);
		
		// With no stored language, MenuController.instance.Back() is called before the tutorial
		// continues.
		if(string.Empty == PlayerPrefs.GetString("lang", string.Empty))
			MenuController.instance.Back();
		
		if(tutProgress == 0)
		{
			Global.menuTutorialRunning = true;
			
			while(MenuController.instance.PaneCurrent != MenuController.instance.paneMainMenu)	
				yield return null;
			
			handPlayMenu.SetActive(true);
			handGarage.SetActive(true);
			
			while(MenuController.instance.PaneCurrent != MenuController.instance.paneGarage)	
				yield return null;
			
			handPlayMenu.SetActive(false);
			
			// Samples the clip at time 0 so the content starts in its first-frame pose; it is
			// played only once the content is active in the hierarchy.
			contentAnimation = stageMenuContent.GetComponent<Animation>();
			contentAnimation.enabled = true;
			contentAnimation.clip.SampleAnimation(contentAnimation.gameObject, 0f);
			
			// With -1 here, code that uses s_currentStageID + 1 as a tier gets tier 0.
			StageController.s_currentStageID = -1;
			
			while(!stageMenuContent.activeInHierarchy)	
				yield return null;
			
			blendSelectStageUI.SetActive(true);
			
			contentAnimation.Play();	
			// Waits at least one second, then until the animation stops.
			yield return  new WaitForSeconds(1f);
			while (contentAnimation.isPlaying)
				yield return null;           
			
			XSidePanels.SetActive(false);        
			
			stageSidePanels.SelectCashMode(); 
			
			handStageMode.SetActive(true);
			
			pinStage0.SelectStage(false);
			
			// Global.isStoryMode must become true for step 0 to finish.
			while(!Global.isStoryMode)	
				yield return null;
			
			handStageMode.SetActive(false);
			
			handPlay.SetActive(true);
			privacyPolicy.SetActive(true);
			
			// Step 1 is saved only after the whole step 0 sequence has run; quitting earlier
			// leaves 0, which the next session overwrites with 2.
			PlayerPrefs.SetInt("MenuTutorialProgress",1);
		}
		else if(tutProgress == 1)
		{
			if(KIllSwitch.starterGift != 2) starterGiftPopup.Show(); 	
			
			// If the popup is not active, this loop exits at once.
			while(starterGiftPopup.gameObject.activeSelf)	
				yield return null;
			
			Global.menuTutorialRunning = true;
			
			Global.garageFirst = true;
			
			// The speed hand is shown only when car 0's speed level is below the number of speed
			// upgrades, e.g. level 2 of 5.
			if(CarsData.carsInfo[0].speed < InGameTSVManager.instance.GetSpeedUpgradesCount(0))
			{
				handGarageSpeed.SetActive(true);
				
				// Waits for the buy popup to open, then for it to close, before hiding the second
				// hand.
				while(!buyPopup.activeInHierarchy)	
					yield return null;
				
				handGarageSpeed.SetActive(false);
				
				handGarageSpeedBuy.SetActive(true);
				
				while(buyPopup.activeInHierarchy)	
					yield return null;
				
				handGarageSpeedBuy.SetActive(false);
			}
			
			PlayerPrefs.SetInt("MenuTutorialProgress",2);
			Global.canShowRater = true;
			Global.menuTutorialRunning = false;
		}
	}
}
