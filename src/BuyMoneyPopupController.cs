/*
 * A popup offering two purchases when money is short. SetMoney fills it for one currency: the
 * amount with an inline icon, and two purchase types looked up in InGameTSVManager by slot 1 or 2
 * and the currency's int value. It also sets their rewards and prices from ShopManager, their flag
 * labels and the slot icons. Buy1st and Buy2nd buy the stored type and close, so SetMoney must run
 * first.
 */
using UnityEngine;

public class BuyMoneyPopupController : MoneyPopup
{
	/// <summary>
	/// These are set only by SetMoney and hold the enum default until then.
	/// </summary>
	private ShopManager.PurchaseType firstPurchaseType;

	private ShopManager.PurchaseType secondPurchaseType;

	public TextMesh price1;

	public TextMesh price2;

	public TextMesh money;

	public TextMesh reward1;

	public TextMesh reward2;

	public Material coin;

	public Material premium;

	[SerializeField]
	private FlagToggle _Flag1;

	[SerializeField]
	private FlagToggle _Flag2;

	[SerializeField]
	private SpriteRenderer[] currencySpriteRenderers;

	[SerializeField]
	private Sprite[] spritesSoft;

	[SerializeField]
	private Sprite[] spritesHard;

	public void SetMoney(int moneyCount, ShopManager.CurrencyType currency)
	{
		MeshRenderer meshRenderer = this.money.GetComponent<MeshRenderer>();
		// The array is a copy and is assigned back below, so that slot 1, used by the quad tag,
		// shows the coin or premium icon.
		Material[] materials = meshRenderer.materials;
		if (currency != ShopManager.CurrencyType.soft)
		{
			if (currency == ShopManager.CurrencyType.hard)
			{
				materials[1] = this.premium;
			}
		}
		else
		{
			materials[1] = this.coin;
		}
		meshRenderer.materials = materials;
		this.money.text = string.Format(Translations.Get("popupTitle_noCashUpgradeLeft"), moneyCount) + "<quad material=1 size=55/>" + Translations.Get("popupTitle_noCashUpgradeRight");
		// Each slot's purchase type and flag label come from the TSV data using the same slot
		// number and currency index.
		this.firstPurchaseType = (ShopManager.PurchaseType)InGameTSVManager.instance.PopupPurchaseType(1, (int)currency);
		this.secondPurchaseType = (ShopManager.PurchaseType)InGameTSVManager.instance.PopupPurchaseType(2, (int)currency);
		this.reward1.text = ShopManager.instance.GetReward(this.firstPurchaseType).StringAmount;
		this.price1.text = ShopManager.instance.GetPrice(this.firstPurchaseType);
		this._Flag1.SetFlag((FlagToggle.FlagType)InGameTSVManager.instance.PopupLabelID(1, (int)currency));
		this.reward2.text = ShopManager.instance.GetReward(this.secondPurchaseType).StringAmount;
		this.price2.text = ShopManager.instance.GetPrice(this.secondPurchaseType);
		this._Flag2.SetFlag((FlagToggle.FlagType)InGameTSVManager.instance.PopupLabelID(2, (int)currency));
		// Any currency other than soft gets the hard sprites, while the text material above
		// changes only for soft or hard.
		if (currency == ShopManager.CurrencyType.soft)
		{
			this.currencySpriteRenderers[0].sprite = this.spritesSoft[0];
			this.currencySpriteRenderers[1].sprite = this.spritesSoft[1];
		}
		else
		{
			this.currencySpriteRenderers[0].sprite = this.spritesHard[0];
			this.currencySpriteRenderers[1].sprite = this.spritesHard[1];
		}
		base.SetCurrency(currency);
	}

	/// <summary>
	/// Private methods can still be called by name through MonoBehaviour.Invoke, as Button does
	/// with methodName.
	/// </summary>
	private void Buy1st()
	{
		ShopManager.instance.Buy(this.firstPurchaseType);
		// MenuController is notified before this popup deactivates itself.
		MenuController.instance.BuyMoneyPopupBack();
		base.gameObject.SetActive(false);
	}

	private void Buy2nd()
	{
		ShopManager.instance.Buy(this.secondPurchaseType);
		MenuController.instance.BuyMoneyPopupBack();
		base.gameObject.SetActive(false);
	}
}
