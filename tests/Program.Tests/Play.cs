using Host;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// What a player does through the host: start the app, tap, touch, ride.
    /// </summary>
    public static class Play
    {
        /// <summary>
        /// Starts the app and runs until the loader is gone and the main menu is up.
        /// </summary>
        public static void Boot()
        {
            Game.Start();
            Assert.True(Game.RunUntil(() => MenuController.instance != null && GameObject.Find("Loader") == null, 120f), "boot did not reach the main menu");
        }

        /// <summary>
        /// Runs a host command and fails on a tap or touch that found nothing to reach.
        /// </summary>
        public static string Do(string command)
        {
            string result = Commands.Run(command);
            Assert.False(result.StartsWith("no active"), result);
            return result;
        }

        public static void Wait(float seconds)
        {
            EngineHost.RunSeconds(seconds);
        }

        /// <summary>
        /// From the main menu, a ride in the given mode and location as the menu starts it (tutorials done).
        /// </summary>
        public static void StartRide(Global.PlayModeType mode, Global.SceneType scene = Global.SceneType.suburbs)
        {
            PlayerPrefs.SetInt("racesPlayed", Mathf.Max(PlayerPrefs.GetInt("racesPlayed", 0), 2));
            foreach (string key in new[] { "tutorialAutoTilt", "tutorialAutoButtons", "tutorialAutoSwipe", "tutorialNormalTilt", "tutorialNormalButtons", "tutorialNormalSwipe" })
                PlayerPrefs.SetInt(key, 1);
            Global.isStoryMode = false;
            Global.playModeType = mode;
            Global.sceneType = scene;
            Do("tap MenuController.StartGame");
            Assert.True(Game.RunUntil(() => GameController.instance != null && GameController.instance.GameStarted, 60f), "the ride did not start");
        }
    }
}
