/*
 * Each test hands a static body to Fresh.Run, which starts the program anew with a data folder, an
 * optional network reachability and an optional folder of served web files. Tests that pass one
 * data folder to several runs check what a later session reads from what an earlier one saved. A
 * body boots to the main menu, through Play.Boot or through Game.Start with RunUntil, and then
 * asserts on game statics, PlayerPrefs and files. The bodies must be static because Fresh finds
 * them by metadata token and invokes them with no target.
 */
using System.IO;
using Host;
using MIVEFEN.ProjectPluginParameters;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class BootTests
    {
        /// <summary>
        /// Fresh.Run stores this value as UNITY_INTERNET_REACHABILITY. A null value leaves the
        /// variable unset, and the connectivity test below shows that the boot is then offline.
        /// </summary>
        const string Online = "ReachableViaLocalAreaNetwork";

        [Fact]
        public void BootReachesTheMenuInTheFirstAndLaterSessionsOfflineAndOnline()
        {
            // The first pass runs with reachability null and the second with Online, each on a new
            // data folder, so each pass starts from no saved data.
            foreach (string reachability in new[] { null, Online })
            {
                string data = Fresh.NewDataPath();
                Fresh.Run(Play.Boot, data, reachability);
                // Only the second session goes through the privacy policy, and the third boot runs
                // after it has been accepted.
                Fresh.Run(LaterSessionWaitsForThePrivacyPolicy, data, reachability);
                Fresh.Run(Play.Boot, data, reachability);
            }
        }

        /// <summary>
        /// In a later session the Loader stays up with its privacy policy panel showing. Tapping
        /// PPPlay removes the Loader and stores PrivacyPolicy as 1.
        /// </summary>
        static void LaterSessionWaitsForThePrivacyPolicy()
        {
            Game.Start();
            Assert.True(Game.RunUntil(() => MenuController.instance != null));
            Play.Wait(3);
            GameObject loader = GameObject.Find("Loader");
            Assert.NotNull(loader);
            Assert.True(loader.GetComponent<Loader>().PrivacyPolicyPanel.activeSelf);
            Play.Do("tap Loader.PPPlay");
            Assert.True(Game.RunUntil(() => GameObject.Find("Loader") == null, 10f));
            Assert.Equal(1, PlayerPrefs.GetInt("PrivacyPolicy"));
        }

        [Fact]
        public void FirstSessionEntryAdFlagIsReadFromTheAdsDataOnline()
        {
            // the ads data's address, answered from a file on this machine
            string served = Fresh.NewDataPath();
            // Under the served folder the files sit at the host and path of the requested address,
            // and Fresh answers web requests from those files.
            string file = Path.Combine(served, "raw.githubusercontent.com", "fentenix", "data", "master", "az.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "{\"first_session_entry\":\"true\"}");
            // No data folder is given, so Fresh makes a new one and the run is a first session.
            Fresh.Run(EntryFlagIsSet, null, Online, served);
        }

        static void EntryFlagIsSet()
        {
            Play.Boot();
            // The flag comes from the first_session_entry value in the served file.
            Assert.True(AdsDataDownloader.entryFirst);
        }

        [Fact]
        public void ConfigTablesLoadFromResourcesAndAreCopiedToTheDataFolder()
        {
            Fresh.Run(ConfigTables);
        }

        static void ConfigTables()
        {
            Play.Boot();
            // The price, bike count, stage time, reward and translation are read from tables that
            // boot loads from resources, and motorcycles.tsv is written out under
            // persistentDataPath.
            Assert.Equal(5000, InGameTSVManager.instance.GetCarPrice(1));
            Assert.Equal(15, CarsData.carsInfo.Length);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "motorcycles.tsv")));
            Assert.Equal(60f, InGameTSVManager.instance.StageInitTime(0));
            Assert.Equal(200, InGameTSVManager.instance.DailyRewardSoft(2));
            Assert.NotEmpty(DailyQuestsManager.GetDailyRewards());
            Assert.Equal("BACK", Translations.Get("button_back"));
        }

        [Fact]
        public void ADownloadedTableEndingWithANewlineIsReadFromTheDataFolder()
        {
            // a Drive table saved by an update, its last line closed by a newline
            string data = Fresh.NewDataPath();
            // This is where a downloaded table is read from under persistentDataPath, below the
            // MIVEFEN folder.
            string file = Path.Combine(data, "MIVEFEN", "GoogleDriveAccess", "TSV", "starterGift.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A title line and a column line come before two data rows, 600 and 1200. The final
            // newline leaves an empty last line that the reader has to step past.
            File.WriteAllText(file, "starterGift\t\t\nsoft_start\thard_start\tcar_id\n600\t0\t0\n1200\t10\t0\n");
            Fresh.Run(DownloadedTable, data);
        }

        static void DownloadedTable()
        {
            Play.Boot();
            Assert.Equal(1200, StarterGiftData.GetSoftStart(true));
        }

        [Fact]
        public void KillSwitchReadsTheSavedSwitchesAtBootAfterTheFirstSession()
        {
            string data = Fresh.NewDataPath();
            // Both runs use the same folder, so the second boot sees what the first one saved.
            Fresh.Run(FirstSessionKeepsTheDefaults, data, Online);
            Fresh.Run(LaterSessionLoadsTheSavedSwitches, data, Online);
        }

        static void FirstSessionKeepsTheDefaults()
        {
            Play.Boot();
            // The config URL is blank, so the download fails and the defaults stay.
            Assert.True(KIllSwitch.multiplayerAvailable());
            Assert.True(KIllSwitch.dailyUpdate);
            // The default of 1 makes the check fail if the key was never written; the first boot
            // writes 0.
            Assert.Equal(0, PlayerPrefs.GetInt("KIllSwitchFirstSesion", 1));
            // The later session expects these saved values to become multiplayerAvailable false,
            // dailyUpdate false and starterGift 2.
            PlayerPrefs.SetInt("multiplayerAvailableServer", 1);
            PlayerPrefs.SetInt("kill_switchdailyUpdate", 1);
            PlayerPrefs.SetInt("kill_switchstarterGift", 2);
            // Fresh also saves PlayerPrefs when it quits the app, and Save writes them at once.
            PlayerPrefs.Save();
        }

        static void LaterSessionLoadsTheSavedSwitches()
        {
            Game.Start();
            Assert.True(Game.RunUntil(() => MenuController.instance != null));
            Assert.False(KIllSwitch.multiplayerAvailable());
            Assert.False(KIllSwitch.dailyUpdate);
            Assert.Equal(2, KIllSwitch.starterGift);
        }

        [Fact]
        public void ConnectivityFollowsTheNetworkAndReportsItsChanges()
        {
            Fresh.Run(ConnectivityFollowsTheNetwork);
        }

        /// <summary>
        /// The field is static so the handler lambda can record the last reported state. It belongs
        /// to the copy of this class that Fresh loads for the run.
        /// </summary>
        static bool? lastState;

        static void ConnectivityFollowsTheNetwork()
        {
            Play.Boot();
            Assert.False(Connectivity.IsInternetConnected());
            // The handler is subscribed after boot, so only the changes caused by net on and net
            // off are recorded.
            Connectivity.networkStateChange += state => lastState = state;
            Play.Do("net on");
            Assert.True(Connectivity.IsInternetConnected());
            Assert.True(lastState);
            Play.Do("net off");
            Assert.False(Connectivity.IsInternetConnected());
            Assert.False(lastState);
        }

        [Fact]
        public void PluginParametersDeviceAndSessionCounters()
        {
            string data = Fresh.NewDataPath();
            Fresh.Run(FirstStart, data);
            Fresh.Run(SecondStart, data);
        }

        static void FirstStart()
        {
            Play.Boot();
            Assert.Equal("race_end", ParameterManager.Instance.Get("apprater_trigger"));
            Assert.Equal(ScreenRatio.Ratio169, Device.ScreenAspect);
            // The first start counts one session, and SecondStart on the same folder expects
            // SessionsCount to be 2.
            Assert.Equal(1, SessionInfo.Session);
        }

        static void SecondStart()
        {
            Game.Start();
            Assert.True(Game.RunUntil(() => MenuController.instance != null));
            Assert.Equal(2, Global.SessionsCount);
        }
    }
}
