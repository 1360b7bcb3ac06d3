// The build's scene list. The scene files are not in the repository: each scene is a builder that creates its GameObjects,
// adds the game's components and sets the serialized fields that the code reads. Art (sprites, clips) is a blank placeholder.
using System;
using MelriVia;
using Photon.Pun;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene indices, matching the order in which Register adds builders: boot 0, main menu 1,
        /// loading screen 2, and the maps from 3 up.
        /// </summary>
        public const int Boot = 0, MainMenu = 1, LoadingScreen = 2, FirstMap = 3;
        /// <summary>
        /// The number of entries sets how many map builders Register adds and the size of
        /// rcac.maps, so map i always gets scene index FirstMap + i: Desert 3, Island 4,
        /// Neighbourhood 5, Training 6.
        /// </summary>
        public static readonly string[] mapNames = { "Desert", "Island", "Neighbourhood", "Training" };

        // ---- data assets ----
        public static pelsara_Data_Scene sceneBoot, sceneMainMenu, sceneLoadingScreen;

        /// <summary>
        /// Creates the scene data assets first, since Build_Boot and Build_Windows hand these same
        /// static objects to the scene manager and the UI. Then it appends one builder per scene,
        /// in build-index order.
        /// </summary>
        public static void Register()
        {
            // Each scene asset is a fresh in-memory instance from Asset, given its name, build
            // index and scene type here and not loaded from disk.
            sceneBoot = Asset<pelsara_Data_Scene>("Boot");
            sceneBoot.sceneIndex = Boot;
            sceneBoot.sceneType = pelsara_Data_Scene.scene_type.mainMenu;
            sceneMainMenu = Asset<pelsara_Data_Scene>("Main Menu");
            sceneMainMenu.sceneIndex = MainMenu;
            sceneMainMenu.sceneType = pelsara_Data_Scene.scene_type.mainMenu;
            sceneLobby = Asset<pelsara_Data_Scene>("Multiplayer Lobby");
            sceneLobby.sceneIndex = Lobby;
            sceneLobby.sceneType = pelsara_Data_Scene.scene_type.MP_Menu;
            sceneLoadingScreen = Asset<pelsara_Data_Scene>("Loading Screen");
            sceneLoadingScreen.sceneIndex = LoadingScreen;
            sceneLoadingScreen.sceneType = pelsara_Data_Scene.scene_type.loadingScreen;

            // The order of these Add calls is the scene order: a builder moved or added earlier
            // shifts every later index away from the constants above and from rcac.maps.
            Engine.sceneBuilders.Add(Build_Boot);
            // the game comes back to the main menu here: the boot scene's managers and menus live on, kept across scenes
            Engine.sceneBuilders.Add(() => Obj("Main Menu Scene"));
            Engine.sceneBuilders.Add(Build_Loading_Screen);
            for (int i = 0; i < mapNames.Length; i++)
            {
                // The copy is needed because a C# for loop shares one variable across iterations;
                // capturing i itself would leave every lambda seeing mapNames.Length when it runs.
                int mapIndex = i;
                // Each map builder gets its own mapIndex, 0 to 3, which is an index into mapNames
                // rather than a scene index.
                Engine.sceneBuilders.Add(() => { Build_Level(mapIndex); });
            }
            Engine.sceneBuilders.Add(Build_Lobby);
            // A foreach variable is fresh on each iteration, so each lambda keeps its own map
            // without a copy.
            foreach (int map in mpLevelMaps)
                Engine.sceneBuilders.Add(() => Build_MP_Level(map));
        }

        // ---- scene 0: the boot scene and main menu ----
        private static void Build_Boot()
        {
            // The scene manager gets the four scene assets built in Register; the array order is
            // main menu, boot, loading screen, lobby, not build-index order.
            pelsara_Manager_Scene sceneManager = Obj("Scene Manager").AddComponent<pelsara_Manager_Scene>();
            sceneManager.gameScenes = new[] { sceneMainMenu, sceneBoot, sceneLoadingScreen, sceneLobby };

            // the game's persistent managers
            GameObject game = Obj("Game");
            // The managers below share the single "Game" object, which is one of the three objects
            // listed in ui.dontDestroyOnLoadObjects at the end.
            pelsara_Main_Game mainGame = game.AddComponent<pelsara_Main_Game>();
            // An empty array rather than null, so code that loops over it finds no levels instead
            // of a missing reference.
            mainGame.gameLevelsMP = new pelsara_Main_Game.game_level_info[0];
            // A straight line from (0,0) to (1,1), so an input of 0.5 comes back as 0.5.
            mainGame.uiPanelCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            game.AddComponent<pelsara_GlobalVariables>();
            game.AddComponent<pelsara_Time>();
            game.AddComponent<pelsara_RCAC_Specific>().planeDuckingCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            pelsara_Quality quality = game.AddComponent<pelsara_Quality>();
            // The quality names are the same list whose length sets the Quality slider's range in
            // Build_Windows.
            quality.pcLevels = QualitySettings.names;
            game.AddComponent<SceneSwitcher>();
            pelsara_Music music = game.AddComponent<pelsara_Music>();
            music.musicSource = game.AddComponent<AudioSource>();
            // Each 120-second clip at 44100 Hz holds 5,292,000 mono samples.
            music.musicTracks = new System.Collections.Generic.List<AudioClip> { Clip("Track 1", 120f), Clip("Track 2", 120f) };
            pelsara_Controller controller = Platform_Controller(game);
            controller.rudderScript = game.AddComponent<pelsara_3dRudder>();
            game.AddComponent<pelsara_Thrustmaster_FlightStick>();
            pelsara_Manager_Events events = game.AddComponent<pelsara_Manager_Events>();
            // Fills every public field of type pelsara_Data_Event on the events manager with its
            // own blank asset, named after the field.
            Blank_Assets<pelsara_Data_Event>(events);
            events.singularEvents = new pelsara_Data_Event[0];
            pelsara_RCAC rcac = game.AddComponent<pelsara_RCAC>();
            // One Map_Info per entry in mapNames, with IDs 0 to 3 and scene indices from FirstMap,
            // so the list lines up with the map builders added in Register.
            rcac.maps = new pelsara_RCAC.Map_Info[mapNames.Length];
            for (int i = 0; i < mapNames.Length; i++)
                rcac.maps[i] = new pelsara_RCAC.Map_Info { ID = i, sceneName = mapNames[i], sceneIndex = FirstMap + i };
            pelsara_Manager_Hardware_Platforms platforms = game.AddComponent<pelsara_Manager_Hardware_Platforms>();
            Setup_Platforms(platforms);
            pelsara_Leaderboards leaderboards = game.AddComponent<pelsara_Leaderboards>();
            // leaderBoardnames and lowestScoreFirst are parallel arrays and must stay the same
            // length. Only Time Trial, index 0, ranks the lowest score first.
            leaderboards.leaderBoardnames = new[] { "Time Trial", "Rings", "Bomb Drop", "Balloon Pop" };
            leaderboards.lowestScoreFirst = new[] { true, false, false, false };
            game.AddComponent<EventSystem>();
            PhotonView gameView = game.AddComponent<PhotonView>();
            gameView.ViewID = 1;
            game.AddComponent<pelsara_MP_Networking_Photon>().photonView = gameView;
            // Six stat times, each of 2 seconds.
            game.AddComponent<pelsara_MP_Networked_Player>().statTimes = new[] { 2f, 2f, 2f, 2f, 2f, 2f };
            Build_MP_Services(game);

            // fading to black between scenes
            GameObject fader = Obj("Fade To Black");
            pelsara_Fade_To_Black fade = fader.AddComponent<pelsara_Fade_To_Black>();
            // The fade component's mainScript field refers back to the component itself.
            fade.mainScript = fade;
            // Both fade cameras are children of the fader, so they travel with it when it is kept
            // across scenes.
            fade.mainCamera = Obj("Fade Camera", fader.transform).AddComponent<Camera>();
            fade.blackOutCamera = Obj("Black Out Camera", fader.transform).AddComponent<Camera>();
            fade.mainRenderer = fader.AddComponent<MeshRenderer>();

            // the UI, with its sounds and saved settings on the same object
            GameObject uiObject = Obj("UI");
            // This object carries several separate AudioSource components, and each field below
            // gets its own one.
            pelsara_Sounds_And_Music sounds = uiObject.AddComponent<pelsara_Sounds_And_Music>();
            sounds._AudioSource = uiObject.AddComponent<AudioSource>();
            sounds.musicAudioSource = uiObject.AddComponent<AudioSource>();
            sounds.specialSound = uiObject.AddComponent<AudioSource>();
            // Two sound clips and two music clips, with one volume adjustment of 1 for each entry
            // in the two lists below.
            sounds.gameSounds = new[] { Clip("Click", 0.2f), Clip("Pop", 0.5f) };
            sounds.gameMusic = new[] { Clip("Menu Music", 120f), Clip("Level Music", 120f) };
            sounds.musicVolumeAdjustments = new[] { 1f, 1f };
            sounds.soundVolumeAdjustment = new[] { 1f, 1f };
            sounds.levelTracks = new byte[] { 1 };
            uiObject.AddComponent<pelsara_Saved_Settings>();
            pelsara_UI ui = uiObject.AddComponent<pelsara_UI>();
            // The AudioListener goes on the UI object, which is kept across scenes with the game
            // object and the fader.
            ui.mainAudioListener = uiObject.AddComponent<AudioListener>();
            ui.audio_sounds = uiObject.AddComponent<AudioSource>();
            ui.buttonSound = uiObject.AddComponent<AudioSource>();
            ui.buttonSound.clip = Clip("Button", 0.1f);
            ui.buttonSound.playOnAwake = false;
            ui.gameSounds = new[] { Clip("Window Closes", 0.2f), Clip("Player Joined", 0.5f), Clip("Kill", 0.5f) };
            // Twenty-three rank sprites, each from its own new 4×4 texture.
            ui.rankSprites = new Sprite[23];
            for (int i = 0; i < ui.rankSprites.Length; i++) ui.rankSprites[i] = Sprite();
            ui.scene_Initial = sceneBoot;
            ui.scene_Main_Menu = sceneMainMenu;
            ui.scene_MP_Lobby = sceneLobby;
            GameObject defaultCamera = Obj("Default Camera", uiObject.transform);
            // The MainCamera tag is what Unity's Camera.main looks for.
            defaultCamera.tag = "MainCamera";
            ui.defaultCameraTransform = defaultCamera.transform;
            ui.defaultCamera = defaultCamera.AddComponent<Camera>();
            // Empty arrays rather than null: no windows are listed here.
            ui.UI_Windows = new GameObject[0];
            ui.UI_WindowsHeadset = new GameObject[0];
            // the flaps on the HUD: the wing, and the flap that turns with the flaps' position
            ui.imageWing = Images("Wing", uiObject.transform, 1)[0];
            ui.imageFlap = Images("Flap", uiObject.transform, 1)[0];
            // The cast works because adding an Image gives its object a RectTransform in place of
            // the plain Transform.
            ui.flapImage = (RectTransform)ui.imageFlap.transform;
            // The FPS label starts empty and is handed to the pelsara_FPS component on the same
            // object.
            Text fpsText = Label("FPS", uiObject.transform, "");
            uiObject.AddComponent<pelsara_FPS>().mainText = fpsText;
            pelsara_RewardTokens rewardTokens = uiObject.AddComponent<pelsara_RewardTokens>();
            rewardTokens.pointsText = Label("Points", uiObject.transform, "");
            rewardTokens.tokensText = Label("Tokens", uiObject.transform, "");

            // devices and VR, which keep themselves across scenes
            pelsara_PS4 ps4 = Obj("PS4").AddComponent<pelsara_PS4>();
            // Four primary and four secondary move controllers, each on its own child object of
            // the PS4 object.
            ps4.moveControllersPrimary = new pelsara_PS4_MoveController[4];
            ps4.moveControllersSecondary = new pelsara_PS4_MoveController[4];
            for (int i = 0; i < 4; i++)
            {
                ps4.moveControllersPrimary[i] = Obj("Move Controller " + i, ps4.transform).AddComponent<pelsara_PS4_MoveController>();
                ps4.moveControllersSecondary[i] = Obj("Move Controller Secondary " + i, ps4.transform).AddComponent<pelsara_PS4_MoveController>();
            }
            pelsara_Manager_VR_OpenXR vr = Obj("VR Manager").AddComponent<pelsara_Manager_VR_OpenXR>();
            // InputActionReference is a ScriptableObject, so each such public field on the VR
            // manager gets a blank named instance.
            Blank_Assets<InputActionReference>(vr);

            // The windows are built before the UI's list of kept objects is set on the last line.
            Build_Windows(ui);
            Build_VR(ui);

            // Only these three objects are listed; the scene manager, PS4 and VR manager objects
            // are not.
            ui.dontDestroyOnLoadObjects = new[] { game, fader, uiObject };
        }

        private static void Build_Windows(pelsara_UI ui)
        {
            // Every window below is a child of this object, and the object is parented under the
            // UI object.
            Transform canvas = Obj("Canvas", ui.transform).transform;

            // main menu
            GameObject mainMenuObject = Obj("Main Menu", canvas);
            pelsara_MainMenu mainMenu = mainMenuObject.AddComponent<pelsara_MainMenu>();
            // The main menu panel is the only one built visible; every other window's panel starts
            // hidden.
            mainMenu.mainUIPanel = Panel("Main Menu Panel", mainMenuObject.transform, true);
            Transform panel = mainMenu.mainUIPanel.transform;
            Label("Title", panel, "RC Airplane Challenge");
            // Buttons are listed in the order they are created, which later sets the order in
            // which Handler and Button_Layout see them.
            Button("Play", panel, mainMenu.Handle_Button_Play);
            mainMenu.playOnline = Button("Play Online", panel, () => mainMenu.Handle_Button_Play_Online());
            Button("Options", panel, mainMenu.Handle_Button_Options);
            Button("VR Options", panel, mainMenu.Handle_Button_Options_VR);
            Button("Controls", panel, mainMenu.Handle_Button_Controls);
            Button("Leaderboard", panel, mainMenu.Handle_Button_Leaderboard);
            Button("Quit", panel, mainMenu.Handle_Button_Quit);
            // Handler scans the panel's children at this moment, so it must run after the last
            // button is added. Here the Title label has no Button and is skipped, which makes Play
            // the start button.
            mainMenu.buttonHandler = Handler(mainMenuObject, panel);
            ui.windowMainMenu = mainMenuObject;

            // play menu
            GameObject playObject = Obj("Play Menu", canvas);
            pelsara_Menu_Play play = playObject.AddComponent<pelsara_Menu_Play>();
            play.mainGameObject = playObject;
            play.mainUIPanel = Panel("Play Menu Panel", playObject.transform, false);
            panel = play.mainUIPanel.transform;
            play.textModeName = Label("Mode", panel, "");
            play.textMapName = Label("Map", panel, "");
            play.hiddenItemsTextLabel = Label("Hidden Items Label", panel, "Hidden items:");
            play.hiddenItemsText = Label("Hidden Items", panel, "");
            play.lockedText = Label("Locked", panel, "Locked");
            // Six mode frames and four map frames, the latter matching the four entries in
            // mapNames.
            play.modeFrames = Images("Mode Frame", panel, 6);
            play.mapFrames = Images("Map Frame", panel, 4);
            play.starsBalloon = Images("Balloon Star", panel, 3);
            play.starsBomb = Images("Bomb Star", panel, 3);
            play.starsRing = Images("Ring Star", panel, 3);
            play.starsTimeTrial = Images("Time Trial Star", panel, 3);
            Button("Play Map", panel, play.Handle_Button_Play);
            // Only the Right and Down directions are wired to buttons.
            Button("Next Map", panel, () => play.Handle_Button_Change_Map(pelsara_Menu_Play.modeDirection.Right));
            Button("Next Mode", panel, () => play.Handle_Button_Change_Mode(pelsara_Menu_Play.modeDirection.Down));

            // options: video and camera
            GameObject optionsObject = Obj("Options", canvas);
            PELSARA_UI_Window_Options options = optionsObject.AddComponent<PELSARA_UI_Window_Options>();
            options.mainGameObject = optionsObject;
            options.mainUIPanel = Panel("Options Panel", optionsObject.transform, false);
            panel = options.mainUIPanel.transform;
            // Both camera distance sliders run from 1 to 10, so each click adds 0.9: 1, 1.9, 2.8
            // and so on. The click after reaching 10 goes back to 1.
            options.camDist = Slider("Camera Distance", panel, 1f, 10f, false, options.Slider_Set_Camera_Distance);
            options.camDistFixed = Slider("Fixed Camera Distance", panel, 1f, 10f, false, options.Slider_Set_Camera_Distance_Fixed_Cam);
            // A whole-number slider over the quality indices. With six quality names it runs 0 to
            // 5 in steps of 1, since a tenth of the range is only 0.5, and a click at 5 goes back
            // to 0.
            options.qualityLevel = Slider("Quality", panel, 0f, QualitySettings.names.Length - 1, true, options.Slider_Set_Quality_Level);
            // Clicking a toggle's object runs the window's handler through the added Button. No
            // listener is attached to the Toggle itself.
            options.fixedChaseCam = Toggle("Fixed Chase Camera", panel, options.Button_Chase_Cam);
            options.planePreview = Toggle("Plane Preview", panel, options.Button_View_Plane_Out_Of_Site);
            options.planeDirection = Toggle("Reverse Plane Selection", panel, options.Button_Reverse_Plane_Selection_Direction);
            options.bombDropCam = Toggle("Bomb Drop Camera", panel, options.Button_Bomb_Drop_Camera);
            Button("Audio Options", panel, options.Button_Open_Audio_Options);
            Button("Control Options", panel, options.Button_Open_Control_Options);
            Button("Close Options", panel, options.Button_Close);

            // options: VR comfort
            GameObject vrObject = Obj("VR Options", canvas);
            PELSARA_UI_Window_VROptions vrOptions = vrObject.AddComponent<PELSARA_UI_Window_VROptions>();
            vrOptions.mainGameObject = vrObject;
            vrOptions.mainUIPanel = Panel("VR Options Panel", vrObject.transform, false);
            panel = vrOptions.mainUIPanel.transform;
            // The VR comfort sliders all run from 0 to 1 in steps of 0.1.
            vrOptions.blinderSlider = Slider("Blinders", panel, 0f, 1f, false, vrOptions.Slider_Blinders);
            vrOptions.sliderVrBlackLevel = Slider("Black Level", panel, 0f, 1f, false, vrOptions.Slider_BlackLevel_Moved);
            vrOptions.sliderCamSpeed = Slider("Camera Speed", panel, 0f, 1f, false, vrOptions.Slider_CameraSpeed_Moved);
            vrOptions.sliderLookSpeed = Slider("Look Speed", panel, 0f, 1f, false, vrOptions.Slider_LookSpeed_Moved);
            vrOptions.snapCam = Toggle("Snap Camera", panel, vrOptions.Button_Snap_Turn);
            vrOptions.autoTurn = Toggle("Auto Turn", panel, vrOptions.Button_Auto_Turn);
            vrOptions.chaseCamRotates = Toggle("Chase Camera Rotates", panel, vrOptions.Button_Chase_Cam_Rotates);
            Button("Close VR Options", panel, vrOptions.Button_Close);

            // options: audio
            GameObject audioObject = Obj("Audio Options", canvas);
            pelsara_UI_Window_OptionsAudio audioOptions = audioObject.AddComponent<pelsara_UI_Window_OptionsAudio>();
            audioOptions.mainGameObject = audioObject;
            audioOptions.mainUIPanel = Panel("Audio Options Panel", audioObject.transform, false);
            panel = audioOptions.mainUIPanel.transform;
            audioOptions.musicSlider = Slider("Music Volume", panel, 0f, 1f, false, audioOptions.Slider_Music_Moved);
            audioOptions.volumeSlider = Slider("Sound Volume", panel, 0f, 1f, false, audioOptions.Slider_Sound_Moved);
            audioOptions.engineSlider = Slider("Engine Volume", panel, 0f, 1f, false, audioOptions.Slider_Engines_Moved);
            audioOptions.weaponSlider = Slider("Weapon Volume", panel, 0f, 1f, false, audioOptions.Slider_Weapons_Moved);
            Button("Close Audio Options", panel, audioOptions.Button_Close);

            // options: controls
            GameObject controlObject = Obj("Control Options", canvas);
            pelsara_UI_Window_OptionsControl controlOptions = controlObject.AddComponent<pelsara_UI_Window_OptionsControl>();
            controlOptions.mainGameObject = controlObject;
            controlOptions.mainUIPanel = Panel("Control Options Panel", controlObject.transform, false);
            panel = controlOptions.mainUIPanel.transform;
            controlOptions.hotasText = Label("HOTAS", panel, "");
            controlOptions.rudderAxis = Slider("Rudder Axis", panel, 0f, 1f, false, controlOptions.Slider_3dRudderAxis_Moved);
            controlOptions.rudderRotation = Slider("Rudder Rotation", panel, 0f, 1f, false, controlOptions.Slider_3dRudderRotate_Moved);
            controlOptions.yawSense = Slider("Yaw Sensitivity", panel, 0f, 1f, false, controlOptions.Slider_Yaw);
            controlOptions.pitchSense = Slider("Pitch Sensitivity", panel, 0f, 1f, false, controlOptions.Slider_Pitch);
            controlOptions.rollSense = Slider("Roll Sensitivity", panel, 0f, 1f, false, controlOptions.Slider_Roll);
            controlOptions.mouseSensitivity = Slider("Mouse Sensitivity", panel, 0f, 1f, false, controlOptions.Slider_Mouse_Sensitivity_Moved);
            controlOptions.hotasSensitivity = Slider("HOTAS Sensitivity", panel, 0f, 1f, false, controlOptions.Slider_HOTAS_Sensitivity_Moved);
            controlOptions.inverseY = Toggle("Invert Y", panel, controlOptions.Button_Invert_Y);
            controlOptions.useThrustmaster = Toggle("Use Thrustmaster", panel, controlOptions.Button_Thrustmaster);
            controlOptions.vibrationEnabled = Toggle("Vibration", panel, controlOptions.Button_Vibration);
            controlOptions.triggerHaptics = Toggle("Trigger Haptics", panel, controlOptions.Button_Trigger_Haptics);
            controlOptions.swapSticks = Toggle("Swap Sticks", panel, controlOptions.Button_Swap_Sticks);
            Button("Close Control Options", panel, controlOptions.Button_Close);

            // control help
            GameObject controlsObject = Obj("Controls", canvas);
            PELSARA_UI_Controls controls = controlsObject.AddComponent<PELSARA_UI_Controls>();
            controls.mainGameObject = controlsObject;
            controls.mainUIPanel = Panel("Controls Panel", controlsObject.transform, false);
            controls.imageContoller = Images("Controller", controls.mainUIPanel.transform, 1)[0];
            // The default icon is a blank named asset and the per-platform icon list is empty.
            controls.platformIconsControllerDefault = Asset<pelsara_Data_Icon_UI>("Controller Icon");
            controls.platformIconsController = new pelsara_Data_Icon_UI[0];
            Button("Close Controls", controls.mainUIPanel.transform, controls.Button_Close);

            // information, yes/no question and leaderboards
            GameObject infoObject = Obj("Info", canvas);
            pelsara_Window_Info info = infoObject.AddComponent<pelsara_Window_Info>();
            info.mainGameObject = infoObject;
            info.mainUIPanel = Panel("Info Panel", infoObject.transform, false);
            // The text starts empty.
            info.mainText = Label("Info Text", info.mainUIPanel.transform, "");
            info.buttonClose = Button("Close Info", info.mainUIPanel.transform, info.Button_Close);
            // The info panel's children are the text label and the Close Info button, so the
            // handler's only button, and its start button, is Close Info.
            info.buttonHandler = Handler(infoObject, info.mainUIPanel.transform);

            GameObject yesNoObject = Obj("Yes No", canvas);
            pelsara_Window_YesNo yesNo = yesNoObject.AddComponent<pelsara_Window_YesNo>();
            yesNo.mainUIPanel = Panel("Yes No Panel", yesNoObject.transform, false);
            yesNo.mainText = Label("Question", yesNo.mainUIPanel.transform, "");
            Button("Yes", yesNo.mainUIPanel.transform, yesNo.Button_Yes);
            Button("No", yesNo.mainUIPanel.transform, yesNo.Button_No);
            // The yes/no window is reached through ui.mainMenu_YesNo; it does not get a
            // mainGameObject or a handler here.
            ui.mainMenu_YesNo = yesNo;

            GameObject boardsObject = Obj("Leaderboards", canvas);
            pelsara_Window_Leaderboards boards = boardsObject.AddComponent<pelsara_Window_Leaderboards>();
            boards.mainGameObject = boardsObject;
            boards.mainUIPanel = Panel("Leaderboards Panel", boardsObject.transform, false);
            panel = boards.mainUIPanel.transform;
            boards.textBoardName = Label("Board", panel, "");
            boards.textEmpty = Label("No Scores", panel, "No scores yet");
            // Five rows, labelled Rank 1 to Rank 5.
            boards.textRows = new Text[5];
            for (int i = 0; i < boards.textRows.Length; i++)
                boards.textRows[i] = Label("Rank " + (i + 1), panel, "");
            Button("Close Leaderboards", panel, boards.Button_Close);
            ui.windowLeaderBoards = boardsObject;

            // the in-game pause menu
            GameObject inGameObject = Obj("In Game Menu", canvas);
            PELSARA_UI_InGame_Menu inGame = inGameObject.AddComponent<PELSARA_UI_InGame_Menu>();
            inGame.mainGameObject = inGameObject;
            inGame.mainUIPanel = Panel("In Game Menu Panel", inGameObject.transform, false);
            panel = inGame.mainUIPanel.transform;
            Button("Resume", panel, () => inGame.Button_Close());
            Button("Restart", panel, inGame.Button_Restart);
            Button("Game Options", panel, inGame.Button_Options);
            Button("Game VR Options", panel, inGame.Button_VR_Options);
            Button("Game Controls", panel, inGame.Button_Controls);
            Button("Scores", panel, inGame.Button_Scores);
            Button("Quit To Menu", panel, inGame.Button_Quit);
            // layout 0 offline (no scores), layout 1 online
            inGame.mainButtonLayout = Button_Layout(inGameObject, panel, "Scores", null);
        }

        // ---- scene 1: the loading screen ----
        private static void Build_Loading_Screen()
        {
            // The loading screen holds only the scene loader.
            Obj("Scene Loader").AddComponent<pelsara_Scene_Loader>();
        }

        // ---- building blocks ----
        private static GameObject Obj(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps the child's local position, rotation and scale rather than its
            // world ones.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        private static T Asset<T>(string name) where T : ScriptableObject
        {
            // The asset exists only in memory. Each call makes a new instance, so two calls with
            // the same name give two different objects.
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        // Sets every public field of type T on the component to a blank asset named after the field.
        private static void Blank_Assets<T>(object component) where T : ScriptableObject
        {
            // GetFields() with no arguments returns public fields only. The exact type test skips
            // subclasses, arrays and lists of T.
            foreach (System.Reflection.FieldInfo f in component.GetType().GetFields())
                if (f.FieldType == typeof(T)) f.SetValue(component, Asset<T>(f.Name));
        }

        /// <summary>
        /// The sample count is seconds × 44100, truncated: 0.1 s gives 4410 samples, in one channel
        /// at 44100 Hz.
        /// </summary>
        private static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
        /// <summary>
        /// The sprite covers the whole 4×4 texture, with its pivot at the centre.
        /// </summary>
        private static Sprite Sprite() { return UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)); }

        // A window's panel: shown and hidden by its pelsara_UI_Panel, hidden at the start unless told otherwise.
        private static pelsara_UI_Panel Panel(string name, Transform window, bool visible)
        {
            GameObject go = Obj(name, window);
            pelsara_UI_Panel panel = go.AddComponent<pelsara_UI_Panel>();
            // The panel object is its own mainPanel, so showing or hiding it acts on this child
            // and not on the window object above it.
            panel.mainPanel = go;
            // The active state is set after the component is added, so a hidden panel still has
            // its pelsara_UI_Panel.
            go.SetActive(visible);
            return panel;
        }

        private static Text Label(string name, Transform parent, string text)
        {
            // Adding a Text gives the label a RectTransform as well.
            Text label = Obj(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        private static Image[] Images(string name, Transform parent, int count)
        {
            Image[] images = new Image[count];
            for (int i = 0; i < count; i++)
                images[i] = Obj(name + " " + (i + 1), parent).AddComponent<Image>();
            return images;
        }

        private static Button Button(string name, Transform parent, UnityAction onClick)
        {
            Button button = Obj(name, parent).AddComponent<Button>();
            // The listener is added once; the caller's method or lambda runs on each click.
            button.onClick.AddListener(onClick);
            // The caption is a child of the button and uses the button's name as its text. Handler
            // and Button_Layout look only at the panel's direct children, so the caption never
            // counts as a button.
            Label(name, button.transform, name);
            return button;
        }

        // Nothing draws a slider here: `click NAME` moves it a tenth of its range up (back to the start past the end) and tells the window.
        private static Slider Slider(string name, Transform parent, float min, float max, bool wholeNumbers, UnityAction onChanged)
        {
            GameObject go = Obj(name, parent);
            // The Button added below sits on the same object as the Slider.
            Slider slider = go.AddComponent<Slider>();
            slider.minValue = min;
            slider.maxValue = max;
            slider.wholeNumbers = wholeNumbers;
            // Each click moves the slider one step, then calls the window's handler, so the
            // handler reads the value that has already been moved.
            go.AddComponent<Button>().onClick.AddListener(() =>
            {
                // The step is a tenth of the range, but at least 1 for whole numbers. When the
                // value is already at or past max it returns to min. If min equals max, the value
                // stays at min.
                slider.value = slider.value >= max ? min : slider.value + Math.Max((max - min) / 10f, wholeNumbers ? 1f : 0f);
                onChanged();
            });
            return slider;
        }

        private static Toggle Toggle(string name, Transform parent, UnityAction onClick)
        {
            GameObject go = Obj(name, parent);
            Toggle toggle = go.AddComponent<Toggle>();
            // The click goes only to the window's handler; nothing here changes toggle.isOn.
            go.AddComponent<Button>().onClick.AddListener(onClick);
            return toggle;
        }

        // The panel's buttons as pelsara_Buttons, with a layout for each name given: the button of that name hidden (null: none).
        private static pelsara_Button_Layout Button_Layout(GameObject window, Transform panel, params string[] hidden)
        {
            // Every direct child of the panel gets a pelsara_Button, and its index in buttons is
            // its sibling index, the same index Layout uses for navigation.
            pelsara_Button_Layout buttonLayout = window.AddComponent<pelsara_Button_Layout>();
            buttonLayout.buttons = new pelsara_Button[panel.childCount];
            for (int i = 0; i < panel.childCount; i++)
            {
                buttonLayout.buttons[i] = panel.GetChild(i).gameObject.AddComponent<pelsara_Button>();
                buttonLayout.buttons[i].ButtonRootObject = panel.GetChild(i).gameObject;
            }
            // One layout per entry in hidden, in order, so the caller's argument order decides
            // which layout index means what.
            buttonLayout.buttonLayouts = System.Array.ConvertAll(hidden, name => Layout(panel, name));
            return buttonLayout;
        }

        // Every button of the panel enabled and shown, but the hidden one; navigation straight down the list.
        private static pelsara_Data_Button_Layout Layout(Transform panel, string hidden)
        {
            // A null name gives the asset "All Buttons", since no child name equals null;
            // otherwise the asset is named "Without " plus the hidden name.
            pelsara_Data_Button_Layout layout = Asset<pelsara_Data_Button_Layout>(hidden == null ? "All Buttons" : "Without " + hidden);
            layout.buttonConfig = new pelsara_Data_Button_Layout.button_data[panel.childCount];
            // Up is i - 1, so the first button gets -1, the same no-neighbour value used for Down
            // on the last button. With seven buttons, button 0 has Up -1 and Down 1, and button 6
            // has Up 5 and Down -1. Left and Right are always -1.
            for (int i = 0; i < panel.childCount; i++)
                layout.buttonConfig[i] = new pelsara_Data_Button_Layout.button_data
                {
                    isEnabled = true, isVisible = panel.GetChild(i).name != hidden,
                    Up = i - 1, Down = i + 1 < panel.childCount ? i + 1 : -1, Left = -1, Right = -1
                };
            return layout;
        }

        private static pelsara_Button_Handler Handler(GameObject window, Transform panel)
        {
            pelsara_Button_Handler handler = window.AddComponent<pelsara_Button_Handler>();
            System.Collections.Generic.List<GameObject> pressable = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < panel.childCount; i++)
                if (panel.GetChild(i).GetComponent<Button>() != null) pressable.Add(panel.GetChild(i).gameObject);
            handler.buttons = pressable.ToArray();
            // A panel with no buttons gives an empty array and a null start button.
            handler.startButton = handler.buttons.Length > 0 ? handler.buttons[0] : null;
            return handler;
        }
    }
}
