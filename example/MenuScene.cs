// The first scene as the editor would have it: the singletons, the main and top cameras, the
// canvas with MenuManager's panels and the labels, buttons and objects that each script's
// serialised fields name. Each button's onClick calls what the scene's events would call.
using Advertise;
using Core;
using GALMEZA.Plugins.Splunk;
using GALMEZA.Plugins.Splunk.Tests;
using GALMEZA.Services.Analytics;
using GALMEZA.Services.Analytics.Extensions;
using GALMEZA.Services.InApp;
using GameUI.Background;
using GameUI.Battery;
using GameUI.InputUI;
using GameUI.Misc;
using GameUI.RateUs;
using GameUI.Shop;
using Services.GP;
using Shop;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// Builds the whole menu and race interface in one call and keeps what Program reads
    /// afterwards: the panels, the mixer, the finger events and the power-up buttons.
    /// </summary>
    public class MenuScene
    {
        public const string SITE_URL = "https://example.com/tank-race";

        /// <summary>
        /// Panel order matters: Build, MenuManager's units and Program's printout all address
        /// panels by their index here. For example, 1 is MainMenu, 4 is Pause and 10 is TopBar.
        /// </summary>
        public static readonly string[] PanelNames =
        {
            "Garage", "MainMenu", "Shop", "Settings", "Pause", "RaceHUD", "NoGold", "RateUs",
            "NoEnergy", "Results", "TopBar", "Battery", "Controls", "ConnectionLost"
        };

        /// <summary>
        /// Build fills these and leaves all of them hidden except MainMenu and TopBar; Program
        /// reads activeSelf here to list the open panels.
        /// </summary>
        public readonly GameObject[] Panels = new GameObject[PanelNames.Length];
        /// <summary>
        /// SoundManager receives this mixer through _audioMixer, and Program's show command reads
        /// its levels back when given the name Mixer.
        /// </summary>
        public readonly AudioMixer Mixer = new AudioMixer { name = "Mixer" };
        /// <summary>
        /// Program's drag axis invokes these events, and Build subscribes the podium's finger
        /// handlers to them.
        /// </summary>
        public readonly UnityEvent FingerDown = new UnityEvent();
        public readonly UnityEvent FingerUp = new UnityEvent();
        /// <summary>
        /// Five slots, one for each power-up button built in the HUD section; Program checks them
        /// before it allows a PowerUp press.
        /// </summary>
        public readonly Button[] PowerUpButtons = new Button[5];

        /// <summary>
        /// Runs as scene 0's builder. It creates the singletons first so later buttons can capture
        /// them in lambdas, then the cameras, the canvas and each panel's content. It sets
        /// MenuManager's units and the language captions last, once every label exists.
        /// </summary>
        public void Build()
        {
            // Root singletons with no parent. Those kept in locals are wired to fields and buttons
            // below; the others only need to exist in the scene.
            MenuManager menu = Go("MenuManager", null, typeof(MenuManager)).GetComponent<MenuManager>();
            SocketConnect_Scr socket = Go("SocketConnect", null, typeof(SocketConnect_Scr)).GetComponent<SocketConnect_Scr>();
            EnergyManager energy = Go("EnergyManager", null, typeof(EnergyManager)).GetComponent<EnergyManager>();
            TrackLoader tracks = Go("TrackLoader", null, typeof(TrackLoader)).GetComponent<TrackLoader>();
            SoundManager sound = Go("SoundManager", null, typeof(SoundManager)).GetComponent<SoundManager>();
            Go("AnalyticsController", null, typeof(AnalyticsController));
            Go("SplunkController", null, typeof(SplunkController));
            Go("SplunkTest", null, typeof(SplunkTest));
            Go("AdvertiseService", null, typeof(AdvertiseService));
            RateUsUIController rateUs = Go("RateUsUIController", null, typeof(RateUsUIController)).GetComponent<RateUsUIController>();
            Go("InAppListener", null, typeof(InAppListener));
            Go("ShopController", null, typeof(ShopController));
            Go("ConnectToGP", null, typeof(ConnectToGP));

            // The main camera gets only a Transform and a position; the tag lets code look it up
            // as the main camera.
            GameObject mainCamera = Go("Main Camera", null, new Vector3(0f, 10f, -20f));
            mainCamera.tag = "MainCamera";
            GameObject topCamera = Go("TopCamera", null, new Vector3(0f, 40f, 0f), typeof(CameraRotator));
            // TopCamera is a settings object nested in CameraRotator. Its private fields are
            // filled one by one, and then the whole object is stored in the rotator's _topCamera.
            CameraRotator.TopCamera top = new CameraRotator.TopCamera();
            Set(top, "_camTrans", topCamera.transform);
            Set(top, "_offsetPos", new Vector3(0f, 30f, 0f));
            Set(top, "_offsetRot", new Vector3(90f, 0f, 0f));
            Set(top, "_speed", 5f);
            // Set returns the component it was given, so rotator is the top camera's
            // CameraRotator, kept for the HUD's top-camera button.
            CameraRotator rotator = Set(topCamera.GetComponent<CameraRotator>(), "_topCamera", top);

            // The canvas is a bare RectTransform object, and every panel is a direct child of it.
            Transform canvas = Ui("Canvas", null).transform;
            // Panels are created hidden and in PanelNames order, so Panels[i] always matches
            // PanelNames[i].
            for (int i = 0; i < Panels.Length; i++)
                Panels[i] = Hidden(Ui(PanelNames[i], canvas));
            // Only MainMenu (1) and TopBar (10) start visible.
            Panels[1].SetActive(true);
            Panels[10].SetActive(true);
            // Named aliases for the panel transforms, in PanelNames order, so the sections below
            // can refer to panels by name.
            Transform garage = Panels[0].transform, main = Panels[1].transform, shop = Panels[2].transform,
                settings = Panels[3].transform, pause = Panels[4].transform, hud = Panels[5].transform,
                noGold = Panels[6].transform, rateWindow = Panels[7].transform, noEnergy = Panels[8].transform,
                results = Panels[9].transform, topBar = Panels[10].transform, battery = Panels[11].transform,
                controls = Panels[12].transform, lost = Panels[13].transform;
            // One MenuUnit per panel at the same index, so any ShowMenu or HideMenu index is a
            // PanelNames index.
            MenuManager.MenuUnit[] units = new MenuManager.MenuUnit[Panels.Length];
            for (int i = 0; i < units.Length; i++)
            {
                units[i] = new MenuManager.MenuUnit();
                Set(units[i], "_name", PanelNames[i]);
                Set(units[i], "_menuGO", Panels[i]);
                // Pause (4) is a pop-up, and so is every index from 6 up except Results (9). For
                // example, i=9 fails i != 9, i=5 fails both tests and i=10 passes, so Results and
                // RaceHUD are full menus while TopBar is a pop-up.
                Set(units[i], "_isPopUp", i == 4 || (i >= 6 && i != 9));
            }
            // The shared Back action shows MainMenu and then TopBar, the same pair the scene
            // starts with.
            UnityAction toMainMenu = () => { menu.ShowMenu(1); menu.ShowMenu(10); };

            // Main menu: tracks, the two races, the other menus, the language and the Play icon.
            Image[] trackBackgrounds = new Image[3];
            Button[] trackButtons = new Button[3];
            // Builds three track buttons and backgrounds. track is copied on each pass so every
            // lambda passes its own 1-based number, 1 to 3 for i = 0 to 2, matching the track
            // scenes Program registers.
            for (int i = 0; i < 3; i++)
            {
                int track = i + 1;
                trackBackgrounds[i] = Image("TrackBackground" + track, main);
                // Track backgrounds start fully transparent.
                trackBackgrounds[i].color = Color.clear;
                trackButtons[i] = Button("Track" + track, main, () => tracks.ChangeTrack(track));
            }
            // The garage button shows Garage (0) and then TopBar (10); the Play caption is its
            // child.
            Button garageButton = Button("GarageBtn", main, () => { menu.ShowMenu(0); menu.ShowMenu(10); });
            Label("PlayCaption", garageButton.transform, "Play");
            Button shopButton = Button("ShopBtn", main, () => { menu.ShowMenu(2); menu.ShowMenu(10); });
            Button settingsButton = Button("SettingsBtn", main, () => menu.ShowMenu(3));
            // Analytic appends Send after the navigation listener already on each button, so a tap
            // navigates first and then reports.
            Analytic(shopButton, "Interface", "MainMenu", "onClick Shop", false, false);
            Analytic(settingsButton, "Timer", "Settings", "SettingsOpen", true, false);
            // Only the garage report passes true as the last argument, marking its label, which
            // holds a {0} placeholder, as a format string; the settings report asks for app timing
            // instead.
            Analytic(garageButton, "Interface", "MainMenu", "GarageOpen {0} min", false, true);
            // The searching text starts hidden and is handed to TrackLoader as _waitingText
            // further down.
            GameObject searching = Hidden(Label("Searching", main, "Searching for players...").gameObject);
            Image[] menuBackgrounds = { Image("Background1", main), Image("Background2", main), Image("Background3", main) };
            // BackgroundChanger receives three menu backgrounds, which are separate from the three
            // track backgrounds TrackLoader receives.
            Set(Ui("BackgroundChanger", main, typeof(BackgroundChanger)).GetComponent<BackgroundChanger>(), "_trackBackgroundImages", menuBackgrounds);
            Set(Ui("GPIndicator", main, typeof(GPConnectionIndicator)).GetComponent<GPConnectionIndicator>(), "icon", Image("GPIcon", main));
            // The dropdown carries its own LanguageManager_Scr. The two options give index 0
            // English and index 1 Russian, which Program's select command sets.
            Dropdown languages = Ui("Language", main, typeof(Image), typeof(Dropdown), typeof(LanguageManager_Scr)).GetComponent<Dropdown>();
            languages.options.Add(new Dropdown.OptionData("English", Sprite("EnglishFlag")));
            languages.options.Add(new Dropdown.OptionData("Russian", Sprite("RussianFlag")));
            LanguageManager_Scr language = languages.GetComponent<LanguageManager_Scr>();
            // All three handlers receive the new index, in this order: sprite, language, then
            // statistic.
            languages.onValueChanged.AddListener(language.ChangeMainSprite);
            languages.onValueChanged.AddListener(language.ChangeMainLanguage);
            languages.onValueChanged.AddListener(language.SendStatistic);
            // TrackLoader's _otherButtons is set later, in the garage section, once the race
            // buttons exist.
            Set(tracks, "_trackBackgroundImages", trackBackgrounds);
            Set(tracks, "_trackButtons", trackButtons);
            Set(tracks, "_waitingText", searching);

            // Top bar: gold and energy, whose button opens the battery panel.
            Set(Ui("GoldView", topBar, typeof(GoldUIView)).GetComponent<GoldUIView>(), "_label", Label("Gold", topBar, "0"));
            // Five energy cells, named from 1; EnergyManager receives them as fullCells along with
            // its time label.
            GameObject[] cells = new GameObject[5];
            for (int i = 0; i < cells.Length; i++)
                cells[i] = Image("EnergyCell" + (i + 1), topBar).gameObject;
            Set(energy, "textTime", Label("EnergyTime", topBar, "00:00"));
            Set(energy, "fullCells", cells);
            // The energy button opens the Battery panel (11).
            Button("EnergyBtn", topBar, () => menu.ShowMenu(11));

            // Garage: the tanks on their podiums, the stat bars and the windows to start a race.
            PodiumManager podium = Ui("Podium", garage, typeof(PodiumManager)).GetComponent<PodiumManager>();
            // Each tank gets a podium object with a Podium_Rot child, a lock image and a select
            // button. The locks and podiums go to PodiumManager in tank order 0 to 2.
            GameObject[] podiums = new GameObject[3], locks = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                int tank = i;
                podiums[i] = Go("Podium" + i, garage);
                Go("Podium_Rot", podiums[i].transform);
                locks[i] = Image("Lock" + i, garage).gameObject;
                // Selecting a tank passes the copied index first to the podium and then to the
                // socket.
                Button("Tank" + i + "Btn", garage, () => podium.ChangeTank(tank), () => socket.SetTypeOfTank(tank));
            }
            // Index i is paired with (StatType)i, so reordering these names would attach them to
            // different StatType values.
            string[] statNames = { "Control", "Speed", "Axeleration", "Damage", "Health" };
            PodiumManager.Stat[] stats = new PodiumManager.Stat[statNames.Length];
            for (int i = 0; i < stats.Length; i++)
            {
                int stat = i;
                stats[i] = new PodiumManager.Stat();
                Set(stats[i], "_name", statNames[i]);
                Set(stats[i], "_type", (StatType)i);
                Set(stats[i], "_costText", Label(statNames[i] + "Cost", garage, ""));
                // Each stat has five cells, and each cell has Cell_Blue and Cell_Green children.
                GameObject[] statCells = new GameObject[5];
                for (int c = 0; c < statCells.Length; c++)
                {
                    statCells[c] = Image(statNames[i] + "Cell" + c, garage).gameObject;
                    Image("Cell_Blue", statCells[c].transform);
                    Image("Cell_Green", statCells[c].transform);
                }
                Set(stats[i], "_cellsEmpty", statCells);
                // Each buy button passes its stat's index to BuyStat.
                Set(stats[i], "_costButton", Button("Buy" + statNames[i], garage, () => podium.BuyStat(stat)));
            }
            // This ad checks reward availability. A tap first shows the rewarded ad for Upgrade
            // and then calls WatchStat, in the order the listeners are added.
            AdButton statAd = AdButtonOn(Button("WatchStatAd", garage), true);
            statAd.GetComponent<Button>().onClick.AddListener(() => statAd.ShowRewarded((int)AdvertiseService.RewardType.Upgrade));
            statAd.GetComponent<Button>().onClick.AddListener(podium.WatchStat);
            Button("BuyTank", garage, podium.BuyTank);
            // Resetting the stats also switches the podium back to tank 0.
            Button("ResetProgress", garage, podium.ResetStats, () => podium.ChangeTank(0));
            // The start window holds the offline and online start buttons and is given to
            // PodiumManager as _startRaceWindow.
            GameObject startWindow = Ui("StartRaceWindow", garage);
            Button training = Button("PlayTraining", startWindow.transform, socket.StartGameOffline);
            Button online = Button("PlayOnline", startWindow.transform, socket.StartGame);
            Label("TrainCaption", training.transform, "Training");
            Label("MultiplayerCaption", online.transform, "Online");
            // A second window starts a race after an ad: a tap on the tank ad requests
            // RewardType.NONE and then calls BuyTankForWatch.
            GameObject watchWindow = Ui("StartRaceForWatchWindow", garage);
            AdButton tankAd = AdButtonOn(Button("WatchTankAd", watchWindow.transform), true);
            tankAd.GetComponent<Button>().onClick.AddListener(() => tankAd.ShowRewarded((int)AdvertiseService.RewardType.NONE));
            tankAd.GetComponent<Button>().onClick.AddListener(podium.BuyTankForWatch);
            // Only the GameObject is kept, because PodiumManager's _startRaceAfterWatchingBtn
            // takes that.
            GameObject afterWatching = Button("StartRaceAfterWatching", garage, socket.StartGameOffline).gameObject;
            Button("GarageBack", garage, toMainMenu);
            // TrackLoader receives these five as its other buttons: both race buttons plus the
            // main menu's garage, shop and settings buttons.
            Set(tracks, "_otherButtons", new[] { training, online, garageButton, shopButton, settingsButton });
            Set(podium, "_locks", locks);
            Set(podium, "_tanks", podiums);
            Set(podium, "_rotationSpeed", 5f);
            Set(podium, "_rotationSens", 10f);
            Set(podium, "_stats", stats);
            Set(podium, "_tankCostText", Label("TankCost", garage, ""));
            Set(podium, "_startRaceWindow", startWindow);
            Set(podium, "_startRaceForWatchWindow", watchWindow);
            Set(podium, "_startRaceAfterWatchingBtn", afterWatching);
            // Program raises these events from the drag axis, so dragging over the podium reaches
            // OnFingerDown and OnFingerUp.
            FingerDown.AddListener(podium.OnFingerDown);
            FingerUp.AddListener(podium.OnFingerUp);

            // Shop: the coin packs of the billing settings and coins for an ad.
            foreach (int coins in new[] { 1000, 5000, 20000 })
            {
                // One view per pack. _inappID is coins_ followed by the count, for example
                // coins_5000, the same id Program registers in the product list before the scene
                // loads.
                ShopCoinsUIView view = Ui("Coins" + coins, shop, typeof(ShopCoinsUIView)).GetComponent<ShopCoinsUIView>();
                Set(view, "_inappID", "coins_" + coins);
                Set(view, "_labelName", Label("Coins" + coins + "Name", view.transform, ""));
                Set(view, "_labelPrice", Label("Coins" + coins + "Price", view.transform, ""));
                Set(view, "_labelCount", Label("Coins" + coins + "Count", view.transform, ""));
                Set(view, "_imageItem", Image("Coins" + coins + "Image", view.transform));
                // The buy button calls the view's own purchase method.
                Button("BuyCoins" + coins, view.transform, view.BtnPurchase);
            }
            // The coins ad checks availability and requests the CoinsByAD reward. The skippable
            // and non-skippable buttons skip that check and call their own show methods.
            AdButton coinsAd = AdButtonOn(Button("CoinsAd", shop), true);
            coinsAd.GetComponent<Button>().onClick.AddListener(() => coinsAd.ShowRewarded((int)AdvertiseService.RewardType.CoinsByAD));
            AdButton skippable = AdButtonOn(Button("SkippableAd", shop), false);
            skippable.GetComponent<Button>().onClick.AddListener(skippable.ShowSkipable);
            AdButton nonSkippable = AdButtonOn(Button("NonSkippableAd", shop), false);
            nonSkippable.GetComponent<Button>().onClick.AddListener(nonSkippable.ShowNonSkipable);
            Button("ShopBack", shop, toMainMenu);

            // Settings: sound, music, control scheme, rate us, the site.
            GameObject soundOff = Image("SoundOff", Button("SoundBtn", settings, sound.SoundChange).transform).gameObject;
            // Each toggle button holds an Off image as its child, and SoundManager gets each image
            // as a one-element array.
            GameObject musicOff = Image("MusicOff", Button("MusicBtn", settings, sound.MusicChange).transform).gameObject;
            // SoundManager works with the shared Mixer, whose levels Program's show Mixer command
            // prints.
            Set(sound, "_audioMixer", Mixer);
            Set(sound, "_speedOfChangeMusic", 2f);
            Set(sound, "_soundOff", new[] { soundOff });
            Set(sound, "_musicOff", new[] { musicOff });
            // Controls (12) is marked as a pop-up in the unit table.
            Button("ControlsBtn", settings, () => menu.ShowMenu(12));
            Button("RateUsBtn", settings, rateUs.ShowByPass);
            // The site button passes SITE_URL to OpenSomePage.
            OpenURL site = Ui("Site", settings, typeof(OpenURL)).GetComponent<OpenURL>();
            Button("SiteBtn", settings, () => site.OpenSomePage(SITE_URL));
            Button("SettingsBack", settings, toMainMenu);
            foreach (InputSettings.InputType type in new[] { InputSettings.InputType.Buttons, InputSettings.InputType.Gyro })
            {
                // Makes one button per control scheme, named from the enum's ToString, so the
                // buttons are ControlButtons and ControlGyro. Each scheme's _type is set before
                // Switch is wired to the button.
                SwitchUIControlScheme scheme = Button("Control" + type, controls).gameObject.AddComponent<SwitchUIControlScheme>();
                Set(scheme, "_type", type);
                Label(type + "Caption", scheme.transform, type.ToString());
                scheme.GetComponent<Button>().onClick.AddListener(scheme.Switch);
            }
            // Closing calls HideMenu for Controls alone.
            Button("ControlsClose", controls, () => menu.HideMenu(12));

            // Race HUD: clock, laps, countdown, health, power-ups, control panels, pause, top camera.
            Set(menu, "textTime", Label("RaceTime", hud, "00:00:00"));
            // The HUD's lap, clock and countdown labels and its health bar, which is passed as its
            // RectTransform, are fields of MenuManager.
            Set(menu, "textRound", Label("Lap", hud, "1 / 3"));
            Set(menu, "_startTime", Label("StartTimer", hud, "3"));
            Set(menu, "_healtBar", Image("HealthBar", hud).GetComponent<RectTransform>());
            // Five names fill all five slots of PowerUpButtons, so a sixth name would run past
            // that array.
            string[] powerUps = { "None", "Speed", "Jump", "Bomb", "Shield" };
            GameObject[] powerUpButtons = new GameObject[powerUps.Length];
            for (int i = 0; i < powerUps.Length; i++)
            {
                // Each button is kept in PowerUpButtons and, as a hidden GameObject, in
                // MenuManager's _powerUpsBtns. Each one also gets a PowerUpBtn and a Gray child
                // with GrayScaleImage.
                PowerUpButtons[i] = Button("PowerUp" + powerUps[i], hud);
                powerUpButtons[i] = Hidden(PowerUpButtons[i].gameObject);
                powerUpButtons[i].AddComponent<PowerUpBtn>();
                Ui("Gray" + powerUps[i], powerUpButtons[i].transform, typeof(Image), typeof(GrayScaleImage));
            }
            Set(menu, "_powerUpsBtns", powerUpButtons);
            // GyroGUI and ButtonGUI are empty containers handed to MenuManager.
            Set(menu, "GyroGUI", Ui("GyroGUI", hud));
            Set(menu, "ButtonGUI", Ui("ButtonGUI", hud));
            // The low-internet warning starts hidden and is held by the socket script.
            Set(socket, "_warningText", Hidden(Label("LowInternet", hud, "Low internet speed").gameObject));
            Label("LapCaption", hud, "Lap");
            Label("TimeRaceCaption", hud, "Race time");
            Button("PauseBtn", hud, () => menu.ShowMenu(4));
            // The top-camera button uses the CameraRotator set up at the start of Build.
            Button("TopCameraBtn", hud, rotator.StartSettings);

            // Pause: the panel stops the game while it is open.
            pause.gameObject.AddComponent<Pause>();
            // Resume hides Pause (4), and LeaveRace calls the socket's EndGame.
            Button("Resume", pause, () => menu.HideMenu(4));
            Button("LeaveRace", pause, socket.EndGame);

            // Results: time, hits, frags, place and prize; Collect, then the rate-us listener.
            Set(menu, "_finalTime", Label("FinalTime", results, "00:00:00"));
            // The result labels start with sample texts, and the four Place images go to
            // _finalPlaceGO in place order.
            Set(menu, "_finalAccuracy", Label("FinalAccuracy", results, "0%"));
            Set(menu, "_finalFrags", Label("FinalFrags", results, "0"));
            Set(menu, "_finalPlace", Label("FinalPlace", results, "1/4"));
            Set(menu, "_finalPrize", Label("FinalPrize", results, "+0"));
            Set(menu, "_finalPlaceGO", new[] { Image("Place1", results).gameObject, Image("Place2", results).gameObject,
                Image("Place3", results).gameObject, Image("Place4", results).gameObject });
            // The rate-us listener sits on the Results panel so that Collect can call its Show.
            RateUsUIListener rateListener = results.gameObject.AddComponent<RateUsUIListener>();
            // collect is declared before it is assigned so the Collect lambda can capture the
            // variable; by the time a tap runs the lambda, it holds the button's object.
            GameObject collect = null;
            // Collect pays out, shows the rate-us listener and then hides itself; Exit ends the
            // game and shows Collect again for the next race.
            collect = Button("Collect", results, menu.GetMoneyForRace, rateListener.Show, () => collect.SetActive(false)).gameObject;
            Button("Exit", results, socket.EndGame, () => collect.SetActive(true));
            // The four result captions become the target views of an AutoUIFader on the Results
            // panel.
            Fader(results, Label("TimeCaption", results, "Time"), Label("HitsCaption", results, "Hits"),
                Label("DestroyedCaption", results, "Destroyed"), Label("PlaceCaption", results, "Place"));

            // Pop-ups: no gold, rate us, no energy, battery, connection lost.
            Label("NoMoneyCaption", noGold, "Not enough gold");
            // The to-shop button shows Shop and then TopBar, like the main menu's shop button.
            Button("ToShop", noGold, () => { menu.ShowMenu(2); menu.ShowMenu(10); });
            Label("ToShopCaption", noGold, "To shop");
            Button("NoGoldClose", noGold, () => menu.HideMenu(6));
            // The Yes, No and Later buttons call the view's three button methods directly.
            RateUsUIView rateView = rateWindow.gameObject.AddComponent<RateUsUIView>();
            Label("HaveFunCaption", rateWindow, "Having fun? Rate us!");
            Button("Yes", rateWindow, rateView.Btn_Yes);
            Button("No", rateWindow, rateView.Btn_No);
            Button("Later", rateWindow, rateView.Btn_Later);
            Label("YesCaption", rateWindow, "Yes");
            Label("NoCaption", rateWindow, "No");
            Label("AskLaterCaption", rateWindow, "Ask later");
            Label("NoEnergyCaption", noEnergy, "Not enough energy");
            // The energy ad checks availability and requests the Energy reward.
            AdButton energyAd = AdButtonOn(Button("EnergyAd", noEnergy), true);
            energyAd.GetComponent<Button>().onClick.AddListener(() => energyAd.ShowRewarded((int)AdvertiseService.RewardType.Energy));
            Button("NoEnergyClose", noEnergy, () => menu.HideMenu(8));
            // Five battery indicators, each with a hidden Lit image as _enabledState. The
            // BatteryUIView on the panel receives them in order 1 to 5.
            BatteryUIIndicator[] indicators = new BatteryUIIndicator[5];
            for (int i = 0; i < indicators.Length; i++)
            {
                indicators[i] = Ui("Battery" + (i + 1), battery, typeof(BatteryUIIndicator)).GetComponent<BatteryUIIndicator>();
                Set(indicators[i], "_enabledState", Hidden(Image("Lit", indicators[i].transform).gameObject));
            }
            BatteryUIView batteryView = battery.gameObject.AddComponent<BatteryUIView>();
            Set(batteryView, "_indicators", indicators);
            // The battery time label is passed to BatteryUIView and also to the panel's
            // AutoUIFader.
            Text batteryTime = Label("BatteryTime", battery, "");
            Set(batteryView, "_labelTime", batteryTime);
            Fader(battery, batteryTime);
            Button("BatteryClose", battery, () => menu.HideMenu(11));
            Label("DisconnectCaption", lost, "Connection lost");
            Button("LostClose", lost, () => menu.HideMenu(13));

            // The units are set only now, after every panel's content has been built.
            Set(menu, "_menuUnits", units);
            // Captions runs last because it searches all loaded labels. Each key first matches a
            // label named key plus Caption, such as TimeCaption or ButtonsCaption, and otherwise
            // one named exactly key, such as Searching or LowInternet. Twenty-one keys give
            // twenty-one slots.
            Set(language, "_textPlaces", Captions("Time", "Hits", "Destroyed", "Lap", "Place", "AskLater", "HaveFun",
                "Train", "Multiplayer", "NoMoney", "ToShop", "NoEnergy", "Play", "TimeRace", "Searching", "Yes", "No",
                "Buttons", "Gyro", "LowInternet", "Disconnect"));

            // A hidden root holds the tank prefabs that TankPrefabs builds, so they exist without
            // being active.
            Transform holder = Hidden(Go("Prefabs", null)).transform;
            Set(socket, "_serverAddress", "127.0.0.1");
            Set(socket, "_tankPrefs", TankPrefabs.Build(holder));
        }

        /// <summary>
        /// Adds an AdButton to the button's object and points it back at that button; checkReward
        /// sets _checkRewardAvailability. Callers add the show listeners themselves.
        /// </summary>
        private static AdButton AdButtonOn(Button button, bool checkReward)
        {
            AdButton ad = button.gameObject.AddComponent<AdButton>();
            Set(ad, "_checkRewardAvailability", checkReward);
            Set(ad, "_button", button);
            return ad;
        }

        /// <summary>
        /// Fills a UISendAnalytic from the arguments and appends its Send to onClick after any
        /// listeners the button already has.
        /// </summary>
        private static void Analytic(Button button, string category, string action, string label, bool timing, bool formatted)
        {
            UISendAnalytic analytic = button.gameObject.AddComponent<UISendAnalytic>();
            Set(analytic, "_categoryName", category);
            Set(analytic, "_actionName", action);
            Set(analytic, "_labelName", label);
            Set(analytic, "_trackAppTime", timing);
            Set(analytic, "_useLabelAsFormatedString", formatted);
            button.onClick.AddListener(analytic.Send);
        }

        /// <summary>
        /// StartType is a non-public enum nested in AutoUIFader, so its OnEnable member is parsed
        /// by name through reflection. Enum.Parse returns the boxed enum value, which Set writes
        /// into the field; each fade lasts 0.5 seconds.
        /// </summary>
        private static void Fader(Transform panel, params Graphic[] views)
        {
            AutoUIFader fader = panel.gameObject.AddComponent<AutoUIFader>();
            Set(fader, "_startType", System.Enum.Parse(typeof(AutoUIFader).GetNestedType("StartType", System.Reflection.BindingFlags.NonPublic), "OnEnable"));
            Set(fader, "_fadeTime", 0.5f);
            Set(fader, "_targetViews", views);
        }

        /// <summary>
        /// The 21 language slots, in LanguageManager_Scr's order: each caption's label, or the
        /// label of the object with the key's name.
        /// </summary>
        private static LanguageManager_Scr.TextPlace[] Captions(params string[] keys)
        {
            // FindObjectsOfTypeAll also returns inactive labels, so captions on hidden panels are
            // found.
            Text[] texts = Resources.FindObjectsOfTypeAll<Text>();
            LanguageManager_Scr.TextPlace[] places = new LanguageManager_Scr.TextPlace[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                places[i].Name = keys[i];
                // A label named key plus Caption wins over one named exactly key, and if neither
                // exists the slot's Text stays null. Among duplicate names, Array.Find takes the
                // first match.
                places[i].Text = System.Array.Find(texts, t => t.name == keys[i] + "Caption") ?? System.Array.Find(texts, t => t.name == keys[i]);
            }
            return places;
        }
    }
}
