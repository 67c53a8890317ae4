/*
 * A touchable shop button that, when enabled, shows a purchase type's price and reward amount, and
 * starts that purchase when the touch is released.
 */
using UnityEngine;

public class ShopButton : Touchable
{
    public ShopManager.PurchaseType purchaseType;
    public TextMesh priceText;
    public TextMesh purchaseText;

    void OnEnable()
    {
        priceText.text = ShopManager.instance.GetPrice(purchaseType);
        if(purchaseText != null)
        {
            purchaseText.text = ShopManager.instance.GetReward(purchaseType).StringAmount;
        }
    }

    override public void OnTouchUp()
    {
        // Touches are ignored while ads block the UI.
        if (AdManager.blockUI)
            return;

        ShopManager.instance.Buy(purchaseType);
    }
}
