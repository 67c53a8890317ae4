using UnityEngine;

/// <summary>
/// The starter pack offer shown by PackPopupController and OfferBox: the pack on offer now and its purchase.
/// </summary>
public class StarterPack : MonoBehaviour
{
    /// <summary>
    /// The pack InGameTSVManager offers now, or null when there is none.
    /// </summary>
    public static InGameTSVManager.StarterPack CurrentPack
    {
        get { return InGameTSVManager.instance == null ? null : InGameTSVManager.instance.GetAvailablePack(); }
    }

    public void TryBuying()
    {
        if (CurrentPack != null)
        {
            ShopManager.instance.BuyProductID(CurrentPack.IAPID);
        }
    }
}
