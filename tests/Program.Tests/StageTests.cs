/*
 * Drives the story map, stage rides, the daily race and the mode and location select, then checks
 * scenes, prefs, balances and on-screen texts. Most scenarios start through ReturningPlayer. It
 * writes the prefs of a player past the tutorials, boots, waits for the main menu and claims the
 * daily bonus. OpenMap and PlayStage reach a stage from there. Rides are awaited with
 * Game.RunUntil and a timeout, whose failure message names the step that never came. Text looks
 * labels up by object name among active objects.
 */
using System.Globalization;
using Host;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The story map, a stage ride's result, and the mode and location select (jobs M16, M17, M18).
    /// </summary>
    public class StageTests
    {
        [Fact]
        public void M16_StageOneIsPlayedFromTheMap()
        {
            Fresh.Run(StageOneFromTheMap);
        }

        static void StageOneFromTheMap()
        {
            ReturningPlayer();
            OpenMap();
            Play.Do("touch Stage0");
            // The stage card lists stage 0's missions, and the dash marks that this stage has no
            // one-wheel mission.
            Assert.Equal("OVERTAKES: 5", Text("_NearMisses"));
            Assert.Equal("ONE WHEEL: -", Text("_OneWheel"));
            Assert.Equal("100", Text("_RecommndedPower"));
            // A fresh story map leaves the play mode at one_line.
            Assert.Equal(Global.PlayModeType.one_line, Global.playModeType);
            // Switching to cash mode and back checks that the story flag follows the chosen mode.
            Play.Do("tap StageMenu.SelectCashMode");
            Assert.False(Global.isStoryMode);
            Play.Do("tap StageMenu.SelectStoryMode");
            Play.Wait(1f);
            Play.Do("touch ButtonPlayStage");
            // The stage scene gets up to 60 s to load and start the ride.
            Assert.True(Game.RunUntil(() => GameController.instance != null && GameController.instance.GameStarted, 60f), "the stage ride did not start");
            Assert.Equal("Hawaii_Final", EngineHost.ActiveSceneName);
            Assert.True(Global.isStoryMode);
            // Stage 0 stays the current stage for the ride.
            Assert.Equal(0, StageController.s_currentStageID);
            // the stage's missions show once the rolling start is over
            Assert.True(Game.RunUntil(() => GameObject.Find("MissionUI(Clone)/_Progress") != null, 10f), "no mission progress");
            // None of the five overtakes is done yet when the missions first show.
            Assert.Equal("0/5", Text("MissionUI(Clone)/_Progress"));
        }

        [Fact]
        public void M16_AnOnlineStageRaceRunsItsOpponentWithTheDailySwitchOff()
        {
            Fresh.Run(OpponentWithTheDailySwitchOff, null, "ReachableViaLocalAreaNetwork");
        }

        static void OpponentWithTheDailySwitchOff()
        {
            // The kill-switch prefs are written before ReturningPlayer boots, so start-up reads
            // them and the daily switch stays off.
            PlayerPrefs.SetInt("KIllSwitchFirstSesion", 0);
            PlayerPrefs.SetInt("kill_switchdailyUpdate", 1);
            ReturningPlayer();
            Assert.False(KIllSwitch.dailyUpdate);
            OpenMap();
            Play.Do("touch Stage0");
            // Touching the stage starts the opponent search; the ride is started only once an
            // opponent is online.
            Assert.True(Game.RunUntil(() => Multiplayer.online != null, 10f), "no opponent was found");
            Play.Do("touch ButtonPlayStage");
            Assert.True(Game.RunUntil(() => GameController.instance != null && GameController.instance.GameStarted, 60f), "the stage ride did not start");
            Play.Wait(5f);
            // After 5 s of riding, the opponent's progress must be above zero.
            Assert.True(GameInterface.instance.statisticsMultiplayer.percentage > 0f, "the opponent did not ride");
        }

        [Fact]
        public void M14_ADailyRaceReadsItsTableInACommaDecimalLocale()
        {
            Fresh.Run(DailyRaceInACommaLocale);
        }

        static void DailyRaceInACommaLocale()
        {
            // The current culture is kept so the finally block can put it back for the thread's
            // later work.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // the device is set to a language that writes a decimal comma
                ReturningPlayer(new CultureInfo("de-DE"));
                // The culture is in force before the daily race is played and its table read.
                Play.Do("tap DailyQuest.PlayDailyQuest");
                Assert.True(Game.RunUntil(() => GameController.instance != null && GameController.instance.GameStarted, 60f), "the daily race did not start");
                DailyQuestRaceInfo race = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo;
                // the ride's table values 0.16 and 1.5 are read with their decimal point
                Assert.Equal(0.16f, race.z1);
                Assert.Equal(1.5f, race.zMax);
            }
            finally
            {
                // Restored even when an assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void M16_ADragPansTheMapAgainstTheFingerUpToItsEdge()
        {
            Fresh.Run(PanTheMap);
        }

        static void PanTheMap()
        {
            ReturningPlayer();
            OpenMap();
            PanStageCamera map = MenuController.instance.panStageCamera;
            // The pan is measured as a change from where the map stands, not from 0.
            float at = map.horizontalNormalizedPos;
            Play.Do("drag paneStageSelect -5 0");
            float first = map.horizontalNormalizedPos - at;
            // A drag of -5 raises the position, against the direction of the finger.
            Assert.True(first > 0, "the map did not pan against the finger");
            // once the release's fling is over, a later drag pans it as far
            Play.Wait(3f);
            at = map.horizontalNormalizedPos;
            Play.Do("drag paneStageSelect -5 0");
            // Equal to 3 decimals: a later drag of the same length pans by the same amount.
            Assert.Equal(first, map.horizontalNormalizedPos - at, 3);
            Play.Do("drag paneStageSelect 100000 0");
            Play.Wait(1f);
            // A drag far past the edge leaves the position at 0 once the map settles.
            Assert.Equal(0f, map.horizontalNormalizedPos, 3);
        }

        [Fact]
        public void M17_StageOneFinishesWithStarsAndItsRewardAndStageTwoOpens()
        {
            Fresh.Run(StageOneResult);
        }

        static void StageOneResult()
        {
            ReturningPlayer();
            // Read after the daily bonus, so the balance change is the ride's reward alone.
            decimal before = ShopManager.instance.GetMoney();
            PlayStage(0);
            Assert.True(Game.RunUntil(() => GameObject.Find("StageSummary") != null, 120f), "no stage summary");
            Play.Wait(1f);
            // a clean hands-off ride ends with far more than the 15 s of three stars left
            Assert.Equal("SUCCESS!", Text("message"));
            Assert.Equal(3, PlayerPrefs.GetInt("stage0"));
            // The overtake mission pays 100 only when the ride made 5 or more overtakes, so the
            // expected reward is 300 or 400.
            int mission = GameController.instance.playerObj.overTaked >= 5 ? 100 : 0;
            Assert.Equal(before + 300 + mission, ShopManager.instance.GetMoney());
            // Finishing stage 0 moves story progress to 1.
            Assert.Equal(1, PlayerPrefs.GetInt("storyProgress"));
            // the overtake mission has its own line, so the summary drops its overtakes row
            Assert.Null(GameObject.Find("overtakesRow"));

            Play.Do("tap ResultWindow.StageSelect");
            // Returning to the map reloads the main menu; the wait ends when the Stage1 pin
            // exists.
            Assert.True(Game.RunUntil(() => EngineHost.ActiveSceneName == "MainMenu" && GameObject.Find("Stage1") != null, 60f), "no stage map after the ride");
            Play.Wait(1f);
            Play.Do("touch Stage1");
            // An open stage shows the play button on touch and becomes the current stage.
            Assert.True(GameObject.Find("ButtonPlayStage") != null, "stage 2 is still locked");
            Assert.Equal(1, StageController.s_currentStageID);
        }

        [Fact]
        public void M18_ALocationIsBoughtAndAFreeRideStartsInIt()
        {
            Fresh.Run(BuyLocationAndRide);
        }

        static void BuyLocationAndRide()
        {
            // The best one-way score and 1000 soft are saved before boot, so the mode screen and
            // the buy both read them.
            PlayerPrefs.SetInt("scoreOneWay", 4321);
            PlayerPrefs.SetString("Money", "1000");
            ReturningPlayer();
            decimal before = ShopManager.instance.GetMoney();
            Play.Do("tap MenuController.OpenModeSelect");
            Play.Do("tap MenuController.OpenFreeModeSelect");
            Play.Wait(0.1f);
            // The saved best score shows on the free mode select.
            Assert.Equal("4321", Text("oneWayScoreText"));
            Play.Do("touch ModeButton_free_mode");
            Play.Do("tap MenuController.OpenSceneSelectAfterFreeRide");
            Play.Do("touch SceneButton_desert");
            Play.Do("tap MenuController.BuyPopupConfirm");
            // The desert costs 1000 soft, taken from the balance read after the daily bonus, and
            // its pref marks it owned.
            Assert.Equal(before - 1000, ShopManager.instance.GetMoney());
            Assert.Equal(1, PlayerPrefs.GetInt("desert"));
            Assert.True(Game.RunUntil(() => GameController.instance != null && GameController.instance.GameStarted, 60f), "the free ride did not start");
            // Confirming the buy goes straight into a free ride in the Desert scene.
            Assert.Equal("Desert", EngineHost.ActiveSceneName);
            Assert.Equal(Global.PlayModeType.free_mode, Global.playModeType);
        }

        [Fact]
        public void ALockedStageCannotBePlayed()
        {
            Fresh.Run(LockedStage);
        }

        static void LockedStage()
        {
            ReturningPlayer();
            OpenMap();
            // a double touch plays an open stage at once
            Play.Do("touch Stage1");
            // Two touches on a locked pin within half a second must neither show the play button
            // nor load a ride.
            Play.Do("touch Stage1");
            Assert.Null(GameObject.Find("ButtonPlayStage"));
            Play.Wait(2f);
            Assert.Equal("MainMenu", EngineHost.ActiveSceneName);
            // The -1 default shows that no result was ever saved for stage 1.
            Assert.Equal(-1, PlayerPrefs.GetInt("stage1", -1));
        }

        [Fact]
        public void AReplayScoresStarsByTimeLeftKeepsTheBestAndPaysTheRepeatRewardWithoutAnUnmetMission()
        {
            Fresh.Run(Replay);
        }

        static void Replay()
        {
            // stage 3: one-wheel mission only (100 m, 150), which a ride on both wheels never meets
            foreach (string stage in new[] { "stage0", "stage1", "stage2" })
                PlayerPrefs.SetInt(stage, 3);
            ReturningPlayer();
            // Read after the daily bonus, so the change is the replay's reward alone.
            decimal before = ShopManager.instance.GetMoney();
            PlayStage(2);
            // past the last time gate, 12 s are left: two stars (more than 8 s, at most 15 s)
            Assert.True(Game.RunUntil(() => GameController.instance != null && GameController.instance.distanceTravelled > 1950f, 120f));
            GameController.instance.gameTime = 12f;
            Assert.True(Game.RunUntil(() => GameObject.Find("StageSummary") != null, 60f), "no stage summary");
            // The clock keeps running until the summary but stays above 8 s, which is still two
            // stars.
            Assert.InRange(GameController.instance.gameTime, 8.01f, 12f);
            // The saved best of three stars is kept rather than replaced by this ride's two.
            Assert.Equal(3, PlayerPrefs.GetInt("stage2"));
            // The replay pays the repeat reward of 80, and the unmet one-wheel mission adds
            // nothing.
            Assert.Equal(before + 80, ShopManager.instance.GetMoney());
        }

        [Fact]
        public void ALocationTooDearStaysLockedAndTheFirstRaceAsksForSteering()
        {
            Fresh.Run(SceneSelectRules);
        }

        static void SceneSelectRules()
        {
            // Unlike ReturningPlayer, this is a first session, so the first race still lies ahead.
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            // After only the daily bonus, the balance is too low for the desert.
            decimal money = ShopManager.instance.GetMoney();
            Play.Do("tap MenuController.OpenModeSelect");
            Play.Do("tap MenuController.OpenFreeModeSelect");
            Play.Do("touch ModeButton_one_line");
            Play.Do("touch SceneButton_desert");
            // Touching the desert opens neither the buy popup nor the steering select, and neither
            // the balance nor the desert pref changes.
            Assert.Null(GameObject.Find("popupBuy"));
            Assert.Null(GameObject.Find("paneControllsSelect"));
            Assert.Equal(money, ShopManager.instance.GetMoney());
            Assert.Equal(0, PlayerPrefs.GetInt("desert"));
            // The suburbs pin is open, and before the first race it asks for the steering choice.
            Play.Do("touch SceneButton_suburbs");
            Assert.NotNull(GameObject.Find("paneControllsSelect"));
            Play.Wait(2f);
            // With the steering select open, no ride loads within 2 s.
            Assert.Equal("MainMenu", EngineHost.ActiveSceneName);
        }

        /// <summary>
        /// A player past the first session's tutorials (menu and ride) with the first stage open, started anew
        /// (on a device set to the given culture).
        /// </summary>
        static void ReturningPlayer(CultureInfo culture = null)
        {
            // These keys at 1, with the menu tutorial at 2 and two races played, stand for a
            // player past the first session's tutorials.
            foreach (string key in new[] { "sessionsCount", "PrivacyPolicy", "tutorialAutoTilt" })
                PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.SetInt("MenuTutorialProgress", 2);
            PlayerPrefs.SetInt("racesPlayed", 2);
            // English is forced so the asserted texts match.
            PlayerPrefs.SetString("lang", "en");
            // Saved before Game.Start so the boot reads them.
            PlayerPrefs.Save();
            Game.Start();
            if (culture != null)
                CultureInfo.CurrentCulture = culture;
            // The menu counts as reached once its controller exists and the Loader object is gone,
            // within 120 s.
            Assert.True(Game.RunUntil(() => MenuController.instance != null && GameObject.Find("Loader") == null, 120f), "boot did not reach the main menu");
            Play.Do("touch DailyBonusButton0");
        }

        /// <summary>
        /// The stage map from the main menu, a moment before the first touch (two touches within half a second
        /// play a stage).
        /// </summary>
        static void OpenMap()
        {
            Play.Do("tap MenuController.OpenStageSelect");
            // The one-second wait keeps the next touch from pairing with an earlier one as a
            // double touch.
            Play.Wait(1f);
        }

        static void PlayStage(int stage)
        {
            OpenMap();
            // One touch on the pin and one on its play button start the ride.
            Play.Do("touch Stage" + stage);
            Play.Do("touch ButtonPlayStage");
        }

        static string Text(string name)
        {
            // GameObject.Find sees only active objects, so a missing or inactive name throws on
            // GetComponent.
            return GameObject.Find(name).GetComponent<TextMesh>().text;
        }
    }
}
