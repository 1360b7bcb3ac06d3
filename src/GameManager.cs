using UnityEngine;
using System.Collections;
using MelriVia;

public class GameManager : MonoBehaviour
{
    #region Variables
    // instance of this class
    [HideInInspector]
    public static GameManager instance = null;

    public static bool switched;

    /// <summary>
    /// Index for the plane to load into the scene on start.
    /// </summary>
    public byte startingPlane = 0;

    /// <summary>
    /// Time to wait after the plane crashes before moving the camera to the spawn position.
    /// </summary>
    public float timeToWaitAfterCrashBeforeMovingCamera = 1.5f;

    /// <summary>
    /// The audio source for sound effects. This is stored so that sounds can be played at a specific location.
    /// </summary>
    public AudioSource mainSound;

    /// <summary>
    /// Audio source set at the position of the player whenever the 'hidden item' sound is played.
    /// </summary>
    public AudioSource hiddenItemSound;

    /// <summary>
    /// List of all the plains to instantiate into the scene.
    /// </summary>
    public GameObject[] planePrefabs;

    /// <summary>
    /// The main camera used at the end of the round to display the main player's plane along with the recorded player stats.
    /// </summary>
    public Camera roundOverCamera;

    private bool planeSelectionShowing = false;
    /// <summary>
    /// True while a plane-check coroutine is pending, so Update does not start a new one every
    /// frame. Plane_Crashed also sets it, to hold Update off while the crash view runs.
    /// </summary>
    private bool checkingForPlane = false;
    /// <summary>
    /// Set by a crash so that a pending plane check does not open the selection screen a second
    /// time after Switch_To_Spawn_Point_View opens it.
    /// </summary>
    private bool cancelPlaneCheck = false;

    /// <summary>
    /// Set when the plane crashes, until the crash has been handled.
    /// </summary>
    private bool crashPlane = false;

    /// <summary>
    /// The GameObject containing the main plane.
    /// </summary>
    public GameObject mainPlaneGameObject { get; private set; }

    /// <summary>
    /// The number of rotation values that should be used when averaging.
    /// </summary>
    private byte numRotateValuesToKeep = 5;

    /// <summary>
    /// The amount of degrees per second to rotate the plane at.
    /// </summary>
    public float rotateSpeed = 40;

    /// <summary>
    /// Rate per second at which rotateSmoothing rises toward 1 while a trigger is held.
    /// </summary>
    public float rampUpTime = 0.75f;

    /// <summary>
    /// Rate per second at which rotateSmoothing falls back to 0 once the triggers are released; at
    /// 1 a full ramp-down takes one second.
    /// </summary>
    public float rampDownTime = 1f;

    /// <summary>
    /// -1 means turning left, 1 turning right, 0 idle. Starting at 1 sends the first input-free
    /// frame through the ramp-down branch, which finds smoothing at 0 and settles the value to 0.
    /// </summary>
    private float rotateDirection = 1;

    /// <summary>
    /// The current smoothing value for the current rotation.
    /// </summary>
    private float rotateSmoothing = 0;//Current smoothing value for the current rotation

    /// <summary>
    /// Kept after the triggers are released so the ramp-down continues at the last input strength.
    /// </summary>
    private float lastRotateAmt = 0;

    /// <summary>
    /// The length must be at least numRotateValuesToKeep, because Start and Add_Rotation_Value
    /// index up to that count.
    /// </summary>
    private float[] rotationValues = new float[5];

    public int pointsPerKill = 50;

    public int pointsPerSuicide = 50;

    public pelsara_Data_Online_Game offlineGameModeType;


    [System.NonSerialized]
    /// <summary>
    /// Whether or not the game scene has finished loading.
    /// </summary>
    public bool gameLoadFinished = false;

    [System.NonSerialized]
    public byte localPlayerTeamID = 0;

    [System.NonSerialized]
    public byte localPlayerSquadID = 0;

    [System.NonSerialized]
    public byte currentPlane = 0;

    [System.NonSerialized]
    public pelsara_Camera_Controller mainCameraController;

    [System.NonSerialized]
    public pelsara_Object_Preview planePreview;

    [System.NonSerialized]
    public GameObject mainPlayerGameObject;

    [System.NonSerialized]
    public bool inGame = false;

    [System.NonSerialized]
    public bool mainPlayerAlive = false;

    [System.NonSerialized]
    public pelsara_MP_Networked_Player.Network_Player mainPlayerNetworkPlayer;

    

    [System.NonSerialized]
    public pelsara_Data_Online_Game currentGameType;

    public pelsara_Vehicle_Airplane mainPlaneScript;
    Unity_AeroplaneUserControl4Axis mainAirplaneControl;
    Unity_AirplanePhysics mainAirplanePhysicsController;

    [System.NonSerialized]
    public bool TakeoffSuccessfully = false;

    [System.NonSerialized]
    public bool LandedSuccessfully = false;
    [System.NonSerialized]
    public float takeOffTime = 0;

    [System.NonSerialized]
    public pelsara_MainPlayer_Player mainPlayerScript;

    [System.NonSerialized]
    public bool boolgameLoadFinished = false;

    [System.NonSerialized]
    public bool forceNewPlayerPrefabInstantiation = false;

    [System.NonSerialized]
    public bool roundOver = false;

    [System.NonSerialized]
    public int[] mainPlayerNetworkStats;

    [System.NonSerialized]
    public Plane[] mainPlayerViewPlanes;

    [System.NonSerialized]
    public Vector3 mainPlayerViewDirection = Vector3.forward;

    [System.NonSerialized]
    public float cameraFOV_Tangent = 1;

    [System.NonSerialized]
    public float[] distanceToMainPlayer = new float[32];//32

    [System.NonSerialized]
    public byte[] onlinePlayersIndices = new byte[32];

    [System.NonSerialized]
    public bool[] remotePlayerInView = new bool[32];

    /// <summary>
    /// A squared distance, compared with Get_Distance_Sqr_To_Main_Player results.
    /// </summary>
    [System.NonSerialized]
    public float maxDistanceForPlayerAnimationsToRunSqr = 1600;//40

    /// <summary>
    /// The number of remote players whose animations will play in any given frame.
    /// </summary>
    public byte maxPlayersToAnimate = 5;

    /// <summary>
    /// The index of the remote player whose animations have most recently played.
    /// </summary>
    public byte lastAnimatedRemotePlayerIndex = 0;

