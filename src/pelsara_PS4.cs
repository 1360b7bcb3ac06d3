/*
 * Keeps platform input and account helpers for up to four local controller slots in a
 * scene-persistent component reached through the static instance. At Awake it builds each slot's
 * Controller_Info with fixed-index button and axis name tables, then readers for the DS4 pad, the
 * aim pad, both combined, and the navigation pad turn Unity Input into bit flags OR-ed into the
 * shared pelsara_GlobalVariables.gameButtonPress mask and into stick values in gamePadStates. Each
 * reader keeps previous-frame dpad, trigger and menu-hold values per slot to tell press, held and
 * release apart. Update_Controller_Buttons clears a slot's one-frame flags and sticks before
 * running the DS4 reader. Slot and user lookups, a frame-spread blocked-user search, leaderboard
 * entry, session queries and entitlement lookup round it out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriVia;
using Photon.Pun;
using Random = UnityEngine.Random;
using Photon.Realtime;

public class pelsara_PS4 : MonoBehaviour
{// PS4 platform management script. Used to deliver playstation specific functions to the game.
    #region  delegates
    public delegate void dg_Sony_Network_Response();
    public dg_Sony_Network_Response cb_Plus_Check;
    public delegate void CB_Event();
    public delegate void CB_Event_User(int userID);
    /// <summary>
    /// Signature for an availability result. Check_Plus_After_Availability_Check matches it, so it
    /// can be handed to Ok_To_Use_Network_Functions_Async as the return function.
    /// </summary>
    public delegate void CB_Network_Check(bool isValid);
    public static CB_Event event_Trophie_List_Ready;
    public static CB_Event_User event_Blocked_User_Found;
    public CB_Network_Check event_CheckAvailabilityReturned;
    #endregion

    #region  Initialization & Cached Vars
    private byte[] gameInfo = new byte[] { (byte)0, (byte)1, (byte)2, (byte)3
    };

    /// <summary>
    /// Per-slot seconds, in real time, that the DS4 menu button (button index 7) has been held. The
    /// DS4 and combined readers add to it while the button is down, check it on the first frame
    /// after release to decide whether to raise MENU, and then set it back to zero.
    /// </summary>
    private float[] menuPressedDS4Timer = new float[4];
    /// <summary>
    /// Same hold timer for the aim pad's menu button. The aim and combined readers use it, so each
    /// device times its own hold.
    /// </summary>
    private float[] menuPressedAimTimer = new float[4];
    private float[] menuPressedMovePTimer = new float[4];
    private float[] menuPressedMoveSTimer = new float[4];

    /// <summary>
    /// Per-slot controller state for slots 0–3, created in Init_Controllers during Awake. The input
    /// readers index it by slot with no range check, so any slot passed to them must be 0–3.
    /// </summary>
    [System.NonSerialized]
    public Controller_Info[] ps4_controllers = new Controller_Info[4];

    [System.NonSerialized]
    public bool UGC_Allowed = true;
    [System.NonSerialized]
    public bool Chat_Allowed = true;
    int ps4HardwarePlatformIndex = -1;

    /// <summary>
    /// One entry per slot, each created in Init_Controllers with isAvailable set to true.
    /// </summary>
    Player_Cached_Information[] cachedPlayerData = new Player_Cached_Information[4];

    bool sessionRoomJoined;
    bool haveCachedPlayerData;
    byte sessionJoinState;
    pelsara_Saved_Settings savedSettingsScript;
    /// <summary>
    /// Scratch reference to the slot currently being processed, shared by the readers and
    /// Init_Controllers. Each method that uses it reassigns it first. Because Controller_Info is a
    /// class, writes through it change the entry in ps4_controllers itself.
    /// </summary>
    Controller_Info currentController;
    pelsara_GlobalVariables.GamePadState currentGamePadState;
    /// <summary>
    /// Scratch handle to one slot's gamePadStates entry. Update_Controller_Buttons and
    /// Update_DS4_Button_Presses each set it before writing stick values.
    /// </summary>
    pelsara_GlobalVariables.GamePadState gamePadState;
    pelsara_PS4_MoveController currentMovePrimary;
    pelsara_PS4_MoveController currentMoveSecondary;
    int requestID_NPCheck;
    bool matchingInitialized;
    ushort hostMemberID;
    ushort myMemberID;
    byte maxPlayersToPostPlayedWith;
    string playedWithDescription;
    #endregion

    /// <summary>
    /// Entitlements known to this component, empty at creation; Entitlement_Available searches it
    /// by name.
    /// </summary>
    List<Entitlement_Info> availableEntitlements = new List<Entitlement_Info>();

    #region  Mono
    public static bool isRunningOnPS5, isRunningOnPS4Pro;
    /// <summary>
    /// Set in Awake so other scripts can reach this component; Awake also keeps the object across
    /// scene loads.
    /// </summary>
    public static pelsara_PS4 instance;
    /// <summary>
    /// Real-time accumulator advanced by Currently_Playing_Multiplayer and zeroed in Start.
    /// </summary>
    float notifyPlusTimer;
    public static bool trophyDataReady;
    /// <summary>
    /// Move controller scripts per slot, one array for primary and one for secondary.
    /// Init_Controllers calls Reset_Controller on indices 0–3 of both during Awake, so each array
    /// needs four assigned entries before the component wakes.
    /// </summary>
    public pelsara_PS4_MoveController[] moveControllersPrimary;
    public pelsara_PS4_MoveController[] moveControllersSecondary;
    [System.NonSerialized]
    public bool plusCheck;
    [System.NonSerialized]
    public bool waitingOnPlusResults;
    [System.NonSerialized]
    public bool combineMoveButtonPresses;
    [System.NonSerialized]
    public byte leaderBoardPlayerIndex;
    [System.NonSerialized]
    public uint currentLeaderboardID;

    /// <summary>
    /// Sets the shared instance and builds every slot's controller tables before Start, so Start
    /// can read the type flags. DontDestroyOnLoad keeps this object and its per-slot state when
    /// scenes change.
    /// </summary>
    void Awake()
    {
        instance = this;
        Init_Controllers();
        leaderBoardPlayerIndex = 4;
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// Loads saved user settings for each slot that has any controller type flagged. If the
    /// settings script exists now, the load happens here; otherwise a coroutine waits for it.
    /// Because Init_Controllers marks every slot as a DS4 pad, all four slots load.
    /// </summary>
    void Start()
    {
        notifyPlusTimer = 0;
        if (pelsara_Manager_Hardware_Platforms.instance == null) { StartCoroutine(Wait_For_Hardware_Manager()); }

        if (pelsara_Saved_Settings.instance != null)
        {
            savedSettingsScript = pelsara_Saved_Settings.instance;

            for (int i = 0; i < 4; i++)
            {
                currentController = ps4_controllers[i];
                if (currentController.isDS4 || currentController.isAim || currentController.isMoveP || currentController.isMoveS || currentController.isNavigationController) { savedSettingsScript.Load_User_Settings((sbyte)i); }
            }
        }
        else { StartCoroutine(Wait_For_Saved_Settings_Script()); }
    }
    void Update()
    {
        Update_Controller();
    }
    IEnumerator Wait_For_Hardware_Manager()
    {
        while (pelsara_Manager_Hardware_Platforms.instance == null) { yield return pelsara_Main_Game.waitForQuarterSecond; }
    }
    /// <summary>
    /// Polls every quarter second, using the shared wait object from pelsara_Main_Game, until the
    /// saved settings script exists. It then caches that script and runs the same per-slot load as
    /// Start.
    /// </summary>
    IEnumerator Wait_For_Saved_Settings_Script()
    {
        while (pelsara_Saved_Settings.instance == null) { yield return pelsara_Main_Game.waitForQuarterSecond; }
        savedSettingsScript = pelsara_Saved_Settings.instance;

        for (int i = 0; i < 4; i++)
        {
            currentController = ps4_controllers[i];
            if (currentController.isDS4 || currentController.isAim || currentController.isMoveP || currentController.isMoveS || currentController.isNavigationController) { savedSettingsScript.Load_User_Settings((sbyte)i); }
        }
    }
    IEnumerator Wait_For_Events_Manager()
    {
        while (pelsara_Manager_Events.instance == null) { yield return pelsara_Main_Game.waitForQuarterSecond; }
        if (pelsara_Manager_Events.instance.event_DLC_Update != null) { pelsara_Manager_Events.instance.event_DLC_Update.Trigger(); }
    }

    #endregion
    #region Platform Management
    public bool Is_Signed_In_To_PSN(sbyte playerIndex) { return true; }
    #endregion
    #region  PlayStation Plus
    /// <summary>
    /// Advances notifyPlusTimer by the real-time frame delta. The condition parses as timer below
    /// zero, or timer above one second while a controlling player is set, because &amp;&amp; binds
    /// tighter than ||. With a controlling player, 0.98 + 0.05 = 1.03 resets to 0.
    /// </summary>
    public void Currently_Playing_Multiplayer()
    {
        notifyPlusTimer += pelsara_Main_Game.deltaTimeRealTime;
        if (notifyPlusTimer < 0 || (notifyPlusTimer > 1) && (int)pelsara_GlobalVariables.controllingPlayerIndex > -1) { notifyPlusTimer = 0; }
    }
    /// <summary>
    /// Marks the online check as finished and passed. plusCheck and waitingOnPlusResults change
    /// together, so readers never see it both pending and passed.
    /// </summary>
    public void Ok_To_Play_Online()
    {
        waitingOnPlusResults = false;
        plusCheck = true;
    }

    /// <summary>
    /// Availability callback. A false result ends the wait and records the check as failed. A true
    /// result returns without touching either flag.
    /// </summary>
    public void Check_Plus_After_Availability_Check(bool isValid)
    {
        if (!isValid)
        {
            waitingOnPlusResults = false;
            plusCheck = false;
            return;
        }
    }

    /// <summary>
    /// Starts the availability check only when Is_Signed_In_To_PSN passes for the controlling
    /// player. When it does not pass, returnFunc is never called.
    /// </summary>
    public void Ok_To_Use_Network_Functions_Async(CB_Network_Check returnFunc)
    {
        if (Is_Signed_In_To_PSN(pelsara_GlobalVariables.controllingPlayerIndex)) { CheckAvailablityAsync(returnFunc); }
    }

    public void CheckAvailablityAsync(CB_Network_Check returnFunc)
    {
    }

    public void Show_Join_Plus_Message()
    {
    }

    public void GetParentalControlInfo()
    {
    }

    #endregion
    #region  Online Interrupts
    public void On_Disconnected_From_MP()
    {
    }
    #endregion
    #region  Trophies
    public void Set_Award(sbyte playerIndex, ushort awardID)
    {
    }
    #endregion

    ///////////////////////
    // Cache Console Data
    ///////////////////////
    #region  Cache Console Data
    void Init_Controllers()
    {
        // Rebuilds all four slots: clears pad state and menu timers, resets the move controllers,
        // creates a fresh Controller_Info with its input name tables, and flags each slot as a DS4
        // pad. controller2Index numbers the DS4 axis names and controller4Index numbers the aim
        // names; both go up by one per slot.
        int controller2Index = 1, controller4Index = 13;

        // The loop below indexes gamePadStates[i], so the global gamepad arrays are created first
        // whenever this flag says they are still missing.
        if (pelsara_GlobalVariables.needToCreateGamepadVars)
        {
            pelsara_GlobalVariables.Create_GamePad_Vars();
        }

        for (byte i = 0; i < 4; i++)
        {
            // cache information
            cachedPlayerData[i] = new Player_Cached_Information();
            cachedPlayerData[i].isAvailable = true;

            // Each slot's pad state starts with no name, no pending rumble change, and user and
            // last-player IDs of -1. Get_UserID returns that -1 until a user is set, and the
            // rumble arrays are allocated with two entries.
            currentGamePadState = pelsara_GlobalVariables.gamePadStates[i];
            currentGamePadState.controllerName = "";
            currentGamePadState.rumbleStateChanged = false;
            currentGamePadState.userID = -1;
            currentGamePadState.lastPlayerID = -1;
            currentGamePadState.rumbleTimer = new float[2];
            currentGamePadState.rumbleValues = new float[2];

            menuPressedDS4Timer[i] = 0;
            menuPressedAimTimer[i] = 0;
            menuPressedMovePTimer[i] = 0;
            menuPressedMoveSTimer[i] = 0;

            // Needs both move controller arrays to hold an assigned entry at index i. A missing
            // entry throws here, during Awake.
            moveControllersPrimary[i].Reset_Controller();
            moveControllersSecondary[i].Reset_Controller();

            // A new Controller_Info replaces any earlier one. Every bool not set below starts
            // false and every float starts at zero, including the previous-frame dpad and trigger
            // values the readers compare against.
            ps4_controllers[i] = new Controller_Info();

            currentController = ps4_controllers[i];
            currentController.trophyPackRegistered = false;
            currentController.isSignedIn = false;
            currentController.isLoggedIn = false;
            currentController.isInRoom = false;
            currentController.hasChatRestrictions = true;
            currentController.needToRefreshUserDetails = true;

            currentController.accountID = 0;
            currentController.controllerTouchData.lastNumTouches = 0;
            currentController.controllerTouchData.lastTouch0ID = -1;
            currentController.controllerTouchData.lastTouch1ID = -1;
            currentController.controllerTouchData.moved0X = 0;
            currentController.controllerTouchData.moved0Y = 0;
            currentController.controllerTouchData.moved1X = 0;
            currentController.controllerTouchData.moved1Y = 0;
            currentController.lastDpadLeftOrRight = 0;
            currentController.lastDpadUpOrDown = 0;

            // Ten entries each, read at fixed indices. Buttons: 0 X, 1 O, 2 Square, 3 Triangle, 4
            // left shoulder, 5 right shoulder, 6 touchpad, 7 menu, 8 left stick, 9 right stick.
            // Axes: 0 and 1 left stick, 3 and 4 right stick, 5 and 6 dpad horizontal and vertical,
            // 8 and 9 left and right trigger.
            currentController.controllerDs4ButtonEnums = new KeyCode[10];
            currentController.controllerAimButtonEnums = new string[10];
            currentController.controllerDs4StickAxisNames = new string[10];
            currentController.controllerAimStickAxisNames = new string[10];

            // Empty list, so Search_Blocked_User_List finds no match and ends without calling back
            // until the list is filled.
            currentController.blockedUsers = new string[0];

            // DS4 buttons are Unity KeyCodes, which come in a fixed range per joystick number, so
            // each slot needs its own case. The aim buttons and all axes are name strings and are
            // built from the counters instead.
            switch (i)
            {
                case 0:
                    currentController.controllerDs4ButtonEnums[0] = KeyCode.Joystick1Button0;
                    currentController.controllerDs4ButtonEnums[1] = KeyCode.Joystick1Button1;
                    currentController.controllerDs4ButtonEnums[2] = KeyCode.Joystick1Button2;
                    currentController.controllerDs4ButtonEnums[3] = KeyCode.Joystick1Button3;
                    currentController.controllerDs4ButtonEnums[4] = KeyCode.Joystick1Button4;
                    currentController.controllerDs4ButtonEnums[5] = KeyCode.Joystick1Button5;
                    currentController.controllerDs4ButtonEnums[6] = KeyCode.Joystick1Button6;
                    currentController.controllerDs4ButtonEnums[7] = KeyCode.Joystick1Button7;
                    currentController.controllerDs4ButtonEnums[8] = KeyCode.Joystick1Button8;
                    currentController.controllerDs4ButtonEnums[9] = KeyCode.Joystick1Button9;
                    break;
                case 1:
                    currentController.controllerDs4ButtonEnums[0] = KeyCode.Joystick2Button0;
                    currentController.controllerDs4ButtonEnums[1] = KeyCode.Joystick2Button1;
                    currentController.controllerDs4ButtonEnums[2] = KeyCode.Joystick2Button2;
                    currentController.controllerDs4ButtonEnums[3] = KeyCode.Joystick2Button3;
                    currentController.controllerDs4ButtonEnums[4] = KeyCode.Joystick2Button4;
                    currentController.controllerDs4ButtonEnums[5] = KeyCode.Joystick2Button5;
                    currentController.controllerDs4ButtonEnums[6] = KeyCode.Joystick2Button6;
                    currentController.controllerDs4ButtonEnums[7] = KeyCode.Joystick2Button7;
                    currentController.controllerDs4ButtonEnums[8] = KeyCode.Joystick2Button8;
                    currentController.controllerDs4ButtonEnums[9] = KeyCode.Joystick2Button9;
                    break;
                case 2:
                    currentController.controllerDs4ButtonEnums[0] = KeyCode.Joystick3Button0;
                    currentController.controllerDs4ButtonEnums[1] = KeyCode.Joystick3Button1;
                    currentController.controllerDs4ButtonEnums[2] = KeyCode.Joystick3Button2;
                    currentController.controllerDs4ButtonEnums[3] = KeyCode.Joystick3Button3;
                    currentController.controllerDs4ButtonEnums[4] = KeyCode.Joystick3Button4;
                    currentController.controllerDs4ButtonEnums[5] = KeyCode.Joystick3Button5;
                    currentController.controllerDs4ButtonEnums[6] = KeyCode.Joystick3Button6;
                    currentController.controllerDs4ButtonEnums[7] = KeyCode.Joystick3Button7;
                    currentController.controllerDs4ButtonEnums[8] = KeyCode.Joystick3Button8;
                    currentController.controllerDs4ButtonEnums[9] = KeyCode.Joystick3Button9;
                    break;
                case 3:
                    currentController.controllerDs4ButtonEnums[0] = KeyCode.Joystick4Button0;
                    currentController.controllerDs4ButtonEnums[1] = KeyCode.Joystick4Button1;
                    currentController.controllerDs4ButtonEnums[2] = KeyCode.Joystick4Button2;
                    currentController.controllerDs4ButtonEnums[3] = KeyCode.Joystick4Button3;
                    currentController.controllerDs4ButtonEnums[4] = KeyCode.Joystick4Button4;
                    currentController.controllerDs4ButtonEnums[5] = KeyCode.Joystick4Button5;
                    currentController.controllerDs4ButtonEnums[6] = KeyCode.Joystick4Button6;
                    currentController.controllerDs4ButtonEnums[7] = KeyCode.Joystick4Button7;
                    currentController.controllerDs4ButtonEnums[8] = KeyCode.Joystick4Button8;
                    currentController.controllerDs4ButtonEnums[9] = KeyCode.Joystick4Button9;
                    break;
            }

            // Aim pad button names use controller4Index. For example, slot 0 gets "joystick 13
            // button 0" through "joystick 13 button 9", and slot 3 gets joystick 16.
            currentController.controllerAimButtonEnums[0] = "joystick " + controller4Index + " button 0";
            currentController.controllerAimButtonEnums[1] = "joystick " + controller4Index + " button 1";
            currentController.controllerAimButtonEnums[2] = "joystick " + controller4Index + " button 2";
            currentController.controllerAimButtonEnums[3] = "joystick " + controller4Index + " button 3";
            currentController.controllerAimButtonEnums[4] = "joystick " + controller4Index + " button 4";
            currentController.controllerAimButtonEnums[5] = "joystick " + controller4Index + " button 5";
            currentController.controllerAimButtonEnums[6] = "joystick " + controller4Index + " button 6";
            currentController.controllerAimButtonEnums[7] = "joystick " + controller4Index + " button 7";
            currentController.controllerAimButtonEnums[8] = "joystick " + controller4Index + " button 8";
            currentController.controllerAimButtonEnums[9] = "joystick " + controller4Index + " button 9";

            // DS4 axis names use controller2Index, so slot 0 reads "joystick 1 analog 5" for its
            // horizontal dpad and slot 3 reads joystick 4.
            currentController.controllerDs4StickAxisNames[0] = "joystick " + controller2Index + " analog 0";
            currentController.controllerDs4StickAxisNames[1] = "joystick " + controller2Index + " analog 1";
            currentController.controllerDs4StickAxisNames[2] = "joystick " + controller2Index + " analog 2";
            currentController.controllerDs4StickAxisNames[3] = "joystick " + controller2Index + " analog 3";
            currentController.controllerDs4StickAxisNames[4] = "joystick " + controller2Index + " analog 4";
            currentController.controllerDs4StickAxisNames[5] = "joystick " + controller2Index + " analog 5";
            currentController.controllerDs4StickAxisNames[6] = "joystick " + controller2Index + " analog 6";
            currentController.controllerDs4StickAxisNames[7] = "joystick " + controller2Index + " analog 7";
            currentController.controllerDs4StickAxisNames[8] = "joystick " + controller2Index + " analog 8";
            currentController.controllerDs4StickAxisNames[9] = "joystick " + controller2Index + " analog 9";

            // Aim axes share controller4Index with the aim buttons, so a slot's aim buttons and
            // aim axes name the same joystick.
            currentController.controllerAimStickAxisNames[0] = "joystick " + controller4Index + " analog 0";
            currentController.controllerAimStickAxisNames[1] = "joystick " + controller4Index + " analog 1";
            currentController.controllerAimStickAxisNames[2] = "joystick " + controller4Index + " analog 2";
            currentController.controllerAimStickAxisNames[3] = "joystick " + controller4Index + " analog 3";
            currentController.controllerAimStickAxisNames[4] = "joystick " + controller4Index + " analog 4";
            currentController.controllerAimStickAxisNames[5] = "joystick " + controller4Index + " analog 5";
            currentController.controllerAimStickAxisNames[6] = "joystick " + controller4Index + " analog 6";
            currentController.controllerAimStickAxisNames[7] = "joystick " + controller4Index + " analog 7";
            currentController.controllerAimStickAxisNames[8] = "joystick " + controller4Index + " analog 8";
            currentController.controllerAimStickAxisNames[9] = "joystick " + controller4Index + " analog 9";

            // Every slot starts as a DS4 pad with no other type flag set. Start uses these flags
            // to choose which slots load saved settings.
            ps4_controllers[i].isDS4 = true;
            ps4_controllers[i].isAim = false;
            ps4_controllers[i].isMoveP = false;
            ps4_controllers[i].isMoveS = false;
            ps4_controllers[i].isNavigationController = false;

            // Both counters advance after the slot is filled, so the next slot names the next
            // joystick.
            controller2Index++;
            controller4Index++;
        }
    }
    void Update_Controller()
    {
    }

    public void Update_Move_Controllers()
    {
    }

    public void Update_Move_Button_Presses(byte x)
    {
    }

    /// <summary>
    /// Clears the slot's one-frame press flags, trigger-active flags and stick values, then reads
    /// the DS4 pad for it. The clear has to come first: the readers only ever set these flags to
    /// true, so without it a press would seem to last forever.
    /// </summary>
    public void Update_Controller_Buttons(byte x)
    {
        currentController = ps4_controllers[x];

        currentController.ds4_O_Pressed = false;
        currentController.ds4_Square_Pressed = false;
        currentController.ds4_Triangle_Pressed = false;
        currentController.ds4_X_Pressed = false;

        currentController.DS4TriggerLeft = false;
        currentController.DS4TriggerRight = false;

        currentController.nav_X_Pressed = false;
        currentController.nav_O_Pressed = false;
        currentController.nav_Stick_Pressed = false;
        currentController.nav_Shoulder_Pressed = false;
        currentController.nav_Trigger_Press = false;

        gamePadState = pelsara_GlobalVariables.gamePadStates[x];

        gamePadState.ThumbSticksLeftX = 0;
        gamePadState.ThumbSticksLeftY = 0;
        gamePadState.ThumbSticksRightX = 0;
        gamePadState.ThumbSticksRightY = 0;
        Update_DS4_Button_Presses(x, 1);
    }
    /// <summary>
    /// Turns one slot's DS4 pad into the shared mask. It starts from the slot's current
    /// gameButtonPress value and ORs in press, release or held (FIRE) bits for each button. It
    /// derives dpad presses from axis changes, applies the menu hold timer, trigger thresholds and
    /// stick values, and writes the mask back once at the end.
    /// </summary>
    void Update_DS4_Button_Presses(byte slot, byte controllerOffset)
    {
        float axis1 = 0;
        float axis2 = 0.0f;
        float triggerL = 0;
        float triggerR = 0;

        currentController = ps4_controllers[slot];

        // Bits already in the slot's mask are kept. This method only adds bits and never clears
        // any.
        ulong pressedButtons = pelsara_GlobalVariables.gameButtonPress[slot];

        // Each face button reports one state per frame, checked in the order down, up, held. A
        // frame where GetKeyDown is true therefore sets PRESS but not FIRE. The one-frame
        // ds4_*_Pressed flag is set only on the down frame.
        if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[0]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_PRESS;
            currentController.ds4_X_Pressed = true;
        }
        else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[0]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_RELEASE;
        }
        else if (Input.GetKey(currentController.controllerDs4ButtonEnums[0]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_FIRE;
        }

        // O follows the same down, up, held order as X.
        if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[1]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_PRESS;        // down
            currentController.ds4_O_Pressed = true;
        }
        else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[1]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_RELEASE;
        }
        else if (Input.GetKey(currentController.controllerDs4ButtonEnums[1]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_FIRE;
        }

        if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[2]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_PRESS;
            currentController.ds4_Square_Pressed = true;
        }
        else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[2]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_RELEASE;
        }
        else if (Input.GetKey(currentController.controllerDs4ButtonEnums[2]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_FIRE;
        }


        if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[3]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_PRESS;
            currentController.ds4_Triangle_Pressed = true;
        }
        else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[3]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_RELEASE;
        }
        else if (Input.GetKey(currentController.controllerDs4ButtonEnums[3]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_FIRE;
        }

        // Touchpad has only a held bit, set on every frame the button is down.
        if (Input.GetKey(currentController.controllerDs4ButtonEnums[6]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TOUCHPAD;
        }

        // The dpad arrives as an axis, so a press is inferred when the value is non-zero and
        // differs from last frame's. The values 0, 1, 1 give one right press. Any change of value
        // on the same side, such as 0.5 then 1, counts again. Each inferred press also sets this
        // slot's DPadNavigation entry.
        axis1 = Input.GetAxis(currentController.controllerDs4StickAxisNames[5]);

        if (axis1 > 0 && currentController.lastDpadLeftOrRight != axis1)
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_R_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
        else if (axis1 < 0 && currentController.lastDpadLeftOrRight != axis1)
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_L_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

        // Stored every frame, including zero, so letting go and pressing again produces a fresh
        // press.
        currentController.lastDpadLeftOrRight = axis1;


        axis2 = Input.GetAxis(currentController.controllerDs4StickAxisNames[6]);

        if (axis2 > 0 && currentController.lastDpadUpOrDown != axis2)
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_U_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
        else if (axis2 < 0 && currentController.lastDpadUpOrDown != axis2)
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_D_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

        currentController.lastDpadUpOrDown = axis2;

        // Shoulders report PRESS on the down frame and FIRE while held, with no release bit.
        if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[4]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_L_PRESS; }
        else if (Input.GetKey(currentController.controllerDs4ButtonEnums[4]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_L_FIRE; }

        // Right shoulder follows the same press and held rules as the left.
        if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[5]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_R_PRESS; }
        else if (Input.GetKey(currentController.controllerDs4ButtonEnums[5]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_R_FIRE; }

        // The menu flag is raised on release, not on press. Hold time builds up in real seconds
        // while the button is down, and the first frame after release decides.
        if (Input.GetKey(currentController.controllerDs4ButtonEnums[7]))
        {
            menuPressedDS4Timer[slot] += pelsara_Main_Game.deltaTimeRealTime;
        }
        else
        {
            // Outside VR any hold length raises MENU. In VR only a hold under half a second does:
            // 0.3 s raises it and 0.8 s does not. The timer resets either way, so the next release
            // starts from zero.
            if (menuPressedDS4Timer[slot] > 0)
            {
                // VR MOD need to only go back to the main game menu when back button is 
                // pressed, as the health monitor uses the menu button to pull up interaction point
				// for health
                if ((!pelsara_Variables.vrMode) || (menuPressedDS4Timer[slot] < 0.5f))
                {
                    pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_MENU;
                }
                menuPressedDS4Timer[slot] = 0;
            }
        }

        // swapSticks exchanges which physical stick button raises the left and the right stick
        // bit. The stick axes further down follow the same swap.
        if (!pelsara_GlobalVariables.swapSticks)
        {
            if (Input.GetKey(currentController.controllerDs4ButtonEnums[8]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_L_FIRE; }
            if (Input.GetKey(currentController.controllerDs4ButtonEnums[9]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_R_FIRE; }
        }
        else
        {
            if (Input.GetKey(currentController.controllerDs4ButtonEnums[9]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_L_FIRE; }
            if (Input.GetKey(currentController.controllerDs4ButtonEnums[8]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_R_FIRE; }
        }

        // swapTriggers exchanges which axis feeds triggerL and triggerR before any threshold is
        // applied.
        if (!pelsara_GlobalVariables.swapTriggers)
        {
            triggerL = Input.GetAxis(currentController.controllerDs4StickAxisNames[8]);
            triggerR = Input.GetAxis(currentController.controllerDs4StickAxisNames[9]);
        }
        else
        {
            triggerR = Input.GetAxis(currentController.controllerDs4StickAxisNames[8]);
            triggerL = Input.GetAxis(currentController.controllerDs4StickAxisNames[9]);
        }

        // Triggers use two thresholds. Above 0.1 sets FIRE and DS4TriggerLeft on every frame.
        // PRESS is raised only on the frame the value first passes 0.75, and RELEASE only when it
        // drops to 0.1 or below right after a frame above 0.75. The values 0.5, 0.8, 0.8, 0.05
        // give FIRE, PRESS+FIRE, FIRE, RELEASE. The values 0.8, 0.5, 0.05 give no RELEASE, because
        // 0.5 already cleared the stored state.
        if (triggerL > 0.1f)
        {
            if (triggerL > 0.75 && !currentController.lastDS4TriggerLeftPressed) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_PRESS; }
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_FIRE;
            currentController.DS4TriggerLeft = true;
        }
        else if (currentController.lastDS4TriggerLeftPressed)
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_RELEASE;
        }
        // Records the 0.75 state, not the 0.1 state, so PRESS and RELEASE pair around the upper
        // threshold.
        currentController.lastDS4TriggerLeftPressed = triggerL > 0.75;

        // Right trigger follows the same two-threshold rules as the left.
        if (triggerR > 0.1f)
        {
            if (triggerR > 0.75 && !currentController.lastDS4TriggerRightPressed) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_R_PRESS; }
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_R_FIRE;
            currentController.DS4TriggerRight = true;
        }
        else if (currentController.lastDS4TriggerRightPressed)
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_R_RELEASE;
        }
        currentController.lastDS4TriggerRightPressed = triggerR > 0.75;

        gamePadState = pelsara_GlobalVariables.gamePadStates[slot];

        // Y values are the negated raw Input axis. With swapSticks, the DS4's left stick axes feed
        // the right stick values and the right stick axes feed the left.
        if (!pelsara_GlobalVariables.swapSticks)
        {
            gamePadState.ThumbSticksLeftX = Input.GetAxis(currentController.controllerDs4StickAxisNames[0]);
            gamePadState.ThumbSticksLeftY = -Input.GetAxis(currentController.controllerDs4StickAxisNames[1]);
            gamePadState.ThumbSticksRightX = Input.GetAxis(currentController.controllerDs4StickAxisNames[3]);
            gamePadState.ThumbSticksRightY = -Input.GetAxis(currentController.controllerDs4StickAxisNames[4]);
        }
        else
        {
            gamePadState.ThumbSticksRightX = Input.GetAxis(currentController.controllerDs4StickAxisNames[0]);
            gamePadState.ThumbSticksRightY = -Input.GetAxis(currentController.controllerDs4StickAxisNames[1]);
            gamePadState.ThumbSticksLeftX = Input.GetAxis(currentController.controllerDs4StickAxisNames[3]);
            gamePadState.ThumbSticksLeftY = -Input.GetAxis(currentController.controllerDs4StickAxisNames[4]);
        }

        // Single write-back of every bit gathered in this call.
        pelsara_GlobalVariables.gameButtonPress[slot] = pressedButtons;
    }

    /// <summary>
    /// Reads one slot's aim pad like the DS4 reader, but through the string button names and aim
    /// axes. There are two differences. swapDpadForButtons can exchange the face buttons and the
    /// dpad. The left trigger uses 0.1 both for its PRESS and for its stored state.
    /// </summary>
    void Update_Aim_Button_Presses(byte slot)
    {
        currentController = ps4_controllers[slot];

        ulong pressedButtons = pelsara_GlobalVariables.gameButtonPress[slot];
        float axis1, axis2, triggerL, triggerR;

        // Normal layout: face buttons and dpad follow the same rules as the DS4 reader.
        if (!pelsara_GlobalVariables.swapDpadForButtons)
        {
            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[0]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_PRESS;
                currentController.ds4_X_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerAimButtonEnums[0]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerAimButtonEnums[0]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_FIRE;
            }

            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[1]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_PRESS;
                currentController.ds4_O_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerAimButtonEnums[1]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerAimButtonEnums[1]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_FIRE;
            }

            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[2]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_PRESS;
                currentController.ds4_Square_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerAimButtonEnums[2]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerAimButtonEnums[2]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_FIRE;
            }


            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[3]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_PRESS;
                currentController.ds4_Triangle_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerAimButtonEnums[3]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerAimButtonEnums[3]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_FIRE;
            }

            axis1 = Input.GetAxis(currentController.controllerAimStickAxisNames[5]);

            if (axis1 > 0 && currentController.lastDpadLeftOrRight != axis1)
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_R_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
            else if (axis1 < 0 && currentController.lastDpadLeftOrRight != axis1)
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_L_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            currentController.lastDpadLeftOrRight = axis1;


            axis2 = Input.GetAxis(currentController.controllerAimStickAxisNames[6]);

            if (axis2 > 0 && currentController.lastDpadUpOrDown != axis2)
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_U_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
            else if (axis2 < 0 && currentController.lastDpadUpOrDown != axis2)
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_D_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            currentController.lastDpadUpOrDown = axis2;
        }
        else
        {

            // Swapped layout: face buttons act as a dpad and raise only press bits, on the down
            // frame: button 0 down, 1 right, 2 left, 3 up.
            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[0]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_D_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[1]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_R_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[2]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_L_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[3]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_U_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            // The horizontal dpad axis drives O when positive and Square when negative, with
            // press, held and release taken from the sign of this and last frame's value. The
            // values 0, 1, 1, 0 give O PRESS, O FIRE, then O RELEASE.
            axis1 = Input.GetAxis(currentController.controllerAimStickAxisNames[5]);
            if (axis1 > 0 && currentController.lastDpadLeftOrRight != axis1) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_PRESS; currentController.ds4_O_Pressed = true; }
            else if (axis1 > 0 && currentController.lastDpadLeftOrRight > 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_FIRE; }
            else if (axis1 <= 0 && currentController.lastDpadLeftOrRight > 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_RELEASE; }
            if (axis1 < 0 && currentController.lastDpadLeftOrRight != axis1) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_PRESS; currentController.ds4_Square_Pressed = true; }
            else if (axis1 < 0 && currentController.lastDpadLeftOrRight < 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_FIRE; }
            else if (axis1 >= 0 && currentController.lastDpadLeftOrRight < 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_RELEASE; }

            // Stored only after both the O and Square checks, since both compare against the
            // previous value.
            currentController.lastDpadLeftOrRight = axis1;

            // The vertical axis drives Triangle when positive and X when negative, by the same
            // rules as the horizontal axis.
            axis2 = Input.GetAxis(currentController.controllerAimStickAxisNames[6]);
            if (axis2 > 0 && currentController.lastDpadUpOrDown != axis2) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_PRESS; currentController.ds4_Triangle_Pressed = true; }
            else if (axis2 > 0 && currentController.lastDpadUpOrDown > 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_FIRE; }
            else if (axis2 <= 0 && currentController.lastDpadUpOrDown > 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_RELEASE; }
            if (axis2 < 0 && currentController.lastDpadUpOrDown != axis2) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_PRESS; currentController.ds4_X_Pressed = true; }
            else if (axis2 < 0 && currentController.lastDpadUpOrDown < 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_FIRE; }
            else if (axis2 >= 0 && currentController.lastDpadUpOrDown < 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_RELEASE; }

            currentController.lastDpadUpOrDown = axis2;
        }
        if (Input.GetKey(currentController.controllerAimButtonEnums[6]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TOUCHPAD; }

        if (Input.GetKeyDown(currentController.controllerAimButtonEnums[4]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_L_PRESS; }
        else if (Input.GetKey(currentController.controllerAimButtonEnums[4]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_L_FIRE; }

        if (Input.GetKeyDown(currentController.controllerAimButtonEnums[5]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_R_PRESS; }
        else if (Input.GetKey(currentController.controllerAimButtonEnums[5]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_R_FIRE; }

        // Menu hold and release follow the DS4 reader but use the aim pad's own timer.
        if (Input.GetKey(currentController.controllerAimButtonEnums[7]))
        {
            menuPressedAimTimer[slot] += pelsara_Main_Game.deltaTimeRealTime;
        }
        else
        {
            if (menuPressedAimTimer[slot] > 0)
            {
                // VR MOD need to only go back to the main game menu when back button is 
                // pressed, as the health monitor uses the menu button to pull up interaction point
				// for health
                if ((!pelsara_Variables.vrMode) || (menuPressedAimTimer[slot] < 0.5f))
                {
                    pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_MENU;
                }
                menuPressedAimTimer[slot] = 0;
            }
        }

        if (!pelsara_GlobalVariables.swapSticks)
        {
            if (Input.GetKey(currentController.controllerAimButtonEnums[8]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_L_FIRE; }
            if (Input.GetKey(currentController.controllerAimButtonEnums[9]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_R_FIRE; }
        }
        else
        {
            if (Input.GetKey(currentController.controllerAimButtonEnums[9]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_L_FIRE; }
            if (Input.GetKey(currentController.controllerAimButtonEnums[8]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_R_FIRE; }
        }

        if (!pelsara_GlobalVariables.swapTriggers)
        {
            triggerL = Input.GetAxis(currentController.controllerAimStickAxisNames[8]);
            triggerR = Input.GetAxis(currentController.controllerAimStickAxisNames[9]);
        }
        else
        {
            triggerR = Input.GetAxis(currentController.controllerAimStickAxisNames[8]);
            triggerL = Input.GetAxis(currentController.controllerAimStickAxisNames[9]);
        }

        // Unlike the right trigger, the left raises PRESS on the first frame past 0.1 and stores
        // the 0.1 state. The values 0, 0.2, 0.2, 0 give PRESS+FIRE, FIRE, RELEASE.
        if (triggerL > 0.1f)
        {
            if (!currentController.lastDS4TriggerLeftPressed) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_PRESS; }
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_FIRE;
            currentController.DS4TriggerLeft = true;
        }
        else if (currentController.lastDS4TriggerLeftPressed) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_RELEASE; }
        currentController.lastDS4TriggerLeftPressed = triggerL > 0.1f;

        // Right trigger keeps the DS4 rules: PRESS on first passing 0.75, RELEASE only after a
        // frame above 0.75.
        if (triggerR > 0.1f)
        {
            if (triggerR > 0.75 && !currentController.lastDS4TriggerRightPressed) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_R_PRESS; }
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_R_FIRE;
            currentController.DS4TriggerRight = true;
        }
        else if (currentController.lastDS4TriggerRightPressed)
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_R_RELEASE;
        }
        currentController.lastDS4TriggerRightPressed = triggerR > 0.75;

        // Stick values are written straight into gamePadStates[slot], replacing whatever the slot
        // held this frame, with the same Y negation and swap as the DS4 reader.
        if (!pelsara_GlobalVariables.swapSticks)
        {
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftX = Input.GetAxis(currentController.controllerAimStickAxisNames[0]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftY = -Input.GetAxis(currentController.controllerAimStickAxisNames[1]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksRightX = Input.GetAxis(currentController.controllerAimStickAxisNames[3]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksRightY = -Input.GetAxis(currentController.controllerAimStickAxisNames[4]);
        }
        else
        {

            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksRightX = Input.GetAxis(currentController.controllerAimStickAxisNames[0]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksRightY = -Input.GetAxis(currentController.controllerAimStickAxisNames[1]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftX = Input.GetAxis(currentController.controllerAimStickAxisNames[3]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftY = -Input.GetAxis(currentController.controllerAimStickAxisNames[4]);
        }
        pelsara_GlobalVariables.gameButtonPress[slot] = pressedButtons;
    }

    /// <summary>
    /// Reads a slot's DS4 and aim pads as one input. In the normal layout a button counts if either
    /// device reports it, and axis values from the two devices are added. With swapDpadForButtons
    /// only the aim pad is remapped; the DS4 keeps its normal layout.
    /// </summary>
    void Update_Aim_And_DS4_Button_Presses_Combined(byte slot)
    {
        currentController = ps4_controllers[slot];

        ulong pressedButtons = pelsara_GlobalVariables.gameButtonPress[slot];
        float axis1, axis2, triggerL, triggerR;

        if (!pelsara_GlobalVariables.swapDpadForButtons)
        {
            // Down on either device takes priority over up or held on the other, because the down
            // check covers both devices and runs first.
            if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[0]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[0]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_PRESS;
                currentController.ds4_X_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[0]) || Input.GetKeyUp(currentController.controllerAimButtonEnums[0]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerDs4ButtonEnums[0]) || Input.GetKey(currentController.controllerAimButtonEnums[0]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_FIRE;
            }


            if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[1]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[1]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_PRESS;        // down
                currentController.ds4_O_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[1]) || Input.GetKeyUp(currentController.controllerAimButtonEnums[1]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerDs4ButtonEnums[1]) || Input.GetKey(currentController.controllerAimButtonEnums[1]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_FIRE;
            }

            if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[2]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[2]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_PRESS;
                currentController.ds4_Square_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[2]) || Input.GetKeyUp(currentController.controllerAimButtonEnums[2]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerDs4ButtonEnums[2]) || Input.GetKey(currentController.controllerAimButtonEnums[2]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_FIRE;
            }


            if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[3]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[3]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_PRESS;
                currentController.ds4_Triangle_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[3]) || Input.GetKeyUp(currentController.controllerAimButtonEnums[3]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerDs4ButtonEnums[3]) || Input.GetKey(currentController.controllerAimButtonEnums[3]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_FIRE;
            }


            // Summed dpad axis: DS4 at 1 and aim at 0 gives 1, and both at 1 gives 2. A change
            // from 1 to 2 is a new positive value, so it raises another right press.
            axis1 = Input.GetAxis(currentController.controllerDs4StickAxisNames[5]) + Input.GetAxis(currentController.controllerAimStickAxisNames[5]);

            if (axis1 > 0 && currentController.lastDpadLeftOrRight != axis1) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_R_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
            else if (axis1 < 0 && currentController.lastDpadLeftOrRight != axis1) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_L_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            currentController.lastDpadLeftOrRight = axis1;


            // Vertical dpad uses the same sum and change rule as the horizontal axis.
            axis2 = Input.GetAxis(currentController.controllerDs4StickAxisNames[6]) + Input.GetAxis(currentController.controllerAimStickAxisNames[6]);

            if (axis2 > 0 && currentController.lastDpadUpOrDown != axis2) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_U_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
            else if (axis2 < 0 && currentController.lastDpadUpOrDown != axis2) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_D_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            currentController.lastDpadUpOrDown = axis2;
        }
        else
        {
            // Swapped layout: DS4 face buttons keep their usual bits and one-frame flags.
            if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[0]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_PRESS;
                currentController.ds4_X_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[0]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerDs4ButtonEnums[0]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_FIRE;
            }


            if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[1]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_PRESS;        // down
                currentController.ds4_O_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[1]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerDs4ButtonEnums[1]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_FIRE;
            }

            if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[2]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_PRESS;
                currentController.ds4_Square_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[2]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerDs4ButtonEnums[2]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_FIRE;
            }


            if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[3]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_PRESS;
                currentController.ds4_Triangle_Pressed = true;
            }
            else if (Input.GetKeyUp(currentController.controllerDs4ButtonEnums[3]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_RELEASE;
            }
            else if (Input.GetKey(currentController.controllerDs4ButtonEnums[3]))
            {
                pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_FIRE;
            }


            // Aim face buttons become dpad presses, in the same order as in the aim reader.
            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[0]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_D_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[1]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_R_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[2]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_L_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            if (Input.GetKeyDown(currentController.controllerAimButtonEnums[3]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_U_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }


            // The DS4 dpad is read alone here and keeps the main last-value fields for its change
            // checks.
            axis1 = Input.GetAxis(currentController.controllerDs4StickAxisNames[5]);

            if (axis1 > 0 && currentController.lastDpadLeftOrRight != axis1) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_R_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
            else if (axis1 < 0 && currentController.lastDpadLeftOrRight != axis1) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_L_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            currentController.lastDpadLeftOrRight = axis1;


            axis2 = Input.GetAxis(currentController.controllerDs4StickAxisNames[6]);

            if (axis2 > 0 && currentController.lastDpadUpOrDown != axis2) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_U_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
            else if (axis2 < 0 && currentController.lastDpadUpOrDown != axis2) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_D_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

            currentController.lastDpadUpOrDown = axis2;


            // Aim dpad axes become face buttons as in the aim reader. Their previous values live
            // in the _Alt fields, so the DS4 dpad checks above and these checks do not overwrite
            // each other's stored state.
            axis1 = Input.GetAxis(currentController.controllerAimStickAxisNames[5]);
            if (axis1 > 0 && currentController.lastDpadLeftOrRight_Alt != axis1) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_PRESS; currentController.ds4_O_Pressed = true; }
            else if (axis1 > 0 && currentController.lastDpadLeftOrRight_Alt > 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_FIRE; }
            else if (axis1 <= 0 && currentController.lastDpadLeftOrRight_Alt > 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_RELEASE; }
            if (axis1 < 0 && currentController.lastDpadLeftOrRight_Alt != axis1) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_PRESS; currentController.ds4_Square_Pressed = true; }
            else if (axis1 < 0 && currentController.lastDpadLeftOrRight_Alt < 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_FIRE; }
            else if (axis1 >= 0 && currentController.lastDpadLeftOrRight_Alt < 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SQUARE_RELEASE; }

            currentController.lastDpadLeftOrRight_Alt = axis1;


            axis2 = Input.GetAxis(currentController.controllerAimStickAxisNames[6]);
            if (axis2 > 0 && currentController.lastDpadUpOrDown_Alt != axis2) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_PRESS; currentController.ds4_Triangle_Pressed = true; }
            else if (axis2 > 0 && currentController.lastDpadUpOrDown_Alt > 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_FIRE; }
            else if (axis2 <= 0 && currentController.lastDpadUpOrDown_Alt > 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIANGLE_RELEASE; }
            if (axis2 < 0 && currentController.lastDpadUpOrDown_Alt != axis2) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_PRESS; currentController.ds4_X_Pressed = true; }
            else if (axis2 < 0 && currentController.lastDpadUpOrDown_Alt < 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_FIRE; }
            else if (axis2 >= 0 && currentController.lastDpadUpOrDown_Alt < 0) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_RELEASE; }

            currentController.lastDpadUpOrDown_Alt = axis2;
        }

        if (Input.GetKey(currentController.controllerDs4ButtonEnums[6]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[6]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TOUCHPAD; }

        if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[4]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[4]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_L_PRESS; }
        else if (Input.GetKey(currentController.controllerDs4ButtonEnums[4]) || Input.GetKey(currentController.controllerAimButtonEnums[4]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_L_FIRE; }

        if (Input.GetKeyDown(currentController.controllerDs4ButtonEnums[5]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[5]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_R_PRESS; }
        else if (Input.GetKey(currentController.controllerDs4ButtonEnums[5]) || Input.GetKey(currentController.controllerAimButtonEnums[5]))
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_R_FIRE; }

        // Each device keeps its own menu timer, so releasing either one can raise MENU. Releasing
        // both on the same frame just sets the same bit twice.
        if (Input.GetKey(currentController.controllerAimButtonEnums[7]))
        {
            menuPressedAimTimer[slot] += pelsara_Main_Game.deltaTimeRealTime;
        }
        else
        {
            if (menuPressedAimTimer[slot] > 0)
            {
                // VR MOD need to only go back to the main game menu when back button is 
                // pressed, as the health monitor uses the menu button to pull up interaction point
				// for health
                if ((!pelsara_Variables.vrMode) || (menuPressedAimTimer[slot] < 0.5f))
                {
                    pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_MENU;
                }
                menuPressedAimTimer[slot] = 0;
            }
        }

        if (Input.GetKey(currentController.controllerDs4ButtonEnums[7]))
        {
            menuPressedDS4Timer[slot] += pelsara_Main_Game.deltaTimeRealTime;
        }
        else
        {
            if (menuPressedDS4Timer[slot] > 0)
            {
                // VR MOD need to only go back to the main game menu when back button is 
                // pressed, as the health monitor uses the menu button to pull up interaction point
				// for health
                if ((!pelsara_Variables.vrMode) || (menuPressedDS4Timer[slot] < 0.5f))
                {
                    pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_MENU;
                }
                menuPressedDS4Timer[slot] = 0;
            }
        }

        if (!pelsara_GlobalVariables.swapSticks)
        {
            if (Input.GetKey(currentController.controllerDs4ButtonEnums[8]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[8]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_L_FIRE; }
            if (Input.GetKey(currentController.controllerDs4ButtonEnums[9]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[9]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_R_FIRE; }
        }
        else
        {
            if (Input.GetKey(currentController.controllerDs4ButtonEnums[9]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[9]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_L_FIRE; }
            if (Input.GetKey(currentController.controllerDs4ButtonEnums[8]) || Input.GetKeyDown(currentController.controllerAimButtonEnums[8]))
            { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_R_FIRE; }
        }

        // Trigger axes from both devices are summed before the thresholds, so two triggers at 0.4
        // each reach 0.8 and raise PRESS.
        if (!pelsara_GlobalVariables.swapTriggers)
        {
            triggerL = Input.GetAxis(currentController.controllerDs4StickAxisNames[8]) + Input.GetAxis(currentController.controllerAimStickAxisNames[8]);
            triggerR = Input.GetAxis(currentController.controllerDs4StickAxisNames[9]) + Input.GetAxis(currentController.controllerAimStickAxisNames[9]);
        }
        else
        {
            triggerR = Input.GetAxis(currentController.controllerDs4StickAxisNames[8]) + Input.GetAxis(currentController.controllerAimStickAxisNames[8]);
            triggerL = Input.GetAxis(currentController.controllerDs4StickAxisNames[9]) + Input.GetAxis(currentController.controllerAimStickAxisNames[9]);
        }
        if (triggerL > 0.1f)
        {
            if (triggerL > 0.75 && !currentController.lastDS4TriggerLeftPressed) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_PRESS; }
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_FIRE;
            currentController.DS4TriggerLeft = true;
        }
        else if (currentController.lastDS4TriggerLeftPressed) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_RELEASE; }
        currentController.lastDS4TriggerLeftPressed = triggerL > 0.75;

        if (triggerR > 0.1f)
        {
            if (triggerR > 0.75 && !currentController.lastDS4TriggerRightPressed) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_R_PRESS; }
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_R_FIRE;
            currentController.DS4TriggerRight = true;
        }
        else if (currentController.lastDS4TriggerRightPressed)
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_R_RELEASE;
        }
        currentController.lastDS4TriggerRightPressed = triggerR > 0.75f;

        // Sticks from both devices are summed with no clamp here, so two full deflections in the
        // same direction give a magnitude of 2.
        if (!pelsara_GlobalVariables.swapSticks)
        {
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftX = Input.GetAxis(currentController.controllerDs4StickAxisNames[0]) + Input.GetAxis(currentController.controllerAimStickAxisNames[0]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftY = -Input.GetAxis(currentController.controllerDs4StickAxisNames[1]) - Input.GetAxis(currentController.controllerAimStickAxisNames[1]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksRightX = Input.GetAxis(currentController.controllerDs4StickAxisNames[3]) + Input.GetAxis(currentController.controllerAimStickAxisNames[3]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksRightY = -Input.GetAxis(currentController.controllerDs4StickAxisNames[4]) - Input.GetAxis(currentController.controllerAimStickAxisNames[4]);
        }
        else
        {

            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksRightX = Input.GetAxis(currentController.controllerDs4StickAxisNames[0]) + Input.GetAxis(currentController.controllerAimStickAxisNames[0]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksRightY = -Input.GetAxis(currentController.controllerDs4StickAxisNames[1]) - Input.GetAxis(currentController.controllerAimStickAxisNames[1]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftX = Input.GetAxis(currentController.controllerDs4StickAxisNames[3]) + Input.GetAxis(currentController.controllerAimStickAxisNames[3]);
            pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftY = -Input.GetAxis(currentController.controllerDs4StickAxisNames[4]) - Input.GetAxis(currentController.controllerAimStickAxisNames[4]);
        }

        pelsara_GlobalVariables.gameButtonPress[slot] = pressedButtons;
    }

    /// <summary>
    /// Reads a navigation pad through the slot's aim name tables: X, O, dpad, left shoulder, left
    /// stick button, left trigger and the left stick. The stick is added to the slot's current
    /// values, not written over them. Dpad state uses the _Alt fields, and the one-frame flags are
    /// the nav_* fields.
    /// </summary>
    void Update_Navigation_Controllers(byte slot)
    {
        currentController = ps4_controllers[slot];

        ulong pressedButtons = pelsara_GlobalVariables.gameButtonPress[slot];
        float axis1, axis2, triggerL;

        // X and O follow the down, up, held order of the other readers, but set nav_X_Pressed and
        // nav_O_Pressed instead of the ds4 flags.
        if (Input.GetKeyDown(currentController.controllerAimButtonEnums[0]))
        {
            currentController.nav_X_Pressed = true;
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_PRESS;
        }
        else if (Input.GetKeyUp(currentController.controllerAimButtonEnums[0]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_RELEASE;
        }
        else if (Input.GetKey(currentController.controllerAimButtonEnums[0]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_X_FIRE;
        }


        if (Input.GetKeyDown(currentController.controllerAimButtonEnums[1]))
        {
            currentController.nav_O_Pressed = true;
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_PRESS;        // down
        }
        else if (Input.GetKeyUp(currentController.controllerAimButtonEnums[1]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_RELEASE;
        }
        else if (Input.GetKey(currentController.controllerAimButtonEnums[1]))
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_O_FIRE;
        }

        // directional axes
        axis1 = Input.GetAxis(currentController.controllerAimStickAxisNames[5]);

        // Dpad presses follow the DS4 change rule but compare against the _Alt fields, so they do
        // not disturb DS4 dpad tracking on the same slot.
        if (axis1 > 0 && currentController.lastDpadLeftOrRight_Alt != axis1)
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_R_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
        else if (axis1 < 0 && currentController.lastDpadLeftOrRight_Alt != axis1)
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_L_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

        currentController.lastDpadLeftOrRight_Alt = axis1;

        axis2 = Input.GetAxis(currentController.controllerAimStickAxisNames[6]);

        if (axis2 > 0 && currentController.lastDpadUpOrDown_Alt != axis2)
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_U_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }
        else if (axis2 < 0 && currentController.lastDpadUpOrDown_Alt != axis2)
        { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_DPAD_D_PRESS; pelsara_GlobalVariables.DPadNavigation[slot] = true; }

        currentController.lastDpadUpOrDown_Alt = axis2;


        // shoulder
        if (Input.GetKeyDown(currentController.controllerAimButtonEnums[4]))
        {
            // Only the down frame is reported for the shoulder, with no held or release bit.
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_SHOULDER_L_PRESS;
            currentController.nav_Shoulder_Pressed = true;
        }
        // stick
        if (Input.GetKey(currentController.controllerAimButtonEnums[8]))
        {
            // Stick button gives a held bit and the one-frame nav flag on every frame it is down.
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_STICK_L_FIRE;
            currentController.nav_Stick_Pressed = true;
        }

        // trigger
        triggerL = Input.GetAxis(currentController.controllerAimStickAxisNames[8]);

        // Single 0.1 threshold. The first frame above it raises PRESS and nav_Trigger_Press, every
        // frame above it raises FIRE, and the first frame back at or below it raises RELEASE.
        // nav_Trigger stores last frame's state.
        if (triggerL > 0.1f)
        {
            if (!currentController.nav_Trigger) { pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_PRESS; currentController.nav_Trigger_Press = true; }
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_FIRE;
            currentController.nav_Trigger = true;
        }
        else if (currentController.nav_Trigger)
        {
            pressedButtons |= pelsara_GlobalVariables.DS4_BUTTON_TRIGGER_L_RELEASE;
        }
        currentController.nav_Trigger = triggerL > 0.1f;


        // Adds the navigation stick to whatever this frame's stick values already hold, then
        // clamps each axis to -1..1. For example, 0.8 from another pad plus 0.6 gives 1.4, stored
        // as 1.
        pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftX += Input.GetAxis(currentController.controllerAimStickAxisNames[0]);
        pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftY += -Input.GetAxis(currentController.controllerAimStickAxisNames[1]);

        pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftX = (pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftX < -1 ? -1 : (pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftX > 1 ? 1 : pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftX));
        pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftY = (pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftY < -1 ? -1 : (pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftY > 1 ? 1 : pelsara_GlobalVariables.gamePadStates[slot].ThumbSticksLeftY));


        pelsara_GlobalVariables.gameButtonPress[slot] = pressedButtons;
    }

    bool Is_Navigation_Controller_In_Use(int slot)
    {
        return false;
    }
    #endregion
    #region  User Login / Account
    /// <summary>
    /// Returns 0 for any slot outside 0–3, including -1 for no player.
    /// </summary>
    public ulong Get_AccountID(sbyte slot)
    {
        if (slot <= -1 || slot >= 4) { return 0; }
        return ps4_controllers[slot].accountID;
    }

    /// <summary>
    /// Returns -1 for a slot outside 0–3. A slot with no assigned user also gives -1, since
    /// Init_Controllers starts each slot at -1.
    /// </summary>
    public int Get_UserID(sbyte slot)
    {
        if (slot <= -1 || slot >= 4) { return -1; }
        return pelsara_GlobalVariables.gamePadStates[slot].userID;
    }

    /// <summary>
    /// Linear search over the four slots that returns the first whose user ID matches, or -1 when
    /// none does. Searching for -1 returns the lowest slot with no user.
    /// </summary>
    public sbyte Get_Slot(int userID)
    {
        for (sbyte i = 0; i < 4; i++)
        {
            if (pelsara_GlobalVariables.gamePadStates[i].userID == userID) { return i; }
        }
        return -1;
    }
    #endregion
    #region  LeaderBoards
    /// <summary>
    /// Flags the leaderboard as opening, remembers the slot and requests that player's score, then
    /// always returns true. The index is cast to byte, so callers pass 0–3.
    /// </summary>
    public bool Initiate_LeaderBoards(sbyte playerIndex)
    {
        pelsara_Leaderboards.openingLeaderBoards = true;
        leaderBoardPlayerIndex = (byte)playerIndex;
        Get_Player_Score((byte)playerIndex);
        return true;
    }

    public void Get_Player_Score(int playerIndex)
    {
    }

    public void GetLeaderBoardData(uint startRank)
    {
    }

    public void GetLeaderBoardDataStartingAtHighestScore()
    {
    }

    public void Register_New_High_Score(byte playerIndex, long score)
    {
    }
    #endregion
    #region  Misc

    /// <summary>
    /// Clears all 23 award flags for controllerIndex when resetTrophyData is true; with false
    /// nothing is changed.
    /// </summary>
    public void Reset_Player_Data(byte controllerIndex, bool resetTrophyData)
    {
        if (resetTrophyData)
        {
            for (byte i = 0; i < 23; i++)
            {
                pelsara_GlobalVariables.playerScores[controllerIndex].awardEarned[i] = false;
            }
        }
    }


    /// <summary>
    /// Returns 0 when no controlling player is set, otherwise the user ID of that player's slot.
    /// </summary>
    public int Get_Current_Player_UserID()
    {
        if (pelsara_GlobalVariables.controllingPlayerIndex <= -1) { return 0; }
        return pelsara_GlobalVariables.gamePadStates[pelsara_GlobalVariables.controllingPlayerIndex].userID;
    }

    public byte Get_Player_Slot(int userID)
    {
        return 0;
    }

    /// <summary>
    /// Picks the lowest signed-in slot as the controlling player and stops there. If no slot is
    /// signed in, the controlling index keeps its current value.
    /// </summary>
    public void Find_And_Set_A_Controlling_Player()
    {
        for (byte i = 0; i < 4; i++)
        {
            if (ps4_controllers[i].isSignedIn) { pelsara_GlobalVariables.controllingPlayerIndex = (sbyte)i; break; }
        }
    }

    /// <summary>
    /// Mirrors the multiplayer manager's host flag.
    /// </summary>
    public bool Is_Session_Onwer() { return pelsara_Manager_MP.isHost; }

    /// <summary>
    /// Number of players in the current Photon room, cast to a byte.
    /// </summary>
    public byte Get_Session_Player_Count() { return (byte)PhotonNetwork.PlayerList.Length; }

    public void SendInGameMessage()
    {
    }

    public void DisplayFriendRequestDialog(int playerIndex)
    {
        if (playerIndex >= 0 && playerIndex < 32)
        {
            ulong accountID = pelsara_MP_Networked_Player.onlinePlayers[playerIndex].accountID_ul;
        }
    }

    public void RequestBlockedUsers(int userID)
    {
    }

    public void DisplayBlockUserDialog(ulong accountID)
    {
    }

    /// <summary>
    /// Runs the search as a coroutine on this component. returnFunc is called later, possibly
    /// several frames after this returns, and only when a match is found.
    /// </summary>
    public void Is_UserID_Blocked(string username, int onlineIndex, CB_Event_User returnFunc) { StartCoroutine(Search_Blocked_User_List(username, onlineIndex, returnFunc)); }
    IEnumerator Search_Blocked_User_List(string username, int onlineIndex, CB_Event_User returnFunc)
    {
        // With no controlling player the search ends at once without calling back.
        if (pelsara_GlobalVariables.controllingPlayerIndex <= -1) { yield break; }
        // x walks the controlling player's blocked list; y counts comparisons since the last
        // yield.
        int x = 0, y = 0;
        for (; x < ps4_controllers[(int)pelsara_GlobalVariables.controllingPlayerIndex].blockedUsers.Length; ++x)
        {
            // Exact string match on the username. The first match calls back with onlineIndex and
            // ends the search.
            if (ps4_controllers[(int)pelsara_GlobalVariables.controllingPlayerIndex].blockedUsers[x] == username)
            {
                returnFunc(onlineIndex); yield break;
            }
            // Yields one frame after every 21 non-matching entries, so long lists are spread
            // across frames. A 50-entry list with no match checks 21, 21 and then 8 entries over
            // three frames.
            if (++y > 20)
            {
                y = 0;
                yield return null;
            }
        }
    }
    #endregion
    #region  Activity Feed
    private void Init_Activity_Feed()
    {
    }

    public void PostPlayedWith()
    {
    }
    #endregion


    public void Check_For_Entitlements()
    {
    }

    private void Load_DLC_Asset(string entitlementLabel, Entitlement_Info newEntitlement)
    {
    }

    /// <summary>
    /// Linear search by exact name. Returns true on the first match, and false when the list is
    /// empty or has no entry with that name.
    /// </summary>
    public bool Entitlement_Available(string entitlementName)
    {
        for (byte i = 0; i < availableEntitlements.Count; i++)
        {
            if (availableEntitlements[i].entitlementName == entitlementName) { return true; }
        }
        return false;
    }

    public void Commerce_Get_Products()
    {
    }

    public void Commerce_DisplayProductBrowseDialog(string productCode)
    {
    }
    public void pelsara_Start(){}

    #region  Data Types
    /// <summary>
    /// Pairs an entitlement name with the Unity assets held for it.
    /// </summary>
    public class Entitlement_Info
    {
        public string entitlementName;
        public List<UnityEngine.Object> assets;
    }

    /// <summary>
    /// Per-slot controller state, owned by ps4_controllers and reached through the
    /// currentController reference. The last* and *_Alt fields hold previous-frame values for
    /// detecting presses and releases. The ds4_* and nav_* press flags last one frame, and the four
    /// name arrays map fixed indices to input names.
    /// </summary>
    public class Controller_Info
    {
        public bool isDS4;
        public bool isAim;
        public bool isMoveP;
        public bool isMoveS;
        public bool isNavigationController;
        /// <summary>
        /// Whether a trigger was past its press threshold last frame: 0.75 in the DS4 and combined
        /// readers, and 0.1 for the aim reader's left trigger.
        /// </summary>
        public bool lastDS4TriggerLeftPressed;
        public bool lastDS4TriggerRightPressed;
        /// <summary>
        /// Set on any frame the trigger is above 0.1 and cleared by Update_Controller_Buttons.
        /// </summary>
        public bool DS4TriggerLeft;
        public bool DS4TriggerRight;
        public bool lastMenuButtonState;
        public bool trophyPackRegistered;
        public bool isSignedIn;
        public bool isLoggedIn;
        public bool needToRefreshUserDetails;
        public bool hasChatRestrictions;
        public bool hasUGCRestrictions;
        public bool isInRoom;
        public bool roomJoinInProcess;
        public bool cancelJoinRoom;
        /// <summary>
        /// Previous-frame dpad axis values. The _Alt pair serves the aim dpad in the combined
        /// swapped layout and the navigation pad, so two devices on one slot keep separate state.
        /// </summary>
        public float lastDpadLeftOrRight;
        public float lastDpadUpOrDown;
        public float lastDpadLeftOrRight_Alt;
        public float lastDpadUpOrDown_Alt;
        public ulong accountID;
        public Controller_Touch_Data controllerTouchData;
        public bool moveTrigger;
        public bool moveSquarePressed;
        /// <summary>
        /// One-frame down flags, set on a face button's press and cleared in
        /// Update_Controller_Buttons. The aim swap layout also sets them from dpad axes.
        /// </summary>
        public bool ds4_X_Pressed;
        public bool ds4_O_Pressed;
        public bool ds4_Square_Pressed;
        public bool ds4_Triangle_Pressed;
        public bool nav_X_Pressed;
        public bool nav_O_Pressed;
        public bool nav_Shoulder_Pressed;
        public bool nav_Stick_Pressed;
        /// <summary>
        /// Left trigger above 0.1 last frame; the navigation reader uses it to find press and
        /// release.
        /// </summary>
        public bool nav_Trigger;
        public bool nav_Trigger_Press;
        /// <summary>
        /// DS4 buttons are KeyCodes while aim buttons are input name strings; both arrays are
        /// indexed by the same button numbers.
        /// </summary>
        public KeyCode[] controllerDs4ButtonEnums;
        public string[] controllerDs4StickAxisNames;
        public string[] controllerAimStickAxisNames;
        public string[] controllerAimButtonEnums;
        /// <summary>
        /// Usernames blocked for this slot, searched by Search_Blocked_User_List; Init_Controllers
        /// starts it empty.
        /// </summary>
        public string[] blockedUsers;
    }

    /// <summary>
    /// Per-slot cache; Init_Controllers creates every entry with isAvailable set to true.
    /// </summary>
    public class Player_Cached_Information
    {
        public bool isSignedIn;
        public bool isLoggedIn;
        public bool isAvailable;
        public int userID;
    }

    /// <summary>
    /// Touch tracking for a slot. Init_Controllers starts both touch IDs at -1 and both movement
    /// pairs at zero, and the other fields default to zero.
    /// </summary>
    public struct Controller_Touch_Data
    {
        public int maxX;
        public int maxY;
        public int lastNumTouches;
        public int lastTouch0ID;
        public int lastTouch0X;
        public int lastTouch0Y;
        public int moved0X;
        public int moved0Y;
        public int lastTouch1ID;
        public int lastTouch1X;
        public int lastTouch1Y;
        public int moved1X;
        public int moved1Y;
    }
    #endregion
}
