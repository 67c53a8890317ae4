/*
 * Tests that drive the game's menu through a scripted host, one scenario per `[Fact]`. Each
 * scenario is a static method handed to `Fresh.Run`. Some tests run two scenarios against one path
 * from `Fresh.NewDataPath`, so the second session sees what the first one saved. Scenarios usually
 * start through `Returning`, then send named keys, taps, touches and drags with `Play.Do`. They
 * assert on `MenuController` panes, `PlayerPrefs`, leaderboard and profile `TextMesh` texts, and
 * the captured `Debug.Exceptions`. `RideToTheMenu` plays a steered ride until the crash and
 * returns its score, and the language tests set environment variables that they clear in
 * `finally`.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using Object = UnityEngine.Object;

namespace Program.Tests
{
    public class MenuTests
    {
        // M1: the daily bonus on the first pass, the panes, Escape back through each, and the exit popup.
        [Fact]
        public void MainMenuPanesGoBackOnEscapeAndTheExitPopupEndsTheApp()
        {
            Fresh.Run(MainMenu);
        }

        static void MainMenu()
        {
            // The returning player lands on the daily bonus pane, so the first Escape must dismiss
            // it and count one claimed reward before the main menu is reachable.
            Returning();
            MenuController menu = MenuController.instance;
            Assert.True(menu.paneDaily.activeSelf);
            Play.Do("key Escape");
            Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardCount"));
            Assert.True(menu.paneMainMenu.activeSelf);
            // Options and Shop are each opened and left with Escape, which must bring back the
            // main menu every time; the pane name is the assertion message.
            foreach (string pane in new[] { "Options", "Shop" })
            {
                Play.Do("tap MenuController.Open" + pane);
                Assert.False(menu.paneMainMenu.activeSelf, pane);
                Play.Do("key Escape");
                Assert.True(menu.paneMainMenu.activeSelf, pane);
            }
            // Stage select is reached through the garage, so Escape from it steps back to the
            // garage first and only a second Escape reaches the main menu.
            Play.Do("tap MenuController.OpenGarage");
            Play.Wait(1);
            Play.Do("tap MenuController.OpenStageSelect");
            Assert.True(menu.paneStageSelect.activeSelf);
            Play.Do("key Escape");
            Assert.True(menu.paneGarage.activeSelf);
            Play.Do("key Escape");
            Assert.True(menu.paneMainMenu.activeSelf);
            // Escape on the main menu raises the quit popup, a second Escape closes it, and the
            // third raises it again so the YES tap in the script below has a popup to act on.
            Play.Do("key Escape");
            Assert.Equal("ARE YOU SURE YOU WANT TO QUIT?", menu.popupTwoButtons.text.text);
            Play.Do("key Escape");
            Assert.False(menu.popupTwoButtons.gameObject.activeSelf);
            Play.Do("key Escape");
            // YES ends the game: the host says so and reads no more commands
            StringWriter output = new StringWriter();
            // The script holds two commands; the options pane staying closed shows that the line
            // after the quit was never run.
            Commands.RunScript(new StringReader("tap MenuController.TwoButtonPopupLeft\ntap MenuController.OpenOptions\n"), output);
            Assert.True(EngineHost.HasQuit);
            Assert.Equal("the game has quit", output.ToString().Trim());
            Assert.False(menu.paneOptions.activeSelf);
            Assert.Empty(Debug.Exceptions);
        }

        // M2: session one walks the hands to the first stage (Escape held back meanwhile); the next session ends
        // the tutorial with the starter gift.
        [Fact]
        public void FirstSessionTutorialLeadsToTheFirstStageAndTheNextEndsIt()
        {
            // Both sessions share this data path, so the tutorial progress saved by the first is
            // what the second continues from.
            string data = Fresh.NewDataPath();
            Fresh.Run(TutorialFirstSession, data);
            Fresh.Run(TutorialSecondSession, data);
        }

        static void TutorialFirstSession()
        {
            // This boot has no seeded prefs, unlike `Returning`, so it is a first session and the
            // menu tutorial starts.
            Play.Boot();
            Assert.Equal("en", PlayerPrefs.GetString("lang"));
            Play.Do("touch DailyBonusButton0");
            Assert.NotNull(GameObject.Find("handGarage"));
            // While the tutorial hands are up, Escape must not raise the quit popup.
            Play.Do("key Escape");
            Assert.False(MenuController.instance.popupTwoButtons.gameObject.activeSelf);
            Play.Do("tap MenuController.OpenGarage");
            Play.Wait(1);
            // `GameObject.Find` only finds active objects, so null here means no play-menu hand is
            // showing yet in the garage.
            Assert.Null(GameObject.Find("handPlayMenu"));
            Play.Do("tap MenuController.OpenStageSelect");
            Play.Wait(3);
            Assert.NotNull(GameObject.Find("handStageMode"));
            Play.Do("tap StageMenu.SelectStoryMode");
            Play.Wait(0.1f);
            Assert.NotNull(GameObject.Find("handPlay"));
            // After the first session's walk to the story mode play hand, tutorial progress is 1;
            // the next session must raise it to 2.
            Assert.Equal(1, PlayerPrefs.GetInt("MenuTutorialProgress"));
            Assert.Empty(Debug.Exceptions);
            Commands.Run("quit");
        }

        static void TutorialSecondSession()
        {
            Game.Start();
            // The second session starts through `Game.Start` instead of `Play.Boot`. It waits up
            // to 30 s for the privacy policy panel and accepts it, then waits up to 60 s for the
            // main menu.
            Assert.True(Game.RunUntil(() => GameObject.Find("PrivacyPolicyPanel") != null, 30f));
            Play.Do("tap Loader.PPPlay");
            Assert.True(Game.RunUntil(() => MenuController.instance != null && MenuController.instance.paneMainMenu.activeSelf, 60f));
            Assert.Equal(2, PlayerPrefs.GetInt("MenuTutorialProgress"));
            Assert.Equal(1, PlayerPrefs.GetInt("ClaimedStarterGift"));
            Assert.False(Global.menuTutorialRunning);
        }

        // M19: steering and acceleration are written when the pane closes; sliders set music and graphics; all stay
        // after a restart.
        [Fact]
        public void OptionsChangedStayAfterARestart()
        {
            // Two sessions on one data path: the first changes the options and quits, the second
            // checks them after a fresh start.
            string data = Fresh.NewDataPath();
            Fresh.Run(ChangeOptions, data);
            Fresh.Run(OptionsAfterRestart, data);
        }

        static void ChangeOptions()
        {
            // `Returning` seeds prefs only when `sessionsCount` is missing, so the restart session
            // in this test keeps the values saved here.
            Returning();
            Play.Do("key Escape");
            Play.Do("tap MenuController.OpenOptions");
            Play.Do("tap OptionsController.ToggleSteering");
            Play.Do("tap OptionsController.ToggleAcceleration");
            // Drags far longer than the bar pin each slider to an end: graphics at the top
            // (quality level 4), music at zero.
            Play.Do("drag SliderButton_graphics 2000 0");
            Play.Do("drag SliderButton_music -2000 0");
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            Assert.Equal(0f, PlayerPrefs.GetFloat("musicValue", -1f));
            // Steering and acceleration are not in the prefs yet; they appear only once the back
            // button closes the pane.
            Assert.False(PlayerPrefs.All.ContainsKey("steering"));
            Play.Do("touch buttonBack");
            Assert.Equal(1, PlayerPrefs.GetInt("steering"));
            Assert.Equal(1, PlayerPrefs.GetInt("acceleration"));
            Commands.Run("quit");
        }

        static void OptionsAfterRestart()
        {
            Returning();
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            Play.Do("key Escape");
            Play.Do("tap MenuController.OpenOptions");
            Play.Wait(0.1f);
            OptionsController options = MenuController.instance.paneOptions.GetComponent<OptionsController>();
            Assert.Equal("BUTTONS", options.textSteering.text);
            Assert.Equal("MANUAL", options.textAcceleration.text);
            // `Single` throws unless exactly one slider is in graphics mode.
            Slider graphics = Object.FindObjectsOfType<Slider>().Single(s => s.sliderMode == Slider.SliderMode.graphics);
            // After the restart, the graphics slider button must sit at the bar renderer's right
            // edge, compared to 3 decimal places, matching the saved top quality.
            Assert.Equal(graphics.sliderBar.GetComponent<Renderer>().bounds.max.x, graphics.sliderButton.transform.position.x, 3);
        }

        // M4/M8: confirming the buy popup runs its confirm action alone; Escape on it runs the cancel.
        [Fact]
        public void BuyPopupConfirmRunsTheConfirmAndNotTheCancel()
        {
            Fresh.Run(BuyPopupConfirm);
        }

        /// <summary>
        /// Static counters for the buy popup callbacks; only `BuyPopupConfirm` touches them, and
        /// its asserts read running totals across both popups it opens.
        /// </summary>
        static int confirmed, cancelled;

        static void BuyPopupConfirm()
        {
            Returning();
            Play.Do("key Escape");
            MenuController.instance.ShowBuyPopup("buy this scene", 0, () => confirmed++, () => cancelled++);
            Play.Do("tap MenuController.BuyPopupConfirm");
            // A confirm tap runs the confirm action once and leaves the cancel action unrun.
            Assert.Equal((1, 0), (confirmed, cancelled));
            Assert.False(MenuController.instance.popupBuy.gameObject.activeSelf);
            MenuController.instance.ShowBuyPopup("buy this scene", 0, () => confirmed++, () => cancelled++);
            // Escape on the second popup runs only the cancel action, so the totals become one
            // each.
            Play.Do("key Escape");
            Assert.Equal((1, 1), (confirmed, cancelled));
        }

        // M20: the options' language button lists English first; Spanish switches the menu's texts.
        [Fact]
        public void ChoosingSpanishChangesTheMenuTexts()
        {
            Fresh.Run(ChooseSpanish);
        }

        static void ChooseSpanish()
        {
            Returning();
            Play.Do("key Escape");
            Play.Do("tap MenuController.OpenOptions");
            Play.Do("tap OptionsController.ToggleLanguage");
            LanguagePopup popup = MenuController.instance.optionsLanguage.GetComponent<LanguagePopup>();
            // The first three language buttons are checked in order, and Spanish sits at index 6
            // of the list.
            Assert.Equal(new[] { "en", "en2", "de" }, popup.buttons.Take(3).Select(b => b.lang));
            Assert.Equal("es", popup.buttons[6].lang);
            // Touching the seventh button (`LanguageBtn6`) saves `es`, closes the popup and
            // rewrites the back button and acceleration texts in Spanish.
            Play.Do("touch LanguageBtn6");
            Assert.Equal("es", PlayerPrefs.GetString("lang"));
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal("ATRÁS", MenuController.instance.buttonBack.GetComponentInChildren<TextMesh>().text);
            Assert.Equal("AUTOMÁTICA", MenuController.instance.paneOptions.GetComponent<OptionsController>().textAcceleration.text);
        }

        // M20: a language whose resource is left blank in the settings reads the main resource.
        [Fact]
        public void LanguageWithABlankResourceReadsTheMainOne()
        {
            // Builds a private copy of the shipped `Resources` folder, keeping its subfolder
            // layout, so the settings can be edited without touching the shipped files.
            string resources = Fresh.NewDataPath();
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(resources, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string settings = Path.Combine(resources, "LocalizationSettings.json");
            // The English entry's `resourceId` is blanked by exact text replacement, which relies
            // on the settings file spelling it with one space after the colon.
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("\"resourceId\": \"en\"", "\"resourceId\": \"\""));
            // A main resource made from the English file makes the expected fallback text `BACK`.
            File.Copy(Path.Combine(resources, "Languages", "langres-en.json"), Path.Combine(resources, "Languages", "langres-main.json"));
            // The engine reads resources from this folder while `MainResource` runs; `finally`
            // unsets the variable so later tests read the shipped resources again.
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", resources);
            try
            {
                Fresh.Run(MainResource);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
            }
        }

        static void MainResource()
        {
            Returning();
            Assert.Equal("BACK", Translations.Get("button_back"));
        }

        // M20: on a Spanish device the menu starts in English, the popup offers Spanish second, the legacy texts
        // follow the device.
        [Fact]
        public void OnASpanishDeviceSpanishIsOfferedSecond()
        {
            Fresh.Run(SpanishDevice);
        }

        static void SpanishDevice()
        {
            // The device language is set before boot and unset in `finally`, even when an
            // assertion fails, so other tests boot with the default.
            Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", "Spanish");
            try
            {
                Play.Boot();
                Play.Do("touch DailyBonusButton0");
                Assert.Equal("BACK", Translations.Get("button_back"));
                Play.Do("tap MenuController.OpenOptions");
                Play.Do("tap OptionsController.ToggleLanguage");
                LanguagePopup popup = MenuController.instance.optionsLanguage.GetComponent<LanguagePopup>();
                // On a Spanish device the list puts `es` second, between `en` and `en2`. Compare
                // `ChooseSpanish`, where `en2` is second.
                Assert.Equal(new[] { "en", "es", "en2" }, popup.buttons.Take(3).Select(b => b.lang));
                // `Translations` still gives English while the `Lang` texts follow the device and
                // read Spanish.
                Assert.Equal("ATRÁS", Lang.instance.back);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE", null);
            }
        }

        // M21: signed in online, a one-way ride's score is reported and the leaderboard lists it; achievements open.
        [Fact]
        public void ScoreOfARideShowsInTheLeaderboard()
        {
            // The third argument starts the run with local-network reachability; without it, as in
            // `SignInOnceOnline`, the run starts offline.
            Fresh.Run(ScoreOfARide, null, "ReachableViaLocalAreaNetwork");
        }

        static void ScoreOfARide()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            int score = RideToTheMenu();
            // The ride's score must be the value the platform holds for the one-way board.
            Assert.Equal(score, Local.Scores["LEADERBOARD_ID_ONE_WAY"]);
            // `N0` groups thousands in the current culture, so a score of 4321 shows as `LOCAL
            // USER - 4,321`; rows with no entry read `NONE`.
            Assert.Equal("LOCAL USER - " + score.ToString("N0"), Row(0));
            Assert.Equal("NONE", Row(1));
            Play.Do("tap MainMenuController.Achievments");
            Assert.Equal(1, Local.AchievementsUIShown);
            Assert.Empty(Debug.Exceptions);
        }

        // M21: offline the leaderboard button says so; once online it signs in and opens the (empty) board.
        [Fact]
        public void LeaderboardButtonSignsInOnceOnline()
        {
            Fresh.Run(SignInOnceOnline);
        }

        static void SignInOnceOnline()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            // Offline, the leaderboard button shows the no-connection popup and leaves the user
            // signed out.
            Play.Do("tap MainMenuController.LeaderBoards");
            Assert.Equal("NO INTERNET CONNECTION", MenuController.instance.popupOneButton.text.text);
            Assert.False(Social.localUser.authenticated);
            Play.Do("tap MenuController.CloseOneButtonPopup");
            // After `net on` the same button signs in, saving `gpsLoginSuccess` as 1, and the
            // board opens with no rows.
            Play.Do("net on");
            Play.Do("tap MainMenuController.LeaderBoards");
            Play.Wait(1);
            Assert.Equal(1, PlayerPrefs.GetInt("gpsLoginSuccess"));
            Assert.Equal("NONE", Row(0));
            Assert.Empty(Debug.Exceptions);
        }

        // M21: the arrow opens the two-way board; a row queued for update is shown.
        [Fact]
        public void TheLeaderboardsArrowOpensTheTwoWayBoardAndARowUpdateIsShown()
        {
            Fresh.Run(OtherBoard, null, "ReachableViaLocalAreaNetwork");
        }

        static void OtherBoard()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            // the platform holds the player's two-way score
            Local.Scores["LEADERBOARD_ID_TWO_WAY"] = 4321;
            Play.Do("tap MainMenuController.LeaderBoards");
            Play.Wait(1);
            Assert.Equal("NONE", Row(0));
            Play.Do("tap GPSManager.PreviousLeaderboard");
            Play.Wait(1);
            Assert.Equal("LOCAL USER - 4,321", Row(0));

            // Queues a row for slot 1; a tenth of a second later `Row(1)` shows the name and the
            // grouped score.
            LeaderboardUI.instance.AddFieldToUpdate(1, "RIDER", 1200, 2, false);
            Play.Wait(0.1f);
            Assert.Equal("RIDER - 1,200", Row(1));
        }

        // M21: a stage time over three and a half minutes is reported whole.
        [Fact]
        public void AStageTimeOverThreeAndAHalfMinutesIsReportedWhole()
        {
            Fresh.Run(LongStageTime, null, "ReachableViaLocalAreaNetwork");
        }

        static void LongStageTime()
        {
            Play.Boot();
            Assert.True(GPSManager.instance.IsLoggedIn());
            // stage 1 in 300 s on the first bike (id 0) of power 105: time x100, then bike and power in five digits
            GPSManager.instance.SetLeaderboardMultiplayer(1, 300f, 0, 105);
            // Traced: 300 s × 100 = 30000, and bike 0 with power 105 in five digits gives 00105.
            // Joined, that is 3000000105, which needs a `long`.
            Assert.Equal(3000000105L, Local.Scores["LEADERBOARD_ID_STAGE_1"]);
        }

        // M22: the profile shows the saved records of the ride played; the chosen avatar is saved.
        [Fact]
        public void ProfileShowsTheRecordsAndSavesTheAvatar()
        {
            Fresh.Run(Profile);
        }

        static void Profile()
        {
            Returning();
            Play.Do("key Escape");
            // Escape first dismisses the daily bonus pane, then a scored ride ends back in the
            // menu so the profile has records to show.
            int score = RideToTheMenu();
            Play.Do("tap LeaderboardUI.ShowPlayerProfile");
            Play.Wait(0.1f);
            // Each profile field must equal the saved pref formatted the same way; for example a
            // `distanceTravelled` of 12.34 reads `12.3 km`.
            Assert.Equal(score.ToString(), ProfileText("_OneWayScore"));
            Assert.Equal(PlayerPrefs.GetFloat("distanceTravelled", 0f).ToString("0.0 km"), ProfileText("_TotalDistance"));
            Assert.Equal(PlayerPrefs.GetInt("crashesTotal", 0).ToString(), ProfileText("_TotalCrashes"));
            // The steered ride ends in a crash, so the crash total cannot be zero.
            Assert.NotEqual("0", ProfileText("_TotalCrashes"));
            Assert.Equal("CAR1", ProfileText("_FavouriteCar"));
            Play.Do("touch ButtonAvatar");
            Play.Do("touch AvatarButton2");
            Play.Do("tap AvatarPopup.SaveChoosen");
            Assert.Equal(2, PlayerPrefs.GetInt("PlayerAvatarID"));
            // Escape closes the profile; `GameObject.Find` skips inactive objects, so null means
            // it is no longer shown.
            Play.Do("key Escape");
            Assert.Null(GameObject.Find("PlayerProfile"));
        }

        /// <summary>
        /// A returning player (tutorial seen, policy accepted, English) starts the app: the daily bonus is up.
        /// </summary>
        static void Returning()
        {
            // Seeds a returning player only on the first run of a data path; a later run on the
            // same path keeps whatever the earlier session saved.
            if (!PlayerPrefs.All.ContainsKey("sessionsCount"))
            {
                PlayerPrefs.SetInt("sessionsCount", 1);
                PlayerPrefs.SetInt("PrivacyPolicy", 1);
                PlayerPrefs.SetString("lang", "en");
                PlayerPrefs.Save();
            }
            Play.Boot();
            // Half a second of game time lets the daily bonus pane come up before the scenario
            // starts.
            Play.Wait(0.5f);
        }

        /// <summary>
        /// A one-way ride steered into the traffic, the revive skipped, then the garage button back to the menu;
        /// returns the ride's score.
        /// </summary>
        static int RideToTheMenu()
        {
            Play.StartRide(Global.PlayModeType.one_line);
            // `Steer` runs at every check, so the bike keeps turning toward traffic until the
            // revive window shows a crash, for up to 300 s.
            Assert.True(Game.RunUntil(() => { Steer(); return GameInterface.instance.reviveWindow.gameObject.activeSelf; }, 300f), "no crash");
            Play.Do("tap ReviveWindow.SkipRevive");
            Assert.True(Game.RunUntil(() => GameInterface.instance.resultWindow.activeSelf, 30f), "no results");
            // The score is read once the results window is up; the cast to `int` drops any
            // fraction.
            int score = (int)GameController.instance.score;
            Play.Wait(10);
            Play.Do("tap ResultWindow.Garage");
            // The menu counts as loaded only when `MenuController` exists and has a current pane,
            // within 60 s.
            Assert.True(Game.RunUntil(() => MenuController.instance != null && MenuController.instance.PaneCurrent != null, 60f), "no menu");
            Play.Wait(2);
            return score;
        }

        /// <summary>
        /// Tilts toward the lane of the nearest traffic car ahead.
        /// </summary>
        static void Steer()
        {
            Transform bike = GameController.instance.playerObj.transform;
            // Only cars with a larger x than the bike count as ahead; the one with the smallest
            // such x is picked.
            TrafficCar next = Object.FindObjectsOfType<TrafficCar>().Where(c => c.transform.position.x > bike.position.x)
                .OrderBy(c => c.transform.position.x).FirstOrDefault();
            // Tilt is half the z gap, clamped to ±1. A bike at z 0 and a car at z 3 give -1.5,
            // clamped to -1. With no car ahead the tilt is 0.
            float tilt = next == null ? 0f : Mathf.Clamp((bike.position.z - next.transform.position.z) / 2f, -1f, 1f);
            // Invariant culture keeps a `.` decimal point in the command whatever the machine's
            // locale.
            Commands.Run("tilt " + tilt.ToString(CultureInfo.InvariantCulture));
        }

        static string Row(int index)
        {
            // `Find` returns null when the board or the `fieldN/name_txt` child is missing, so a
            // missing row throws here instead of returning text.
            return GameObject.Find("Leaderboard").transform.Find("field" + index + "/name_txt").GetComponent<TextMesh>().text;
        }

        static string ProfileText(string field)
        {
            // Reads a named child's text under the active `PlayerProfile` object; it throws if the
            // profile is not shown.
            return GameObject.Find("PlayerProfile").transform.Find(field).GetComponent<TextMesh>().text;
        }
    }
}
