/*
 * Sets the buy text, writes the price in "N0" format (e.g. 12,345) into every price field, and
 * passes the currency to MoneyPopup.
 */
using UnityEngine;

public class BuyPopupController : MoneyPopup
{
	public TextMesh buyText;

	[SerializeField]
	private TextMesh[] pricesTexts;

	public void SetTexts(string buy, int price, ShopManager.CurrencyType type)
	{
		this.buyText.text = buy;
		for (int i = 0; i < this.pricesTexts.Length; i++)
		{
			this.pricesTexts[i].text = price.ToString("N0");
		}
		base.SetCurrency(type);
	}
}
