/*
 * Panel, reachable through Instance, that shows the soft and hard currency balances from
 * ShopManager.
 */
using UnityEngine;

public class CurrencyPanel : MonoBehaviour
{

    public static CurrencyPanel Instance;

    [SerializeField]
    public TextMesh _SoftText;
    [SerializeField]
    public TextMesh _HardText;

    public enum CurrencyToUpdate
    {
        soft,
        hard,
        both
    }

    public void Awake()
    {           
        Instance = this;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateCurrency(CurrencyToUpdate currToUpdate)
    {
        // both updates both texts. N0 groups digits with no decimals: 12345 shows as 12,345 in an
        // English culture.
        if (currToUpdate != CurrencyToUpdate.hard)
            _SoftText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString("N0");
        if (currToUpdate != CurrencyToUpdate.soft)
            _HardText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString("N0");
    }
}