    private int killStreak;

    private float miniMapCamStartRotAngle = 0;

    private pelsara_Damage_Forwarder tempDamageForwarder;
    private pelsara_Damage_1 tempDamageHandler;

    private GameObject orphanedCamera;

    /// <summary>
    /// Counts the minimum amount of points for this player to achieve their next rank.
    /// <para>If the player stops playing, is added to a game, etc., this count can become dilluted.
    /// The player's stored amount of points for next rank should be examined instead of relying on this value.</para>
    /// </summary>
    public int pointsToNextRank = 500;

    /// <summary>
    /// The starting position of the local plane that is recorded at spawn.  Recorded for minimap display.
    /// </summary>
    private Vector3 miniMapCamStartPosition = Vector3.zero;

    /// <summary>
    /// Static so the state saved at focus loss is still available when focus returns.
    /// </summary>
    private static bool resumeAirplaneAfterFocusChange;
    private static bool inGameMenuOpen;
    #endregion Variables
    #region Initialization Functions
    void Awake()
    {
        // Whichever GameManager wakes last becomes the instance; OnDestroy clears it.
        instance = this;

        if (mainSound == null) mainSound = GetComponent<AudioSource>();
        // The saved sound volume is applied only when an AudioSource was assigned or found on this
        // object.
        if (mainSound != null) mainSound.volume = pelsara_GlobalVariables.volumeSound;


        // get the current match if playing online
        if (pelsara_MP.mpActive)
        {
            // if the game seems to be missing info from the host, ask the host for the latest information about the match if host is not local player
            if (!pelsara_Manager_MP.isHost)
                pelsara_MP_Networking.instance.Retrieve_Room_Properties();

            currentGameType = pelsara_Manager_MP.instance.Get_Game_Mode(pelsara_Manager_MP.currentGameModeIndex);

            // The match timer starts from the mode's full time limit.
            pelsara_MP_Gameplay.timeLeftInMatch = currentGameType.timeLimit;
            pelsara_MP_Gameplay.currentGameType = currentGameType;

            // set the current level too
            pelsara_Manager_MP.instance.Set_Current_MP_Level_Index(pelsara_Manager_MP.currentGameLevelIndex);
        }
        else
        {
            currentGameType = offlineGameModeType;
        }


        // make sure that the main player can take control or that time can progress if it was paused when the game ended
        pelsara_Time.isGamePlayActiveAndNotPaused = true;
        // Both pause flags are reset, because a previous round may have ended while paused.
        pelsara_Main_Game.isGamePlayActiveAndNotPaused = true;

        // make sure that the plane selection screen can be opened whenever it is active.  
        pelsara_PlaneSelectionUI.canOpenPlaneSelect = true;
    }

    // Use this for initialization
    void Start()
    {
        pelsara_UI.inMenu = false;
        mainCameraController = pelsara_Camera_Controller.instance;
        planePreview = pelsara_Object_Preview.instance;
        mainPlayerGameObject = pelsara_MainPlayer.instance.mainGameObject;

        // These handlers subscribe to static events and are removed in OnDestroy. Otherwise the
        // events would keep calling into a destroyed manager.
        pelsara_MP_Gameplay.event_Round_Over += MP_Round_Ended;
        pelsara_MP.event_Player_Got_Online_Kill += Player_Got_Online_Kill;

        pelsara_GlobalVariables.planeHasControl = true;

        //Make sure the starting plane is a valid one.  If not, pick the last one.
        startingPlane = (byte)(startingPlane < planePrefabs.Length ? startingPlane : (planePrefabs.Length > 0 ? planePrefabs.Length - 1 : 0));
        currentPlane = startingPlane;

        //For rotation, be sure all of the stored rotation values are set to zero when the game starts.
        for (int i = 0; i < numRotateValuesToKeep; i++)
        {
            rotationValues[i] = 0;
        }

        //Only make the Race Course active when its game mode is active
        if (pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeRace && pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeRings && pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeTutorial)
            pelsara_RaceCourse.instance.gameObject.SetActive(false);

        // Running a networked game?
        if (pelsara_MP.mpActive)
        {
            mainPlayerNetworkPlayer = pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex];

            PELSARA_UI_InGame_Menu.instance.mainButtonLayout.Set_Layout(1);

            pelsara_MP_Networked_Player.localPlayerTeamID = pelsara_Team_Manager.instance.Get_Player_Team(pelsara_MP_Networked_Player.localPlayerNetworkID);

            // determining the teamID before waiting for the host to give the team of the player.  Keep the number clearly out
            // of the team values for the match mode when receiving info.
            if (pelsara_Manager_MP.isHost)
            {
                // The host is its own source of starting info, so it does not wait for itself.
                pelsara_MP_Gameplay.receivedStartingInfoFromHost = true;

                switch (currentGameType.typeOfMatch)
                {
                    case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
                    case pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale:
                    case pelsara_Data_Online_Game.Online_Game_Type.CoOp:
                        // Modes without fixed teams rebuild all team assignments.
                        pelsara_Team_Manager.instance.ReDo_Teams();
                        break;

                    default:
                        // A negative team ID means the local player has no team yet.
                        if (pelsara_MP_Networked_Player.localPlayerTeamID < 0)
                        {
                            pelsara_MP_Networked_Player.localPlayerTeamID = pelsara_Team_Manager.instance.Add_Player_To_Team_With_Smallest_Player_Count(pelsara_MP_Networked_Player.localPlayerNetworkID, out pelsara_MP_Networked_Player.localPlayerSquadID);
                        }
                        //if the FFA team is still in use when switching into a TDM or similar, set all teams
                        //again to move players out of the FFA team
                        else if (pelsara_MP_Networked_Player.localPlayerTeamID == pelsara_Team_Manager.ffaTeamID)
                        {
                            pelsara_Team_Manager.instance.ReDo_Teams();
                        }
                        else
                        {
                            pelsara_Team_Manager.instance.Local_Player_Team_Changed();
                        }
                        break;
                }

                // could open it to any specific player if desired, for now just sending it to all as a multicast message.
                pelsara_MP_Networking.instance.Host_Sends_Player_Team(pelsara_MP_Networked_Player.localPlayerNetworkID, pelsara_MP_Networked_Player.localPlayerTeamID, pelsara_MP_Networked_Player.localPlayerSquadID);
            }
            else
            {
                // Clients set the fixed shared team locally for modes that have one. For all other
                // modes they keep their current value until the host's starting info arrives.
                switch (currentGameType.typeOfMatch)
                {
                    case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
                    case pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale:
                        pelsara_MP_Networked_Player.localPlayerTeamID = pelsara_Team_Manager.ffaTeamID;
                        pelsara_Team_Manager.instance.Local_Player_Team_Changed();
                        break;

                    case pelsara_Data_Online_Game.Online_Game_Type.CoOp:
                        pelsara_MP_Networked_Player.localPlayerTeamID = pelsara_Team_Manager.coOpTeamID;
                        pelsara_Team_Manager.instance.Local_Player_Team_Changed();
                        break;
                }

                // Called for every match type, including those whose team was just set locally.
                pelsara_MP_Networking.instance.Ask_Host_For_Starting_Info();
            }

            // tell the scene loader that the scene is ready to start
            pelsara_Manager_MP_Chat.instance.Scene_Manager_Ready(true);
            // Set again after team setup, alongside the state change to initialization.
            pelsara_MP_Gameplay.currentGameType = currentGameType;
            pelsara_MP_Gameplay.currentGameplayState = pelsara_MP_Gameplay.Gameplay_State.Game_Initialization;
        }
        else
        {
            PELSARA_UI_InGame_Menu.instance.mainButtonLayout.Set_Layout(0);
        }

