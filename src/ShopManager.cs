/*
 * A persistent singleton that maps shop purchase types to store prices and currency rewards, and
 * wraps the virtual currency balance. Buy checks connectivity, stores the reward for the chosen
 * type and calls BuyProductID. IsInitialized returns false, so BuyProductID shows a
 * failed-purchase popup when a menu exists, and price lookups return empty strings. The balance
 * methods map soft currency to the "Money" balance and hard currency to the "Premium" balance in
 * VirtualCurrencyManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopManager : MonoBehaviour {

	public enum CurrencyType {
		soft,
		hard
	}

	public enum PurchaseType {
		Hard1,
		Hard2,
		Hard3,
		Soft1,
		Soft2,
		Soft3,
		NoAds,
		DoubleMoney,
		DoubleMoneyNoAds
	}

	/// <summary>
	/// Set by the first Awake; any later copy destroys its own game object.
	/// </summary>
	public static ShopManager instance;

	/// <summary>
	/// Holds the reward of the latest Buy call, which is null for the no-ads and money-doubling
	/// types.
	/// </summary>
	private PurchaseReward _Reward;

	/// <summary>
	/// Indexed by the CurrencyType value: soft at 0, hard at 1.
	/// </summary>
	[SerializeField]
	private Sprite[] _CurrencyIcons;

	public Action succesAction;

	/// <summary>
	/// An amount and currency pair, fixed at construction.
	/// </summary>
	public class PurchaseReward {
		private int _Amount;
		private CurrencyType _Type;

		public PurchaseReward(int amount, CurrencyType type) {
			_Amount = amount;
			_Type = type;
		}

		/// <summary>
		/// N0 adds group separators and no decimals, so 12500 shows as "12,500" in an English
		/// culture.
		/// </summary>
		public string StringAmount { get { return _Amount.ToString ("N0"); } }
		public int Amount { get { return _Amount; } }
		public CurrencyType Currency { get { return _Type; } }
	}

	void Awake () {
		// The first instance survives scene loads; a duplicate removes itself, leaving instance
		// unchanged.
		if (instance != null)
			Destroy(gameObject);
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start () {
		InitShop();
	}
	
	public void InitShop ()
	{
		if (IsInitialized()) {
			return;
		}
	}
	public void Buy (PurchaseType type)
	{
		if (!Connectivity.IsInternetConnected()) 
		{
			MenuController.instance.ShowFailedPurchase(LocalizationManager.GetText("no_internet_popup_new"));
			return;
		}

		// The reward is stored before the purchase starts.
		_Reward = GetReward (type);
		switch (type) {
		case PurchaseType.Hard1:
			BuyProductID("");
			break;
		case PurchaseType.Hard2:
			BuyProductID("");
			break;
		case PurchaseType.Hard3:
			BuyProductID("");
			break;

		case PurchaseType.Soft1:
			BuyProductID("");
			break;
		case PurchaseType.Soft2:
			BuyProductID("");
			break;
		case PurchaseType.Soft3:
			BuyProductID("");
			break;

		case PurchaseType.NoAds:
			BuyProductID("");
			break;
		case PurchaseType.DoubleMoney:
			BuyProductID("");
			break;
		case PurchaseType.DoubleMoneyNoAds:
			BuyProductID("");
			break;
		}
	}

	public string GetPrice(string IAPID) {
		return GetProductIDPrice(IAPID);
	}

	public string GetPrice (PurchaseType type)
	{
		// Each type maps to its product ID, and an unlisted value gives an empty string.
		switch (type) {
		case PurchaseType.Hard1:
			return GetProductIDPrice("xxxxtyu0");
		case PurchaseType.Hard2:
			return GetProductIDPrice("xxxxtyu1");
		case PurchaseType.Hard3:
			return GetProductIDPrice("xxxxtyu2");

		case PurchaseType.Soft1:
			return GetProductIDPrice("xxxxtyui_0");
		case PurchaseType.Soft2:
			return GetProductIDPrice("xxxxtyui_1");
		case PurchaseType.Soft3:
			return GetProductIDPrice("xxxxtyui_2");

		case PurchaseType.NoAds:
			return GetProductIDPrice("xxxxtyui_5");
		case PurchaseType.DoubleMoney:
			return GetProductIDPrice("xxxxtyui_4");
		case PurchaseType.DoubleMoneyNoAds:
			return GetProductIDPrice("xxxxtyui_6");

		default:
			return string.Empty;
		}
	}

	public PurchaseReward GetReward (PurchaseType type) {
		switch (type) {
		// Hard packs read hard amounts at TSV indices 0 to 2, and soft packs read soft amounts at
		// indices 3 to 5; other types give null.
		case PurchaseType.Hard1:
			return new PurchaseReward (InGameTSVManager.instance.HardAmount(0), CurrencyType.hard);
		case PurchaseType.Hard2:
			return new PurchaseReward (InGameTSVManager.instance.HardAmount(1), CurrencyType.hard);
		case PurchaseType.Hard3:
			return new PurchaseReward (InGameTSVManager.instance.HardAmount(2), CurrencyType.hard);

		case PurchaseType.Soft1:
			return new PurchaseReward (InGameTSVManager.instance.SoftAmount(3), CurrencyType.soft);
		case PurchaseType.Soft2:
			return new PurchaseReward (InGameTSVManager.instance.SoftAmount(4), CurrencyType.soft);
		case PurchaseType.Soft3:
			return new PurchaseReward (InGameTSVManager.instance.SoftAmount(5), CurrencyType.soft);
			
		default:
			return null;
		}
	}

    public decimal GetMoney(CurrencyType type = CurrencyType.soft)
    {
		return (decimal)VirtualCurrencyManager.GetCurrencyBalance (Currency (type));
    }

	public bool DebitBalance(decimal amount, CurrencyType type = CurrencyType.soft)
    {
		// A successful debit schedules UpdateAffordNextCar on this component 0.1 seconds later
		// through Invoke; a failed debit returns false.
		if (VirtualCurrencyManager.DebitBalance (Currency (type), amount)) {
			Invoke("UpdateAffordNextCar", 0.1f);
			return true;
		}

		return false;
	}

	public void CreditBalance(decimal amount, CurrencyType type = CurrencyType.soft)
    {
		VirtualCurrencyManager.CreditBalance (Currency (type), amount);
	}

	private string Currency (CurrencyType type) {
		// Any type other than hard maps to the Money balance.
		return type == CurrencyType.hard ? "Premium" : "Money";
	}

	public Sprite CurrencyIcon (CurrencyType type) {
		// The icon array must hold an entry for each currency value.
		return _CurrencyIcons [(int)type];
	}

    public void ReportPurchase(string purchaseItem)
    {
    }

    // Initialization

	private bool IsInitialized ()
    {
		return false;
	}

	public void BuyProductID (string productId)
	{
        // IsInitialized is false, so the call goes on to the popup unless no MenuController
        // exists.
        if (IsInitialized())
        {
            return;
        }

        if (MenuController.instance == null) {
			return;
		}

		MenuController.instance.ShowFailedPurchase(Translations.Get("popupTitle_purchaseFailed"));
	}

	public string GetProductIDPrice (string productId)
    {
		if (!IsInitialized())
        {
			return string.Empty;
		}

        return string.Empty;
	}

	public void RestorePurchases ()
    {
		if (!IsInitialized()) 
        {
			return;
		}
	}
	
    // Network reachibility
	
	private void ChangeNetworkState (bool state)
    {
		// InitShop runs again when the connection comes back.
		if (state == true) {
			InitShop ();
		}
	}

	private IEnumerator RestoreOldPacks () {
		// Waits frame by frame for the car data, then for the shop, to report initialized.
		while (!CarsData.IsInitialized)
			yield return null;

		while (!IsInitialized())
			yield return null;

	}
}
