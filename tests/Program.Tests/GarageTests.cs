/*
 * Each test boots, credits balances with CreditBalance, opens the garage by tapping, and calls
 * GarageController methods by name through Play.Do. Buy taps a purchase and confirms the popup
 * only when it opened, so a purchase the game refuses leaves the popup shut and the balance
 * unchanged. The checks read CarsData.carsInfo, PlayerPrefs and the garage's texts and objects.
 * The static properties read MenuController.instance on every access, so they follow the instances
 * of the current Fresh run.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The garage jobs M3-M6: browse, buy a bike, upgrade it, paint it; money as a job credits it.
    /// </summary>
    public class GarageTests
    {
        /// <summary>
        /// A fresh run creates new instances, so these properties are not cached.
        /// </summary>
        static GarageController Garage { get { return MenuController.instance.paneGarage.GetComponent<GarageController>(); } }
        static bool BuyPopupOpen { get { return MenuController.instance.popupBuy.gameObject.activeSelf; } }
        static decimal Soft { get { return ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft); } }
        static decimal Hard { get { return ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard); } }

        static void OpenGarage(decimal soft, decimal hard = 0)
        {
            Play.Boot();
            // Boot starts with a zero balance, as ShortBalance shows with exactly 299, so the
            // balances become these values.
            ShopManager.instance.CreditBalance(soft);
            ShopManager.instance.CreditBalance(hard, ShopManager.CurrencyType.hard);
            Play.Do("tap MenuController.OpenGarage");
            // Half a second of play passes after the tap before the garage is read.
            Play.Wait(0.5f);
        }

        /// <summary>A purchase button, then the popup's confirm when it opened.</summary>
        static void Buy(string method)
        {
            Play.Do("tap GarageController." + method);
            // When the game refused the purchase, no popup opened and there is nothing to confirm.
            if (BuyPopupOpen)
                Play.Do("tap MenuController.BuyPopupConfirm");
        }

        [Fact]
        public void BrowseShowsEachBikesPriceLockAndSavesTheChoice()
        {
            Fresh.Run(Browse);
        }

        static void Browse()
        {
            OpenGarage(0);
            // Bike 0 shows a first speed upgrade at 300 and a power of 100 out of 140.
            Assert.Equal("300", Garage.buttonSpeedUpgrade.priceText.text);
            Assert.Equal("CAR1 - POWER 100/140", Garage.carDisplayName.text);
            Play.Do("tap GarageController.NextCar");
            Play.Do("tap GarageController.NextCar");
            // Two steps forward from index 0 select index 2, and the choice is saved as car.
            Assert.Equal(2, PlayerPrefs.GetInt("car"));
            // Bike 2 costs 20000 soft or 50 hard, and it stays locked with no purchase bar.
            Assert.Equal("20000", Garage.carPrice.text);
            Assert.Equal("50", Garage.carPricePremium.text);
            Assert.True(Garage.lockedObject.activeSelf);
            Assert.False(Garage.purchaseBar.activeSelf);
            Assert.Equal("CAR3 - POWER 200/260", Garage.carDisplayName.text);
            // A bike saved for the first time takes its own bonuses, not those of the bike selected at load.
            Assert.Equal(1.2f, CarsData.carsInfo[2].nearMissBonus);
            Assert.Equal(1.2f, CarsData.carsInfo[2].speedingBonus);
            Assert.Equal(1.2f, CarsData.carsInfo[2].wrongWayBonus);
            Play.Do("tap GarageController.PreviousCar");
            Play.Do("tap GarageController.PreviousCar");
            Play.Do("tap GarageController.PreviousCar");
            // Three steps back from index 2 pass 1 and 0 and wrap to index 9.
            Assert.Equal(9, PlayerPrefs.GetInt("car"));
            Assert.Equal("90000", Garage.carPrice.text);
        }

        [Fact]
        public void TheShowroomTurnsByItselfADragTurnsItAndItsTiltStopsAtItsLimits()
        {
            Fresh.Run(Showroom);
        }

        /// <summary>The turn from one angle to another, in -180..180 degrees.</summary>
        static float Turn(float from, float to)
        {
            // The remainder keeps the sign of to - from, so adding 540 makes it positive before
            // the second remainder. For example, from 350 to 10: -340 % 360 is -340, +540 is 200,
            // % 360 is 200, -180 is 20.
            return ((to - from) % 360f + 540f) % 360f - 180f;
        }

        static void Showroom()
        {
            OpenGarage(0);
            Transform pivot = GameObject.Find("GaragePivot").transform;
            float angle = pivot.localEulerAngles.y;
            Play.Wait(1f);
            // After a second with no input, the y angle has moved by more than five degrees.
            Assert.True(Mathf.Abs(Turn(angle, pivot.localEulerAngles.y)) > 5f, "the showroom stood still");
            angle = pivot.localEulerAngles.y;
            Play.Do("drag CarRotate 100 0");
            // A horizontal drag of 100 turns the showroom by 45 to 52 degrees.
            Assert.InRange(Turn(angle, pivot.localEulerAngles.y), 45f, 52f);
            angle = pivot.localEulerAngles.y;
            Play.Wait(1f);
            Assert.True(Mathf.Abs(Turn(angle, pivot.localEulerAngles.y)) > 5f, "the showroom did not turn on after the release");
            // the tilt is held between the top and bottom limits
            Play.Do("drag CarRotate 0 -200");
            // Turn from 0 maps an angle such as 355 to -5. An upward drag holds the tilt at -5 and
            // a downward drag at 10, checked to 3 decimal places.
            Assert.Equal(-5f, Turn(0f, pivot.localEulerAngles.x), 3);
            Play.Do("drag CarRotate 0 400");
            Assert.Equal(10f, Turn(0f, pivot.localEulerAngles.x), 3);
        }

        [Fact]
        public void BoughtBikeCostsItsPriceAndStaysUnlockedAfterARestart()
        {
            string data = Fresh.NewDataPath();
            // Both runs use the same folder, so the purchase is read back after a restart.
            Fresh.Run(BuyBike, data);
            Fresh.Run(BikeStillOwned, data);
        }

        static void BuyBike()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            // Day one's bonus leaves 100 soft. The added 5000 pays bike 1's price exactly, so the
            // balance is 100 again after buying.
            Assert.Equal(100, Soft);
            ShopManager.instance.CreditBalance(5000);
            Play.Do("tap MenuController.OpenGarage");
            Play.Wait(0.5f);
            Play.Do("tap GarageController.NextCar");
            Play.Do("tap GarageController.TryBuyCar");
            Assert.True(BuyPopupOpen);
            Play.Do("tap MenuController.BuyPopupConfirm");
            Assert.False(BuyPopupOpen);
            Assert.Equal(100, Soft);
            Assert.True(CarsData.carsInfo[1].available);
            Assert.False(Garage.lockedObject.activeSelf);
            Assert.True(Garage.purchaseBar.activeSelf);
            // The quit command closes the app through the host, which saves PlayerPrefs before the
            // second run.
            Host.Commands.Run("quit");
        }

        static void BikeStillOwned()
        {
            // From the second session on, boot waits for the privacy policy to be accepted.
            Host.Game.Start();
            Assert.True(Host.Game.RunUntil(() => MenuController.instance != null, 120f));
            Play.Do("tap Loader.PPPlay");
            Assert.True(Host.Game.RunUntil(() => GameObject.Find("Loader") == null, 60f));
            Assert.True(CarsData.carsInfo[1].available);
            Play.Do("tap MenuController.OpenGarage");
            Play.Wait(0.5f);
            // The bought bike is still the selected one after the restart.
            Assert.Equal(1, GarageController.selectedCarIndex);
            Assert.False(Garage.lockedObject.activeSelf);
        }

        [Fact]
        public void PremiumBuyTakesHardCurrencyAndGivesAnExtraTimeAndLifeLevel()
        {
            Fresh.Run(PremiumBuy);
        }

        static void PremiumBuy()
        {
            // Bike 2 costs 50 hard, so the premium buy leaves 0 hard and the 100 soft untouched.
            OpenGarage(100, 50);
            Play.Do("tap GarageController.NextCar");
            Play.Do("tap GarageController.NextCar");
            Buy("TryBuyCarPremium");
            Assert.Equal(0, Hard);
            Assert.Equal(100, Soft);
            CarInfo bike = CarsData.carsInfo[2];
            Assert.True(bike.available);
            // The premium buy also gives extra time level 1 and lives level 1, and totalLives is
            // one more than lives.
            Assert.Equal(1, bike.extraTime);
            Assert.Equal(1, bike.lives);
            Assert.Equal(2, bike.totalLives);
        }

        [Fact]
        public void APurchaseTheBalanceCannotCoverChangesNothing()
        {
            Fresh.Run(ShortBalance);
        }

        static void ShortBalance()
        {
            // 299 is one short of the 300 for speed level 1 and for colour 1. There is no hard
            // balance for lives, and bike 1 at 5000 and bike 2 at 50 hard are both out of reach.
            OpenGarage(299);
            Play.Do("tap GarageController.TryUpgradeSpeed");
            Assert.False(BuyPopupOpen);
            Play.Do("tap GarageController.TryUpgradeLives");
            Assert.False(BuyPopupOpen);
            Play.Do("tap GarageController.ShowColors");
            // The first touch selects the colour and the second asks to buy it, as in Paint.
            Play.Do("touch ColorButton1");
            Play.Do("touch ColorButton1");
            Assert.False(BuyPopupOpen);
            Play.Do("tap GarageController.NextCar");
            Play.Do("tap GarageController.TryBuyCar");
            Assert.False(BuyPopupOpen);
            Play.Do("tap GarageController.NextCar");
            Play.Do("tap GarageController.TryBuyCarPremium");
            Assert.False(BuyPopupOpen);
            Assert.Equal(299, Soft);
            Assert.Equal(0, Hard);
            // None of the refused purchases changed a level, colour or ownership.
            Assert.Equal(0, CarsData.carsInfo[0].speed);
            Assert.False(CarsData.carsInfo[0].colors[1]);
            Assert.Equal(0, CarsData.carsInfo[0].color);
            Assert.False(CarsData.carsInfo[1].available || CarsData.carsInfo[2].available);
        }

        [Fact]
        public void OrderedPurchasesNeedThePreviousBikeFirst()
        {
            Fresh.Run(BuyOrder);
        }

        static void BuyOrder()
        {
            // 25000 pays for bike 1 at 5000 and bike 2 at 20000, which leaves 0 at the end.
            OpenGarage(25000);
            // The remote tables turn the buy order on, as the game loads them.
            string table = Path.Combine(Application.persistentDataPath, "ordered.tsv");
            // The table has a title line, a note line and a column line, then one row with
            // ordered_purchases set to 1.
            File.WriteAllText(table, "buy_order\nnote\nid\tordered_purchases\n0\t1\n");
            InGameTSVManager.instance.GenerateBuyOrderData("file://" + table);
            // Half a second of play passes, which gives the table load time before FollowsOrder is
            // checked.
            Play.Wait(0.5f);
            Assert.True(InGameTSVManager.instance.FollowsOrder);

            Play.Do("tap GarageController.NextCar");
            Play.Do("tap GarageController.NextCar");
            Play.Do("tap GarageController.TryBuyCar");
            Assert.False(BuyPopupOpen);
            // With the order on, buying bike 2 while bike 1 is locked shows a one-button message
            // instead of the buy popup.
            Assert.True(MenuController.instance.popupOneButton.gameObject.activeSelf);
            Assert.Equal("You have to unlock previous bikes first", MenuController.instance.popupOneButton.text.text);
            // buttonBack closes the message, and nothing is bought or charged.
            Play.Do("touch buttonBack");
            Assert.False(MenuController.instance.popupOneButton.gameObject.activeSelf);
            Assert.False(CarsData.carsInfo[2].available);
            Assert.Equal(25000, Soft);

            Play.Do("tap GarageController.PreviousCar");
            Buy("TryBuyCar");
            Play.Do("tap GarageController.NextCar");
            Buy("TryBuyCar");
            Assert.True(CarsData.carsInfo[2].available);
            Assert.Equal(0, Soft);
        }

        [Fact]
        public void UpgradesTakeTheirPriceAndRaiseTheLevel()
        {
            Fresh.Run(Upgrades);
        }

        static void Upgrades()
        {
            // Speed level 1 costs 300 soft, while extra time and lives level 1 cost 5 hard each.
            OpenGarage(300, 10);
            Buy("TryUpgradeSpeed");
            Assert.Equal(0, Soft);
            Assert.Equal(1, CarsData.carsInfo[0].speed);
            Assert.Equal("LVL 2", Garage.buttonSpeedUpgrade.levelText.text);
            // The next speed level is priced at 600, and the power reads 110.
            Assert.Equal("600", Garage.buttonSpeedUpgrade.priceText.text);
            Assert.Equal("CAR1 - POWER 110/140", Garage.carDisplayName.text);
            Buy("TryUpgradeExtraTime");
            Assert.Equal(5, Hard);
            Assert.Equal(1, CarsData.carsInfo[0].extraTime);
            Buy("TryUpgradeLives");
            Assert.Equal(0, Hard);
            Assert.Equal(1, CarsData.carsInfo[0].lives);
            Assert.Equal(2, CarsData.carsInfo[0].totalLives);
        }

        [Fact]
        public void UpgradesStopAtTheirLimits()
        {
            Fresh.Run(UpgradeLimits);
        }

        static void UpgradeLimits()
        {
            // Speed 300+600+900+1200 soft; extra time 5+10+15 and lives 5+10+15 hard; the rest stays.
            OpenGarage(3100, 70);
            for (int i = 0; i < 5; i++)
            {
                Buy("TryUpgradeSpeed");
                Buy("TryUpgradeExtraTime");
                Buy("TryUpgradeLives");
            }
            CarInfo bike = CarsData.carsInfo[0];
            Assert.Equal(4, bike.speed);
            Assert.Equal(3, bike.extraTime);
            Assert.Equal(3, bike.lives);
            // totalLives stays one more than lives.
            Assert.Equal(4, bike.totalLives);
            Assert.Equal(100, Soft);
            Assert.Equal(10, Hard);
        }

        [Fact]
        public void PaintAndDecalsAreBoughtAndStaySelected()
        {
            Fresh.Run(Paint);
        }

        static void Paint()
        {
            // Colour 1: 300; decal 1: 500; decal 2 with colour 2: 1000 + 300.
            OpenGarage(2100);
            Play.Do("tap GarageController.ShowColors");
            Play.Do("touch ColorButton1");
            // The second touch on the unowned colour opens the buy popup.
            Play.Do("touch ColorButton1");
            Assert.True(BuyPopupOpen);
            Play.Do("tap MenuController.BuyPopupConfirm");
            CarInfo bike = CarsData.carsInfo[0];
            Assert.Equal(1800, Soft);
            Assert.True(bike.colors[1]);
            Assert.Equal(1, bike.color);
            // The saved string for Car1 starts with the colour index followed by a semicolon.
            Assert.StartsWith("1;", PlayerPrefs.GetString("Car1"));

            Play.Do("tap GarageController.ShowDecals");
            Play.Do("tap GarageController.NextDecal");
            // An unowned decal shows the buy button and its price.
            Assert.True(Garage.buttonBuy.activeSelf);
            Assert.Equal("500", Garage.decalPrice.text);
            Buy("TryBuyingDecal");
            Assert.Equal(1300, Soft);
            Assert.True(bike.decals[1]);
            Assert.Equal(1, bike.decal);
            // Changing the decal colour costs nothing, so no popup is confirmed here.
            Play.Do("tap GarageController.NextDecalColor");
            Assert.Equal(1, bike.decalColor);

            Play.Do("tap GarageController.NextDecal");
            Play.Do("tap GarageController.ShowColors");
            Play.Do("touch ColorButton2");
            // Decal 2 and colour 2 are both unowned, so they are bought together in one purchase.
            Buy("TryBuyingDecalAndColor");
            Assert.Equal(0, Soft);
            Assert.True(bike.decals[2] && bike.colors[2]);
            Assert.Equal(2, bike.decal);
            Assert.Equal(2, bike.color);
            // Once the decal and colour shown are owned, the buy button hides.
            Assert.False(Garage.buttonBuy.activeSelf);
        }

        [Fact]
        public void CancellingAPaintPurchaseReturnsToTheLastOwned()
        {
            Fresh.Run(CancelPaint);
        }

        static void CancelPaint()
        {
            OpenGarage(2000);
            Play.Do("tap GarageController.ShowColors");
            Play.Do("touch ColorButton3");
            Play.Do("touch ColorButton3");
            Assert.True(BuyPopupOpen);
            // buttonBack cancels the colour purchase, and the bike shows colour 0 again.
            Play.Do("touch buttonBack");
            Assert.False(BuyPopupOpen);
            Play.Do("tap GarageController.ShowDecals");
            Play.Do("tap GarageController.NextDecal");
            // The decal is tried with a direct tap and then cancelled the same way.
            Play.Do("tap GarageController.TryBuyingDecal");
            Play.Do("touch buttonBack");
            CarInfo bike = CarsData.carsInfo[0];
            Assert.Equal(0, bike.color);
            Assert.Equal(0, bike.decal);
            Assert.False(bike.colors[3] || bike.decals[1]);
            Assert.Equal(2000, Soft);
            // With nothing charged and the owned paint back, the play button shows again.
            Assert.True(Garage.buttonPlay.activeSelf);
        }
    }
}
