/*
 * Scene access point for the purchase popups. Awake stores the instance statically, and both
 * methods forward their arguments to the serialized popups.
 */
using UnityEngine;
using System;

public class PopupsController : MonoBehaviour
{
    public static PopupsController instance;

    [SerializeField]
    private BuyPopup buyPopup;
    [SerializeField]
    private BuyCurrencyPopup buyCurrencyPopup;

    void Awake()
    {
        // Each new instance overwrites this, so the last one to wake is used.
        instance = this;
    }

    public void ShowBuyPopup(string buyText, Action onBuy, Action onCancel, ShopManager.CurrencyType currencyType, int currencyAmount)
    {
        buyPopup.ShowPopup(buyText, onBuy, onCancel, currencyType, currencyAmount);
    }

    public void ShowBuyCurrencyPopup(ShopManager.CurrencyType currencyType, int currencyAmount)
    {
        buyCurrencyPopup.Show(currencyType, currencyAmount);
    }
}
