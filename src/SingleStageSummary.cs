/*
 * When enabled, fills a stage summary row for the selected car with its display name, computed
 * power and race time.
 */
using UnityEngine;

public class SingleStageSummary : MonoBehaviour
{
    [SerializeField]
    public TextMesh motorName;
    [SerializeField]
    public TextMesh power;
    [SerializeField]
    public TextMesh time;

    private void OnEnable()
    {
        power.text = InGameTSVManager.instance.GetCarPower(GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed).ToString();
        // The time shows two decimals, so 42.5 becomes "42.50", or "--.--" when the stage was
        // lost.
        time.text = GameController.instance.StageWon ? GameController.instance.raceTime.ToString("0.00") : "--.--";
        motorName.text = CarsData.instance.cars[GarageController.selectedCarIndex].displayName;
    }
}
