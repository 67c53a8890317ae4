/*
 * Presents the one-time starter gift and grants it. When a rewarded video is ready and the device
 * is online, the player chooses between the video offer and the plain offer; otherwise the plain
 * gift is granted at once. Each grant path ends in Hide, which writes the claimed flag, so the
 * gift is offered only until one path completes or the popup is closed.
 */
using UnityEngine;
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.Ads;

public class StarterGiftController : MonoBehaviour {

	public GameObject videoOffer;
	public GameObject noVideoOffer;
	public GameObject videoClaimPopup;
	public TextMesh topTitle;
	public TextMesh hardWithAd;
	public TextMesh softWithAd;
	public TextMesh softWithoutAd;
	public SpriteRenderer bikeSprite;

	int hardWithAdAmount;
	int softWithAdAmount;
	int softWithoutAdAmount;
	int bikeId;

	/// <summary>
	/// The amounts are read here so the popup can display them and VideoWatched can pay them out
	/// later.
	/// </summary>
	public void Show()
	{
		topTitle.text = LocalizationManager.GetText("free_new2") + " " + LocalizationManager.GetText("starter_gift");
		if (!ClaimedStarterGift())
		{
			hardWithAdAmount = StarterGiftData.GetHardStart(true);
			softWithAdAmount = StarterGiftData.GetSoftStart(true);
			softWithoutAdAmount = StarterGiftData.GetSoftStart(false);
			bikeId = StarterGiftData.GetCarId(false);

			if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
			{
				if (KIllSwitch.starterGift == 1)
				{
					noVideoOffer.transform.localPosition = new Vector3(-237.4f, 2.0f, -1f);
					videoOffer.transform.localPosition = new Vector3(247.0f, 2.0f, -1f);
				}

				hardWithAd.text = hardWithAdAmount.ToString();
				softWithAd.text = softWithAdAmount.ToString();
				softWithoutAd.text = softWithoutAdAmount.ToString();

				bikeSprite.sprite = CarsData.instance.cars[bikeId].carSprite;

				gameObject.SetActive(true);
			}
			else
			{
				GetWithoutAd();
			}
		}
	}

	/// <summary>
	/// Closing by any route marks the gift as claimed and saves PlayerPrefs.
	/// </summary>
	public void Hide()
	{
		if (MenuController.instance != null)
		{
			MenuController.instance.UpdateMoney();
		}

		ClaimStarterGift();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The handler is subscribed before the video is shown and removed again if showing fails, so a
	/// failed attempt leaves no listener behind.
	/// </summary>
	public void WatchAd()
	{
		if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
		{
			AdManager.RewardedVideoClosedEvent += VideoWatched;
			if (!AdManager.Instance.TryShowRewardedVideo())
			{
				AdManager.RewardedVideoClosedEvent -= VideoWatched;
			}
		}
	}

	public void GetWithoutAd()
	{ 
		ShopManager.instance.CreditBalance(softWithoutAdAmount);
		CarInfo carInfo = CarsData.carsInfo[bikeId];
		carInfo.available = true;
		carInfo.Save();

		Hide();
	}

	/// <summary>
	/// The amounts are reloaded here because Show may not have run before this call.
	/// </summary>
	public void TryGetWithoutAd()
	{
		if (!ClaimedStarterGift())
		{
			softWithoutAdAmount = StarterGiftData.GetSoftStart(false);
			bikeId = StarterGiftData.GetCarId(false);

			ShopManager.instance.CreditBalance(softWithoutAdAmount);
			CarInfo carInfo = CarsData.carsInfo[bikeId];
			carInfo.available = true;
			carInfo.Save();

			this.Hide();
		}
	}

	/// <summary>
	/// A skipped video grants nothing and leaves the popup open. The handler removes itself in both
	/// cases.
	/// </summary>
	void VideoWatched(bool watched)
	{
		if (watched)
		{
			ShopManager.instance.CreditBalance(hardWithAdAmount, ShopManager.CurrencyType.hard);
			ShopManager.instance.CreditBalance(softWithAdAmount);
			CarInfo carInfo = CarsData.carsInfo[bikeId];
			carInfo.available = true;
			carInfo.Save();

			videoClaimPopup.SetActive(true);

			Hide();
		}
		AdManager.RewardedVideoClosedEvent -= VideoWatched;
	}

	static void ClaimStarterGift()
	{
		PlayerPrefs.SetInt("ClaimedStarterGift", 1);
		PlayerPrefs.Save();
	}

	public static bool ClaimedStarterGift()
	{
		return PlayerPrefs.GetInt("ClaimedStarterGift", 0) == 1;
	}
}
