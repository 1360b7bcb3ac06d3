/*
 * Mirrors one networked opponent or teammate in the local scene from messages received over
 * Photon. pelsara_Start wires up references, subscriptions and coroutines, and Network_Start then
 * binds the PhotonView and resolves the owner's team, name and icons, polling once a second when
 * they are not yet known. A 30 Hz coroutine works out distance and on-screen state from the local
 * camera, then drives name tag and class or medic icons and resizes the body capsule. LateUpdate
 * uses that same shared state to turn the upper body and to switch hit colliders on or off. The
 * Receive_ and network_msg_ methods store incoming orientation, health and request data for those
 * loops to use.
 */
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using static MelriVia.pelsara_Variables;
using System;
using System.Collections;
using System.Collections.Generic;
using MelriVia;
using UnityEngine;


    public class pelsara_Player_Remote : pelsara_Player
    {
        /// <summary>
        /// Offsets added to incoming orientation angles; pelsara_Start copies the walking pair into
        /// rotationHorizontalAdjustment and rotationVerticalAdjustment, which
        /// Receive_Player_Orientations reads.
        /// </summary>
        public float rotationHorizontalAdjustWalking = 0f;
        public float rotationVerticalAdjustmentWalking = 0f;
        public float rotationHorizontalAdjustVehicle = 0f;
        public float rotationVerticalAdjustmentVehicle = 0f;

        /// <summary>
        /// Squared distances, compared with distanceToCameraSqr: the defaults 100 and 2500
        /// correspond to 10 and 50 world units. The ally value also limits upper-body and gun
        /// rotation in LateUpdate.
        /// </summary>
        public float maxNameTagViewDistanceSqrEnemy=100f;
        public float maxNameTagViewDistanceSqrAlly=2500f;

        /// <summary>
        /// Multipliers applied to raw network angles before the offsets; for example, a horizontal
        /// input of 40 becomes 40 * 0.75 = 30.
        /// </summary>
        public float rotationHorizontalRangeAdjustment = 0.75f;
        public float rotationVerticalRangeAdjustment = 0.61f;
        public float vrGunVerticalAdjustment = 0.45f;

        public byte roundsBeforeTracer = 0;

        /// <summary>
        /// Multiplied by camera distance and the FOV tangent to size the name tag, then clamped
        /// between minNameTagScale and the VR-adjusted maximum.
        /// </summary>
        public float nameTagScaling = 0.35f;

        public float minNameTagScale = 0.7f;
        public float maxNametagScale = 3f;

        [Header("Request Medic")]
        public GameObject requestMedicIconObject = null;

        public Transform requestMedicIconTransform = null;
        public AnimationCurve requestMedicIconEffectCurve = null;

        public float requestMedicIconEffectDuration = 1f;
        /// <summary>
        /// Runs from 0 to requestMedicIconEffectDuration and wraps, giving the position on
        /// requestMedicIconEffectCurve for the pulsing medic icon.
        /// </summary>
        private float requestMedicIconEffectTimer = 0f;

        /// <summary>
        /// Scale the medic icon returns to when a request ends; pelsara_Start captures it from
        /// requestMedicIconTransform.
        /// </summary>
        private Vector3 requestMedicIconStartScale = Vector3.one;

        private bool requestingMedicPrev = false;
        private bool usingIK = true;

        public pelsara_Player_Remote thisScript;

        public pelsara_Damage_1 mainDamageReceiver;
        public pelsara_Data_Player_Class playerClassData = null;
        public pelsara_InGameText_Permanent playerNameUIBox = null;

        public Animator mainAnimator;
        public Player_Respawn_Callback cbPlayerRespawn = null;

        public Transform weaponRootTransformPrimary;
        public Transform weaponRootTransformSecondary;
        public Transform[] playerSpineTransforms;

        /// <summary>
        /// Process_Character_Functions stops looping once this becomes true, and after that
        /// remotePlayerAliveAndInView is left false.
        /// </summary>
        [NonSerialized] public bool playerDead; //be careful where this is adjusted
        [NonSerialized] public bool remotePlayerAliveAndInView;
        /// <summary>
        /// Last value applied to the hit colliders; LateUpdate compares it with
        /// remotePlayerAliveAndInView so the colliders are only touched when visibility changes.
        /// </summary>
        [NonSerialized] public bool remotePlayerLastFrameAliveAndInView;

        public Vector3[] rotationHorizontal;
        public Vector3[] rotationVertical;

        public Collider[] playerColliders;

        public PhotonTransformView mainPhotonPositionScript = null;

        public Renderer mainRenderer;
        public Renderer classRenderer;

        public GameObject bulletTracer = null;
        public GameObject nametagRootObject = null;
        public GameObject classIconObject = null;
        public GameObject playerNameText = null;

        public pelsara_Damage_1 mainDamageHandler;
        public Transform characterTransform;

        public Transform mainTransform;
        public Transform nametagRootObjectTransform = null;
        public Transform mainBodyColliderTopPosition = null;

        public SpriteRenderer rankIcon = null;
        public SpriteRenderer platformIcon = null;

        public CapsuleCollider mainBodyCollider;

        public Collider[] mainHitColliders;

        [NonSerialized] public byte teamNumber = 0;
        [NonSerialized] public float distanceToCameraSqr;

        public PhotonView photonView;

        public pelsara_Sound mainSound;
        public Collider colliderForCheckingVisibility;

        [NonSerialized] public bool isVisibleToMainPlayer;

        public Receive_Player_Inputs sendPlayerInputs;
        public dg_Player_Death cb_PlayerDeath;
        public dg_Player_Injured cb_PlayerInjured;
        public dg_Player_Event cb_PlayerEvent;

        /// <summary>
        /// Fixed-capacity buffers; only the first numRenders and numRendersSidearm entries are
        /// visited by the rendering and layer methods.
        /// </summary>
        [NonSerialized] public Renderer[] weaponRenders = new Renderer[12];
        [NonSerialized] public Renderer[] weaponRendersSidearm = new Renderer[2];
        [NonSerialized] public bool nameTagVisible = false;
        [NonSerialized] public bool classIconVisible = false;

        [NonSerialized] public pelsara_Weapon mainWeaponScriptPrimary;
        [NonSerialized] public pelsara_Weapon mainWeaponScriptSecondary;

        [NonSerialized] public bool requestingMedic;

        private byte numRenders = 0;
        private byte numRendersSidearm = 0;
        private byte currentRounds = 0;
        private byte classToChangeTo;//note - another way of doing this function could be to see if the interpolation value is less that an array item and then do the change
        private byte flameThrowerWeaponIndex;
        private byte numSpineTransforms;
        private byte numPlayerColliders;
        private byte numHitColliders;
        private byte equipedItems;

        private bool usingFlameThrower;
        private bool flameActive;
        private bool coRoutineNameTagRunning;
        private bool playerNameTextIsVisible = true;
        private bool playerClassIconIsVisible = true;
        private bool playerNotInVehicle=true;
        private bool playerIsVRPlayer=false;
        private bool isAllyOfLocalPlayer;

        private int crouchingID;
        private int walkingID;
        private int runningID;
        private int deadID;

        private int playerNetworkID;
        private int onlinePlayerIndex = -1;
        private int miniMapIconIndex = -1;

        /// <summary>
        /// Length of the PhotonTransformView pause in seconds, 0.06667 s, which is about two ticks
        /// at 30 Hz.
        /// </summary>
        private float transformDelayPause = 0.06667f;
        private float lastOrientationHorizontal=0;
        private float lastOrientationVertical=0;
        private float currentRotHorizontal;
        private float currentRotVertical;
        private float rotationHorizontalAdjustment;
        private float rotationVerticalAdjustment;
        /// <summary>
        /// Set in pelsara_Awake to maxNametagScale in normal mode and to 60% of it in VR mode, for
        /// example 3 becomes 1.8.
        /// </summary>
        private float maxNameTagScaleAdjustedForVR;

        private string playerName;

        private float lastColliderTopPosition = 0;
        private GameManager sceneManager;

        private pelsara_MP_Networking mainNetwork;
        private pelsara_MP_Gameplay mainNetworkGame;
        private pelsara_Weapon_Info mainWeaponInfo;

        private Vector3 networkPositionReceived;
        /// <summary>
        /// Both start at Vector3.forward so that Quaternion.LookRotation receives a non-zero
        /// direction until a network direction arrives.
        /// </summary>
        private Vector3 networkDirectionReceived=Vector3.forward;
        private Vector3 currentNetworkDirection=Vector3.forward;
        private Vector3 currentGunDirection=Vector3.zero;
        private Vector3 lastGunDirection=Vector3.zero;
        private Vector3 mainBodyColliderCenter;

        private Quaternion tracerRotation=Quaternion.identity;
        private Quaternion varQuat1=Quaternion.identity;

        private GameObject go;
        private GameObject currentWeaponGameObjectPrimary;
        private GameObject currentWeaponGameObjectSecondary;

        private Transform currentBulletSpawnLocation;
        private Transform mainPlayerCameraTransform;

        private Player changedPlayer;
        private Camera mainPlayerCamera;
        private pelsara_Inventory_Item invItem;
        private pelsara_Player_Character mainCharacterScript;

        /// <summary>
        /// Holds a rotation and position pair, both starting and last values, for one transform.
        /// </summary>
        public class IK_Data{
            public Quaternion lastRotation;
            public Quaternion startingRotation;

            public Vector3 lastPosition;
            public Vector3 startingPosition;

            public Transform mainTransform;
        }

        /// <summary>
        /// Event codes passed to cb_PlayerEvent; this class raises Requesting_Medic and
        /// Providing_Firstaid.
        /// </summary>
        public enum Remote_Player_Event { Requesting_Medkit, Requesting_Ammo, Player_Hit, Player_Died, Taunting, Requesting_Medic, Providing_Firstaid, Providing_Medkit, Providing_Ammo };

        public delegate void Player_Respawn_Callback();
        public delegate void Receive_Player_Inputs(int networkID,float x, float y);
        public delegate void dg_Player_Death();
        public delegate void dg_Player_Injured();
        public delegate void dg_Player_Event(Remote_Player_Event eventID);

        /// <summary>
        /// Caches singletons and fills in any unassigned inspector reference with a component
        /// lookup, logging each one it has to fill. It must run before anything reads the spine
        /// arrays, animator hashes or collider counts, which is why pelsara_Start calls it before
        /// base.pelsara_Start.
        /// </summary>
        private void pelsara_Awake()
        {
            mainNetwork = pelsara_MP_Networking.instance;
            mainNetworkGame = pelsara_MP_Gameplay.instance;
            mainWeaponInfo = pelsara_Weapon_Info.instance;

            sceneManager = GameManager.instance;

            if (thisScript == null) { Debug.Log("Main script not set on remote player " + this.gameObject.name); thisScript = this; }
            if (mainTransform == null) { Debug.Log("Main transform not set on remote player " + this.gameObject.name); mainTransform = transform; }
            if (photonView == null) { Debug.Log("Photon view not set on remote player " + this.gameObject.name); photonView = GetComponentInChildren<PhotonView>(); }
            if (mainRenderer == null) { Debug.Log("Main renderer not set on remote player " + this.gameObject.name); mainRenderer = GetComponentInChildren<MeshRenderer>(); }
            // The body stays hidden from the start and only appears when
            // Set_Rendering_Status(true) is called.
            if (mainRenderer != null) { mainRenderer.enabled = false; }
            if (mainPhotonPositionScript == null) { Debug.Log("Main transform view not set on remote player "+this.gameObject.name); mainPhotonPositionScript = GetComponent<PhotonTransformView>(); }

            if (mainDamageHandler == null) { Debug.Log("Main damage handler not set on remote player " + this.gameObject.name); mainDamageHandler = this.GetComponent<pelsara_Damage_1>(); }
            if (mainDamageReceiver == null) { mainDamageReceiver = GetComponent<pelsara_Damage_1>(); }
            if (mainDamageReceiver != null) { mainDamageReceiver.Set_Online_Status(true); }

            if(mainAnimator == null)
            {
                Debug.Log("pelsara_Player_Remote doesn't have animator assigned.");
                mainAnimator = GetComponentInChildren<Animator>();
            }

            numSpineTransforms = (byte)playerSpineTransforms.Length;

            // One axis per spine transform is needed. On a length mismatch the array is rebuilt
            // with a default axis, up for horizontal and left for vertical, and any authored
            // values are thrown away.
            if(rotationHorizontal.Length!=numSpineTransforms)
            {
                Debug.LogError("PELSARA Number of rotation x vectors doesn't equal number of spine transforms on remote player script " + this.gameObject.name);
                rotationHorizontal = new Vector3 [numSpineTransforms];
                for(byte i = 0;i<numSpineTransforms;i++)
                {
                    rotationHorizontal[i] = Vector3.up;
                }
            }

            if (rotationVertical.Length != numSpineTransforms)
            {
                Debug.LogError("PELSARA Number of rotation y vectors doesn't equal number of spine transforms on remote player script " + this.gameObject.name);
                rotationVertical = new Vector3[numSpineTransforms];
                for (byte i = 0; i < numSpineTransforms; i++)
                {
                    rotationVertical[i] = Vector3.left;
                }
            }

            // Parameter names are hashed once here so that later animator calls can use the int
            // IDs.
            crouchingID = Animator.StringToHash("IsCrouching");
            walkingID = Animator.StringToHash("IsMoving");
            runningID = Animator.StringToHash("IsRunning");
            deadID = Animator.StringToHash("Dead");

            maxNameTagScaleAdjustedForVR = vrMode ? maxNametagScale * 0.6f : maxNametagScale;
            // The capsule center is copied so Process_Character_Functions can change only its y
            // value and assign the struct back.
            mainBodyColliderCenter = mainBodyCollider.center;

            numPlayerColliders = (byte)playerColliders.Length;
            numHitColliders = (byte)mainHitColliders.Length;
        }

        /// <summary>
        /// Order matters here: the character script receives this player first, then pelsara_Awake
        /// fills references, then the base start runs, and only after that are the camera, health,
        /// weapon renderers and loops set up.
        /// </summary>
        public override void pelsara_Start(GameObject mainCharacter){
            
            mainCharacterScript = mainCharacter.GetComponent<pelsara_Player_Character>();

            if (mainCharacterScript != null) mainCharacterScript.Setup_Remote_Player(thisScript);

            pelsara_Awake();
            base.pelsara_Start(mainCharacter);

            // Removing the handler before adding it keeps a repeated start from registering
            // Round_Over twice.
            pelsara_Main_Game.instance.cb_MP_RoundOver -= Round_Over;
            pelsara_Main_Game.instance.cb_MP_RoundOver += Round_Over;

            // If the local player or its camera is not ready yet, Get_MainPlayer_Camera polls for
            // it. Until it is found, distance reads as infinity and the player counts as out of
            // view.
            mainPlayerCamera = sceneManager.mainPlayerScript != null ? sceneManager.mainPlayerScript.cameraMainPlayer : null;

            if (mainPlayerCamera != null) { mainPlayerCameraTransform = mainPlayerCamera.transform; }
            else StartCoroutine(Get_MainPlayer_Camera());

            // An empty name is the condition Get_Player_Name keeps polling on.
            playerName = "";

            if (mainDamageReceiver != null && playerClassData != null) { mainDamageReceiver.Set_Max_Health_And_Give_Full_Health(playerClassData.maxHealth); }

            Reset_Animator();
            Get_Weapon_Renderers(true);
            Get_Weapon_Renderers(false);

            rotationHorizontalAdjustment = rotationHorizontalAdjustWalking;
            rotationVerticalAdjustment = rotationVerticalAdjustmentWalking;

            // This reads requestMedicIconTransform without a null check, so it must be assigned in
            // the inspector.
            requestMedicIconStartScale = requestMedicIconTransform.localScale;

            StopCoroutine(Process_Character_Functions());
            StartCoroutine(Process_Character_Functions());

            pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange += Local_Player_Team_Change;
        }

        /// <summary>
        /// Assigns the network view ID, then resolves the owner's online-player slot and team from
        /// the Photon actor number. Anything that cannot be resolved yet is handed to a coroutine
        /// that retries once a second.
        /// </summary>
        public void Network_Start(int newViewID)
        {
            photonView.ViewID = newViewID;

            if(photonView.Owner != null)
            {
                onlinePlayerIndex = pelsara_MP_Networked_Player.Get_Player_Index(photonView.Owner.ActorNumber);
            }

            int teamNum;

            if (photonView.Owner != null)
            {
                // Get_Player_Team returns a negative value when the team is unknown, and that
                // result sends the lookup to Get_Team.
                if((teamNum = pelsara_Team_Manager.instance.Get_Player_Team(photonView.Owner.ActorNumber)) > -1)
                {
                    Set_Player_Team(teamNum);
                }
                else StartCoroutine(Get_Team());
            }
            else StartCoroutine(Get_Team());

            if (onlinePlayerIndex > -1)
            {
                if (mainDamageHandler != null) mainDamageHandler.Set_Player_Online_Index(onlinePlayerIndex);

                playerName = pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].playerName;
                if (playerNameUIBox != null) playerNameUIBox.Set_Text(playerName);

                // The rank and hardwarePlatformIndex values stored on the online player entry are
                // used directly as indices.
                rankIcon.sprite = pelsara_UI.instance.rankSprites[pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].rank];
                
                platformIcon.sprite = pelsara_Manager_Hardware_Platforms.instance.Set_Sprite_For_Platform
                    (
                    pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].hardwarePlatformIndex, 
                    pelsara_Manager_Hardware_Platforms.platform_button.platformInGamePlayerTag
                    );
            }
            else StartCoroutine(Get_Player_Name());
        }

        /// <summary>
        /// Runs after animation so the spine rotation set here is not overwritten in the same
        /// frame. Within the ally distance the body and gun are turned smoothly. Beyond it, the
        /// current values snap to the latest targets so nothing lags when the player comes back
        /// into range.
        /// </summary>
        void LateUpdate()
        {
            if(remotePlayerAliveAndInView)
            {
                if (distanceToCameraSqr < maxNameTagViewDistanceSqrAlly)
                {
                    if(!playerDead)Rotate_Player_Upper_Body(lastOrientationHorizontal,lastOrientationVertical);

                    if(currentGunDirection!=lastGunDirection)
                    {
                        // The interpolation factor is the frame delta, so each frame closes that
                        // fraction of the remaining gap; for example, at 0.033 about 3% of it.
                        currentGunDirection = Vector3.Lerp(currentGunDirection, lastGunDirection, pelsara_Main_Game.deltaTimeGamePlay);
                        characterTransform.transform.rotation = Quaternion.LookRotation(currentGunDirection);
                    }
                }
                else
                {
                    currentGunDirection = lastGunDirection;
                    currentRotHorizontal = lastOrientationHorizontal;
                    currentRotVertical = lastOrientationVertical;
                }

                // The top marker's height is recorded here, and the 30 Hz loop reads it to size
                // the capsule. While the player is out of view the last recorded value stays in
                // use.
                lastColliderTopPosition = mainBodyColliderTopPosition.position.y;
            }

            if(remotePlayerAliveAndInView != remotePlayerLastFrameAliveAndInView)
            {
                remotePlayerLastFrameAliveAndInView = remotePlayerAliveAndInView;
                
                for (byte i = 0; i < numHitColliders; i++)
                {
                    // Hit colliders are only enabled while the player is in front of the local
                    // camera and the character loop is running.
                    mainHitColliders[i].enabled = remotePlayerAliveAndInView;
                }
            }
        }

        private void OnDestroy()
        {
            pelsara_Main_Game.instance.cb_MP_RoundOver -= Round_Over;
            pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange -= Local_Player_Team_Change;

            // A negative index means no minimap icon was ever added, or it has already been
            // removed.
            if (miniMapIconIndex > -1 && pelsara_MiniMap_Manager.instance != null)pelsara_MiniMap_Manager.instance.Remove_Item_From_Map(miniMapIconIndex);
        }

        /// <summary>
        /// Retries once a second until the owner's online-player entry yields a non-empty name, and
        /// sets the damage handler's online index along the way.
        /// </summary>
        private IEnumerator Get_Player_Name()
        {
            while(playerName=="")
            {
                yield return pelsara_Main_Game.waitFor1Second;
                
                if(photonView.Owner!=null)
                {
                    if ((onlinePlayerIndex = pelsara_MP_Networked_Player.Get_Player_Index(photonView.Owner.ActorNumber)) > -1)
                    {
                        if (mainDamageHandler != null) mainDamageHandler.Set_Player_Online_Index(onlinePlayerIndex);

                        playerName = pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].playerName;
                        if (playerNameUIBox != null) playerNameUIBox.Set_Text(playerName);
                    }
                }
            }

            if (playerNameUIBox != null) playerNameUIBox.Set_Text(playerName);
        }

        /// <summary>
        /// Waits until the scene's local player exposes a camera, then caches it for the distance
        /// and visibility checks.
        /// </summary>
        private IEnumerator Get_MainPlayer_Camera()
        {
            while (sceneManager.mainPlayerScript == null || sceneManager.mainPlayerScript.cameraMainPlayer == null) { yield return pelsara_Main_Game.waitFor1Second; }
            mainPlayerCamera = sceneManager.mainPlayerScript.cameraMainPlayer;
            mainPlayerCameraTransform = mainPlayerCamera.transform;
        }

        /// <summary>
        /// Runs at 30 Hz until playerDead is true. Each tick computes camera distance and in-view
        /// state, decides name tag and icon visibility, animates the medic icon and resizes the
        /// body capsule. GameObjects are only toggled when a value changes from the previous tick.
        /// </summary>
        private IEnumerator Process_Character_Functions()
        {
            while(!playerDead)
            {
                distanceToCameraSqr = mainPlayerCameraTransform != null ? Vector3.SqrMagnitude(mainTransform.position - mainPlayerCameraTransform.position) : pelsara_Main_Game.infinity;
                // A z value of zero or more from WorldToScreenPoint means the point is in front of
                // the camera. Points to the side or outside the screen still count as in view.
                remotePlayerAliveAndInView = mainPlayerCamera != null ? mainPlayerCamera.WorldToScreenPoint(mainTransform.position).z >= 0 : false;

                nameTagVisible = false;

                if(remotePlayerAliveAndInView && playerNotInVehicle)
                {
                    // Allies and enemies use separate squared ranges; with the defaults an ally's
                    // tag shows within 50 units and an enemy's within 10. A player who is in a
                    // vehicle never shows a name tag.
                    nameTagVisible = (isAllyOfLocalPlayer && distanceToCameraSqr < maxNameTagViewDistanceSqrAlly) || (!isAllyOfLocalPlayer && distanceToCameraSqr < maxNameTagViewDistanceSqrEnemy);
                }

                // Allies keep the class icon at any distance. Enemies show it only while their
                // name tag is visible.
                classIconVisible = (nameTagVisible || isAllyOfLocalPlayer) && playerNotInVehicle;

                if (playerNameTextIsVisible != nameTagVisible)
                {
                    playerNameText.SetActive(nameTagVisible);
                    playerNameTextIsVisible = nameTagVisible;
                }

                if (playerClassIconIsVisible != classIconVisible)
                {
                    // The medic icon and the class icon share one slot, so only one of them is
                    // active at a time.
                    if (requestingMedic)
                    {
                        requestMedicIconObject.SetActive(classIconVisible);
                        classIconObject.SetActive(false);
                    }
                    else
                    {
                        classIconObject.SetActive(classIconVisible);
                        requestMedicIconObject.SetActive(false);
                    }

                    playerClassIconIsVisible = classIconVisible;
                }

                // This handles a change in request state even when the visibility values above did
                // not change. When the request ends, the icon's scale and pulse timer are reset.
                if(requestingMedic != requestingMedicPrev)
                {
                    requestingMedicPrev = requestingMedic;

                    if(requestingMedic)
                    {
                        requestMedicIconObject.SetActive(classIconVisible);
                        classIconObject.SetActive(false);
                    }
                    else
                    {
                        requestMedicIconObject.SetActive(false);
                        classIconObject.SetActive(classIconVisible);
                        requestMedicIconTransform.localScale = requestMedicIconStartScale;
                        requestMedicIconEffectTimer = 0;
                    }
                }

                if (nameTagVisible || classIconVisible)
                {
                    if(mainPlayerCameraTransform != null)
                    {
                        // Scale grows linearly with distance to keep the tag's apparent size about
                        // constant. For example, a tangent of 0.5 at 10 units gives 0.5 * 10 *
                        // 0.35 = 1.75. The same values at 2 units give 0.35, which is clamped up
                        // to 0.7.
                        float nameTagScale = sceneManager.cameraFOV_Tangent * (mainPlayerCameraTransform.position - nametagRootObjectTransform.position).magnitude * nameTagScaling;
                        nameTagScale = Mathf.Max(Mathf.Min(nameTagScale,maxNameTagScaleAdjustedForVR), minNameTagScale);
                        nametagRootObjectTransform.localScale = new Vector3(nameTagScale, nameTagScale, nameTagScale);
                    }
                }

                if(requestingMedic)
                {
                    // The timer advances by a fixed 30 FPS step rather than real time, matching
                    // this loop's wait.
                    requestMedicIconEffectTimer += pelsara_Main_Game.frequency30FPS;

                    // The timer wraps by subtraction so the remainder carries over; with a
                    // duration of 1, a timer of 1.02 becomes 0.02.
                    if (requestMedicIconEffectTimer > requestMedicIconEffectDuration) requestMedicIconEffectTimer -= requestMedicIconEffectDuration;

                    requestMedicIconTransform.localScale = requestMedicIconStartScale * requestMedicIconEffectCurve.Evaluate(requestMedicIconEffectTimer / requestMedicIconEffectDuration);
                }

                // The capsule runs from the root up to the last recorded top marker, with its
                // center at half that height. For example, a top 1.8 above the root gives height
                // 1.8 and center y 0.9.
                float colliderHeight = lastColliderTopPosition - mainTransform.position.y;

                mainBodyCollider.height = colliderHeight;
                mainBodyColliderCenter.y = colliderHeight * 0.5f;
                mainBodyCollider.center = mainBodyColliderCenter;

                yield return pelsara_Main_Game.waitFor30FPS;
            }

            // After death the player counts as not in view, so LateUpdate switches the hit
            // colliders off on its next frame.
            remotePlayerAliveAndInView = false;
        }

        /// <summary>
        /// Stops firing on both weapons and disables their scripts when the round ends.
        /// </summary>
        public void Round_Over()
        {
            if (mainWeaponScriptPrimary != null) { mainWeaponScriptPrimary.Receive_Player_Firing_Status(false); mainWeaponScriptPrimary.enabled = false; }
            if (mainWeaponScriptSecondary != null) { mainWeaponScriptSecondary.Receive_Player_Firing_Status(false); mainWeaponScriptSecondary.enabled = false; }
        }

        /// <summary>
        /// Stores the team and works out whether this player is an ally of the local player; the
        /// free-for-all team ID never counts as allied. The team is then passed to the character,
        /// damage receiver, name tag color and minimap icon.
        /// </summary>
        public void Set_Player_Team(int team)
        {
            teamNumber = (byte)team;
            isAllyOfLocalPlayer = sceneManager.localPlayerTeamID != pelsara_Team_Manager.ffaTeamID && sceneManager.localPlayerTeamID == teamNumber;

            if(mainCharacterScript!=null)
            {
                mainCharacterScript.Set_Team(teamNumber);
            }

            if (mainDamageReceiver != null) { mainDamageReceiver.Set_Team_ID(teamNumber); }

            if (playerNameUIBox != null)
            {
                Set_NameTag_Color(); 
            }

            Update_MiniMap_Icon();
        }

        /// <summary>
        /// Only one instance runs at a time, guarded by coRoutineNameTagRunning. In team modes it
        /// waits until the local player has a real team and then applies the colors.
        /// </summary>
        private IEnumerator Set_NameTag_Color_Coroutine()
        {
            coRoutineNameTagRunning = true;

            switch(sceneManager.currentGameType.typeOfMatch)
            {
                case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
                case pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale:
                    break;

                default:
                    while (sceneManager.localPlayerTeamID == pelsara_Team_Manager.ffaTeamID)
                    {
                        yield return pelsara_Main_Game.waitFor1Second;
                    }
                    break;
            }

            Set_NameTag_Color();
            coRoutineNameTagRunning = false;
        }

        /// <summary>
        /// Recolors the name tag and class renderer and updates isAllyOfLocalPlayer. In
        /// free-for-all and battle royale every other player is red and cannot request a medic. In
        /// team modes, enemies are red, squadmates get the squad color on the class renderer and
        /// other allies get the ally color.
        /// </summary>
        public void Set_NameTag_Color()
        {
            switch (sceneManager.currentGameType.typeOfMatch)
            {
                case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
                case pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale:
                    // In free-for-all modes, colors and ally state are left unchanged when no
                    // class renderer is assigned.
                    if(classRenderer == null)
                    {
                        return;
                    }
                    else
                    {
                        playerNameUIBox.Set_Color(Color.red);
                        classRenderer.material.color = Color.red;

                        isAllyOfLocalPlayer = false;
                        requestingMedic = false;
                    }
                    break;

                default:

                    if(sceneManager.localPlayerTeamID != pelsara_Team_Manager.ffaTeamID)
                    {
                        if (sceneManager.localPlayerTeamID != teamNumber)
                        {
                            playerNameUIBox.Set_Color(Color.red);
                            classRenderer.material.color = Color.red;

                            isAllyOfLocalPlayer = false;
                            requestingMedic = false;
                        }
                        else
                        {
                            // The squad is compared only when the online-player slot is known, so
                            // before Network_Start resolves it every ally gets the ally color.
                            if (onlinePlayerIndex > -1 && pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].squad == sceneManager.localPlayerSquadID)
                            {
                                classRenderer.material.color = pelsara_Main_Game.squadColor;
                            }
                            else classRenderer.material.color = pelsara_Main_Game.allyColor;

                            playerNameUIBox.Set_Color(pelsara_Main_Game.allyColor);
                            isAllyOfLocalPlayer = true;
                        }
                    }
                    else
                    {
                        // The local team is still the free-for-all placeholder, so coloring is put
                        // off until it changes.
                        if (!coRoutineNameTagRunning)
                        {
                            StartCoroutine(Set_NameTag_Color_Coroutine());
                        }
                    }

                    break;
            }
        }

        private void OnStart_Attack()
        {
            // Only a flamethrower sets the active flag, and Get_Flame_Status reports that flag.
            flameActive = usingFlameThrower;
        }

        private void OnStop_Attack()
        {
            flameActive = false;
        }
        public bool Get_Flame_Status()
        {
            return flameActive;
        }

        /// <summary>
        /// Shows or hides the weapon renderers and the body renderer together. Muzzle flashes are
        /// hidden whichever way status goes.
        /// </summary>
        public void Set_Rendering_Status(bool status)
        {
            int i = 0;
            for (; i < numRenders; i++)
            {
                if (weaponRenders[i] != null)
                {
                    weaponRenders[i].enabled = status;
                }
            }

            i = 0;
            for (; i < numRendersSidearm; i++)
            {
                if (weaponRendersSidearm[i] != null)
                {
                    weaponRendersSidearm[i].enabled = status;
                }
            }

            if(mainWeaponScriptPrimary!=null)mainWeaponScriptPrimary.Hide_Muzzle_Flash();
            if(mainWeaponScriptSecondary!=null)mainWeaponScriptSecondary.Hide_Muzzle_Flash();

            mainRenderer.enabled = status;
        }

        /// <summary>
        /// Moves only the weapon renderer objects to the given layer; the body renderer keeps its
        /// layer.
        /// </summary>
        public void Set_Rendering_Layer(int layer)
        {
            int i = 0;
            for (; i < numRenders; i++)
            {
                if (weaponRenders[i] != null)
                {
                    weaponRenders[i].gameObject.layer = layer;
                }
            }

            i = 0;
            for (; i < numRendersSidearm; i++)
            {
                if (weaponRendersSidearm[i] != null)
                {
                    weaponRendersSidearm[i].gameObject.layer = layer;
                }
            }
        }

        /// <summary>
        /// Mode 0 sets white, 1 sets green at 0.8 alpha and 2 sets red. Any other value leaves the
        /// current color unchanged.
        /// </summary>
        public void Override_Team_Color(byte mode)
        {
            switch(mode)
            {
                case 0:
                    playerNameUIBox.Set_Color(Color.white);
                    break;
                case 1:
                    playerNameUIBox.Set_Color(new Color(0,1,0,0.8f));
                    break;
                case 2:
                    playerNameUIBox.Set_Color(Color.red);
                    break;
            }
        }

        private void Reset_Animator()
        {
        }

        private void Unwield_Weapon()
        {
        }

        private void Unwield_Weapon_Sidearm()
        {
        }

        public void Wield_Inventory_Item(int itemID)
        {
        }

        public void Wield_Weapon(byte weaponID)
        {
        }

        public void Wield_Weapon_Sidearm(byte weaponID)
        {
        }

        public void Drop_Weapon(pelsara_Weapon weaponScript)
        {
        }

        private void Get_Weapon_Renderers(bool isPrimaryWeapon)
        {
        }

        public void Rotate_Player_Upper_Body(float rotHorizontal, float rotVertical)
        {
        }

        /// <summary>
        /// Calls Physics.IgnoreCollision between each player collider and the given collider;
        /// passing false turns collisions between them back on.
        /// </summary>
        public void Set_Collider_Colliding_With_Remote_Player(Collider colliderToSet,bool ignoreCollisions)
        {
            for(byte i=0;i<numPlayerColliders;i++)
            {
                Physics.IgnoreCollision(playerColliders[i], colliderToSet,ignoreCollisions);
            }
        }

        /// <summary>
        /// Snaps position and facing straight to the received values and records them as the latest
        /// network state.
        /// </summary>
        public void Set_Position(Vector3 position, Vector3 direction)
        {
            mainTransform.position = networkPositionReceived = position;
            currentNetworkDirection= networkDirectionReceived = direction;
            mainTransform.rotation = Quaternion.LookRotation(currentNetworkDirection);
        }

        /// <summary>
        /// Each call starts its own coroutine, so when calls overlap the first one to finish turns
        /// the transform view back on.
        /// </summary>
        public void Pause_Transform_View()
        {
            StartCoroutine(Handle_Transform_View_Pause());
        }

        /// <summary>
        /// While disabled, the PhotonTransformView stops applying streamed position to the
        /// transform, so a position set directly is not overwritten for that short window.
        /// </summary>
        private IEnumerator Handle_Transform_View_Pause()
        {
            mainPhotonPositionScript.enabled = false;

            yield return new WaitForSeconds(transformDelayPause);

            mainPhotonPositionScript.enabled = true;
        }

        public void Receive_Player_Inventory_Item(int itemID)
        {
            Wield_Inventory_Item(itemID);
        }

        /// <summary>
        /// Stores the scaled and offset angles that LateUpdate applies to the spine. The unscaled
        /// values go to the sendPlayerInputs listener along with playerNetworkID.
        /// </summary>
        public void Receive_Player_Orientations(float horizontal, float vertical)
        {
            lastOrientationHorizontal= (horizontal * rotationHorizontalRangeAdjustment) + rotationHorizontalAdjustment;
            lastOrientationVertical= (vertical * rotationVerticalRangeAdjustment) + rotationVerticalAdjustment;

            if(sendPlayerInputs!=null)
            {
                sendPlayerInputs(playerNetworkID, horizontal, vertical);
            }
        }

        /// <summary>
        /// For VR players, the yaw target is the gun direction with its vertical part removed. The
        /// pitch target is the angle between that flattened vector and the real direction about the
        /// character's right axis, times vrGunVerticalAdjustment; for example, a 20 degree tilt
        /// gives 9.
        /// </summary>
        public void Receive_Player_Gun_Orientation(Vector3 direction)
        {
            if (!playerIsVRPlayer)
            {
                return;
            }

            lastGunDirection = direction;
            lastGunDirection.y = 0f;

            lastOrientationVertical = Vector3.SignedAngle(lastGunDirection, direction, characterTransform.right) * vrGunVerticalAdjustment;
        }

        public void Receive_Player_VR_Transforms(Vector3 headPos, Vector3 headDir, Vector3 rightHandPos, Vector3 rightHandDir, Vector3 leftHandPos, Vector3 leftHandDir)
        {

        }

        /// <summary>
        /// Replaces the camera used for distance and in-view checks, for example when the local
        /// view switches cameras.
        /// </summary>
        public void Update_Main_Player_Camera(Camera newCamera)
        {
            mainPlayerCamera = newCamera;
            mainPlayerCameraTransform = newCamera.transform;
        }

        /// <summary>
        /// The injured callback fires only when the new health is below the previous value, since
        /// the comparison happens before Set_Health. Reaching maximum health cancels any pending
        /// medic request.
        /// </summary>
        public void network_msg_Receive_HealthUpdate(float newHealth)
        {
            if (mainDamageHandler != null)
            {
                if (cb_PlayerInjured != null && newHealth < mainDamageHandler.currentHealth) cb_PlayerInjured();

                mainDamageHandler.Set_Health(newHealth);
                requestingMedic = mainDamageHandler.currentHealth < mainDamageHandler.maxHealth ? requestingMedic : false;
            }
        }

        public void Player_Speaks_Line(byte voiceCueID)
        {
        }

        /// <summary>
        /// The visible request is set only for allies; the event callback fires either way.
        /// </summary>
        public void Player_Requests_Medic()
        {
            requestingMedic = isAllyOfLocalPlayer;

            if (cb_PlayerEvent != null) cb_PlayerEvent(Remote_Player_Event.Requesting_Medic);
        }

        public void Player_Began_Giving_First_Aid()
        {
            if (cb_PlayerEvent != null) cb_PlayerEvent(Remote_Player_Event.Providing_Firstaid);
        }

        /// <summary>
        /// Recolors when the local player's team changes, because ally status depends on it.
        /// </summary>
        public void Local_Player_Team_Change()
        {
            Set_NameTag_Color();
        }

        public void Receive_Equipment(byte equipment)
        {

        }

        /// <summary>
        /// Keeps a minimap icon only for living teammates in team modes. The icon is added the
        /// first time this player qualifies and removed on death, on a team mismatch or on the
        /// free-for-all team. Otherwise its tracked transform is refreshed. With no minimap manager
        /// the index is just cleared.
        /// </summary>
        private void Update_MiniMap_Icon()
        {
            if (pelsara_MiniMap_Manager.instance == null)
            {
                miniMapIconIndex = -1;
                return;
            }

            if (playerDead)
            {
                if (miniMapIconIndex > -1)
                {
                    pelsara_MiniMap_Manager.instance.Remove_Item_From_Map(miniMapIconIndex);
                    miniMapIconIndex = -1;
                }

                return;
            }

            if (miniMapIconIndex < 0)
            {
                if (teamNumber == sceneManager.localPlayerTeamID)
                {
                    if (teamNumber != pelsara_Team_Manager.ffaTeamID)
                    {
                        miniMapIconIndex = pelsara_MiniMap_Manager.instance.Add_Item_To_Map(0, mainTransform, false, pelsara_Team_Manager.instance.availableTeams[teamNumber]);
                    }
                }
            }
            else
            {
                if(teamNumber != sceneManager.localPlayerTeamID || teamNumber == pelsara_Team_Manager.ffaTeamID)
                {
                    pelsara_MiniMap_Manager.instance.Remove_Item_From_Map(miniMapIconIndex);
                    miniMapIconIndex = -1;
                }
                else pelsara_MiniMap_Manager.instance.Update_Blip_Target(miniMapIconIndex, mainTransform);
            }
        }

        /// <summary>
        /// Polls once a second until the owner's team is known, then applies it through
        /// Set_Player_Team. It keeps waiting while the view has no owner.
        /// </summary>
        private IEnumerator Get_Team()
        {
            int teamNum = -1;

            while (teamNum < 0)
            {
                if (photonView.Owner != null)
                {
                    if ((teamNum = pelsara_Team_Manager.instance.Get_Player_Team(photonView.Owner.ActorNumber)) > -1)
                    {
                        Set_Player_Team(teamNum);
                        yield break;
                    }
                }

                yield return pelsara_Main_Game.waitFor1Second;
            }
        }
    }
