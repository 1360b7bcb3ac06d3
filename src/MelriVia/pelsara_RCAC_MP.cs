/*
 * Runs the local client's side of a multiplayer match. It keeps one record for each online-player
 * slot, linking the network record to the spawned remote plane. Awake builds fixed pools of smoke,
 * rocket, explosion and bomb objects, and Start subscribes to network and scene events that
 * OnDestroy later removes. Network callbacks such as Remote_Player_Fired_A_Rocket only append to
 * queues. Update drains at most one item from each queue per frame, and only while gameplay is in
 * the playing state, taking pool slots in round-robin order. Update also accrues time toward
 * special abilities; Use_Special_Ability spends one, switches its effect on, and starts
 * Wait_To_Turn_Off_Ability to switch it off after the ability's duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

namespace MelriVia
{
    /// <summary>
    /// One live component per scene, reached through the static instance field; remote slots here
    /// use the same index as pelsara_MP_Networked_Player.onlinePlayers.
    /// </summary>
    public class pelsara_RCAC_MP : MonoBehaviour
    {
        #region VARIABLES

        /// <summary>
        /// Set in Awake and cleared in OnDestroy. The static crown coroutine reads remote planes
        /// through this field, so it checks it for null.
        /// </summary>
        public static pelsara_RCAC_MP instance;

        /// <summary>
        /// Indexed by a player's characterID when a remote plane is built; Is_Valid_Character_ID
        /// rejects any id outside this array.
        /// </summary>
        public GameObject[] planePrefabs;
        public GameObject smokePrefab;
        public GameObject rocketPrefab;
        public GameObject explosionPrefab;
        public GameObject bombPrefab;

        /// <summary>
        /// Scratch reference reused by several methods, so its value means something only inside
        /// the method that last assigned it.
        /// </summary>
        private pelsara_MP_Networked_Player.Network_Player tempPlayer;
        private pelsara_MP_Networked_Player.Network_Player remotePlayer;
        private PhotonView view;

        /// <summary>
        /// Both IDs are written by Spawn_Local_Player and mirrored into the networked player's
        /// static local fields.
        /// </summary>
        public int classID;
        public int characterID;

        //Level to load when disconnected from network
        public pelsara_Data_Scene mainMenu;
        public pelsara_Data_Scene mainMenuMP;
        public pelsara_Data_Online_Game gameType;
        /// <summary>
        /// damageDone is truncated to an int when the round ends, so 123.9 is awarded as 123.
        /// </summary>
        [System.NonSerialized] public int highestKillStreak;
        [System.NonSerialized] public int awardsEarnedThisRound;
        /// <summary>
        /// Kept between 0 and pelsara_Window_MP_Scan.maxAbilityCount: New_Ability_Earned stops at
        /// the cap and Use_Special_Ability spends only when it is above zero.
        /// </summary>
        [System.NonSerialized] public int abilityCount;
        [System.NonSerialized] public float damageDone;

        //variables for Component Pools
        private int smokePoolIndex;
        private int rocketPoolIndex;
        private int explosionPoolIndex;
        private int bombPoolIndex;
        /// <summary>
        /// Seconds of gameplay time gathered toward the next ability; Update carries any overshoot
        /// into the next period instead of discarding it.
        /// </summary>
        private float abilityTimer;

        //Component Pools
        private ParticleSystem[] smokeParticles;
        private GameObject[] smokePool;
        private GameObject[] rocketPool;
        private GameObject[] explosionPool;
        private GameObject[] bombPool;
        private Transform[] smokeTransforms;
        private pelsara_Projectile_Rocket[] rocketScripts;
        private pelsara_Projectile_Bomb[] bombScripts;
        private pelsara_Explosion_Pool_Item[] explosionScripts;

        /// <summary>
        /// Sized to 32 in Awake, one entry per online-player slot.
        /// </summary>
        private int[] playerScores;
        private string[] playerIDs;
        private Remote_Planes[] remotePlanes;
        /// <summary>
        /// Links a slot's network record to the plane component spawned for it; planeScript stays
        /// null until a plane with that component exists.
        /// </summary>
        public class Remote_Planes
        {
            public int networkID;
            public pelsara_MP_Networked_Player.Network_Player playerScript;
            public pelsara_MP_Remote_Plane planeScript;
        }
        private pelsara_MP_Remote_Plane tempRemotePlaneScript;

        //Ability variables
        public static bool crownCanBeTaken = true;
        /// <summary>
        /// Kept parallel with rocketPositionList and rocketDirectionList: entry k of each list
        /// describes the same rocket, so the three lists are always added to and removed from
        /// together.
        /// </summary>
        private List<int> onlineIndex = new List<int>();
        /// <summary>
        /// Kept parallel with bombPositionList and bombDirectionList in the same way as the rocket
        /// lists.
        /// </summary>
        private List<int> onlineIndexBomb = new List<int>();
        private List<Vector3> smokeCanisterLocationsList = new List<Vector3>();
        private List<Vector3> rocketPositionList = new List<Vector3>();
        private List<Vector3> rocketDirectionList = new List<Vector3>();
        private List<Vector3> explosionPositionList = new List<Vector3>();
        private List<Vector3> bombPositionList = new List<Vector3>();
        private List<Vector3> bombDirectionList = new List<Vector3>();
        private float checkSignInStatusTimer = 0.5f;
        public static float crownTime = 30f;
        public static int crownPoints = 150;
        public static int pointsForTakingCrown = 250;
        /// <summary>
        /// Start forces this to true whatever the inspector holds; Spawn_Local_Player copies it
        /// into pelsara_MP.vrMode.
        /// </summary>
        public bool playingInVr = true;

        public float floatToSend = 1.5f;
        public int intTosend = 1000;
        public string stringToSend;

        #endregion

        #region START-UPDATE-DESTROY

        /// <summary>
        /// Every pooled object is instantiated here, so none is created during play. Pool sizes cap
        /// how many of each effect can be live before the oldest slot is reused.
        /// </summary>
        void Awake()
        {
            instance = this;
            crownCanBeTaken = true;
            // 32 slots per array; remotePlanes entries are created up front so
            // Is_Valid_Remote_Index finds a non-null record for any in-range slot.
            playerIDs = new string[32];
            playerScores = new int[32];
            remotePlanes = new Remote_Planes[32];

            //set up all player data
            for (int i = 0; i < 32; i++)
            {
                remotePlanes[i] = new Remote_Planes();
            }

            //setup smoke canister pool
            smokePool = new GameObject[15];
            smokeParticles = new ParticleSystem[15];
            smokeTransforms = new Transform[15];
            for (int i = 0; i < smokePool.Length; i++)
            {
                smokePool[i] = Instantiate(smokePrefab);
                smokeTransforms[i] = smokePool[i].transform;
                smokeParticles[i] = smokePool[i].GetComponent<ParticleSystem>();
                // Stopped so a canister only plays once Release_Smoke_Canister has moved it into
                // place.
                smokeParticles[i].Stop();
            }

            //setup rocket pool
            rocketPool = new GameObject[8];
            rocketScripts = new pelsara_Projectile_Rocket[8];
            for (int i = 0; i < 8; i++)
            {
                rocketPool[i] = Instantiate(rocketPrefab);
                rocketScripts[i] = rocketPool[i].GetComponent<pelsara_Projectile_Rocket>();
            }

            //setup explosions pool
            explosionPool = new GameObject[8];
            explosionScripts = new pelsara_Explosion_Pool_Item[8];
            for (int i = 0; i < 8; i++)
            {
                explosionPool[i] = Instantiate(explosionPrefab);
                explosionScripts[i] = explosionPool[i].GetComponent<pelsara_Explosion_Pool_Item>();
            }

            //set up bombs
            bombPool = new GameObject[8];
            bombScripts = new pelsara_Projectile_Bomb[8];
            for (int i = 0; i < 8; i++)
            {
                bombPool[i] = Instantiate(bombPrefab);
                bombScripts[i] = bombPool[i].GetComponent<pelsara_Projectile_Bomb>();
            }
        }

        // Use this for initialization
        void Start()
        {
            // Overrides the serialized value on every start.
            playingInVr = true;

            //set up delegates for multiplayer events
            pelsara_MP.event_Remote_Player_Spawned += new pelsara_MP.CB_MP_Event_1(On_Remote_Player_Spawn);
            pelsara_MP.event_Network_Disconnected += new pelsara_MP.CB_MP_Event(On_Disconnected_From_Network);
            pelsara_MP_Gameplay.event_Round_Over += new pelsara_MP_Gameplay.CB_Event(MP_Round_Over);
            pelsara_MP_Networking.event_Player_Joined += new pelsara_MP_Networking.CB_Network_Message(On_Player_Joined);
            pelsara_MP_Networking.event_Player_Left += new pelsara_MP_Networking.CB_Player_Data_2(On_Player_Left);
            // The same method answers both the spawn event and the remote-info event, so a fresh
            // spawn and an info update go through the same create-or-refresh logic.
            pelsara_MP_Networking.event_RemotePlayerInfoReceived += new pelsara_MP_Networking.CB_Network_Message(On_Remote_Player_Spawn);
            pelsara_MP.event_Need_To_Redo_Teams += new pelsara_MP.CB_MP_Event(Need_To_Redo_Teams);
            pelsara_Manager_Scene.event_Scene_Load_Start += new pelsara_Manager_Scene.CB_Scene_Event(Release_Player_GOs);
            // Copies the current multiplayer flag into the damage system once, at start.
            pelsara_Damage.online = pelsara_MP.mpActive;

            pelsara_Window_MP_Awards.combatTokensAtStart = pelsara_GlobalVariables.combatTokens;
            // Sets the suicide point value to 6 each time this component starts.
            pelsara_MP_Networked_Player.pointsPerSuicide = 6;
        }

        // Update is called once per frame
        void Update()
        {
            // Nothing below runs outside a multiplayer game in the playing state. Items queued at
            // other times stay queued until play resumes.
            if (pelsara_MP.mpActive)           //only do stuff if playing a multiplayer game now
            {
                if (pelsara_MP_Gameplay.currentGameplayState == pelsara_MP_Gameplay.Gameplay_State.Game_Playing)       //only count down when game is playing
                {
                    // Time only accrues while the local plane exists and the cap is not reached;
                    // at the cap the timer stops growing instead of banking further abilities.
                    if (pelsara_Vehicle_Airplane.instance != null && abilityCount < pelsara_Window_MP_Scan.maxAbilityCount)        //as long as the player's plane is still around and they don't have max abilities already
                    {
                        abilityTimer += pelsara_Time.deltaTimeGamePlay;
                    }
                    if (abilityTimer >= pelsara_Window_MP_Scan.timeBeforeNewAbilityEarned)     //if enough time has passed, reset counter and add an ability
                    {
                        // Subtracting the threshold keeps the remainder: with a threshold of 30
                        // and a timer of 30.04, the next period starts at 0.04. Because this is an
                        // if and not a loop, at most one ability is earned per frame.
                        abilityTimer -= pelsara_Window_MP_Scan.timeBeforeNewAbilityEarned;
                        New_Ability_Earned();
                    }

                    // Fires on the touch pad flag or on release of H, and flips between showing
                    // and hiding.
                    if (pelsara_GlobalVariables.touchPadPressed || Input.GetKeyUp(KeyCode.H))       //toggle the in-game scoreboard
                    {
                        if (pelsara_Window_Scoreboard_Ingame.isShowing)
                        {
                            pelsara_Window_Scoreboard_Ingame.Hide_Scoreboard();
                        }
                        else
                        {
                            pelsara_Window_Scoreboard_Ingame.Show_Scoreboard();
                        }
                    }

                    // At most one queued canister is released per frame, oldest first.
                    if (smokeCanisterLocationsList.Count > 0)
                    {
                        Release_Smoke_Canister(smokeCanisterLocationsList[0]);
                        smokeCanisterLocationsList.RemoveAt(0);
                    }
                    if (rocketPositionList.Count > 0)       //check for any new rockets and fire them, one per frame
                    {
                        // When the shooter's slot has a plane, collisions between that plane and
                        // the pooled rocket are switched off, so a rocket spawned at the shooter's
                        // position does not strike it. A slot without a plane still fires, with no
                        // collision change.
                        if (Is_Valid_Remote_Index(onlineIndex[0]) && remotePlanes[onlineIndex[0]].planeScript != null)
                        {
                            Physics.IgnoreCollision(remotePlanes[onlineIndex[0]].planeScript.mainCollider, rocketScripts[rocketPoolIndex].mainCollider, true);
                        }
                        // Position and direction are applied before the status is set to Ready and
                        // Fire is called.
                        rocketScripts[rocketPoolIndex].Setup_From_Velocity_And_Position(rocketPositionList[0], rocketDirectionList[0]);
                        rocketScripts[rocketPoolIndex].rocketStatus = pelsara_Projectile.Projectile_Status.Ready;
                        rocketScripts[rocketPoolIndex].Fire();
                        // Round-robin slot advance: with 8 rockets, index 7 fails the test and
                        // wraps to 0. A ninth rocket therefore reuses the first pooled object
                        // without checking its state.
                        rocketPoolIndex = (rocketPoolIndex + 1 < rocketPool.Length) ? rocketPoolIndex = rocketPoolIndex + 1 : rocketPoolIndex = 0;
                        // All three parallel entries are removed together so index 0 of each still
                        // belongs to the same rocket.
                        rocketPositionList.RemoveAt(0);
                        rocketDirectionList.RemoveAt(0);
                        onlineIndex.RemoveAt(0);
                    }
                    if (explosionPositionList.Count > 0)
                    {
                        Create_Explosion(explosionPositionList[0]);
                        explosionPositionList.RemoveAt(0);
                    }
                    if (bombPositionList.Count > 0)       //check for any new bombs and fire them, one per frame
                    {
                        // Same collision exclusion as for rockets, between the dropping plane and
                        // the pooled bomb.
                        if (Is_Valid_Remote_Index(onlineIndexBomb[0]) && remotePlanes[onlineIndexBomb[0]].planeScript != null)
                        {
                            Physics.IgnoreCollision(remotePlanes[onlineIndexBomb[0]].planeScript.mainCollider, bombScripts[bombPoolIndex].mainCollider, true);
                        }
                        bombScripts[bombPoolIndex].Setup_From_Velocity_And_Position(bombPositionList[0], bombDirectionList[0]);
                        bombScripts[bombPoolIndex].bombStatus = pelsara_Projectile.Projectile_Status.Ready;
                        bombScripts[bombPoolIndex].Fire();
                        // Wraps from 7 to 0 the same way as the rocket pool.
                        bombPoolIndex = (bombPoolIndex + 1 < bombPool.Length) ? bombPoolIndex = bombPoolIndex + 1 : bombPoolIndex = 0;
                        bombPositionList.RemoveAt(0);
                        bombDirectionList.RemoveAt(0);
                        onlineIndexBomb.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// any last second cleanup before object is destroyed
        /// </summary>
        void OnDestroy()
        {
            // Resetting the champion index ends the crown coroutine's waiting loops.
            pelsara_RCAC.championOnlineIndex = -1;
            // Stops Wait_To_Turn_Off_Ability and any other coroutine started on this component.
            StopAllCoroutines();
            pelsara_MP.event_Remote_Player_Spawned -= new pelsara_MP.CB_MP_Event_1(On_Remote_Player_Spawn);
            pelsara_MP.event_Network_Disconnected -= new pelsara_MP.CB_MP_Event(On_Disconnected_From_Network);
            pelsara_MP_Gameplay.event_Round_Over -= new pelsara_MP_Gameplay.CB_Event(MP_Round_Over);
            pelsara_MP_Networking.event_Player_Joined -= new pelsara_MP_Networking.CB_Network_Message(On_Player_Joined);
            pelsara_MP_Networking.event_Player_Left -= new pelsara_MP_Networking.CB_Player_Data_2(On_Player_Left);
            pelsara_MP_Networking.event_RemotePlayerInfoReceived -= new pelsara_MP_Networking.CB_Network_Message(On_Remote_Player_Spawn);
            pelsara_MP.event_Need_To_Redo_Teams -= new pelsara_MP.CB_MP_Event(Need_To_Redo_Teams);
            pelsara_Manager_Scene.event_Scene_Load_Start -= new pelsara_Manager_Scene.CB_Scene_Event(Release_Player_GOs);

            // Clears every pending queue, including the parallel index lists, so nothing queued
            // for this scene is kept.
            smokeCanisterLocationsList.Clear();
            rocketPositionList.Clear();
            rocketDirectionList.Clear();
            explosionPositionList.Clear();
            onlineIndex.Clear();
            onlineIndexBomb.Clear();
            bombPositionList.Clear();
            bombDirectionList.Clear();

            // Destroys the smoke pool instances and drops every cached reference to them.
            for (int i = 0; i < smokePool.Length; i++)
            {
                Destroy(smokePool[i]);
                smokePool[i] = null;
                smokeTransforms[i] = null;
                smokeParticles[i] = null;
            }
            // Clears all 32 slots, first unlinking each record's plane and player references.
            for (int i = 0; i < 32; i++)
            {
                remotePlanes[i].planeScript = null;
                remotePlanes[i].playerScript = null;
                remotePlanes[i] = null;
            }
            tempRemotePlaneScript = null;
            tempPlayer = null;
            remotePlayer = null;
            view = null;
            // Cleared last so the static crown coroutine sees that this component is gone.
            instance = null;
        }

        #endregion

        #region EVENT RESPONSES

        /// <summary>
        /// Handler for the redo-teams event; it passes the request straight to the team manager.
        /// </summary>
        public void Need_To_Redo_Teams()
        {
            pelsara_Team_Manager.instance.ReDo_Teams();
        }

        /// <summary>
        /// If we get disconnected from the network (either by choice or kicked) return to the main menu
        /// </summary>
        private void On_Disconnected_From_Network()
        {
            // Loads the scene held in mainMenu, through a call that skips loading if that scene is
            // already loaded.
            pelsara_Manager_Scene.instance.Load_Scene_If_Not_Loaded(mainMenu.sceneIndex);
        }

        /// <summary>
        /// Only the host assigns real teams. The out argument writes the squad straight into the
        /// joining player's record at playerIndex.
        /// </summary>
        private void On_Player_Joined(int playerIndex)
        {
            pelsara_UI.instance.Public_Play_Sound(1, 1f);
            if (pelsara_Manager_MP.isHost)
            {
                // FreeForAll, BattleRoyale and Lobby all use the FFA team; CoOp puts everyone on
                // the shared coOpTeamID team; any other match type goes to the team with the
                // fewest players.
                switch (GameManager.instance.currentGameType.typeOfMatch)      //assign teams/squad info
                {
                    case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
                        pelsara_MP_Networked_Player.onlinePlayers[playerIndex].team = pelsara_Team_Manager.instance.Add_Player_To_FFA_Team(pelsara_MP_Networked_Player.onlinePlayers[playerIndex].networkID, out pelsara_MP_Networked_Player.onlinePlayers[playerIndex].squad);
                        break;
                    case pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale:
                        pelsara_MP_Networked_Player.onlinePlayers[playerIndex].team = pelsara_Team_Manager.instance.Add_Player_To_FFA_Team(pelsara_MP_Networked_Player.onlinePlayers[playerIndex].networkID, out pelsara_MP_Networked_Player.onlinePlayers[playerIndex].squad);
                        break;
                    case pelsara_Data_Online_Game.Online_Game_Type.CoOp:
                        pelsara_MP_Networked_Player.onlinePlayers[playerIndex].team = pelsara_Team_Manager.instance.Add_Player_To_Team(pelsara_MP_Networked_Player.onlinePlayers[playerIndex].networkID, pelsara_Team_Manager.coOpTeamID, out pelsara_MP_Networked_Player.onlinePlayers[playerIndex].squad);
                        break;
                    case pelsara_Data_Online_Game.Online_Game_Type.Lobby:
                        pelsara_MP_Networked_Player.onlinePlayers[playerIndex].team = pelsara_Team_Manager.instance.Add_Player_To_FFA_Team(pelsara_MP_Networked_Player.onlinePlayers[playerIndex].networkID, out pelsara_MP_Networked_Player.onlinePlayers[playerIndex].squad);
                        break;
                    default:
                        pelsara_MP_Networked_Player.onlinePlayers[playerIndex].team = pelsara_Team_Manager.instance.Add_Player_To_Team_With_Smallest_Player_Count(pelsara_MP_Networked_Player.onlinePlayers[playerIndex].networkID, out pelsara_MP_Networked_Player.onlinePlayers[playerIndex].squad);
                        break;
                }
            }
            else        //assign to FFA for now, host will give them a team next time they do so
            {
                // A non-host client gives the newcomer a placeholder: the FFA team and squad 0.
                pelsara_MP_Networked_Player.onlinePlayers[playerIndex].team = pelsara_Variables.teamFFA;
                pelsara_MP_Networked_Player.onlinePlayers[playerIndex].squad = 0;
            }
        }

        private void On_Player_Left(int playerIndex, int networkID)
        {
            // Removes the player by networkID, not by slot index.
            pelsara_Team_Manager.instance.Remove_Player(networkID);
        }

        /// <summary>
        /// when a multiplayer round is over resolve combat tokens
        /// </summary>
        private void MP_Round_Over()
        {
            // Combat points are awarded from the truncated damage total before the round-end
            // handler runs.
            pelsara_RCAC_Specific.instance.AwardCombatPoints((int)damageDone);
            pelsara_RCAC.instance.MP_Round_Ended();
        }

        public void Player_Destroyed()
        {

        }

        #endregion

        #region NEW PLAYER SPAWNS

        /// <summary>
        /// Registers the local player's class and character, ensures the player has an online slot,
        /// gives the plane's PhotonView a network ID, then announces the class to the other
        /// players.
        /// </summary>
        public void Spawn_Local_Player(int newClassID, int newCharacterID, GameObject newGameObject)
        {
            characterID = newCharacterID;
            classID = newClassID;
            pelsara_MP_Networked_Player.localPlayerCharacterID = newCharacterID;
            pelsara_MP_Networked_Player.localPlayerClassID = newClassID;

            pelsara_MP.vrMode = playingInVr;
            pelsara_MP_Gameplay.currentPlayerStatus = pelsara_MP_Gameplay.Player_Status.Alive;

            // If no slot exists yet, one is added. If the index is still negative, the method
            // returns before any view ID is allocated or any class message is sent.
            if (pelsara_MP_Networked_Player.localPlayerOnlineIndex < 0)
            {
                pelsara_MP_Networked_Player.Add_Local_Player();
                if (pelsara_MP_Networked_Player.localPlayerOnlineIndex < 0)
                {
                    return;
                }
            }
            tempPlayer = pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex];

            tempPlayer.playerGameObject = newGameObject;


            // If the object has no PhotonView, networkingVar1 keeps whatever value it already
            // held.
            view = tempPlayer.playerGameObject.GetComponent<PhotonView>();
            if (view != null)
            {
                // PhotonNetwork.AllocateViewID assigns the view a network ID. The ID is stored in
                // networkingVar1, the value On_Remote_Player_Spawn assigns to the view of a remote
                // copy.
                PhotonNetwork.AllocateViewID(view);
                tempPlayer.networkingVar1 = view.ViewID;
            }

            // Sent last, once the record holds the class, character and view ID.
            pelsara_MP_Networking.instance.Send_Player_Class();
        }

        /// <summary>
        /// when we rec remote player info, create new game object, in the pool for remote players
        /// </summary>

        private void On_Remote_Player_Spawn(int playerIndex)
        {
            // Out-of-range or empty slots are ignored.
            if (!Is_Valid_Remote_Index(playerIndex))
            {
                return;
            }
            tempPlayer = pelsara_MP_Networked_Player.onlinePlayers[playerIndex];
            // Links the slot to the network record before any object work, so the record is linked
            // even when no plane gets built.
            remotePlanes[playerIndex].playerScript = tempPlayer;
            remotePlanes[playerIndex].networkID = tempPlayer.networkID;
            // There are four cases. With no object, a plane is built if the player is alive. With
            // an object and a live player, the plane is rebuilt if its view ID differs, or else
            // moved. With an object and a player who is not alive, the object is destroyed.
            if (tempPlayer.playerGameObject == null)  //if the game object hasn't been instantiated yet, do so now
            {
                if (tempPlayer.gameplayStatus == pelsara_MP_Gameplay.Player_Status.Alive && Is_Valid_Character_ID(tempPlayer.characterID))
                {
                    // The prefab is chosen by characterID and placed at the record's last known
                    // position and rotation.
                    tempPlayer.playerGameObject = Instantiate(planePrefabs[tempPlayer.characterID], tempPlayer.position, tempPlayer.rotation) as GameObject;
                    view = tempPlayer.playerGameObject.GetComponent<PhotonView>();
                    if (view != null)
                    {
                        view.ViewID = tempPlayer.networkingVar1;
                    }
                }
            }
            else if (tempPlayer.gameplayStatus == pelsara_MP_Gameplay.Player_Status.Alive)
            {
                view = tempPlayer.playerGameObject.GetComponent<PhotonView>();
                // A missing view or a mismatched ID forces a rebuild. For example, if the object's
                // view holds 1001 but the record now holds 2001, the old plane is destroyed and a
                // new one is built with 2001.
                if (view == null || view.ViewID != tempPlayer.networkingVar1)
                {
                    DestroyImmediate(tempPlayer.playerGameObject);
                    if (Is_Valid_Character_ID(tempPlayer.characterID))
                    {
                        tempPlayer.playerGameObject = Instantiate(planePrefabs[tempPlayer.characterID], tempPlayer.position, tempPlayer.rotation) as GameObject;
                        view = tempPlayer.playerGameObject.GetComponent<PhotonView>();
                        if (view != null)
                        {
                            view.ViewID = tempPlayer.networkingVar1;
                        }
                    }
                }
                else        //if they already had a game object, update their position now
                {
                    // Same object and same view ID, so only the pose is refreshed.
                    tempPlayer.playerGameObject.transform.position = tempPlayer.position;
                    tempPlayer.playerGameObject.transform.rotation = tempPlayer.rotation;
                }
            }
            else
            {
                // A player who is not alive loses their object at once, not at end of frame.
                DestroyImmediate(tempPlayer.playerGameObject);
            }

            // A destroyed Unity object compares equal to null, so this block is skipped after the
            // DestroyImmediate above.
            if (tempPlayer.playerGameObject != null)
            {
                tempPlayer.playerGameObject.name = tempPlayer.playerName;
                tempRemotePlaneScript = tempPlayer.playerGameObject.GetComponent<pelsara_MP_Remote_Plane>();
                remotePlanes[playerIndex].planeScript = tempRemotePlaneScript;
                if (tempRemotePlaneScript != null)     //just in case something has gone wrong
                {
                    // The plane is told its slot index, the same index used for remotePlanes and
                    // onlinePlayers.
                    tempRemotePlaneScript.Setup(playerIndex);
                }
            }
        }

        /// <summary>
        /// Bounds check before indexing planePrefabs; a null array or a negative id is rejected.
        /// </summary>
        private bool Is_Valid_Character_ID(int id)
        {
            return planePrefabs != null && id >= 0 && id < planePrefabs.Length;
        }

        /// <summary>
        /// Guards every remotePlanes lookup that comes from a network message; it also rejects
        /// slots that OnDestroy has set to null.
        /// </summary>
        private bool Is_Valid_Remote_Index(int index)
        {
            return remotePlanes != null && index >= 0 && index < remotePlanes.Length && remotePlanes[index] != null;
        }

        public void On_Remote_Player_Prefab_Destroyed(int networkID)
        {
            // Looks the player up by networkID; a result of -1 or lower means no matching player,
            // and nothing happens.
            int newIndex = pelsara_MP_Networked_Player.Get_Player_Index(networkID);
            if (newIndex > -1)
            {
                remotePlayer = pelsara_MP_Networked_Player.onlinePlayers[newIndex];
                if (remotePlayer.playerGameObject != null)
                {
                    // Destroy is deferred to the end of the frame, unlike the DestroyImmediate
                    // calls in On_Remote_Player_Spawn.
                    Destroy(remotePlayer.playerGameObject);
                }
                // Marked Dead, so a later spawn or info message for this player destroys any
                // object instead of rebuilding it.
                remotePlayer.gameplayStatus = pelsara_MP_Gameplay.Player_Status.Dead;
            }
        }

        #endregion

        #region SPECIAL ABILITIES

        /// <summary>
        /// Runs when a scene load starts, handing player objects back through the networked player
        /// class.
        /// </summary>
        private void Release_Player_GOs()
        {
            pelsara_MP_Networked_Player.Release_Player_Game_Objects_On_Scene_Load();
        }

        public void New_Ability_Earned()
        {
            // At the cap the call does nothing, so extra calls neither raise the count nor replay
            // the UI notice.
            if (abilityCount < pelsara_Window_MP_Scan.maxAbilityCount)
            {
                abilityCount++;
                pelsara_Window_MP_Scan.Set_Ability_Count(abilityCount);
                pelsara_Window_MP_Scan.Ability_Available();
            }
        }

        /// <summary>
        /// Spends one ability if one is banked and none is running, updates the scan window, then
        /// dispatches on the ability id. Each Activate_ method checks for the local plane before
        /// doing anything.
        /// </summary>
        public void Use_Special_Ability(pelsara_Data_SpecialAbility ability)
        {
            if (abilityCount > 0 && !pelsara_Window_MP_Scan.abilityActive)          //only use an ability if one is available and none is already active
            {
                abilityCount--;
                pelsara_Window_MP_Scan.Start_Ability();
                pelsara_Window_MP_Scan.Set_Ability_Count(abilityCount);
                // Tells the window when the last banked ability has just been spent.
                if (abilityCount < 1)
                {
                    pelsara_Window_MP_Scan.instance.No_Abilities_Left();
                }
                switch (ability.id)
                {
                    case pelsara_Data_SpecialAbility.Ability_ID.Extra_MachineGuns:
                        Activate_Extra_MachineGuns();
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.EMP:
                        Activate_EMP();
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Speed_Boost:
                        Activate_Speed_Boost();
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Rockets:
                        Activate_Rockets();
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Trade_Off:
                        Activate_Trade_Off();
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Radar:
                        Activate_Radar();
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Rear_Gunner:
                        Activate_Rear_Gunner();
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Explosive_Rounds:
                        Activate_Explosive_Rounds();
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Bombs:
                        Activate_Bombs();
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Smoke_Canister:
                        Activate_Spoke_Canister();
                        break;
                }
            }
        }

        public void Reset_Ability_Count()
        {
            // Clears both the banked count and the partial progress toward the next ability.
            abilityCount = 0;
            abilityTimer = 0;
        }

        /// <summary>
        /// wait till time is up, then turn off given ability
        /// </summary>
        private IEnumerator Wait_To_Turn_Off_Ability()
        {
            // If the local plane is gone when this starts, the flag is cleared at once and no
            // switch-off step runs.
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                switch (pelsara_Window_MP_Scan.currentAbility.id)
                {
                    case pelsara_Data_SpecialAbility.Ability_ID.Speed_Boost:
                        {
                            float timer = 0;
                            // Ramps the speed multiplier over half a second of gameplay time. At
                            // timer 0.25 the value is 0.25 × 4.5 = 1.125, and near 0.5 it reaches
                            // about 2.25.
                            while (timer < 0.5f && pelsara_Vehicle_Airplane.instance != null)
                            {
                                timer += pelsara_Time.deltaTimeGamePlay;
                                pelsara_Vehicle_Airplane.instance.Speed_Boost(timer * 4.5f);
                                yield return null;
                            }
                            if (pelsara_Vehicle_Airplane.instance != null)
                            {
                                // After the ramp the multiplier jumps to 9. The remaining wait is
                                // duration minus 0.5, so a 5-second ability waits 4.5 more
                                // seconds; a duration of 0.5 or less waits 0.
                                pelsara_Vehicle_Airplane.instance.Speed_Boost(9f);
                                timer = pelsara_Window_MP_Scan.currentAbility.duration > 0.5f ? pelsara_Window_MP_Scan.currentAbility.duration - .5f : 0;
                                yield return new WaitForSeconds(timer);
                            }
                        }
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Smoke_Canister:
                        {
                            int amountReleased = 3;
                            // Releases up to 3 canisters at the plane's position, half a second
                            // apart, and sends each release to other players. The loop stops early
                            // if the plane is lost.
                            while (amountReleased > 0 && pelsara_Vehicle_Airplane.instance != null)
                            {
                                amountReleased--;
                                Release_Smoke_Canister(pelsara_Vehicle_Airplane.instance.mainTransform.position);
                                pelsara_RCAC.instance.Send_Message_Smoke_Canister_Released();
                                yield return pelsara_Variables.waitForHalfSecond;
                            }
                            // The full duration is waited after the releases, on top of the time
                            // spent releasing.
                            yield return new WaitForSeconds(pelsara_Window_MP_Scan.currentAbility.duration);
                        }
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Rockets:
                        // Rockets and bombs have no timed duration here; they poll every half
                        // second until the plane reports its weapon is no longer in use, or the
                        // plane is gone.
                        while (pelsara_Vehicle_Airplane.instance != null && pelsara_Vehicle_Airplane.instance.Are_Rockets_In_Use())               //for rockets, wait until the rockets stop firing
                        {
                            yield return pelsara_Variables.waitForHalfSecond;
                        }
                        break;
                    case pelsara_Data_SpecialAbility.Ability_ID.Bombs:
                        while (pelsara_Vehicle_Airplane.instance != null && pelsara_Vehicle_Airplane.instance.Is_Bomb_In_Use())               //for bombs, wait until the bombs stop firing
                        {
                            yield return pelsara_Variables.waitForHalfSecond;
                        }
                        break;
                    default:
                        // Radar, EMP, Extra_MachineGuns, Trade_Off, Rear_Gunner and
                        // Explosive_Rounds wait the ability's duration in seconds.
                        yield return new WaitForSeconds(pelsara_Window_MP_Scan.currentAbility.duration);
                        break;
                }
            }
            else
            {
                pelsara_Window_MP_Scan.abilityActive = false;
                pelsara_Window_MP_Scan.Stop_Ability();
                yield break;
            }
            // The flag is cleared before the switch-off steps, so another ability can be used from
            // this point on.
            pelsara_Window_MP_Scan.abilityActive = false;
            pelsara_Window_MP_Scan.Stop_Ability();
            switch (pelsara_Window_MP_Scan.currentAbility.id)       //turn off ability
            {
                case pelsara_Data_SpecialAbility.Ability_ID.Radar:
                    // Drops the forced nametags that Activate_Radar turned on.
                    Set_Remote_Players_Nametag_Status(false);
                    break;
                case pelsara_Data_SpecialAbility.Ability_ID.Extra_MachineGuns:
                    if (pelsara_Vehicle_Airplane.instance != null)
                    {
                        pelsara_Vehicle_Airplane.instance.Extra_Weapons(false);
                    }
                    break;
                case pelsara_Data_SpecialAbility.Ability_ID.Speed_Boost:
                    if (pelsara_Vehicle_Airplane.instance != null)
                    {
                        // A multiplier of 1 returns the plane to normal speed after the boost.
                        pelsara_Vehicle_Airplane.instance.Speed_Boost(1f);
                    }
                    break;
                case pelsara_Data_SpecialAbility.Ability_ID.Trade_Off:
                    if (pelsara_Vehicle_Airplane.instance != null)
                    {
                        pelsara_Vehicle_Airplane.instance.Set_Trade_Off(false);
                    }
                    break;
                case pelsara_Data_SpecialAbility.Ability_ID.Rear_Gunner:
                    if (pelsara_Vehicle_Airplane.instance != null)
                    {
                        pelsara_Vehicle_Airplane.instance.Set_Rear_Gunner_Status(false);
                    }
                    // The inactive notice is sent even when the local plane no longer exists.
                    pelsara_RCAC.instance.Send_Message_Rear_Gunner_InActive();
                    break;
                case pelsara_Data_SpecialAbility.Ability_ID.Explosive_Rounds:
                    if (pelsara_Vehicle_Airplane.instance != null)
                    {
                        pelsara_Vehicle_Airplane.instance.Set_Explosive_Rounds_Status(false);
                    }
                    // EMP, Rockets, Bombs and Smoke_Canister have no switch-off step in this
                    // method.
                    break;
            }
        }

        /// <summary>
        /// Radar forces nametags on for opposing remote planes until the coroutine turns them off.
        /// </summary>
        private void Activate_Radar()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                // The flag is set before the coroutine starts, which blocks Use_Special_Ability
                // from spending another ability meanwhile.
                pelsara_Window_MP_Scan.abilityActive = true;
                Set_Remote_Players_Nametag_Status(true);
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }

        private void Activate_Extra_MachineGuns()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                pelsara_Window_MP_Scan.abilityActive = true;
                pelsara_Vehicle_Airplane.instance.Extra_Weapons(true);
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }

        private void Activate_EMP()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                pelsara_Window_MP_Scan.abilityActive = true;
                // The blast runs on the local plane and a notice goes to the other players, who
                // show it through Remote_Player_EMP_Blast.
                pelsara_Vehicle_Airplane.instance.Activate_EMP_Blast();
                pelsara_RCAC.instance.Send_EMP_Blast_Notice_To_Other_Players();
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }

        private void Activate_Speed_Boost()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                // Nothing is applied here; the coroutine performs the whole speed ramp.
                pelsara_Window_MP_Scan.abilityActive = true;
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }

        private void Activate_Rockets()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                // Rockets are enabled on the plane; the coroutine ends the ability once the plane
                // reports they are no longer in use.
                pelsara_Vehicle_Airplane.instance.Set_Rockets_Status(true);
                pelsara_Window_MP_Scan.abilityActive = true;
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }

        private void Activate_Trade_Off()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                pelsara_Vehicle_Airplane.instance.Set_Trade_Off(true);
                pelsara_Window_MP_Scan.abilityActive = true;
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }

        private void Activate_Rear_Gunner()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                // Other players are told before the local rear gunner is enabled; the coroutine
                // sends the matching inactive notice.
                pelsara_RCAC.instance.Send_Message_Rear_Gunner_Active();
                pelsara_Vehicle_Airplane.instance.Set_Rear_Gunner_Status(true);
                pelsara_Window_MP_Scan.abilityActive = true;
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }

        private void Activate_Spoke_Canister()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                // Canisters are released by the coroutine, not here.
                pelsara_Window_MP_Scan.abilityActive = true;
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }

        private void Activate_Explosive_Rounds()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                pelsara_Vehicle_Airplane.instance.Set_Explosive_Rounds_Status(true);
                pelsara_Window_MP_Scan.abilityActive = true;
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }

        private void Activate_Bombs()
        {
            if (pelsara_Vehicle_Airplane.instance != null)
            {
                // Bombs are enabled on the plane and end the same way as rockets, once the plane
                // reports them no longer in use.
                pelsara_Vehicle_Airplane.instance.Set_Bomb_Status(true);
                pelsara_Window_MP_Scan.abilityActive = true;
                StopCoroutine(Wait_To_Turn_Off_Ability());
                StartCoroutine(Wait_To_Turn_Off_Ability());
            }
        }


        #endregion

        #region PROJECTILES

        /// <summary>
        /// Moves the next of the 15 pooled canisters and plays it. A sixteenth release wraps to
        /// slot 0 and replays the first canister at the new spot.
        /// </summary>
        private void Release_Smoke_Canister(Vector3 location)
        {
            smokeTransforms[smokePoolIndex].position = location;
            smokeParticles[smokePoolIndex].Play();

            smokePoolIndex = (smokePoolIndex + 1 < smokePool.Length) ? smokePoolIndex = smokePoolIndex + 1 : smokePoolIndex = 0;
        }

        private void Create_Explosion(Vector3 position)
        {
            explosionScripts[explosionPoolIndex].Explosion_Starts(position);

            // Round-robin over 8 explosion objects, wrapping from 7 to 0.
            explosionPoolIndex = (explosionPoolIndex + 1 < explosionPool.Length) ? explosionPoolIndex = explosionPoolIndex + 1 : explosionPoolIndex = 0;
        }

        /// <summary>
        /// Set remote players rear gunner target
        /// </summary>
        public void Enemy_Rear_Gunner_Target_Info(int remotePlayerOnlineIndex, int targetOnlineIndex)
        {
            // Messages naming an invalid slot, or a slot with no plane, are dropped; the target
            // index is passed on unchecked.
            if (Is_Valid_Remote_Index(remotePlayerOnlineIndex) && remotePlanes[remotePlayerOnlineIndex].planeScript != null)
            {
                remotePlanes[remotePlayerOnlineIndex].planeScript.Set_Rear_Gunner_Target(targetOnlineIndex);
            }
        }

        /// <summary>
        /// turn remote players rear gunner target on/off based on given bool
        /// </summary>
        public void Enemy_Rear_Gunner_Status(int remotePlayerOnlineIndex, bool isActive)
        {
            if (Is_Valid_Remote_Index(remotePlayerOnlineIndex) && remotePlanes[remotePlayerOnlineIndex].planeScript != null)
            {
                remotePlanes[remotePlayerOnlineIndex].planeScript.Set_Rear_Gunner_Status(isActive);
            }
        }

        /// <summary>
        /// The plane's position is captured when the message arrives; Update releases the canister
        /// there on a later frame.
        /// </summary>
        public void Remote_Player_Released_Smoke_Canister(int pid)
        {
            if (Is_Valid_Remote_Index(pid) && remotePlanes[pid].planeScript != null)
            {
                smokeCanisterLocationsList.Add(remotePlanes[pid].planeScript.mainTransform.position);
            }
        }

        /// <summary>
        /// a remote player released a rocket
        /// </summary>
        public void Remote_Player_Fired_A_Rocket(int remotePlayerOnlineIndex, Vector3 position, Vector3 forward)
        {
            // Only queued here; Update fires it on a later frame. All three lists must gain one
            // entry each to stay aligned.
            onlineIndex.Add(remotePlayerOnlineIndex);
            rocketPositionList.Add(position);
            rocketDirectionList.Add(forward);
        }

        /// <summary>
        /// if a remote player dropped a bomb
        /// </summary>
        public void Remote_Player_Dropped_A_Bomb(int remotePlayerOnlineIndex, Vector3 position, Vector3 forward)
        {
            // Queued the same way as rockets, with the bomb lists kept aligned.
            onlineIndexBomb.Add(remotePlayerOnlineIndex);
            bombPositionList.Add(position);
            bombDirectionList.Add(forward);
        }

        public void Add_New_Explosion(Vector3 position)
        {
            // Update creates the explosion on a later frame, one per frame.
            explosionPositionList.Add(position);
        }

        #endregion

        #region CHAMPION CROWN

        /// <summary>
        /// Static coroutine that shows a crown over the champion's remote plane for as long as that
        /// plane exists and the crown can still be taken. It does nothing if no champion is set
        /// when it starts.
        /// </summary>
        public static IEnumerator Show_Crown_On_Remote_Player()
        {
            if (pelsara_RCAC.championOnlineIndex != -1)        //wait for champion to exsit before showing crown
            {
                // Polls every quarter second until the champion's plane exists. It stops early if
                // the crown becomes takeable no longer or the champion index drops below 0, as
                // OnDestroy sets it to -1.
                while (crownCanBeTaken && (pelsara_RCAC.championOnlineIndex > -1 && (instance == null || instance.remotePlanes[pelsara_RCAC.championOnlineIndex].planeScript == null)))
                {
                    yield return pelsara_Main_Game.waitForQuarterSecond;
                }
                if (crownCanBeTaken && pelsara_RCAC.championOnlineIndex > -1 && instance != null)
                {
                    // This runs only if the loop ended because the plane appeared, and not because
                    // a condition turned false.
                    instance.remotePlanes[pelsara_RCAC.championOnlineIndex].planeScript.Set_Crown_Status(true);
                    // Polls at the 30 FPS wait while the same champion's plane is still there and
                    // the crown is still takeable.
                    while (crownCanBeTaken && (pelsara_RCAC.championOnlineIndex > -1 && (instance != null && instance.remotePlanes[pelsara_RCAC.championOnlineIndex].planeScript != null)))
                    {
                        yield return pelsara_Main_Game.waitFor30FPS;
                    }

                    // The crown is cleared only if a plane still exists at the current champion
                    // index.
                    if (instance != null && pelsara_RCAC.championOnlineIndex > -1 && instance.remotePlanes[pelsara_RCAC.championOnlineIndex].planeScript != null)
                    {
                        instance.remotePlanes[pelsara_RCAC.championOnlineIndex].planeScript.Set_Crown_Status(false);
                    }
                }
            }
        }

        #endregion

        #region RADAR

        private void Set_Remote_Players_Nametag_Status(bool isOn)
        {
            // Walks every online slot and uses the same index for remotePlanes.
            for (int i = 0; i < pelsara_MP_Networked_Player.onlinePlayers.Length; i++)
            {
                tempPlayer = pelsara_MP_Networked_Player.onlinePlayers[i];
                if (tempPlayer.active && remotePlanes[i].planeScript != null)
                {
                    // Players on the FFA team are always affected; on team modes only players
                    // outside the local player's team are, so teammates' tags are left alone.
                    if (tempPlayer.team == pelsara_Variables.teamFFA || tempPlayer.team != pelsara_MP_Networked_Player.localPlayerTeamID)
                    {
                        remotePlanes[i].planeScript.nameTagScript.Set_Force_On(isOn);
                    }
                }
            }
        }

        #endregion

        #region EMP BLAST

        /// <summary>
        /// if remote player EMPs, start the blast on their plane
        /// </summary>
        public void Remote_Player_EMP_Blast(int onlineIndex)
        {
            // The slot index is also passed to the plane, which starts the blast effect on the
            // remote copy.
            if (Is_Valid_Remote_Index(onlineIndex) && remotePlanes[onlineIndex].planeScript != null)
            {
                remotePlanes[onlineIndex].planeScript.Initiate_EMP_Blast(onlineIndex);
            }
        }

        #endregion
    }
}
