/*
 * Drives the game through shop and reward scenarios, then checks balances, popups and saved prefs
 * after each step. Each [Fact] hands a static scenario to Fresh.Run. Some facts pass a shared data
 * path, so later runs see what earlier ones saved. Others pass Online, so the run starts with a
 * network. Scenarios reach the menu through Menu, which claims the 100 soft daily bonus, so a
 * balance still at 100 soft and 0 hard is the proof that no purchase was paid. Prefs writes saved
 * state from earlier sessions before Play.Boot, and small helpers read popup texts and both
 * balances.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The shop, the buy-currency popups, the starter pack and starter gift, free currency and the free bike (M7 to M12).
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Network state passed as Fresh.Run's third argument, for scenarios that must start online
        /// rather than turn the network on midway.
        /// </summary>
        const string Online = "ReachableViaLocalAreaNetwork";

        // M7: shop buttons show the table's rewards; offline the no-internet popup, online the store answers unpaid.
        [Fact]
        public void ShopButtonsShowTheirRewardsAndNoPurchaseIsPaid() { Fresh.Run(Shop); }

        static void Shop()
        {
            Menu();
            Play.Do("tap MenuController.OpenShop");
            ShopButton[] buttons = MenuController.instance.paneShop.GetComponentsInChildren<ShopButton>();
            // Only the first six buttons are the currency packs compared here, in the order the
            // hierarchy lists them.
            Assert.Equal(new[] { "50", "150", "500", "5,000", "15,000", "50,000" }, buttons.Take(6).Select(b => b.purchaseText.text));

            Play.Do("touch ShopButtonHard1");
            // Offline, the touch ends at the no-internet popup, and the shop pane is closed behind
            // it.
            Assert.Equal(LocalizationManager.GetText("no_internet_popup_new"), OneButtonPopupText());
            Assert.False(MenuController.instance.paneShop.activeSelf);

            // The popup closed the shop, so the shop is opened again once the network is on.
            Play.Do("net on");
            Play.Do("tap MenuController.OpenShop");
            Play.Do("touch ShopButtonSoft2");
            // Online the store answers but no payment is made, so the failed-purchase popup shows
            // and the balances stay at 100 soft from the daily bonus and 0 hard.
            Assert.Equal(Translations.Get("popupTitle_purchaseFailed"), OneButtonPopupText());
            AssertBalances(100, 0);
        }

        [Fact]
        public void ShopHidesTheOffersAlreadyOwned() { Fresh.Run(OwnedOffers); }

        static void OwnedOffers()
        {
            Menu();
            // Set only after boot, so the shop has to pick up the owned offer when it opens.
            PlayerPrefs.SetInt("doubleMoney", 1);
            Play.Do("tap MenuController.OpenShop");
            Play.Do("run 1");
            ShopController shop = MenuController.instance.paneShop.GetComponent<ShopController>();
            // With double money owned, only the no-ads button remains; the double-money offer and
            // the bundle that contains it are hidden.
            Assert.Equal(new[] { true, false, false }, new[] { shop.buttonNoAds.activeSelf, shop.buttonDoubleMoney.activeSelf, shop.buttonNoAdsDoubleMoney.activeSelf });

            // Owning the bundle also covers no ads, so after the next step the no-ads button goes
            // as well.
            PlayerPrefs.SetInt("doubleMoneyNoAds", 1);
            Play.Do("run 1");
            Assert.False(shop.buttonNoAds.activeSelf);
        }

        // M8: a garage buy the balance falls short of opens the popup with the missing amount and the currency's offers.
        [Fact]
        public void AGarageBuyShortOfMoneyOffersTheMissingCurrencyAndItsPurchaseIsUnpaid() { Fresh.Run(BuyMoney); }

        static void BuyMoney()
        {
            // past the menu tutorial: while it runs, Escape does nothing
            Prefs(("MenuTutorialProgress", 2));
            Menu();
            Play.Do("tap MenuController.OpenGarage");
            // The short wait lets the garage finish opening before its buttons are tapped.
            Play.Wait(0.5f);
            Play.Do("tap GarageController.NextCar");
            Play.Do("tap GarageController.TryBuyCar");
            BuyMoneyPopupController popup = MenuController.instance.buyMoneyPopupController;
            Assert.True(popup.gameObject.activeSelf);
            Assert.False(MenuController.instance.popupBuy.gameObject.activeSelf);
            // With 100 soft on hand, a shortfall of 4900 means the next car costs 5000; the popup
            // offers the two soft packs at or above that amount.
            Assert.StartsWith(string.Format(Translations.Get("popupTitle_noCashUpgradeLeft"), 4900), popup.money.text);
            Assert.Equal(new[] { "5,000", "15,000" }, new[] { popup.reward1.text, popup.reward2.text });
            // Escape closes only the popup and leaves the garage as the current pane.
            Play.Do("key Escape");
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(MenuController.instance.paneGarage, MenuController.instance.PaneCurrent);

            Play.Do("tap GarageController.NextCar");
            Play.Do("tap GarageController.TryBuyCarPremium");
            // The premium price is in hard currency: with 0 hard, 50 are missing and the hard
            // packs of 50 and 150 are offered.
            Assert.StartsWith(string.Format(Translations.Get("popupTitle_noCashUpgradeLeft"), 50), popup.money.text);
            Assert.Equal(new[] { "50", "150" }, new[] { popup.reward1.text, popup.reward2.text });
            // This run is offline, so buying from the popup closes it and ends at the no-internet
            // popup with nothing paid.
            Play.Do("touch ButtonBuy1st");
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(LocalizationManager.GetText("no_internet_popup_new"), OneButtonPopupText());
            AssertBalances(100, 0);
        }

        // M9: the garage shows the first pack's box and countdown; its popup lists the pack; buying it is unpaid.
        [Fact]
        public void StarterPackBoxOpensThePackAndItsPurchaseIsUnpaid() { Fresh.Run(StarterPackOffer, null, Online); }

        static void StarterPackOffer()
        {
            Menu();
            Play.Do("tap MenuController.OpenGarage");
            // The countdown begins when the pack is first shown, so a fresh timer reads 23:59 and
            // some seconds.
            Play.Do("run 5");
            // The saved id records pack 1, the first pack, as shown.
            Assert.Equal(1, PlayerPrefs.GetInt("shownPackId"));
            Assert.StartsWith("23:59:", Text(MenuController.instance.specialOffer, "_Timer"));

            Play.Do("touch ButtonStarterPack");
            GameObject pack = GameObject.Find("packPopup");
            // The pack popup's amounts are plain numbers without grouping, unlike the shop
            // buttons.
            Assert.Equal(("5000", "50"), (Text(pack, "_CashAmount"), Text(pack, "_CashAmountHard")));
            Play.Do("tap PackPopupController.Buy");
            Assert.False(pack.activeSelf);
            // The failed buy must neither unlock bike 1 nor credit the pack's 5000 soft or 50
            // hard.
            Assert.Equal(Translations.Get("popupTitle_purchaseFailed"), OneButtonPopupText());
            Assert.False(CarsData.carsInfo[1].available);
            AssertBalances(100, 0);
        }

        [Fact]
        public void ALaterPackReplacesTheShownOneAndNoneIsOfferedOnceItsBikesAreOwned() { Fresh.Run(PackOrder); }

        static void PackOrder()
        {
            // A later session that has already shown pack 1, so the garage moves on to the next
            // pack.
            Prefs(("sessionsCount", 1), ("PrivacyPolicy", 1), ("racesPlayed", 3), ("storyProgress", 2), ("shownPackId", 1));
            Play.Boot();
            Play.Do("tap MenuController.OpenGarage");
            Play.Do("run 5");
            // The saved id advancing to 2 shows that the later pack replaced the first.
            Assert.Equal(2, PlayerPrefs.GetInt("shownPackId"));
            Play.Do("touch ButtonStarterPack");
            Assert.Equal("10000", Text(GameObject.Find("packPopup"), "_CashAmount"));
            Play.Do("tap PackPopupController.Hide");

            // Once bikes 1 and 2 are both owned there is no pack left to offer.
            foreach (CarInfo bike in new[] { CarsData.carsInfo[1], CarsData.carsInfo[2] })
            {
                bike.available = true;
                bike.Save();
            }
            // Leaving and reopening the garage makes it check the offer again against the saved
            // bikes.
            Play.Do("touch buttonBack");
            Play.Do("tap MenuController.OpenGarage");
            Play.Do("run 5");
            Assert.Null(GameObject.Find("ButtonStarterPack"));
        }

        // M10: a cached video shows the gift popup; watching it credits the video row and opens the claim popup.
        [Fact]
        public void StarterGiftByVideoCreditsHardAndSoftThenClaims() { Fresh.Run(StarterGiftVideo, null, Online); }

        static void StarterGiftVideo()
        {
            Menu();
            // The wait lets the menu settle before the reload that offers the gift.
            Play.Wait(1.5f);
            BackFromFirstRace();
            StarterGiftController gift = MenuController.instance.starterGiftPopup;
            Assert.True(gift.gameObject.activeSelf);
            // The popup shows the video row (10 hard, 1000 soft) next to the no-video row (500
            // soft).
            Assert.Equal(("10", "1000", "500"), (gift.hardWithAd.text, gift.softWithAd.text, gift.softWithoutAd.text));

            Play.Do("tap StarterGiftController.WatchAd");
            // The video row is credited on top of the daily bonus: 100 + 1000 = 1100 soft and 0 +
            // 10 = 10 hard.
            AssertBalances(1100, 10);
            Assert.False(gift.gameObject.activeSelf);
            // The gift is already marked claimed before the claim popup is closed.
            Assert.Equal(1, PlayerPrefs.GetInt("ClaimedStarterGift"));
            Play.Do("tap VideoClaimPopup.Claim");
            Assert.False(MenuController.instance.videoClaimPopup.gameObject.activeSelf);
        }

        [Fact]
        public void StarterGiftWithoutVideoCreditsTheNoAdRowOnce()
        {
            // Both runs share one data path, so the second boot starts from what the first saved.
            string data = Fresh.NewDataPath();
            Fresh.Run(StarterGiftWithoutVideo, data);
            Fresh.Run(StarterGiftAgain, data);
        }

        static void StarterGiftWithoutVideo()
        {
            Menu();
            Play.Wait(1.5f);
            BackFromFirstRace();
            // This run is offline, so no video popup shows and the no-video row is credited at
            // once: 100 + 500 = 600 soft.
            Assert.False(MenuController.instance.starterGiftPopup.gameObject.activeSelf);
            AssertBalances(600, 0);
            Assert.Equal(1, PlayerPrefs.GetInt("ClaimedStarterGift"));
        }

        static void StarterGiftAgain()
        {
            // The daily bonus is not claimed here, so the balance is exactly what the first run
            // saved.
            Prefs(("PrivacyPolicy", 1));
            Play.Boot();
            Play.Wait(1f);
            // A second session with the gift already claimed pays nothing more: still 600 soft and
            // 0 hard.
            AssertBalances(600, 0);
        }

        // M11: a watched video gives +300 soft and +5 hard; the share link pays 1000 soft when the app resumes, once.
        [Fact]
        public void FreeRewardsCreditTheVideoAndTheShareOnResumeOnce() { Fresh.Run(FreeCurrency); }

        static void FreeCurrency()
        {
            Menu();
            Play.Do("tap MenuController.FreeRewords");
            // 100 from the daily bonus plus 300 for the video gives 400 soft, along with 5 hard.
            AssertBalances(400, 5);
            // The currency panel's labels must match the stored balances.
            Assert.Equal(("400", "5"), (CurrencyPanel.Instance._SoftText.text, CurrencyPanel.Instance._HardText.text));

            Play.Do("tap MainMenuController.Twitter");
            // The share reward is paid on resume, so the app is paused and resumed after the tap.
            Resume();
            // Offline, the resume ends at the no-internet popup and pays nothing.
            Assert.Equal(LocalizationManager.GetText("no_internet"), OneButtonPopupText());
            AssertBalances(400, 5);

            Play.Do("net on");
            Play.Do("tap MainMenuController.Twitter");
            Assert.Equal("", Application.LastOpenedUrl);
            Resume();
            // A second resume must not pay again: 400 + 1000 = 1400 soft only once, and the saved
            // flag marks the share as paid.
            Resume();
            AssertBalances(1400, 5);
            Assert.Equal(1, PlayerPrefs.GetInt("twitter"));
        }

        // M12: a done stage unlocks its free bike once, with the popup; Claim opens the garage on it.
        [Fact]
        public void FreeBikeIsUnlockedOnceItsStageIsDone()
        {
            // The three runs share one data path, so each session starts from what the one before
            // saved.
            string data = Fresh.NewDataPath();
            Fresh.Run(FreeBikeNotYet, data);
            Fresh.Run(FreeBike, data);
            Fresh.Run(FreeBikeAgain, data);
        }

        static void FreeBikeNotYet()
        {
            Menu();
            Assert.False(MenuController.instance.freeBikePopup.gameObject.activeSelf);
            Assert.False(CarsData.carsInfo[1].available);
            // Before the stage is done, the map still marks the free bike on its stage pin.
            Assert.True(StageFreeBikeMark());
        }

        static void FreeBike()
        {
            // A saved stage2 value of 1 makes the free bike's stage count as done in this session.
            Prefs(("PrivacyPolicy", 1), ("stage2", 1));
            Play.Boot();
            Assert.True(MenuController.instance.freeBikePopup.gameObject.activeSelf);
            // The bike is unlocked at boot, before the popup is claimed.
            Assert.True(CarsData.carsInfo[1].available);
            Play.Do("tap FreeBikePopup.Claim");
            Play.Do("run 5");
            Assert.Equal(MenuController.instance.paneGarage, MenuController.instance.PaneCurrent);
            // Claim saves bike 1 as the selected car and moves to the garage.
            Assert.Equal(1, PlayerPrefs.GetInt("car"));
        }

        static void FreeBikeAgain()
        {
            Play.Boot();
            Assert.False(MenuController.instance.freeBikePopup.gameObject.activeSelf);
            // A third session shows no popup, and the mark on the map is gone.
            Assert.False(StageFreeBikeMark());
        }

        /// <summary>
        /// The stage map's mark of a free bike on the pin of its stage.
        /// </summary>
        static bool StageFreeBikeMark()
        {
            Play.Do("tap MenuController.OpenStageSelect");
            Play.Do("run 30");
            // The map's stage controllers are indexed by the stage id of free bike 0; the run of
            // 30 lets the map open before the mark is read.
            return MenuController.instance.panStageCamera.mapStageControllers[FreeBikeData.GetStageId(0)].freeBike.activeSelf;
        }

        /// <summary>
        /// Boots to the main menu and claims the daily bonus (100 soft on day 1).
        /// </summary>
        static void Menu()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
        }

        /// <summary>
        /// Saved data from earlier sessions, written before the app starts.
        /// </summary>
        static void Prefs(params (string key, int value)[] prefs)
        {
            foreach ((string key, int value) in prefs)
                PlayerPrefs.SetInt(key, value);
            // Saved before the boot that follows, so the game reads the values as data from
            // earlier sessions.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The first race is done (MenuTutorialProgress 1) and the game loads the main menu again.
        /// </summary>
        static void BackFromFirstRace()
        {
            // Setting progress 1 before reloading the scene makes the menu treat the first race as
            // done.
            PlayerPrefs.SetInt("MenuTutorialProgress", 1);
            SceneManager.LoadScene("MainMenu");
            // The wait lets the reloaded menu open its popups before they are read.
            Play.Wait(1f);
        }

        static void Resume()
        {
            // Pausing and then unpausing stands for the app going to the background and coming
            // back.
            EngineHost.Pause(true);
            EngineHost.Pause(false);
        }

        static string OneButtonPopupText()
        {
            // The popup must be open first, so a closed popup fails here rather than comparing its
            // leftover text.
            Assert.True(MenuController.instance.popupOneButton.gameObject.activeSelf);
            return MenuController.instance.popupOneButton.text.text;
        }

        static string Text(GameObject root, string name)
        {
            // Searches inactive children too and takes the first text whose object name matches;
            // if nothing matches, First throws.
            return root.GetComponentsInChildren<TextMesh>(true).First(t => t.name == name).text;
        }

        static void AssertBalances(decimal soft, decimal hard)
        {
            // Comparing both balances as one tuple reports soft and hard together when either is
            // wrong.
            Assert.Equal((soft, hard), (ShopManager.instance.GetMoney(), ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard)));
        }
    }
}
