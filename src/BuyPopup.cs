/*
 * A generic confirm dialog. ShowPopup stores the buy and cancel callbacks, shows the hard or soft
 * price icon and the texts, and makes itself visible. Buy or Cancel runs the matching callback if
 * one is set, then hides.
 */
using System;
using UnityEngine;

public class BuyPopup : MonoBehaviour
{
	[SerializeField]
	private TextMesh pricesTextMesh;

	[SerializeField]
	private TextMesh buyTextMesh;

	[SerializeField]
	private GameObject hard;

	[SerializeField]
	private GameObject soft;

	private Action OnBuy;

	private Action OnCancel;

	public void ShowPopup(string buyText, Action _OnBuy, Action _OnCancel, ShopManager.CurrencyType currencyType, int currencyAmount)
	{
		// Each call replaces both callbacks, so only the latest caller hears the result. They are
		// kept after hiding.
		this.OnBuy = _OnBuy;
		this.OnCancel = _OnCancel;
		if (currencyType != ShopManager.CurrencyType.soft)
		{
			if (currencyType == ShopManager.CurrencyType.hard)
			{
				this.hard.SetActive(true);
				this.soft.SetActive(false);
			}
		}
		else
		{
			this.hard.SetActive(false);
			this.soft.SetActive(true);
		}
		this.buyTextMesh.text = buyText;
		this.pricesTextMesh.text = currencyAmount.ToString();
		base.gameObject.SetActive(true);
	}

	public void Buy()
	{
		if (this.OnBuy != null)
		{
			this.OnBuy();
		}
		// Hide runs after the callback, so the popup is still active while the callback runs.
		this.Hide();
	}

	public void Cancel()
	{
		if (this.OnCancel != null)
		{
			this.OnCancel();
		}
		this.Hide();
	}

	private void Hide()
	{
		base.gameObject.SetActive(false);
	}
}
