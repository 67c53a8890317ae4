/*
 * A garage button for one paint color of the selected car. Its price comes from the TSV table, and
 * it is unlocked when owned or free. A tap selects an unlocked color or asks the garage to buy a
 * locked one.
 */
using UnityEngine;

public class ColorButton : LockButton
{


    public GarageController garage;
    public SpriteRenderer color;
    public int id;

    public void UpdateButton()
    {
        // Without the TSV manager the button keeps its previous state.
        if (InGameTSVManager.instance == null)
            return;

        price = InGameTSVManager.instance.GetColorPrice(GarageController.selectedCarIndex, id);
        priceText.text = price.ToString();

        color.color = CarsData.instance.cars[GarageController.selectedCarIndex].paintColors[id];
        SetAvailable(CarsData.carsInfo[GarageController.selectedCarIndex].colors[id] || price == 0);
    }



    public override void OnTouchUp()
    {
        if (this.available)
        {
            garage.SelectColor(this);
        }
        else
        {
            garage.BuyColor(this);
        }
    }

    //To solve some shy input bugs in Level Menu Garage
    public void OnMouseUp()
    {
        if (this.available)
        {
            garage.SelectColor(this);
        }
        else
        {
            garage.BuyColor(this);
        }
    }

}
