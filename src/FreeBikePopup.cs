/*
 * Popup that previews a bike's sprite and, on Claim, leaves stage select for the garage with that
 * bike selected.
 */
using UnityEngine;

public class FreeBikePopup : MonoBehaviour {

	public SpriteRenderer bikePlace;

	int bikeId = new int();

	public void ShowFreeBikePopup(int bikeID)
	{
		bikeId = bikeID;

		bikePlace.sprite = CarsData.instance.cars[bikeID].carSprite;

		gameObject.SetActive(true);
	}

	public void Claim()
	{
		gameObject.SetActive(false);

		MenuController.instance.BackStageSelect();

		// The garage is opened before its controller is asked to select the stored bike.
		MenuController.instance.OpenGarage();
		
		MenuController.instance.paneGarage.GetComponent<GarageController>().SelectCar(bikeId);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
