/*
 * Controls the daily-quest button in two modes chosen by `KIllSwitch.dailyUpdate`. The legacy mode
 * locks play until a stored "lockTime". The newer mode shows the streak reward icon and race
 * progress, and asks `DailyQuestsManager` whether to wait. Either wait runs `Countdown`, which
 * re-runs `OnEnable` when time is up. `PlayDailyQuest` starts the race and sets the next lock.
 */
using UnityEngine;
using System.Collections;

public class DailyQuest : MonoBehaviour {

	public TextMesh[] DailyCountdowns;
	public TextMesh DailyCountdown;
	public GameObject play;
	public GameObject countDownBig;
	public TextMesh progressBarText;
	
	public GameObject softHP;
	public GameObject hardHP;
	public GameObject softAndHardHP;
	public GameObject bikeHP;

	public ProgressBarController progressBarController;

	public GameObject watchVideoButton;

	public SpriteRenderer bike;

    [SerializeField]
    private GameObject _Panel;

	[SerializeField]
	private GameObject _newPanel;
	private System.DateTime _LockTime;
	private string _LockTimeText;
	private System.DateTime _Today;
	private bool _IsDailyAvailable;

	private static int raceId;

	private string[] carStrings = {
		"Car1",
		"Car2",
		"Car3",
		"Car4",
		"Car5",
		"Car6",
		"Car7",
		"Car8",
		"Car9",
		"Car10",
		"Car11",
		"Car12",
		"Car13",
		"Car14",
		"Car15",
		"Police"
	}; 

	private static int carId;


	
	void OnEnable() 
	{
		// Cleared first so play stays blocked until a branch below proves the quest is open.
		_IsDailyAvailable = false;
		if (KIllSwitch.dailyUpdate)
		{
			CheckDailyQuest_Update_1_9();
		}
		else
		{
			CheckDailyQuest();
		}
	}

	private void CheckDailyQuest()
	{
		_Panel.SetActive(Global.RacesPlayed > 0);
		
		GetComponent<BoxCollider>().enabled = true;
		
		_LockTimeText = PlayerPrefs.GetString("lockTime");
		
		if (string.IsNullOrEmpty(_LockTimeText))
		{
			EnableDailyQuest();
		}
		else
		{
			// `DateTime.Parse` throws if the stored text cannot be parsed.
			_LockTime = System.DateTime.Parse(_LockTimeText);
			
			StartCoroutine(Countdown());							
		}
	}

	private void CheckDailyQuest_Update_1_9()
	{
		_newPanel.SetActive(Global.RacesPlayed > 0);


		//HP

		DailyMaxReward dailyMaxReward = DailyQuestsManager.GetDailyMaxReward();
		
		
		softHP.SetActive(false);
		hardHP.SetActive(false);
		softAndHardHP.SetActive(false);
		bikeHP.SetActive(false);
		
		// Exactly one of the four reward icons stays visible after the resets above.
		switch (dailyMaxReward.GetDailyMaxRewardEnum()) {
		case DailyMaxRewardEnum.Soft:
			softHP.SetActive(true);
			break;
		case DailyMaxRewardEnum.Hard:
			hardHP.SetActive(true);
			break;
		case DailyMaxRewardEnum.SoftAndHard:
			softAndHardHP.SetActive(true);

			break;
		case DailyMaxRewardEnum.Bike:
			bikeHP.SetActive(true);
			bike.sprite = CarsData.instance.cars[dailyMaxReward.bikeId].carSprite;
			break;
		}
		progressBarController.gameObject.SetActive(true);

		// Multiplying by 1.0f forces float division, so 2 wins of 3 races gives about 0.67 instead
		// of 0.
		float perc = 1.0f*DailyQuestsManager.GetDailyRacersWinInDay()/DailyQuestsManager.GetDailyRacersInDay();
		progressBarController.SetProgress(perc);
		progressBarText.text = DailyQuestsManager.GetDailyRacersWinInDay().ToString() + "/" + DailyQuestsManager.GetDailyRacersInDay().ToString();
		if (DailyQuestsManager.WaitForDaily())
		{
			_LockTime = DailyQuestsManager.GetDateTimeToWait();
			
			play.SetActive(false);
			
			StartCoroutine(Countdown());
			
			// Both branches hide the video button and show the big countdown; without the ad
			// option the progress bar is hidden too.
			if (DailyQuestsManager.WaitForDailyWithAd())
			{
				watchVideoButton.SetActive(false);
				countDownBig.SetActive(true);
			}
			else
			{
				progressBarController.gameObject.SetActive(false);
				watchVideoButton.SetActive(false);
				countDownBig.SetActive(true);

			}
		}
		else
		{
			_IsDailyAvailable = true;
			
			countDownBig.SetActive(false);
			watchVideoButton.SetActive(false);
			
			play.SetActive(true);
			
			GetComponent<BoxCollider>().enabled = true;
		}
	}

