using UnityEngine;

/// <summary>
/// The bike offer shown in the daily race summary.
/// </summary>
public class SuperSaleBike : MonoBehaviour
{
    public SpriteRenderer bikePlace;

    public void Show(int bikeId)
    {
        bikePlace.sprite = CarsData.instance.cars[bikeId].carSprite;
    }
}
