/*
 * The engine's part of the host: the two scenes, MainMenuScene and HillTerrain2D, built in code
 * with the objects, components and field values that the game's scripts look up or are handed,
 * and the prefabs they load (Car/CarN and the terrain pieces). Blank placeholders, no art. Units:
 * the main menu's camera shows 10 units high, the race's 44.
 */
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Each scene and prefab is built on demand from its name: ten cars, and ten themes each with a
    /// start piece, fifteen pieces Theme_P1 to Theme_P15, and an end piece.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("MainMenuScene", BuildMainMenu);
        EngineHost.RegisterScene("HillTerrain2D", BuildRace);
        for (int car = 1; car <= 10; car++)
        {
            // The loop variable is copied so each lambda keeps its own number. Capturing car
            // directly would share one variable, and every load would see its final value of 11.
            int index = car;
            EngineHost.RegisterResource("Car/Car" + car, () => BuildCar(index));
        }
        for (int theme = 1; theme <= 10; theme++)
        {
            string folder = "PrefabTerrain/Theme" + theme + "/";
            EngineHost.RegisterResource(folder + "Theme_Start", () => BuildTerrainPiece("Theme_Start"));
            for (int piece = 1; piece <= 15; piece++)
            {
                // Declared inside the loop, name is a fresh variable for each lambda, so Theme_P7
                // builds a piece named Theme_P7.
                string name = "Theme_P" + piece;
                EngineHost.RegisterResource(folder + name, () => BuildTerrainPiece(name));
            }
            EngineHost.RegisterResource(folder + "Theme_End", BuildTerrainEnd);
        }
    }

    /// <summary>
    /// The parent is set before localPosition so the coordinates are relative to the parent.
    /// Activation comes last, so an object made inactive is built that way from the start.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static tk2dTextMesh Text(string name, GameObject parent, float x, float y, string text = "")
    {
        tk2dTextMesh mesh = Obj(name, parent, x, y).AddComponent<tk2dTextMesh>();
        mesh.text = text;
        return mesh;
    }

    /// <summary>
    /// The box collider of width by height, one unit deep, gives the touch area, and the handler
    /// listens for clicks with a scale animation.
    /// </summary>
    static GameObject Button(string name, GameObject parent, float x, float y, float width, float height, bool active = true)
    {
        GameObject go = Obj(name, parent, x, y, 0, active);
        go.AddComponent<tk2dSprite>();
        go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
        DalrorenTouchEventHandler touch = go.AddComponent<DalrorenTouchEventHandler>();
        touch.eventListenType = DalrorenTouchEventHandler.EventListenType.OnClick;
        touch.animType = DalrorenTouchEventHandler.AnimationType.Scale;
        return go;
    }

    /// <summary>
    /// Panels get a fading animation stepping by 0.1, and a z below zero puts a popup in front of
    /// the panels at zero.
    /// </summary>
    static GameObject Panel(string name, GameObject parent, bool active, float z = 0)
    {
        GameObject go = Obj(name, parent, 0, 0, z, active);
        go.AddComponent<tk2dSprite>();
        go.AddComponent<tk2dFadingAnimation>().animStep = 0.1f;
        return go;
    }

    // A camera that takes touches: the main menu's one, or the race's HUD camera.
    static Camera TouchCamera(string name, float size)
    {
        GameObject go = Obj(name, null, 0, 0, -10);
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = size;
        // The listener's private field cam is set through EngineHost.SetField, and the camera sits
        // at z -10 in front of the scene.
        EngineHost.SetField(go.AddComponent<DalrorenEventListener>(), "cam", cam);
        return cam;
    }

    static MessagePopupHandler MessagePopup(GameObject parent, float scale)
    {
        // The popup starts hidden. Its scale is 1 in the menu and 4 in the race, whose camera
        // shows 44 units against the menu's 10.
        GameObject popup = Panel("MessagePopup", parent, false, -5);
        popup.transform.localScale = new Vector3(scale, scale, 1);
        MessagePopupHandler handler = popup.AddComponent<MessagePopupHandler>();
        handler.headingTxt = Text("Heading", popup, 0, 2);
        handler.bodyText = Text("Body", popup, 0, 1);
        handler.okPopupButton = Button("OkPopupButton", popup, 0, -2, 2, 1);
        handler.okPopupButtonWithCancel = Button("OkPopupButtonWithCancel", popup, -2, -2, 2, 1);
        // The three OK variants share one spot at (-2, -2), beside the cancel button at (2, -2).
        handler.okPopupButtonPurchaseCar = Button("OkPopupButtonPurchaseCar", popup, -2, -2, 2, 1);
        handler.okPopupButtonPurchaseTheme = Button("OkPopupButtonPurchaseTheme", popup, -2, -2, 2, 1);
        handler.cancelPopupButton = Button("CancelPopupButton", popup, 2, -2, 2, 1);
        return handler;
    }

    // A theme or car cell: its stars alert, its price and, for cars, the "Selected" mark.
    static GameObject Cell(string name, GameObject parent, int index, bool withSelected)
    {
        // Cells fill rows of five, three units apart and 3.5 rows down. Index 7, for example, sits
        // at x = -6 + 2 * 3 = 0 and y = 2 - 1 * 3.5 = -1.5.
        GameObject cell = Button(name, parent, -6 + (index % 5) * 3, 2 - (index / 5) * 3.5f, 2.5f, 2.5f);
        Text("StarsAlert", cell, 0, -0.8f);
        Text("CoinsRequiredText", Obj("CoinsRequiredParent", cell, 0, 0.8f), 0, 0);
        // The Selected mark is made with its text and then hidden.
        if (withSelected) Text("Selected", cell, 0, 0, "Selected").gameObject.SetActive(false);
        return cell;
    }

    static void BuildMainMenu()
    {
        // Tagging it MainCamera makes it Camera.main, which Tap falls back to and which
        // BuildStagePanel reads. That is why the camera is created before the stage panel.
        TouchCamera("Main Camera", 5).tag = "MainCamera";
        GameObject root = Obj("SceneRoot", null);
        MainMenuSceneHandler menu = root.AddComponent<MainMenuSceneHandler>();
        // One Configration on SceneRoot is handed to the HUD and to every popup handler, so they
        // all share the same settings object.
        Configration config = root.AddComponent<Configration>();
        root.AddComponent<GameInappPurchaseHandler>();
        root.AddComponent<GoogleMobileAdsDemoScript>();

        HudHandler hud = Obj("Hud", root).AddComponent<HudHandler>();
        hud.config = config;
        hud.coinsTxt = Text("CoinsText", hud.gameObject, 5, 4.5f);
        hud.starsTxt = Text("StarsText", hud.gameObject, 7, 4.5f);
        menu.hudHandler = hud;
        // Back sits at the top-left corner of the 10-unit-high view, whose half-height is 5.
        menu.backBtn = Button("Back", root, -7.5f, 4.5f, 1.5f, 1).transform;
        menu.messagePopupHandler = MessagePopup(root, 1);

        GameObject mainPanel = Panel("MainMenuPanel", root, true);
        Button("Hint", mainPanel, -6, -3, 2, 1);
        Button("SelectTheme", mainPanel, 0, 0, 3, 1.5f);
        Button("Settings", mainPanel, -2, -3, 2, 1);
        Button("BuyCoins", mainPanel, 2, -3, 2, 1);
        Button("Quit", mainPanel, 6, -3, 2, 1);
        menu.panelMainMenu = mainPanel.transform;
        menu.panelHint = Panel("HintPanel", root, false).transform;

        GameObject themePanel = Panel("ThemePanel", root, false);
        ThemeSelectionPopupHandler themes = themePanel.AddComponent<ThemeSelectionPopupHandler>();
        themes.config = config;
        themes.themeCellsArr = new GameObject[10];
        // The theme cells are Theme_1 to Theme_10, each without a Selected mark.
        for (int i = 0; i < 10; i++) themes.themeCellsArr[i] = Cell("Theme_" + (i + 1), themePanel, i, false);
        menu.themeSelectionPopupHandler = themes;
        menu.panelSelectTheme = themePanel.transform;

        // This must follow the camera's creation, because the stage panel's scroll handler takes
        // Camera.main's transform.
        menu.panelSelectStage = BuildStagePanel(root, menu).transform;

        GameObject carPanel = Panel("VehiclePanel", root, false);
        CarSelectionPopupHandler cars = carPanel.AddComponent<CarSelectionPopupHandler>();
        cars.config = config;
        cars.mainMenuSceneHandler = menu;
        cars.carCellsArr = new GameObject[10];
        for (int i = 0; i < 10; i++) cars.carCellsArr[i] = Cell("Car_" + (i + 1), carPanel, i, true);
        menu.carSelectionPopupHandler = cars;
        menu.panelSelectVehicle = carPanel.transform;

        GameObject upgradePanel = Panel("UpgradePanel", root, false);
        UpgradePopupHandler upgrades = upgradePanel.AddComponent<UpgradePopupHandler>();
        upgrades.config = config;
        upgrades.hudHandler = hud;
        upgrades.messagePopupHandler = menu.messagePopupHandler;
        // Upgrade buttons sit under ScrollableArea_Horizontal/Content in three columns. Part 4,
        // Nitro, lands at x = -5 + 1 * 5 = 0 and y = 1.5 - 1 * 3 = -1.5.
        GameObject content = Obj("Content", Obj("ScrollableArea_Horizontal", upgradePanel));
        string[] parts = { "Engine", "Tyre", "Shwaks", "Flips", "Nitro", "DownForce" };
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject button = Button(parts[i] + "UpgradeButton", content, -5 + (i % 3) * 5, 1.5f - (i / 3) * 3, 4, 2.5f);
            Text("UpgradePercentageText", button, 0, 0.8f);
            // Each button gets a Slider/Background/ProgressBarHighlight chain ending in a clipped
            // sprite.
            Obj("ProgressBarHighlight", Obj("Background", Obj("Slider", button, 0, 0))).AddComponent<tk2dClippedSprite>();
            Text("CoinsRequiredText", button, 0, -0.8f);
        }
        Button("Play", upgradePanel, 6, -4, 2, 1);
        menu.panelSelectUpgrade = upgradePanel.transform;

        GameObject settingsPanel = Panel("SettingsPanel", root, false);
        tk2dUIToggleButtonGroup difficulty = Obj("DifficultyToggle", settingsPanel, 0, 1).AddComponent<tk2dUIToggleButtonGroup>();
        // The toggles are placed three apart by index, so EasyToggle sits at x -3, MediumToggle at
        // 0 and HardToggle at 3.
        difficulty.ToggleBtns = new[] { "EasyToggle", "MediumToggle", "HardToggle" }
            .Select((n, i) => Obj(n, difficulty.gameObject, -3 + 3 * i, 0).AddComponent<tk2dUIToggleButton>()).ToArray();
        // A change in the group is sent by the message name OnToggle to SceneRoot, which holds the
        // scene's handler components.
        difficulty.sendMessageTarget = root;
        difficulty.SendMessageOnChangeMethodName = "OnToggle";
        GameSettings settings = settingsPanel.AddComponent<GameSettings>();
        settings.config = config;
        settings.toggleBtnGroup = difficulty;
        GameObject volume = Obj("VolumeBar", settingsPanel, 0, -1);
        SoundHandler sound = settingsPanel.AddComponent<SoundHandler>();
        sound.config = config;
        // One VolumeBar object carries both the progress bar and the scrollbar, so Host's "set
        // VolumeBar 0.5" writes the same value to both.
        sound.progressBar = volume.AddComponent<tk2dUIProgressBar>();
        sound.scrollBar = volume.AddComponent<tk2dUIScrollbar>();
        menu.panelSettings = settingsPanel.transform;

        GameObject coinsPanel = Panel("BuyCoinsPanel", root, false);
        // Six packs, BuyCoins1 to BuyCoins6, laid out three to a row like the upgrade buttons.
        for (int i = 0; i < 6; i++) Button("BuyCoins" + (i + 1), coinsPanel, -5 + (i % 3) * 5, 1.5f - (i / 3) * 3, 3, 2);
        menu.panelBuyCoins = coinsPanel.transform;
    }

    // Stage cells are made from the template in pages of 4 x 2, and swiped sideways.
    static GameObject BuildStagePanel(GameObject root, MainMenuSceneHandler menu)
    {
        GameObject panel = Panel("StagePanel", root, false);
        GameObject background = Obj("CellsBg", panel);
        // CellsBg is a 17 by 8 scroll-only touch area behind the cells. Host's button list leaves
        // it out because its listen type is Scrollable.
        background.AddComponent<BoxCollider>().size = new Vector3(17, 8, 1);
        background.AddComponent<DalrorenTouchEventHandler>().eventListenType = DalrorenTouchEventHandler.EventListenType.Scrollable;

        // The template is inactive and one unit in front of the background at z -1. Its handler
        // both scrolls and takes clicks.
        GameObject template = Obj("StageCell", panel, 0, 0, -1, false);
        template.AddComponent<BoxCollider>().size = new Vector3(8, 8, 1);
        DalrorenTouchEventHandler touch = template.AddComponent<DalrorenTouchEventHandler>();
        touch.eventListenType = DalrorenTouchEventHandler.EventListenType.ScrollabelAndClickable;
        touch.animType = DalrorenTouchEventHandler.AnimationType.Scale;
        StageCellHandler cell = template.AddComponent<StageCellHandler>();
        // Three stars sit under the cell at x -2, 0 and 2. Host counts the active ones to print a
        // cell's stars.
        cell.StarsGameObj = new[] { Obj("Star1", template, -2, -3), Obj("Star2", template, 0, -3), Obj("Star3", template, 2, -3) };
        foreach (GameObject star in cell.StarsGameObj) star.AddComponent<tk2dSprite>();
        cell.DarkSprite = Obj("DarkSprite", template);
        cell.DarkSprite.AddComponent<tk2dSprite>();
        cell.stageCount = Text("StageCount", template, 0, 0);

        DalrorenScollHandler scroll = panel.AddComponent<DalrorenScollHandler>();
        scroll.swipeDir = DalrorenScollHandler.SwipeDir.Horizontal;
        scroll.CellsBgCollider = background.transform;
        scroll.CellsParent = Obj("CellsParent", panel).transform;
        scroll.CameraTrans = Camera.main.transform;
        // The scroll bounds lie at x -4.5 and 4.5, and StartPosition below shares the -4.5.
        scroll.minBoundTrans = Obj("MinBound", panel, -4.5f, 0).transform;
        scroll.maxBoundTrans = Obj("MaxBound", panel, 4.5f, 0).transform;

        StagePopupHandler stages = panel.AddComponent<StagePopupHandler>();
        stages.mainMenuSceneHandler = menu;
        stages.cellsParent = scroll.CellsParent;
        stages.cellGObj = template;
        stages.startPositionTrans = Obj("StartPosition", panel, -4.5f, 1.5f).transform;
        // The page width follows from the grid: four columns three units apart give 4 * 3 = 12,
        // the same as pageWidth and scrollLength.
        stages.cellDifference = new Vector2(3, 3);
        stages.maxColAllowed = 4;
        stages.maxRowsAllowed = 2;
        stages.pageWidth = 12;
        stages.scrollLength = 12;
        stages.tk2dScrollArea = panel.AddComponent<tk2dUIScrollableArea>();
        stages.dalrorenScrollHandler = scroll;
        return panel;
    }

    static Color[] Colors()
    {
        // Red rises and blue falls in tenths while green stays at 0.5, so index 3 gives (0.3, 0.5,
        // 0.7). The race builds one array for themes and a separate one for car drift.
        Color[] colors = new Color[10];
        for (int i = 0; i < 10; i++) colors[i] = new Color(0.1f * i, 0.5f, 1 - 0.1f * i);
        return colors;
    }

    static void BuildRace()
    {
        // The world camera follows the action and gets no event listener. Touches are read only
        // through UICamera.
        GameObject world = Obj("Main Camera", null, 0, 0, -10);
        world.tag = "MainCamera";
        world.AddComponent<Camera>().orthographicSize = 22;
        GameObject hud = TouchCamera("UICamera", 22).gameObject;
        GameObject root = Obj("SceneRoot", null);
        GamePlaySceneHandler game = root.AddComponent<GamePlaySceneHandler>();
        Configration config = root.AddComponent<Configration>();
        root.AddComponent<CarDifficultyController>();
        game.admobHandler = root.AddComponent<GoogleMobileAdsDemoScript>();
        TutorialHandler tutorial = root.AddComponent<TutorialHandler>();
        tutorial.config = config;
        tutorial.gamePlaySceneHandler = game;
        game.tutorialHandler = tutorial;
        game.carDriftColor1 = Colors();

        GameObject gamePanel = Obj("GamePanel", root);
        // TerrainStartBackCollider is a 2D box collider at the origin of GamePanel.
        Obj("TerrainStartBackCollider", gamePanel, 0, 0).AddComponent<BoxCollider2D>();
        Generate2dTerrain terrain = root.AddComponent<Generate2dTerrain>();
        terrain.config = config;
        // The background and the theme particles are children of the world camera, placed behind
        // the scene at z 20 and z 10.
        terrain.bgSprite = Obj("Background", world, 0, 0, 20).AddComponent<tk2dSprite>();
        terrain.themeColorArr = Colors();
        terrain.physicsMat = new PhysicsMaterial2D();
        terrain.particleSystemArr = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            terrain.particleSystemArr[i] = Obj("ParticlesTheme" + (i + 1), world, 0, 0, 10, false);
            terrain.particleSystemArr[i].AddComponent<ParticleSystem>();
        }
        terrain.cloudParent = Obj("Clouds", root);
        CloudController clouds = root.AddComponent<CloudController>();
        clouds.gameplaySceneHandler = game;
        // Both clouds start hidden at z 50 under the Clouds parent that the terrain builder also
        // holds.
        clouds.cloudArr = new[] { Obj("Cloud1", terrain.cloudParent, 0, 0, 50, false), Obj("Cloud2", terrain.cloudParent, 0, 0, 50, false) };
        foreach (GameObject cloud in clouds.cloudArr) cloud.AddComponent<tk2dSprite>();

        game.MeParent = Obj("MeParent", root);
        Text("Me", game.MeParent, 0, 0, "me");
        // The crash particle is built inactive. Host reports the copies made of it, not this
        // original.
        game.carCrashParticle = Obj("CarCrashParticle", root, 0, 0, 0, false);
        game.carCrashParticle.AddComponent<ParticleSystem>();
        game.carCrashParticle.AddComponent<AudioSource>();

        // The HUD stays put in front of its own camera while the main camera follows the car.
        GameObject ui = Obj("Hud", hud, 0, 0, 10);
        // The HUD camera shows ±22 units, so buttons at y 19 sit just under the top edge, and
        // pedals at x ±30 sit near the sides.
        Button("PauseButton", ui, -32, 19, 4, 4);
        Button("HideCar", ui, -26, 19, 4, 4);
        GameObject nos = Button("NosButton", ui, 30, -6, 5, 5);
        // FillNos is the clipped sprite whose ClipRect Host reads as the nitro bar.
        Obj("FillNos", nos).AddComponent<tk2dClippedSprite>();
        foreach (string pedal in new[] { "Accel", "Brake" })
        {
            GameObject go = Obj(pedal, ui, pedal == "Accel" ? 30 : -30, -16);
            go.AddComponent<tk2dSprite>();
            go.AddComponent<BoxCollider>().size = new Vector3(8, 8, 1);
            // The pedals use TouchHandler rather than DalrorenTouchEventHandler. Host's button
            // list counts them through that component.
            go.AddComponent<TouchHandler>();
        }
        game.txtCurrCarPos = Text("PositionText", ui, -20, 19);
        game.txtFlipCount = Text("FlipCountText", ui, -14, 19);
        game.txtNosCount = Text("NosCountText", ui, -8, 19);
        game.overallPercentageCompleted = Obj("OverallPercentage", ui, 0, 19);
        game.txtPercentageCompleted = Text("PercentageText", game.overallPercentageCompleted, 0, 0);
        Text("MetersInFront", ui, 28, 10);
        Text("MetersInBack", ui, -28, 10);

        GameObject counter = Obj("StartCounter", ui, 0, 5);
        game.startCounterParent = counter.AddComponent<tk2dFadingAnimation>();
        game.startCounterParent.animStep = 0.1f;
        counter.AddComponent<AudioSource>();
        game.startCounterObsArr = new tk2dFadingAnimation[3];
        for (int i = 0; i < 3; i++)
        {
            // Index 0 is Counter3 with the text "3", so the array runs in countdown order 3, 2, 1.
            // hideOnAlphaZero is turned off for each number.
            GameObject number = Obj("Counter" + (3 - i), counter, 0, 0, 0, false);
            number.AddComponent<tk2dTextMesh>().text = (3 - i).ToString();
            number.AddComponent<AudioSource>();
            game.startCounterObsArr[i] = number.AddComponent<tk2dFadingAnimation>();
            game.startCounterObsArr[i].animStep = 0.1f;
            game.startCounterObsArr[i].hideOnAlphaZero = false;
        }
        GameObject flip = Obj("ForwardFlipAnim", ui, 0, 10, 0, false);
        flip.AddComponent<tk2dFadingAnimation>().animStep = 0.05f;
        flip.AddComponent<Animation>();
        Text("Text", flip, 0, 0);
        game.forwardFlipAnimParent = flip.transform;

        game.gamePausepopup = Panel("PausePopup", ui, false, -5);
        Button("ResumeButton", game.gamePausepopup, 0, 4, 8, 3);
        Button("RestartButton", game.gamePausepopup, 0, 0, 8, 3);
        Button("MainMenuButton", game.gamePausepopup, 0, -4, 8, 3);
        game.messagePopupHandler = MessagePopup(ui, 4);
        game.gameStatsHandler = BuildStatsPopup(ui, game, terrain, config);
        // The game-over popup and the stats handler are the same object, and nextBtn is the stats
        // popup's NextLevel button, which starts hidden.
        game.gameOverPopup = game.gameStatsHandler.gameObject;
        game.nextBtn = game.gameStatsHandler.nextStageBtn;
    }

    static GameStatsHandler BuildStatsPopup(GameObject ui, GamePlaySceneHandler game, Generate2dTerrain terrain, Configration config)
    {
        GameObject popup = Panel("GameOverPopup", ui, false, -4);
        GameStatsHandler stats = popup.AddComponent<GameStatsHandler>();
        stats.gameplaySceneHandler = game;
        stats.generate2dTerrain = terrain;
        stats.config = config;
        stats.starsArray = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Five stars span x -8 to 8 in steps of 4 and start hidden. Their parent's name ends
            // in Popup, so Host lists them when they are shown.
            stats.starsArray[i] = Obj("Star" + (i + 1), popup, -8 + 4 * i, 12, 0, false);
            stats.starsArray[i].AddComponent<tk2dSprite>();
            stats.starsArray[i].AddComponent<tk2dFadingAnimation>().animStep = 0.1f;
        }
        stats.txtPosition = Text("PositionStat", popup, 0, 8);
        stats.txtTime = Text("StageStat", popup, 0, 6);
        stats.txtFlips = Text("FlipsStat", popup, 0, 4);
        stats.txtCrashed = Text("CrashedStat", popup, 0, 2);
        stats.txtNosApplied = Text("NosStat", popup, 0, 0);
        stats.txtRankCoins = Text("RankCoins", popup, 0, -2);
        stats.txtFlipCoins = Text("FlipCoins", popup, 0, -4);
        stats.txtTotalCoins = Text("RaceCoins", popup, 0, -6);
        stats.txtTotalGameCoinsApplied = Text("TotalCoins", popup, 0, -8);
        stats.nextStageBtn = Button("NextLevel", popup, 10, -14, 8, 3, false);
        Button("Restart", popup, -10, -14, 8, 3);
        Button("RestartCurrentLevel", popup, 0, -14, 8, 3);
        return stats;
    }

    // A car prefab: both the player's and the opponents' scripts, as the game takes one of them off.
    static GameObject BuildCar(int index)
    {
        GameObject car = Obj("Car" + index, null);
        CarController player = car.AddComponent<CarController>();
        CarControllerOpponent opponent = car.AddComponent<CarControllerOpponent>();
        car.AddComponent<AICar>();
        // The player and opponent scripts share the raise sound, body, center of mass and tyre
        // hinges. Only the skid sound, smoke and nitro fire go to the player script, and the
        // slider and car index go to the opponent script.
        player.raiseSound = opponent.raiseSound = car.AddComponent<AudioSource>();
        player.skidSound = car.AddComponent<AudioSource>();
        opponent.NosSlider = car.AddComponent<UnityEngine.UI.Slider>();
        opponent.carIndex = index;

        GameObject body = Obj("Body", car);
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>();
        // The body holds two BoxCollider2D and two WheelJoint2D components.
        body.AddComponent<BoxCollider2D>();
        body.AddComponent<WheelJoint2D>();
        body.AddComponent<WheelJoint2D>();
        body.AddComponent<tk2dSprite>();
        player.body = opponent.body = body.transform;
        // The center of mass sits half a unit below the body's origin.
        player.transCenterOfMass = opponent.transCenterOfMass = Obj("CenterOfMass", body, 0, -0.5f).transform;
        player.tyreBurnoutPS = Obj("TyreBurnoutSmoke", body, -2, -1).AddComponent<ParticleSystem>();
        GameObject fire = Obj("NosFire", body, -3, 0);
        fire.AddComponent<ParticleSystem>();
        player.nosGameObjArr = new[] { fire };
        // Colliders/BodyCollider is the collider Host's trigger command passes as the car entering
        // a trigger.
        Obj("BodyCollider", Obj("Colliders", body)).AddComponent<BoxCollider2D>();

        PhysicsMaterial2D grip = new PhysicsMaterial2D();
        // Both tyres share one PhysicsMaterial2D. The front sits at x 2 and the back at x -2, both
        // 1.5 below the car's origin, and FindChild later picks them up as the hinges.
        foreach (string tyre in new[] { "FrontTyre", "BackTyre" })
        {
            GameObject go = Obj(tyre, car, tyre == "FrontTyre" ? 2 : -2, -1.5f);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().sharedMaterial = grip;
            go.AddComponent<tk2dSprite>();
        }
        player.hingeFront = opponent.hingeFront = car.transform.FindChild("FrontTyre");
        player.hingeBack = opponent.hingeBack = car.transform.FindChild("BackTyre");
        return car;
    }

    static GameObject BuildTerrainPiece(string name)
    {
        GameObject piece = Obj(name, null);
        piece.AddComponent<Ferr2DT_PathTerrain>();
        piece.AddComponent<Ferr2D_Path>();
        piece.AddComponent<BoxCollider2D>();
        return piece;
    }

    // The last piece: the finish marker "Cylinder", the finish line and the end wall.
    static GameObject BuildTerrainEnd()
    {
        GameObject end = BuildTerrainPiece("Theme_End");
        // These positions are local to the end piece: the finish marker and the finish line at x
        // 300, and the end wall 100 further at x 400.
        Obj("Cylinder", end, 300, 0);
        Obj("FinishLine", end, 300, 0).AddComponent<TriggerOfGameObjs>();
        Obj("GameEndCollider", end, 400, 0).AddComponent<TriggerOfGameObjs>();
        return end;
    }
}
