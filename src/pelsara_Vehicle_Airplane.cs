/*
 * Each frame, unless the plane has crashed or is paused, sets the engine sound from the throttle
 * and checks the radio link, which can take the controls away. It then runs either the multiplayer
 * guns and abilities or the bomb drop mode. A hard enough impact, or a kill reported by the damage
 * receiver, ends in Plane_Destroyed, which stops everything, tells the other clients and hands
 * over to GameManager. Pause, round over and reset share the isPaused, roundOver and crashed
 * flags, and a paused plane resumes only while the other two are clear. Damage from other clients
 * arrives as Photon RPCs and goes to the damage receiver.
 */
using UnityEngine;
using Photon.Pun;
using MelriVia;

// The local player's plane: spawn and reset, camera and hood, crash and shot-down handling, pause and hide, engine sound,
// the radio (controller) range, the bomb of the bomb drop mode, and the multiplayer guns and special abilities.
// Flying itself is Unity_AirplanePhysics, driven by Unity_AeroplaneUserControl4Axis.
// Buttons: right trigger / left mouse fires the guns, Y / right mouse uses the special ability (multiplayer);
// A / B key / left mouse drops the bomb (bomb drop mode).
[RequireComponent(typeof(Unity_AeroplaneUserControl4Axis))]
public class pelsara_Vehicle_Airplane : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Set in Awake and in OnEnable and cleared only by this same plane, so it names the plane
    /// enabled last.
    /// </summary>
    public static pelsara_Vehicle_Airplane instance;

    public delegate void CB_Shot_Down(int playerOnlineIndex);
    /// <summary>
    /// Raised with the shooter's online index only when another player's damage destroys this
    /// plane, never for crashes or self kills.
    /// </summary>
    public CB_Shot_Down event_ShotDown;

    [Header("Plane")]
    public Transform mainTransform;
    public Transform planeHood;                         // the fixed chase cam is placed from the hood
    public pelsara_Renderer_List mainRenderList;
    public AudioSource engineAudio;                     // looping engine clip
    public float enginePitchMin = 0.6f;
    public float enginePitchMax = 1.6f;
    public float crashSpeed = 6f;                       // speed lost in one impact that wrecks the plane
    public float airSpawnSpeed = 15f;                   // multiplayer planes start flying
    public float controllerRange = 500f;                // how far from the pilot the radio reaches (0 = no limit)
    public pelsara_Effect_Exploding_Model effectExplodingModel;

    [Header("Camera")]
    public Camera planeCamera;
    public GameObject planeCameraGameObject;
    public AnimationCurve cameraCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f)); // fixed chase cam height by distance
    public SpriteRenderer crossHairSprite;

    [Header("Bomb Drop Mode")]
    public Transform bombMount;
    public float bombReloadTime = 1f;

    [Header("Multiplayer")]
    public pelsara_Damage_Receiver damageReceiver;
    public MelriVia.pelsara_Weapon[] planeWeapons = new MelriVia.pelsara_Weapon[0];
    public MelriVia.pelsara_Weapon[] extraWeapons = new MelriVia.pelsara_Weapon[0];          // extra machine guns ability
    public MelriVia.pelsara_Weapon[] explosiveRoundWeapons = new MelriVia.pelsara_Weapon[0]; // the guns loaded with exploding rounds
    public MelriVia.pelsara_Weapon rearGunner;
    public Transform rearGunnerAimingTransform;
    public Renderer rearGunnerMesh;
    public float rearGunnerRange = 60f;
    public pelsara_Projectile_Rocket[] rockets = new pelsara_Projectile_Rocket[0];
    public float rocketInterval = 0.3f;
    public float rocketRange = 150f;
    public pelsara_Projectile_Bomb[] abilityBombs = new pelsara_Projectile_Bomb[0];
    public float abilityBombInterval = 0.5f;
    public pelsara_EMP_Blast empScript;
    public float empDuration = 3f;                      // how long an EMP hit knocks out the radio
    public float tradeOffMultiplier = 2f;               // trade off: more damage dealt and taken

    /// <summary>
    /// Set by Plane_Destroyed and cleared only by Reset_Plane. While it is true, Update,
    /// collisions, incoming damage, EMP hits and Resume_Airplane do nothing.
    /// </summary>
    [System.NonSerialized]
    public bool crashed = false;

    private Unity_AirplanePhysics airplanePhysics;
    private Unity_AeroplaneUserControl4Axis airplaneControl;
    private Rigidbody mainRigidbody;
    private PhotonView mainPhotonView;
    private Collider[] planeColliders;

    /// <summary>
    /// roundOver blocks Resume_Airplane until Reset_Plane. bombsVisible is kept so each newly
    /// loaded bomb gets the current setting.
    /// </summary>
    private bool isPaused, roundOver, isMuted, bombsVisible = true;
    /// <summary>
    /// lastVelocity is refreshed every FixedUpdate, also while paused or crashed.
    /// </summary>
    private Vector3 pausedVelocity, pausedAngularVelocity, lastVelocity;

    private bool gunsFiring, extraWeaponsActive, explosiveRounds, rearGunnerActive, rearGunnerFiring;
    /// <summary>
    /// Mouse states from the previous Update, compared with the current ones so that a click counts
    /// only on the frame the button goes down.
    /// </summary>
    private bool lastMouseLeft, lastMouseRight;
    /// <summary>
    /// Rockets and ability bombs still to launch; each count goes down and indexes its array from
    /// the end.
    /// </summary>
    private int rocketsLeft, bombsLeft;
    private float rocketTimer, abilityBombTimer, rearGunnerPickTimer, empTimer;

    private pelsara_BombPhysics loadedBomb;
    private float bombLoadTimer;

    /// <summary>
    /// The message shown last, so the notification UI is called only when it changes.
    /// </summary>
    private byte radioMessage = MESSAGE_NONE;
    private const byte MESSAGE_NONE = 0, MESSAGE_LEAVING_RANGE = 1, MESSAGE_OUT_OF_RANGE = 2, MESSAGE_EMP = 3;
    #endregion

    #region Unity Callbacks
    void Awake()
    {
        instance = this;

        if (mainTransform == null) mainTransform = transform;
        airplanePhysics = GetComponent<Unity_AirplanePhysics>();
        airplaneControl = GetComponent<Unity_AeroplaneUserControl4Axis>();
        mainRigidbody = GetComponent<Rigidbody>();
        mainPhotonView = GetComponent<PhotonView>();
        // Collected once; every projectile launched by the plane ignores these colliders, and each
        // loaded bomb receives them.
        planeColliders = GetComponentsInChildren<Collider>();

        if (planeCamera == null) planeCamera = GetComponentInChildren<Camera>(true);
        if (planeCameraGameObject == null && planeCamera != null) planeCameraGameObject = planeCamera.gameObject;

        // Subscribed in Awake and removed in OnDestroy, so disabling and enabling the plane never
        // adds the handler twice.
        if (damageReceiver != null) damageReceiver.event_Object_Destroyed += Plane_Shot_Down;
    }

    void OnEnable()
    {
        instance = this;
    }

    // a crashed plane is switched off by GameManager: it no longer counts as the player's plane
    void OnDisable()
    {
        if (instance == this) instance = null;

        // A disabled plane no longer runs Update, so the bomb under it goes back through
        // Return_Bomb and the radio message is cleared here.
        Return_Loaded_Bomb();
        Set_Radio_Message(MESSAGE_NONE);
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;

        if (damageReceiver != null) damageReceiver.event_Object_Destroyed -= Plane_Shot_Down;
    }

    void Update()
    {
        // Nothing below runs while crashed or paused, so the saved mouse states also keep their
        // last values until Update runs again.
        if (crashed || isPaused) return;

        Update_Engine_Sound();
        Update_Radio_Link();

        // Guns and abilities run only in multiplayer; bomb drop runs only offline, and only while
        // that mode's controller is active.
        if (pelsara_MP.mpActive)
        {
            Update_Weapons();
            Update_Abilities();
        }
        else
        {
            Update_Bomb_Drop();
        }

        // Saved after the updates above, which compare the current buttons with these to find new
        // presses.
        lastMouseLeft = Input.GetMouseButton(0);
        lastMouseRight = Input.GetMouseButton(1);
    }

    // velocity before the physics step, to measure how hard a collision stopped the plane
    void FixedUpdate()
    {
        lastVelocity = mainRigidbody.velocity;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Paused planes are kinematic and crashed ones are finished, so neither is checked. Below,
        // the impact is the length of the velocity change over one physics step. With crashSpeed
        // 6, going from 20 to 0 crashes, 20 to 16 straight ahead does not, and turning 90° at a
        // speed of 20 changes velocity by about 28, which crashes.
        if (crashed || isPaused) return;

        // the speed the impact took away: a touch down on the wheels or a balloon hardly changes it, the ground nose first does
        if ((lastVelocity - mainRigidbody.velocity).magnitude < crashSpeed) return;

        // the tutorial puts the plane back instead
        if (pelsara_Tutorial.instance != null && pelsara_Tutorial.instance.enabled)
        {
            pelsara_Tutorial.instance.ResetPosition(true);
            // Returning here skips every crash effect below.
            return;
        }

        // In multiplayer a crash is scored as a self kill, before Plane_Destroyed tells the other
        // clients.
        if (pelsara_MP.mpActive && pelsara_MP_Gameplay.instance != null) pelsara_MP_Gameplay.instance.Local_Player_Killed_Self();

        Plane_Destroyed();

        // Mode controllers hear of the crash after Plane_Destroyed, so crashed is already true
        // when they run.
        if (pelsara_RaceModeController.instance != null && pelsara_RaceModeController.instance.enabled) pelsara_RaceModeController.instance.Crashed();
        if (pelsara_RingsModeController.instance != null && pelsara_RingsModeController.instance.enabled) pelsara_RingsModeController.Plane_Crashed();
    }
    #endregion

    #region Plane
    // Called once the plane is spawned (GameManager.Create_Plane): online identity for the guns and damage, ability and crosshair.
    public void Set_Variables()
    {
        int onlineIndex = pelsara_MP_Networked_Player.localPlayerOnlineIndex;
        byte teamID = (byte)pelsara_MP_Networked_Player.localPlayerTeamID;

        // the damage code tells the local player's hits by these
        pelsara_Variables.localPlayerOnlineIndex = onlineIndex;
        pelsara_Variables.localPlayerTeamID = teamID;

        // Every gun group, disabled ones included, gets this owner and fresh ammunition, so an
        // ability switched on later finds its guns ready.
        Setup_Weapons(planeWeapons, onlineIndex, teamID);
        Setup_Weapons(extraWeapons, onlineIndex, teamID);
        Setup_Weapons(explosiveRoundWeapons, onlineIndex, teamID);
        // Wrapped in a one-element array so Setup_Weapons can be reused.
        if (rearGunner != null) Setup_Weapons(new MelriVia.pelsara_Weapon[] { rearGunner }, onlineIndex, teamID);

        // Runs after weapon setup, so the groups end up in their normal enabled state: turning off
        // explosive rounds enables planeWeapons again.
        Stop_Abilities();

        if (damageReceiver != null)
        {
            damageReceiver.Set_Player_Online_Index(onlineIndex);
            damageReceiver.Set_Team_ID(teamID);
        }

        // the plane's special ability in multiplayer
        if (pelsara_MP.mpActive && pelsara_Plane_Manager.instance != null && GameManager.instance != null
            && GameManager.instance.currentPlane < pelsara_Plane_Manager.instance.planes.Length
            && pelsara_Plane_Manager.instance.planes[GameManager.instance.currentPlane].specialAbility != null)
        {
            pelsara_Window_MP_Scan.Set_Ability(pelsara_Plane_Manager.instance.planes[GameManager.instance.currentPlane].specialAbility);
        }

        // The crosshair shows only in multiplayer while the plane camera is in use.
        if (crossHairSprite != null) crossHairSprite.enabled = pelsara_MP.mpActive && pelsara_Camera_Controller.isPlaneCamera;

        // Unmuting only clears the flag; the volume comes back on the next Update_Engine_Sound.
        Set_Mute_Status(false);
    }

    // Puts the plane at the spawn point, at rest (offline) or flying in the air around it (multiplayer).
    public void Reset_Plane()
    {
        // This is the only place that clears crashed and roundOver, so after a crash or round end
        // the plane stays inactive until it is reset.
        crashed = false;
        roundOver = false;
        // The pause is undone directly, not through Resume_Airplane, which would refuse while
        // roundOver or crashed was set and would restore the old velocity.
        if (isPaused)
        {
            isPaused = false;
            mainRigidbody.isKinematic = false;
            airplaneControl.enabled = true;
        }

        Stop_Abilities();

        // Without any spawn point the plane stays where it is, but it is still brought to rest.
        Vector3 position = mainTransform.position;
        Quaternion rotation = mainTransform.rotation;
        float startSpeed = 0f;

        // In multiplayer the plane takes a position around the spawn point and faces the direction
        // given for it. A zero direction keeps the current rotation, because LookRotation needs a
        // non-zero direction.
        if (pelsara_MP.mpActive && pelsara_Spawn_Point_Manager.instance != null)
        {
            position = pelsara_Spawn_Point_Manager.instance.Get_Spawn_Position_Around_Spawn_Point();
            Vector3 direction = pelsara_Spawn_Point_Manager.instance.Get_Rotation_Around_Spawn_Point(position);
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, Vector3.up);
            startSpeed = airSpawnSpeed;
        }
        else if (pelsara_Spawn_Point.instance != null)
        {
            position = pelsara_Spawn_Point.instance.transform.position;
            rotation = pelsara_Spawn_Point.instance.transform.rotation;
        }

        mainTransform.position = position;
        mainTransform.rotation = rotation;
        // Both the transform and the rigidbody are set, so they agree at once, before the next
        // physics step.
        mainRigidbody.position = position;
        mainRigidbody.rotation = rotation;
        // Offline the start speed is 0 and the plane sits still; in multiplayer it flies forward
        // at airSpawnSpeed, 15 by default.
        mainRigidbody.velocity = mainTransform.forward * startSpeed;
        mainRigidbody.angularVelocity = Vector3.zero;

        // Reset_Flight gets 1 when the plane spawns moving and 0 when it spawns at rest.
        airplanePhysics.Reset_Flight(startSpeed > 0f ? 1f : 0f);

        if (damageReceiver != null) damageReceiver.Reset_Damage();
    }

    public void Set_Camera_Status(bool isActive)
    {
        if (planeCamera != null) planeCamera.enabled = isActive;
        // The crosshair goes off with the camera in every mode, and comes back on only under the
        // multiplayer and plane camera conditions.
        if (crossHairSprite != null) crossHairSprite.enabled = isActive && pelsara_MP.mpActive && pelsara_Camera_Controller.isPlaneCamera;
    }

    // Freezes the plane and keeps its velocity for Resume_Airplane. A multiplayer match can't be paused:
    // from the in-game menu the plane then keeps flying, with the controls taken away by the open menu.
    public void Pause_Airplane(bool fromMenu)
    {
        // Pauses from the menu are ignored in multiplayer, while round-end calls pass false and
        // pause in every mode. A second pause is ignored, so the saved velocity is not overwritten
        // with the values of the frozen body.
        if (isPaused || (fromMenu && pelsara_MP.mpActive)) return;

        isPaused = true;
        pausedVelocity = mainRigidbody.velocity;
        pausedAngularVelocity = mainRigidbody.angularVelocity;
        mainRigidbody.isKinematic = true;
        airplaneControl.enabled = false;

        if (engineAudio != null) engineAudio.Stop();
        // Update no longer runs while paused, so the other clients are told here that the guns
        // stopped.
        Stop_Guns();
    }

    public void Resume_Airplane(bool fromMenu)
    {
        // Resume is refused after a round end or a crash; only Reset_Plane leaves those states.
        if (!isPaused || roundOver || crashed) return;

        isPaused = false;
        mainRigidbody.isKinematic = false;
        // The plane continues with the velocity it had when paused; the engine sound restarts in
        // the next Update_Engine_Sound.
        mainRigidbody.velocity = pausedVelocity;
        mainRigidbody.angularVelocity = pausedAngularVelocity;
        airplaneControl.enabled = true;
    }

    // Single player round over: the plane stops and disappears until the mode removes it.
    public void Hide_Plane_After_Round_Over()
    {
        // Pausing runs while roundOver is still false. Setting roundOver afterwards keeps the
        // plane frozen, because Resume_Airplane refuses from then on.
        Pause_Airplane(false);
        roundOver = true;

        Stop_Abilities();
        Return_Loaded_Bomb();
        Set_Radio_Message(MESSAGE_NONE);

        // The renderers' previous visibility is saved in the list, so Restore_Saved_State can
        // bring it back.
        if (mainRenderList != null) mainRenderList.Set_Invisible_And_Save_State();
        if (crossHairSprite != null) crossHairSprite.enabled = false;
    }

    // Multiplayer round over: the plane stops where it is, for the results.
    public void MP_Round_Ended()
    {
        // Unlike the single player round end, the plane stays visible and a loaded bomb is left in
        // place.
        Pause_Airplane(false);
        roundOver = true;

        Stop_Abilities();
        Set_Radio_Message(MESSAGE_NONE);
    }

    public void Set_Mute_Status(bool isMuted)
    {
        this.isMuted = isMuted;

        // Muting sets the volume to 0 at once, even while paused; unmuting waits for the next
        // engine update.
        if (engineAudio != null && isMuted) engineAudio.volume = 0f;
    }

    void Update_Engine_Sound()
    {
        if (engineAudio == null || engineAudio.clip == null || !engineAudio.isActiveAndEnabled) return;

        // Starts the sound again after a pause or a crash stopped it.
        if (!engineAudio.isPlaying) engineAudio.Play();

        // Mathf.Lerp clamps the throttle to 0..1; with the defaults, a throttle of 0.5 gives a
        // pitch of 0.6 + 0.5 × 1.0 = 1.1.
        engineAudio.pitch = Mathf.Lerp(enginePitchMin, enginePitchMax, airplanePhysics.Throttle);
        // Throttle 0 gives 40% of the engine volume setting and throttle 1 gives all of it; 0.5
        // gives 0.7 of it.
        engineAudio.volume = isMuted ? 0f : pelsara_GlobalVariables.volumeEngines * (0.4f + 0.6f * airplanePhysics.Throttle);
    }

    // The radio reaches controllerRange from the pilot; past it, or after an EMP hit, the plane flies on its own with the engine cut.
    void Update_Radio_Link()
    {
        // Each frame starts with no message; a controllerRange of 0 or a missing pilot means there
        // is no distance limit.
        byte newMessage = MESSAGE_NONE;

        if (controllerRange > 0f && PlayerObjectController.instance != null)
        {
            float distance = (mainTransform.position - PlayerObjectController.instance.mainTransform.position).magnitude;
            // Three bands: with the default 500, up to 425 is clear, above 425 up to 500 shows a
            // warning, and past 500 the controls are lost.
            newMessage = distance > controllerRange ? MESSAGE_OUT_OF_RANGE : (distance > controllerRange * 0.85f ? MESSAGE_LEAVING_RANGE : MESSAGE_NONE);
        }

        // An EMP replaces any range message while its timer runs. The timer counts gameplay time
        // only while Update runs, so a pause holds it.
        if (empTimer > 0f)
        {
            empTimer -= pelsara_Time.deltaTimeGamePlay;
            newMessage = MESSAGE_EMP;
        }

        // Set every frame: only out of range and EMP take the controls away; the warning band
        // keeps them.
        airplaneControl.controlsLost = newMessage == MESSAGE_OUT_OF_RANGE || newMessage == MESSAGE_EMP;
        Set_Radio_Message(newMessage);
    }

    void Set_Radio_Message(byte newMessage)
    {
        // A repeated message is ignored, so each change is shown once rather than every frame.
        if (newMessage == radioMessage) return;
        radioMessage = newMessage;

        // Clearing the message also gives the controls back. Calls from a crash, a disable or a
        // round end need this, because Update_Radio_Link no longer runs then.
        if (airplaneControl != null && newMessage == MESSAGE_NONE) airplaneControl.controlsLost = false;
        // Without the notification canvas the state still changes; only nothing is shown.
        if (CanvasTextNotification.instance == null) return;

        switch (newMessage)
        {
            case MESSAGE_LEAVING_RANGE: CanvasTextNotification.instance.ShowMessageLeavingControllerRange(); break;
            case MESSAGE_OUT_OF_RANGE: CanvasTextNotification.instance.ShowMessageOutOfBounds(); break;
            case MESSAGE_EMP: CanvasTextNotification.instance.ShowMessageEMPDamage(); break;
            default: CanvasTextNotification.instance.ClearMessage(); break;
        }
    }

    bool Pilot_Has_Control()
    {
        // All three must hold: the global control flag, no open menu, and a working radio link.
        return pelsara_GlobalVariables.planeHasControl && !pelsara_UI.inMenu && !airplaneControl.controlsLost;
    }
    #endregion

    #region Crash
    // Shot down by a remote player (the damage receiver ran out of health).
    void Plane_Shot_Down(int playerID, int teamID, pelsara_Variables.Damage_Type damageType, int damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType)
    {
        // A plane already destroyed, for example by a crash in the same frame, is not counted
        // again.
        if (crashed) return;

        // An index of -1, or this player's own index, counts as a self kill.
        bool byRemotePlayer = playerID > -1 && playerID != pelsara_MP_Networked_Player.localPlayerOnlineIndex;

        if (byRemotePlayer && event_ShotDown != null) event_ShotDown(playerID);

        if (pelsara_MP.mpActive && pelsara_MP_Gameplay.instance != null)
        {
            if (byRemotePlayer) pelsara_MP_Gameplay.instance.Local_Player_Killed_By_Remote_Player(playerID);
            else pelsara_MP_Gameplay.instance.Local_Player_Killed_Self();
        }

        Plane_Destroyed();
    }

    void Plane_Destroyed()
    {
        // crashed is set first, so collisions, damage and EMP hits that arrive during the shutdown
        // below are ignored.
        crashed = true;
        // The position is captured now for the explosion marker and the crash sound.
        Vector3 position = mainTransform.position;

        Stop_Abilities();
        Stop_Guns();
        Return_Loaded_Bomb();
        Set_Radio_Message(MESSAGE_NONE);
        if (engineAudio != null) engineAudio.Stop();

        if (effectExplodingModel != null) effectExplodingModel.Explode(mainRigidbody.velocity);

        if (pelsara_MP.mpActive)
        {
            if (pelsara_RCAC_MP.instance != null) pelsara_RCAC_MP.instance.Add_New_Explosion(position);
            // Other clients receive rpc_Receive_Player_Death on their copies of this plane.
            Send_RPC("rpc_Receive_Player_Death");
        }

        // GameManager hides the plane and moves the camera back to the spawn
        if (GameManager.instance != null)
        {
            GameManager.instance.Play_Crash_Sound_At_Position(position);
            GameManager.instance.Plane_Crashed();
        }
    }

    // Damage sent by the remote copies of this plane (pelsara_g_Damage_MP_Photon) to its owner.
    [PunRPC]
    public void rpc_Receive_Damage_From_Remote_Player(byte damageType, byte damage, byte damageInstrumentIndex, PhotonMessageInfo senderInfo)
    {
        // Byte damage is in tenths: a byte of 35 deals 3.5, so this form carries 0 to 25.5.
        Receive_Online_Damage(damageType, damage * 0.1f, damageInstrumentIndex, senderInfo.Sender.ActorNumber);
    }

    [PunRPC]
    public void rpc_Receive_Damage_High_From_Remote_Player(byte damageType, float damage, byte damageInstrumentIndex, PhotonMessageInfo senderInfo)
    {
        // The float form passes damage through unscaled.
        Receive_Online_Damage(damageType, damage, damageInstrumentIndex, senderInfo.Sender.ActorNumber);
    }

    // A plane has one health: a headshot, or a hit on one of its parts, is a hit on the plane.
    [PunRPC]
    public void rpc_Receive_Headshot_From_Remote_Player(byte damageType, byte damage, byte damageInstrumentIndex, PhotonMessageInfo senderInfo)
    {
        rpc_Receive_Damage_From_Remote_Player(damageType, damage, damageInstrumentIndex, senderInfo);
    }

    [PunRPC]
    public void rpc_Receive_Headshot_High_From_Remote_Player(byte damageType, float damage, byte damageInstrumentIndex, PhotonMessageInfo senderInfo)
    {
        rpc_Receive_Damage_High_From_Remote_Player(damageType, damage, damageInstrumentIndex, senderInfo);
    }

    [PunRPC]
    public void rpc_Receive_Damage_From_Remote_Player_For_Object(byte damageType, byte damage, byte damageInstrumentIndex, byte objectID, PhotonMessageInfo senderInfo)
    {
        rpc_Receive_Damage_From_Remote_Player(damageType, damage, damageInstrumentIndex, senderInfo);
    }

    [PunRPC]
    public void rpc_Receive_Damage_High_From_Remote_Player_For_Object(byte damageType, float damage, byte damageInstrumentIndex, byte objectID, PhotonMessageInfo senderInfo)
    {
        rpc_Receive_Damage_High_From_Remote_Player(damageType, damage, damageInstrumentIndex, senderInfo);
    }

    void Receive_Online_Damage(byte damageType, float damage, byte damageInstrumentIndex, int senderNetworkID)
    {
        // The sender's ActorNumber is passed as the attacker, and damage that arrives after a
        // crash is dropped.
        if (damageReceiver != null && !crashed) damageReceiver.Receive_Damage_Amount(senderNetworkID, (pelsara_Variables.Damage_Type)damageType, damageInstrumentIndex, damage);
    }

    void Send_RPC(string rpcName)
    {
        // Sent only to the other clients, only in multiplayer, and only when a PhotonView is
        // present.
        if (pelsara_MP.mpActive && mainPhotonView != null) mainPhotonView.RPC(rpcName, RpcTarget.Others);
    }
    #endregion

    #region Bomb Drop Mode
    void Update_Bomb_Drop()
    {
        pelsara_BombDropModeController bombMode = pelsara_BombDropModeController.instance;
        // Nothing happens without an active bomb drop mode with its bombs, or once its round is
        // over.
        if (bombMode == null || !bombMode.enabled || bombMode.bombScripts == null || bombMode.roundOver) return;

        // hang the next bomb under the plane
        if (loadedBomb == null)
        {
            // The reload timer counts down only while no bomb hangs; with the default 1, the next
            // bomb appears one second of gameplay after a drop, and the first one appears on the
            // first update.
            if ((bombLoadTimer -= pelsara_Main_Game.deltaTimeGamePlay) <= 0f)
            {
                // The result is used without a null check, so the mode must always have a bomb to
                // give here.
                loadedBomb = bombMode.Get_Next_Bomb();
                // Hangs from bombMount, or from the plane itself when no mount is set.
                loadedBomb.Load_Bomb_On_Plane(planeColliders, bombMount != null ? bombMount : mainTransform);
                loadedBomb.Set_Visibility(bombsVisible);
            }
            // A bomb loaded this frame can be dropped on the next Update at the earliest.
            return;
        }

        // the mode allows drops once the plane has taken off
        bool dropPressed = pelsara_GlobalVariables.controllerButtonAPressed || Input.GetKeyDown(KeyCode.B) || (Input.GetMouseButton(0) && !lastMouseLeft);
        // The A button, the B key or a new left click drop the bomb; holding the mouse does not
        // repeat. Fire gets the plane's speed and may refuse, and only a drop that succeeds clears
        // loadedBomb and starts the reload.
        if (dropPressed && bombMode.canDropBomb && Pilot_Has_Control() && loadedBomb.Fire(mainRigidbody.velocity.magnitude))
        {
            // the camera follows the falling bomb, unless the option turns the bomb camera off
            if (!pelsara_GlobalVariables.dontUseBombCamera && pelsara_Camera_Controller.instance != null) pelsara_Camera_Controller.instance.additionalFollow = loadedBomb.mainGameObject;
            loadedBomb = null;
            bombLoadTimer = bombReloadTime;
        }
    }

    void Return_Loaded_Bomb()
    {
        // The reference is cleared even when the mode is gone, so no bomb stays hung on the plane.
        if (loadedBomb != null && pelsara_BombDropModeController.instance != null) pelsara_BombDropModeController.instance.Return_Bomb(loadedBomb);
        loadedBomb = null;
    }

    public void Set_Bomb_Visibility(bool isVisible)
    {
        bombsVisible = isVisible;
        // The setting is also stored, so the next bomb loaded takes it.
        if (loadedBomb != null) loadedBomb.Set_Visibility(isVisible);
    }
    #endregion

    #region Weapons And Abilities
    void Setup_Weapons(MelriVia.pelsara_Weapon[] weapons, int onlineIndex, byte teamID)
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].Set_Remote_Player_Status(false, onlineIndex, teamID, 0);
            weapons[i].Main_Player_Respawns();

            // a full clip, and the rest of the gun's ammunition to reload from
            weapons[i].Set_Inventory_Ammo_Count(Ammo_For_Weapon(weapons[i].weaponItem));
            weapons[i].Load_Full_Ammo_Clip_Into_Weapon();
        }
    }

    // the ammunition that the level's list of guns (pelsara_Weapon_Info) gives a gun
    int Ammo_For_Weapon(MelriVia.pelsara_Data_Weapon weaponItem)
    {
        pelsara_Weapon_Info info = pelsara_Weapon_Info.instance;
        // Without the weapon list, or for a gun not on it, the reserve is 0; the first matching
        // record wins.
        for (int i = 0; info != null && i < info.numWeapons; i++)
        {
            if (info.weaponRecords[i].weaponItem == weaponItem) return info.weaponRecords[i].ammoAmount;
        }
        return 0;
    }

    void Update_Weapons()
    {
        // A held trigger or left mouse keeps firing; unlike bomb drop, no new press is needed.
        bool fire = (pelsara_GlobalVariables.controllerTriggerRight || Input.GetMouseButton(0)) && Pilot_Has_Control();

        if (fire)
        {
            // Explosive rounds replace the normal guns only when that group has guns; the extra
            // guns fire along with either group.
            Pull_Triggers(explosiveRounds && explosiveRoundWeapons.Length > 0 ? explosiveRoundWeapons : planeWeapons);
            if (extraWeaponsActive) Pull_Triggers(extraWeapons);
        }

        // the remote copies of this plane show the guns firing
        if (fire != gunsFiring)
        {
            // Only changes are sent, so the other clients get one start and one stop per burst
            // instead of a message every frame.
            gunsFiring = fire;
            Send_RPC(fire ? "rpc_Receive_MSG_Starting_To_Shoot" : "rpc_Receive_MSG_Stopping_Fire");
        }

        // use the plane's special ability
        bool abilityPressed = pelsara_GlobalVariables.controllerButtonYPressed || (Input.GetMouseButton(1) && !lastMouseRight);
        // Y, or a new right click, uses the ability once per press.
        if (abilityPressed && Pilot_Has_Control() && pelsara_RCAC_MP.instance != null && pelsara_Window_MP_Scan.currentAbility != null)
        {
            pelsara_RCAC_MP.instance.Use_Special_Ability(pelsara_Window_MP_Scan.currentAbility);
        }
    }

    void Pull_Triggers(MelriVia.pelsara_Weapon[] weapons)
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            // Disabled guns are skipped, which is how the abilities switch gun groups on and off.
            if (weapons[i].enabled) weapons[i].localPlayerTriggerPressReceived = true;
        }
    }

    void Stop_Guns()
    {
        // A stop is sent only after a start, so the other clients always get them in pairs.
        if (gunsFiring)
        {
            gunsFiring = false;
            Send_RPC("rpc_Receive_MSG_Stopping_Fire");
        }
    }

    // rockets and bombs go off one after the other once the ability starts; the rear gunner aims and fires by itself
    void Update_Abilities()
    {
        float deltaTime = pelsara_Time.deltaTimeGamePlay;

        // The timers start at 0 when an ability begins, so the first rocket leaves on the next
        // update and then one every rocketInterval: 4 rockets at 0.3 take about 0.9 seconds.
        if (rocketsLeft > 0 && (rocketTimer -= deltaTime) <= 0f)
        {
            rocketTimer = rocketInterval;
            // Rockets are launched from the end of the array: with 4, indexes 3, 2, 1, 0.
            Fire_Rocket(rockets[--rocketsLeft]);
        }

        if (bombsLeft > 0 && (abilityBombTimer -= deltaTime) <= 0f)
        {
            abilityBombTimer = abilityBombInterval;
            Drop_Ability_Bomb(abilityBombs[--bombsLeft]);
        }

        if (rearGunnerActive) Update_Rear_Gunner(deltaTime);
    }

    void Fire_Rocket(pelsara_Projectile_Rocket rocket)
    {
        // A rocket still marked Fired is skipped, but it is still taken off the count.
        if (rocket.rocketStatus == pelsara_Projectile.Projectile_Status.Fired) return;

        // aim at the enemy closest to the nose
        pelsara_Special_Ability_Rockets.Pick_Closest_Plane(rocketRange * rocketRange);
        // The range is passed squared (150 gives 22500), and the choice comes back in
        // currentPlayerIndex; -1 leaves the rocket's heading as it is.
        int target = pelsara_Special_Ability_Rockets.currentPlayerIndex;
        if (target > -1)
        {
            rocket.mainTransform.rotation = Quaternion.LookRotation(pelsara_MP_Networked_Player.onlinePlayers[target].playerGameObject.transform.position - rocket.mainTransform.position);
        }

        Set_Projectile_Owner(rocket);
        rocket.rocketStatus = pelsara_Projectile.Projectile_Status.Ready;
        rocket.Fire();
        pelsara_RCAC.instance.Send_Message_Rocket_Fired(rocket.mainTransform.position, rocket.mainTransform.forward);
        // Physics.IgnoreCollision between each plane collider and the projectile keeps it from
        // hitting the plane that launched it.
        Ignore_Plane_Collisions(rocket.mainCollider);
    }

    void Drop_Ability_Bomb(pelsara_Projectile_Bomb bomb)
    {
        if (bomb.bombStatus == pelsara_Projectile.Projectile_Status.Fired) return;

        Set_Projectile_Owner(bomb);
        bomb.bombStatus = pelsara_Projectile.Projectile_Status.Ready;
        bomb.Fire();
        // The bomb starts with the plane's current velocity, set after Fire.
        bomb.Set_Starting_Speed(mainRigidbody.velocity);
        pelsara_RCAC.instance.Send_Message_Bomb_Dropped(bomb.mainTransform.position, bomb.mainTransform.forward);
        Ignore_Plane_Collisions(bomb.mainCollider);
    }

    void Set_Projectile_Owner(pelsara_Projectile projectile)
    {
        projectile.onlinePlayerIndex = pelsara_MP_Networked_Player.localPlayerOnlineIndex;
        projectile.team = (byte)pelsara_MP_Networked_Player.localPlayerTeamID;
    }

    void Ignore_Plane_Collisions(Collider projectileCollider)
    {
        if (projectileCollider == null) return;

        for (int i = 0; i < planeColliders.Length; i++)
        {
            Physics.IgnoreCollision(planeColliders[i], projectileCollider, true);
        }
    }

    void Update_Rear_Gunner(float deltaTime)
    {
        // look for a new target now and then, when the old one got away
        if ((rearGunnerPickTimer -= deltaTime) <= 0f
            && (pelsara_Special_Ability_Rear_Gunner.currentPlayerIndex < 0 || !pelsara_Special_Ability_Rear_Gunner.Enemy_Still_In_Range()))
        {
            // The gunner picks a new target at most every half second, and only when it has none
            // or the old one is out of range. Otherwise the timer stays at or below 0 and the
            // check repeats every frame.
            rearGunnerPickTimer = 0.5f;
            // The range is passed squared: 60 gives 3600.
            pelsara_Special_Ability_Rear_Gunner.Pick_Closest_Plane(rearGunnerRange * rearGunnerRange);
        }

        bool fire = false;
        if (rearGunner != null && pelsara_Special_Ability_Rear_Gunner.currentPlayerIndex > -1 && pelsara_Special_Ability_Rear_Gunner.Enemy_Still_In_Range())
        {
            if (rearGunnerAimingTransform != null)
            {
                rearGunnerAimingTransform.rotation = pelsara_Special_Ability_Rear_Gunner.Point_Gun_At_Player(rearGunnerAimingTransform.rotation);
            }
            // The gun is triggered on every frame the target stays in range.
            rearGunner.localPlayerTriggerPressReceived = true;
            fire = true;
        }

        if (fire != rearGunnerFiring)
        {
            rearGunnerFiring = fire;
            Send_RPC(fire ? "rpc_Receive_MSG_RearGunner_Starting_To_Shoot" : "rpc_Receive_MSG_RearGunner_Stopping_Fire");
        }
    }

    void Stop_Abilities()
    {
        // Everything is switched off, including the speed boost and any EMP; used by setup, reset,
        // both round ends and Plane_Destroyed.
        Set_Rockets_Status(false);
        Set_Bomb_Status(false);
        Set_Rear_Gunner_Status(false);
        Extra_Weapons(false);
        Set_Explosive_Rounds_Status(false);
        Set_Trade_Off(false);
        Speed_Boost(1f);
        // The radio message is not cleared here; that happens on the next Update_Radio_Link or
        // Set_Radio_Message call.
        empTimer = 0f;
    }

    public void Set_Rockets_Status(bool isActive)
    {
        // Activating reloads every rocket, even in the middle of a salvo; deactivating drops the
        // rest.
        rocketsLeft = isActive ? rockets.Length : 0;
        rocketTimer = 0f;
    }

    public bool Are_Rockets_In_Use()
    {
        return rocketsLeft > 0;
    }

    public void Set_Bomb_Status(bool isActive)
    {
        bombsLeft = isActive ? abilityBombs.Length : 0;
        abilityBombTimer = 0f;
    }

    public bool Is_Bomb_In_Use()
    {
        return bombsLeft > 0;
    }

    public void Set_Rear_Gunner_Status(bool isActive)
    {
        // The gunner stays off without a rear gunner weapon; the shared target is reset either
        // way.
        rearGunnerActive = isActive && rearGunner != null;
        pelsara_Special_Ability_Rear_Gunner.currentPlayerIndex = -1;

        if (rearGunner != null) rearGunner.enabled = isActive;
        if (rearGunnerMesh != null) rearGunnerMesh.enabled = isActive;

        // Peers get a stop only if the gunner was firing.
        if (!isActive && rearGunnerFiring)
        {
            rearGunnerFiring = false;
            Send_RPC("rpc_Receive_MSG_RearGunner_Stopping_Fire");
        }
    }

    public void Extra_Weapons(bool isActive)
    {
        extraWeaponsActive = isActive;
        // Only the enabled state is switched here; Update_Weapons also checks extraWeaponsActive
        // before pulling these guns.
        for (int i = 0; i < extraWeapons.Length; i++) extraWeapons[i].enabled = isActive;
    }

    public void Set_Explosive_Rounds_Status(bool isActive)
    {
        // Explosive rounds need their own guns; with none, the normal guns stay enabled.
        explosiveRounds = isActive && explosiveRoundWeapons.Length > 0;

        for (int i = 0; i < explosiveRoundWeapons.Length; i++) explosiveRoundWeapons[i].enabled = explosiveRounds;
        // The two groups are never on together: the normal guns are off exactly while explosive
        // rounds are on.
        for (int i = 0; i < planeWeapons.Length; i++) planeWeapons[i].enabled = !explosiveRounds;
    }

    public void Set_Trade_Off(bool isActive)
    {
        // With the default 2, the damage of every gun group and the damage taken are both doubled;
        // switching off sets them all back to 1.
        float multiplier = isActive ? tradeOffMultiplier : 1f;

        for (int i = 0; i < planeWeapons.Length; i++) planeWeapons[i].Set_Damage_Modifier(multiplier);
        for (int i = 0; i < extraWeapons.Length; i++) extraWeapons[i].Set_Damage_Modifier(multiplier);
        for (int i = 0; i < explosiveRoundWeapons.Length; i++) explosiveRoundWeapons[i].Set_Damage_Modifier(multiplier);

        if (damageReceiver != null) damageReceiver.Set_Damage_Multiplier(multiplier);
    }

    // Engine power multiplier of the speed boost ability (1 = normal).
    public void Speed_Boost(float amount)
    {
        // Values below 1 are raised to 1, so the boost can never slow the plane; Stop_Abilities
        // passes 1 to end it.
        airplanePhysics.enginePowerMultiplier = Mathf.Max(1f, amount);
    }

    public void Activate_EMP_Blast()
    {
        // Does nothing without an EMP script.
        if (empScript != null) empScript.EMP_Blast(false, pelsara_MP_Networked_Player.localPlayerOnlineIndex);
    }

    // A remote player's EMP blast reached this plane: the radio is out for a moment.
    public void Hit_By_Emp_Blast(int remotePlayerOnlineIndex)
    {
        // A second blast during an active one does not extend it; the first timer runs out as
        // before.
        if (crashed || empTimer > 0f) return;

        // Takes effect in the next Update_Radio_Link, which takes the controls and shows the EMP
        // message until the timer reaches 0, by default after 3 seconds of gameplay.
        empTimer = empDuration;
    }
    #endregion
}
