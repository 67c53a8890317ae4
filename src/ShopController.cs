/*
 * Labels the flag toggles from the TSV manager on wake, and on every physics step hides shop
 * offers that saved purchases already cover.
 */
using UnityEngine;

public class ShopController : MonoBehaviour {
	public GameObject buttonNoAds, buttonDoubleMoney, buttonNoAdsDoubleMoney;
	[SerializeField]
    private FlagToggle[] _Flags;

	void Awake() {
		// Flag i takes the label ID at index i, cast to a flag type.
		for(int i = 0; i < _Flags.Length; ++i)
			_Flags[i].SetFlag((FlagToggle.FlagType)InGameTSVManager.instance.LabelID(i));
	}

	void FixedUpdate()
	{
		// The combined purchase hides all three offers, while either single purchase hides its own
		// offer and the combined one.
		if (PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
		{
			buttonNoAds.SetActive(false);
			buttonDoubleMoney.SetActive(false);
			buttonNoAdsDoubleMoney.SetActive(false);
		}
		else
		{
			if (PlayerPrefs.GetInt("noAds", 0) == 1)
			{
				buttonNoAds.SetActive(false);
				buttonNoAdsDoubleMoney.SetActive(false);
			}
			if (PlayerPrefs.GetInt("doubleMoney", 0) == 1)
			{
				buttonDoubleMoney.SetActive(false);
				buttonNoAdsDoubleMoney.SetActive(false);
			}
		}
	}
}
