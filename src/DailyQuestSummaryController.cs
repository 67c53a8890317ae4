/*
 * Shows the end-of-race summary for a daily quest and decides win or loss from the race's
 * requirements and the run's stats. It pays the rewards, fills in the texts and offers, and
 * records the result with DailyQuestsManager. Show is the entry point and must run before
 * DoubleSoft, which the video button calls later and which reuses the moneyCount that Show
 * computed. When a win completes the day's set of races, a coroutine swaps the daily reward panel
 * for the max reward panel. Claim, also bound to Escape, leaves for the main menu through the
 * loader scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyQuestSummaryController : MonoBehaviour
{
	public DailyRewardsController dailyRewardsController;

	public DailyMaxRewardsController dailyMaxRewardsController;

	public VideoButtonDoubleSoft videoButtonDoubleSoft;

	public GameObject IAPMiddleHard;

	public GameObject IAPMiddleSoft;

	public GameObject IAPNoAdsAndDoubleCash;

	public SuperSaleBike offerBike;

	public Color dailyQuestWinColor;

	public Color dailyQuestLooseColor;

	public TextMesh dailyQuest;

	public TextMesh reqDesc;

	public TextMesh CashEarnTextMesh;

	public TextMesh TotalCashTextMesh;

	public TextMesh TotalHardTextMesh;

	public TextMesh overallDistance;

	public TextMesh nearHits;

	public TextMesh oneWheelDriving;

	public TextMesh wrongWay;

	public GameObject x;

	public GameObject x2;

	public GameObject separator;

	public CoinController coinAnim;

	public GameObject nearHitsIcon;

	public GameObject oneWheelIcon;

	public GameObject wrongWayIcon;

	public TextMesh nearHitsTextMesh;

	public TextMesh oneWheelTextMesh;

	public TextMesh wrongWayTextMesh;

	private bool canClaim = true;

	/// <summary>
	/// Result of the last Show; it starts true and is recomputed on every call.
	/// </summary>
	private bool win = true;

	private DailyQuestMissionInfo currentDailyQuestMissionInfo;

	/// <summary>
	/// Soft currency earned by this race before any video doubling; DoubleSoft credits it a second
	/// time.
	/// </summary>
	private int moneyCount;

	/// <summary>
	/// Streak day index from DailyQuestsManager.GetDayInRow, which is passed to the max reward
	/// panel.
	/// </summary>
	private int dailyRewardInRow;

	public void Show(DailyRaceStats dailyRaceStats, bool forceLose = false)
	{
		GameInterface.instance.missionControllerGUI.gameObject.SetActive(false);
		base.gameObject.SetActive(true);
		dailyRewardInRow = DailyQuestsManager.GetDayInRow();
		currentDailyQuestMissionInfo = DailyQuestsManager.GetDailyQuestMissionInfo();
		// Starts as a win, and any failed condition clears it. The checks are independent, so
		// every one of them runs.
		win = true;
		// A race with an AI opponent is lost once statisticsMultiplayer.percentage is 1 or more.
		// Races with idAi of 0 skip this check.
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.idAi > 0 && GameInterface.instance.statisticsMultiplayer.percentage >= 1f)
		{
			win = false;
		}
		// Each requirement is a minimum: with overtake 20, 18 near hits loses and 20 or more wins.
		// A requirement of 0 passes for any stat of 0 or more.
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > dailyRaceStats.oneWheelDriving)
		{
			win = false;
		}
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.overtake > dailyRaceStats.nearHits)
		{
			win = false;
		}
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > dailyRaceStats.wrongWay)
		{
			win = false;
		}
		if (forceLose)
		{
			win = false;
		}
		dailyMaxRewardsController.gameObject.SetActive(false);
		SetTopView(win);
		SetInfo(currentDailyQuestMissionInfo.dailyQuestRaceInfo.raceId);
		// CheckOffersBottom below either shows this offer again or hides it.
		offerBike.Show(currentDailyQuestMissionInfo.carIndex);
		SetDailyRaceStats(dailyRaceStats);
		CheckOffersBottom(currentDailyQuestMissionInfo.carIndex);
		CheckOffers();
		dailyRewardsController.Show(win);
		if (win)
		{
			// Indexed by today's win count before WinDaily increments it further down. So the
			// first win of the day pays dailyRewards[0], the second pays dailyRewards[1], and so
			// on.
			DailyReward[] dailyRewards = DailyQuestsManager.GetDailyRewards();
			int dailyRacersWinInDay = DailyQuestsManager.GetDailyRacersWinInDay();
			ShopManager.instance.CreditBalance(dailyRewards[dailyRacersWinInDay].soft, ShopManager.CurrencyType.soft);
			ShopManager.instance.CreditBalance(dailyRewards[dailyRacersWinInDay].hard, ShopManager.CurrencyType.hard);
		}
		// Paid on both win and loss: overtakes times Global.dailyReward, doubled when either
		// double-money flag is 1. With Global.dailyReward at 50, 12 overtakes pay 600, or 1200
		// with the flag.
		moneyCount = GameController.instance.playerObj.overTaked * Global.dailyReward;
		if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
		{
			moneyCount *= 2;
		}
		CashEarnTextMesh.text = moneyCount.ToString();
		ShopManager.instance.CreditBalance(moneyCount, ShopManager.CurrencyType.soft);
		// Without a doubling purchase, the video button can double the payout later through
		// DoubleSoft. With one, the doubled state shows at once and the video option switches to
		// its watched view.
		if (PlayerPrefs.GetInt("doubleMoney", 0) == 0 && PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 0)
		{
			videoButtonDoubleSoft.Init(DoubleSoft);
		}
		else
		{
			coinAnim.StartAnimation();
			videoButtonDoubleSoft.canWatchVideo.SetActive(false);
			videoButtonDoubleSoft.videoWatched.SetActive(true);
		}
		// Checked before WinDaily increments the count, so Length - 1 means this win is the day's
		// last. With 3 rewards, winning while the count is 2 triggers the max reward.
		if (win && DailyQuestsManager.GetDailyRewards().Length - 1 == DailyQuestsManager.GetDailyRacersWinInDay())
		{
			// The coroutine runs only up to its first wait here. It reads dailyRewardInRow after
			// 1.4 seconds plus the hide time, by which point the next line has refreshed the
			// value.
			StartCoroutine(GoToDailyMaxRewardView());
			dailyRewardInRow = DailyQuestsManager.GetDayInRow();
			DailyMaxReward[] maxDailyRewards = DailyQuestsManager.GetMaxDailyRewards();
			// Records which max reward was granted, under a key per reward id, as the int value of
			// its enum.
			PlayerPrefs.SetInt("DailyMaxReward" + maxDailyRewards[dailyRewardInRow].id, (int)maxDailyRewards[dailyRewardInRow].GetDailyMaxRewardEnum());
			// A bike reward unlocks and saves the bike if it is not owned yet. If the bike is
			// already owned, or the reward has no bike, the soft and hard amounts are credited
			// instead.
			if (maxDailyRewards[dailyRewardInRow].bikeId > 0)
			{
				if (!CarsData.carsInfo[maxDailyRewards[dailyRewardInRow].bikeId].available)
				{
					CarInfo carInfo = CarsData.carsInfo[maxDailyRewards[dailyRewardInRow].bikeId];
					carInfo.available = true;
					carInfo.Save();
				}
				else
				{
					ShopManager.instance.CreditBalance(maxDailyRewards[dailyRewardInRow].soft, ShopManager.CurrencyType.soft);
					ShopManager.instance.CreditBalance(maxDailyRewards[dailyRewardInRow].hard, ShopManager.CurrencyType.hard);
				}
			}
			else
			{
				ShopManager.instance.CreditBalance(maxDailyRewards[dailyRewardInRow].soft, ShopManager.CurrencyType.soft);
				ShopManager.instance.CreditBalance(maxDailyRewards[dailyRewardInRow].hard, ShopManager.CurrencyType.hard);
			}
		}
		// Called after all rewards so that their indexes use the counts from before this result.
		// WinDaily then advances the day's count, and LoseDaily starts the cooldown.
		if (win)
		{
			DailyQuestsManager.WinDaily();
		}
		else
		{
			DailyQuestsManager.LoseDaily();
		}
		// Read last so the totals include every credit made in this call.
		TotalCashTextMesh.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
		TotalHardTextMesh.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString();
	}

	/// <summary>
	/// Callback given to videoButtonDoubleSoft.Init. It credits moneyCount again, so the total paid
	/// is twice the original, and shows the doubled amount.
	/// </summary>
	private void DoubleSoft()
	{
		coinAnim.StartAnimation();
		ShopManager.instance.CreditBalance(moneyCount, ShopManager.CurrencyType.soft);
		CashEarnTextMesh.text = (moneyCount * 2).ToString();
		TotalCashTextMesh.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
	}

	/// <summary>
	/// Waits 1.4 seconds, then hides the daily reward panel while moving the separator down 37
	/// units over the same hideAnimTime. After that animation it shows the max reward panel for the
	/// streak day.
	/// </summary>
	private IEnumerator GoToDailyMaxRewardView()
	{
		yield return new WaitForSeconds(1.4f);
		dailyRewardsController.Hide();
		Vector3 newSeparatorPosition = separator.transform.position;
		newSeparatorPosition.y -= 37f;
		iTween.MoveTo(separator, newSeparatorPosition, dailyRewardsController.hideAnimTime);
		yield return new WaitForSeconds(dailyRewardsController.hideAnimTime);
		dailyMaxRewardsController.Show(dailyRewardInRow);
	}

	private void SetTopView(bool win)
	{
		// The x and x2 objects are active only on a loss.
		x.SetActive(!win);
		x2.SetActive(!win);
		if (win)
		{
			dailyQuest.text = LocalizationManager.GetText("daily_quest");
			dailyQuest.color = dailyQuestWinColor;
		}
		else
		{
			dailyQuest.text = LocalizationManager.GetText("daily_quest_new2");
			dailyQuest.color = dailyQuestLooseColor;
		}
	}

	/// <summary>
	/// Shows only one requirement text, checked in the order overtake, one wheel, wrong way, and
	/// otherwise the opponent text, even when several requirement columns are set.
	/// </summary>
	private void SetInfo(int raceId)
	{
		int overtakeMission = DailyQuestRaceData.GetOvertakeMission(raceId);
		int oneWheelMission = DailyQuestRaceData.GetOneWheelMission(raceId);
		int wrongWayMission = DailyQuestRaceData.GetWrongWayMission(raceId);
		if (overtakeMission > 0)
		{
			// The string[] is passed as the params object[] of string.Format, so {0} receives the
			// overtake count and {1} the finish distance.
			string[] overtakeArgs = new string[2]
			{
				overtakeMission.ToString(),
				DailyQuestRaceData.GetFinishDistance(raceId).ToString()
			};
			try
			{
				reqDesc.text = string.Format(LocalizationManager.GetText("near_miss_quest_daily"), overtakeArgs);
			}
			catch
			{
				// A template that asks for more arguments than given makes string.Format throw
				// FormatException. The catch keeps the summary working by showing a fixed fallback
				// text.
				reqDesc.text = "#FOARGH";
			}
		}
		else if (oneWheelMission > 0)
		{
			string[] oneWheelArgs = new string[1] { oneWheelMission.ToString() };
			try
			{
				reqDesc.text = string.Format(LocalizationManager.GetText("one_wheel_quest_daily"), oneWheelArgs);
			}
			catch
			{
				reqDesc.text = "#FOARGH";
			}
		}
		else if (wrongWayMission > 0)
		{
			string[] wrongWayArgs = new string[1] { wrongWayMission.ToString() };
			try
			{
				reqDesc.text = string.Format(LocalizationManager.GetText("wrong_way_quest_daily"), wrongWayArgs);
			}
			catch
			{
				reqDesc.text = "#FOARGH";
			}
		}
		else
		{
			try
			{
				reqDesc.text = LocalizationManager.GetText("opponent_quest_daily");
			}
			catch
			{
				reqDesc.text = "#FOARGH";
			}
		}
	}

	private void SetDailyRaceStats(DailyRaceStats dailyRaceStats)
	{
		// Each required mission's row gets its icon shown and its label and value tinted in the
		// same highlight color. Line breaks in the labels are replaced by spaces so each label
		// stays on one line.
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0)
		{
			nearHitsIcon.SetActive(true);
			nearHitsTextMesh.text = LocalizationManager.GetText("gameplay_missions_overtake_new").Replace(Environment.NewLine, " ");
			nearHitsTextMesh.color = new Color(1f, 0.98f, 0f);
			nearHits.color = new Color(1f, 0.98f, 0f);
		}
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0)
		{
			oneWheelIcon.SetActive(true);
			oneWheelTextMesh.text = LocalizationManager.GetText("gameplay_missions_oneWheel_new").Replace(Environment.NewLine, " ");
			oneWheelTextMesh.color = new Color(1f, 0.98f, 0f);
			oneWheelDriving.color = new Color(1f, 0.98f, 0f);
		}
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0)
		{
			wrongWayIcon.SetActive(true);
			wrongWayTextMesh.text = LocalizationManager.GetText("gameplay_missions_wrongWay_new").Replace(Environment.NewLine, " ");
			wrongWayTextMesh.color = new Color(1f, 0.98f, 0f);
			wrongWay.color = new Color(1f, 0.98f, 0f);
		}
		overallDistance.text = dailyRaceStats.overallDistance + "m";
		nearHits.text = string.Concat(dailyRaceStats.nearHits);
		// One-wheel distance is a float, formatted as fixed-point with the current culture's
		// decimal separator and default number of decimals.
		oneWheelDriving.text = dailyRaceStats.oneWheelDriving.ToString("F", CultureInfo.CurrentCulture) + "m";
		wrongWay.text = string.Concat(dailyRaceStats.wrongWay);
	}

	private void Update()
	{
		// Escape, which Unity also reports for the Android back button, claims the same way the
		// button does.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Claim();
		}
	}

	public void Claim()
	{
		GoToMenu();
	}

	private void GoToMenu()
	{
		GPSManager.instance.ResetCache();
		Global.sceneToLoad = "MainMenu";
		// Stores the target scene name and the async load operation in Global instead of loading
		// MainMenu directly.
		Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
	}

	public void CheckOffersBottom(int bikeId)
	{
		// The short-circuit || means a bikeId of 15 or above hides the bike offer without indexing
		// CarsData.carsInfo. Below 15, the offer shows only for a bike that is not yet available.
		if (bikeId >= 15 || CarsData.carsInfo[bikeId].available)
		{
			offerBike.gameObject.SetActive(false);
			IAPMiddleHard.SetActive(true);
		}
		else
		{
			offerBike.gameObject.SetActive(true);
			offerBike.Show(bikeId);
			IAPMiddleHard.SetActive(false);
		}
	}

	public void CheckOffers()
	{
		// Any of the three purchase flags replaces the combined no-ads and double-cash offer with
		// the middle soft pack.
		if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("noAds", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
		{
			IAPMiddleSoft.SetActive(true);
			IAPNoAdsAndDoubleCash.SetActive(false);
		}
		else
		{
			IAPMiddleSoft.SetActive(false);
			IAPNoAdsAndDoubleCash.SetActive(true);
		}
	}

	public void OpenShop()
	{
		GameInterface.instance.OpenShop();
	}

	private void LockClaimButton()
	{
	}

	private void UnlockClaimButton()
	{
	}
}
