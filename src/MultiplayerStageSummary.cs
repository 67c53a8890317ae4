/*
 * On enable, stores the finished race into the local multiplayer user and decides who wins between
 * the local and online users. It then fills two result rows, winner first, with each user's name,
 * car name, power and time. The outcome also picks logo sprites and a material when both players
 * failed.
 */
using UnityEngine;

public class MultiplayerStageSummary : MonoBehaviour
{
    private void OnEnable()
    {
        Multiplayer.local.raceTime = new float?(GameController.instance.raceTime);
        Multiplayer.local.carID = new int?(GarageController.selectedCarIndex);
        Multiplayer.local.setName(LocalizationManager.GetText("you_new"));
        // endRace 0 means the local player won the stage; 1 means they did not.
        Multiplayer.local.endRace = new int?(GameController.instance.StageWon ? 0 : 1);
        int? endRace = Multiplayer.online.endRace;
        // The online user did not finish and the local player did not win either. The local user
        // still takes the first row, both logos get loseSprite, and Blenda1 turns red.
        if (endRace != null && endRace.GetValueOrDefault() > 0 && !GameController.instance.StageWon)
        {
            this.win = Multiplayer.local;
            this.lose = Multiplayer.online;
            this.Logo1.GetComponent<SpriteRenderer>().sprite = (this.Logo2.GetComponent<SpriteRenderer>().sprite = this.loseSprite);
            this.Blenda1.GetComponent<MeshRenderer>().material = this.red;
        }
        else
        {
            float? raceTime = Multiplayer.online.raceTime;
            // The local user wins if they won the stage and the online time is strictly greater,
            // or if the online user did not finish. For example, local 41.2 against online 43.0
            // puts the local user first. Equal times put the online user first.
            if ((raceTime != null && raceTime.GetValueOrDefault() > GameController.instance.raceTime && GameController.instance.StageWon) || ((endRace = Multiplayer.online.endRace) != null && endRace.GetValueOrDefault() > 0))
            {
                this.win = Multiplayer.local;
                this.lose = Multiplayer.online;
            }
            else
            {
                this.lose = Multiplayer.local;
                this.win = Multiplayer.online;
            }
        }
        this.name1.text = this.win.getName();
        // A car id beyond the cars array falls back to the first car's display name.
        this.motorName1.text = ((CarsData.instance.cars.Length > this.win.carID.Value) ? CarsData.instance.cars[this.win.carID.Value].displayName : CarsData.instance.cars[0].displayName);
        this.power1.text = this.win.power.Value.ToString();
        endRace = this.win.endRace;
        // A time is shown only when endRace is exactly 0, formatted to two decimals (41.237
        // becomes "41.24"); otherwise the row shows "--.--".
        this.time1.text = ((endRace.GetValueOrDefault() == 0 && endRace != null) ? this.win.raceTime.Value.ToString("0.00") : "--.--");
        this.name2.text = this.lose.getName();
        this.motorName2.text = ((CarsData.instance.cars.Length > this.lose.carID.Value) ? CarsData.instance.cars[this.lose.carID.Value].displayName : CarsData.instance.cars[0].displayName);
        this.power2.text = this.lose.power.Value.ToString();
        endRace = this.lose.endRace;
        this.time2.text = ((endRace.GetValueOrDefault() == 0 && endRace != null) ? this.lose.raceTime.Value.ToString("0.00") : "--.--");
    }

    [SerializeField]
    public TextMesh name1;

    [SerializeField]
    public TextMesh motorName1;

    [SerializeField]
    public TextMesh power1;

    [SerializeField]
    public TextMesh time1;

    [SerializeField]
    public TextMesh name2;

    [SerializeField]
    public TextMesh motorName2;

    [SerializeField]
    public TextMesh power2;

    [SerializeField]
    public TextMesh time2;

    private MultiplayerUser win;

    private MultiplayerUser lose;

    [SerializeField]
    public GameObject Logo1;

    [SerializeField]
    public GameObject Blenda1;

    [SerializeField]
    public GameObject Logo2;

    [SerializeField]
    public GameObject Blenda2;

    [SerializeField]
    public Material red;

    [SerializeField]
    public Material green;

    [SerializeField]
    public Sprite winSprite;

    [SerializeField]
    public Sprite loseSprite;
}
