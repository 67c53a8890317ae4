/*
 * The tests drive the daily login bonus and the daily race through taps and touches sent by
 * Play.Do. BootWith writes PlayerPrefs between Game.Start and the menu, so a boot sees dates and
 * counts from earlier days, always written relative to DateTime.Now or DateTime.Today. A race test
 * picks a race id, rides it to the summary, checks coins and saved progress, and then uses Claim
 * to go back to the menu quest pane. Soft reads any balance from ShopManager.
 */
using System;
using Host;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The daily login bonus (M13) and the daily race: its start (M14) and its result (M15). Dates come from the
    /// clock, so a test moves the saved dates instead of waiting.
    /// </summary>
    public class DailyTests
    {
        // ---- M13 daily login bonus ----

        [Fact]
        public void FirstDayClaimCreditsDayOneAndTheNextDayDayTwo()
        {
            // Both runs share this folder, so NextDay boots on the dailyRewardCount and
            // dailyLastDate that FirstDay saved.
            string path = Fresh.NewDataPath();
            Fresh.Run(FirstDay, path);
            Fresh.Run(NextDay, path);
        }

        static void FirstDay()
        {
            Play.Boot();
            Assert.True(MenuController.instance.paneDaily.activeSelf, "the first session opens the daily bonus");
            decimal soft = Soft();
            // Claiming day one credits 100 soft, sets the count to 1 and closes the pane.
            Play.Do("touch DailyBonusButton0");
            Assert.Equal(soft + 100, Soft());
            Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardCount"));
            Assert.False(MenuController.instance.paneDaily.activeSelf);
            // Quitting here saves PlayerPrefs, as Fresh's own quit does after the body returns.
            EngineHost.Quit();
        }

        static void NextDay()
        {
            Game.Start();
            // The date is written after Start but before any frame reaches the menu, so the boot
            // takes yesterday as the last claim.
            PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-1).ToString());
            Assert.True(Game.RunUntil(() => MenuController.instance != null, 60f));
            // This is the second session, so the privacy policy has to be accepted before the
            // bonus pane shows.
            Play.Do("tap Loader.PPPlay");
            Assert.True(Game.RunUntil(() => GameObject.Find("Loader") == null && MenuController.instance.paneDaily.activeSelf, 60f), "the next day opens the daily bonus");
            decimal soft = Soft();
            // Button index 1 is day two, which credits 200 and raises the count to 2.
            Play.Do("touch DailyBonusButton1");
            Assert.Equal(soft + 200, Soft());
            Assert.Equal(2, PlayerPrefs.GetInt("dailyRewardCount"));
        }

        [Fact]
        public void AMissedDayStartsAgainAtDayOneWithoutTheCombo()
        {
            Fresh.Run(MissedDay);
        }

        static void MissedDay()
        {
            BootWith(() =>
            {
                // The last claim was two days ago, so a day was missed. The count of 3 would
                // otherwise make today day four.
                PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-2).ToString());
                PlayerPrefs.SetInt("dailyRewardCount", 3);
                PlayerPrefs.SetInt("dailyComboCount", 1);
            });
            decimal soft = Soft();
            // Day four's button now credits nothing. Day one's button credits 100, sets the count
            // back to 1 and clears the combo.
            Play.Do("touch DailyBonusButton3");
            Assert.Equal(soft, Soft());
            Play.Do("touch DailyBonusButton0");
            Assert.Equal(soft + 100, Soft());
            Assert.Equal(1, PlayerPrefs.GetInt("dailyRewardCount"));
            Assert.Equal(0, PlayerPrefs.GetInt("dailyComboCount"));
        }

        [Fact]
        public void TheComboMultiplierRaisesCoinsButNotTheBikeGiven()
        {
            Fresh.Run(Combo);
        }

        static void Combo()
        {
            // five weeks claimed in a row: 1.5 times the coins; day 5 gives the second bike
            BootWith(() =>
            {
                // With four days claimed, today is day five, which is button index 4.
                PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-1).ToString());
                PlayerPrefs.SetInt("dailyRewardCount", 4);
                PlayerPrefs.SetInt("dailyComboCount", 5);
            });
            // Day one's 100 coins show as 150, which is 1.5 times the coins. Day five shows the
            // second bike's name, and claiming it unlocks only index 1, so the multiplier gives no
            // extra bike.
            Assert.Equal("150", Button(0).rewardText.text);
            Assert.Equal(CarsData.instance.cars[1].displayName, Button(4).rewardText.text);
            Play.Do("touch DailyBonusButton4");
            Assert.True(CarsData.carsInfo[1].available);
            Assert.False(CarsData.carsInfo[2].available);
        }

        [Fact]
        public void ABikeOnTheCyclesLastDayStillRaisesTheCombo()
        {
            Fresh.Run(LastDayBike);
        }

        static void LastDayBike()
        {
            BootWith(() =>
            {
                PlayerPrefs.SetString("dailyLastDate", DateTime.Now.AddDays(-1).ToString());
                // Six days claimed make today the seventh, which is button index 6.
                // dailyComboCount is left unset, so it reads 0.
                PlayerPrefs.SetInt("dailyRewardCount", 6);
            });
            // the remote table gives the third bike on day 7
            string table = System.IO.Path.Combine(Application.persistentDataPath, "daily.tsv");
            // The table has a title line, a note line and a column line, followed by seven days.
            // Day 7 has daily_motor_id 2, and week_multiplier is 0.1 for every day.
            System.IO.File.WriteAllText(table, "daily_rewards\nnote\nid\tdaily_soft\tdaily_hard\tdaily_motor_id\tweek_multiplier\n" +
                "1\t100\t0\t0\t0.1\n2\t200\t0\t0\t0.1\n3\t0\t5\t0\t0.1\n4\t300\t0\t0\t0.1\n5\t0\t0\t1\t0.1\n6\t500\t0\t0\t0.1\n7\t0\t0\t2\t0.1\n");
            InGameTSVManager.instance.GenerateDailyRewards("file://" + table);
            // Half a second of play passes before the touch, which gives the table load time to
            // finish.
            Play.Wait(0.5f);
            Play.Do("touch DailyBonusButton6");
            Assert.True(CarsData.carsInfo[2].available);
            // The combo rises from 0 to 1 after the seventh day, even though that day's reward is
            // a bike.
            Assert.Equal(1, PlayerPrefs.GetInt("dailyComboCount"));
        }

        // ---- M14 daily race start ----

        [Fact]
        public void DailyRaceStartsFromTheMenuWithADrawnBikeAndRace()
        {
            Fresh.Run(RaceStart);
        }

        static void RaceStart()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            DailyQuest quest = GameObject.Find("DailyQuest").GetComponent<DailyQuest>();
            // Once day one is claimed, the quest shows 0 of 3 wins and its play button.
            Assert.Equal("0/3", quest.progressBarText.text);
            Assert.True(quest.play.activeSelf);
            // No race id is given, so the ride uses the race the game drew.
            StartDailyRace();

            DailyQuestMissionInfo info = DailyQuestsManager.GetDailyQuestMissionInfo();
            // The drawn bike is one of the first three, and idAi is 0.
            Assert.Contains(info.carId, new[] { "Car1", "Car2", "Car3" });
            Assert.Equal(0, info.dailyQuestRaceInfo.idAi);
            Assert.Equal(Global.PlayModeType.daily_race, Global.playModeType);
            // stageMapId indexes Game.RideScenes, which gives the scene the ride loads.
            Assert.Equal(Game.RideScenes[info.dailyQuestRaceInfo.stageMapId], EngineHost.ActiveSceneName);
            Assert.Equal(info.carId, GameController.instance.playerObj.carName);
            // The finish distance of the time gate comes from the drawn race.
            Assert.Equal(info.dailyQuestRaceInfo.finishDistance, GameController.instance.timeGateController._FinishDistance);
            // lockTime holds tomorrow's midnight as a string. dailyStarted is 1 while a race is
            // under way, and RaceWon shows it back at 0 after the summary.
            Assert.Equal(DateTime.Today.AddDays(1).ToString(), PlayerPrefs.GetString("lockTime"));
            Assert.Equal(1, PlayerPrefs.GetInt("dailyStarted"));
        }

        // ---- M15 daily race result ----

        [Fact]
        public void AWonDailyRaceEndsInTheSummaryWithRewardsCreditedAndProgressSaved()
        {
            Fresh.Run(RaceWon);
        }

        static void RaceWon()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            decimal soft = Soft();
            // Race id 4 replaces the drawn race, and the ride ends in the summary.
            DailyQuestSummaryController summary = RideDailyRace(WrongWayRace);

            Assert.Equal(LocalizationManager.GetText("daily_quest"), summary.dailyQuest.text);
            int cash = int.Parse(summary.CashEarnTextMesh.text);
            // Besides the race cash parsed from the summary, 200 is credited for the win, and the
            // total text shows the new balance.
            Assert.Equal(soft + 200 + cash, Soft());
            Assert.Equal(Soft().ToString(), summary.TotalCashTextMesh.text);
            // The key ends with the string form of DateTime.Now.Date, so it is today's progress. A
            // win leaves the cooldown string empty.
            Assert.Equal(1, PlayerPrefs.GetInt("dailyProgress" + DateTime.Now.Date));
            Assert.Equal(0, PlayerPrefs.GetInt("dailyStarted"));
            Assert.Equal(string.Empty, PlayerPrefs.GetString("dateTimeCoolDownInString"));

            // the video doubles the cash
            Assert.True(summary.videoButtonDoubleSoft.canWatchVideo.activeSelf);
            Play.Do("touch videoButtonDoubleSoft");
            // The video credits the race cash a second time, which makes the total soft + 200 + 2
            // × cash.
            Assert.Equal(soft + 200 + 2 * cash, Soft());
            Assert.True(summary.videoButtonDoubleSoft.videoWatched.activeSelf);

            DailyQuest menuQuest = Claim();
            // Back in the menu, the quest shows one of three wins.
            Assert.Equal("1/3", menuQuest.progressBarText.text);
        }

        [Fact]
        public void ALostDailyRaceGivesNoRewardAndStartsTheCooldown()
        {
            Fresh.Run(RaceLost);
        }

        static void RaceLost()
        {
            Play.Boot();
            Play.Do("touch DailyBonusButton0");
            decimal soft = Soft();
            // the one-wheel race ridden without one wheel
            DailyQuestSummaryController summary = RideDailyRace(OneWheelRace);

            // A loss shows a different quest text and credits only the race cash, with no 200.
            Assert.Equal(LocalizationManager.GetText("daily_quest_new2"), summary.dailyQuest.text);
            Assert.Equal(soft + int.Parse(summary.CashEarnTextMesh.text), Soft());
            Assert.Equal(0, PlayerPrefs.GetInt("dailyProgress" + DateTime.Now.Date));
            DateTime cooldown = DateTime.Parse(PlayerPrefs.GetString("dateTimeCoolDownInString"));
            // The cooldown was saved about ten minutes after the race ended. Time has passed since
            // then, so the check allows nine to ten minutes from now.
            Assert.InRange(cooldown, DateTime.Now.AddMinutes(9), DateTime.Now.AddMinutes(10));

            DailyQuest menuQuest = Claim();
            // During the cooldown the menu shows the countdown in place of the play button.
            Assert.False(menuQuest.play.activeSelf);
            Assert.True(menuQuest.countDownBig.activeSelf);
        }

        [Fact]
        public void TheDaysLastWinGrantsTheMaxRewardOfTheRow()
        {
            Fresh.Run(LastWin);
        }

        static void LastWin()
        {
            // the seventh day of the row, two races of three won today: the row's seventh max reward is the third bike
            BootWith(() =>
            {
                // Today's date as the last claim means no login bonus is waiting. The row began
                // six days ago with six winning days, and two of today's three races are won, so
                // this win finishes the day and the row's seventh day.
                PlayerPrefs.SetString("dailyLastDate", DateTime.Now.ToString());
                PlayerPrefs.SetString("rowStartDateInString", DateTime.Today.AddDays(-6).ToString());
                PlayerPrefs.SetInt("WinDayInRowProgress", 6);
                PlayerPrefs.SetInt("dailyProgress" + DateTime.Now.Date, 2);
            });
            decimal soft = Soft();
            decimal hard = Soft(ShopManager.CurrencyType.hard);
            DailyQuestSummaryController summary = RideDailyRace(WrongWayRace);

            // On top of the race cash, the day's last win credits 500 soft and 5 hard and unlocks
            // the third bike. Index 6 of DailyMaxReward is the seventh day.
            Assert.Equal(soft + 500 + int.Parse(summary.CashEarnTextMesh.text), Soft());
            Assert.Equal(hard + 5, Soft(ShopManager.CurrencyType.hard));
            Assert.True(CarsData.carsInfo[2].available);
            Assert.Equal((int)DailyMaxRewardEnum.Bike, PlayerPrefs.GetInt("DailyMaxReward6"));
            Assert.Equal(7, PlayerPrefs.GetInt("WinDayInRowProgress"));
            // The max reward panel may show some time after the summary, so the check polls for up
            // to five seconds.
            Assert.True(Game.RunUntil(() => summary.dailyMaxRewardsController.gameObject.activeSelf, 5f));
            Assert.True(summary.dailyMaxRewardsController.maxRewarGameObjects[6].GetComponent<DailyMaxRewardController>().bike.activeSelf);

            DailyQuest menuQuest = Claim();
            // After the third win of the day, the quest hides its play button.
            Assert.False(menuQuest.play.activeSelf);
        }

        // ---- steps ----

        const int OneWheelRace = 2;
        /// <summary>
        /// These race ids are passed to the game's test entry in StartDailyRace.
        /// </summary>
        const int WrongWayRace = 4;

        /// <summary>
        /// Starts the app on saved data the step sets (a player's earlier days), then runs to the menu.
        /// </summary>
        static void BootWith(Action saved)
        {
            // The step runs between Start and the first frames, so the saved values are in place
            // before boot reads them.
            Game.Start();
            saved();
            // The Loader has to be gone as well, so a later session's privacy panel does not stand
            // in the way.
            Assert.True(Game.RunUntil(() => MenuController.instance != null && GameObject.Find("Loader") == null, 120f), "boot did not reach the main menu");
        }

        /// <summary>
        /// From the main menu's daily quest, the day's race as a player starts it (ride tutorials done); a race
        /// id given replaces the drawn race through the game's own test entry before the ride loads.
        /// </summary>
        static void StartDailyRace(int race = -1)
        {
            // Mathf.Max keeps a saved count that is higher than 2.
            PlayerPrefs.SetInt("racesPlayed", Mathf.Max(PlayerPrefs.GetInt("racesPlayed", 0), 2));
            foreach (string key in new[] { "tutorialAutoTilt", "tutorialAutoButtons", "tutorialAutoSwipe", "tutorialNormalTilt", "tutorialNormalButtons", "tutorialNormalSwipe" })
                PlayerPrefs.SetInt(key, 1);
            Play.Do("tap DailyQuest.PlayDailyQuest");
            // The race is replaced after the tap but before frames run, so the ride loads race id
            // race with Car1.
            if (race >= 0)
                DailyQuestsManager.GetNewDailyQuestMissionInfoTests(race, "Car1");
            // A negative id keeps the drawn race, and the check waits up to 60 seconds for
            // GameStarted.
            Assert.True(Game.RunUntil(() => GameController.instance != null && GameController.instance.GameStarted, 60f), "the ride did not start");
        }

        static DailyQuestSummaryController RideDailyRace(int race)
        {
            StartDailyRace(race);
            // The summary is taken from GameInterface before the ride ends. RunUntil then polls
            // whether it is active.
            DailyQuestSummaryController summary = GameInterface.instance.dailyQuestSummaryController;
            Assert.True(Game.RunUntil(() => summary.gameObject.activeSelf, 120f), "the daily race did not end in the summary");
            return summary;
        }

        /// <summary>
        /// The summary's Claim, back to the main menu; its daily quest pane.
        /// </summary>
        static DailyQuest Claim()
        {
            Play.Do("touch claimButton");
            // The menu scene has to be active, the Loader gone and the DailyQuest object present
            // before the pane is read.
            Assert.True(Game.RunUntil(() => EngineHost.ActiveSceneName == MenuScene.Name && GameObject.Find("Loader") == null && GameObject.Find("DailyQuest") != null, 60f), "claim did not return to the menu");
            return GameObject.Find("DailyQuest").GetComponent<DailyQuest>();
        }

        /// <summary>
        /// Days are counted from 0, so Button(4) is day five.
        /// </summary>
        static DailyBonusButton Button(int day)
        {
            return GameObject.Find("DailyBonusButton" + day).GetComponent<DailyBonusButton>();
        }

        /// <summary>
        /// Without an argument it reads the soft balance, and a currency type can be given to read
        /// another.
        /// </summary>
        static decimal Soft(ShopManager.CurrencyType type = ShopManager.CurrencyType.soft)
        {
            return ShopManager.instance.GetMoney(type);
        }
    }
}
