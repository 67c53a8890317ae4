/*
 * Decides whether the daily bonus should appear, rebuilds the streak state from PlayerPrefs, and
 * pays out the claimed reward. `ShowDaily` checks the stored dates and, if a bonus is due, starts
 * `CheckTime`. `CheckTime` restores `day` and `comboCount`, waits for the reward data, and fills
 * the buttons. A tile's touch calls `ClaimReward`, which credits the reward and stores the new
 * count and date. `GetReward` also sets `bonusType`, which its callers read right after each call.
 */
using UnityEngine;
using System.Collections;

public class DailyBonusController : MonoBehaviour 
{
	public enum RewardType
	{
		Soft, Hard, Car
	}
	private RewardType bonusType;

	public MenuController menuController;
	public DailyBonusButton[] buttons;
	[SerializeField]
	private Sprite[] rewardSprites;
	
	private float multiplier;
	private int day;
	private int comboCount;

	public DailyBonusButton carButton;

	public void StartCheckingTime()
	{
		StartCoroutine(CheckTime());
	}
	
	public int maxDays
	{
		get
		{
			return buttons.Length;
		}
	}
	
	public bool ShowDaily () {
		// 1. check last bonus day
		bool showBonus = false;
		string dailyLastDate = PlayerPrefs.GetString("dailyLastDate", string.Empty);
		if (dailyLastDate == string.Empty)
		{
			showBonus = true;
		}else{
			// 2. check last activity day because of changed the time 
			string lastActivityDate = PlayerPrefs.GetString("lastActivity", string.Empty);
			System.DateTime lastDailyDate;
			// A failed parse leaves `DateTime.MinValue`, which is before today, so the bonus is
			// shown.
			System.DateTime.TryParse(dailyLastDate, out lastDailyDate);


			if (lastActivityDate == string.Empty)
			{
				// The stored date includes the claim time; a claim at 10:00 today is later than
				// today's midnight, so the bonus is hidden until tomorrow.
				if (lastDailyDate <= System.DateTime.Today){
					showBonus = true;
				}
			}
			else
			{
				System.DateTime lastActivityTime;
				System.DateTime.TryParse(lastActivityDate, out lastActivityTime);

				if (lastActivityTime <= System.DateTime.Now && lastDailyDate <= System.DateTime.Today){
					showBonus = true;
				}
			}
		}

		if (showBonus) {
			gameObject.SetActive(true);
			StartCheckingTime();
		}

		return showBonus;
	}
	
	private IEnumerator CheckTime()
	{
		day = 0;
		System.DateTime todayDate = System.DateTime.Today;

		string dailyLastDate = PlayerPrefs.GetString("dailyLastDate", string.Empty);

		if (dailyLastDate != string.Empty)
		{			
			System.DateTime lastDailyDate;
			System.DateTime.TryParse(dailyLastDate, out lastDailyDate);
			
			// Today is midnight while the stored date has a time. A claim yesterday at 15:00 gives
			// 9 hours and continues the streak. A claim two days ago at 15:00 gives 33 hours,
			// which resets both counters. With no stored date, `day` stays 0 and nothing is reset.
			System.TimeSpan elapsedTime = todayDate.Subtract(lastDailyDate);
			
			if (todayDate > lastDailyDate && elapsedTime <= new System.TimeSpan(1, 0, 0, 0))
			{
				day = PlayerPrefs.GetInt("dailyRewardCount", 0);
			}
			else
			{
				PlayerPrefs.SetInt("dailyRewardCount",0);
				PlayerPrefs.SetInt("dailyComboCount",0);
			}
		}
		
		comboCount = PlayerPrefs.GetInt("dailyComboCount", 0);
		
		
		// The multiplier and the tile contents both need the reward table, so the coroutine polls
		// once per frame until it is loaded.
		while (!InGameTSVManager.instance.IsDailyRewardDataReady)
		{
			yield return null;
		}
		
		// Each completed cycle raises payouts: with combo 2 and a week multiplier of 0.1, rewards
		// are scaled by 1.2.
		multiplier = 1f + (comboCount * InGameTSVManager.instance.WeekMultiplier(0));

		UpdateButtons();
	}

