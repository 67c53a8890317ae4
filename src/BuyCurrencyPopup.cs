/*
 * The out-of-currency popup. It shows the amount with an inline currency icon and turns on the
 * soft or hard offer group, then shows itself. A currency type other than soft or hard leaves the
 * icon material and both offer groups as they were.
 */
using UnityEngine;

public class BuyCurrencyPopup : MonoBehaviour
{
	[SerializeField]
	private GameObject hardOffers;

	[SerializeField]
	private GameObject softOffers;

	[SerializeField]
	private TextMesh currencyAmountTextMesh;

	public Material coin;

	public Material premium;

	public void Show(ShopManager.CurrencyType currencyType, int currencyAmount)
	{
		MeshRenderer meshRenderer = this.currencyAmountTextMesh.GetComponent<MeshRenderer>();
		// Renderer.materials returns a copy, so the edited array has to be assigned back.
		Material[] materials = meshRenderer.materials;
		if (currencyType != ShopManager.CurrencyType.soft)
		{
			if (currencyType == ShopManager.CurrencyType.hard)
			{
				materials[1] = this.premium;
			}
		}
		else
		{
			materials[1] = this.coin;
		}
		meshRenderer.materials = materials;
		// The quad tag draws material slot 1 inline in the text, which is why that slot was
		// swapped to coin or premium above.
		this.currencyAmountTextMesh.text = string.Format(Translations.Get("popupTitle_noCashUpgradeLeft"), currencyAmount) + "<quad material=1 size=55/>" + Translations.Get("popupTitle_noCashUpgradeRight");
		if (currencyType != ShopManager.CurrencyType.soft)
		{
			if (currencyType == ShopManager.CurrencyType.hard)
			{
				this.hardOffers.SetActive(true);
				this.softOffers.SetActive(false);
			}
		}
		else
		{
			this.hardOffers.SetActive(false);
			this.softOffers.SetActive(true);
		}
		base.gameObject.SetActive(true);
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
	}
}