        // sometimes the plane goes flying off without any camera.  Check to see if one exists after waiting for time setup during load
        if ((pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeTutorial))
            StartCoroutine(Open_Plane_Selection_Screen(0.1f));


        pelsara_Window_KillFeed.Clear_Kill_Feed();

        // set to signal that loading is done to all other scripts.
        StartCoroutine(Indicate_Game_Load_Finished());
    }
    #endregion Initialization Functions
    #region Update Functions
    // Update is called once per frame
    void Update()
    {
        // sometimes the plane gets destroyed after hitting another plane during takeoff.  This starts the plane check to make sure the plane is always
        // active.
        if (mainPlaneScript == null && !checkingForPlane && !pelsara_PlaneSelectionUI.showingPlaneSelect && pelsara_PlaneSelectionUI.instance.count <= 0 &&
            pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeTutorial && !roundOver)
        {
            checkingForPlane = true;
            StartCoroutine(Open_Plane_Selection_Screen(1f));
        }

        //If the plane isn't already rotating the other way, make it rotate this way smoothly.
        if ((pelsara_GlobalVariables.controllerTriggerLeft || pelsara_Manager_VR.instance.controllerSecondary.triggerButton.isButtonDown) && rotateDirection <= 0)
        {
            lastRotateAmt = Add_Rotation_Value(pelsara_GlobalVariables.controllerTriggerLeftValue + pelsara_Manager_VR.instance.controllerSecondary.triggerVal);

            rotateDirection = -1;
            //Some code to increase the rotation over time.
            rotateSmoothing += Time.deltaTime * rampUpTime;
            // With rampUpTime 0.75, smoothing climbs from 0 to the cap of 1 in about 1.33 seconds
            // of held input.
            if (rotateSmoothing > 1) rotateSmoothing = 1;
            // The turn rate scales with the square of the smoothing value, so halfway through the
            // ramp the plane turns at a quarter of the full rate.
            mainPlayerGameObject.transform.rotation = Quaternion.LookRotation(Quaternion.Euler(0, -rotateSpeed * rotateSmoothing * rotateSmoothing * Mathf.Deg2Rad * Time.deltaTime * lastRotateAmt, 0) * mainPlayerGameObject.transform.forward);

            //Only update blinders when turning if a blinder is in use.
            if (pelsara_GlobalVariables.blinderValue > 0)
                pelsara_Variables.New_Blinder_Scale(1 - rotateSmoothing, pelsara_GlobalVariables.blinderValue);
        }
        else if ((pelsara_GlobalVariables.controllerTriggerRight || pelsara_Manager_VR.instance.controllerPrimary.triggerButton.isButtonDown) && rotateDirection >= 0)
        {
            lastRotateAmt = Add_Rotation_Value(pelsara_GlobalVariables.controllerTriggerRightValue + pelsara_Manager_VR.instance.controllerPrimary.triggerVal);
            rotateDirection = 1;
            //Some code to increase the rotation over time.
            rotateSmoothing += Time.deltaTime * rampUpTime;
            if (rotateSmoothing > 1) rotateSmoothing = 1;
            mainPlayerGameObject.transform.rotation = Quaternion.LookRotation(Quaternion.Euler(0, rotateSpeed * rotateSmoothing * rotateSmoothing * Mathf.Deg2Rad * Time.deltaTime * lastRotateAmt, 0) * mainPlayerGameObject.transform.forward);

            //Only update blinders when turning if a blinder is in use.
            if (pelsara_GlobalVariables.blinderValue > 0)
                pelsara_Variables.New_Blinder_Scale(1 - rotateSmoothing, pelsara_GlobalVariables.blinderValue);
        }
        else if (rotateDirection != 0 && mainPlayerGameObject != null)
        {
            rotateSmoothing -= Time.deltaTime * rampDownTime;
            // Direction is zeroed before the clamp. On the frame smoothing runs out, the rotation
            // below therefore uses direction 0 and applies no turn.
            if (rotateSmoothing <= 0) rotateDirection = 0;
            rotateSmoothing = rotateSmoothing < 0 ? 0 : rotateSmoothing;

            // Triggers are released here, so the ramp-down keeps turning at the last averaged
            // input, lastRotateAmt, scaled by the direction of the turn that was in progress.
            mainPlayerGameObject.transform.rotation = Quaternion.LookRotation(Quaternion.Euler(0, rotateSpeed * rotateDirection * rotateSmoothing * rotateSmoothing * lastRotateAmt * Mathf.Deg2Rad * Time.deltaTime, 0) * mainPlayerGameObject.transform.forward);
            if (pelsara_GlobalVariables.blinderValue > 0)
            {
                pelsara_Variables.New_Blinder_Scale(1 - rotateSmoothing, pelsara_GlobalVariables.blinderValue);
            }
        }
    }//End Update

    // Use LateUpdate for the Show_Plane_Selection action, since the VR controller keeps the spawn menu open.
    void LateUpdate()
    {
        // Y button on oculus controllers is similar to the HTC Double Tap of the T button, but since no easy way to
        // detect double taps with oculus, simply using a single click.
        // Y press should take effect right away.
        switch (pelsara_Manager_VR.currentVrDeviceType)
        {
            case pelsara_Manager_VR.VRDeviceType.HTC:
                // Sets the same flag that is consumed later in this LateUpdate, so the press acts
                // in the same frame.
                if (pelsara_Manager_VR.instance.controllerPrimary.primaryButton.wasButtonDoubleTapped)
                {
                    pelsara_GlobalVariables.controllerButtonXPressed = true;
                }
                break;

            case pelsara_Manager_VR.VRDeviceType.OculusRift:
            case pelsara_Manager_VR.VRDeviceType.Quest:
            case pelsara_Manager_VR.VRDeviceType.Index:
                if (pelsara_Manager_VR.instance.controllerPrimary.secondaryButton.wasButtonPressed)
                {
                    pelsara_GlobalVariables.controllerButtonXPressed = true;
                }
                break;
        }


        //Plane selection can be activated by the A button on the oculus rift controller, the Y button on the Valve index
        //controller, and the T double tap on the HTC Vive and Vive Pro controllers.
        if (pelsara_GlobalVariables.controllerButtonXPressed || Input.GetKeyUp(KeyCode.Backspace))
        {
            // The button flag is cleared only when no menu is open, so a press made inside a menu
            // stays pending and acts once the menu closes.
            if (!pelsara_UI.inMenu)
            {
                pelsara_GlobalVariables.controllerButtonXPressed = false;
                pelsara_PlaneSelectionUI.Show_PlaneSelection();
                // The spawn camera is set before the plane is destroyed, and the follow object is
                // reset after that, so the camera never follows the destroyed plane.
                mainCameraController.Set_Starting_Camera();

                //Make sure the follow object is set back to default if the plane was turned off earlier
                mainCameraController.followObject = mainCameraController.defaultFollowObject;

                DestroyCurrentPlane();

                // Online, dropping the plane to reselect counts as killing oneself.
                if (pelsara_MP.mpActive)
                {
                    pelsara_MP_Gameplay.instance.Local_Player_Killed_Self();
                }
                planePreview.Set_Preview_Status(false);
            }
        }//End if button pressed

        //Check for a plane that crashed.
        if (crashPlane && mainPlaneGameObject != null)
        {
            crashPlane = false;
            // The camera is unparented first. Deactivating the plane would otherwise deactivate
            // the camera with it and leave nothing rendering during the crash delay.
            mainPlaneScript.planeCameraGameObject.transform.parent = null;
            // The reference lets Switch_To_Spawn_Point_View or Cancel_CoRoutines destroy the
            // detached camera later.
            orphanedCamera = mainPlaneScript.planeCameraGameObject; // assigning the camera to a reference to shut up the warning there.
            mainPlaneScript.gameObject.SetActive(false);
        }
    }//End LateUpdate

    void OnDestroy()
    {
        // Unsubscribes in reverse of Start, so static events stop holding this instance.
        pelsara_MP.event_Player_Got_Online_Kill -= Player_Got_Online_Kill;
        pelsara_MP_Gameplay.event_Round_Over -= MP_Round_Ended;

        instance = null;
    }
    #endregion Update Functions
    #region Additional Methods
    /// <summary>
    /// Adds the given throttle value to the rotation array and returns the resulting average.  Use this to smooth the
    /// rotation input for the race course.
    /// </summary>
    /// <param name="newValue"></param>
    /// <returns></returns>
    private float Add_Rotation_Value(float newValue)
    {
        byte index;
        // When numRotateValuesToKeep is 0 this cast wraps to 255, but the early return below runs
        // before iterateTo is ever used.
        byte iterateTo = (byte)(numRotateValuesToKeep - 1);
        float tempVal = 0.0f;

        //If there are no values to average, return zero.
        if (numRotateValuesToKeep < 1)
        {
            return 0;
        }

        //Else, average the last however many values that were saved.
        for (index = 0; index < iterateTo; index++)
        {
            rotationValues[index] = rotationValues[index + 1];
        }
        rotationValues[index] = newValue;

        for (index = 0; index < numRotateValuesToKeep; index++)
        {
            tempVal += rotationValues[index];
        }

        // The average always covers the whole window, including slots still at zero from Start, so
        // input eases in. Holding a trigger at 1.0 from rest gives 0.2, 0.4, 0.6, 0.8, then 1.0 on
        // the fifth frame.
        return tempVal / (float)numRotateValuesToKeep;
    }//End Add_Rotation_Value

    /// <summary>
    /// Co Routine to open the plane select menu after waiting a number of seconds.
    /// </summary>
    /// <param name="timeBeforeOpening"></param>
    /// <returns></returns>
    private IEnumerator Open_Plane_Selection_Screen(float timeBeforeOpening)
    {
        // When a crash has already cancelled the check, the wait and the reopen are both skipped.
        // The flag is cleared only on the path below, after the wait.
        if (!cancelPlaneCheck)
        {
            yield return new WaitForSeconds(timeBeforeOpening);
            // Adding a check to see if the plane should be shown again after finishing landing.
            if (mainPlaneScript == null && !cancelPlaneCheck) pelsara_PlaneSelectionUI.instance.Show_PlaneSelection(0.1f);

            cancelPlaneCheck = false;
        }
        // Cleared on every path so Update can start a new plane check later.
        checkingForPlane = false;
    }

    /// <summary>
    /// Use a CO routine to wait a few seconds after the plane has crashed to move the camera.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Switch_To_Spawn_Point_View()
    {
        yield return new WaitForSeconds(timeToWaitAfterCrashBeforeMovingCamera);
        mainCameraController.Set_Follow_Object_To_Default_Spawn_View();
        if (pelsara_PlaneSelectionUI.canOpenPlaneSelect)
        {
            mainPlaneScript.planeCamera.enabled = false;
            pelsara_PlaneSelectionUI.Show_PlaneSelection();
        }

        // Waits one more frame before destroying the detached camera, after the follow object has
        // been switched.
        yield return null;

        // 1-16-2020: removing properly orphaned camera after enough time has passed for the object to move from the plane details' position
        if (orphanedCamera) Destroy(orphanedCamera);
    }

    /// <summary>
    /// There are times where CO-Routines need to be canceled.  This method stops them all.
    /// </summary>
    public void Cancel_CoRoutines()
    {
        // 1-16-2020: in the event of an immediate plane destroy after crash/miss landing, this still tracks and destroys
        // the orphaned camera if exists
        if (orphanedCamera) Destroy(orphanedCamera);

        StopAllCoroutines();
    }

    /// <summary>
    /// Destroys the Current Plane GameObject and resets all required values.
    /// </summary>
    public void DestroyCurrentPlane()
    {
        // resetting minimap values too.
        if (pelsara_MiniMap_Manager.instance != null)
            pelsara_MiniMap_Manager.instance.Set_Map_Camera_Position(miniMapCamStartPosition, miniMapCamStartRotAngle);

        // mainPlaneScript is a component of mainPlaneGameObject, so this test also confirms the
        // plane object still exists.
        if (mainPlaneScript != null)
        {
            planePreview.Set_Preview_Status(false);
            // Destroyed immediately, so mainPlaneGameObject and mainPlaneScript compare as null
            // within this frame, before Update's plane check and the camera reset run.
            DestroyImmediate(mainPlaneGameObject);
        }

        //Set the player's status as dead
        pelsara_MP_Gameplay.currentPlayerStatus = pelsara_MP_Gameplay.Player_Status.Dead;
    }//End DestroyCurrentPlane

    /// <summary>
    /// When the plane crashes, move the plane's camera and switch to the spawn view.
    /// </summary>
    public void Plane_Crashed()
    {
        // resetting minimap values too.
        if (pelsara_MiniMap_Manager.instance != null)
            pelsara_MiniMap_Manager.instance.Set_Map_Camera_Position(miniMapCamStartPosition, miniMapCamStartRotAngle);

        // LateUpdate consumes this flag and detaches the camera before deactivating the plane.
        crashPlane = true;
        cancelPlaneCheck = true;
        // Stops Update from starting its own plane check while the crash view is pending.
        checkingForPlane = true;
        this.StartCoroutine(Switch_To_Spawn_Point_View());
        planePreview.Set_Preview_Status(false);
        //Set the player's status as dead
        pelsara_MP_Gameplay.currentPlayerStatus = pelsara_MP_Gameplay.Player_Status.Dead;
    }//End Plane_Crashed

    /// <summary>
    /// When the plane crashes, this should be called to play the crash sound.
    /// This sound is played on the GameManager object, which is set to the position
    /// that the crash occured in.
    /// </summary>
    public void Play_Crash_Sound_At_Position(Vector3 position)
    {
        // Stopped first so a sound still playing is restarted at the new position instead of
        // jumping there mid-play.
        if(mainSound.isPlaying) mainSound.Stop();
        mainSound.gameObject.transform.position = position;
        mainSound.Play();
    }//End Play_Crash_Sound_At_Position

    /// <summary>
    /// When the camera changes, call this function so the plane preview can be shown or removed
    /// based on whether of not the camera is following the plane.
    /// </summary>
    public void Camera_Changed()
    {
        // The preview is shown and the plane's own camera turned off only when an active plane
        // exists and the controller reports camera type 1. In every other case the preview is
        // hidden and the plane camera turned back on.
        if(mainPlaneScript != null && mainPlaneScript.gameObject.activeSelf && mainCameraController.Get_Camera_Type() == 1)
        {
            planePreview.Set_Preview_Status(true);
            mainPlaneScript.Set_Camera_Status(false);
        }
        else
        {
            planePreview.Set_Preview_Status(false);
            if (mainPlaneScript != null) mainPlaneScript.Set_Camera_Status(true);
        }
    }//End Camera_Changed

    /// <summary>
    /// Updates the index of the plane from the plane selection menu.  Use this to update the index
    /// by the direction moved in the menu.
    /// </summary>
    /// <param name="planeID"></param>
    public void Change_Plane(byte planeID)
    {//Check down
        // Ignored while there are no planes or while the yes/no dialog is open.
        if (planePrefabs.Length < 1 || pelsara_UI.instance.mainMenu_YesNo.gameObject.activeSelf) return;

        // Moving right past the last plane wraps to the first. With 4 prefabs, ID 4 becomes 0. The
        // parameter is a byte, so it cannot go below 0.
        if (planeID >= planePrefabs.Length)
        {
            planeID = 0;
        }

        currentPlane = pelsara_PlaneSelectionUI.ChangeSelection(planeID);
    }//End Change_Plane

    /// <summary>
    /// Creates a plane at the players spawn point and points towards an open flying zone based on the value
    /// gained from the id parameter.
    /// </summary>
    /// <param name="planeID"></param>
    public void Create_Plane(int planeID)
    {
        //Make sure the ID corrosponds to a plane
        if (planeID >= planePrefabs.Length) return;

        //Since the player got to this point, make sure the mouse is hidden when playing in an HTC Vive.
        pelsara_UI.instance.Hide_Mouse();

        //reset take off flags
        TakeoffSuccessfully = false;
        LandedSuccessfully = false;

        //if there is already a plane in the scene, destroy it
        if(mainPlaneGameObject != null)
        {
            // Destroy is deferred to the end of the frame. The field is reassigned to the new
            // plane on the next lines, so later code here only sees the new plane.
            Destroy(mainPlaneGameObject);
        }//End Destroy plane

        currentPlane = (byte)planeID;
        // Instantiates the prefab, stores the object, then fetches its airplane script. The script
        // can be null if the prefab lacks it, which is why later steps check it.
        mainPlaneScript = (mainPlaneGameObject = Instantiate(planePrefabs[currentPlane])).GetComponent<pelsara_Vehicle_Airplane>();

        PlayerObjectController.instance.transformToFollow = mainPlaneGameObject.transform;

        //2-18-2021: sending an offline spawn to a local method to wrap up further plane initialization specifics
        pelsara_RCAC_MP.instance.Spawn_Local_Player(0, planeID, mainPlaneGameObject);

        // 2-18-2021: moved around some appropriately relevant variables
        if (mainPlaneScript != null)
        {
            mainPlaneScript.Set_Variables();
        }

        // get the airplain script so time can be stopped when first beginning and the plane can be started 
        // after a button is pressed.
        if(mainPlaneGameObject != null)
        {
            mainAirplaneControl = mainPlaneGameObject.GetComponent<Unity_AeroplaneUserControl4Axis>();
            mainAirplanePhysicsController = mainPlaneGameObject.GetComponent<Unity_AirplanePhysics>();

            // 2-18-2021: replaced Reset_Plane with an appropriate setting of the follow object for the camera.
            if (mainPlaneScript != null)
            {
                mainCameraController.Update_Plane_Camera(mainPlaneScript.planeCameraGameObject, mainPlaneGameObject);
            }
        }

        // 1-23-2020: enabling flap buttons when supported by the plane
        pelsara_UI.instance.SetFlapsActive(Unity_AirplanePhysics.instance.HasFlaps);
        if (mainPlaneScript != null)
        {
            mainPlaneScript.Reset_Plane();
        }

        planePreview.Set_Preview_Model(currentPlane, mainPlaneGameObject);

        // resetting minimap values too.
        miniMapCamStartPosition = mainPlaneGameObject.transform.position;
        miniMapCamStartRotAngle = mainPlaneGameObject.transform.rotation.eulerAngles.y;

        // the minimap follows the new plane
        if (pelsara_MiniMap_Manager.instance != null)
            pelsara_MiniMap_Manager.instance.Set_Main_Player(mainPlaneGameObject.transform);
    }//End Create_Plane


    /// <summary>
    /// When using balloon capture a randomly shuffled order is created.  Those planes with
    /// the lowest wins value will have the highest precedence in each new selection.
    /// 
    /// The game will always start with the first index in the planeIndexList,
    /// </summary>
    public void Restart_Round()
    {
        //Restore plane movement by locking on the plane if it was turned off before playing again.
        pelsara_GlobalVariables.planeHasControl = true;
        // Flap buttons stay hidden until Create_Plane checks whether the new plane has flaps.
        pelsara_UI.instance.SetFlapsActive(false);

        //Need to restart particular game modes upon restart
        if (pelsara_BallonModeController.instance != null && pelsara_BallonModeController.instance.enabled)
        {
            pelsara_BallonModeController.instance.Restart_Round();
        }
        else if (pelsara_Tutorial.instance != null && pelsara_Tutorial.instance.enabled)
        {
            pelsara_Tutorial.instance.RestartRound();
        }
        else if (pelsara_BombDropModeController.instance != null && pelsara_BombDropModeController.instance.enabled)
        {
            pelsara_BombDropModeController.instance.Restart_Round();
        }
        else if (pelsara_RaceModeController.instance != null && pelsara_RaceModeController.instance.enabled)
        {
            pelsara_RaceModeController.instance.Restart_Round();
        }
        else if (pelsara_RingsModeController.instance != null && pelsara_RingsModeController.instance.enabled)
        {
            pelsara_RingsModeController.instance.Restart_Round();
        }
        else //Free Flight Specific Restart Methods
        {
            Restart_FreeFlight();
        }
    }//End Restart_Round

    /// <summary>
    /// Initialization methods specific to when a match just starts.
    /// </summary>
    private void Restart_FreeFlight()
    {
        TakeoffSuccessfully = false;
        LandedSuccessfully = false;

        mainCameraController.Set_Follow_Object_To_Default_Spawn_View();

        // The plane's camera is disabled so the spawn view renders while the selection screen is
        // up.
        if (mainPlaneScript != null) mainPlaneScript.planeCamera.enabled = false;

        pelsara_PlaneSelectionUI.Show_PlaneSelection();

        //Get rid of preview to make room for the plane selection colliders
        planePreview.Set_Preview_Status(false);
    }//End Restart_FreeFlight


    /// <summary>
    /// Whenever the player earns points by landing safely, this action is called,
    /// point value is appended along with success statement.
    /// </summary>
    public void LandingSuccess()
    {
        LandedSuccessfully = true;
        TakeoffSuccessfully = false;

        // general code to run whether in ffp or custom mode that gives the player a score
        pelsara_RCAC_Specific.instance.AwardPoints(100);

        // give the respective player the appropriate award, checking if the player is already on that award first
        if (pelsara_Camera_Controller.instance.currentCameraType == 1 && pelsara_Camera_Controller.instance.timeInFirstPersonCamera > 15)
        {
            GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 20);
        }
        else
        {
            GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 1);
        }


        // check for the hidden item mission
        pelsara_Window_HiddenItem.Successful_Landing();
    }//End Landing Success





    #endregion Additional Methods
    #region Accessors
    private IEnumerator Indicate_Game_Load_Finished()
    {
        //Wait for scripts to finish start method first
        yield return null;
        yield return null;
        // Two frames pass first, so Start methods on other scripts have all run before they see
        // loading as finished.
        gameLoadFinished = true;
    }//End Indicate_Game_Load_Finished


    /// <summary>
    /// Whether or not the player is currently playing a game and not the menu.
    /// </summary>
    public bool Get_Player_InGame_Status()
    {
        return inGame;
    }//End Get_Player_InGame_Status

    /// <summary>
    /// Takes in the main player for the game scene.
    /// </summary>
    /// <param name="player"></param>
    public void Set_Main_Player(pelsara_MainPlayer_Player player, AudioListener newListener)
    {
        mainPlayerScript = player;
        mainPlayerGameObject = mainPlayerScript.gameObject;
    }//End Set_Main_Player

    /// <summary>
    /// Called by the MP Game Manager when the game is over.  Specialized function to be handled by each plane
    /// manager.
    /// </summary>
    public virtual void MP_Round_Ended()
    {
        //Main code to handle the end of a round.
        //Show results thing.
        roundOver = true;
        // Blocks the selection screen before the coroutines are stopped, so nothing reopens it
        // after the round ends.
        pelsara_PlaneSelectionUI.canOpenPlaneSelect = false;
        Cancel_CoRoutines();

        //Update saved settings 
        pelsara_Saved_Settings.instance.Need_To_Save_Settings();

        if (pelsara_Vehicle_Airplane.instance != null) pelsara_Vehicle_Airplane.instance.MP_Round_Ended();

        Show_Round_Over_Camera();
    }//End MP_Round_Ended

    public void Show_Round_Over_Camera()
    {
    }//End Show_Round_Over_Camera

    /// <summary>
    /// Called my script elements that shouldn't be restarted, but that need to stop what they're doing
    /// whenever the player dies.
    /// </summary>
    public virtual void Main_Player_Dies()
    {
        //set rumble stop on vive controllers for this game style?
        pelsara_Controller.instance.Controller_Rumble_Stop(pelsara_GlobalVariables.controllingPlayerIndex);

        // there is no controllable authority after the player has dies
        mainPlayerAlive = false;

        pelsara_GlobalVariables.shouldShowScoreBoard = false;

        pelsara_Weapon_Manager.instance.Local_Player_Died();
    }

    /// <summary>
    /// Sets a variable for whether the player has started a game or is still in the 
    /// menu.  This is used to adjust what is visible at start.
    /// </summary>
    /// <param name="status"></param>
    public void Set_Player_Playing_Status(bool status)
    {
        inGame = status;
    }//End Set_Player_Playing_Status

    /// <summary>
    /// Gets whether or not the player has started the game.
    /// </summary>
    /// <returns></returns>
    public bool Get_Player_Playing_Status()
    {
        return inGame && mainPlayerAlive;
    }//End Get_Player_Playing_Status

    protected void Determine_Which_Players_Are_In_Visible_Range_To_Main_Player()
    {
    }

    /// <summary>
    /// Returns the distance squared for speed of calculations.
    /// If no game in progress (or menu up), return a really big number for the distance
    /// so vehicles at spawn or in menu don't show big explosions.
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public float Get_Distance_Sqr_To_Main_Player(Vector3 position)
    {
        // Returns squared distance so callers can compare against squared limits such as
        // maxDistanceForPlayerAnimationsToRunSqr without a square root.
        if (mainPlayerGameObject != null && inGame)
            return (position - mainPlayerGameObject.transform.position).sqrMagnitude;
        else
            return 100000;
    }

    /// <summary>
    /// 2-19-2018: Modified to return information particular to MP style additional damage multiplier and the object ID
    /// so sub hits can be fetched from their tracking object.  Dummy detectors are always normal and have no object.
    /// </summary>
    /// <param name="obj"></param>
    public void Get_Damage_Handler(GameObject obj, pelsara_GlobalVariables.damage_info_record recordToFill)
    {
        if ((tempDamageForwarder = obj.GetComponent<pelsara_Damage_Forwarder>()) != null)
        {
            recordToFill.multiplier = tempDamageForwarder.damageMultiplier;
            recordToFill.damageHandler = tempDamageForwarder.mainDamageHandler;
            recordToFill.colliderType = tempDamageForwarder.typeOfHit;
            // -1 marks a hit with no tracked sub-object. IDs must fit in an sbyte (-128 to 127)
            // after the cast.
            recordToFill.objectID = (sbyte)(tempDamageForwarder.isDamageObject ? tempDamageForwarder.objectID : -1);
        }
        else
        {
            recordToFill.multiplier = 1.0f;
            recordToFill.objectID = -1;
            recordToFill.colliderType = pelsara_Damage_1.damgeColliderType.normal;
            // The collider's own object is searched first, then its root. The second lookup runs
            // only when the first finds nothing.
            if ((tempDamageHandler = obj.GetComponent<pelsara_Damage_1>()) != null || (tempDamageHandler = obj.transform.root.gameObject.GetComponent<pelsara_Damage_1>()) != null)
            {
                recordToFill.damageHandler = tempDamageHandler;
            }
            else
            {
                recordToFill.damageHandler = null;
            }
        }
    }//End Get_Damage_Handler

    /// <summary>
    /// Sets the active state for MainPlayer's rendering camera.  Used to disable the main player camera to prevent
    /// rendering when flying, etc.
    /// </summary>
    public void Set_MainPlayer_View_Status(bool isActive)
    {
        //(2-6-2020): check for a null main player
        if (mainPlayerScript == null) return;
        // Enable shows the camera, and disabling it shows the plane's camera instead.
        mainPlayerScript.cameraMainPlayer.enabled = isActive;

        //VR Version Check
        if (mainPlayerScript.cameraVRPostReprojection != null) mainPlayerScript.cameraVRPostReprojection.enabled = isActive;
        if (mainPlayerScript.cameraVR != null) mainPlayerScript.cameraVR.enabled = isActive;

        //Weapon cameras need to be on if weapons are to be rendered.
        if (mainPlayerScript.cameraWeapon != null) mainPlayerScript.cameraWeapon.enabled = isActive;
    }//End Set_MainPlayer_View_Status

    /// <summary>
    /// Sets the active state for MainPlayer's rendering camera.  Used to switch the camera view to the RoundOver camera
    /// to show final results.
    /// </summary>
    public void Set_MainPlayer_View_Status_For_MP_Results_Screen()
    {
        //(2-6-2020): check for a null main player
        if (mainPlayerScript == null) return;

        // 2-12-2020: this RoundOver camera doesn't yet exist, so making everything "side" the main camera
        // Enable shows the camera, and disabling it shows the plane's camera instead.
        mainPlayerScript.cameraMainPlayer.enabled = (roundOverCamera == null);

        //VR Version Check
        // 2-12-2020: this RoundOver camera doesn't yet exist, so making everything "side" the main camera
        if (mainPlayerScript.cameraVRPostReprojection != null) mainPlayerScript.cameraVRPostReprojection.enabled = true;
        if (mainPlayerScript.cameraVR != null) mainPlayerScript.cameraVR.enabled = (roundOverCamera == null);

        //Weapons are not rendered on the results screen.
        if (mainPlayerScript.cameraWeapon != null) mainPlayerScript.cameraWeapon.enabled = false;
    }//End Set_MainPlayer_View_Status_For_MP_Results_Screen

    /// <summary>
    /// Called when the player got a kill while playing online.  Points are earned
    /// based on a predefined value.
    /// </summary>
    public virtual void Player_Got_Online_Kill(int networkID)
    {
        pelsara_UI.instance.Public_Play_Sound(2, 1.75f);

        Increment_KillStreak();

        // initiang a promotion check for every kill overall, "casual" players will see their next rank much sooner now
        // (2-21-2021) adding the total RCAC score value to all checks
        Check_For_Promotion(pelsara_GlobalVariables.mpScore + mainPlayerNetworkPlayer.stats[0]);

        // 1-7-2020: awarding combat (not mapping/watching/etc) points when getting a kill
        pelsara_RCAC_Specific.instance.AwardCombatPoints(50);
    }//End Player_Got_Online_Kill

    /// <summary>
    /// Resets the killstreak counter.  Called whenever a player dies.
    /// </summary>
    public void Reset_Killstreak()
    {
        // Not called from within this class; Increment_KillStreak keeps counting until this runs.
        killStreak = 0;
    }//End Reset_Killstreak

    /// <summary>
    /// Increments the killstreak counter and checks to see if a kill was earned.
    /// Calls static methods that interact with events to establish stats are highscores.
    /// </summary>
    public virtual void Increment_KillStreak()
    {
        killStreak++;

        // 1-7-2020: using main value names here now, moving the setting of stat to these methods
        // also new event for a "bonus", like the free flight route completion
        pelsara_RCAC.Increment_KillStreak(killStreak);

        pelsara_MP_Networked_Player.Set_Local_Player_Stat_To_High_Value(5, killStreak);

    }//End Increment_KillStreak

    /// <summary>
    /// Check to see if the passed in value is high enough to achieve a promotion.
    /// </summary>
    /// <param name="totalScore"></param>
    public virtual void Check_For_Promotion(int totalScore)
    {
        // Highest rank a player can be promoted to.
        int maxRank = 22;
        int currentRank = pelsara_MP.mpRank;
        // Points needed for the next rank, capped at maxRank. At rank 22, this asks for the
        // rank-22 threshold again.
        pointsToNextRank = pelsara_RCAC_Specific.instance.Get_Points_Required_For_Rank(pelsara_MP.mpRank < maxRank ? pelsara_MP.mpRank + 1 : maxRank);

        // With no network player, no promotion happens, but pointsToNextRank has still been
        // refreshed above.
        if (totalScore >= pointsToNextRank && currentRank < maxRank && mainPlayerNetworkPlayer != null)
        {
            // Loops so that a single large score gain can pass several thresholds at once. The
            // player is still told and settings are saved only once.
            while (totalScore >= pointsToNextRank && currentRank < maxRank)
            {
                currentRank++;

                //Update Info
                mainPlayerNetworkPlayer.rank = currentRank;
                pelsara_MP.mpRank = currentRank;
                pointsToNextRank = pelsara_RCAC_Specific.instance.Get_Points_Required_For_Rank(pelsara_MP.mpRank < maxRank ? pelsara_MP.mpRank + 1 : maxRank);
            }

            //Inform the user
            pelsara_RCAC.instance.Got_Promotion();

            //Update Saved Settings
            pelsara_Saved_Settings.instance.Need_To_Save_Settings();
        }
    }//End Check_For_Promotion

    /// <summary>
    /// Marks the award as earned for the given player, if the player has not earned it yet.
    /// </summary>
    public static void Award_Earned(sbyte playerIndex, ushort awardID)
    {
        // there is no need to set the award again if the local player already earned it - use -1 when required. 
        if (playerIndex > -1 && !pelsara_GlobalVariables.playerScores[playerIndex].awardEarned[awardID])
        {
            pelsara_GlobalVariables.playerScores[playerIndex].awardEarned[awardID] = true;
        }
    }

    /// <summary>
    /// Opens the menu when the user is no longer present, but only when the game has started, no menu is open and not playing online.
    /// </summary>
    /// <param name="hasFocus"></param>
    public static void User_Is_Present_Changed(bool hasFocus)
    {
        // Online matches cannot pause, so losing the user opens the menu only offline, and only if
        // the menu is not already open or paused.
        if (instance != null && !hasFocus && !PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf && !PELSARA_UI_InGame_Menu.instance.windowPaused && !pelsara_MP.mpActive)
        {
            pelsara_UI.instance.Open_Menu_When_VR_Input_Lost();
        }
    }

    /// <summary>
    /// Applies a new or original state for the application focus, but only when the game has started (and not in the start menu).
    /// </summary>
    /// <param name="hasFocus"></param>
    public static void Input_Focus_Changed(bool hasFocus)
    {
        // Recorded even when no GameManager exists, for example in the start menu.
        pelsara_GlobalVariables.systemDialogOpen = !hasFocus;

        if (instance != null)
        {
            // (2-2-21): further restructuring of character and plane focus change methods
            // 1) store current pause state, 2) restore based on that state when focus returns.
            if (!hasFocus)
            {
                // Captured at focus loss and kept in static fields. When focus returns, the code
                // resumes or shows again only what this handler hid, and leaves anything paused by
                // the menu alone.
                inGameMenuOpen = PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf || PELSARA_UI_InGame_Menu.instance.windowPaused;
                
                if (pelsara_Vehicle_Airplane.instance != null)
                {
                    // Online play and an already open menu are excluded, so only a plane that was
                    // running gets paused and later resumed here.
                    resumeAirplaneAfterFocusChange = !inGameMenuOpen && !pelsara_MP.mpActive;

                    if (resumeAirplaneAfterFocusChange)
                    {
                        pelsara_Vehicle_Airplane.instance.mainRenderList.Set_Invisible_And_Save_State();
                        pelsara_Vehicle_Airplane.instance.Set_Bomb_Visibility(false);
                        pelsara_Vehicle_Airplane.instance.Pause_Airplane(false);
                    }
                }

                pelsara_UI.instance.Close_All_UI_Windows(false);

                // 2-8-21: also hiding the character when the plane is not in use
                if (!pelsara_Camera_Controller.isPlaneCamera && !inGameMenuOpen)
                {
                    PlayerObjectController.instance.mainPlayerRenderList.Set_Invisible_And_Save_State();
                }
            }
            else// (hasFocus)
            {
                // 2-8-21: resuming only when the plane was paused by the focus change and not by the menu.
                if (pelsara_Vehicle_Airplane.instance != null && resumeAirplaneAfterFocusChange)
                {
                    pelsara_Vehicle_Airplane.instance.mainRenderList.Restore_Saved_State();
                    pelsara_Vehicle_Airplane.instance.Set_Bomb_Visibility(true);
                    pelsara_Vehicle_Airplane.instance.Resume_Airplane(false);
                }

                // 2-8-21: also showing the character again too, when the need is right.
                if (!pelsara_Camera_Controller.isPlaneCamera && !inGameMenuOpen)
                {
                    PlayerObjectController.instance.mainPlayerRenderList.Restore_Saved_State();
                }
            }
        }
    }
    #endregion Accessors
}//End of Class GameManager
