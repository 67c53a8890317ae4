// The ride scenes ("Hawaii_Final", "Desert", "Snow_bis", "Hawaii_night"), built in code as the engine would
// load them from their scene files. The four differ only in their location (Global.sceneType, set by the menu
// or the stage before the load), so one builder makes them all. The road runs along +x; lanes lie across z
// (left = +z); the bike and the traffic share the cars layer, which the code's ray casts look at.
using System;
using System.Linq;
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds a ride scene's whole object tree in code: prefab factories registered first, then a
    /// world root and an interface root, each wired by hand and then finished. Build is the only
    /// public entry; every other member is a helper it reaches.
    /// </summary>
    public static class RideScene
    {
        /// <summary>
        /// The layer given to the bike, its collider and each traffic car, so that one layer mask
        /// covers both.
        /// </summary>
        public const int CarsLayer = 8;
        /// <summary>
        /// The layer of the interface camera and of every touch control that Control makes.
        /// </summary>
        public const int InterfaceLayer = 5;
        public const string PlayerTag = "Player";
        public const string TrafficTag = "TrafficCar";
        /// <summary>
        /// The width of one lane. Every road and lay-by size is a multiple of it: six lanes come to
        /// 27.6 across.
        /// </summary>
        const float LaneWidth = 4.6f;
        /// <summary>
        /// The length of one road block along x. The block's end trigger sits in its last ten
        /// units.
        /// </summary>
        const float BlockLength = 100f;
        // the interface lies far off to the side of the road, so its colliders never meet the bike's
        static readonly Vector3 InterfacePosition = new Vector3(0f, 0f, 5000f);

        /// <summary>
        /// Registers the prefab factories before any scene object exists, because the world's
        /// components may ask for these prefabs as soon as Finish wakes them. The world is then
        /// built and finished before the interface, and the coin chains are cut last.
        /// </summary>
        public static void Build(string sceneName)
        {
            // One bike factory per car in CarsData, under the "Player/" name that the scene loads.
            // Each call to Bike registers its own asset under "RideScene/" and returns that
            // asset's object.
            foreach (CarsData.CarData car in CarsData.instance.cars)
                EngineHost.RegisterPrefab("Player/" + car.name, () => Bike(car));
            // The flare's lightMaterial is set inside fill, so the later Blanks pass sees the
            // field as already filled.
            EngineHost.RegisterPrefab("flareNew", () => Asset<XPosChanger>("flareNew", go => Set(go.GetComponent<XPosChanger>(), "lightMaterial", new Material((Shader)null))).gameObject);
            EngineHost.RegisterPrefab("MultiplayerLine", () => Asset<StageDistanceMultiplayerLine>("MultiplayerLine").gameObject);

            // The world root, named after the scene, holds every game object. The interface gets a
            // root of its own further down.
            GameObject world = Host.Build.Root(sceneName);
            GameController game = Host.Build.Add<GameController>(world, "GameController");
            // MainCamera, Lanes and the traffic prefabs are handed straight into GameController's
            // fields, so the controller holds them before anything is woken.
            game.carCamera = MainCamera(world);
            game.tracks = Lanes(world);
            // two-line rides keep this scene value; the other modes take theirs from the difficulty table
            game.trafficCarLimit = 10;
            // Three traffic prefabs in falling top speed (70, 60, then 50). Width, length and
            // speed all go to Traffic.
            game.trafficCars = new[] { Traffic("Sedan", 2f, 5f, 70f), Traffic("Van", 2.2f, 6f, 60f), Traffic("Truck", 2.6f, 12f, 50f) };
            // the car that carries the bike through the rolling start, heading along the road as the bike does
            game.startCar = Host.Build.Child(world, "startCar");
            game.startCar.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            game.SkyRenderer = Host.Build.Add<MeshRenderer>(world, "Sky");
            // The time gate is a bare prefab with one child plane. It has no component of its own,
            // so it goes through Prefab rather than Asset.
            game.TimeGate = Prefab("TimeGate", gate => Host.Build.Child(gate, "Plane", false));
            game.missionController = Host.Build.Add<MissionController>(world, "MissionController");
            game.timeGateController = Host.Build.Add<TimeGateController>(world, "TimeGateController");
            // The road has no field on GameController. Its RoadGenerator lives under the world
            // root and is finished along with it.
            Road(world);
            WeatherController weather = Host.Build.Add<WeatherController>(world, "Weather");
            // The weather effects are lists holding a single object each, a bare child that stands
            // for the snow or the rain.
            Set(weather, "_snowObjs", new[] { Host.Build.Child(weather.gameObject, "snow") });
            Set(weather, "_rainObjs", new[] { Host.Build.Child(weather.gameObject, "rain") });
            Host.Build.Add<EngineSoundController>(world, "EngineSound");

            GameObject ui = Host.Build.Root("Interface");
            // Places the interface root 5000 along z, far from the road's 27.6-wide span.
            ui.transform.position = InterfacePosition;
            Camera interfaceCamera = Host.Build.Add<Camera>(ui, "InterfaceCamera");
            interfaceCamera.orthographic = true;
            // Half the screen height as the orthographic size makes one world unit equal one
            // pixel. On a 1080-tall screen the size is 540, and the control offsets such as (750,
            // −380) are then pixel offsets from the screen's centre.
            interfaceCamera.orthographicSize = Screen.height / 2f;
            // Moves the camera back 100 so the flat controls at local z = 0 lie in front of it.
            interfaceCamera.transform.localPosition = new Vector3(0f, 0f, -100f);
            interfaceCamera.gameObject.layer = InterfaceLayer;
            // The touch managers sit on the interface camera itself, which is the camera they read
            // touches through.
            interfaceCamera.gameObject.AddComponent<MultiTouchManager>();
            interfaceCamera.gameObject.AddComponent<TouchManager>();
            Interface(ui);

            // Finish fills the blank fields and wakes each root. The world comes first, so its
            // controllers are awake when the interface wakes.
            Finish(world);
            // This loop runs after Finish. It reaches both ResultWindows that ResultButtons makes:
            // the result window's and the one inside the stage summary's buttons.
            Finish(ui);
            // the last coin of a result window's chain starts no other
            foreach (ResultWindow results in ui.GetComponentsInChildren<ResultWindow>(true))
                results.coinBottom.coin = null;
        }

        // ---- the world ----

        static CarCamera MainCamera(GameObject world)
        {
            // The camera object takes the MainCamera tag, which is how Camera.main and tag lookups
            // find it.
            CarCamera carCamera = Host.Build.Add<CarCamera>(world, "Main Camera");
            carCamera.gameObject.tag = "MainCamera";
            carCamera.gameObject.AddComponent<Camera>();
            // A bare placeholder child for the police light flares.
            Host.Build.Child(carCamera.gameObject, "PoliceLightFlares");
            // One two-second clip per CrashDirection name, so that a clip can be played by the
            // direction's name. The Animation is then handed to the camera through Set.
            Animation crash = carCamera.gameObject.AddComponent<Animation>();
            crash.clips = Enum.GetNames(typeof(CarCamera.CrashDirection)).Select(n => new AnimationClip { name = n, length = 2f }).ToArray();
            Set(carCamera, "_Animation", crash);
            // The camera's offsets from the bike: 2.5 up and 6 back during the start, 3 up and 4
            // back while riding.
            carCamera.cameraDeltaStarting = new Vector3(0f, 2.5f, -6f);
            carCamera.cameraDelta = new Vector3(0f, 3f, -4f);
            return carCamera;
        }

        /// <summary>
        /// Four lanes between five lines that LinesController spreads across z: lane 0 on the left (+z), the two
        /// left lanes the ones that two-way modes turn backward.
        /// </summary>
        static GameController.Track[] Lanes(GameObject world)
        {
            // Five line transforms go into the LinesController, which does the placing across z.
            LinesController lines = Host.Build.Add<LinesController>(world, "Lines");
            Transform[] line = Enumerable.Range(0, 5).Select(i => Host.Build.Child(lines.gameObject, "line" + i).transform).ToArray();
            Set(lines, "_Lines", line);
            return Enumerable.Range(0, 4).Select(i => new GameController.Track { leftLine = line[4 - i], rightLine = line[3 - i] }).ToArray();
        }

        /// <summary>
        /// Road blocks for RoadGenerator to lay end to end and recycle: a trigger at each block's far end sends the
        /// block ahead when the bike passes it. Five at least, as the generator keeps four laid and picks another.
        /// </summary>
        static void Road(GameObject world)
        {
            // Six blocks, one more than the five the summary asks for.
            RoadGenerator generator = Host.Build.Add<RoadGenerator>(world, "Road");
            generator.roadBlocks = Enumerable.Range(0, 6).Select(i =>
            {
                RoadBlock block = Host.Build.Add<RoadBlock>(generator.gameObject, "RoadBlock" + i);
                block.roadGenerator = generator;
                // Only the last block, index 5, is a crossroad.
                block.crossRoad = i == 5;
                block.road = Host.Build.Add<MeshRenderer>(block.gameObject, "road");
                // The road's bounds are 100 long and 27.6 (six lane widths) across, a lane wider
                // on each side than the four lanes.
                block.road.localBounds = new Bounds(Vector3.zero, new Vector3(BlockLength, 0.1f, 6 * LaneWidth));
                // The trigger is centred at x = 100/2 − 5 = 45 and is 10 long, so it covers x = 40
                // to 50, the last tenth of the block. It spans the full 27.6 width so the bike
                // meets it in any lane.
                Box(block.gameObject, new Vector3(BlockLength / 2f - 5f, 2f, 0f), new Vector3(10f, 4f, 6 * LaneWidth)).isTrigger = true;
                // Only block 4 carries a lay-by.
                if (i == 4)
                {
                    // a lay-by past the right curb, where riding off the road is no barrier crash
                    BayController bay = Host.Build.Add<BayController>(block.gameObject, "bay");
                    // The lay-by box is centred at z = −13.8 and is 9.2 wide, so it spans z =
                    // −18.4 to −9.2. That reaches from one lane inside the right edge of the
                    // 27.6-wide road to one lane past it, along the middle 50 of the block.
                    Box(bay.gameObject, new Vector3(0f, 2f, -3 * LaneWidth), new Vector3(BlockLength / 2f, 4f, 2 * LaneWidth)).isTrigger = true;
                }
                return block;
            }).ToArray();
        }

        static GameObject Traffic(string name, float width, float length, float speed)
        {
            // Each traffic car is its own prefab, so the traffic system clones copies and the
            // asset itself never wakes.
            return Asset<TrafficCar>(name, go =>
            {
                // The tag and layer are what let the bike's ray casts and contacts tell traffic
                // from other colliders.
                go.tag = TrafficTag;
                go.layer = CarsLayer;
                // Turning 90 degrees about y makes local z point down the road (+x), so the
                // collider's length lies along the lane.
                go.transform.eulerAngles = new Vector3(0f, 90f, 0f);
                // A kinematic body is moved by code and not by physics, yet its collider still
                // reports trigger and contact events.
                go.AddComponent<Rigidbody>().isKinematic = true;
                TrafficCar car = go.GetComponent<TrafficCar>();
                // A box width wide, 2 tall and length long, lifted 1 so that it rests on the road.
                // A sedan is 2 by 5 and a truck 2.6 by 12.
                car.carCollider = Box(go, new Vector3(0f, 1f, 0f), new Vector3(width, 2f, length));
                car.maxSpeed = speed;
                car.acceleration = 10f;
                car.breakPower = 40f;
                car.turnSpeed = 10f;
                car.carBodys = new Renderer[] { Host.Build.Add<MeshRenderer>(go, "body") };
                // Each turn signal starts switched off.
                car.directionLightLeft = new[] { Host.Build.Child(go, "directionLightLeft", false) };
                car.directionLightRight = new[] { Host.Build.Child(go, "directionLightRight", false) };
            }).gameObject;
        }

        /// <summary>
        /// The bike prefab GameController loads from Resources "Player/name": the collider (tagged Player, under
        /// the Rigidbody's object), the body with its renderers, the camera holder and the gears of CarsData.
        /// </summary>
        static GameObject Bike(CarsData.CarData data)
        {
            // The returned object is the asset registered under "RideScene/" + the car's name. Its
            // fields are filled before Blanks runs, so they are kept.
            return Asset<PlayerCarControl>(data.name, go =>
            {
                go.layer = CarsLayer;
                // headed down the road, as the traffic is
                go.transform.eulerAngles = new Vector3(0f, 90f, 0f);
                // A kinematic body, as on the traffic, so that contacts between the bike and the
                // cars are reported.
                go.AddComponent<Rigidbody>().isKinematic = true;
                PlayerCarControl bike = go.GetComponent<PlayerCarControl>();
                GameObject collider = Host.Build.Child(go, "collider");
                collider.tag = PlayerTag;
                collider.layer = CarsLayer;
                // as GameController sizes it: its x down the road, y across, z up
                collider.transform.eulerAngles = new Vector3(-90f, 0f, 0f);
                // The collider sits on a child that is tagged Player, not on the root. Lookups by
                // the Player tag find this child.
                bike.carCollider = Box(collider, new Vector3(0f, 0f, 1f), new Vector3(2f, 0.8f, 1f));
                bike.carBody = Host.Build.Child(go, "carBody");
                bike.bodyRenderers = new Renderer[] { Host.Build.Add<MeshRenderer>(bike.carBody, "body") };
                bike.glassRenderer = Host.Build.Add<MeshRenderer>(bike.carBody, "glass");
                // The back lights and both police signals start switched off.
                bike.lightsBack = Host.Build.Child(go, "lightsBack", false);
                bike.singalRed = Host.Build.Child(go, "singalRed", false);
                bike.signalBlue = Host.Build.Child(go, "signalBlue", false);
                // The explosion is its own prefab asset, handed to the bike by reference.
                bike.explosive = Asset<ParticleSystem>("explosion").gameObject;
                // A ShakeCam object serves as the camera holder. The main camera follows this
                // transform.
                bike.cameraHolder = Host.Build.Add<ShakeCam>(go, "cameraHolder").transform;
                bike.wheelObjs = new[] { Host.Build.Child(go, "wheelFront").transform, Host.Build.Child(go, "wheelBack").transform };
                bike._Animator = go.AddComponent<Animator>();
                bike.nightGlassMaterial = new Material((Shader)null);
                // The gears and brake setup come from the car's CarsData entry, so each bike rides
                // as its data says. The gear change time is the same for every bike.
                bike.gears = data.gears;
                bike.brakeController = data.brakeController;
                bike.changeGearTime = 0.3f;
                bike.carName = data.name;
            }).gameObject;
        }

        // ---- the interface ----

        static void Interface(GameObject ui)
        {
            // Builds every part of the interface under one GameInterface object, and fills its
            // fields in the order the later steps read them.
            GameInterface gi = Host.Build.Add<GameInterface>(ui, "GameInterface");
            GameObject g = gi.gameObject;

            // The positions are pixel offsets from the screen's centre: throttle at bottom right,
            // brake at bottom left, the big brake at bottom centre.
            gi.throttleButton = Control<GameBoolButton>(g, "throttleButton", new Vector3(750f, -380f, 0f));
            gi.brakeButton = Control<GameBoolButton>(g, "brakeButton", new Vector3(-750f, -380f, 0f));
            gi.bigBrakeButton = Control<GameBoolButton>(g, "bigBrakeButton", new Vector3(0f, -380f, 0f));
            gi.hornButton = Control<OneWheelDrivingButton>(g, "hornButton", new Vector3(750f, -150f, 0f));
            // The left arrow keeps TurnButton's default turnSide. Only the right arrow changes it,
            // just below.
            gi.leftArrow = Control<TurnButton>(g, "leftArrow", new Vector3(-850f, -380f, 0f)).gameObject;
            gi.rightArrow = Control<TurnButton>(g, "rightArrow", new Vector3(-600f, -380f, 0f)).gameObject;
            gi.rightArrow.GetComponent<TurnButton>().turnSide = TurnButton.TurnSide.right;
            gi.swipe = Control<SwipeController>(g, "swipe", new Vector3(0f, -300f, 0f)).gameObject;
            // Both the pause and resume buttons call Pause on the GameInterface, and so does the
            // options window's back button further down.
            gi.pauseButton = Tap(g, "pauseButton", gi, "Pause").gameObject;
            gi.pauseButton.transform.localPosition = new Vector3(880f, 470f, 0f);

            gi.pauseWindow = Window(g, "pauseWindow");
            Tap(gi.pauseWindow, "resumeButton", gi, "Pause");
            gi.buttonPauseRestart = Tap(gi.pauseWindow, "restartButton", gi, "Restart").gameObject;
            gi.buttonPauseMenu = Tap(gi.pauseWindow, "menuButton", gi, "MainMenu").gameObject;
            Tap(gi.pauseWindow, "optionsButton", gi, "OpenOptions");
            gi.optionWindow = Window(g, "optionWindow");
            GameOptionController options = gi.optionWindow.AddComponent<GameOptionController>();
            // Each toggle button is named after the GameOptionController method it runs.
            foreach (string method in new[] { "ToggleSteering", "ToggleAcceleration", "ToggleLights", "ToggleHorn", "ToggleLanguage" })
                Tap(gi.optionWindow, method, options, method);
            Tap(gi.optionWindow, "backButton", gi, "Pause");

            // Each window is made switched off, and the string is both the object's name and the
            // name passed to Set.
            foreach (string name in new[] { "paneControllsSelect", "brokenGlass", "loadingWindow", "over100Popup", "useBrakeHint", "blend", "languagePopup" })
                Set(gi, name, Window(g, name));
            // The countdown objects are ordered 3, 2, 1, the order in which a count from three
            // shows them.
            gi.countingObjects = new[] { "3", "2", "1" }.Select(n => Window(g, "count" + n)).ToArray();
            GameObject lives = Host.Build.Child(g, "lives");
            gi.heartBits = Host.Build.Child(lives, "heartBits");
            gi.heartBreaks = Host.Build.Child(lives, "heartBreaks", false);
            gi.statistics = Host.Build.Child(g, "statistics");
            // The order of the stat texts fixes which index of statTexts holds which stat, from
            // over100 at 0 to lives at 6.
            gi.statTexts = new[] { "over100", "score", "oneWheel", "combo", "wrongWay", "money", "lives" }
                .Select(n => Host.Build.Add<TextMesh>(gi.statistics, n + "Text")).ToArray();
            gi.timeText = Host.Build.Add<TextMesh>(g, "timeText");
            // The timer sprite's SpritesTimer is handed over by Set rather than by a public field.
            Set(gi, "redGreenChanger", Host.Build.Add<SpriteRenderer>(g, "timer").gameObject.AddComponent<SpritesTimer>());
            gi.whiteScreen = Host.Build.Add<MeshRenderer>(g, "whiteScreen").gameObject.AddComponent<WhiteScreen>();
            // The floating texts are prefab assets. Each copy moves at speed 100 and lives for one
            // second.
            gi.pointsFloatingText = FloatingText("pointsFloatingText");
            gi.cashFloatingText = FloatingText("cashFloatingText");
            gi.timeFloatingText = FloatingText("timeFloatingText");

            gi.missionControllerGUI = Host.Build.Add<MissionControllerGUI>(g, "missionControllerGUI");
            gi.missionControllerGUI.prefabMissionUI = Asset<MissionUI>("MissionUI");
            // MissionSprites builds a new array on each call, so the GUI and StageMissions each
            // hold their own set.
            gi.missionControllerGUI.missionSprites = MissionSprites();
            StageMissions stageMissions = Host.Build.Add<StageMissions>(g, "StageMissions");
            stageMissions.missionSprites = MissionSprites();
            Set(stageMissions, "_MissionUI", Host.Build.Add<MissionUI>(stageMissions.gameObject, "MissionUI", false));

            gi.statisticsMultiplayer = Host.Build.Add<StageDistanceMultiplayer>(g, "statisticsMultiplayer");
            // The local rider's bar is a sibling of the multiplayer object, not its child, yet its
            // reference is held on statisticsMultiplayer.local.
            gi.statisticsMultiplayer.local = Host.Build.Add<StageDistance>(g, "StageDistance");
            // each bar's rider sits at the far end of its bar (452.6 long, the length the code divides the gap by),
            // so the progress scale of the bar moves it: the gap between the riders is the ghost's lead
            gi.statisticsMultiplayer._Progress = Host.Build.Child(gi.statisticsMultiplayer.gameObject, "progress").transform;
            gi.statisticsMultiplayer.local._Progress = Host.Build.Child(gi.statisticsMultiplayer.local.gameObject, "progress").transform;
            GameObject moto2Parent = Host.Build.Child(gi.statisticsMultiplayer._Progress.gameObject, "opponent");
            // Puts the opponent at 452.6 along its bar's progress transform.
            moto2Parent.transform.localPosition = new Vector3(452.6f, 0f, 0f);
            Set(gi.statisticsMultiplayer, "moto2", Host.Build.Add<SpriteRenderer>(moto2Parent, "moto2").transform);
            Transform moto1 = Host.Build.Child(gi.statisticsMultiplayer.local._Progress.gameObject, "moto1").transform;
            // The local rider takes the same 452.6 offset, so both riders start level under equal
            // progress scales.
            moto1.localPosition = moto2Parent.transform.localPosition;
            Set(gi.statisticsMultiplayer, "moto1", moto1);

            gi.tutorialController = Tutorial(g, gi);
            gi.reviveWindow = Revive(g);
            gi.resultWindow = Window(g, "resultWindow");
            // ResultButtons adds the ResultWindow to the already made result window object.
            ResultWindow results = ResultButtons(gi.resultWindow);
            gi.resultBonusWindow = Window(g, "resultBonusWindow");
            ResultBonusWindow bonus = gi.resultBonusWindow.AddComponent<ResultBonusWindow>();
            bonus.button = Tap(gi.resultBonusWindow, "garageButton", gi, "OpenGarage").gameObject;
            // The bonus window's garage button starts switched off, inside a window that is itself
            // switched off.
            bonus.button.SetActive(false);
            gi.dailyQuestSummaryController = DailySummary(g);
            gi._ShowResultsOrVideo = Host.Build.Add<ShowResultsOrVideo>(g, "ShowResultsOrVideo");
            // ShowResultsOrVideo gets the result window, the bonus window and a fresh stage
            // summary through Set.
            Set(gi._ShowResultsOrVideo, "_ResultWindow", results);
            Set(gi._ShowResultsOrVideo, "_ResultBonusWindow", bonus);
            Set(gi._ShowResultsOrVideo, "_StageSummary", Summary(g));
            gi._ShowResultsOrVideo.timeText = gi.timeText.gameObject;
        }

        /// <summary>
        /// A touch control on the interface layer: its collider for the touch managers and the tutorial, a renderer.
        /// </summary>
        static T Control<T>(GameObject parent, string name, Vector3 position) where T : Component
        {
            // Adds T to the object that the untyped Control below has made.
            return Control(parent, name, position).AddComponent<T>();
        }

        static GameObject Control(GameObject parent, string name, Vector3 position)
        {
            // Every control shares the same 200 by 200 touch box and renderer bounds, and differs
            // only in its parent, name and position.
            GameObject control = Host.Build.Child(parent, name);
            control.layer = InterfaceLayer;
            control.transform.localPosition = position;
            // A box 1 deep, so ray casts along z from the interface camera hit it.
            Box(control, Vector3.zero, new Vector3(200f, 200f, 1f));
            control.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(200f, 200f, 0f));
            return control;
        }

        /// <summary>
        /// A button that runs control.method on release, as the scene's GameButtons do; its caption names it.
        /// </summary>
        static GameButton Tap(GameObject parent, string name, MonoBehaviour control, string method)
        {
            // Made at the parent's origin, so any position the caller needs is set afterwards, as
            // for the pause button.
            GameButton button = Control<GameButton>(parent, name, Vector3.zero);
            button.control = control;
            button.methodName = method;
            // A TextMesh captions the button with its method name, so a printed screen shows which
            // method each button runs.
            button.gameObject.AddComponent<TextMesh>().text = method;
            return button;
        }

        static GameObject Window(GameObject parent, string name)
        {
            // The window is made switched off. Anything that shows it turns it on later.
            return Host.Build.Child(parent, name, false);
        }

        static Sprite[] MissionSprites()
        {
            // One sprite per MissionType, in the enum's declared order and named after it, so a
            // mission's index picks its sprite.
            return Enum.GetNames(typeof(MissionType)).Select(n => new Sprite { name = n }).ToArray();
        }

        static GameObject FloatingText(string name)
        {
            return Asset<FloatingText>(name, go =>
            {
                // fill runs after Asset has added the FloatingText, so GetComponent finds it here.
                FloatingText text = go.GetComponent<FloatingText>();
                text.textMesh = go.AddComponent<TextMesh>();
                text.gameObject.AddComponent<MeshRenderer>();
                text.speed = 100f;
                text.timeLife = 1f;
            }).gameObject;
        }

        static TutorialController Tutorial(GameObject parent, GameInterface gi)
        {
            // The tutorial starts switched off. It points at the same throttle, brake and arrow
            // objects as the GameInterface, so those must be built before it.
            TutorialController tutorial = Host.Build.Add<TutorialController>(parent, "tutorialController", false);
            tutorial.throttleButton = gi.throttleButton.gameObject;
            tutorial.brakeButton = gi.brakeButton.gameObject;
            tutorial.leftArrowButton = gi.leftArrow;
            tutorial.rightArrowButton = gi.rightArrow;
            tutorial.bigButtonBrakeLeft = Control(tutorial.gameObject, "bigButtonBrakeLeft", new Vector3(-500f, -380f, 0f));
            tutorial.bigButtonBrakeRight = Control(tutorial.gameObject, "bigButtonBrakeRight", new Vector3(500f, -380f, 0f));
            // The two big brake hints start hidden.
            foreach (GameObject hint in new[] { tutorial.bigButtonBrakeLeft, tutorial.bigButtonBrakeRight })
                hint.SetActive(false);
            foreach (string name in new[] { "finger", "tiltHint", "hint", "secondHint", "tutorialInformation", "tutorialInfoBottomText" })
                Set(tutorial, name, Window(tutorial.gameObject, name));
            // This needs the Set loop above to have filled hint and secondHint, since the texts
            // are added under those objects. Put first, these lines would have no parent to reach.
            tutorial.tutorialText = Host.Build.Add<TextMesh>(tutorial.hint, "tutorialText");
            tutorial.secondTutorialText = Host.Build.Add<TextMesh>(tutorial.secondHint, "secondTutorialText");
            return tutorial;
        }

        static ReviveWindow Revive(GameObject parent)
        {
            // The revive window starts switched off. Its video and hard revive buttons reach it
            // through Set, and skip runs SkipRevive on it.
            ReviveWindow revive = Host.Build.Add<ReviveWindow>(parent, "reviveWindow", false);
            Set(revive, "_VideoRevive", Tap(revive.gameObject, "videoReviveButton", revive, "VideoRevive"));
            Set(revive, "_HardRevive", Tap(revive.gameObject, "hardReviveButton", revive, "HardRevive"));
            Tap(revive.gameObject, "skipButton", revive, "SkipRevive");
            // A popup that starts switched off, inside the revive window. Its ok button calls the
            // popup's own Hide.
            Popup popup = Host.Build.Add<Popup>(revive.gameObject, "popup", false);
            Tap(popup.gameObject, "okButton", popup, "Hide");
            Set(revive, "_Popup", popup);
            return revive;
        }

        /// <summary>
        /// The result window's buttons, each running its method by name.
        /// </summary>
        static ResultWindow ResultButtons(GameObject window)
        {
            // Called twice, once for the result window and once for the stage summary's buttons,
            // so each call builds its own set of buttons and coins.
            ResultWindow results = window.AddComponent<ResultWindow>();
            // The buttons that the window holds are passed to it through Set. Those in the next
            // loop are only named after their methods.
            Set(results, "restartButton", Tap(window, "restartButton", results, "Restart").gameObject);
            Set(results, "nextStageButton", Tap(window, "nextStageButton", results, "OpenNextStage").gameObject);
            Set(results, "shopButton", Tap(window, "shopButton", results, "OpenShop").gameObject);
            foreach (string method in new[] { "Garage", "StageSelect", "WatchDoubleMoney", "BuyDoubleMoney", "ShareScore" })
                Tap(window, method, results, method);
            // the video offer the window hides once it is watched
            results.doubleWatchActive = new[] { window.transform.Find("WatchDoubleMoney").gameObject };
            // The high score marker starts hidden.
            results.highScore = Host.Build.Child(window, "highScore", false);
            // the per-mission rows hang under a parent the window moves and hides
            foreach (string row in new[] { "overtakes", "oneWheel", "wrongWay" })
                Set(results, row, Host.Build.Add<TextMesh>(Host.Build.Child(window, row + "Row"), row));
            // the coins that spin as the cash is credited, each starting the next, hidden until they do
            CoinController[] coins = new[] { "coinTop", "coinMiddle", "coinBottom" }.Select(name =>
            {
                // Each coin starts switched off and gets a renderer of its own.
                CoinController coin = Host.Build.Add<CoinController>(window, name, false);
                coin.renderer = coin.gameObject.AddComponent<MeshRenderer>();
                Set(results, name, coin);
                return coin;
            }).ToArray();
            // The chain runs top → middle → bottom. The bottom coin's link is set to null after
            // Finish in Build.
            coins[0].coin = coins[1];
            coins[1].coin = coins[2];
            return results;
        }

        static StageSummary Summary(GameObject parent)
        {
            // The stage summary starts switched off, as do its single and multiplayer parts.
            StageSummary summary = Host.Build.Add<StageSummary>(parent, "StageSummary", false);
            summary.buttons = new[] { Window(summary.gameObject, "buttons") };
            StarsController stars = Host.Build.Add<StarsController>(summary.gameObject, "stars");
            // Three star sprites, at indexes 0 to 2.
            Set(stars, "_Stars", Enumerable.Range(0, 3).Select(i => Host.Build.Add<SpriteRenderer>(stars.gameObject, "star" + i)).ToArray());
            Set(summary, "_Stars", stars);
            // the ghost race's result: winner and loser side by side
            MultiplayerStageSummary versus = Host.Build.Add<MultiplayerStageSummary>(summary.gameObject, "multiplayer", false);
            versus.Logo1 = Host.Build.Add<SpriteRenderer>(versus.gameObject, "Logo1").gameObject;
            versus.Logo2 = Host.Build.Add<SpriteRenderer>(versus.gameObject, "Logo2").gameObject;
            // Of the race result, only the two logos and the blend object are built. Its other
            // fields are left to Blanks.
            versus.Blenda1 = Host.Build.Add<MeshRenderer>(versus.gameObject, "Blenda1").gameObject;
            Set(summary, "multiplayer", versus.gameObject);
            Set(summary, "singleplayer", Host.Build.Child(summary.gameObject, "singleplayer", false));
            // The summary's buttons window gets a complete ResultWindow of its own, with its own
            // coin chain.
            ResultButtons(summary.buttons[0]);
            return summary;
        }

        static DailyQuestSummaryController DailySummary(GameObject parent)
        {
            // The daily summary starts switched off, as does its max-rewards part.
            DailyQuestSummaryController daily = Host.Build.Add<DailyQuestSummaryController>(parent, "dailyQuestSummary", false);
            daily.dailyRewardsController = Host.Build.Add<DailyRewardsController>(daily.gameObject, "dailyRewards");
            // A wide 900 by 200 box across the rewards row.
            Box(daily.dailyRewardsController.gameObject, Vector3.zero, new Vector3(900f, 200f, 1f));
            // The reward items are built from prefab assets, so the controllers can make as many
            // copies as they need.
            daily.dailyRewardsController.dailyRewardPrefab = Asset<DailyRewardController>("DailyReward").gameObject;
            daily.dailyMaxRewardsController = Host.Build.Add<DailyMaxRewardsController>(daily.gameObject, "dailyMaxRewards", false);
            daily.dailyMaxRewardsController.maxRewarsdPrefab = Asset<DailyMaxRewardController>("DailyMaxReward").gameObject;
            // The video button is a full Control, touch box and renderer included.
            daily.videoButtonDoubleSoft = Control<VideoButtonDoubleSoft>(daily.gameObject, "videoButtonDoubleSoft", new Vector3(0f, -300f, 0f));
            Tap(daily.gameObject, "claimButton", daily, "Claim");
            Tap(daily.gameObject, "shopButton", daily, "OpenShop");
            return daily;
        }

        // ---- helpers ----

        static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
        {
            // The centre and size are in the object's local space, so the rotations set on the
            // bike's collider and the cars turn their boxes too.
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            return box;
        }

        /// <summary>
        /// A prefab asset (in no scene, woken only in its copies) with its component, made ready by fill, its
        /// other serialized fields blank and every renderer with a material, as in a saved prefab.
        /// </summary>
        static T Asset<T>(string name, Action<GameObject> fill = null) where T : Component
        {
            // T is added before fill runs, so fill can reach T through GetComponent. Blanks runs
            // after fill, which keeps what fill has set.
            return Prefab(name, go =>
            {
                go.AddComponent<T>();
                if (fill != null)
                    fill(go);
            }).GetComponent<T>();
        }

        static GameObject Prefab(string name, Action<GameObject> fill)
        {
            // Every asset's key is "RideScene/" + name. Building two assets with the same name
            // means calling RegisterPrefab twice with the same key.
            return EngineHost.RegisterPrefab("RideScene/" + name, () =>
            {
                // The object is made inside the factory and is not placed under any scene root.
                GameObject go = new GameObject(name);
                fill(go);
                // Blanks runs after fill, so the defaults it fills in do not replace what fill has
                // set.
                Blanks(go);
                return go;
            });
        }

        /// <summary>
        /// The serialized fields no job reads one by one, blank; every renderer gets a material of its own, as a
        /// renderer in a scene has; then the root wakes.
        /// </summary>
        static void Finish(GameObject root)
        {
            // Blanks runs before Activate, so components wake with their fields and materials
            // already set.
            Blanks(root);
            Host.Build.Activate(root);
        }

        static void Blanks(GameObject root)
        {
            // The argument true takes in switched-off children too, which covers the windows and
            // popups made switched off.
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
                Host.Build.Blanks(behaviour);
            foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true))
                if (renderer.sharedMaterials.Length == 0)
                    renderer.sharedMaterial = new Material((Shader)null) { name = renderer.name };
        }
    }
}
