// The boot scene and the loader scene, built in code as the engine would load them from their scene files.
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class BootScene
    {
        public const string Name = "Boot";

        public static void Build()
        {
            managers.Clear();
            GameObject loaderRoot = Host.Build.Root("Loader");
            Loader loader = loaderRoot.AddComponent<Loader>();
            loader.loadPanel = Host.Build.Child(loaderRoot, "loadPanel");
            loader.loaderObject = loaderRoot;
            loader.PrivacyPolicyPanel = Host.Build.Child(loaderRoot, "PrivacyPolicyPanel");
            // Its caption, and the play button that accepts the policy.
            Host.Build.Add<TextMesh>(loader.PrivacyPolicyPanel, "caption").text = "PRIVACY POLICY";
            global::Button play = Host.Build.Add<global::Button>(loader.PrivacyPolicyPanel, "ButtonPlay");
            play.control = loader;
            play.methodName = "PPPlay";
            Host.Build.Caption(play.gameObject, LocalizedString.play);

            Manager<Connectivity>();
            // CarsData must be there before InGameTSVManager starts: the bikes table calls back into it.
            CarsData carsData = Manager<CarsData>();
            int bikes = BikeCount();
            // The last entry is the daily races' police bike, which the garage doesn't list.
            carsData.cars = Enumerable.Range(0, bikes).Select(i => Bike(i == bikes - 1 ? "Police" : "Car" + (i + 1))).ToArray();
            Manager<InGameTSVManager>();
            Manager<ShopManager>();
            // the scene's sound mix: every sound at its clip's own level, scaled by the music and sound settings
            SoundManager sound = Manager<SoundManager>();
            sound.menuVolume = sound.buttonVolume = sound.hornVolume = sound.collisionVolume = sound.crashVolume = sound.doubleHornVolume = sound.coinVolume =
                sound.gamePlayVolume = sound.overtakeVolume = sound.sharpTurnVolume = sound.coin2Volume = sound.wheelSpinVolume = sound.crashLandingVolume = 1f;
            Manager<TimeManager>();
            Manager<Notifications>();
            RaterManager rater = Manager<RaterManager>();
            rater.raterWindow = Host.Build.Child(rater.gameObject, "raterWindow", false);
            RaterWindow raterButtons = rater.raterWindow.AddComponent<RaterWindow>();
            // Its three answers, each a scene button with its caption.
            foreach (string answer in new[] { "RateHigh", "RateLow", "RateLater" })
            {
                global::Button button = Host.Build.Add<global::Button>(rater.raterWindow, answer);
                button.control = raterButtons;
                button.methodName = answer;
                button.gameObject.AddComponent<TextMesh>().text = answer;
            }
            Manager<GPSManager>();
            Manager<AvatarsCache>();
            Manager<Multiplayer>();
            Manager<CurveWorldManager>();
            Manager<Logger>();
            Manager<AdsDataDownloader>();
            foreach (GameObject root in managers)
            {
                // They all outlive the boot scene, as the jobs find them through `instance` later.
                Object.DontDestroyOnLoad(root);
                Host.Build.Activate(root);
            }
            Host.Build.Activate(loaderRoot);
        }

        static readonly System.Collections.Generic.List<GameObject> managers = new System.Collections.Generic.List<GameObject>();

        /// <summary>
        /// A manager on a root object of its own, as each keeps itself across scene loads.
        /// </summary>
        static T Manager<T>() where T : Component
        {
            GameObject root = Host.Build.Root(typeof(T).Name);
            managers.Add(root);
            return root.AddComponent<T>();
        }

        /// <summary>
        /// One inspector entry per row of the bikes table.
        /// </summary>
        static int BikeCount()
        {
            string text = Resources.Load<TextAsset>("motorcycles").text;
            return text.Split('\n').Skip(3).Count(line => int.TryParse(line.Split('\t')[0], out _));
        }

        static CarsData.CarData Bike(string name)
        {
            CarsData.CarData bike = new CarsData.CarData();
            bike.name = name;
            bike.displayName = name.ToUpperInvariant();
            bike.carSprite = new Sprite { name = bike.name };
            bike.paintColors = new[] { Color.red, Color.blue, Color.green, Color.yellow };
            bike.specularColors = bike.paintColors;
            bike.decalsColors = new[] { Color.white, Color.black, Color.red };
            bike.decalsOrder = new[] { 0, 1, 2 };
            bike.decals = bike.decalsOrder.Select(d => new Decal { Price = d * 500, DecalTexture = new Texture2D(1, 1), DecalIcon = new Sprite() }).ToArray();
            bike.gears = Enumerable.Range(0, 4).Select(g => new PlayerCarControl.Gear { curve = Linear() }).ToArray();
            bike.brakeController = new PlayerCarControl.BreakController { curve = Linear() };
            return bike;
        }

        public static AnimationCurve Linear()
        {
            return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        }
    }

    public static class LoaderSceneBuilder
    {
        public const string Name = "loader_scene";

        public static void Build()
        {
            GameObject root = Host.Build.Root("Loader");
            LoaderScene loaderScene = root.AddComponent<LoaderScene>();
            loaderScene.wheelObject = Host.Build.Child(root, "wheel");
            LoaderController spinner = root.AddComponent<LoaderController>();
            spinner.loadingObject = loaderScene.wheelObject;
            spinner.loadingText = Host.Build.Add<TextMesh>(root, "loadingText");
            Host.Build.Activate(root);
        }
    }
}
