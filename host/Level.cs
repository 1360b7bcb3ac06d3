// The level scenes: one builder shared by the maps (Desert, Island, Neighbourhood, Training), which differ in name and ID only.
// A level holds the ground, the pilot and his cameras, the game manager with its planes, the plane selection, the take-off and
// landing zones, the minimap and the HUD windows. Prefabs are kept under an inactive holder, as assets that are never in play.
using MelriVia;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // name, top speed (m/s) and lift (the wings carry the plane from sqrt(9.81 / lift) m/s)
        // ability in multiplayer, and price in combat tokens to unlock it there (multiplayer unlocks planes 0, 4 and 5 by default)
        public static readonly string[] planeNames = { "Trainer", "Racer", "Glider", "Sport", "Fighter", "Stunt", "Spotter", "Two Seater", "Warbird", "Bomber" };
        /// <summary>
        /// Each entry is the ability of the plane with the same index in planeNames, so the Bomber
        /// at index 9 gets Bombs. Every per-plane array here is read by that shared index in
        /// Build_Level's loop, so each needs at least planeNames.Length entries.
        /// </summary>
        private static readonly pelsara_Data_SpecialAbility.Ability_ID[] planeAbilities =
        {
            pelsara_Data_SpecialAbility.Ability_ID.Speed_Boost, pelsara_Data_SpecialAbility.Ability_ID.Extra_MachineGuns, pelsara_Data_SpecialAbility.Ability_ID.Smoke_Canister,
            pelsara_Data_SpecialAbility.Ability_ID.EMP, pelsara_Data_SpecialAbility.Ability_ID.Rockets, pelsara_Data_SpecialAbility.Ability_ID.Trade_Off,
            pelsara_Data_SpecialAbility.Ability_ID.Radar, pelsara_Data_SpecialAbility.Ability_ID.Rear_Gunner, pelsara_Data_SpecialAbility.Ability_ID.Explosive_Rounds,
            pelsara_Data_SpecialAbility.Ability_ID.Bombs,
        };
        /// <summary>
        /// By the formula above, the Trainer's lift of 0.07 gives sqrt(9.81 / 0.07) ≈ 11.8 m/s,
        /// under its top speed of 20. The Racer's 0.012 gives about 28.6 m/s against a top speed of
        /// 50.
        /// </summary>
        private static readonly float[] planeTopSpeeds = { 20f, 50f, 15f, 30f, 40f, 35f, 20f, 25f, 45f, 25f }, planeLift = { 0.07f, 0.012f, 0.1f, 0.04f, 0.02f, 0.03f, 0.08f, 0.05f, 0.015f, 0.05f };
        /// <summary>
        /// The zeros sit at indexes 0, 4 and 5 (Trainer, Fighter, Stunt), the planes multiplayer
        /// unlocks without tokens.
        /// </summary>
        private static readonly int[] planeCombatTokens = { 0, 1, 1, 1, 0, 0, 1, 1, 1, 1 };

        /// <summary>
        /// The inactive holder every prefab and static model is parented to. Only Build_Level
        /// assigns it, so Prefab, Model(..., prefabs) and the minimap build must run after that
        /// assignment.
        /// </summary>
        private static Transform prefabs;

        // Returns the level's HUD, for what a multiplayer level adds to it.
        private static Transform Build_Level(int mapIndex)
        {
            // This comes first because the plane loop, the minimap and the modes all parent their
            // prefabs under it.
            prefabs = Obj("Prefabs").transform;
            // Children of an inactive object are inactive in the hierarchy, so their components
            // get no Awake or Update until a copy is made active elsewhere.
            prefabs.gameObject.SetActive(false);

            // the ground, and the spawn point on the runway
            GameObject ground = Obj("Ground");
            ground.tag = pelsara_Strings.terrainTag;
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            // The box is centred 0.5 m down and is 1 m tall, so its top face lies at y = 0. The
            // runway, the spawn point and the zones are all measured from there.
            ground.AddComponent<BoxCollider>().size = new Vector3(4000f, 1f, 4000f);
            GameObject spawn = Obj("Spawn Point");
            spawn.tag = pelsara_Strings.spawnTag;
            // The spawn point is 0.3 m above that ground surface.
            spawn.transform.position = new Vector3(0f, 0.3f, 0f);
            spawn.AddComponent<pelsara_Spawn_Point>();

            // the pilot on the ground, a few steps behind the spawn point, and his view
            GameObject mainPlayerObject = Obj("Main Player");
            mainPlayerObject.tag = "Player";
            // The pilot stands 4 m left of and 6 m behind the spawn point at the origin.
            mainPlayerObject.transform.position = new Vector3(-4f, 0f, -6f);
            pelsara_MainPlayer mainPlayer = mainPlayerObject.AddComponent<pelsara_MainPlayer>();
            mainPlayer.mainGameObject = mainPlayerObject;
            mainPlayer.mainCameraRoot = Obj("Player Camera", mainPlayerObject.transform);
            // The view sits 1.7 m up the pilot as eye height, and the carousel later takes this
            // root as its camera.
            mainPlayer.mainCameraRoot.transform.localPosition = new Vector3(0f, 1.7f, 0f);
            mainPlayer.mainCamera = mainPlayer.mainCameraRoot.AddComponent<Camera>();
            mainPlayer.mainCameraRoot.tag = "MainCamera";
            mainPlayer.uiCamera = Obj("UI Camera", mainPlayerObject.transform).AddComponent<Camera>();
            // This runs only after mainCamera and uiCamera are assigned, so both already exist
            // when mainPlayer is handed over.
            Build_VR_Level(mainPlayer);
            mainPlayer.audioVoiceOver = mainPlayerObject.AddComponent<AudioSource>();
            mainPlayerObject.AddComponent<pelsara_VoiceOver>().mainAudio = mainPlayer.audioVoiceOver;
            GameObject pilot = Obj("Pilot", mainPlayerObject.transform);
            PlayerObjectController pilotController = pilot.AddComponent<PlayerObjectController>();
            pilotController.mainTransform = pilot.transform;
            // The pilot has a single model, and the next line reaches it as index 0.
            pilotController.playerObjects = new[] { Model("Pilot Model", pilot.transform) };
            pilotController.playerObjects[0].AddComponent<pelsara_Renderer_List>();

            // the planes: what flies, the carousel's models and the catalogue's static models
            GameManager gameManager = Obj("Game Manager").AddComponent<GameManager>();
            gameManager.mainSound = gameManager.gameObject.AddComponent<AudioSource>();
            gameManager.mainSound.clip = Clip("Crash", 1f);
            gameManager.hiddenItemSound = gameManager.gameObject.AddComponent<AudioSource>();
            gameManager.offlineGameModeType = Asset<pelsara_Data_Online_Game>("Single Player");
            gameManager.offlineGameModeType.typeOfMatch = pelsara_Data_Online_Game.Online_Game_Type.SinglePlayer;
            // This array, planeManager.planes and selection.planePrefabs are all sized from
            // planeNames. The loop below fills each at the same index, so one plane is described
            // across three components.
            gameManager.planePrefabs = new GameObject[planeNames.Length];
            pelsara_Plane_Manager planeManager = gameManager.gameObject.AddComponent<pelsara_Plane_Manager>();
            planeManager.planes = new pelsara_Plane_Manager.Plane_Info[planeNames.Length];
            GameObject selectionObject = Obj("Plane Selection");
            pelsara_PlaneSelectionUI selection = selectionObject.AddComponent<pelsara_PlaneSelectionUI>();
            selection.planePrefabs = new GameObject[planeNames.Length];
            for (int i = 0; i < planeNames.Length; i++)
            {
                // The flying prefab takes speed and lift from the parallel arrays. Plane_Prefab
                // parents it under prefabs, so it stays inactive.
                gameManager.planePrefabs[i] = Plane_Prefab(planeNames[i], planeTopSpeeds[i], planeLift[i]);
                // The catalogue entry pairs a static model kept under prefabs with the plane's
                // ability and its token price.
                planeManager.planes[i] = new pelsara_Plane_Manager.Plane_Info { staticModel = Model(planeNames[i] + " Model", prefabs), specialAbility = Ability(planeAbilities[i]), combatTokensRequired = planeCombatTokens[i] };
                GameObject carouselModel = Model(planeNames[i] + " Carousel", prefabs);
                // The carousel copy carries its own select script pointing at its transform,
                // separate from the flying prefab.
                carouselModel.AddComponent<pelsara_PlaneSelect_Plane>().mainTransform = carouselModel.transform;
                selection.planePrefabs[i] = carouselModel;
            }

            // the plane selection carousel, in front of the pilot's view
            selection.root = Obj("Carousel", selectionObject.transform).transform;
            selection.rootRotate = Obj("Carousel Turntable", selection.root).transform;
            // The carousel follows the pilot's camera root set up above, not the Camera component.
            selection.mainCamera = mainPlayer.mainCameraRoot.transform;
            selection.lockedSprite = Obj("Locked", selection.root).transform;
            selection.mainAudio = selectionObject.AddComponent<AudioSource>();
            selection.buttonPC = Obj("Button PC", selection.root).AddComponent<SpriteRenderer>();
            selection.buttonPS4 = Obj("Button PS4", selection.root).AddComponent<SpriteRenderer>();
            selection.buttonPS5 = Obj("Button PS5", selection.root).AddComponent<SpriteRenderer>();
            selection.buttonRift = Obj("Button Rift", selection.root).AddComponent<SpriteRenderer>();
            selection.mpAbility = Obj("Ability", selection.root).AddComponent<SpriteRenderer>();
            selection.mpAbilityTextBackground = Obj("Ability Text Background", selection.root).AddComponent<SpriteRenderer>();
            selection.mpAbilityIconBackground = Obj("Ability Icon Background", selection.root).AddComponent<SpriteRenderer>();
            selection.mainText = Label3D("Plane Info", selection.root, "");
            // Only the two fixed token captions get text here. The plane info, cost and
            // current-token labels start empty.
            selection.tokenMessage1 = Label3D("Token Message 1", selection.root, "Unlock with combat tokens:");
            selection.tokenMessage2 = Label3D("Token Message 2", selection.root, "Your combat tokens:");
            selection.combatTokenCost = Label3D("Combat Token Cost", selection.root, "");
            selection.currentCombatTokens = Label3D("Current Combat Tokens", selection.root, "");

            Obj("Plane Preview", mainPlayerObject.transform).AddComponent<pelsara_Object_Preview>();
            pelsara_Scene_Info sceneInfo = Obj("Scene Info").AddComponent<pelsara_Scene_Info>();
            // The scene's ID is the same mapIndex that picks the hidden item count below.
            sceneInfo.sceneInfo.ID = mapIndex;
            // Every level registers the same four leaderboards, 0 to 3.
            sceneInfo.sceneInfo.leaderBoards = new[] { 0, 1, 2, 3 };

            // free flight: leave the zone round the spawn point, and land on the runway ahead
            Zone("Takeoff Zone", new Vector3(0f, 5f, 0f), new Vector3(20f, 10f, 20f)).AddComponent<pelsara_Takeoff_Trigger>();
            // The box spans x from -200 to 200, y from 0 to 6 and z from -150 to 450, so it also
            // covers the spawn point.
            Zone("Landing Zone", new Vector3(0f, 3f, 150f), new Vector3(400f, 6f, 600f)).AddComponent<pelsara_Landing_Trigger>();

            // multiplayer parts that the offline spawn goes through
            pelsara_RCAC_MP rcacMP = Obj("RCAC MP").AddComponent<pelsara_RCAC_MP>();
            // ConvertAll keeps the order of planeNames, so remote prefab i matches plane i
            // everywhere else.
            rcacMP.planePrefabs = System.Array.ConvertAll(planeNames, Remote_Plane_Prefab);
            Build_Ability_Pools(rcacMP);
            Build_Weapons();

            Build_Minimap();
            // The HUD is built before the modes because each mode below, except the ring course,
            // receives it as the parent for its UI.
            Transform hud = Build_HUD();
            // This must run after the HUD, whose hidden item window reports finds.
            Build_Hidden_Items(mapIndex);

            // the modes: each controller switches itself off unless its mode was chosen in the play menu
            Build_Ring_Course();
            Build_Time_Trial(hud);
            Build_Rings_Mode(hud);
            Build_Balloon_Pop(hud);
            Build_Bomb_Drop(hud);
            Build_Tutorial(hud);

            // cameras: the pilot's view (slot 0, filled in from the main player) and the plane's chase camera (slot 1, the plane's own
            // once it flies); started after the game manager, which they tell of each change, and updated after the modes, which read B first
            pelsara_Camera_Controller cameras = Obj("Camera Controller").AddComponent<pelsara_Camera_Controller>();
            cameras.startingCamera = 0;
            // Slot 0 is left null and slot 1 holds a new chase camera. cameraType below is
            // parallel, so slot 0 is the player type and slot 1 the airplane type.
            cameras.cameraList = new[] { null, Obj("Chase Camera").AddComponent<Camera>().gameObject };
            cameras.cameraList[1].tag = "MainCamera";
            cameras.cameraType = new[] { pelsara_Camera_Controller.CAMERA_TYPE_PLAYER, pelsara_Camera_Controller.CAMERA_TYPE_AIRPLANE };
            // The field is private, so it is set by reflection. The curve runs linearly from (0,
            // 0) to (1, 1).
            Set(cameras, "additionalFollowNullLerp", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            return hud;
        }

        // the collectibles of each map (the play menu counts 4 on the Desert, 5 on the Island, 4 in the Neighbourhood)
        private static readonly int[] hiddenItemCounts = { 4, 5, 4, 0 };
        /// <summary>
        /// Item i of every map takes place i. The Island's five items use all five places, so no
        /// count may exceed this array's length.
        /// </summary>
        private static readonly Vector3[] hiddenItemPlaces = { new Vector3(0f, 24f, 84f), new Vector3(120f, 30f, 200f), new Vector3(-120f, 30f, 200f), new Vector3(0f, 40f, 320f), new Vector3(200f, 20f, 0f) };

        private static void Build_Hidden_Items(int mapIndex)
        {
            pelsara_HiddenItemManager manager = Obj("Hidden Items").AddComponent<pelsara_HiddenItemManager>();
            manager.foundAudio = Clip("Item Found", 1f);
            // With mapIndex 3 the array is empty, leaving a manager with no items.
            manager.hiddenItems = new pelsara_HiddenItem[hiddenItemCounts[mapIndex]];
            for (int i = 0; i < manager.hiddenItems.Length; i++)
            {
                // Names count from 1 while indexes count from 0: "Hidden Item 1" is at
                // hiddenItemPlaces[0].
                GameObject itemObject = Model("Hidden Item " + (i + 1), manager.transform);
                itemObject.transform.position = hiddenItemPlaces[i];
                SphereCollider sphere = itemObject.AddComponent<SphereCollider>();
                sphere.radius = 3f;
                // A 3 m trigger sphere means the plane only has to pass within about 3 m of the
                // item's centre.
                sphere.isTrigger = true;
                pelsara_HiddenItem item = itemObject.AddComponent<pelsara_HiddenItem>();
                item.thisScript = item;
                item.mainCollider = sphere;
                // This picks up the MeshRenderer that Model added, since that is the object's only
                // renderer at this point.
                item.mainRenderers = itemObject.GetComponents<Renderer>();
                item.foundParticles = itemObject.AddComponent<ParticleSystem>();
                manager.hiddenItems[i] = item;
            }
        }

        private static void Build_Minimap()
        {
            pelsara_MiniMap_Manager map = Obj("Minimap").AddComponent<pelsara_MiniMap_Manager>();
            map.mapCamTransform = Obj("Map Camera", map.transform).transform;
            // The map camera hangs 100 m above the origin.
            map.mapCamTransform.position = new Vector3(0f, 100f, 0f);
            map.mapCamCamera = map.mapCamTransform.gameObject.AddComponent<Camera>();
            // orthographicSize is half the vertical extent, so an orthographic view covers 120 m
            // top to bottom.
            map.mapCamCamera.orthographicSize = 60f;
            map.playerMapBlip = new pelsara_MiniMap_Manager.MapObject { active = true, blipTransform = Obj("Player Blip", map.transform).transform };
            // Seven blip prefabs, "Blip 0" to "Blip 6". A blip index such as a bomb target's 3
            // must stay below 7.
            map.blipPrefabs = new GameObject[7];
            for (int i = 0; i < map.blipPrefabs.Length; i++)
            {
                map.blipPrefabs[i] = Model("Blip " + i, prefabs);
                map.blipPrefabs[i].GetComponent<Renderer>().sharedMaterial = new Material((Shader)null);
            }
        }

        // The level's HUD, tagged "UI": the modes put their own UI under it.
        private static Transform Build_HUD()
        {
            GameObject hudObject = Obj("HUD");
            // The modes find this root by its "UI" tag to put their own UI under it.
            hudObject.tag = "UI";
            Transform hud = hudObject.transform;
            pelsara_Window_HiddenItem hiddenItem = Window<pelsara_Window_HiddenItem>("Hidden Item", hud);
            // The text goes under the window's panel, not the window, so it shows and hides with
            // the panel.
            hiddenItem.mainText = LabelUGUI("Hidden Item Text", hiddenItem.mainPanelScript.transform, "");
            hiddenItem.mainAudio = hiddenItem.gameObject.AddComponent<AudioSource>();
            hiddenItem.mainAudioClip = Clip("Hidden Item", 1f);

            CanvasTextNotification notification = Obj("Notification", hud).AddComponent<CanvasTextNotification>();
            notification.mainText = Label("Notification Text", notification.transform, "");
            // Images is asked for a single image, and index 0 takes it.
            notification.mainImage = Images("Notification Image", notification.transform, 1)[0];

            pelsara_Window_Points points = Window<pelsara_Window_Points>("Points", hud);
            points.mainText = LabelUGUI("Points Earned", points.mainPanelScript.transform, "");
            points.mainAudio = points.gameObject.AddComponent<AudioSource>();
            points.mainAudioClip = Clip("Points", 1f);

            pelsara_Window_NewToken token = Window<pelsara_Window_NewToken>("New Token", hud);
            // The label is not stored because its text never changes.
            LabelUGUI("New Token", token.mainPanelScript.transform, "New Token Earned!");
            token.mainAudio = token.gameObject.AddComponent<AudioSource>();
            token.mainAudioClip = Clip("Token", 1f);

            // stars, one a requirement met: time trial in seconds (the best first), the others in points (the least first)
            pelsara_Stars stars = Obj("Stars", hud).AddComponent<pelsara_Stars>();
            // Each mode gets three thresholds, one per star.
            stars.trialRequirements = new System.Collections.Generic.List<float> { 60f, 90f, 120f };
            stars.ringsRequirements = new System.Collections.Generic.List<float> { 1000f, 2000f, 3000f };
            stars.balloonRequirements = new System.Collections.Generic.List<float> { 1000f, 2000f, 3000f };
            stars.bombRequirements = new System.Collections.Generic.List<float> { 1000f, 2000f, 3000f };
            return hud;
        }

        // A plane that flies: body, wings, the model with its propeller, the hood and the chase camera.
        private static GameObject Plane_Prefab(string name, float topSpeed, float lift)
        {
            // Prefab parents under the inactive holder, so this plane only flies as an active
            // copy.
            GameObject plane = Prefab(name);
            Rigidbody body = plane.AddComponent<Rigidbody>();
            body.drag = 0.1f;
            // The angular drag is ten times the linear drag of 0.1.
            body.angularDrag = 1f;
            BoxCollider fuselage = plane.AddComponent<BoxCollider>();
            // The fuselage box is 1.4 m long and 0.3 m square.
            fuselage.size = new Vector3(0.3f, 0.3f, 1.4f);
            BoxCollider wings = Obj("Wings", plane.transform).AddComponent<BoxCollider>();
            // The wing box is 1.6 m across and sits on its own child object.
            wings.size = new Vector3(1.6f, 0.05f, 0.3f);
            Unity_AirplanePhysics physics = plane.AddComponent<Unity_AirplanePhysics>();
            physics.m_Rigidbody = body;
            // TopSpeed can be set directly, but liftFactor is not reachable that way and goes
            // through Set.
            physics.TopSpeed = topSpeed;
            Set(physics, "liftFactor", lift);
            plane.AddComponent<Unity_AeroplaneUserControl4Axis>();
            pelsara_Vehicle_Airplane airplane = plane.AddComponent<pelsara_Vehicle_Airplane>();
            airplane.mainTransform = plane.transform;
            // The model is kept in a local so the propeller can be nested under it at the end.
            GameObject model = Model("Model", plane.transform);
            airplane.mainRenderList = plane.AddComponent<pelsara_Renderer_List>();
            airplane.planeHood = Obj("Hood", plane.transform).transform;
            airplane.planeHood.localPosition = new Vector3(0f, 0.2f, 0.3f);
            airplane.engineAudio = plane.AddComponent<AudioSource>();
            airplane.engineAudio.clip = Clip("Engine", 2f);
            airplane.engineAudio.loop = true;
            airplane.planeCameraGameObject = Obj("Plane Camera", plane.transform);
            // The plane camera sits 1 m above and 4 m behind the plane's origin.
            airplane.planeCameraGameObject.transform.localPosition = new Vector3(0f, 1f, -4f);
            airplane.planeCameraGameObject.tag = "MainCamera";
            airplane.planeCamera = airplane.planeCameraGameObject.AddComponent<Camera>();
            // The crosshair is a child of the plane camera, so it moves with the view.
            airplane.crossHairSprite = Obj("Cross Hair", airplane.planeCameraGameObject.transform).AddComponent<SpriteRenderer>();
            airplane.bombMount = Obj("Bomb Mount", plane.transform).transform;
            // Bombs hang 0.3 m under the plane's origin.
            airplane.bombMount.localPosition = new Vector3(0f, -0.3f, 0f);
            // This runs after the camera and bomb mount are assigned, so those fields are already
            // set.
            Plane_Weapons(plane, airplane);
            Unity_AeroplanePropellerAnimator propeller = plane.AddComponent<Unity_AeroplanePropellerAnimator>();
            // The propeller model is a child of the plane model, and the animator's private field
            // gets its transform.
            Set(propeller, "m_PropellorModel", Model("Propeller", model.transform).transform);
            return plane;
        }

        /// <summary>
        /// Anything made with this is parented under the inactive holder, so it needs Build_Level
        /// to have set prefabs first.
        /// </summary>
        private static GameObject Prefab(string name) { return Obj(name, prefabs); }

        // A HUD window ("NAME Window") with its hidden panel ("NAME Panel").
        private static T Window<T>(string name, Transform hud) where T : MelriVia.pelsara_Window
        {
            T window = Obj(name + " Window", hud).AddComponent<T>();
            // The panel is the window's child, and callers put their content under
            // mainPanelScript's transform.
            window.mainPanelScript = Panel(name + " Panel", window.transform, false);
            return window;
        }

        /// <summary>
        /// A named object with one MeshRenderer. Callers rely on that renderer through GetComponent
        /// or GetComponents.
        /// </summary>
        private static GameObject Model(string name, Transform parent)
        {
            GameObject model = Obj(name, parent);
            model.AddComponent<MeshRenderer>();
            return model;
        }

        private static GameObject Zone(string name, Vector3 center, Vector3 size)
        {
            GameObject zone = Obj(name);
            zone.transform.position = center;
            // Layer 2 is Unity's built-in Ignore Raycast layer.
            zone.layer = 2; // Ignore Raycast: the modes look for the ground under it
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.size = size;
            // As a trigger the box reports entries without blocking the plane.
            box.isTrigger = true;
            return zone;
        }

        private static TextMeshPro Label3D(string name, Transform parent, string text)
        {
            // A world-space TextMeshPro, used for labels on the 3D carousel.
            TextMeshPro label = Obj(name, parent).AddComponent<TextMeshPro>();
            label.text = text;
            return label;
        }

        private static TextMeshProUGUI LabelUGUI(string name, Transform parent, string text)
        {
            // The UGUI variant, for labels placed under the HUD's windows.
            TextMeshProUGUI label = Obj(name, parent).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        // A private [SerializeField] of a component, as the scene file would set it.
        private static void Set(object component, string field, object value)
        {
            // component.GetType() gives the runtime type. A field name that does not match returns
            // null from GetField, and SetValue on that null throws, so a misspelled name fails as
            // soon as the level is built.
            component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(component, value);
        }
    }
}