	private IEnumerator Countdown()
	{
        while (true)
		{
			// The remaining time is taken before the frame wait, so the label can lag by up to one
			// frame plus the 0.3-second pause.
			var timeLeft = _LockTime - System.DateTime.Now;
			
			if (timeLeft <= System.TimeSpan.Zero) break;
			
			yield return new WaitForEndOfFrame();

			DailyCountdown.text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds); 
			for (int i = 0; i < DailyCountdowns.Length; i++) {
				if (DailyCountdowns[i].gameObject.activeSelf){
					DailyCountdowns[i].text = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
				}
			}
			yield return new WaitForSeconds(0.3f);
		}

		// Clearing the stored lock and re-running `OnEnable` rebuilds the button in its unlocked
		// state.
		PlayerPrefs.SetString("lockTime", string.Empty);
		PlayerPrefs.Save();
		OnEnable();
	} 
	
	private void EnableDailyQuest()
	{
		_IsDailyAvailable = true;
		
		DailyCountdown.text = Translations.Get("button_daily_quest_play");
	}
	
	private void PlayDailyQuest()
	{
		// This guard stops a second start while the quest is locked or still counting down.
		if (!_IsDailyAvailable)
			return;
		if (KIllSwitch.dailyUpdate)
		{
			DailyQuestsManager.GetNewDailyQuestMissionInfo();
		}
	
		// A race with a positive AI id uses the multiplayer loader before the game starts.
		if (KIllSwitch.dailyUpdate && DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.idAi > 0)
		{
			Multiplayer.Instance.LoadMultiplayerForDaily(DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.idAi);
		}

		// The lock is written before the game starts, so returning to the menu shows the
		// countdown.
		SetLock();

		Global.playModeType = Global.PlayModeType.daily_race;

		Global.isStoryMode = false;
		MenuController.instance.StartGame();		
	}
	
	private void SetLock()
	{
		_Today = System.DateTime.Today;
		_IsDailyAvailable = false;
		
		var todayStart = new System.DateTime(_Today.Year, _Today.Month, _Today.Day, 0, 0, 0);
		
		// The lock lasts until the next midnight, whenever the quest is played.
		_LockTime = todayStart.Add(new System.TimeSpan(24, 0, 0));
		
		// The reminder fires 8 hours after the lock ends, at 08:00 the next day.
		Notifications.instance.CreateNotification(_LockTime.AddHours(8), Translations.Get("notification_daily"), 2);
		
		PlayerPrefs.SetString("lockTime", _LockTime.ToString());
		PlayerPrefs.Save();
	}
	
	public void WatchVideo()
	{
		
	}
	
	public void VideoWatched(bool watched)
	{
		if (watched)
		{
			DailyQuestsManager.SkipTimeByRewardedVideo();
			// After the wait is skipped, `OnEnable` rebuilds the button with the new state.
			OnEnable();
		}
	}

}
