/*
 * Holds the game's shared state as static fields: settings, per-controller input, button bit
 * masks, progression and unlock flags, and the nested data types other scripts pass around. One
 * component instance drives it. Awake seeds the real-time clock, creates the gamepad states once,
 * allocates the per-map reward flags, caches animator hashes and allocates the plane unlock
 * arrays. Start sizes the map unlocks from pelsara_RCAC.instance.maps, and Update advances a
 * real-time delta and counts down the VR blocking timers. Other scripts read and write the fields
 * directly, and arrays allocated in Awake or Start stay null until that instance has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.XR.Management;
using UnityEngine.XR;
using System;
using Photon.Pun;
using Photon.Realtime;
using MelriVia;
using UnityEngine.SceneManagement;
using System.Collections.Concurrent;
using KoganeUnityLib;

/// <summary>
/// Every field is static, so values belong to the type rather than to this component. Each new
/// instance that awakes reallocates the reward and plane arrays and discards what they held.
/// </summary>
public class pelsara_GlobalVariables : MonoBehaviour
{

    public const string GAME_NAME = "RC Airplane Challenge";
    public const string GAME_VERSION = "RCAC_01.PC";
    public const byte GAME_NP_AGE_RESTRICTION = 6;

    public const string STORE_PRODUCT_CODE = "";
    public const string STORE_PRODUCT_CODE_DLC = "";


    public static bool isHighEndHardware = true;
    public static int playersMask = 0; // used to cull players.
    /// <summary>
    /// This is static rather than const, so it can be changed at run time. It is a separate value
    /// from the const MAX_ONLINE_PLAYERS_PER_GAME below.
    /// </summary>
    public static ushort MAX_PLAYERS_IN_GAMEPLAY = 40;
    public static bool systemDialogOpen = false;
    public static bool touchPadHeld = false;
    public static bool lastTouchPadState = false;
    public static bool loadingLevel = false;


    /// <summary>
    /// Members take the values 0 to 5 in declaration order. numGameModes is a separate literal 6,
    /// so adding a mode means updating both.
    /// </summary>
    public enum RCAC_GameMode
    {
        gameModeFreeFlight,
        gameModeBombDrop,
        gameModeBalloonPop,
        gameModeRace,
        gameModeRings,
        gameModeTutorial
    }
    
    public static bool holdToRun = false;
    public static bool swapSticks = false;

    public static bool rumbleEnabled = true;
    public static bool soundMusicEnabled = false;
    public static bool soundEnabled = true;

    public static bool startingGame = false;
    public static bool triggerHapticsEnabled = true;

    public static bool needToLoadSettings = true;
    public static bool defaultPlayerSettingsLoaded = false;
    public static bool autoSwapWeapons = true;
    public static bool swapDpadForButtons = false;

    
    public static float volumeSound = 0.5f;
    public static float volumeMusic = 0.3f;
    public static float volumeEngines = 1.0f;
    public static float volumeWeapons = 1.0f;

    public static float targetMusicVolume = 0.5f;
    public static float currentMusicVolume = 0.5f;

    public static float globalVolumeAdjustment = 0.5f;


    public static float controllerSensitivity = 1f;

    public static float inputSmoothing = 3f;
	public static float inputAccelerationLinearity = 0.5f;
	public static float inputAccelerationThreshold = 0.195f;

    public static float rudderMovementSensitivity = 0.7534804f;
    public static float rudderTurnSensitivity = 0.7534804f;


    public static float mouseSensitivity = 0.5f;

    public static float hotasSensitivity = 1.0f;


    /// <summary>
    /// These are Unity layer numbers, which must lie in 0 to 31; 5 is Unity's built-in UI layer.
    /// </summary>
    public const byte Layer_UI = 5;
    public const byte Layer_Player_Blocker = 13;
    public const byte Layer_Bullet_Whiz = 14;
    public const byte Layer_Tracer = 15;
    public const byte Layer_FlameParticles = 16;
    public const byte Layer_Flammable = 17;
    public const byte Layer_Local_Player = 30;
    /// <summary>
    /// Unlike the layer constants above, this is static and can be reassigned. By default it shares
    /// layer 15 with Layer_Tracer.
    /// </summary>
    public static byte Layer_Ballistics = 15;

    public static bool vrHeadsetOutOfRange = false;
    public static bool vrHeadsetOutOfRangeLocked = false;
    public static bool exitingVrMode = false;

    public static bool vrAutoTurn = true;
    public static bool vrAutoMove = true;
    public static bool vrUseLookMove = true;
    /// <summary>
    /// Update clears this flag when vrGunBlockingTimer runs out. vrHeadsetInGeometry pairs with
    /// vrHeadsetBlockingTimer in the same way.
    /// </summary>
    public static bool vrGunInGeometry = false;
    public static bool vrHeadsetInGeometry = false;
    public static bool vrGunInGeometryLocked = false;
    public static bool vrUseCameraLimits = true;
    public static bool vrUseRealisticGrenadeThrow = false;
    /// <summary>
    /// These are byte caps, so each can hold at most 255; which one applies is not decided here.
    /// </summary>
    public static byte maxPlayersToAnimate = 5;
    public static byte maxPlayersToAnimteInVr = 3;
    public static byte maxPlayersToAnimateNeoMode = 10;
    public static byte maxPlayersToAnimteInVrNeoMode = 6;

    /// <summary>
    /// A positive value starts a countdown that Update reduces by Time.deltaTime each frame. When
    /// the timer reaches zero or below, the matching InGeometry flag is cleared: 0.5 at a steady 60
    /// frames per second clears it after about 30 frames. Because Time.deltaTime follows
    /// Time.timeScale, the countdown stops while the time scale is 0. Zero or a negative value
    /// leaves the flag as it is.
    /// </summary>
    public static float vrHeadsetBlockingTimer = 0f;
    public static float vrGunBlockingTimer = 0f;

    public static float vrWeaponAngle = 0f;
    public static float vrLookAngle = 0f;
    public static float vrWeaponXDistance = 0f;
    public static float vrAutoRotate = 0f;
    public static float vrMovementScale = 0.5f;
    public static float vrAutoTurnRate = 0.8125f;
    public static float vrAutoTurnTrim = 0f;
    public static float vrAutoTurnThreshold = 0f;
    public static float vrAutoMoveTrimForward = 0f;
    public static float vrBlinderMovementValue = 1f;
    public static float vrBlinderJumpingValue = 1f;
    public static float vrBlinderVehiclesValue = 1f;
    public static float vrBlinderOrientationValue = 1f;
    public static float vrBlackLevel = 0.0275f; // for VR headset nausea effect
    public static float vrLookSpeed = 0.25f;
    public static float vrHeightMovementTolerance = 0.15f;
    public static float vrSyncingLerpFactor = 2f;

    public static float maxDistanceForPlayerAnimationsToRun = 20f;



    public static bool needToCreateScoreRecords = true;

    public static byte layerNumberGlowEffect = 9;

    public static bool showHUD = true;
    public static bool windowOpen = false;
    public static bool shouldShowScoreBoard = false;
    public static bool windowAmmoCrateOpen = false;
    public static bool respawnWindowOpen = false;
    


    public static int rcac_mpMatchStart = 0; // 0 - nothing, 1 - player in lobby, 2 - not in lobby,
    public static int rcac_mpWinsInARow = 0;
    public static int rcac_mpWins = 0;
    public static int rcac_mpPlaneID = 0;
    public static int rcac_mpAceLayoutID = 0;
    public static int rcac_mpLastScore = 0;

    public static int rcac_mpAwards = 0;

    /// <summary>
    /// These start at -1 rather than 0, a value that no array index can take.
    /// </summary>
    public static int rcac_mp_taunt = -1;
    public static int rcac_mp_banner_0 = -1;
    public static int rcac_mp_banner_1 = -1;
    public static int rcac_mp_banner_2 = -1;
    public static int rcac_mp_banner_3 = -1;

    public static int mp_ffa_matches_played = 0;

    public static int rewardPoints = 0;
    public static int combatPoints = 0;
    public static int tokens = 0;
    public static int earnedTokens = 0;
    public static int combatTokens = 0;

    public static bool snapCam = true;
    public static bool autoTurn = false;
    public static bool vrChaseCamRotates = true;

    public static bool vrUseBlinders = false;
    public static float blinderValue = 0f;
    public static float vrRotatePlayerCameraSpeed = 15f;

    public static int qualityLevel = 0;
    public static bool fixedChaseCam = false;
    public static bool hidePlaneOutOfSiteView = false;

    public static bool planeReverse = false;

    public static byte scene_Main_Menu = 1;
    public static byte scene_Initial = 0;
    public static byte scene_MP_Lobby = 2;

    /// <summary>
    /// These start at -1, outside the 0 to MAX_CONTROLLERS - 1 range of the per-controller arrays.
    /// sbyte holds values from -128 to 127.
    /// </summary>
    public static sbyte primaryPlayerIndex = -1;
    public static sbyte secondaryPlayerIndex = -1;
    public static sbyte controllingPlayerIndex = -1;

    public static int lastPlayerToProvideInput = -1;



    /// <summary>
    /// Awake and Update keep this real-time clock from Time.realtimeSinceStartup, so deltaTime
    /// keeps advancing when Time.timeScale is 0, unlike Time.deltaTime.
    /// </summary>
    public static float lastTime = 0f;
    public static float deltaTime = 0f;

    /// <summary>
    /// Awake calls Create_GamePad_Vars only while this is true, and that method clears it, so later
    /// instances keep the existing GamePadState objects.
    /// </summary>
    public static bool needToCreateGamepadVars = true;

    public static byte temp = 0;
    public static byte numTempValues = 5;
    public static byte debugWindowIndex = 0;

    public static RCAC_GameMode gameMode = RCAC_GameMode.gameModeFreeFlight;
    /// <summary>
    /// This must equal the member count of RCAC_GameMode; nothing derives it from the enum.
    /// </summary>
    public static byte numGameModes = 6;



    /// <summary>
    /// Because this is a class, gamePadStates holds null references until Create_GamePad_Vars fills
    /// each slot. That method does not allocate rumbleTimer or rumbleValues, so they stay null
    /// until something assigns them.
    /// </summary>
    public class GamePadState
    {
        public bool rumbleStateChanged; // temp - changing each frame
        public int userID;
        public int lastPlayerID;
        public float ThumbSticksLeftX;
        public float ThumbSticksLeftY;
        public float ThumbSticksRightX;
        public float ThumbSticksRightY;
        public float[] rumbleTimer;
        public float[] rumbleValues;
        public ulong accountID;
        public string controllerName;
    }


    

    public const byte NUM_RUMBLE_MOTORS = 2;
    /// <summary>
    /// Sizes gamePadStates and the per-controller arrays below, so valid controller indices are 0
    /// to 3.
    /// </summary>
    public const byte MAX_CONTROLLERS = 4;


    public const byte AIM_CONTROLLER_JOYSTICK_STARING_INDEX = 13;



    public static float controllerStickLeftValueX;    // value of left analog stick x axis
    public static float controllerStickLeftValueY;    // value of left analog stick y axis

    public static float controllerStickRightValueX;    // value of right analog stick x axis
    public static float controllerStickRightValueY;  // value of right analog stick y axis

    public static float throttle;

    public static float controllerVehicleStickLeftValueX;    // value of left analog stick x axis
    public static float controllerVehicleStickLeftValueY;    // value of left analog stick y axis

    public static float controllerVehicleStickRightValueX;
    public static float controllerVehicleStickRightValueY;

    public static float controllerStickLastLeftValueX;
    public static float controllerStickLastLeftValueY;

    public static float controllerStickLastRightValueX;
    public static float controllerStickLastRightValueY;


    public static float stickRightX;
    public static float stickRightY;

    public static float stickRightXVel;
    public static float stickRightYVel;

    public static float controlsSlowDownTimer;

    /// <summary>
    /// The signed type lets this hold -1 as well as 1.
    /// </summary>
    public static sbyte invertY = 1;

    public static bool controllerMenuPressed = false;
	public static bool touchPadPressed = false;

    // Button Bits for the Controllers
    public const ulong BUTTON_BIT_A_PRESSED = 1;
    /// <summary>
    /// Each BUTTON_BIT constant is a distinct power of two, from 2^0 (1) up to 2^29 (536870912), so
    /// any set of them can be OR-ed into one ulong and tested with &amp;. For example, A pressed
    /// with D-pad up gives 1 | 32 = 33, and (33 &amp; BUTTON_BIT_DPAD_UP) != 0. The pressed,
    /// released and down states of one button have separate bits, so one mask can carry edge and
    /// held state together. Bits 30 to 63 are still free.
    /// </summary>
    public const ulong BUTTON_BIT_B_PRESSED = 2;
    public const ulong BUTTON_BIT_X_PRESSED = 4;
    public const ulong BUTTON_BIT_Y_PRESSED = 8;
    public const ulong BUTTON_BIT_START = 16;
    public const ulong BUTTON_BIT_DPAD_UP = 32;
    public const ulong BUTTON_BIT_DPAD_DOWN = 64;
    public const ulong BUTTON_BIT_DPAD_LEFT = 128;
    public const ulong BUTTON_BIT_DPAD_RIGHT = 256;


    public const ulong BUTTON_BIT_A_RELEASED = 512;
    public const ulong BUTTON_BIT_B_RELEASED = 1024;
    public const ulong BUTTON_BIT_X_RELEASED = 2048;
    public const ulong BUTTON_BIT_Y_RELEASED = 4096;
    public const ulong BUTTON_BIT_SHOULDER_LEFT_PRESSED = 8192;
    public const ulong BUTTON_BIT_SHOULDER_RIGHT_PRESSED = 16384;
    public const ulong BUTTON_BIT_TRIGGER_LEFT = 32768;
    public const ulong BUTTON_BIT_TRIGGER_RIGHT = 65536;
    public const ulong BUTTON_BIT_TRIGGER_LEFT_RELEASED = 131072;
    public const ulong BUTTON_BIT_TRIGGER_RIGHT_RELEASED = 262144;
    public const ulong BUTTON_BIT_TRIGGER_LEFT_PRESSED = 524288;
    public const ulong BUTTON_BIT_TRIGGER_RIGHT_PRESSED = 1048576;
    public const ulong BUTTON_BIT_LEFT_STICK_PRESSED = 2097152;
    public const ulong BUTTON_BIT_RIGHT_STICK_PRESSED = 4194304;
    public const ulong BUTTON_BIT_A_DOWN = 8388608;
    public const ulong BUTTON_BIT_B_DOWN = 16777216;
    public const ulong BUTTON_BIT_X_DOWN = 33554432;
    public const ulong BUTTON_BIT_Y_DOWN = 67108864;
    public const ulong BUTTON_BIT_TOUCHPAD = 134217728;
    public const ulong BUTTON_BIT_SHOULDER_LEFT_DOWN = 268435456;
    public const ulong BUTTON_BIT_SHOULDER_RIGHT_DOWN = 536870912;

    // DualShock 4 names for the same button bits
    public const ulong DS4_BUTTON_X_PRESS = BUTTON_BIT_A_PRESSED;
    /// <summary>
    /// These are aliases with the same values, not new bits. PRESS maps to a PRESSED bit, RELEASE
    /// to a RELEASED bit and FIRE to a DOWN bit, except that trigger FIRE uses the plain
    /// BUTTON_BIT_TRIGGER bits and stick FIRE uses the STICK_PRESSED bits. The X name uses the A
    /// bits, O the B bits, SQUARE the X bits and TRIANGLE the Y bits.
    /// </summary>
    public const ulong DS4_BUTTON_X_RELEASE = BUTTON_BIT_A_RELEASED;
    public const ulong DS4_BUTTON_X_FIRE = BUTTON_BIT_A_DOWN;
    public const ulong DS4_BUTTON_O_PRESS = BUTTON_BIT_B_PRESSED;
    public const ulong DS4_BUTTON_O_RELEASE = BUTTON_BIT_B_RELEASED;
    public const ulong DS4_BUTTON_O_FIRE = BUTTON_BIT_B_DOWN;
    public const ulong DS4_BUTTON_SQUARE_PRESS = BUTTON_BIT_X_PRESSED;
    public const ulong DS4_BUTTON_SQUARE_RELEASE = BUTTON_BIT_X_RELEASED;
    public const ulong DS4_BUTTON_SQUARE_FIRE = BUTTON_BIT_X_DOWN;
    public const ulong DS4_BUTTON_TRIANGLE_PRESS = BUTTON_BIT_Y_PRESSED;
    public const ulong DS4_BUTTON_TRIANGLE_RELEASE = BUTTON_BIT_Y_RELEASED;
    public const ulong DS4_BUTTON_TRIANGLE_FIRE = BUTTON_BIT_Y_DOWN;
    public const ulong DS4_BUTTON_DPAD_U_PRESS = BUTTON_BIT_DPAD_UP;
    public const ulong DS4_BUTTON_DPAD_D_PRESS = BUTTON_BIT_DPAD_DOWN;
    public const ulong DS4_BUTTON_DPAD_L_PRESS = BUTTON_BIT_DPAD_LEFT;
    public const ulong DS4_BUTTON_DPAD_R_PRESS = BUTTON_BIT_DPAD_RIGHT;
    public const ulong DS4_BUTTON_SHOULDER_L_PRESS = BUTTON_BIT_SHOULDER_LEFT_PRESSED;
    public const ulong DS4_BUTTON_SHOULDER_L_FIRE = BUTTON_BIT_SHOULDER_LEFT_DOWN;
    public const ulong DS4_BUTTON_TRIGGER_L_PRESS = BUTTON_BIT_TRIGGER_LEFT_PRESSED;
    public const ulong DS4_BUTTON_TRIGGER_L_RELEASE = BUTTON_BIT_TRIGGER_LEFT_RELEASED;
    public const ulong DS4_BUTTON_TRIGGER_L_FIRE = BUTTON_BIT_TRIGGER_LEFT;
    public const ulong DS4_BUTTON_STICK_L_FIRE = BUTTON_BIT_LEFT_STICK_PRESSED;
    public const ulong DS4_BUTTON_SHOULDER_R_PRESS = BUTTON_BIT_SHOULDER_RIGHT_PRESSED;
    public const ulong DS4_BUTTON_SHOULDER_R_FIRE = BUTTON_BIT_SHOULDER_RIGHT_DOWN;
    public const ulong DS4_BUTTON_TRIGGER_R_PRESS = BUTTON_BIT_TRIGGER_RIGHT_PRESSED;
    public const ulong DS4_BUTTON_TRIGGER_R_RELEASE = BUTTON_BIT_TRIGGER_RIGHT_RELEASED;
    public const ulong DS4_BUTTON_TRIGGER_R_FIRE = BUTTON_BIT_TRIGGER_RIGHT;
    public const ulong DS4_BUTTON_STICK_R_FIRE = BUTTON_BIT_RIGHT_STICK_PRESSED;
    public const ulong DS4_BUTTON_MENU = BUTTON_BIT_START;
    public const ulong DS4_BUTTON_TOUCHPAD = BUTTON_BIT_TOUCHPAD;




    /// <summary>
    /// There is one slot per controller, indexed 0 to MAX_CONTROLLERS - 1. The static initializer
    /// only creates the array; Create_GamePad_Vars fills it with GamePadState objects.
    /// </summary>
    public static GamePadState[] gamePadStates = new GamePadState[MAX_CONTROLLERS];
    public static sbyte[] stickDPadX = new sbyte[MAX_CONTROLLERS];
    public static sbyte[] stickDPadY = new sbyte[MAX_CONTROLLERS];

    public static bool[] stickUpPressed = new bool[MAX_CONTROLLERS];
    public static bool[] stickDownPressed = new bool[MAX_CONTROLLERS];
    public static bool[] stickLeftPressed = new bool[MAX_CONTROLLERS];
    public static bool[] stickRightPressed = new bool[MAX_CONTROLLERS];

    public static bool useInputSmoothing = true;
    public static bool useInputAcceleration = true;


    public static bool controllerButtonStart = false;
    public static bool controllerButtonBack = false;
    public static bool controllerButtonStartPressed = false;
    public static bool controllerButtonBackPressed = false;
    public static bool controllerButtonX = false;
    public static bool controllerButtonY = false;
    public static bool controllerButtonA = false;
    public static bool controllerButtonB = false;
    public static bool controllerButtonAPressed = false;
    public static bool controllerButtonBPressed = false;
    public static bool controllerButtonXPressed = false;
    public static bool controllerButtonYPressed = false;

    public static bool controllerButtonLeftShoulder = false;
    public static bool controllerButtonRightShoulder = false;
    public static bool controllerButtonLeftShoulderHeld = false;
    public static bool controllerButtonRightShoulderHeld = false;

    public static bool controllerTriggerRight = false;
    public static bool controllerTriggerLeft = false;
    public static bool controllerTriggerRightPressed = false;
    public static bool controllerTriggerLeftPressed = false;
    public static bool controllerStickButtonRight = false;
    public static bool controllerStickButtonLeft = false;
    public static bool controllerStickButtonRightPressed = false;
    public static bool controllerStickButtonLeftPressed = false;
    public static bool controllerDPadUp = false;
    public static bool controllerDPadDown = false;
    public static bool controllerDPadLeft = false;
    public static bool controllerDPadRight = false;

    public static bool controllerDPadUpPressed = false;
    public static bool controllerDPadDownPressed = false;
    public static bool controllerDPadLeftPressed = false;
    public static bool controllerDPadRightPressed = false;
    public static bool inputVRSelectPressed = false;
    public static bool inputVRSelectAlternatePressed = false;
    public static bool inputVRBackPressed = false;



    public static bool inputUITriggerHeld = false;
    public static bool inputUISelectHeld = false;
    public static bool inputUIBackHeld = false;



    public static bool controllerUiElementUpPressed = false;
    public static bool controllerUiElementDownPressed = false;
    public static bool controllerUiElementLeftPressed = false;
    public static bool controllerUiElementRightPressed = false;

    public static bool planeHasControl = true;
    public static float controllerStickLeftRepeatX = 0f;
    public static float controllerStickLeftRepeatY = 0f;

    public static float controllerStickRightSmoothX = 0f;
    public static float controllerStickRightSmoothY = 0f;

    public static float controllerStickRightValX = 0f;
    public static float controllerStickRightValY = 0f;
    public static float controllerTriggerRightValue = 0f;
    public static float controllerTriggerLeftValue = 0f;

    public static float controllerTriggerRightLastValue = 0f;
    public static float controllerTriggerLeftLastValue = 0f;

    
    public static float rollSensitivity = 0.75f;
    public static float yawSensitivity = 0.75f;
    public static float pitchSensitivity = 0.75f;
    public static float camDistance = 1f;
    public static float camDistanceFixed = 1f;

    public static bool dontUseBombCamera = false;

    public static bool dpadStickRepeat = false;
    /// <summary>
    /// DPadNavigation, DPadRepeat and DPadRepeatTimer are sized with the literal 4, which currently
    /// equals MAX_CONTROLLERS.
    /// </summary>
    public static bool[] DPadNavigation = new bool[4]; // state stored by player index
    public static byte[] DPadRepeat = new byte[4];
    public static float[] DPadRepeatTimer = new float[4];

    // Implementation to work with Xbox Controller Mapper
    public static ulong[] gameButtonPress = new ulong[MAX_CONTROLLERS];
    public static bool[] mouseDown = new bool[MAX_CONTROLLERS];
    public static bool[] mouseButtonLeftReleased = new bool[MAX_CONTROLLERS];
    public static bool[] mouseButtonLeftPressed = new bool[MAX_CONTROLLERS];
    public static bool[] mouseButtonLeft = new bool[MAX_CONTROLLERS];


    /// <summary>
    /// Runs before Start on this object. deltaTime is zeroed and lastTime seeded here, so the first
    /// Update measures from this moment rather than from application launch.
    /// </summary>
    private void Awake()
    {
        deltaTime = 0f;
        lastTime = Time.realtimeSinceStartup;

        if (needToCreateGamepadVars)
        {
            Create_GamePad_Vars();
        }


        // Builds numMaps (4) entries of maxRewardsPerMap (5) flags, 20 in all, each set to true.
        // The array is replaced on every Awake.
        rewards = new Reward_Items[numMaps];
        for (int i = 0; i < numMaps; i++)
        {
            rewards[i] = new Reward_Items();
            rewards[i].availableToBeFound = new bool[maxRewardsPerMap];
            // This loop is needed because a new bool[] starts all false.
            for (int j = 0; j < maxRewardsPerMap; j++)
            {
                rewards[i].availableToBeFound[j] = true;
            }
        }

        // Animator.StringToHash turns each name into the int the Animator uses. Computing it once
        // here lets later calls pass the int instead of hashing a string each time.
        weaponAnimationID_Reload = Animator.StringToHash("Reload");
        weaponAnimationID_Shoot = Animator.StringToHash("Shoot");

        // Each array has MAX_PLANES (10) entries, all false by default, so every plane starts
        // locked in both single player and multiplayer until other code sets entries.
        planeUnlocked = new bool[MAX_PLANES];
        planeUnlockedMultiplayer = new bool[MAX_PLANES];
    }


    /// <summary>
    /// Start runs after every Awake in the loaded scene and reads pelsara_RCAC.instance.maps, so
    /// that instance must exist with a maps array by then. It needs at least one map, because index
    /// 0 is written unconditionally.
    /// </summary>
    private void Start()
    {
        mapUnlocked = new bool[pelsara_RCAC.instance.maps.Length];
        // With four maps the result is [true, false, false, false], so only the first map starts
        // unlocked.
        for (int i = 1; i < mapUnlocked.Length; i++)
        {
            mapUnlocked[i] = false;
        }
        mapUnlocked[0] = true;
    }


    /// <summary>
    /// Replaces every slot with a fresh GamePadState, dropping any earlier ones and their values,
    /// then clears the guard flag. It is public and static, so other code can call it before, or
    /// without, this component's Awake.
    /// </summary>
    public static void Create_GamePad_Vars()
    {
        for (int i = 0; i < MAX_CONTROLLERS; i++)
        {
            gamePadStates[i] = new GamePadState();
        }
        needToCreateGamepadVars = false;
    }


    /// <summary>
    /// Input.GetKeyUp is true only on the frame the key is released, so one press of Y toggles
    /// anti-aliasing once and passes 4 to pelsara_Main_Game.instance.Options_Changed.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Y))
        {
            usingAntiAliasing = !usingAntiAliasing;
            pelsara_Main_Game.instance.Options_Changed(4);
        }

        // This is measured in real time: with lastTime at 10.48 and realtimeSinceStartup now at
        // 10.50, deltaTime is 0.02 whatever Time.timeScale is.
        deltaTime = Time.realtimeSinceStartup - lastTime;
        lastTime = Time.realtimeSinceStartup;

        // The timer only counts down while positive, so the flag is cleared once, on the frame the
        // timer crosses zero, and is not touched afterwards.
        if (vrGunBlockingTimer > 0f)
        {
            vrGunBlockingTimer -= Time.deltaTime;
            if (vrGunBlockingTimer <= 0f)
            {
                vrGunInGeometry = false;
            }
        }

        if (vrHeadsetBlockingTimer > 0f)
        {
            vrHeadsetBlockingTimer -= Time.deltaTime;
            if (vrHeadsetBlockingTimer <= 0f)
            {
                vrHeadsetInGeometry = false;
            }
        }
    }


    public const byte DIFFICULTY_EASY = 0;
    public const byte DIFFICULTY_NORMAL = 1;
    public const byte DIFFICULTY_HARD = 2;
    public const byte DIFFICULTY_BRUTAL = 3;

    public const byte MAX_ONLINE_PLAYERS_PER_GAME = 32;
    public const byte NUM_ONLINE_TEAMS = 2;

    public const byte NUM_LEADERBOARD_DISPLAY_SLOTS = 10;

    public const byte NUM_LEADERBOARD_ENTRIES = 50;
    public const byte LEADERBOARD_THRESHOLD_LOWER_TO_REQUEST_MORE_ENTRIES = 10;
    public const byte LEADERBOARD_THRESHOLD_UPPER_TO_REQUEST_MORE_ENTRIES = 30;
    /// <summary>
    /// This is a literal 25, half of NUM_LEADERBOARD_ENTRIES (50); it does not follow a change to
    /// that constant.
    /// </summary>
    public const byte LEADERBOARD_HALF_RECORD_COUNT = 25;
    public const byte LEADERBOARD_RECORD_OFFSET_LOW_SMALL = 10; // half the size of the leaderboard shown
    public const byte LEADERBOARD_RECORD_OFFSET_LARGE = 30;


    public const byte NUM_REMOTE_PLAYERS_IN_CHAT = 15;


    public static ushort spLevel = 0;
    public static byte spMap = 0;
    public static byte spDifficulty = DIFFICULTY_NORMAL; // default is DIFFICULTY_NORMAL. Zero is different from default
    public static byte numLives = 3;
    /// <summary>
    /// Three of the four maps have a separate counter here; the training ground has none.
    /// </summary>
    public static int itemsFoundDesert = 0;
    public static int itemsFoundIsland = 0;
    public static int itemsFoundNeighbourhood = 0;
    public static int spCash = 0;
    public static int spRank = 0;
    public static int mpRank = 0;

    public static bool playerStatus = false; // false = alive, true = dead


    public static int spScore = 0;
    public static int mpScore = 0;
    public static int levelStartingScore = 0;

    /// <summary>
    /// Each map has four star counts, one per mode, held in sixteen separate fields rather than an
    /// array indexed by MAP_ID, so a new map or mode needs new fields.
    /// </summary>
    public static int ringsStarsDesert = 0;
    public static int trialStarsDesert = 0;
    public static int bombsStarsDesert = 0;
    public static int balloonStarsDesert = 0;

    public static int ringsStarsIsland = 0;
    public static int trialStarsIsland = 0;
    public static int bombsStarsIsland = 0;
    public static int balloonStarsIsland = 0;

    public static int ringsStarsNeighbourhood = 0;
    public static int trialStarsNeighbourhood = 0;
    public static int bombsStarsNeighbourhood = 0;
    public static int balloonStarsNeighbourhood = 0;

    public static int ringsStarsTraining = 0;
    public static int trialStarsTraining = 0;
    public static int bombsStarsTraining = 0;
    public static int balloonStarsTraining = 0;

    public static bool inTrialMode = false;
    public static bool bombAudioPlayed = false;
    public static bool ringsAudioPlayed = false;
    public static bool raceAudioPlayed = false;
    public static bool balloonAudioPlayed = false;

    /// <summary>
    /// This class never allocates the array, so it stays null until other code assigns it.
    /// </summary>
    public static pelsara_Player_Score[] playerScores;

    
    // Player service stuff
    public static bool isCrouching = false;
    public static bool isRunning = false;
    public static bool inVehicle = false;
    public static byte bloodCount = 2;


    public static bool usingAntiAliasing = true;

    public static bool useThrustmaster = false;
    public static bool useController = true;
    public static bool swapTriggers = false;
    public static bool shotVibration = true;


    // game specific globals
    public static int weaponAnimationID_Reload;
    public static int weaponAnimationID_Shoot;

    /// <summary>
    /// NumStats comes last, so its value, 6, equals the number of stats before it and can size an
    /// array. New stats must go before it to keep that true.
    /// </summary>
    public enum Stats_Player
    {
        Score,
        Kills,
        Deaths,
        Shots,
        Headshots,
        Killstreaks,
        NumStats
    }
    public enum player_stat { score, kills, deaths, shots_fired }

    /// <summary>
    /// playerClassNames lists the classes in the same order as these values, so
    /// playerClassNames[CLASS_HEAVY] is "Heavy". The other four-entry arrays below also have one
    /// entry per class.
    /// </summary>
    public const byte CLASS_ASSAULT = 0;
    public const byte CLASS_MEDIC = 1;
    public const byte CLASS_HEAVY = 2;
    public const byte CLASS_ENGINEER = 3;

    public const byte WEAPON_CATEGORY_RIFLE = 0;
    public const byte WEAPON_CATEGORY_SIDEARM = 1;
    public const byte WEAPON_CATEGORY_FLAME = 2;
    public const byte WEAPON_CATEGORY_GRENADE = 3;
    public const byte WEAPON_CATEGORY_ROCKET = 4;
    public const byte WEAPON_CATEGORY_LIGHT_MG = 5;
    public const byte WEAPON_CATEGORY_HEAVY_MG = 6;
    public const byte WEAPON_CATEGORY_SHOTGUN = 7;

    public static ushort[] soldierCosts = new ushort[] { 300, 350, 400, 500 };
    
    public static string[] playerClassNames = new string[] { "Assault", "Medic", "Heavy", "Engineer" };
    public static ushort[] playerClassPoints = new ushort[] { 50, 40, 75, 50 }; 
    public static string[] playerClassPointStrings = new string[] { "+50", "+75", "+100", "+25" };

    public static float[] classWeightCapacity = new float[] { 1.25f, 1.25f, 2.5f, 1.25f };


    public static  byte[] barracksLevelToTrainClass = new byte[] { 0, 1, 2, 3 };

    public static float medicHealingBonus = 2f;


    // SP Char select vars;
    public static bool seenMPMessage = false;
    public static bool seenInfoMessage = false;



    public static byte[] ranksToUseClass = new byte[] { 0, 5, 15, 10 };

    public static byte currentPlayerCharacter = 0;
    public static byte currentPlayerClass = 0;
    public static byte currentPlayerWeaponPrimary = 0;
    public static byte currentPlayerWeaponSecondary = 0;

    public static byte currentPlayerWeaponRifle = 0;
    public static byte currentPlayerWeaponSidearm = 0;
    public static byte currentPlayerWeaponMelee = 0;
    public static byte currentPlayerWeaponGrenade = 0;


    /// <summary>
    /// Counts default to 0 and the matching arrays below to null; this class sets neither.
    /// </summary>
    public static ushort numAmmoTypes = 0;     // Number of different ammo types
    public static ushort numWeapons = 0;       // Number of different weapons

    public static ushort numBuildings = 0;     // Number of different buildings that are available
    public static ushort numAllyAI = 0;        // number of different ally AI that are available

    public static ushort[] ammoPurchased;

    public static bool[] weaponsPurchased;




    // Buildings or AllyAI:  Same kind of data
    public static byte[] buildingType;          // What the building type is
    /// <summary>
    /// buildingType, buildingHealth, buildingTeam, buildingLevel and buildingActive hold one entry
    /// per building slot, and allyAiType, allyAiHealth and allyAIPosition one per ally. None of
    /// them is allocated in this class.
    /// </summary>
    public static byte[] allyAiType;            // What the allyAi type is

    public static float[] buildingHealth;      // How much health the building has.
    public static float[] allyAiHealth;

    /// <summary>
    /// Save_Game_Data keeps these positions as three float arrays, so copying between the two
    /// splits or rebuilds each Vector3.
    /// </summary>
    public static Vector3[] allyAIPosition;       // location for AllyAi positions when player starts the level



    public static byte[] buildingTeam;          // Which team that owns this building.
    public static byte[] buildingLevel;         // Current building level -- Default is 0



    public static bool[] buildingActive;        // Current state of the building (Destroyed or Active)

    public const byte STRUCTURE_MAINBASE = 0;
    public const byte STRUCTURE_SUPPLY_DEPOT = 1;
    public const byte STRUCTURE_BARRACKS = 2;
    public const byte STRUCTURE_ARMORY = 3;
    public const byte STRUCTURE_MEDICAL_TENT = 4;
    public const byte STRUCTURE_MAIN_CPU = 5;
    public const byte STRUCTURE_PROP = 6;

    /// <summary>
    /// This is a struct: reading an array element into a local copies it, so changes to the copy do
    /// not reach the array unless written back.
    /// </summary>
    public struct Stats_Player_Record
    {
        public byte nextPlayerToReceiveStatsIndex;
        public bool needToSendStats;
        public float timeBetweenSends;
        public float lastSendTime;
    }



    /// <summary>
    /// This is also a struct, but its stats array and script fields are references. A copy
    /// therefore shares them with the original, while its bool, numeric and string fields are
    /// separate.
    /// </summary>
    public struct Network_Player
    {
        public bool active;
        public bool accountIDReceived;
        public bool isTalking;
        public bool isMuted;
        public bool finalStatsReceived;
        public bool isVRPlayer;
        public bool hasBeenReported;
        public pelsara_Data_Hardware_Platform.platformType hardwarePlatform;
        public sbyte classID;
        public sbyte characterID;    // character they are using

        
        public sbyte partyID;        // -1 means not in party
        public sbyte mapVote;        // What this player has voted for the next map

        public byte team;
        public byte squad;           // Online squad
        public byte rank;            // Player rank for rank music in MP

        
        public int networkID;        // Photon network ID.  Used to send stuff to a specific player
        public int sessionID;        // session ID the player.  Useful for endOfGame stats values

        public int hardwarePlatformIndex;


        public int[] stats;          // array of stats player has

        public float matchTime;
        public ulong accountID;      // accountID of player
        
        public string playerName;    // Player's network name;  How the player is identified on the network
        public string unfilteredName;

        public pelsara_Damage_1 mainDamageHandler;
        public pelsara_Player_Remote remotePlayerScript;
        public pelsara_MainPlayer_Player mainPlayerScript;

        public pelsara_PlayerControls mainPlayerControlScript;

    }


    public struct Network_Syncing_Info
    {
        public bool needToSendAll;
        public int itemIdToSend;

    }





    /// <summary>
    /// Values follow declaration order, as the trailing comments show, so OfflineCoOp is 10.
    /// Inserting a member changes every later value.
    /// </summary>
    public enum Online_Game_Type
    {
        TeamDeathMatch,     // 0
        FreeForAll,         // 1
        CaptureTheFlag,     // 2
        TrainingLevel,      // 3
        BattleRoyale,       // 4
        AttackAndDefend,    // 5
        Lobby,              // 6
        Defenders,          // 7
        SinglePlayer,       // 8
        CoOp,               // 9
        OfflineCoOp,
    };



    /// <summary>
    /// Values are numbered implicitly from 0 to 7, so inserting a member shifts the later ones.
    /// </summary>
    public enum Network_State
    {
        Disconnected,               // 0
        In_Networking_Lobby,        // 1
        Game_Loading,               // 2
        Game_Playing,               // 3
        Game_Results,               // 4
        Hold_For_Transition_To_New_Scene,   // 5
        Game_Aborting,              // 6
        Game_Round_Ended,            // 7

    };


    public enum Damage_Type
    {
        Bullet,
        Knife,
        Melee,
        Explosive,
        Fire,
        Gas
    };


    public enum Inventory_Item_Type
    {
        Ammo,
        Weapon
    };


    // For Rewards items for survey SP
    public const int maxRewardsPerMap = 5;
    public const int numMaps = 4;
    public const int MAP_ID_DESSERT_MAP = 0;
    public const int MAP_ID_ISLAND_MAP = 1;
    public const int MAP_ID_NEIGHBORHOOD = 2;
    public const int MAP_ID_TRAINING_GROUND = 3;

    /// <summary>
    /// This class wraps the flag array, so rewards is an array of objects. Awake allocates
    /// availableToBeFound for each one.
    /// </summary>
    public class Reward_Items
    {
        public bool[] availableToBeFound;
    }



    public static Reward_Items[] rewards;
    public const int MAX_REWARD_POINTS = 1000;
    public const int COMBAT_POINTS_PER_MEDAL = 2500;

    /// <summary>
    /// This is the length of planeUnlocked and planeUnlockedMultiplayer as Awake allocates them, so
    /// plane indices run 0 to 9.
    /// </summary>
    public const int MAX_PLANES = 10;
    public static bool[] mapUnlocked;
    public static bool[] planeUnlocked;
    public static bool[] planeUnlockedMultiplayer;


    /// <summary>
    /// Award IDs run 1 to 22 and NUM_AWARDS is 23. An array of NUM_AWARDS entries can therefore be
    /// indexed directly by any ID, with slot 0 unused by these constants.
    /// </summary>
    public const int AWARD_LANDING = 1;
    public const int AWARD_BOMBS_AWAY = 2;
    public const int AWARD_15RINGS = 3;
    public const int AWARD_LOSTANDFOUND = 4;
    public const int AWARD_POP = 5;
    public const int AWARD_SPEEDSTER = 6;
    public const int AWARD_10_RINGS = 7;
    public const int AWARD_PERFECTION = 8;
    public const int AWARD_FAST_ENOUGH = 9;
    public const int AWARD_TARGET_MASTER = 10;
    public const int AWARD_RINGMASTER = 11;
    public const int AWARD_THE_BIG_POPPER = 12;
    public const int AWARD_CLOSE_CALL = 13;
    public const int AWARD_BULLSEYE = 14;
    public const int AWARD_TREASURE_HUNTER = 15;
    public const int AWARD_HARD_TO_HIT = 16;
    public const int AWARD_BOMBARDIER = 17;
    public const int AWARD_THE_COLLECTOR = 18;
    public const int AWARD_THE_TRAVELER = 19;
    public const int AWARD_ADVANCED_LANDING = 20;
    public const int AWARD_20_RINGS = 21;
    public const int AWARD_BAG_OF_TOKENS = 22;


    public const byte NUM_AWARDS = 23;
    /// <summary>
    /// Both lie within 0 to NUM_RANKS - 1; RANK_LAST_OFFICER is that highest value, 22.
    /// </summary>
    public const int RANK_FIRST_OFFICER = 12;
    public const int RANK_LAST_OFFICER = 22;


    /// <summary>
    /// These are distinct powers of two, so they can be OR-ed into one int and tested with &amp;;
    /// for example, 1 | 4 = 5 holds the first and third.
    /// </summary>
    public const int BIT_MP_AWARD_COMBAT_ACE = 1;
    public const int BIT_MP_AWARD_WINS_IN_A_ROW = 2;
    public const int BIT_MP_AWARD_KILLED_EVERYONE_TWICE = 4;

    public const int NUM_RANKS = 23;

    public static int vrRotationStatus = 0;
    public static float vrRotationAmount = 0f;
    public static float vrCurrentRotationAmount = 0f;




    /// <summary>
    /// Each of the three constructors sets a longer prefix of position, rotation, parent, source
    /// and damage. Fields a constructor skips keep their defaults, so the three-argument form
    /// leaves source null and damage 0.
    /// </summary>
    public class bloodSpawnLocation
    {

        public float damage;
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;
        public Transform source;


        public bloodSpawnLocation(Vector3 startPosition, Quaternion startRotation, Transform parentTransform)
        {
            position = startPosition;
            rotation = startRotation;
            parent = parentTransform;
        }

        public bloodSpawnLocation(Vector3 startPosition, Quaternion startRotation, Transform parentTransform, Transform shooter)
        {
            position = startPosition;
            rotation = startRotation;
            parent = parentTransform;
            source = shooter;
        }

        public bloodSpawnLocation(Vector3 startPosition, Quaternion startRotation, Transform parentTransform, Transform shooter, float bulletDamage)
        {
            position = startPosition;
            rotation = startRotation;
            parent = parentTransform;
            source = shooter;
            damage = bulletDamage;
        }

    };







    public class pelsaraLocation
    {
        public Vector3 position;
        public Quaternion rotation;

        public pelsaraLocation(Vector3 startPosition, Quaternion startRotation)
        {
            position = startPosition;
            rotation = startRotation;
        }
    };


    /// <summary>
    /// This is a plain holder: objectID and multiplier start at 0 and damageHandler at null until
    /// set.
    /// </summary>
    public class damage_info_record
    {
        public sbyte objectID;
        public float multiplier;
        public pelsara_Damage_1 damageHandler;
        public pelsara_Damage_1.damgeColliderType colliderType;
    };

    public static byte NUM_CONTINUAL_SOUNDS = 0;

    public static byte MAX_PLAYERS = 1;

    public static byte NUM_SOUND_ITEMS = 0;

    // Start of save game variabless


    [Serializable]
    public class Save_Game_Data
    {


        /// <summary>
        /// Each count here is a separate field from the lengths of its arrays, so the two are not
        /// tied together.
        /// </summary>
        public ushort numBuildings = 0;
        public byte[] buildingType;
        public byte[] buildingTeam;
        public byte[] buildingLevel;
        public float[] buildingHealth;
        public bool[] buildingActive;



        public ushort numAllyAI = 0;
        /// <summary>
        /// Unlike the other ally arrays, this one has no static counterpart in this class.
        /// </summary>
        public bool[] allyAiSquadStatus;
        public byte[] allyAiType;
        public float[] allyAiHealth;
        public float[] allyAIPositionX;
        public float[] allyAIPositionY;
        public float[] allyAIPositionZ;






        public ushort numAmmoTypes = 0;     // Number of different ammo types
        public ushort numWeapons = 0;       // Number of different weapons

        public ushort[] ammoPurchased;

        public bool[] weaponsPurchased;



        public byte numLives = 3;
        public byte curMap = 0;

        /// <summary>
        /// This field has no initializer, so a new instance holds 0, which is DIFFICULTY_EASY, not
        /// DIFFICULTY_NORMAL.
        /// </summary>
        public byte spDifficulty;

        public ushort curLevel = 0;
        public int cash;

        public int spScore = 0;
        public int spLevelStartingScore;

    };




    /// <summary>
    /// Holds only the map, level and starting score. Its single constructor requires all three, so
    /// there is no parameterless constructor.
    /// </summary>
    [Serializable]
    public class Save_Game_Data_Header
    {
        public byte curMap;

        public ushort curLevel;

        public int spLevelStartingScore;

        public Save_Game_Data_Header(byte map, ushort level, int spStartingScore)
        {

            curMap = map;
            curLevel = level;
            spLevelStartingScore = spStartingScore;
        }

    };





    /// <summary>
    /// awardEarned is not allocated here and stays null until assigned.
    /// </summary>
    [Serializable]
    public class pelsara_Player_Score
    {
        public bool haveLeaderBoardScore;
        public long spHighScore;
        public long mpHighScore;
        public uint rank;
        public uint serialRank;
        public bool[] awardEarned;
    }






}
