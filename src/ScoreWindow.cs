/*
 * Shows the end-of-run results: saves a new best score for the mode, prints the run's stats and
 * derives a coin reward from each. Update then counts the four rewards up one after another, then
 * the total, credits the total to the soft balance once and shows the buttons. scorePhase carries
 * the animation from phase to phase.
 */
using UnityEngine;

public class ScoreWindow : MonoBehaviour
{
    /// <summary>
    /// Phases run in declaration order; none means idle, before Start and after the credit.
    /// </summary>
    enum ScorePhase
    {
        overallDistance,
        overtakes,
        over100,
        wrongWay,
        totalMoney,
        none
    }

    private const float waitTime = 0.5f;

    public TextMesh moneyText;
    public TextMesh scoreText;
    public TextMesh overallDistance;
    public TextMesh overallDistanceMoney;
    public TextMesh overtakes;
    public TextMesh overtakesMoney;
    public TextMesh over100;
    public TextMesh over100Money;
    public TextMesh wrongWay;
    public TextMesh wrongWayMoney;
    public TextMesh totalMoney;

    public GameObject[] buttons;

    private float overallDistanceCurr;
    private float overtakesCurr;
    private float over100Curr;
    private float wrongWayCurr;
    private float totalMoneyCurr;

    private int overallDistanceMoneyCount;
    private int overtakesMoneyCount;
    private int over100MoneyCount;
    private int wrongWayMoneyCount;
    private int totalMoneyCount;

    private ScorePhase scorePhase = ScorePhase.none;

    /// <summary>
    /// Count-up rate in coins per second; the total phase replaces it.
    /// </summary>
    private float speed = 100;


    void Start()
    {
        // Each of the three modes keeps its own best under its own key; other modes store nothing.
        // The score is cast to int when stored.
        if (Global.playModeType == Global.PlayModeType.one_line)
        {
            if (GameController.instance.score > PlayerPrefs.GetInt("scoreOneWay", 0))
            {
                PlayerPrefs.SetInt("scoreOneWay", (int)GameController.instance.score);
            }
        }
        else if (Global.playModeType == Global.PlayModeType.two_line)
        {
            if (GameController.instance.score > PlayerPrefs.GetInt("scoreTwoWay", 0))
            {
                PlayerPrefs.SetInt("scoreTwoWay", (int)GameController.instance.score);
            }
        }
		else if (Global.playModeType == Global.PlayModeType.daily_race)
		{
            if (GameController.instance.score > PlayerPrefs.GetInt("scoreTime", 0))
            {
                PlayerPrefs.SetInt("scoreTime", (int)GameController.instance.score);
            }
        }


        scoreText.text = ((int)GameController.instance.score).ToString();

        overallDistance.text = GameController.instance.distanceTravelled.ToString() + " m";
        overtakes.text = GameController.instance.playerObj.overTaked.ToString();
        over100.text = GameController.instance.over100Time.ToString() + " s";
        wrongWay.text = GameController.instance.oppositeDirectionTime + " s";

        // Shows the balance before this run's reward; it is updated after the credit.
        int balance = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
        moneyText.text = balance.ToString();

        // Worked: 1234 m gives 123, 4 overtakes give 60, 25 s over 100 give 15, 7.9 s wrong way
        // give 7, for a total of 205. Casts truncate.
        overallDistanceMoneyCount = (int)(GameController.instance.distanceTravelled / 10f);
        overtakesMoneyCount = GameController.instance.playerObj.overTaked * 15;
        over100MoneyCount = (int)(GameController.instance.over100Time * 0.6f);
        wrongWayMoneyCount = (int)(GameController.instance.oppositeDirectionTime);
        totalMoneyCount = overallDistanceMoneyCount + overtakesMoneyCount + over100MoneyCount + wrongWayMoneyCount;

        StartCounting();
    }

    void StartCounting()
    {
        scorePhase = ScorePhase.overallDistance;

        overallDistanceCurr = 0;
        overtakesCurr = 0;
        over100Curr = 0;
        wrongWayCurr = 0;
        totalMoneyCurr = 0;
    }

    void Update()
    {
        if (scorePhase == ScorePhase.overallDistance)
        {
            // At 100 per second, 123 coins take about 1.2 s; a count of 0 ends the phase on its
            // first frame.
            overallDistanceCurr += Time.deltaTime * speed;
            if (overallDistanceCurr >= overallDistanceMoneyCount)
            {
                // Clamped so the display never overshoots the target.
                overallDistanceCurr = overallDistanceMoneyCount;
                scorePhase = ScorePhase.overtakes;
            }
            overallDistanceMoney.text = ((int)overallDistanceCurr).ToString();
        }
        else if (scorePhase == ScorePhase.overtakes)
        {
            // Each later phase begins on the frame after the previous one ended, using the same
            // rate.
            overtakesCurr += Time.deltaTime * speed;
            if (overtakesCurr >= overtakesMoneyCount)
            {
                overtakesCurr = overtakesMoneyCount;
                scorePhase = ScorePhase.over100;
            }
            overtakesMoney.text = ((int)overtakesCurr).ToString();
        }
        else if (scorePhase == ScorePhase.over100)
        {
            over100Curr += Time.deltaTime * speed;

            if (over100Curr >= over100MoneyCount)
            {
                over100Curr = over100MoneyCount;
                scorePhase = ScorePhase.wrongWay;
            }
            over100Money.text = ((int)over100Curr).ToString();
        }
        else if (scorePhase == ScorePhase.wrongWay)
        {
            wrongWayCurr += Time.deltaTime * speed;

            if (wrongWayCurr >= wrongWayMoneyCount)
            {
                wrongWayCurr = wrongWayMoneyCount;
                scorePhase = ScorePhase.totalMoney;
                // Sets the rate so the total finishes with the coin sound, e.g. 205 coins over a 2
                // s sound gives 102.5 per second.
                speed = totalMoneyCount / SoundManager.instance.GetCoinSoundLength();
                SoundManager.instance.PlayCoinSound();

            }
            wrongWayMoney.text = ((int)wrongWayCurr).ToString();
        }
        else if (scorePhase == ScorePhase.totalMoney)
        {
            // The total counts up on its own from 0, not by summing the four lines above.
            totalMoneyCurr += Time.deltaTime * speed;

            if (totalMoneyCurr >= totalMoneyCount)
            {
                totalMoneyCurr = totalMoneyCount;
                //add money to players balance
                ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
                // Reads the balance back after the credit, so it shows the new total.
                moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].SetActive(true);
                }
                // Leaving the totalMoney phase here is what keeps the credit above from repeating
                // on later frames.
                scorePhase = ScorePhase.none;
            }
            totalMoney.text = ((int)totalMoneyCurr).ToString();
        }
    }
}