	private int GetReward(int dayIndex)
	{
		// Table rows are 1-based, so day index 0 reads row 1. Soft is tried first, then hard, then
		// a car id; the multiplier is not applied to the car id.
		int reward = Mathf.RoundToInt((multiplier * InGameTSVManager.instance.DailyRewardSoft (dayIndex + 1)));
		bonusType = RewardType.Soft;

		if (reward <= 0) {
			reward = Mathf.RoundToInt((multiplier * InGameTSVManager.instance.DailyRewardHard (dayIndex + 1)));
			bonusType = RewardType.Hard;
		}

		if (reward <= 0) {
			reward = InGameTSVManager.instance.DailyRewardCarID (dayIndex + 1);
			bonusType = RewardType.Car;
		}
		return reward;
	}
	
	public void ClaimReward()
	{
		// This call only sets `bonusType` for the branch below; the amount is fetched again when
		// crediting.
		GetReward(day % maxDays);

		// next cycle
		if (bonusType == RewardType.Soft) {			
			// The last tile of the cycle also bumps the stored combo, which affects the next
			// cycle's multiplier and day labels.
			if ((day % maxDays) == (maxDays - 1)) {
				PlayerPrefs.SetInt ("dailyComboCount", (comboCount + 1));
				ShopManager.instance.CreditBalance (GetReward (day % maxDays), ShopManager.CurrencyType.soft);
			} else {
				ShopManager.instance.CreditBalance (GetReward (day % maxDays), ShopManager.CurrencyType.soft);
			}
		} else if (bonusType == RewardType.Hard) {			
			if ((day % maxDays) == (maxDays - 1)) {
				PlayerPrefs.SetInt ("dailyComboCount", (comboCount + 1));
				ShopManager.instance.CreditBalance (GetReward (day % maxDays), ShopManager.CurrencyType.hard);
			} else {
				ShopManager.instance.CreditBalance (GetReward (day % maxDays), ShopManager.CurrencyType.hard);
			}
		} else if (bonusType == RewardType.Car) {
			if ((day % maxDays) == (maxDays - 1)) {
				PlayerPrefs.SetInt ("dailyComboCount", (comboCount + 1));
			}
			CarInfo bike = CarsData.carsInfo [GetReward (day % maxDays)];
			bike.available = true;
			bike.Save ();
		}
			
		// The count grows past `maxDays`; readers take it modulo `maxDays` to find the tile.
		PlayerPrefs.SetInt ("dailyRewardCount", (day + 1));
		PlayerPrefs.SetString ("dailyLastDate", System.DateTime.Now.ToString ());
			
		menuController.OpenMainMenu ();
	}
	
	private void UpdateButtons()
	{
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].rewardText.text = GetReward(i).ToString();

			if (bonusType != RewardType.Car) {
				// `rewardSprites` is indexed by the enum value, so element 0 is soft and element 1
				// is hard.
				buttons [i].rewardSprite.sprite = rewardSprites [(int)bonusType];
			} else {
				int id = GetReward (i);
				buttons [i].rewardSprite.gameObject.transform.localScale = new Vector3 (42f, 42f, 1f);
				buttons [i].rewardText.text = CarsData.instance.cars [id].displayName;
				buttons [i].rewardSprite.sprite = CarsData.instance.cars [id].carSprite;
			}
			// Labels count across cycles: with combo 1 and 7 tiles, tile index 2 reads day 10.
			buttons[i].dayText.text = string.Format (Translations.Get("dailyRewards_day"),i + comboCount * maxDays + 1);
			
			// Earlier tiles are faded as used, the current tile is made claimable, and later tiles
			// are left plain.
			buttons[i].SetUsed(i < day%maxDays);
			buttons[i].SetActive(i == day%maxDays);
		}
	}
}
