/*
 * Drives the game end to end after a ride. Each fact hands a static scenario to Fresh.Run. A
 * scenario boots the game with Play.Boot and starts a ride, steers it into a crash with the shared
 * Crash step, and then presses buttons by name with Play.Do, checking the windows, cash and
 * PlayerPrefs records that follow. Waits use Play.Wait or Game.RunUntil, which reports whether its
 * condition came true within the given seconds; the failure message is the last argument. The
 * ghost scenarios reach stage 1 through OpenStageOne and FindGhost.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// After the ride: the revive window (R7), the results and their buttons (R8), the first-ride tutorial (R9)
    /// and the ghost opponent of a story stage (R12).
    /// </summary>
    public class AfterRideTests
    {
        /// <summary>
        /// Name of a NetworkReachability value, passed to Fresh.Run by the scenarios that need the
        /// network: the rewarded video of DoubleMoney and the two ghost races. NoGhostOffline
        /// leaves it out and expects no opponent.
        /// </summary>
        const string Online = "ReachableViaLocalAreaNetwork";

        // ---- R7 revive ----

        [Fact]
        public void CrashOpensTheReviveWindowAndSkippingShowsTheResultsWithTheCashCreditedAndTheRecordsSaved()
        {
            Fresh.Run(CrashThenSkip);
        }

        static void CrashThenSkip()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.two_line);
            Crash();
            Assert.True(GameController.instance.gameOver);

            Play.Do("touch skipButton");
            ResultWindow results = Results();
            Assert.False(GameInterface.instance.reviveWindow.gameObject.activeSelf);
            Assert.True(results.gameObject.activeSelf);
            // The results count the cash up over time rather than showing it at once, so the test
            // waits until the counted endMoney text equals the credited balance.
            Assert.True(Game.RunUntil(() => results.endMoney.text == ShopManager.instance.GetMoney().ToString(), 5f), "the counted cash is not the credited cash");
            Assert.True(ShopManager.instance.GetMoney() > 0);
            // cash_distance of the table: one coin for every 10 m
            Assert.Equal(((int)(GameController.instance.distanceTravelled / 10)).ToString(), results.overallDistanceMoney.text);

            // With no earlier scoreTwoWay, the first ride's score becomes the record, so the text
            // matches and highScore shows; RecordsOnlyRaised covers a record that is not beaten.
            Assert.Equal(results.scoreText.text, PlayerPrefs.GetInt("scoreTwoWay").ToString());
            Assert.True(results.highScore.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("crashesTotal"));
            // The ride keeps distanceTravelled in metres and the pref stores kilometres: for
            // example, 850 m travelled is saved as 0.85.
            Assert.Equal(GameController.instance.distanceTravelled / 1000f, PlayerPrefs.GetFloat("distanceTravelled", 0f));
            Assert.Equal(GameController.instance.playerObj.maxSpeedInGame, PlayerPrefs.GetFloat("maxSpeed", 0f));
        }

        [Fact]
        public void HardReviveDebitsItsCostAndTheRideGoesOnOnceARide()
        {
            Fresh.Run(HardRevive);
        }

        static void HardRevive()
        {
            Play.Boot();
            // Exactly five hard coins are credited, so the balance of 0 after the button pins the
            // revive cost at five.
            ShopManager.instance.CreditBalance(5, ShopManager.CurrencyType.hard);
            Play.StartRide(Global.PlayModeType.two_line);
            Crash();
            // Distance at the crash, compared after two seconds of play to show that the ride
            // really continued.
            float distance = GameController.instance.distanceTravelled;

            Play.Do("touch hardReviveButton");
            Assert.Equal(0, ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard));
            Assert.False(GameInterface.instance.reviveWindow.gameObject.activeSelf);
            Assert.False(GameController.instance.gameOver);
            // stage_additional_time of the table
            Assert.Equal(10f, GameController.instance.gameTime);
            // Play.Do returns before the bike is back: the ride stays paused during the count and
            // the collider is off, so the test waits for both before riding on.
            Assert.True(Game.RunUntil(() => !GameController.instance.isPaused && GameController.instance.playerObj.carCollider.enabled, 5f), "the bike was not reset after the count");
            Play.Wait(2f);
            Assert.True(GameController.instance.distanceTravelled > distance);

            // a second final crash goes straight to the results
            Play.Do("tilt 1");
            // Twenty seconds covers steering into the barrier again, and the revive window staying
            // closed shows the once-a-ride limit.
            Assert.True(Game.RunUntil(() => GameInterface.instance.resultWindow.activeSelf, 20f), "no results after the second crash");
            Assert.False(GameInterface.instance.reviveWindow.gameObject.activeSelf);
        }

        [Fact]
        public void WithoutHardCashThePopupHoldsTheCountdownAndAVideoRevives()
        {
            Fresh.Run(NoCashThenVideo);
        }

        static void NoCashThenVideo()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.two_line);
            Crash();

            // This profile holds no hard cash, so the button opens the no-cash popup instead of
            // reviving.
            Play.Do("touch hardReviveButton");
            GameObject popup = GameInterface.instance.reviveWindow.transform.Find("popup").gameObject;
            Assert.True(popup.activeSelf);
            Assert.Contains(popup.GetComponentsInChildren<TextMesh>(true), t => t.text == Translations.Get("gameplay_noTime_revive_noCash"));
            // Six seconds pass with the popup open and the revive window is still up, which shows
            // the popup holds the countdown; unheld, it ends in under eight seconds, as
            // RecordsOnlyRaised checks.
            Play.Wait(6f);
            Assert.True(GameInterface.instance.reviveWindow.gameObject.activeSelf);
            Play.Do("touch okButton");
            Assert.False(popup.activeSelf);

            Play.Do("touch videoReviveButton");
            // The SDK log entry shows the revive went through the video path.
            Assert.Contains("video ad watched", CytarenSdk.Instance.Log);
            Assert.False(GameInterface.instance.reviveWindow.gameObject.activeSelf);
            Assert.False(GameController.instance.gameOver);
        }

        // ---- R8 results ----

        [Fact]
        public void TheResultsShareTheScoreRestartTheRideOrLeaveForTheGarageTheShopAndTheStageMap()
        {
            Fresh.Run(ResultButtons);
        }

        static void ResultButtons()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.two_line);
            CrashAndSkip();
            // the share plugin gets GameServices' message and link, both blank, once the counting ends
            Play.Do("touch ShareScore");
            Assert.True(Game.RunUntil(() => AndroidShares.Shared.Count > 0, 10f), "nothing was shared");
            // Single() also requires exactly one share, so one press must not share twice.
            Assert.Equal(("", ""), AndroidShares.Shared.Single());
            // The count is read before the restart, because a restart counts as one more race.
            int races = Global.RacesPlayed;
            GameController ride = GameController.instance;
            Play.Do("touch restartButton");
            // A restart brings a new GameController instance; comparing it with the saved
            // reference tells the restarted ride apart from the one that ended.
            Assert.True(Game.RunUntil(() => GameController.instance != ride && GameController.instance != null && GameController.instance.GameStarted, 60f), "the ride did not restart");
            Assert.Equal(races + 1, Global.RacesPlayed);

            CrashAndSkip();
            Play.Do("touch Garage");
            Assert.True(Game.RunUntil(() => EngineHost.ActiveSceneName == "MainMenu" && MenuController.instance.paneMainMenu.activeSelf, 60f), "Garage did not reach the menu");

            // Leaving took the game to the menu, so a new ride and crash are needed to reach the
            // results again for the next button.
            Play.StartRide(Global.PlayModeType.two_line);
            CrashAndSkip();
            Play.Do("touch shopButton");
            Assert.True(Game.RunUntil(() => EngineHost.ActiveSceneName == "MainMenu" && MenuController.instance.paneShop.activeSelf, 60f), "OpenShop did not reach the shop");

            Play.StartRide(Global.PlayModeType.two_line);
            CrashAndSkip();
            Play.Do("touch StageSelect");
            Assert.True(Game.RunUntil(() => EngineHost.ActiveSceneName == "MainMenu" && MenuController.instance.paneStageSelect.activeSelf, 60f), "StageSelect did not reach the stage map");
        }

        [Fact]
        public void AVideoDoublesTheCashOnceWhileTheUnpaidPurchaseGivesNothing()
        {
            Fresh.Run(DoubleMoney, null, Online);
        }

        static void DoubleMoney()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.two_line);
            CrashAndSkip();
            ResultWindow results = Results();
            // Waiting for the count to finish makes cash the full credited amount, so doubling can
            // be checked as exactly 2 × cash.
            Assert.True(Game.RunUntil(() => results.endMoney.text == ShopManager.instance.GetMoney().ToString(), 5f));
            decimal cash = ShopManager.instance.GetMoney();
            // A cached rewarded video is a precondition for WatchDoubleMoney; this fact runs with
            // Online.
            Assert.True(AdManager.Instance.IsRewardedVideoCached());

            Play.Do("touch BuyDoubleMoney");
            Play.Wait(1f);
            // The purchase is never paid in this run, so a second later the balance is unchanged.
            Assert.Equal(cash, ShopManager.instance.GetMoney());

            Play.Do("touch WatchDoubleMoney");
            Play.Wait(2f);
            Assert.Equal(2 * cash, ShopManager.instance.GetMoney());
            // Run directly, the command's reply is checked: a reply starting with "no active"
            // shows the button is gone after one use, so 40 coins become 80 once and never 160.
            Assert.StartsWith("no active", Commands.Run("touch WatchDoubleMoney"));
        }

        [Fact]
        public void RecordsAreOnlyRaisedAndTheCountdownEndsInTheResults()
        {
            Fresh.Run(RecordsOnlyRaised);
        }

        static void RecordsOnlyRaised()
        {
            Play.Boot();
            // Records far above any ride are planted first, so the asserts below show they are
            // kept rather than overwritten by lower values.
            PlayerPrefs.SetInt("scoreTwoWay", 1000000);
            PlayerPrefs.SetFloat("maxSpeed", 500f);
            Play.StartRide(Global.PlayModeType.two_line);
            Crash();

            // No button is pressed: the revive countdown runs out by itself within 8 s and opens
            // the results.
            Assert.True(Game.RunUntil(() => GameInterface.instance.resultWindow.activeSelf, 8f), "the countdown did not end in the results");
            Assert.Equal(1000000, PlayerPrefs.GetInt("scoreTwoWay"));
            Assert.False(Results().highScore.activeSelf);
            Assert.Equal(500f, PlayerPrefs.GetFloat("maxSpeed", 0f));
            // The crash total is still raised even though no record is.
            Assert.Equal(1, PlayerPrefs.GetInt("crashesTotal"));
        }

        // M18: the time challenge's best, as the other modes' bests, shows on the mode pane.
        [Fact]
        public void ATimeChallengeRecordIsSavedAndShownOnTheModePane()
        {
            Fresh.Run(TimeChallengeRecord);
        }

        static void TimeChallengeRecord()
        {
            Play.Boot();
            Play.StartRide(Global.PlayModeType.time_challenge);
            // The time challenge ends when its time runs out, which opens the revive window
            // without any steering.
            Assert.True(Game.RunUntil(() => GameInterface.instance.reviveWindow.gameObject.activeSelf, 120f), "the time did not run out");
            Play.Do("touch skipButton");
            // Read after the skip, so this is the final score that was saved as scoreTime.
            int score = (int)GameController.instance.score;
            Assert.True(score > 0);
            Assert.Equal(score, PlayerPrefs.GetInt("scoreTime"));
            Assert.True(Results().highScore.activeSelf);

            Play.Do("touch Garage");
            Assert.True(Game.RunUntil(() => EngineHost.ActiveSceneName == "MainMenu" && MenuController.instance.paneMainMenu.activeSelf, 60f), "Garage did not reach the menu");
            Play.Do("tap MenuController.OpenModeSelect");
            Play.Do("tap MenuController.OpenFreeModeSelect");
            // Two menu taps reach the mode pane; the short wait gives the pane time to fill
            // timeScoreText before it is read.
            Play.Wait(0.1f);
            Assert.Equal(score.ToString(), MenuController.instance.paneFreeModeSelect.GetComponent<FreeModeController>().timeScoreText.text);
        }

        // ---- R9 tutorial ----

        [Fact]
        public void TheFirstRideShowsTheTutorialAndItsEndStartsTheRaceAndSavesItsPref()
        {
            Fresh.Run(FirstRideTutorial);
        }

        static void FirstRideTutorial()
        {
            Play.Boot();
            // Story mode off and a one-line suburbs ride are set directly in Global before
            // StartGame, in place of the menu choices.
            Global.isStoryMode = false;
            Global.playModeType = Global.PlayModeType.one_line;
            Global.sceneType = Global.SceneType.suburbs;
            Play.Do("tap MenuController.StartGame");
            Assert.True(Game.RunUntil(() => GameInterface.instance != null && TutorialController.tutorialOn, 60f), "no tutorial on the first ride");
            TutorialController tutorial = GameInterface.instance.tutorialController;
            Assert.True(GameInterface.instance.paneControllsSelect.activeSelf);

            // auto throttle and tilt, the defaults: brake first, then tilt
            Assert.True(Game.RunUntil(() => tutorial.hint.activeSelf && tutorial.tutorialText.text == Translations.Get("tutorial_slowDown"), 5f));
            // The race waits for the tutorial: GameStarted stays false through each step until the
            // tilt step finishes it.
            Assert.False(GameController.instance.GameStarted);
            Play.Do("hold brakeButton");
            Play.Wait(0.5f);
            Play.Do("release brakeButton");
            Assert.True(Game.RunUntil(() => tutorial.tiltHint.activeSelf, 5f), "no tilt step");
            Assert.False(GameController.instance.GameStarted);

            // A 0.6 tilt completes the tilt step; tilt goes back to 0 so the bike rides straight
            // for the distance check.
            Play.Do("tilt 0.6");
            Assert.True(Game.RunUntil(() => GameController.instance.GameStarted, 5f), "the tutorial did not start the race");
            Play.Do("tilt 0");
            Assert.False(TutorialController.tutorialOn);
            // Marks the auto-tilt tutorial as seen; OpenStageOne sets this key and
            // tutorialNormalTilt together so that no ride tutorial runs.
            Assert.Equal(1, PlayerPrefs.GetInt("tutorialAutoTilt"));
            Play.Wait(2f);
            Assert.True(GameController.instance.distanceTravelled > 0);
        }

        [Fact]
        public void AManualThrottlePlayerHoldingTheThrottleAsItsStepShowsGoesOnToTheBrakeStep()
        {
            Fresh.Run(ThrottleHeld);
        }

        static void ThrottleHeld()
        {
            Play.Boot();
            // manual throttle: its step comes first, and the player's finger is on the throttle already
            PlayerPrefs.SetInt("acceleration", 1);
            Global.isStoryMode = false;
            Global.playModeType = Global.PlayModeType.one_line;
            Global.sceneType = Global.SceneType.suburbs;
            Play.Do("tap MenuController.StartGame");
            Assert.True(Game.RunUntil(() => GameInterface.instance != null && GameInterface.instance.throttleButton.gameObject.activeInHierarchy, 60f), "no throttle button");
            // The throttle is held before the tutorial starts, so its throttle step has to accept
            // a finger that is already down; the release then moves the tutorial on to the brake
            // step.
            Play.Do("hold throttleButton");
            Assert.True(Game.RunUntil(() => TutorialController.tutorialOn, 60f), "no tutorial on the first ride");
            TutorialController tutorial = GameInterface.instance.tutorialController;
            Play.Wait(0.5f);
            Play.Do("release throttleButton");

            Assert.True(Game.RunUntil(() => tutorial.tutorialText.text == Translations.Get("tutorial_slowDown"), 5f), "no brake step");
            Play.Do("hold brakeButton");
            Play.Wait(0.5f);
            Play.Do("release brakeButton");
            Assert.True(Game.RunUntil(() => tutorial.tiltHint.activeSelf, 5f), "no tilt step");
        }

        // ---- R12 ghost opponent ----

        [Fact]
        public void AStoryStageWithTheGhostShowsItsProgressAndTheResultAgainstIt()
        {
            Fresh.Run(GhostRace, null, Online);
        }

        static void GhostRace()
        {
            // FindGhost boots the game, opens stage 1 and returns the ghost's name for the checks
            // below.
            string ghost = FindGhost();
            Play.Do("touch ButtonPlayStage");
            Assert.True(Game.RunUntil(() => GameController.instance != null && GameController.instance.GameStarted, 60f), "the stage did not start");
            StageDistanceMultiplayerLine line = StageDistanceMultiplayerLine.Instance;
            Assert.NotNull(line);
            // The opponent line carries the name that the search found.
            Assert.Equal(ghost, line.playerName.text);

            Play.Wait(5f);
            // Read twice, two seconds apart, to show the progress keeps updating during the race.
            float progress = GameInterface.instance.statisticsMultiplayer.percentage;
            Assert.True(progress > 0);
            // the gap between the two riders in metres, on the ghost's line on the road
            Assert.True(Mathf.Abs(Multiplayer.Distance) > 1f);
            // The gap is shown rounded to whole metres with an m suffix: a Distance of -12.4 shows
            // "-12m".
            Assert.Equal(Multiplayer.Distance.ToString("0") + "m", line.distance.text);
            Play.Wait(2f);
            Assert.True(GameInterface.instance.statisticsMultiplayer.percentage > progress);

            StageSummary summary = Summary();
            Assert.True(Game.RunUntil(() => summary.gameObject.activeSelf, 90f), "no stage summary");
            MultiplayerStageSummary versus = summary.GetComponentInChildren<MultiplayerStageSummary>();
            Assert.True(versus.gameObject.activeSelf);
            // the faster finisher is named first
            bool won = GameController.instance.StageWon && GameController.instance.raceTime < Multiplayer.online.raceTime;
            Assert.Equal(won ? LocalizationManager.GetText("you_new") : ghost, versus.name1.text);
            Assert.Equal(won ? ghost : LocalizationManager.GetText("you_new"), versus.name2.text);
        }

        [Fact]
        public void ARiderWhoDoesNotFinishLosesToTheGhost()
        {
            Fresh.Run(GhostWins, null, Online);
        }

        static void GhostWins()
        {
            string ghost = FindGhost();
            // manual throttle never pressed: the bike rolls in its lowest gear and the stage time runs out
            PlayerPrefs.SetInt("acceleration", 1);
            Play.Do("touch ButtonPlayStage");
            // No button is pressed, so the stage time runs out within 120 s and opens the revive
            // window.
            Assert.True(Game.RunUntil(() => GameInterface.instance != null && GameInterface.instance.reviveWindow.gameObject.activeSelf, 120f), "the stage time did not run out");
            Assert.False(GameController.instance.StageWon);
            Play.Do("touch skipButton");

            StageSummary summary = Summary();
            Assert.True(summary.gameObject.activeSelf);
            Assert.Equal("FAILED", summary.message.text);
            MultiplayerStageSummary versus = summary.GetComponentInChildren<MultiplayerStageSummary>();
            Assert.Equal(ghost, versus.name1.text);
            // A rider who did not finish has no time, shown as "--.--" in the second row under the
            // ghost's winning first row.
            Assert.Equal("--.--", versus.time2.text);
        }

        [Fact]
        public void OfflineTheStageRidesWithoutTheGhost()
        {
            Fresh.Run(NoGhostOffline);
        }

        static void NoGhostOffline()
        {
            OpenStageOne();
            // Without Online the search ends with no opponent: the Offline panel shows and
            // Multiplayer.online stays null.
            Assert.True(MultiplayerStage.Instance.Offline.activeSelf);
            Assert.Null(Multiplayer.online);
            Play.Do("touch ButtonPlayStage");
            Assert.True(Game.RunUntil(() => GameController.instance != null && GameController.instance.GameStarted, 60f), "the stage did not start");
            // No opponent line is made for the ride.
            Assert.Null(StageDistanceMultiplayerLine.Instance);
        }

        // ---- the steps ----

        /// <summary>
        /// Steers off the road: in a two-way ride a barrier crash with the bike's one life is the final crash.
        /// </summary>
        static void Crash()
        {
            // Two seconds of riding come first so the bike is moving; full tilt then reaches the
            // barrier within the 20 s allowed.
            Play.Wait(2f);
            Play.Do("tilt 1");
            Assert.True(Game.RunUntil(() => GameInterface.instance.reviveWindow.gameObject.activeSelf, 20f), "no revive window after the crash");
            // Tilt is reset so later steps do not keep steering off the road.
            Play.Do("tilt 0");
        }

        static void CrashAndSkip()
        {
            Crash();
            Play.Do("touch skipButton");
            // The skip shows the results at once, and callers rely on that without waiting.
            Assert.True(GameInterface.instance.resultWindow.activeSelf);
        }

        static ResultWindow Results()
        {
            return GameInterface.instance.resultWindow.GetComponent<ResultWindow>();
        }

        static StageSummary Summary()
        {
            // The true argument includes inactive objects, since the summary stays hidden until
            // the stage ends; Single() requires exactly one.
            return GameInterface.instance.GetComponentsInChildren<StageSummary>(true).Single();
        }

        /// <summary>
        /// The stage map after the menu tutorial, stage 1 picked: its ghost is searched for.
        /// </summary>
        static void OpenStageOne()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            // The daily bonus is collected, and the menu tutorial, race count and both ride
            // tutorials are marked as already done, so the way to the stage map is plain.
            PlayerPrefs.SetInt("MenuTutorialProgress", 2);
            PlayerPrefs.SetInt("racesPlayed", 2);
            foreach (string key in new[] { "tutorialAutoTilt", "tutorialNormalTilt" })
                PlayerPrefs.SetInt(key, 1);
            Play.Do("tap MenuController.OpenStageSelect");
            Play.Wait(1f);
            Play.Do("touch Stage0");
            // endSearch turns true once the ghost search is over, whether or not it found an
            // opponent; NoGhostOffline waits on it too.
            Assert.True(Game.RunUntil(() => Multiplayer.endSearch, 10f), "the search for a ghost did not end");
        }

        /// <summary>
        /// Online and signed in, the search ends with a bot from the multiplayer tables, shown on the stage menu.
        /// </summary>
        static string FindGhost()
        {
            OpenStageOne();
            Assert.True(Multiplayer.online.isMultiplayerReady());
            Assert.StartsWith("avatar", Multiplayer.online.getAvatar().name);
            Assert.True(MultiplayerStage.Instance.OnlinePlayer.activeSelf);
            Assert.Equal(Multiplayer.online.getName(), MultiplayerStage.Instance.NameOnlinePlayer.text);
            // The ghost's name is returned so callers can match it on the ride line and in the
            // summary.
            return Multiplayer.online.getName();
        }
    }
}
