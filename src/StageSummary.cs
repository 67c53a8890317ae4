/*
 * Shows the end-of-race result, including stars, the base reward and mission bonuses, and credits
 * the money as soon as it is enabled. A small phase machine in Update then reveals the buttons and
 * afterwards allows Escape to return to the garage. DoubleMoney credits the reward a second time
 * when the player takes the doubling offer.
 */
using UnityEngine;
public class StageSummary : MonoBehaviour
{
	/// <summary>
	/// The phase moves from counting to afterCounting to none. In afterCounting the buttons are
	/// shown once, and in none Escape is accepted.
	/// </summary>
	enum ScorePhase { counting, afterCounting, none }
	public TextMesh moneyText;
	public TextMesh totalMoney;
	public TextMesh message;
	public GameObject[] buttons;
	float speed;
	float totalMoneyCurr;
	int totalMoneyCount;

	[SerializeField]
	StarsController _Stars;
    [SerializeField]
	TextMesh doubleVideoText;

	ScorePhase scorePhase = ScorePhase.none;
	public void Show()
	{
		CytarenSdk.Instance.ShowInterstitial();
		gameObject.SetActive(true);
	}

    [Header("Multiplayer")]
    [SerializeField] GameObject multiplayer;
    [SerializeField] GameObject singleplayer;

	/// <summary>
	/// A result above the stored star count pays the full reward for that star level; an equal or
	/// lower result pays the repeat reward. SetStars keeps the maximum, so the stored count never
	/// drops.
	/// </summary>
	void OnEnable()
	{
		bool won = GameController.instance.StageWon;

		message.text = won == false ? "FAILED" : "SUCCESS!";
		int stars = InGameTSVManager.instance.GetStars(StageController.s_currentStageID, GameController.instance.gameTime);
		int lastStars = _Stars.GetStars(StageController.s_currentStageID);
		if (stars > lastStars)
		{
			totalMoneyCount = InGameTSVManager.instance.GetReward(StageController.s_currentStageID, stars);
		}
		else
		{
			totalMoneyCount = InGameTSVManager.instance.GetRewardForRepeating(StageController.s_currentStageID, stars);
		}
		_Stars.SetStars(StageController.s_currentStageID, stars);
		_Stars.ShowStars(StageController.s_currentStageID, stars);

		int money = (int)ShopManager.instance.GetMoney();
		moneyText.text = money.ToString();

        // The quad tag places an inline icon from the material at index 1 after the amount.
        doubleVideoText.text = Translations.Get("button_getDoubleCash_new") + " " + (totalMoneyCount * 2).ToString("N0") + "<quad material=1 size=65/>";
		GrantRewards();

        // The multiplayer block is used only when an online session exists and reports itself
        // ready; otherwise the single-player block is shown.
        if (Multiplayer.online == null || !Multiplayer.online.isMultiplayerReady())
        {
            singleplayer.SetActive(true);
        }
        else
        {
            multiplayer.SetActive(true);
        }
	}

	/// <summary>
	/// Each mission adds its reward only if the race value met its condition, so the total is the
	/// base reward plus zero to three bonuses.
	/// </summary>
	void GrantRewards()
	{
		totalMoneyCount += StageController.Current.Overtake.CheckAndGetReward(GameController.instance.playerObj.overTaked) +
			StageController.Current.OneWheel.CheckAndGetReward(OneWheelDrivingButton.s_DistanceTravelled) +
			StageController.Current.WrongWay.CheckAndGetReward(GameController.instance.wrongWayDistance);

		SetNewMoney();
	}

	/// <summary>
	/// Money is credited right away, and the phase jumps to afterCounting, so the next frame shows
	/// the buttons without any count-up.
	/// </summary>
	public void SetNewMoney()
	{
		ShopManager.instance.CreditBalance(totalMoneyCount);
		moneyText.text = ShopManager.instance.GetMoney().ToString();

		scorePhase = ScorePhase.afterCounting;

		totalMoney.text = totalMoneyCount.ToString();
	}

	/// <summary>
	/// The current total is credited again before it is doubled. A 500 reward credited by
	/// SetNewMoney gains another 500 here, and the display shows 1000.
	/// </summary>
	public void DoubleMoney()
	{
		ShopManager.instance.CreditBalance(totalMoneyCount);
		scorePhase = ScorePhase.afterCounting;
		moneyText.text = ShopManager.instance.GetMoney().ToString();
		totalMoneyCount *= 2;

		totalMoney.text = totalMoneyCount.ToString();
        doubleVideoText.text = Translations.Get("button_getDoubleCash_new") + " " + (totalMoneyCount * 2).ToString("N0") + "<quad material=1 size=65/>";

    }

	/// <summary>
	/// The count-up rate is set so the tally finishes in about the length of the coin sound. For
	/// example, 600 coins over 2 seconds counts at 300 per second.
	/// </summary>
	void StartCounting()
	{
		scorePhase = ScorePhase.counting;
		speed = totalMoneyCount / SoundManager.instance.GetCoinSoundLength();
	}

	// Update is called once per frame
	void Update()
	{
		if (scorePhase == ScorePhase.none && Input.GetKeyDown(KeyCode.Escape) && !GameInterface.instance.loadingWindow.activeSelf)
		{
			GetComponentInChildren<ResultWindow>().Garage();
		}
		if (scorePhase == ScorePhase.counting)
		{
			// When the tally reaches or passes the target it is clamped to the exact amount, and
			// the money is credited once.
			totalMoneyCurr += Time.deltaTime * speed;
			if (totalMoneyCurr >= totalMoneyCount)
			{
				totalMoneyCurr = totalMoneyCount;
				ShopManager.instance.CreditBalance(totalMoneyCount);
				moneyText.text = ShopManager.instance.GetMoney().ToString();

				scorePhase = ScorePhase.afterCounting;
			}
			totalMoney.text = ((int)totalMoneyCurr).ToString();
		}
		else if (scorePhase == ScorePhase.afterCounting)
		{
			foreach (GameObject button in buttons)
			{
				button.SetActive(true);
			}
			scorePhase = ScorePhase.none;
		}
	}
}
