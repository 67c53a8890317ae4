/*
 * Tests for the app's platform features run through the same scripted host: the app rater, the
 * weekly reset notification, the daily ride log with analytics, and the Drive table update. Runs
 * that should be online pass the `Online` reachability to `Fresh.Run`, and the others start
 * offline. Rater tests chain runs and use shared helpers: `SecondSession` seeds prefs so the boot
 * counts as a later session, `RideAndQuitToMenu` plays a short ride and waits for the menu, and
 * `ShowRater` combines them and checks the rater window appears. Tests that span restarts share
 * one path from `Fresh.NewDataPath` between runs.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using MIVEFEN.GoogleDriveAccess;
using MIVEFEN.GoogleDriveAccess.UI;
using MIVEFEN.Rater.Controller;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class PlatformTests
    {
        /// <summary>
        /// Reachability value passed as `Fresh.Run`'s third argument to start a run online.
        /// </summary>
        const string Online = "ReachableViaLocalAreaNetwork";

        // ---- B9 app rater ----

        [Fact]
        public void RaterShowsAfterTheConfiguredRidesAndEachAnswerIsSaved()
        {
            // Each answer gets its own run with no data path. The later test's runs share a path
            // instead, so an answer carries into the next session.
            Fresh.Run(RateLater, null, Online);
            Fresh.Run(RateLow, null, Online);
            Fresh.Run(RateHigh, null, Online);
        }

        static void RateLater()
        {
            ShowRater();
            Play.Do("touch RateLater");
            Assert.False(RaterManager.instance.raterWindow.activeSelf);
            // `Later` counts one skip and leaves `Rater` at 0, meaning no answer is saved.
            Assert.Equal(1, PlayerPrefs.GetInt("RaterSkips"));
            Assert.Equal(0, PlayerPrefs.GetInt("Rater"));
        }

        static void RateLow()
        {
            ShowRater();
            Play.Do("touch RateLow");
            Play.Wait(1);
            Assert.Equal(1, PlayerPrefs.GetInt("Rater"));
            // A low rating saves the answer but opens no store page; a high one opens the store
            // link after a short wait.
            Assert.Null(Application.LastOpenedUrl);
            Assert.True(MenuController.instance.popupOneButton.gameObject.activeSelf, "no thanks popup");
        }

        static void RateHigh()
        {
            ShowRater();
            Play.Do("touch RateHigh");
            Play.Wait(1.5f);
            Assert.Equal(1, PlayerPrefs.GetInt("Rater"));
            Assert.Equal("market://details?id=com.company.product", Application.LastOpenedUrl);
            Assert.True(MenuController.instance.popupOneButton.gameObject.activeSelf, "no thanks popup");
        }

        [Fact]
        public void RaterIsHeldBackInTheFirstSessionOfflineAndAfterASavedAnswer()
        {
            Fresh.Run(FirstSession, null, Online);
            // No reachability argument, so this run is offline.
            Fresh.Run(Offline);
            // The third `Later` and a low rating each get a data path shared with a following run,
            // which must show no rater after its ride.
            string data = Fresh.NewDataPath();
            Fresh.Run(LaterForTheThirdTime, data, Online);
            Fresh.Run(NoRaterAfterRide, data, Online);
            data = Fresh.NewDataPath();
            Fresh.Run(RateLow, data, Online);
            Fresh.Run(NoRaterAfterRide, data, Online);
        }

        static void FirstSession()
        {
            Play.Boot();
            RideAndQuitToMenu();
            // Without seeded prefs the boot is session 1, and the rater stays hidden after the
            // ride.
            Assert.Equal(1, Global.SessionsCount);
            Assert.False(RaterManager.instance.raterWindow.activeSelf);
        }

        static void Offline()
        {
            SecondSession();
            // The config is not fetched offline: the local parameters stand, and the rater needs the network.
            Assert.False(AppRaterController.ConfigReceived.Value);
            RideAndQuitToMenu();
            Assert.False(RaterManager.instance.raterWindow.activeSelf);
        }

        static void LaterForTheThirdTime()
        {
            // Two earlier skips are seeded, so this `Later` is the third, after which the skip
            // count reads -1.
            PlayerPrefs.SetInt("RaterSkips", 2);
            ShowRater();
            Play.Do("touch RateLater");
            Assert.Equal(-1, PlayerPrefs.GetInt("RaterSkips"));
        }

        static void NoRaterAfterRide()
        {
            Play.Boot();
            RideAndQuitToMenu();
            Assert.False(RaterManager.instance.raterWindow.activeSelf);
        }

        /// <summary>
        /// A second session online, a third ride, back to the menu: the rater window is up.
        /// </summary>
        static void ShowRater()
        {
            SecondSession();
            // The config shipped with the data is read at start.
            Assert.True(AppRaterController.ConfigReceived.Value);
            Assert.True(AppRaterController.debugConfigValid.Value);
            // Right after boot the rater cannot show yet; it appears only after the ride that
            // follows.
            Assert.False(RaterManager.instance.CanShow());
            RideAndQuitToMenu();
            Assert.True(RaterManager.instance.raterWindow.activeSelf, "the rater did not show");
        }

        static void SecondSession()
        {
            // Seeding `sessionsCount` as 1 and the accepted policy makes the boot a later session
            // past the privacy panel.
            PlayerPrefs.SetInt("sessionsCount", 1);
            PlayerPrefs.SetInt("PrivacyPolicy", 1);
            PlayerPrefs.Save();
            Play.Boot();
        }

        static void RideAndQuitToMenu()
        {
            Play.StartRide(Global.PlayModeType.one_line);
            Play.Do("tap GameInterface.MainMenu");
            // Leaving the ride through its menu button must reach the menu scene with a
            // controller, within 30 s.
            Assert.True(Game.RunUntil(() => EngineHost.ActiveSceneName == MenuScene.Name && MenuController.instance != null, 30f));
            Play.Wait(1);
        }

        // ---- B7 notifications ----

        [Fact]
        public void WeeklyResetNotificationIsScheduledAndTheCountdownPrints()
        {
            Fresh.Run(WeeklyReset);
        }

        static void WeeklyReset()
        {
            Play.Boot();
            // `Single` requires exactly one scheduled notification with id 0, the weekly reset;
            // its third argument is the translated leaderboard text.
            AndroidNotifications.Entry reset = AndroidNotifications.Scheduled.Single(n => n.Id == 0);
            Assert.Equal(Translations.Get("notification_leaderboard"), reset.Args[2]);
            // `RESET_TIME` holds a `DateTime.ToBinary` value as a string; decoded, it must fall on
            // a Sunday at hour 9.
            DateTime fire = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("RESET_TIME")));
            Assert.Equal(DayOfWeek.Sunday, fire.DayOfWeek);
            Assert.Equal(9, fire.Hour);
            Assert.Contains("resetTime: RESET IN ", Commands.Screen());
        }

        [Fact]
        public void ResetNotificationIsRemovedWhenTheResetHasCome()
        {
            Fresh.Run(ResetHasCome);
        }

        static void ResetHasCome()
        {
            Play.Boot();
            Assert.Contains(AndroidNotifications.Scheduled, n => n.Id == 0);
            // Back in the menu within the hour of the saved reset.
            PlayerPrefs.SetString("RESET_TIME", DateTime.Now.AddMinutes(-10).ToBinary().ToString());
            RideAndQuitToMenu();
            Assert.DoesNotContain(AndroidNotifications.Scheduled, n => n.Id == 0);
            // The default `""` lets a missing key and an empty value both pass.
            Assert.Equal("", PlayerPrefs.GetString("RESET_TIME", ""));
            Assert.Contains("resetTime: RESET IN ", Commands.Screen());
        }

        // The saved reset passed a day ago and the app stayed closed since: the next start clears it, the one
        // after schedules the next reset.
        [Fact]
        public void ResetLongPastIsClearedAndTheNextOneIsScheduled()
        {
            // Three runs on one data path. The first saves a reset from a day ago, the second
            // start only clears it, and the third schedules a reset later than now.
            string data = Fresh.NewDataPath();
            Fresh.Run(ResetPassedADayAgo, data);
            Fresh.Run(ResetIsCleared, data);
            Fresh.Run(ResetIsScheduled, data);
        }

        static void ResetPassedADayAgo()
        {
            Play.Boot();
            PlayerPrefs.SetString("RESET_TIME", DateTime.Now.AddDays(-1).ToBinary().ToString());
        }

        static void ResetIsCleared()
        {
            Game.Start();
            Assert.True(Game.RunUntil(() => MenuController.instance != null));
            Play.Wait(1);
            Assert.Equal("", PlayerPrefs.GetString("RESET_TIME", ""));
        }

        static void ResetIsScheduled()
        {
            Game.Start();
            Assert.True(Game.RunUntil(() => MenuController.instance != null));
            Play.Wait(1);
            Assert.Contains(AndroidNotifications.Scheduled, n => n.Id == 0);
            Assert.True(DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("RESET_TIME"))) > DateTime.Now);
        }

        // ---- B10 analytics and logging ----

        [Fact]
        public void RideIsLoggedToTheDailyFileAndTheRaterAnswerReachesAnalytics()
        {
            Fresh.Run(LogAndAnalytics, null, Online);
        }

        static void LogAndAnalytics()
        {
            SecondSession();
            Play.StartRide(Global.PlayModeType.time_challenge);
            Assert.True(Game.RunUntil(() => GameInterface.instance.reviveWindow.gameObject.activeInHierarchy, 200f));
            Play.Do("tap ReviveWindow.SkipRevive");
            // The log file is named after the current date in `yyyy-MM-dd` form, inside the
            // persistent data path.
            string log = Path.Combine(Application.persistentDataPath, DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
            Assert.StartsWith("Race ID 1 [time_challenge]", File.ReadAllText(log));
            // The logged distance uses two decimals; for example 123.456 appears as `Distance =
            // 123.46`.
            Assert.Contains("Distance = " + GameController.instance.distanceTravelled.ToString("F2"), File.ReadAllText(log));

            Play.Do("tap ResultWindow.Garage");
            Assert.True(Game.RunUntil(() => RaterManager.instance.raterWindow.activeSelf, 30f), "the rater did not show");
            Play.Do("touch RateLater");
            // `Single` also asserts that the `Later` answer is the only analytics event logged.
            GoogleAnalyticsV4.LoggedEvent e = GoogleAnalyticsV4.instance.Events.Single();
            Assert.Equal(("rater", "later", "none", 0L), (e.Category, e.Action, e.Label, e.Value));
        }

        // ---- B3 Drive tables ----

        [Fact]
        public void DriveTableUpdateEndsOnItsErrorPathWithTheTablesUnchanged()
        {
            Fresh.Run(DriveUpdate, null, Online);
        }

        static void DriveUpdate()
        {
            Play.Boot();
            Play.Do("scene DriveTables");
            TSVFileItem[] items = UnityEngine.Object.FindObjectsOfType<TSVFileItem>();
            // One list item must exist per table the manager knows, compared as sorted names.
            Assert.Equal(TSVManager.Instance.Files.Select(f => f.Key).OrderBy(n => n), items.Select(i => i.internalName).OrderBy(n => n));
            string name = items[0].internalName;
            // The first table's rows are captured as text before the update, for comparison after
            // the failure.
            string before = Rows(name);

            Play.Do("tap TSVFileItem.RefreshAction");
            // The refresh is still working right after the tap; 13 s later it has ended in
            // `Error`.
            Assert.Equal(FileUpdateStatus.Working, TSVManager.Instance.Files[name].status);
            Play.Wait(13);
            // No JWT params: the auth fails, the request times out and reports its failure.
            Assert.Equal(FileUpdateStatus.Error, TSVManager.Instance.Files[name].status);
            Assert.Equal(Color.red, items[0].statusIndicator.color);
            Assert.Contains("authStatusLabel: AuthFailed Reason: No JWT params", Commands.Screen());
            // After the failure no request is active, the modified date still reads `Never`, the
            // external table folder was never created and the rows match the snapshot.
            Assert.Equal(0, Requester.Instance.ActiveRequestCount);
            Assert.Equal("Never", items[0].lastModifiedDateDisplay.text);
            Assert.False(Directory.Exists(TSVManager.ExternalTSVPath));
            Assert.Equal(before, Rows(name));
        }

        [Fact]
        public void DriveTableUpdateFailsAtOnceOffline()
        {
            Fresh.Run(DriveOffline);
        }

        static void DriveOffline()
        {
            Play.Boot();
            Play.Do("scene DriveTables");
            Play.Do("tap TSVFileItem.RefreshAction");
            TSVFileItem item = UnityEngine.Object.FindObjectsOfType<TSVFileItem>()[0];
            // Offline, the refresh ends in `Error` at once, with no wait.
            Assert.Equal(FileUpdateStatus.Error, TSVManager.Instance.Files[item.internalName].status);
            Assert.Equal(Color.red, item.statusIndicator.color);
            Play.Do("tap Control.AuthAction");
            Play.Wait(0.1f);
            Assert.Contains("authStatusLabel: AuthFailed Reason: No net", Commands.Screen());
        }

        static string Rows(string table)
        {
            // Joins each row's debug string with newlines so a whole table can be compared as one
            // string.
            return string.Join("\n", TSVManager.Instance.LoadTSV(table).Select(r => r.DebugValsString()));
        }
    }
}
