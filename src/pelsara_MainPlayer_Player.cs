/*
 * Drives the local player in a Unity scene networked with Photon. pelsara_Start sets up the
 * character, then runs pelsara_Awake, which collects scene singletons, hooks the damage receiver's
 * destroyed and damaged callbacks, and records the starting camera, spine and collider values. It
 * then starts coroutines that wait for the online index and poll health. Each frame, Update
 * forwards the right trigger to the primary weapon outside VR; during the death pause it eases the
 * VR anchor back to its offset instead. LateUpdate publishes the camera frustum and FOV tangent to
 * GameManager. Player_Killed removes the input actuator and starts deadTimer; Main_Player_Respawns
 * clears state, tells other clients by RPC and re-adds the actuator.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.XR;
using Photon.Pun;
using MelriVia;
using static UnityEngine.Rendering.DebugUI;

public class pelsara_MainPlayer_Player : pelsara_Player
{
    // Unity Member Info
    public float footStepsAudibleDistance = 1.5f;
    /// <summary>
    /// cameraMainPlayer feeds the frustum planes and FOV tangent in LateUpdate; cameraWeapon is
    /// switched off by Scope_Active while a scope is active.
    /// </summary>
    public Camera cameraMainPlayer, cameraWeapon, cameraVR, cameraVRPostReprojection;
    public Transform[] playerSpineTransforms;
    public pelsara_Damage_1 mainDamageReceiver;
    public pelsara_Data_Player_Class playerClassData;
    public CharacterController mainCharacterController;
    public pelsara_Weapon_BulletWhiz bulletWhizScript;
    public AudioListener mainAudioListener;
    public PhotonView photonView;
    public pelsara_Sound mainSound;
    public pelsara_Data_Sound soundMedkit;
    /// <summary>
    /// Passed to the character's Setup_Local_Player in pelsara_Start.
    /// </summary>
    public pelsara_MainPlayer_Player thisScript;
    /// <summary>
    /// Each entry is started once in pelsara_Start and then updated every Update call, whether or
    /// not the player is alive.
    /// </summary>
    public pelsara_External_Interface[] interfaceScripts;
    public pelsara_VR_Laser_Pointer hackLaserPointer;
    /// <summary>
    /// Local pose given to hackLaserPointer in pelsara_Start, together with an identity local
    /// rotation.
    /// </summary>
    private Vector3 hackLaserPointerLocalPosition = new Vector3(0, -0.07139993f, -0.03609997f);
    public pelsara_Collider_List colliderListPlayer;
    public UnityEngine.AI.NavMeshObstacle playerNavMeshObstacle;


    /// <summary>
    /// Its input flags are cleared by Reset. It is removed from pelsara_Controller in Player_Killed
    /// and added back in Main_Player_Respawns, so input only reaches it while the player is alive.
    /// </summary>
    public pelsara_Actuator_VR_Device inputActuator;

    // PS4 Instantiation Info
    private byte currentTrackedDeviceCount = 1;

    // General Info
    [System.NonSerialized] public bool isGrounded = true;

    // Controls Modes and Status (which controls are currently in use)
    [System.NonSerialized] public pelsara_PlayerControls.Controll_Scheme controlsMode;
    private byte currentPrimaryWeaponControllerType;
    [System.NonSerialized] public pelsara_PlayerControls.Controll_Scheme controlsModeSidearm = pelsara_PlayerControls.Controll_Scheme.None;
    private byte currentSideArmControllerType;
    private byte lastControlBitField;

    // Player Status
    private bool needToRotateSpine;
    /// <summary>
    /// isDead and isDying are set in Player_Killed; isDead is cleared again in
    /// Main_Player_Respawns.
    /// </summary>
    [System.NonSerialized] public bool isCrouching, isRunning, isUsingIronSights, isReloading, isMeleeing, isDying, isJumping, isWalking, isDead;
    private bool changingWeapon;
    private bool inventoryHack;
    private bool meleeFinished = true;
    private bool showMedicHealingStatus, receivingFirstaid;
    private int weaponToChangeTo;

    // Player Timers
    private float deadTimer;

    // Player Transform References
    public Transform mainTransform;
    public Transform transformCameraDeathAngle;
    public Transform transformProjectileCameraSpawnLocation;
    [System.NonSerialized] public Transform mainAudioListenerTransform;

    // Camera System
    [System.NonSerialized] public float ironSightsLerp = 0;
    [System.NonSerialized] public Transform transformCurrentProjectileSpawnLocation, transformCurrentProjectileSpawnLocationSecondary;
    /// <summary>
    /// Replaced in pelsara_Start by blinderMaxSpeed minus blinderSpeedThreshold, which is 7 with
    /// the defaults of 17 and 10.
    /// </summary>
    private float blinderSpeedRange = 256;
    public Vector3 headBob = Vector3.zero;
    public Vector3 ironSightsOffset = Vector3.forward;
    /// <summary>
    /// Set to the inverse of pelsara_MP.mpActive in pelsara_Start.
    /// </summary>
    private bool isSinglePlayer = true;
    [System.NonSerialized] public GameObject mainCharacterGameObject;

    public Transform mainCameraTransform;
    public Transform mainCameraRotationPoint;
    public Transform cameraVerticalStabilizingTransform;

    /// <summary>
    /// Blend fraction for the death-time VR anchor lerp. Player_Killed and Reset set it to 0.
    /// Outside VR it grows by gameplay delta times 4, so it reaches 1 after about 0.25 s; in VR it
    /// jumps straight to 1. Mathf.Lerp clamps t, so values above 1 act as 1.
    /// </summary>
    private float lerpPercent = 1;
    private UnityEngine.Vector3 weaponRootLocalPositionNormal;
    private float dropAmmoTime = 3f;
    private float degX, degY;
    /// <summary>
    /// Starts at 0, so the first LateUpdate computes the FOV tangent for any nonzero field of view.
    /// </summary>
    private float lastCameraFOV;

    // Movement Data
    public Vector3 mainPlayerVelocity = Vector3.zero;

    // Weapons
    public Transform paragonTargetStanding, paragonTargetCrouching;
    public GameObject[] weaponRoots;
    public Transform mainParagonTarget;
    private float dropAmmoTimer;
    [System.NonSerialized] public pelsara_Weapon mainWeaponScriptPrimary, mainWeaponScriptSecondary;
    private byte equipedItems;
    private int numWeaponTransforms;
    private byte weaponHeldBeforeSwitchingToGrenade;
    private byte weaponHeldWhenEnteringVehicle, weaponHeldWhenStartingMelee;
    private pelsara_Data_Weapon weaponInstanceInInventoryPrimary, weaponInstanceInInventorySecondary;
    [System.NonSerialized] public int weaponPrimaryInventoryIndex = -1;
    [System.NonSerialized] public int weaponSecondaryInventoryIndex = -1;
    [System.NonSerialized] public int currentInvItemInventoryIndex = -1;


    // inventory items
    [System.NonSerialized] public pelsara_Inventory_Item currentInvItem;
    private pelsara_Inventory_Item invItemToSwitchTo;
    private GameObject currentWeaponGameObjectPrimary;
    private GameObject currentWeaponGameObjectSecondary;
    public Transform weaponRoot;
    [System.NonSerialized] public float timerMovePrimaryButton;
    private bool touchHeld;
    private byte lastControlState;
    private int hackOldIndex;

    // Vr Mode
    public bool prefabVrOnly = true;
    public Transform mainVRPosition;
    /// <summary>
    /// Rest local position of mainVRPosition, captured in pelsara_Start. It is restored on respawn
    /// and is the target of the lerp during the death pause.
    /// </summary>
    private Vector3 vrOffset;
    private Vector3 lastPlayerPosition;
    private Vector3 preVehicleVROffset;
    public Vector3 vrVehicleCameraHeightAdjustment = new Vector3(0, -0.125f, 0);
    private Vector3 vrSyncingStartPosition;
    /// <summary>
    /// Captured in pelsara_Awake together with the starting rotation. Restore_Player_Camera
    /// reapplies both after re-parenting the camera under mainVRPosition.
    /// </summary>
    private Vector3 mainCameraStartingLocalPosition;
    /// <summary>
    /// One local Euler angle set per spine transform, filled in pelsara_Awake.
    /// </summary>
    private Vector3[] startingRotation;
    private Transform weaponRootTransform;
    private Quaternion mainCameraStartingLocalRotation;
    private float timerTouchPadHeld = 0f;
    private bool dualWielding;
    private bool wasHoldingSidearm, primaryIsMelee;
    private bool requestingMedic;
    private bool crossHairStatus;
    private float wieldWeaponPercent, unWieldWeaponPercent;
    private float meleePercent;
    /// <summary>
    /// Set to half of timeToMelee in pelsara_Start, which is 0.375 s with the default 0.75.
    /// </summary>
    private float meleeThreshold;
    private float currentTimeToChangeWeapons;
    private int numSpineTransforms;
    private float runningBob;
    private float walkingBob;
    private int pointsPerSuicide = 0;
    private float prevControllerHeight;
    private Vector3 prevControllerCenter;
    private float prevControllerRadius;
    /// <summary>
    /// Copy of the controller center with y set to half of crouchingColliderHeight. With the
    /// default 1.15 that is 0.575, so a capsule of that height would span local y 0 to 1.15.
    /// </summary>
    private Vector3 crouchingColliderCenter;
    private float lastVRHeight;
    private float vrCorrectHeight;
    public float attackDistanceSqr = 4f;
    public float attackAngle = 30f;
    public float deathPauseTime = 1f;
    public float ironSightsSpeed = 4f;
    public float timeToChangeWeapon = 0.125f;
    public float timeToMelee = 0.75f;
    public float vrHeadDisplacementThreshold = 0.5f;
    /// <summary>
    /// On respawn the sent position is set one unit above the current one, so it differs from the
    /// current position.
    /// </summary>
    private Vector3 lastNetworkPositionSent, lastNetworkDirectionSent;
    private pelsara_Player_Remote currentRemotePlayer;
    /// <summary>
    /// Tracks the last health seen by Send_Health_Updates; reset to current health on respawn.
    /// </summary>
    private float lastHealthValue;
    /// <summary>
    /// 1 divided by the spine count. This is float division, so zero spine transforms gives
    /// infinity rather than an exception.
    /// </summary>
    private float invNumSpineTransforms;
    private Vector3 trackedHandDirectionPrimary;
    private Vector3 trackedHandDirectionSecondary;
    public float impactDamageTolerance = 2f;
    /// <summary>
    /// Both arrays must have one entry per spine transform. pelsara_Awake replaces a mismatched
    /// array with all Vector3.up entries for horizontal and all Vector3.left entries for vertical.
    /// </summary>
    public Vector3[] rotationHorizontal;
    public Vector3[] rotationVertical;

    // Scene References
    private GameManager sceneManager;
    public float crouchingColliderHeight = 1.15f;
    private int ffaTeamID;
    
    public AudioClip healthClip;
    public AudioClip deathClip;
    public AudioClip soundUnwield;
    public AudioClip soundWieldPrimary;
    public AudioClip soundWieldSecondary;
    public AudioClip soundWieldMelee;
    private pelsara_MP_Networking mainNetwork;
    private pelsara_MP_Gameplay mainNetworkGame;
    private pelsara_UI mainUI;
    private pelsara_Weapon_Info mainWeaponInfo;
    /// <summary>
    /// Invoked near the end of Main_Player_Respawns, after Reset has cleared the input flags.
    /// </summary>
    public Player_Respawn_Callback cbPlayerRespawn;
    public delegate void Player_Respawn_Callback();
    private pelsara_PS4 mainPS4Script;
    private pelsara_Controller mainControlsScript;
    /// <summary>
    /// Together these set blinderSpeedRange in pelsara_Start.
    /// </summary>
    public float blinderMaxSpeed = 17f;
    public float blinderSpeedThreshold = 10f;
    private pelsara_Player_Character mainCharacterScript;

    /// <summary>
    /// Clears every listed actuator flag so a held input does not carry over, for example across a
    /// respawn, and zeroes lerpPercent. Unity also calls a MonoBehaviour method named Reset in the
    /// editor when the component is reset.
    /// </summary>
    public void Reset()
    {
        if (inputActuator != null)
        {
            inputActuator.rightHandNextItem = false;
            inputActuator.leftHandNextItem = false;
            inputActuator.rightHandDropItem = false;
            inputActuator.leftHandDropItem = false;
            inputActuator.rightHandItemAction1 = false;
            inputActuator.rightHandItemAction2 = false;
            inputActuator.playerClassAction1 = false;
            inputActuator.playerCrouch = false;
            inputActuator.playerJump = false;
            inputActuator.playerMelee = false;
            inputActuator.playerRequestAction1 = false;
            inputActuator.playerRun = false;
            inputActuator.uiShowScoreboard = false;
            inputActuator.uiToggleHUD = false;
        }
        lerpPercent = 0;
    }

    private AudioSource mainAudio;

    /// <summary>
    /// Not a Unity message. pelsara_Start calls it explicitly, so the singletons and cached
    /// transforms it sets are only valid after pelsara_Start has run.
    /// </summary>
    private void pelsara_Awake()
    {
        mainWeaponInfo = pelsara_Weapon_Info.instance;
        mainUI = pelsara_UI.instance;
        sceneManager = GameManager.instance;

        lastPlayerPosition = transform.position;


        // Logs a missing reference, then falls back to a component lookup on this object so later
        // calls still have a target.
        if (photonView == null) { Debug.LogError("Error - Photon view not assigned on " + gameObject.name); photonView = GetComponent<PhotonView>(); }
        if (mainTransform == null) { Debug.LogError("Error - main transform not set on " + gameObject.name); mainTransform = transform; }

        // mainAudio is only looked up when healthClip is assigned. Play_Weapon_Wielding_Sound
        // plays through it.
        if (healthClip != null) { mainAudio = GetComponent<AudioSource>(); }

        sceneManager = GameManager.instance;
        if (sceneManager != null) { sceneManager.Set_Main_Player(this, mainAudioListener); pointsPerSuicide = sceneManager.pointsPerSuicide; }

        mainNetworkGame = pelsara_MP_Gameplay.instance;

        if (mainDamageReceiver == null) { mainDamageReceiver = GetComponent<pelsara_Damage_1>(); }
        if (mainDamageReceiver != null)
        {

            // Removing each handler before adding it keeps a second run from subscribing
            // Player_Killed or Player_Receives_Damage twice.
            mainDamageReceiver.reportObjectDestroyed -= Player_Killed;
            mainDamageReceiver.reportObjectDestroyed += Player_Killed;

            mainDamageReceiver.cb_ObjectDamaged -= Player_Receives_Damage;
            mainDamageReceiver.cb_ObjectDamaged += Player_Receives_Damage;
            // The team and online status come from the scene-wide GameManager and pelsara_MP
            // values at setup time; Main_Player_Respawns reapplies the team.
            mainDamageReceiver.Set_Team_ID(GameManager.instance.localPlayerTeamID);
            mainDamageReceiver.Set_Online_Status(pelsara_MP.mpActive);

        }

        mainNetwork = pelsara_MP_Networking.instance;


        if (mainCharacterController == null) { mainCharacterController = GetComponent<CharacterController>(); }
        if (bulletWhizScript == null)
        {
            Debug.Log("Main bullet whiz script has not been set on main player script " + gameObject.name);
            bulletWhizScript = GetComponentInChildren<pelsara_Weapon_BulletWhiz>();
        }

        if (weaponRoot != null) { weaponRootLocalPositionNormal = weaponRoot.transform.localPosition; }

        mainPS4Script = pelsara_PS4.instance;
        mainControlsScript = pelsara_Controller.instance;

        numWeaponTransforms = (byte)weaponRoots.Length;

        mainCameraTransform = cameraMainPlayer.transform;
        // In VR the tracked anchor mainVRPosition acts as the vertical stabilizing transform;
        // otherwise the camera itself does.
        cameraVerticalStabilizingTransform = pelsara_Variables.vrMode ? mainVRPosition : mainCameraTransform;
        vrSyncingStartPosition = cameraVerticalStabilizingTransform.transform.localPosition;

        transformCurrentProjectileSpawnLocation = transformProjectileCameraSpawnLocation;

        numSpineTransforms = playerSpineTransforms.Length;
        // Must come after numSpineTransforms is set.
        invNumSpineTransforms = 1f / numSpineTransforms;
        startingRotation = new Vector3[numSpineTransforms];
        for (byte i = 0; i < numSpineTransforms; i++)
        { startingRotation[i] = playerSpineTransforms[i].localEulerAngles; }
        // Checks the per-spine axis arrays against the spine count so that later per-index access
        // stays within bounds.
        if (rotationHorizontal.Length != numSpineTransforms)
        {
            Debug.LogError("PELSARA Number of rotation x vectors doesn't equal number of spine transforms on remote player script " +
                gameObject.name);
            rotationHorizontal = new Vector3[numSpineTransforms];
            for (byte i = 0; i < numSpineTransforms; i++)
            { rotationHorizontal[i] = Vector3.up; }
        }
        if (rotationVertical.Length != numSpineTransforms)
        {
            Debug.LogError("PELSARA Number of rotation y vectors doesn't equal number of spine transforms on remote player script " +
                gameObject.name);
            rotationVertical = new Vector3[numSpineTransforms];
            for (byte i = 0; i < numSpineTransforms; i++)
            { rotationVertical[i] = Vector3.left; }
        }

        // Registers this player with the main game only after the cached references above are in
        // place.
        pelsara_Main_Game.instance.Main_Player_Created(this);

        mainCameraStartingLocalPosition = mainCameraTransform.localPosition;
        mainCameraStartingLocalRotation = mainCameraTransform.localRotation;
        mainAudioListenerTransform = mainAudioListener.transform;
        if (pelsara_MiniMap_Manager.instance != null)
        {
            // Indexes availableTeams by the local team ID, which requires sceneManager to be
            // non-null at this point.
            pelsara_MiniMap_Manager.instance.Add_Team_To_Allowed_List(pelsara_Team_Manager.instance.availableTeams[sceneManager.localPlayerTeamID]);
        }
    }

    /// <summary>
    /// Character setup comes first, then pelsara_Awake, then the base start. The values below use
    /// the controller and VR anchor cached or resolved in those steps.
    /// </summary>
    override public void pelsara_Start(GameObject mainCharacter)
    {
        if (mainCharacter != null)
        {
            mainCharacterScript = mainCharacter.GetComponent<pelsara_Player_Character>();
            if (mainCharacterScript != null)
            {
                mainCharacterScript.Setup_Local_Player(thisScript, mainDamageReceiver);
            }
        }
        pelsara_Awake();

        base.pelsara_Start(mainCharacter);
        blinderSpeedRange = blinderMaxSpeed - blinderSpeedThreshold;
        prevControllerHeight = mainCharacterController.height;
        prevControllerCenter = mainCharacterController.center;
        prevControllerRadius = mainCharacterController.radius;
        crouchingColliderCenter = prevControllerCenter;
        // Only the vertical center changes, to half the crouch height, so a crouch capsule would
        // rest on the same base.
        crouchingColliderCenter.y = crouchingColliderHeight / 2;
        meleeThreshold = 0.5f * timeToMelee;
        weaponRootTransform = weaponRoot.transform;

        // Captured here so Update's death lerp and the respawn can return the anchor to this local
        // offset.
        vrOffset = mainVRPosition.localPosition;

        if (sceneManager != null) { sceneManager.Set_Main_Player(this, mainAudioListener); pointsPerSuicide = sceneManager.pointsPerSuicide; }

        isSinglePlayer = !pelsara_MP.mpActive;
        if (mainDamageReceiver != null && playerClassData != null)
        {
            // Class data sets the maximum health and fills health to it.
            mainDamageReceiver.Set_Max_Health_And_Give_Full_Health(playerClassData.maxHealth);
        }
        if (mainDamageReceiver != null)
        {
            // A negative online index means it is not assigned yet. The coroutine polls until it
            // is, so the damage receiver is never given a negative index.
            if (pelsara_MP_Networked_Player.localPlayerOnlineIndex < 0)
            {
                StartCoroutine(Wait_For_Online_Index());
            }
            else
            {
                mainDamageReceiver.Set_Player_Online_Index(pelsara_MP_Networked_Player.localPlayerOnlineIndex);
            }
        }
        ffaTeamID = pelsara_Team_Manager.ffaTeamID;

        for (byte i = 0; i < interfaceScripts.Length; i++)
        { interfaceScripts[i].pelsara_Start(); }

        // Started once and loops for the lifetime of this component.
        StartCoroutine(Send_Health_Updates());


        if (hackLaserPointer != null)
        {
            hackLaserPointer.transform.localPosition = hackLaserPointerLocalPosition;
            hackLaserPointer.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// While playing with no system dialog open, it updates the touchpad timer and trigger state.
    /// Otherwise, during the death pause while still in game, it eases the VR anchor height back.
    /// Interface updates and the view direction run in both cases.
    /// </summary>
    private void Update()
    {
        if (sceneManager.Get_Player_Playing_Status() && !pelsara_GlobalVariables.systemDialogOpen)
        {
            // Uses real-time delta, so the hold timer is not affected by gameplay time scaling,
            // and it resets to 0 as soon as the pad is released.
            if(pelsara_GlobalVariables.touchPadHeld) { timerTouchPadHeld += pelsara_Main_Game.deltaTimeRealTime; }
            else { timerTouchPadHeld = 0; }
            if (!pelsara_Variables.vrMode)
            {
                // An open window blocks firing by forcing the trigger-press flag false. Otherwise
                // the flag mirrors the right trigger each frame.
                if (pelsara_GlobalVariables.windowOpen) { mainWeaponScriptPrimary.localPlayerTriggerPressReceived = false; }
                else { mainWeaponScriptPrimary.localPlayerTriggerPressReceived = pelsara_GlobalVariables.controllerTriggerRight; }
                
            }

        }
        else if (deadTimer > 0 && sceneManager.Get_Player_InGame_Status())
        {
            ironSightsLerp = 0;
            // Only y is lerped toward vrOffset.y, while x and z snap to vrOffset. In VR,
            // lerpPercent of 1 makes the snap immediate.
            if (pelsara_Variables.vrMode) { lerpPercent = 1; } else { lerpPercent += pelsara_Main_Game.deltaTimeGamePlay * 4; }
            mainVRPosition.localPosition = new Vector3(vrOffset.x, Mathf.Lerp(mainVRPosition.localPosition.y, vrOffset.y, lerpPercent), vrOffset.z);
            // The branch ends once deadTimer drops to 0 or below; Player_Killed sets it to
            // deathPauseTime.
            deadTimer -= pelsara_Main_Game.deltaTimeGamePlay;
        }

        for (byte i = 0; i < interfaceScripts.Length; i++)
        { interfaceScripts[i].pelsara_Update(); }
        sceneManager.mainPlayerViewDirection = mainCameraTransform.forward;
    }
    void LateUpdate()
    {

        // The frustum planes are recomputed every frame so that other code reading GameManager
        // sees the current view.
        sceneManager.mainPlayerViewPlanes = GeometryUtility.CalculateFrustumPlanes(cameraMainPlayer);
        if (lastCameraFOV != cameraMainPlayer.fieldOfView)
        {
            // Half the vertical FOV in radians, passed through tan. A 60 degree FOV gives tan(30
            // degrees), about 0.577. It is recomputed only when the FOV changes.
            sceneManager.cameraFOV_Tangent = Mathf.Tan(Mathf.Deg2Rad * (cameraMainPlayer.fieldOfView * 0.5f));
            lastCameraFOV = cameraMainPlayer.fieldOfView;
        }


        
    }

    void OnDestroy()
    {
        // Unhooks the same two handlers that pelsara_Awake added, so the receiver holds no
        // callbacks into a destroyed player.
        if (mainDamageReceiver == null) { return; }
        mainDamageReceiver.reportObjectDestroyed -= Player_Killed;
        mainDamageReceiver.cb_ObjectDamaged -= Player_Receives_Damage;
    }

    public void Use_Equipped_Medkit()
    {
        
    }

    public void Disable_Players_Gun(bool isDisabled)
    {
        
    }

    public void Set_Movement_Multiplier(float value)
    {
    }

    

    /// <summary>
    /// Returns false and changes nothing when current health is below 0 or already at maximum; a
    /// current health of exactly 0 still heals. For example, with current 80, max 100 and health
    /// 30, the sum 110 is clamped to 100. Reaching max clears receivingFirstaid and
    /// requestingMedic, and the method returns true.
    /// </summary>
    public bool Receive_Health(float health, bool isFromMedic = false)
    {
        float currentHealth = mainDamageReceiver.currentHealth;
        if (currentHealth < 0 || currentHealth >= mainDamageReceiver.maxHealth)
        {
            return false;
        }
        float newHealthCalc = currentHealth + health;
        float newHealth = newHealthCalc > mainDamageReceiver.maxHealth ? mainDamageReceiver.maxHealth : newHealthCalc;
        mainDamageReceiver.Set_Health(newHealth);
        if (newHealth == mainDamageReceiver.maxHealth)
        {
            receivingFirstaid = false;
            if (requestingMedic) { requestingMedic = false; }
        }

        return true;
    }

    public bool Request_Medic()
    {
        return true;
    }

    public bool Drop_Item()
    {
        return false;
    }

    public void Reset_Health()
    {
        mainDamageReceiver.Set_Health_To_Max();
    }

    /// <summary>
    /// Fraction of max health, using the receiver's precomputed reciprocal. For example, 50 of 200
    /// gives 0.25.
    /// </summary>
    public float Return_Health_Percent()
    {
        return mainDamageReceiver.currentHealth * mainDamageReceiver.maxHealthReciprocal;
    }

    /// <summary>
    /// Missing health. This is negative if current health ever exceeds max.
    /// </summary>
    public float Return_Health_Amount_For_Full_Health()
    {
        return mainDamageReceiver.maxHealth - mainDamageReceiver.currentHealth;
    }

    /// <summary>
    /// Forwards to the player's collider list, which applies the ignore status between its
    /// colliders and the given one.
    /// </summary>
    public void Set_Collider_Collision_Status_With_Main_Player(Collider collider, bool shouldIgnore)
    {
        colliderListPlayer.Set_Collision_Status_With_Collider(collider, shouldIgnore);

    }

    public void Set_Collider_List_Collision_Status_With_Main_Player(pelsara_Collider_List colliderList, bool shouldIgnore)
    {
        colliderListPlayer.Set_Collision_Status(colliderList, shouldIgnore);
    }

    /// <summary>
    /// Checks once a second until the index is 0 or more, then passes it to the damage receiver.
    /// </summary>
    IEnumerator Wait_For_Online_Index()
    {
        while (pelsara_MP_Networked_Player.localPlayerOnlineIndex < 0)
        { yield return new WaitForSeconds(1); }
        mainDamageReceiver.Set_Player_Online_Index(pelsara_MP_Networked_Player.localPlayerOnlineIndex);
    }

    /// <summary>
    /// Every wait of pelsara_Main_Game.waitFor30FPS, it copies the receiver's health into
    /// lastHealthValue when the value has changed.
    /// </summary>
    IEnumerator Send_Health_Updates()
    {

        while (true)
        {
            yield return pelsara_Main_Game.waitFor30FPS;

            if (lastHealthValue != mainDamageReceiver.currentHealth)
            {
                lastHealthValue = mainDamageReceiver.currentHealth;
            }
        }
    }

    public void Set_Next_Inventory_Item()
    {

    }

    public void Set_Previous_Inventory_Item()
    {

    }

    public bool Set_Next_Primary_Weapon()
    {
        return true;
    }

    public void Set_Grenade_Weapon(bool isPrimary)
    {

    }

    public void Set_Next_Sidearm()
    {

    }

    void Wield_Inventory_Item()
    {

    }

    void Set_Inventory_Item_In_Hand_And_Begin_Holding()
    {



    }

    public void Wield_Weapon(byte mainWeaponInfoIndex, bool forceSwitch, bool forceUnwield = false)
    {


    }

    public void Wield_Weapon_Sidearm(byte mainWeaponInfoIndex)
    {
        
    }

    public void Unwield_Current_Weapon()
    {
        
    }

    public void Unwield_Current_Weapon_Sidearm()
    {
        
    }

    public void Drop_Primary_Weapon()
    {


    }

    public void Drop_Secondary_Weapon()
    {
        
    }

    public void Unwield_Grenade_And_Wield_Last_Weapon(pelsara_Weapon weaponScript)
    {


    }

    public void Set_Player_Inventory_Item_Primary()
    {

    }

    public void Set_Player_Weapon_Primary(byte weaponID)
    {
    }

    public void Set_Player_Weapon_Secondary(byte weaponID)
    {
    }

    public int Get_Weapon_Index(int weaponInventoryIndex, int defaultValue)
    {
        return defaultValue;
    }

    public bool HaveWeapon(byte weaponID)
    {
        return false;
    }

    public int Get_Next_Weapon_In_Inventory(int currentIndex)
    {
        return currentIndex;
    }

    public int Get_Next_Weapon_Type_In_Inventory(int currentIndex, pelsara_Data_Weapon.Weapon_Type weaponType)
    {
        return -1;
    }

    public int Get_Previous_Weapon_In_Inventory(int currentIndex, pelsara_Data_Weapon.Weapon_Type weaponType)
    {
        return currentIndex;
    }

    public int Get_Next_Primary_Weapon_In_Inventory(int startingIndex)
    {
        return -1;
    }

    public int Get_Next_Sidearm_In_Inventory(int startingIndex)
    {
        return -1;
    }

    public int Get_Next_Secondary_Weapon_In_Inventory(int startingIndex, int weaponToSkip)
    {
        return -1;
    }

    private void Move_Weapon_Transform()
    {

    }

    private void Move_Sidearm_Transform()
    {

        
    }
    /// <summary>
    /// Hides the weapon camera while a scope is active and shows it again when the scope is
    /// inactive.
    /// </summary>
    public void Scope_Active(bool isActive)
    {
        if (cameraWeapon != null)
        {
            cameraWeapon.enabled = !isActive;
        }
    }

    /// <summary>
    /// Chooses the wield clip from the weapon type in the record at weaponIndex. Types other than
    /// the three listed play nothing.
    /// </summary>
    void Play_Weapon_Wielding_Sound(byte weaponIndex)
    {

        switch (mainWeaponInfo.weaponRecords[weaponIndex].weaponItem.typeOfWeapon)
        {
            case MelriVia.pelsara_Data_Weapon.Weapon_Type.TwoHandedPrimaryGun:
                mainAudio.clip = soundWieldPrimary;
                mainAudio.Play();
                break;
            case MelriVia.pelsara_Data_Weapon.Weapon_Type.SingleHandedSidearm:
                mainAudio.clip = soundWieldSecondary;
                mainAudio.Play();
                break;
            case MelriVia.pelsara_Data_Weapon.Weapon_Type.Melee:
                mainAudio.clip = soundWieldMelee;
                mainAudio.Play();
                break;
        }

    }

    /// <summary>
    /// Reverses the death state. It re-enables the character, re-points the minimap, restores the
    /// VR anchor and camera, zeroes motion and the weapon-change timers, resets damage, and re-adds
    /// the input actuator.
    /// </summary>
    public void Main_Player_Respawns()
    {
        isDead = false;
        mainCharacterGameObject.SetActive(true);

        pelsara_MiniMap_Manager miniMapManager = pelsara_MiniMap_Manager.instance;
        if (miniMapManager != null)
        {
            miniMapManager.Set_Main_Player(transform);
        }
        pelsara_GlobalVariables.systemDialogOpen = false;
        lastPlayerPosition = transform.position;
        // Offsetting by one unit makes the last-sent position differ from the respawn point.
        lastNetworkPositionSent = lastPlayerPosition + Vector3.up;
        // Re-parents the VR anchor under the standing target and restores its rest offset.
        mainVRPosition.parent = paragonTargetStanding;
        mainVRPosition.localPosition = vrOffset;
        touchHeld = false;
        lastControlState = 0;
        showMedicHealingStatus = false;
        requestingMedic = false;
        isGrounded = true;
        meleeFinished = false;
        needToRotateSpine = false;
        pelsara_GlobalVariables.inVehicle = false;
        wasHoldingSidearm = false;
        deadTimer = 0;
        timerTouchPadHeld = 0;
        isJumping = false;
        isCrouching = false;
        ironSightsLerp = 0;
        ironSightsOffset = Vector3.zero;
        mainPlayerVelocity = Vector3.zero;
        wieldWeaponPercent = unWieldWeaponPercent = meleePercent = 0f;
        currentTimeToChangeWeapons = timeToChangeWeapon;
        if (mainWeaponScriptPrimary != null)
        {
            mainWeaponScriptPrimary.Main_Player_Respawns();
        }
        // In multiplayer, other clients receive the respawn position, facing and VR flag.
        if (pelsara_MP.mpActive) { photonView.RPC("rpc_Receive_Player_Respawn", RpcTarget.Others, transform.position, transform.forward, pelsara_Variables.vrMode); }
        if (mainDamageReceiver != null)
        {
            mainDamageReceiver.Set_Team_ID(GameManager.instance.localPlayerTeamID);
            mainDamageReceiver.Reset_Damage();
            // Sets the baseline health for Send_Health_Updates to the reset value.
            lastHealthValue = mainDamageReceiver.currentHealth;
        }
        // Clears the actuator flags before the callback runs and before the actuator is re-added
        // below.
        Reset();
        if (cbPlayerRespawn != null) { cbPlayerRespawn(); }
        vrCorrectHeight = 0f;
        pelsara_Main_Game.instance.Main_Player_Respawned();


        // Undoes any earlier Move_Player_Camera by putting the camera back under mainVRPosition.
        Restore_Player_Camera();
        if (inputActuator != null)
        {
            pelsara_Controller.Add_Actuator(inputActuator);
        }

    }

    /// <summary>
    /// Subscribed to the damage receiver's reportObjectDestroyed in pelsara_Awake; the killer and
    /// damage details it receives are not used here.
    /// </summary>
    public void Player_Killed(int playerIndex, int teamID, pelsara_GlobalVariables.Damage_Type damageType, int damageInstrumentIndex, pelsara_Damage_1.damgeColliderType colliderType)
    {
        isDead = true;
        requestingMedic = false;
        mainPlayerVelocity = Vector3.zero;

        Reset_Player_States();
        crossHairStatus = false;

        isDying = true;
        // A positive deadTimer enables the death branch in Update for deathPauseTime seconds.
        deadTimer = deathPauseTime;
        if (sceneManager != null)
        {
            sceneManager.Main_Player_Dies();
        }
        // Restarts the death lerp from 0 so Update can ease the anchor back.
        lerpPercent = 0;

        if (inputActuator != null)
        {
            pelsara_Controller.Remove_Actuator(inputActuator);
        }

        pelsara_Main_Game.instance.Main_Player_Died();
    }

    public void CalculateChestIKTarget()
    {

    }

    public void Received_PS4_Controller_Info(byte controlState, byte controller1, byte controller2, byte numTrackedDevices)
    {

    }

    private void Check_For_Move_Dpad_Press(Vector3 movePosition)
    {

    }


    public void Receive_Fall_Damage(float damage)
    {
        
    }

    public void Player_Receives_Damage(int playerID, int teamID)
    {

    }

    public void Round_Over()
    {

    }

    private void Reset_Player_States()
    {

    }

    public bool Receive_Ammo(pelsara_Data_Ammo_Item ammo, int count, bool requireWeapon, bool enforceInventoryLimits)
    {
        return false;
    }

    public bool Receive_Ammo_For_Current_Weapon(byte count, bool enforceInventoryLimits)
    {
        return false;
    }

    public int GetUnitCountInInventory(pelsara_Data_Ammo_Item ammoItem)
    {
        return 0;
        
    }

    public int getMaxUnitCount(pelsara_Data_Ammo_Item ammoItem)
    {
        return ammoItem.maxQtyInInventory;
    }

    public void SetAmmoAmount(int amount, ushort weaponID)
    {
        
    }

    public int GetAmmoAmount(ushort weaponID)
    {
        return 0;
    }

    public bool Receive_Weapon_From_Pickup(pelsara_Data_Weapon weapon, int amount, int ammoCountInWeapon, byte ammoClipsToGive)
    {
        return false;
        
    }

    /// <summary>
    /// Converts health to a 0 to 100 percentage. Any value strictly between 0 and 1 shows as 1, so
    /// a living player never reads 0; 0.4 becomes 1. Other values are truncated, so 57.9 becomes
    /// 57, and negative health shows 0.
    /// </summary>
    private int Get_Health_As_Integer_For_HUD()
    {
        float healthVal = mainDamageReceiver.currentHealth * mainDamageReceiver.maxHealthReciprocal * 100f;
        healthVal = (healthVal < 1 && healthVal > 0) ? 1 : healthVal;
        return (int)((healthVal) > 0 ? healthVal : 0);
    }

    public void FootStep_Occured(bool wasFromJumping)
    {

    }

    public void Shot_Fired(float force, float accuracyDegradation)
    {

    }

    public void Shot_Fired_Sidearm(float force, float accuracyDegradation)
    {

    }

    private void Start_Melee_Attack()
    {

    }

    void Change_To_Knife()
    {
        
    }

    void Change_From_Knife()
    {


    }

    public void Set_First_Weapon_From_Inventory()
    {
        
    }

    public void Set_First_Sidearm_From_Inventory(pelsara_Data_Weapon.Weapon_Type weaponType)
    {
        
    }


    /// <summary>
    /// Reloading is allowed only when no wield or unwield is in progress and no melee is running.
    /// </summary>
    public bool Can_Reload()
    {
        return (unWieldWeaponPercent == 0 && wieldWeaponPercent == 0 && !isMeleeing);
    }

    public void VR_Reset_Occured()
    {
    }

    /// <summary>
    /// Stores the angles and marks that the spine needs rotating.
    /// </summary>
    public void Rotate_Player_Upper_Body(float rotX, float rotY)
    {
        needToRotateSpine = true;
        degX = rotX;
        degY = rotY;
    }

    private void Sync_VR_Height(Vector3 vehicleOffset)
    {

       
    }

    public void Update_Turn_Speed(float percent)
    {
    }

    /// <summary>
    /// Sets the world pose before parenting, so the camera sits exactly on newLocation and then
    /// follows it. Restore_Player_Camera undoes this.
    /// </summary>
    public void Move_Player_Camera(Transform newLocation)
    {
        mainCameraTransform.position = newLocation.position;
        mainCameraTransform.rotation = newLocation.rotation;
        mainCameraTransform.parent = newLocation;

    }

    public void Restore_Player_Camera()
    {
        mainCameraTransform.parent = mainVRPosition;
        mainCameraTransform.localPosition = mainCameraStartingLocalPosition;
        mainCameraTransform.localRotation = mainCameraStartingLocalRotation;
    }

    /// <summary>
    /// Writes each held weapon's current ammo back to its inventory record, but only when both the
    /// weapon script and the record exist.
    /// </summary>
    public void Sync_Weapons_With_Inventory_Instances()
    {
        if (mainWeaponScriptPrimary != null && weaponInstanceInInventoryPrimary != null)
        {
            weaponInstanceInInventoryPrimary.ammoCountWhenPlacedInInventory = mainWeaponScriptPrimary.ammoCount;
        }
        if (mainWeaponScriptSecondary != null && weaponInstanceInInventorySecondary != null)
        {
            weaponInstanceInInventorySecondary.ammoCountWhenPlacedInInventory = mainWeaponScriptSecondary.ammoCount;
        }
    }

    public void Set_Damage_Multiplier(float newValue)
    {
        if (mainDamageReceiver != null)
        {
            mainDamageReceiver.Set_Damage_Multiplier(newValue);
        }
    }

    /// <summary>
    /// Scales the given value by max health. For example, 0.5 with a max health of 200 passes 100
    /// to the receiver.
    /// </summary>
    public void Set_Damage_Multiplier_As_Percent_Of_MaxHealth(float newValue)
    {
        if (mainDamageReceiver != null)
        {
            mainDamageReceiver.Set_Damage_Multiplier(newValue * mainDamageReceiver.maxHealth);
        }
    }

    /// <summary>
    /// Forwards to the damage receiver and does nothing when none is set.
    /// </summary>
    public void Set_Invincibility(bool isInvincible)
    {
        if (mainDamageReceiver != null)
        {
            mainDamageReceiver.Set_Invincibility(isInvincible);
        }
    }

    private void Send_Network_Update()
    {

    }

    public void Vr_Recenter_Performed()
    {
        
    }

    public void Vr_Status_Changed(bool isInVR)
    {


    }

    private void Add_To_Vr_Tracker_Ignore_List(pelsara_Collider_List colList)
    {
    }

    private void Remove_From_Vr_Tracker_Ignore_List(pelsara_Collider_List colList)
    {
    }
}
