// The host's part of the engine: it registers the scene builders, loads the boot scene and runs frames.
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Game
    {
        public static readonly string[] RideScenes = { "Hawaii_Final", "Desert", "Snow_bis", "Hawaii_night" };

        /// <summary>
        /// A fresh engine with every scene registered, then the boot scene loaded.
        /// </summary>
        public static void Start()
        {
            // The tables are parsed with the current culture, as on a device set to English.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;

            EngineHost.Reset();
            EngineHost.RegisterScene(BootScene.Name, BootScene.Build);
            EngineHost.RegisterScene(LoaderSceneBuilder.Name, LoaderSceneBuilder.Build);
            EngineHost.RegisterScene(MenuScene.Name, MenuScene.Build);
            EngineHost.RegisterScene(DriveScene.Name, DriveScene.Build);
            foreach (string ride in RideScenes)
                EngineHost.RegisterScene(ride, () => RideScene.Build(ride));
            EngineHost.LoadFirstScene(BootScene.Name);
        }

        /// <summary>
        /// Runs frames until the condition holds, at most the given seconds of game time.
        /// </summary>
        public static bool RunUntil(System.Func<bool> condition, float seconds = 60f)
        {
            for (float t = 0; t < seconds && !EngineHost.HasQuit; t += EngineHost.StepSeconds)
            {
                if (condition())
                    return true;
                EngineHost.Step();
            }
            return condition();
        }
    }
}
