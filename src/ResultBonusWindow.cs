/*
 * End-of-race reward window. On enable it shows overtakes and the soft balance, computes the
 * reward and credits it at once, setting the phase to afterCounting. Update then reveals the
 * button once and moves to none, where Escape opens the garage. StartCounting drives an animated
 * count-up instead, crediting the reward when the count reaches the total.
 */
using UnityEngine;

public class ResultBonusWindow : MonoBehaviour {
	public TextMesh moneyText;
	public TextMesh overtakes;
	public TextMesh totalMoney;
    public GameObject button;
	private float speed = 0;
	private float totalMoneyCurr = 0;
	private int totalMoneyCount = 0;


	private enum ScorePhase {
		counting,
		afterCounting,
		none
	}
	private ScorePhase scorePhase = ScorePhase.none;

	public void Show() {
		gameObject.SetActive(true);
	}

	void OnEnable() {
		overtakes.text = GameController.instance.playerObj.overTaked.ToString();
		// The balance is truncated to an int for display.
		int money = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
		moneyText.text = money.ToString();
		totalMoneyCount = GameController.instance.playerObj.overTaked * Global.dailyReward;

        // E.g. 10 overtakes at a reward of 5 give 50; either double-money flag makes it 100, and
        // the night city scene makes it 200.
        if(PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1) {
            totalMoneyCount *= 2;
        }
        if(Global.sceneType == Global.SceneType.night_city) {
            totalMoneyCount *= 2;
        }

        setNewMoney();
	}

	void setNewMoney () {
		ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
		moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
		scorePhase = ScorePhase.afterCounting;
		totalMoney.text = totalMoneyCount.ToString();
	}

	void StartCounting() {
		scorePhase = ScorePhase.counting;
		// Sets the rate so the count finishes in the coin sound's length, e.g. 200 over 2 s counts
		// 100 per second; a zero length with a positive total gives infinite speed, so counting
		// finishes on the next frame.
		speed = totalMoneyCount / SoundManager.instance.GetCoinSoundLength();
	}

	void Update () {
		// Escape works only after the button has been revealed and while no loading window is
		// shown.
		if(scorePhase == ScorePhase.none && Input.GetKeyDown(KeyCode.Escape) && !GameInterface.instance.loadingWindow.activeSelf) {
			GameInterface.instance.OpenGarage();
		}
		else if (scorePhase == ScorePhase.counting) {
			totalMoneyCurr += Time.deltaTime * speed;
			// The reward is credited once, when the count reaches the total, rather than on each
			// frame.
			if (totalMoneyCurr >= totalMoneyCount) {
				totalMoneyCurr = totalMoneyCount;
				ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
				moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
				scorePhase = ScorePhase.afterCounting;
			}
			// The running total is truncated to whole coins while counting.
			totalMoney.text = ((int)totalMoneyCurr).ToString();
		}
		else if (scorePhase == ScorePhase.afterCounting) {
            // afterCounting lasts a single frame: it reveals the button and hands off to none.
            button.SetActive(true);
            scorePhase = ScorePhase.none;
        }
    }
}
