/*
 * Touchable that shows its fixed price at Start and can hide that label.
 */
using UnityEngine;

public class GarageButton : Touchable
{
	public TextMesh priceText;
	public int price;

	void Start ()
	{
		priceText.text = price.ToString();
	}
	
	public void ShowPrice (bool value)
	{
		priceText.gameObject.SetActive (value);
	}

}
