// The "MainMenu" scene, built in code as the engine would load it from its scene file: MenuController with
// its panes and popups, the garage and its bikes, the stage map, the leaderboard panel and the cameras the
// menu code reads. Panes and popups start as MenuController expects (closed until it opens them).
using System;
using System.Linq;
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class MenuScene
    {
        public const string Name = "MainMenu";

        public static void Build()
        {
            RegisterGarageBikes();

            // The interface camera is the main one: TouchManager sits on it, StageMenu measures with it.
            GameObject cameras = Host.Build.Root("Cameras");
            Camera ui = Host.Build.Add<Camera>(cameras, "InterfaceCamera");
            ui.gameObject.tag = "MainCamera";
            ui.orthographic = true;
            ui.orthographicSize = Screen.height / 2f;
            ui.transform.position = new Vector3(0f, 0f, -100f);
            ui.gameObject.AddComponent<TouchManager>();
            // The showroom: the garage camera turns about its pivot, sweeping by itself between ±60°.
            GameObject pivot = Host.Build.Child(cameras, "GaragePivot");
            Camera garageCamera = Host.Build.Add<Camera>(pivot, "GarageCamera");
            ShowcaseCamera showcase = garageCamera.gameObject.AddComponent<ShowcaseCamera>();
            Set(showcase, "_Camera", garageCamera);
            Set(showcase, "_Pivot", pivot.transform);
            Set(showcase, "_AutoRotate", true);
            Set(showcase, "_Curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));
            Set(showcase, "_MaxLeft", 60f);
            Set(showcase, "_MaxRight", -60f);
            Set(showcase, "_MaxTop", -5f);
            Set(showcase, "_MaxBottom", 10f);
            Camera mapCamera = Host.Build.Add<Camera>(cameras, "StageMapCamera");
            mapCamera.transform.position = new Vector3(0f, 0f, -10f);

            GameObject root = Host.Build.Root("Menu");
            MenuController menu = root.AddComponent<MenuController>();
            Set(menu, "garageCamera", garageCamera.gameObject);
            menu._spawnedCar = Host.Build.Child(root, "spawnedCar", false);
            menu.buttonBack = Btn(root, "buttonBack", menu, "Back", false).gameObject;
            Label(menu.buttonBack, "button_back");
            menu.buttonShop = Btn(root, "buttonShop", menu, "OpenShop").gameObject;
            menu.upperBar = Host.Build.Child(root, "upperBar");
            Set(menu, "_CurrencyPanel", Host.Build.Add<CurrencyPanel>(menu.upperBar, "CurrencyPanel"));
            foreach (string pane in new[] { "paneModeSelect", "paneFreeRide", "paneExtraMoney", "blend" })
                Set(menu, pane, Host.Build.Child(root, pane, false));
            menu.paneControllsSelect = ControlsPane(root, menu);

            menu.paneMainMenu = MainMenuPane(root);
            PackPopupController pack = Host.Build.Add<PackPopupController>(root, "packPopup", false);
            Set(pack, "_StarterPack", pack.gameObject.AddComponent<StarterPack>());
            menu.paneGarage = GaragePane(root, menu, pack, showcase);
            menu.paneShop = ShopPane(root);
            menu.paneDaily = DailyPane(root, menu);
            menu.paneOptions = OptionsPane(root);
            menu.optionsLanguage = LanguagePane(root);
            menu.paneFreeModeSelect = FreeModePane(root, menu);
            menu.paneSceneSelect = SceneSelectPane(root);
            StageMenu stageMenu = StageMenuPane(root, menu._spawnedCar, garageCamera);
            menu.paneStageMenu = stageMenu.gameObject;
            menu.panStageCamera = StageMapPane(root, mapCamera, out GameObject stageContent);
            menu.paneStageSelect = menu.panStageCamera.gameObject;
            Popups(root, menu);

            MenuTutorialControler tutorial = Host.Build.Add<MenuTutorialControler>(root, "MenuTutorial");
            Set(tutorial, "starterGiftPopup", menu.starterGiftPopup);
            Set(tutorial, "stageMenuContent", stageContent);
            Set(tutorial, "pinStage0", menu.panStageCamera.mapStageControllers[0]);
            Set(tutorial, "stageSidePanels", stageMenu);
            Set(tutorial, "buyPopup", menu.popupBuy.gameObject);
            foreach (string hand in new[] { "handPlayMenu", "handGarage", "handStageMode", "handPlay", "handGarageSpeed", "handGarageSpeedBuy", "blendSelectStageUI" })
                Set(tutorial, hand, Host.Build.Child(tutorial.gameObject, hand, false));

            Host.Build.Activate(cameras);
            Host.Build.Activate(root);

            // Left empty in the scene, as the code expects: Back's "no language popup" branch picks English in the
            // first session, a pin's star row without a lock object shows the lock itself, and the ad-removal
            // offers have no amount to print.
            menu.popupLangTut = null;
            foreach (StageController pin in menu.panStageCamera.mapStageControllers)
                Set(Get(pin, "_StarsController"), "_Lock", null);
            foreach (ShopButton offer in menu.paneShop.GetComponentsInChildren<ShopButton>(true).Where(b => b.purchaseType >= ShopManager.PurchaseType.NoAds))
                offer.purchaseText = null;
        }

        /// <summary>
        /// The garage models, "Garage/&lt;bike&gt;": a GarageCar whose renderer takes the paint and decal.
        /// </summary>
        static void RegisterGarageBikes()
        {
            foreach (CarsData.CarData bike in CarsData.instance.cars)
                EngineHost.RegisterPrefab("Garage/" + bike.name, () =>
                {
                    GameObject model = new GameObject(bike.name);
                    MeshRenderer renderer = model.AddComponent<MeshRenderer>();
                    renderer.sharedMaterial = new Material(new Shader()) { name = bike.name };
                    model.AddComponent<GarageCar>().renderer = renderer;
                    return model;
                });
        }

        static GameObject MainMenuPane(GameObject root)
        {
            GameObject pane = Host.Build.Child(root, "paneMainMenu", false);
            pane.AddComponent<MainMenuController>();
            DailyQuest daily = Host.Build.Add<DailyQuest>(pane, "DailyQuest");
            daily.gameObject.AddComponent<BoxCollider>();
            return pane;
        }

        static GameObject GaragePane(GameObject root, MenuController menu, PackPopupController pack, ShowcaseCamera showcase)
        {
            GameObject pane = Host.Build.Child(root, "paneGarage", false);
            GarageController garage = pane.AddComponent<GarageController>();
            // The touch area over the bike that turns the showroom.
            CarRotate turn = Host.Build.Add<CarRotate>(pane, "CarRotate");
            turn.gameObject.AddComponent<BoxCollider>().size = new Vector3(800f, 500f, 1f);
            turn.showcaseCamera = showcase;
            garage.upgrade = Host.Build.Child(pane, "upgrade");
            garage.colors = Host.Build.Child(pane, "colors");
            garage.decalsPanel = Host.Build.Child(pane, "decalsPanel");
            garage.buttonTiresSelected = Tab(pane, "buttonTires", LocalizedString.tires);
            garage.buttonColorsSelected = Tab(pane, "buttonColors", LocalizedString.paint);
            garage.buttonUpgradeSelected = Tab(pane, "buttonUpgrade", LocalizedString.upgrades);

            int colors = CarsData.instance.cars.Max(c => c.paintColors.Length);
            garage.colorButtons = Enumerable.Range(0, colors).Select(i =>
            {
                ColorButton button = Host.Build.Add<ColorButton>(garage.colors, "ColorButton" + i);
                button.garage = garage;
                button.id = i;
                return button;
            }).ToArray();

            // A scene button on each upgrade button runs the garage's purchase.
            garage.buttonSpeedUpgrade = Upgrade(garage, "buttonSpeedUpgrade", "TryUpgradeSpeed");
            garage.buttonLifeUpgrade = Upgrade(garage, "buttonLifeUpgrade", "TryUpgradeLives");
            garage.buttonBrakeUpgrade = Upgrade(garage, "buttonBrakeUpgrade", "TryUpgradeExtraTime");
            garage.barSpeed = Bar<StatisticBar>(pane, "barSpeed", LocalizedString.speedAcc);
            garage.barSpeed.jinDuTiao = Enumerable.Range(0, 3).Select(i => Bar<ProgressBarController>(garage.barSpeed.gameObject, "jinDuTiao" + i)).ToArray();
            garage.barSteering = Bar<StatisticBar>(pane, "barSteering", LocalizedString.steering);
            garage.barBrake = Bar<StatisticBar>(pane, "barBrake", LocalizedString.braking);

            garage.lockedObject = Host.Build.Child(pane, "lockedObject");
            garage.carPrice = Host.Build.Add<TextMesh>(garage.lockedObject, "carPrice");
            garage.carPricePremium = Host.Build.Add<TextMesh>(garage.lockedObject, "carPricePremium");
            Set(garage, "_carPriceParent", garage.carPrice.transform);
            Set(garage, "_carPricePremiumParent", garage.carPricePremium.transform);
            garage.carsObject = Host.Build.Child(menu._spawnedCar, "carsObject");
            Set(garage, "_spawnedCar", menu._spawnedCar);
            Set(garage, "_Pages", Many<SpriteRenderer>(pane, "page", CarsData.instance.cars.Length - 1));

            Extras extras = Host.Build.Add<Extras>(pane, "Extras");
            Set(extras, "_Life", Host.Build.Add<ToggleColor>(extras.gameObject, "Life"));
            foreach (string bonus in new[] { "NearMiss", "Speeding", "WrongWay" })
                Set(extras, "_" + bonus, Host.Build.Add<ToggleSprite>(extras.gameObject, bonus));
            Set(garage, "_Extras", extras);

            // The starter pack box shows while the garage is open; its button opens the pack popup.
            OfferBox offer = Host.Build.Add<OfferBox>(root, "specialOffer", false);
            GameObject container = Host.Build.Child(offer.gameObject, "Container");
            Set(offer, "_Container", container);
            Btn(container, "ButtonStarterPack", pack, "Show");
            menu.specialOffer = offer.gameObject;
            return pane;
        }

        static GarageController.GarageModeButton Tab(GameObject pane, string name, LocalizedString caption)
        {
            GameObject tab = Host.Build.Child(pane, name);
            Caption(tab, caption);
            return new GarageController.GarageModeButton
            {
                smallText = Host.Build.Child(tab, "smallText"),
                bigText = Host.Build.Child(tab, "bigText"),
                plain = Host.Build.Child(tab, "plain"),
            };
        }

        /// <summary>
        /// A stat bar whose fill is as wide as the bar at full progress.
        /// </summary>
        static T Bar<T>(GameObject parent, string name, LocalizedString? caption = null) where T : ProgressBarController
        {
            T bar = Host.Build.Add<T>(parent, name);
            bar.maxSizeByX = 200f;
            if (caption != null)
                Caption(bar.gameObject, caption.Value);
            return bar;
        }

        static UpgradeButton Upgrade(GarageController garage, string name, string method)
        {
            UpgradeButton button = Host.Build.Add<UpgradeButton>(garage.upgrade, name);
            Btn(button.gameObject, garage, method);
            return button;
        }

        static GameObject ShopPane(GameObject root)
        {
            GameObject pane = Host.Build.Child(root, "paneShop", false);
            ShopController shop = pane.AddComponent<ShopController>();
            ShopButton[] buttons = Enum.GetValues(typeof(ShopManager.PurchaseType)).Cast<ShopManager.PurchaseType>().Select(type =>
            {
                ShopButton button = Host.Build.Add<ShopButton>(pane, "ShopButton" + type);
                button.purchaseType = type;
                return button;
            }).ToArray();
            shop.buttonNoAds = buttons[(int)ShopManager.PurchaseType.NoAds].gameObject;
            shop.buttonDoubleMoney = buttons[(int)ShopManager.PurchaseType.DoubleMoney].gameObject;
            shop.buttonNoAdsDoubleMoney = buttons[(int)ShopManager.PurchaseType.DoubleMoneyNoAds].gameObject;
            // One label flag per shop row.
            Set(shop, "_Flags", buttons.Select(b => Flags(b.gameObject, "flag")).ToArray());
            return pane;
        }

        static GameObject DailyPane(GameObject root, MenuController menu)
        {
            GameObject pane = Host.Build.Child(root, "paneDaily", false);
            DailyBonusController daily = pane.AddComponent<DailyBonusController>();
            daily.menuController = menu;
            // One button per day of the daily rewards table.
            daily.buttons = Enumerable.Range(0, 7).Select(i =>
            {
                DailyBonusButton button = Host.Build.Add<DailyBonusButton>(pane, "DailyBonusButton" + i);
                button.dailyBonusController = daily;
                return button;
            }).ToArray();
            return pane;
        }

        static GameObject OptionsPane(GameObject root)
        {
            GameObject pane = Host.Build.Child(root, "paneOptions", false);
            OptionsController options = pane.AddComponent<OptionsController>();
            Caption(pane, LocalizedString.settings);
            options.textSteering = Host.Build.Add<TextMesh>(pane, "textSteering");
            Caption(options.textSteering.gameObject, LocalizedString.steer);
            options.textAcceleration = Host.Build.Add<TextMesh>(pane, "textAcceleration");
            Caption(options.textAcceleration.gameObject, LocalizedString.acceleration);
            foreach (Slider.SliderMode mode in Enum.GetValues(typeof(Slider.SliderMode)))
            {
                Slider slider = Host.Build.Add<Slider>(pane, "Slider_" + mode);
                slider.sliderMode = mode;
                CaptionNamed(slider.gameObject, mode == Slider.SliderMode.traffic ? "trafficDensity" : mode.ToString());
                // The bar's width is the slider's travel.
                slider.sliderBar = Host.Build.Add<MeshRenderer>(slider.gameObject, "sliderBar").gameObject;
                slider.sliderBar.transform.localScale = new Vector3(300f, 20f, 1f);
                SliderButton button = Host.Build.Add<SliderButton>(slider.gameObject, "SliderButton_" + mode);
                button.slider = slider;
                slider.sliderButton = button.gameObject;
            }
            return pane;
        }

        static GameObject LanguagePane(GameObject root)
        {
            LanguagePopup popup = Host.Build.Add<LanguagePopup>(root, "optionsLanguage", false);
            // One button and one flag per language the popup lists; a scene button presses each.
            popup.flags = Sprites(18);
            popup.buttons = Enumerable.Range(0, 18).Select(i =>
            {
                LanguageBtn button = Host.Build.Add<LanguageBtn>(popup.gameObject, "LanguageBtn" + i);
                button.langPopup = popup;
                button.options = true;
                button.langText = Host.Build.Add<UnityEngine.UI.Text>(button.gameObject, "langText");
                Btn(button.gameObject, button, "ChooseLanguage");
                return button;
            }).ToArray();
            return popup.gameObject;
        }

        static GameObject FreeModePane(GameObject root, MenuController menu)
        {
            GameObject pane = Host.Build.Child(root, "paneFreeModeSelect", false);
            FreeModeController modes = pane.AddComponent<FreeModeController>();
            foreach (Global.PlayModeType type in new[] { Global.PlayModeType.one_line, Global.PlayModeType.two_line, Global.PlayModeType.time_challenge, Global.PlayModeType.free_mode })
            {
                ModeButton button = Host.Build.Add<ModeButton>(pane, "ModeButton_" + type);
                button.menuController = menu;
                button.gameModeController = modes;
                button.playModeType = type;
                CaptionNamed(button.gameObject, type.ToString());
            }
            return pane;
        }

        static GameObject SceneSelectPane(GameObject root)
        {
            GameObject pane = Host.Build.Child(root, "paneSceneSelect", false);
            SceneSelectController select = pane.AddComponent<SceneSelectController>();
            select.sceneButtons = Enum.GetValues(typeof(Global.SceneType)).Cast<Global.SceneType>().Select(type =>
            {
                SceneButton button = Host.Build.Add<SceneButton>(pane, "SceneButton_" + type);
                button.sceneController = select;
                button.sceneType = type;
                CaptionNamed(button.gameObject, type.ToString());
                return button;
            }).ToArray();
            return pane;
        }

        /// <summary>
        /// The stage side panel: it slides in and out, so it stays active and StageMenu registers itself at once.
        /// </summary>
        static StageMenu StageMenuPane(GameObject root, GameObject spawnedCar, Camera garageCamera)
        {
            GameObject pane = Host.Build.Child(root, "paneStageMenu");
            StageMenu stageMenu = pane.AddComponent<StageMenu>();
            Versus(pane.AddComponent<MultiplayerStage>());
            Set(stageMenu, "_ModesIcons", Sprites(Enum.GetValues(typeof(Global.PlayModeType)).Length));
            Set(stageMenu, "_MapImages", Sprites(Enum.GetValues(typeof(Global.SceneType)).Length));
            Set(stageMenu, "_GarageCamera", garageCamera);
            Set(stageMenu, "_spawnedCar", spawnedCar);
            StageMenuBottom bottom = Host.Build.Add<StageMenuBottom>(pane, "stageBottom");
            GameObject slide = Host.Build.Child(bottom.gameObject, "slidePanel");
            slide.AddComponent<RectTransform>();
            Set(bottom, "_slidePanel", slide.AddComponent<SlidingPanelByPivot>());
            Set(stageMenu, "_stageBottom", bottom);
            // The play button; the multiplayer search presses it too once an opponent is found.
            ButtonMultiplayer play = Add<ButtonMultiplayer>(pane, "ButtonPlayStage", stageMenu, "PlayStage");
            stageMenu.playButton = play.gameObject;
            return stageMenu;
        }

        /// <summary>
        /// The ghost race's cards the stage panel fills, under the versus box that hides them all: the player's and
        /// the opponent's (avatar, name, place, power), the place between them, and the offline mark.
        /// </summary>
        static void Versus(MultiplayerStage versus)
        {
            versus.Vs = Host.Build.Child(versus.gameObject, "Vs");
            foreach (string card in new[] { "LocalPlayer", "OnlinePlayer" })
            {
                GameObject go = Host.Build.Child(versus.Vs, card);
                Set(versus, card, go);
                Set(versus, "Avatar" + card, Host.Build.Add<UnityEngine.UI.Image>(go, "Avatar"));
                foreach (string text in new[] { "Name", "Position", "Power" })
                    Set(versus, text + card, Host.Build.Add<UnityEngine.UI.Text>(go, text));
            }
            versus.ComparisonText = Host.Build.Add<UnityEngine.UI.Text>(versus.Vs, "ComparisonText");
            versus.Offline = Host.Build.Child(versus.Vs, "Offline");
            LocalizedLabelCanvas offline = Host.Build.Add<LocalizedLabelCanvas>(versus.Offline, "label");
            Set(offline, "display", offline.gameObject.AddComponent<UnityEngine.UI.Text>());
            offline.localizationId = "no_internet";
        }

        /// <summary>
        /// The stage map: one pin per row of the stages table along the map, a scene button on each.
        /// </summary>
        static PanStageCamera StageMapPane(GameObject root, Camera mapCamera, out GameObject content)
        {
            GameObject pane = Host.Build.Child(root, "paneStageSelect", false);
            PanStageCamera map = pane.AddComponent<PanStageCamera>();
            Set(map, "_panCamera", mapCamera.transform);
            Set(map, "_leftBotClampPos", Host.Build.Child(pane, "leftBotClamp").transform);
            Transform rightTop = Host.Build.Child(pane, "rightTopClamp").transform;
            rightTop.position = new Vector3(100f, 20f, 0f);
            Set(map, "_rightTopClampPos", rightTop);

            content = Host.Build.Child(pane, "content");
            Animation show = content.AddComponent<Animation>();
            show.clip = new AnimationClip { name = "content", length = 1f };
            map.mapStageControllers = Enumerable.Range(0, InGameTSVManager.instance.StagesCount).Select(i =>
            {
                StageController pin = Add<StageController>(pane, "Stage" + i, null, "SelectStage");
                pin.transform.position = new Vector3(10f + 8f * i, 10f, 0f);
                pin.SetStageID(i);
                Set(pin, "_StageText", Host.Build.Add<TextMesh>(pin.gameObject, "StageText"));
                StarsController stars = Host.Build.Add<StarsController>(pin.gameObject, "Stars");
                Set(stars, "_Stars", Many<SpriteRenderer>(stars.gameObject, "star", 3));
                Set(pin, "_StarsController", stars);
                return pin;
            }).ToArray();
            return map;
        }

        /// <summary>
        /// The control picker before the first race: the steering and acceleration values, each a button that
        /// toggles it, and the button that starts the race.
        /// </summary>
        static GameObject ControlsPane(GameObject root, MenuController menu)
        {
            GameObject pane = Host.Build.Child(root, "paneControllsSelect", false);
            OptionsController options = pane.AddComponent<OptionsController>();
            options.textSteering = Btn(pane, "ToggleSteering", options, "ToggleSteering").gameObject.AddComponent<TextMesh>();
            Caption(options.textSteering.gameObject, LocalizedString.steer);
            options.textAcceleration = Btn(pane, "ToggleAcceleration", options, "ToggleAcceleration").gameObject.AddComponent<TextMesh>();
            Caption(options.textAcceleration.gameObject, LocalizedString.acceleration);
            Caption(Btn(pane, "ButtonPlay", menu, "StartGame").gameObject, LocalizedString.play);
            return pane;
        }

        static void Popups(GameObject root, MenuController menu)
        {
            menu.popupBuy = Host.Build.Add<BuyPopupController>(root, "popupBuy", false);
            Set(menu.popupBuy, "pricesTexts", new[] { Host.Build.Add<TextMesh>(menu.popupBuy.gameObject, "price") });
            menu.popupTwoButtons = Host.Build.Add<TwoButtonsPopupController>(root, "popupTwoButtons", false);
            menu.popupOneButton = Host.Build.Add<OneButtonPopupController>(root, "popupOneButton", false);

            BuyMoneyPopupController buyMoney = Host.Build.Add<BuyMoneyPopupController>(root, "buyMoneyPopup", false);
            buyMoney.money = Host.Build.Add<TextMesh>(buyMoney.gameObject, "money");
            // The amount text carries the currency icon in its second material.
            buyMoney.money.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(new Shader()), new Material(new Shader()) };
            Set(buyMoney, "_Flag1", Flags(buyMoney.gameObject, "flag1"));
            Set(buyMoney, "_Flag2", Flags(buyMoney.gameObject, "flag2"));
            Set(buyMoney, "currencySpriteRenderers", Many<SpriteRenderer>(buyMoney.gameObject, "currency", 2));
            menu.buyMoneyPopupController = buyMoney;
            // Each of its two offers is a scene button running the popup's own purchase.
            Btn(buyMoney.gameObject, "ButtonBuy1st", buyMoney, "Buy1st");
            Btn(buyMoney.gameObject, "ButtonBuy2nd", buyMoney, "Buy2nd");
            PopupsController popups = Host.Build.Add<PopupsController>(root, "PopupsController");
            BuyPopup buy = Host.Build.Add<BuyPopup>(popups.gameObject, "buyPopup", false);
            Btn(buy.gameObject, "ButtonBuy", buy, "Buy");
            Btn(buy.gameObject, "ButtonCancel", buy, "Cancel");
            Set(popups, "buyPopup", buy);
            // The currency popup: its amount text carries the icon in its second material, its offers are shop buttons.
            BuyCurrencyPopup currency = Host.Build.Add<BuyCurrencyPopup>(popups.gameObject, "buyCurrencyPopup", false);
            TextMesh amount = Host.Build.Add<TextMesh>(currency.gameObject, "currencyAmount");
            amount.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(new Shader()), new Material(new Shader()) };
            Set(currency, "currencyAmountTextMesh", amount);
            foreach (string currencyName in new[] { "hard", "soft" })
            {
                GameObject panel = Host.Build.Child(currency.gameObject, currencyName + "Offers");
                Set(currency, panel.name, panel);
                for (int i = 0; i < 3; i++)
                    Host.Build.Add<ShopButton>(panel, currencyName + "Offer" + i).purchaseType = (ShopManager.PurchaseType)(i + (currencyName == "hard" ? 0 : 3));
            }
            Btn(currency.gameObject, "ButtonClose", currency, "Close");
            Set(popups, "buyCurrencyPopup", currency);

            menu.videoClaimPopup = Host.Build.Add<VideoClaimPopup>(root, "videoClaimPopup", false);
            menu.starterGiftPopup = Host.Build.Add<StarterGiftController>(root, "starterGiftPopup", false);
            menu.starterGiftPopup.videoClaimPopup = menu.videoClaimPopup.gameObject;
            menu.freeBikePopup = Host.Build.Add<FreeBikePopup>(root, "freeBikePopup", false);

            // Avatars: one button per avatar picture, a scene button on each.
            menu.avatarPopup = Host.Build.Add<AvatarPopup>(root, "avatarPopup", false);
            menu.avatarPopup.avatarSprites = Sprites(4);
            menu.avatarPopup.avatarButtons = Enumerable.Range(0, 4).Select(i =>
            {
                AvatarButton button = Host.Build.Add<AvatarButton>(menu.avatarPopup.gameObject, "AvatarButton" + i);
                Btn(button.gameObject, button, "Choose");
                return button;
            }).ToArray();

            // The leaderboard panel slides over every pane; the player profile opens from it.
            LeaderboardUI board = Host.Build.Add<LeaderboardUI>(root, "Leaderboard");
            Set(board, "_Fields", Enumerable.Range(0, 9).Select(i => Field(board.gameObject, i)).ToArray());
            Set(board, "_Pages", Many<SpriteRenderer>(board.gameObject, "page", 3));
            Set(board, "_Tabs", Enumerable.Range(0, 3).Select(i => Host.Build.Child(board.gameObject, "tab" + i)).ToArray());
            Set(board, "_TabsNames", Many<TextMesh>(board.gameObject, "tabName", 3));
            Set(board, "_WeekTabs", Many<TextMesh>(board.gameObject, "weekTab", 2));
            PlayerProfile profile = Host.Build.Add<PlayerProfile>(board.gameObject, "PlayerProfile", false);
            Btn(profile.gameObject, "ButtonAvatar", menu.avatarPopup, "Show");
            Set(board, "_PlayerProfile", profile);
        }

        /// <summary>
        /// A leaderboard row: FieldUI finds its parts by these names.
        /// </summary>
        static FieldUI Field(GameObject board, int index)
        {
            GameObject row = Host.Build.Child(board, "field" + index);
            row.AddComponent<BoxCollider>();
            Host.Build.Add<SpriteRenderer>(row, "avatar_img");
            Host.Build.Add<SpriteRenderer>(row, "leader_img");
            Host.Build.Add<TextMesh>(row, "name_txt");
            Host.Build.Add<TextMesh>(row, "position_txt");
            Host.Build.Child(row, "selection");
            FieldUI field = row.AddComponent<FieldUI>();
            Set(field, "_PositionSprites", Sprites(5));
            return field;
        }

        static FlagToggle Flags(GameObject parent, string name)
        {
            FlagToggle flags = Host.Build.Add<FlagToggle>(parent, name);
            Set(flags, "_Flags", Enumerable.Range(0, 3).Select(i => Host.Build.Child(flags.gameObject, ((FlagToggle.FlagType)i).ToString())).ToArray());
            return flags;
        }

        /// <summary>
        /// The project's scene button: a touch runs the named method on the control.
        /// </summary>
        static global::Button Btn(GameObject parent, string name, MonoBehaviour control, string method, bool active = true)
        {
            return Btn(Host.Build.Child(parent, name, active), control, method);
        }

        static global::Button Btn(GameObject go, MonoBehaviour control, string method)
        {
            global::Button button = go.AddComponent<global::Button>();
            button.control = control;
            button.methodName = method;
            return button;
        }

        /// <summary>
        /// A component on an object that is also a scene button (running the component's own method when no
        /// control is given).
        /// </summary>
        static T Add<T>(GameObject parent, string name, MonoBehaviour control, string method) where T : MonoBehaviour
        {
            GameObject go = Host.Build.Child(parent, name);
            T component = go.AddComponent<T>();
            global::Button button = component as global::Button ?? go.AddComponent<global::Button>();
            button.control = control ?? component;
            button.methodName = method;
            return component;
        }

        /// <summary>
        /// The old-style caption named as the given name, without its underscores (one_line: oneLine), where the
        /// language file has one.
        /// </summary>
        static void CaptionNamed(GameObject parent, string name)
        {
            if (Enum.TryParse(name.Replace("_", ""), true, out LocalizedString text))
                Caption(parent, text);
        }

        static LocalizedLabel Label(GameObject parent, string id)
        {
            TextMesh display = Host.Build.Add<TextMesh>(parent, "label");
            LocalizedLabel label = display.gameObject.AddComponent<LocalizedLabel>();
            Set(label, "display", display);
            label.localizationId = id;
            return label;
        }

        static T[] Many<T>(GameObject parent, string name, int count) where T : Component
        {
            return Enumerable.Range(0, count).Select(i => Host.Build.Add<T>(parent, name + i)).ToArray();
        }

        static Sprite[] Sprites(int count)
        {
            return Enumerable.Range(0, count).Select(i => new Sprite { name = "sprite" + i }).ToArray();
        }
    }
}
