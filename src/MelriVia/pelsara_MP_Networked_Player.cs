/*
 * Keeps a fixed 32-slot roster of multiplayer players in static arrays, filled and updated from
 * network messages and read elsewhere by online index. Add_Player and Add_Player_AI claim slots,
 * Reset_Player_Data and Reset_Player_For_New_Round clear them, and the Receive_ methods write host
 * or remote data into a slot found by index or by network ID. Team and squad assignments that
 * arrive before a player is added are held in parallel cache arrays and consumed by Add_Player.
 * Local stat changes mark per-stat records, and Update sends one batched stats message once a
 * pending record's interval has passed. At match end the host sends each final score, a score
 * count and the winner, and clients compare the scores they received against that count.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

namespace MelriVia
{
    public class pelsara_MP_Networked_Player : MonoBehaviour
    {
        /// <summary>
        /// Kept apart from -1, which marks an empty slot, so an AI entry is never mistaken for a
        /// free one; Add_Player_AI reuses an active slot with this ID instead of adding a second
        /// one.
        /// </summary>
        private const int AI_PLAYER_NETWORK_ID = -100;      //AI players are currently assigned this network ID.
        public const int MAX_USERNAME_LENGTH  = 24;

        public delegate void externalFunction(int returnVal);
        public delegate void mp_player_event();

        public static externalFunction functionPlayerLeft = null;
        public static externalFunction eventSquadChange = null;
        public static mp_player_event eventUpdateTeamColors = null;

        /// <summary>
        /// Each of the 32 entries is created once in Awake and then only rewritten; a slot is in
        /// use only while its active flag is set, and its index is the online index (pid) used
        /// throughout this class.
        /// </summary>
        public static Network_Player[] onlinePlayers = new Network_Player[32];
        public static bool receivedFinalPlayerScores = false;

        /// <summary>
        /// Four parallel arrays: entry a holds the team, squad and party ID for the network ID
        /// stored in cachedPlayers[a], and a cachedPlayers value of -1 marks a free entry.
        /// Cache_Player_Team_From_Host fills them and Add_Player consumes and clears the matching
        /// entry.
        /// </summary>
        private static int[] cachedTeams = new int[32];
        private static int[] cachedSquads = new int[32];
        private static int[] cachedPartyIds = new int[32];
        private static int[] cachedPlayers = new int[32];

        /// <summary>
        /// Set to 6 in Awake; it sizes statsRecords, every player's stats array and the expected
        /// length of statTimes, so it must be set before any of those are built.
        /// </summary>
        public static int numPlayerStats = 0;

        //the statistics
        public float[] statTimes;                       //the time between stat change updates to the other players.
        /// <summary>
        /// Global send flag checked each frame by Update; the per-stat flags in statsRecords say
        /// which categories changed, and this one is raised only while pelsara_MP.mpActive is true.
        /// </summary>
        static bool needToSendStats = false;

        /// <summary>
        /// Stays -1 until Add_Player registers the local player; methods that index onlinePlayers
        /// with it directly need it to be valid by then.
        /// </summary>
        public static int localPlayerOnlineIndex = -1;
        public static int localPlayerNetworkID = -1;
        /// <summary>
        /// Along with the squad, team, class, character and hardware fields below, copied into the
        /// local player's slot by Add_Player, so they must be set before the local player is added
        /// to appear there.
        /// </summary>
        public static int localPlayerPartyID = -1;
        public static int localPlayerSquadID = 0;
        public static int localPlayerTeamID = 0;
        public static int localPlayerClassID = 0;                          //the class ID (used to spawn this player's character prefab)
        public static int localPlayerCharacterID = 0;                      //the character ID (selects the head)
        public static int localPlayerHardwarePlatformIndex = 0;             //What VR platform the player is using

        public static int pointsPerKill = 50;
        public static int pointsPerSuicide = 25;

        /// <summary>
        /// One roster slot. Instances are never replaced after Awake, only rewritten, so any
        /// reference held to one, including tempNetworkPlayer, sees later writes to that slot.
        /// </summary>
        public class Network_Player
        {
            public bool active;
            public bool accountIDReceived;
            public bool isTalking;
            public bool isMuted;
            public bool isBlocked;
            public bool finalStatsReceived;
            public bool isVRPlayer;
            public bool hasBeenReported;

            public int classID;
            public int characterID;
            public int partyID;
            public int mapVote;
            public int team;
            public int squad;
            public int rank;
            public int networkID;
            public int sessionID;
            public int hardwarePlatformIndex;
            public int networkingVar1;                  //This can be anything you want it to be.
            public int[] stats;

            public float matchTime;

            /// <summary>
            /// The account ID is kept in unsigned and signed form; Receive_Remote_Player_Data fills
            /// both from one long, so a negative value appears as a very large ulong.
            /// </summary>
            public ulong accountID_ul;
            public long accountID_l;

            public string playerName;
            public string unfilteredName;

            public pelsara_MP_Gameplay.Player_Status gameplayStatus;

            public Vector3 position;
            public Quaternion rotation;

            public GameObject playerGameObject;
        }

        /// <summary>
        /// One record per stat category, holding its pending flag, last send time, send interval
        /// and next-player index; Initialize_Players and Reset_Players_For_New_Round reset them.
        /// </summary>
        static pelsara_MP.Stats_Player_Record[] statsRecords;
        
        //Temp variables used for passing data around.
        static Network_Player tempNetworkPlayer;
        /// <summary>
        /// Reused buffer that Add_Local_Player has the networking layer fill before passing it to
        /// Add_Player, so no new data object is needed per call.
        /// </summary>
        static pelsara_MP_Networking.Network_Data_Player tempNetworkData;

        private static bool useTeamBasedPlayerPrefabs = false;

        private static Vector3 defaultPlayerPosition;   //default position for player objects that haven't been spawned yet - so they're offscreen

        private static int numberOfFinalScoresSentByHost = 0;       //the number of player score messages the host has sent, so the clients will know when they've been sent all the scores
        private static int numberFinalScoresReceived = 0;

        /// <summary>
        /// Order matters here: numPlayerStats must be set and the 32 Network_Player objects created
        /// before Initialize_Players, because Reset_Player_Data writes into each slot and
        /// Reset_Player_Stats sizes each stats array from numPlayerStats.
        /// </summary>
        void Awake()
        {
            numPlayerStats = 6;
            statsRecords = new pelsara_MP.Stats_Player_Record[numPlayerStats];

            for (int a = 0; a < numPlayerStats; a++)
            {
                statsRecords[a] = new pelsara_MP.Stats_Player_Record();
            }

            for (int a = 0; a < 32; a++)
            {
                onlinePlayers[a] = new Network_Player();
            }

            tempNetworkData = new pelsara_MP_Networking.Network_Data_Player();
            Initialize_Players();
        }

        // Start is called before the first frame update
        void Start()
        {
            // Paired with the removal in OnDestroy so a destroyed instance stops receiving
            // level-load notifications.
            pelsara_MP.event_Level_Load_Starting += Release_Player_Game_Objects_On_Scene_Load;

            //This is for initializing the send times for the various player stat categories
            if (statTimes.Length < numPlayerStats)
            {
                // statTimes is the serialized per-stat interval list; when it has fewer entries
                // than there are stats it is replaced wholesale with a 2 second interval for every
                // category, discarding the shorter values. A longer array is kept and only its
                // first numPlayerStats entries are used.
                statTimes = new float[numPlayerStats];
                for (int a = 0; a < numPlayerStats; a++)
                {
                    statTimes[a] = 2f;
                }

                Debug.LogError("Stats record times defined in pelsara_MP_Networked_Player script does not match the number of actual stats records.");
            }

            for (int a = 0; a < numPlayerStats; a++)
            {
                // Copies intervals into the records used by Process_Stats; e.g. an entry of 2
                // means that category's changes go out no sooner than about 2 seconds after the
                // previous batch.
                statsRecords[a].timeBetweenSends = statTimes[a];
            }
        }

        void OnDestroy()
        {
            pelsara_MP.event_Level_Load_Starting -= Release_Player_Game_Objects_On_Scene_Load;
        }

        void Update()
        {
            // Only the local stat setters raise this flag, so frames with no pending changes skip
            // the stats work entirely.
            if (needToSendStats)
            {
                Process_Stats();
            }
        }

        public static void Initialize_Players()
        {
            // Clears every slot, every cached assignment and every stat send state; unlike
            // Reset_Players_For_New_Round it drops connected players as well.
            for (int a = 0; a < 32; a++)
            {
                cachedTeams[a] = 0;
                cachedSquads[a] = 0;
                cachedPlayers[a] = -1;
                cachedPartyIds[a] = -1;
                Reset_Player_Data(a);
            }

            for (int a = 0; a < numPlayerStats; a++)
            {
                statsRecords[a].needToSendStats = false;
                // Starting the timer at now means a stat changed right after this must still wait
                // a full interval before being sent.
                statsRecords[a].lastSendTime = Time.timeSinceLevelLoad;
                statsRecords[a].nextPlayerToReceiveStatsIndex = 0;
            }
        }

        //this is the same as initialize players, but it keeps the players connected and only resets their round data.
        public static void Reset_Players_For_New_Round()
        {
            // Clearing both score counters lets the next match's final-score tally start from
            // zero, so leftover counts cannot mark receivedFinalPlayerScores true early.
            receivedFinalPlayerScores = false;

            numberFinalScoresReceived = 0;
            numberOfFinalScoresSentByHost = 0;

            for (int a = 0; a < 32; a++)
            {
                cachedTeams[a] = 0;
                cachedSquads[a] = 0;
                cachedPlayers[a] = -1;
                cachedPartyIds[a] = -1;
                // Unlike Reset_Player_Data this keeps active, network ID, name, team, mute, block
                // and account data, clearing only talking, map vote, stats and the spawned object.
                Reset_Player_For_New_Round(a);
            }

            for (int a = 0; a < numPlayerStats; a++)
            {
                statsRecords[a].needToSendStats = false;
                statsRecords[a].lastSendTime = Time.timeSinceLevelLoad;
                statsRecords[a].nextPlayerToReceiveStatsIndex = 0;
            }

            // In any network state other than Disconnected or Disconnecting the networking layer
            // is asked to repopulate player data; otherwise the roster stays as the loop above
            // left it.
            if (pelsara_MP_Networking.networkState != pelsara_MP.Network_State.Disconnected && pelsara_MP_Networking.networkState != pelsara_MP.Network_State.Disconnecting)
            {
                pelsara_MP_Networking.instance.Update_Player_Data_From_Network();       //check network room to get up to date player info
            }
        }

        //releases the player game objects from the game objects that existed before a level change - because those game objects changed and are no longer valid.
        public static void Release_Player_Game_Objects_On_Scene_Load()
        {
            // Only drops references without destroying; afterwards Remote_Player_Spawn and
            // Receive_Remote_Player_Data treat each player as not yet spawned, and
            // Reset_Player_Data no longer reaches the old objects.
            for (int a = 0; a < 32; a++)
            {
                onlinePlayers[a].playerGameObject = null;
            }
        }

        public static void Set_Players_Match_Time(float timeInMatch)
        {
            for (int a = 0; a < 32; a++)
            {
                // Inactive slots are skipped so their match time stays as Reset_Player_Data left
                // it.
                if (onlinePlayers[a].active)
                {
                    onlinePlayers[a].matchTime = timeInMatch;
                }
            }
        }

        public static void Set_Local_Player_Match_Time(float timeInMatch)
        {
            // No index check here: this requires Add_Player to have set localPlayerOnlineIndex,
            // since -1 is out of range for the array.
            onlinePlayers[localPlayerOnlineIndex].matchTime = timeInMatch;
        }

        public static int Add_Player(pelsara_MP_Networking.Network_Data_Player player, bool doCallBack, bool isLocalPlayer)
        {
            // Defaults used when no cached assignment exists: team 0, squad 0 and no party (-1).
            int team = 0;
            int squad = 0;
            int partyId = -1;

            //check cached teams to see if this player has a cached team - the host might have told us what it is before the player was spawned here locally.
            for (int a = 0; a < 32; a++)
            {
                // A cached entry is consumed and freed here whether the player turns out to be new
                // or already listed, so the host's earlier assignment is applied only once.
                if (cachedPlayers[a] == player.ID)
                {
                    team = cachedTeams[a];
                    squad = cachedSquads[a];
                    partyId = cachedPartyIds[a];
                    cachedTeams[a] = 0;
                    cachedSquads[a] = 0;
                    cachedPlayers[a] = -1;
                    cachedPartyIds[a] = -1;
                    break;
                }
            }

            //check if this player already exists
            for (int a = 0; a < 32; a++)
            {
                tempNetworkPlayer = onlinePlayers[a];
                if (tempNetworkPlayer.active)
                {
                    // An already listed player keeps its slot but has team and squad overwritten
                    // by the cached values, or by 0 and 0 if nothing was cached; its name, party
                    // and account ID are not refreshed.
                    if (tempNetworkPlayer.networkID == player.ID)
                    {
                        tempNetworkPlayer.team = team;
                        tempNetworkPlayer.squad = squad;
                        tempNetworkPlayer.hardwarePlatformIndex = player.hardwarePlatformIndex;

                        if (isLocalPlayer)
                        {
                            tempNetworkPlayer.rank = pelsara_MP.mpRank;             //get the local player ranking
                            tempNetworkPlayer.isVRPlayer = pelsara_MP.vrMode;       //check VR status
                            tempNetworkPlayer.classID = localPlayerClassID;
                            tempNetworkPlayer.characterID = localPlayerCharacterID;
                            tempNetworkPlayer.hardwarePlatformIndex = localPlayerHardwarePlatformIndex;

                            // Recording the slot index and network ID here lets the local-stat,
                            // match-time and squad methods find the local slot later.
                            localPlayerOnlineIndex = a;                         //set the local player's online index
                            localPlayerNetworkID = tempNetworkPlayer.networkID;
                        }

                        // The joined event fires only when doCallBack is true, so
                        // Add_Local_Player, which passes false, raises no join event for the local
                        // player.
                        if (pelsara_MP.event_PlayerJoined != null & doCallBack)
                        {
                            pelsara_MP.event_PlayerJoined(a);
                        }
                        return a;
                    }
                }
            }

            //this is a new player since we didn't find them in our list.
            for (int a = 0; a < 32; a++)
            {
                // A new player takes the lowest-numbered inactive slot; if all 32 are active the
                // loop falls through and the method returns -1 without adding anyone.
                if (!onlinePlayers[a].active)
                {
                    tempNetworkPlayer = onlinePlayers[a];
                    tempNetworkPlayer.active = true;
                    tempNetworkPlayer.partyID = partyId;                   //check for cached party ID info
                    tempNetworkPlayer.finalStatsReceived = false;
                    tempNetworkPlayer.hasBeenReported = false;
                    tempNetworkPlayer.networkID = player.ID;
                    tempNetworkPlayer.unfilteredName = player.NickName;
                    tempNetworkPlayer.playerName = player.NickName;
                    tempNetworkPlayer.accountID_ul = player.ul_accountID;
                    tempNetworkPlayer.accountID_l = player.l_accountID;
                    // Any positive value in either form counts as received; with both at 0 the
                    // flag stays false until Receive_Remote_Player_Data sets it.
                    tempNetworkPlayer.accountIDReceived = (tempNetworkPlayer.accountID_ul > 0) || (tempNetworkPlayer.accountID_l > 0);
                    tempNetworkPlayer.team = team;
                    tempNetworkPlayer.squad = squad;
                    tempNetworkPlayer.matchTime = 0.0f;
                    tempNetworkPlayer.rank = 0;
                    tempNetworkPlayer.networkingVar1 = player.networkVar1;
                    tempNetworkPlayer.hardwarePlatformIndex = player.hardwarePlatformIndex;

                    // Also allocates the stats array the first time this slot is used.
                    Reset_Player_Stats(a);                                  //clear this player's stats.

                    if (isLocalPlayer)
                    {
                        // For the local player the locally chosen party, team and squad replace
                        // the cached or default values set just above.
                        tempNetworkPlayer.partyID = localPlayerPartyID;
                        tempNetworkPlayer.team = localPlayerTeamID;
                        tempNetworkPlayer.squad = localPlayerSquadID;
                        tempNetworkPlayer.classID = localPlayerClassID;
                        tempNetworkPlayer.characterID = localPlayerCharacterID;
                        tempNetworkPlayer.rank = pelsara_MP.mpRank;             //get the local player ranking
                        tempNetworkPlayer.isVRPlayer = pelsara_MP.vrMode;       //check VR status
                        tempNetworkPlayer.hardwarePlatformIndex = localPlayerHardwarePlatformIndex;

                        localPlayerOnlineIndex = a;                         //set the local player's online index
                        localPlayerNetworkID = tempNetworkPlayer.networkID;
                    }

                    if (pelsara_MP.event_PlayerJoined != null & doCallBack)
                    {
                        pelsara_MP.event_PlayerJoined(a);
                    }
                    return a;
                }
            }

            return -1;
        }

        //returns the online index for the local player
        public static int Add_Local_Player()
        {
            // The local player is always added without a join event; Add_Player also stores the
            // returned index in localPlayerOnlineIndex.
            pelsara_MP_Networking.instance.Set_Player_Network_Data(tempNetworkData);        //fill the network data - this will fill it with the local player's synced data
            return Add_Player(tempNetworkData, false, true);
        }

        //Sets and transmits the hardware index setting the local player is using (Oculus Quest, Vive/Rift, etc)
        public static void Set_Local_Player_Hardware_Index(int platformIndex)
        {
            // The slot is updated on every call once the local player exists, but the network
            // message below goes out only when the stored value changes; e.g. calling twice with 2
            // sends once.
            if (localPlayerOnlineIndex > -1)
            {
                onlinePlayers[localPlayerOnlineIndex].hardwarePlatformIndex = platformIndex;
            }

            if (localPlayerHardwarePlatformIndex != platformIndex)                  //only transmit if this setting is changing, because this function can get called over and over - and we don't want to spam the updates.
            {
                localPlayerHardwarePlatformIndex = platformIndex;
                pelsara_MP_Networking.instance.Local_Player_Hardware_Index_Changed();
            }
        }

        public int Add_Player_AI(int newTeam)
        {
            // Every AI entry, new or reused, is put in squad 0.
            int squad = 0;

            //check if an AI player already exists
            for (int a = 0; a < 32; a++)
            {
                // If an AI slot is already active it is moved to newTeam and returned instead of
                // adding another.
                if (onlinePlayers[a].active)
                {
                    if (onlinePlayers[a].networkID == AI_PLAYER_NETWORK_ID)
                    {
                        onlinePlayers[a].team = newTeam;
                        onlinePlayers[a].squad = squad;
                        return a;
                    }
                }
            }

            //this is a new ai player, assign it a place on the player roster.
            for (int a = 0; a < 32; a++)
            {
                // A new AI entry takes the first inactive slot and the method returns -1 when none
                // is free; its stats and voice fields stay as the slot's last reset left them.
                if (!onlinePlayers[a].active)
                {
                    tempNetworkPlayer = onlinePlayers[a];
                    tempNetworkPlayer.active = true;
                    tempNetworkPlayer.partyID = -1;
                    tempNetworkPlayer.mapVote = -1;
                    tempNetworkPlayer.accountIDReceived = false;
                    tempNetworkPlayer.finalStatsReceived = false;
                    tempNetworkPlayer.networkID = AI_PLAYER_NETWORK_ID;
                    tempNetworkPlayer.playerName = pelsara_MP_Strings.aiNameString;
                    tempNetworkPlayer.team = newTeam;
                    tempNetworkPlayer.squad = 0;
                    tempNetworkPlayer.matchTime = 0.0f;
                    tempNetworkPlayer.rank = 0;

                    return a;
                }
            }

            return -1;
        }

        public void Remove_AI_Players()
        {
            for (int a = 0; a < 32; a++)
            {
                // Matches by network ID without checking active, and every slot carrying the AI ID
                // goes through the full reset, including destroying its game object.
                if (onlinePlayers[a].networkID == AI_PLAYER_NETWORK_ID)
                {
                    Reset_Player_Data(a);
                }
            }
        }

        public static void Reset_Player_Data(int playerID)
        {
            //clear to team cache, because if we're here, it means the host is telling us to delete this player.
            for (int a = 0; a < 32; a++)
            {
                // For a slot that is already empty the network ID is -1, which matches the first
                // free cache entry; that entry is only rewritten with its empty values.
                if (cachedPlayers[a] == onlinePlayers[playerID].networkID)
                {
                    cachedTeams[a] = 0;
                    cachedSquads[a] = 0;
                    cachedPlayers[a] = -1;
                    cachedPartyIds[a] = -1;
                    break;
                }
            }

        	onlinePlayers[playerID].active = false;
        	onlinePlayers[playerID].partyID = -1;
        	onlinePlayers[playerID].mapVote = -1;
        	onlinePlayers[playerID].isMuted = false;
        	onlinePlayers[playerID].isBlocked = false;
        	onlinePlayers[playerID].isTalking = false;
            onlinePlayers[playerID].isVRPlayer = false;
            onlinePlayers[playerID].hasBeenReported = false;
            onlinePlayers[playerID].accountIDReceived = false;
            onlinePlayers[playerID].finalStatsReceived = false;
        	onlinePlayers[playerID].networkID = -1;
        	onlinePlayers[playerID].classID = -1;
            onlinePlayers[playerID].characterID = -1;
            // Empty slots get a placeholder name built from the default string plus the slot
            // index, e.g. index 3 gives the default name followed by 3.
            onlinePlayers[playerID].unfilteredName = pelsara_MP_Strings.playerDefaultName + playerID.ToString();
        	onlinePlayers[playerID].playerName = onlinePlayers[playerID].unfilteredName;
        	onlinePlayers[playerID].team = 0;
        	onlinePlayers[playerID].squad = 0;
        	onlinePlayers[playerID].accountID_ul = 0;
            onlinePlayers[playerID].accountID_l = 0;
            onlinePlayers[playerID].accountIDReceived = false;
        	onlinePlayers[playerID].position = defaultPlayerPosition;
        	onlinePlayers[playerID].rotation = Quaternion.identity;
        	onlinePlayers[playerID].matchTime = 0.0f;

            Reset_Player_Stats(playerID);

            // Unity's null check treats a destroyed object as null afterwards, so a later spawn
            // message for this slot takes the no-object path and stores a fresh pose.
            if (onlinePlayers[playerID].playerGameObject != null)
            {
                GameObject.DestroyImmediate(onlinePlayers[playerID].playerGameObject);
            }
        }

        //The player has to remain connected, but we need to clear their player data.
        public static void Reset_Player_For_New_Round(int playerID)
        {
            // Leaves mute, block and all identity fields untouched, so the player keeps their
            // slot, team and voice settings across rounds.
            onlinePlayers[playerID].isTalking = false;
            onlinePlayers[playerID].mapVote = -1;


            Reset_Player_Stats(playerID);

            if (onlinePlayers[playerID].playerGameObject != null)
            {
                GameObject.DestroyImmediate(onlinePlayers[playerID].playerGameObject);       //destroy the remote player prefab
            }
        }

        public static int Get_Player_Index(int networkID)
        {
            // Scans every slot, active or not; since empty slots carry network ID -1, asking for
            // -1 returns the first empty slot rather than -1, while an unknown ID returns -1.
            for (int a = 0; a < 32; a++)
            {
                if (onlinePlayers[a].networkID == networkID)
                {
                    return a;
                }
            }
            return -1;
        }

        public void Set_Player_Team(int newTeam, int networkID, int squadID)
        {
            int playerIndex = Get_Player_Index(networkID);

            // Unknown network IDs are ignored and leave every slot unchanged.
            if (playerIndex < 0 || playerIndex >= 32)
            {
                return;
            }

            onlinePlayers[playerIndex].team = newTeam;
            onlinePlayers[playerIndex].squad = squadID;
        }

        /// <summary>
        /// Blocking and muting share one chat mute: Mute_Player and Block_Player always set it,
        /// Un_Mute_Player keeps it on while the player is still blocked, and Un_Block_Player keeps
        /// it on while still muted.
        /// </summary>
        public static void Mute_Player(int playerIndex)
        {
            onlinePlayers[playerIndex].isMuted = true;
            pelsara_Manager_MP_Chat.instance.Player_Set_Mute(playerIndex, true);
        }

        public static void Un_Mute_Player(int playerIndex)
        {
            onlinePlayers[playerIndex].isMuted = false;
            pelsara_Manager_MP_Chat.instance.Player_Set_Mute(playerIndex, onlinePlayers[playerIndex].isBlocked || false );
        }

        public static void Un_Block_Player(int playerIndex)
        {
            onlinePlayers[playerIndex].isBlocked = false;
            pelsara_Manager_MP_Chat.instance.Player_Set_Mute(playerIndex, onlinePlayers[playerIndex].isMuted || false);
        }

        public static void Block_Player(int playerIndex)
        {
            onlinePlayers[playerIndex].isBlocked = true;
            pelsara_Manager_MP_Chat.instance.Player_Set_Mute(playerIndex, true);
        }

        public static void Set_Player_Talking_Status(ushort[] playersWhoAreTalking, int count, bool localPlayerTalking, bool chatIsMuted)
        {
            // Every flag is cleared first so anyone missing from this call's list ends up not
            // talking.
            for (int a = 0; a < 32; a++)
            {
                onlinePlayers[a].isTalking = false;
            }

            // With chat muted everyone, the local player included, stays not talking.
            if (chatIsMuted)
            {
                return;
            }

	        // Reads at most count entries and never past the array; indices of 32 or more are
	        // skipped, and ushort values cannot be negative.
	        for (int a = 0; a < count && a < playersWhoAreTalking.Length; a++)
	        {
                int talkingIndex = playersWhoAreTalking[a];
                if (talkingIndex >= onlinePlayers.Length)
                {
                    continue;
                }
                // A muted player is never shown as talking even when listed.
                onlinePlayers[talkingIndex].isTalking = !onlinePlayers[talkingIndex].isMuted;
	        }

	        // The local player's own flag ignores isMuted and is set only once the local player is
	        // registered.
	        if (localPlayerTalking && localPlayerOnlineIndex > -1)
	        {
                onlinePlayers[localPlayerOnlineIndex].isTalking = true;
	        }
        }

        public static void Set_Player_Talking_Status(int playerWhoIsTalking, bool isTalking)
        {
            // Out-of-range indices are ignored, and a muted player stays not talking even when
            // isTalking is true.
            if (playerWhoIsTalking < 0 || playerWhoIsTalking >= onlinePlayers.Length)
            {
                return;
            }

            onlinePlayers[playerWhoIsTalking].isTalking = isTalking && !onlinePlayers[playerWhoIsTalking].isMuted;
        }

        public static void Reset_Player_Talking_Status()
        {
            for (int a = 0; a < 32; a++)
            {
                onlinePlayers[a].isTalking = false;
            }
        }

        //the host told us that we've been moved to a new squad
        public void Handle_Remote_Player_Squad_Change(int onlineIndex)
        {
            // The squad event receives the remote player's online index; after it both handlers
            // refresh the local squad and team colours the same way.
            if (eventSquadChange != null)
            {
                eventSquadChange(onlineIndex);
            }

            Update_Remote_Players_For_Squad_Change();
        }

        public void Handle_Local_Player_Squad_Change()
        {
            if (eventSquadChange != null)
            {
            	eventSquadChange(localPlayerOnlineIndex);
            }

            Update_Remote_Players_For_Squad_Change();
        }

        public void Update_Remote_Players_For_Squad_Change()
        {
            // Re-reads the local squad from the roster, so the new squad must already be written
            // to the local slot, and localPlayerOnlineIndex must be valid.
            localPlayerSquadID = onlinePlayers[localPlayerOnlineIndex].squad;

            if (eventUpdateTeamColors != null)
            {
            	eventUpdateTeamColors();
            }
        }

        public void Player_Creates_Party(int networkID)
        {
            bool partyIDTaken = true;
            int newPartyID;
            int i;
            int channelPlayerIndex;

            newPartyID = 0;

            // A network ID not on the roster leaves everything unchanged and sends nothing.
            if ((channelPlayerIndex = Get_Player_Index(networkID)) < 0)
            {
                return;
            }

            //keep looking for an ID that's not taken
            for (i = 0; i < 32 && partyIDTaken; i++)
            {
                partyIDTaken = false;
                for (int j = 0; j < 32; j++)
                {
                    if (onlinePlayers[j].partyID == newPartyID)
                    {
                        partyIDTaken = true;
                        newPartyID++;
                        break;
                    }
                }
            }

            // The ID is sent to the others as a byte, which carries only 0 to 255.
            onlinePlayers[channelPlayerIndex].partyID = newPartyID;

            //tell the others
            pelsara_MP_Networking.instance.Send_Message_Party_Created_By_Player(networkID, (byte)newPartyID);
        }

        public static void Receive_Player_Team_From_Host(int playerIndex, bool isLocalPlayer, int newTeam, int newSquad)
        {
            // The local globals and the starting-info flag are set before the index check, so they
            // are updated even when playerIndex is out of range.
            if (isLocalPlayer)
            {
                localPlayerTeamID = newTeam;
                localPlayerSquadID = newSquad;
                pelsara_MP_Gameplay.receivedStartingInfoFromHost = true;
            }

            if (playerIndex < 0 || playerIndex >= onlinePlayers.Length)
            {
                return;
            }

            onlinePlayers[playerIndex].team = newTeam;
            onlinePlayers[playerIndex].squad = newSquad;
        }

        public static void Cache_Player_Team_From_Host(int networkID, int newTeam, int newSquad)
        {
            //first search cached teams to see if an entry exists for this player.
            for (int a = 0; a < 32; a++)
            {
                // An existing entry is updated in place and keeps its party ID; otherwise the
                // first free entry is claimed, and when all 32 are taken the assignment is dropped
                // without notice.
                if (cachedPlayers[a] == networkID)
                {
                    cachedTeams[a] = newTeam;
                    cachedSquads[a] = newSquad;
                    return;
                }
            }

            //otherwise find an empty spot.
            for (int a = 0; a < 32; a++)
            {
                if (cachedPlayers[a] == -1)
                {
                    cachedTeams[a] = newTeam;
                    cachedSquads[a] = newSquad;
                    cachedPlayers[a] = networkID;
                    return;
                }
            }
        }

        public static void Remote_Player_Spawn(int pid, int playerClass, int characterID, int playerRank, int viewID, bool isUsingVR, Vector3 position, Quaternion rotation)
        {
            if (pid < 0 || pid >= onlinePlayers.Length)
            {
                return;
            }

            // Rank, view ID, VR flag and alive status are applied in all three cases below.
            onlinePlayers[pid].rank = playerRank;
            onlinePlayers[pid].networkingVar1 = viewID;
            onlinePlayers[pid].isVRPlayer = isUsingVR;
            onlinePlayers[pid].gameplayStatus = pelsara_MP_Gameplay.Player_Status.Alive;

            //when this goes from null to not null we create the player body/head/hands.
            if (onlinePlayers[pid].playerGameObject == null)
            {
                // No object yet: only class, character and pose are stored, for the object to be
                // created from them later.
                onlinePlayers[pid].classID = playerClass;
                onlinePlayers[pid].characterID = characterID;
                
                onlinePlayers[pid].position = position;
                onlinePlayers[pid].rotation = rotation;

                //can't instantiate the game object yet because the game isn't ready for it in every case. This is handled in the remote players manager class.
            }
            else if (onlinePlayers[pid].classID != playerClass || onlinePlayers[pid].characterID != characterID)          //we have changed classes or characters - so destroy our old object and set up for a new one to be instantiated.
            {
                // Class or character changed: the old object is destroyed, so the slot again has
                // no object and the stored pose describes where the replacement goes.
                onlinePlayers[pid].classID = playerClass;
                onlinePlayers[pid].characterID = characterID;

                onlinePlayers[pid].position = position;
                onlinePlayers[pid].rotation = rotation;
                
                GameObject.DestroyImmediate(onlinePlayers[pid].playerGameObject);
            }
            else            //we just respawned
            {
                // Same class and character: the existing object is only moved to the spawn pose,
                // and the stored position and rotation fields stay as they were.
                onlinePlayers[pid].playerGameObject.transform.position = position;
                onlinePlayers[pid].playerGameObject.transform.rotation = rotation;
            }

            if (pelsara_MP.event_Remote_Player_Spawned != null)
            {
                pelsara_MP.event_Remote_Player_Spawned(pid);
            }
        }

        public static void Receive_Remote_Player_Data(int pid, int playerClass, int characterID, int playerRank, int viewID, bool isUsingVR, long accountID, int hardwarePlatform, int partyID, pelsara_MP_Gameplay.Player_Status currentGameplayStatus, Vector3 position, Quaternion rotation)
        {
            if (pid < 0 || pid >= onlinePlayers.Length)
            {
                return;
            }

            // Same three-way handling as Remote_Player_Spawn, plus account, hardware, party and
            // gameplay status, and it raises the info-received event rather than the spawned
            // event.
            onlinePlayers[pid].rank = playerRank;
            onlinePlayers[pid].networkingVar1 = viewID;
            onlinePlayers[pid].isVRPlayer = isUsingVR;
            // One long fills both account forms and marks the account as received, even when the
            // value is 0.
            onlinePlayers[pid].accountID_ul = (ulong)accountID;
            onlinePlayers[pid].accountID_l = accountID;
            onlinePlayers[pid].accountIDReceived = true;
            onlinePlayers[pid].hardwarePlatformIndex = hardwarePlatform;
            onlinePlayers[pid].partyID = partyID;
            onlinePlayers[pid].gameplayStatus = currentGameplayStatus;

            //when this goes from null to not null we create the player body/head/hands.
            if (onlinePlayers[pid].playerGameObject == null)
            {
                onlinePlayers[pid].classID = playerClass;
                onlinePlayers[pid].characterID = characterID;
                
                onlinePlayers[pid].position = position;
                onlinePlayers[pid].rotation = rotation;

                //can't instantiate the game object yet because the game isn't ready for it in every case. This is handled in the remote players manager class.
            }
            else if (onlinePlayers[pid].classID != playerClass || onlinePlayers[pid].characterID != characterID)          //we have changed classes or characters - so destroy our old object and set up for a new one to be instantiated.
            {
                onlinePlayers[pid].classID = playerClass;
                onlinePlayers[pid].characterID = characterID;
                
                onlinePlayers[pid].position = position;
                onlinePlayers[pid].rotation = rotation;
                
                GameObject.DestroyImmediate(onlinePlayers[pid].playerGameObject);
            }
            else            //just update their position/rotation/status
            {
                onlinePlayers[pid].playerGameObject.transform.position = position;
                onlinePlayers[pid].playerGameObject.transform.rotation = rotation;
            }

            if (pelsara_MP_Networking.event_RemotePlayerInfoReceived != null)
            {
                pelsara_MP_Networking.event_RemotePlayerInfoReceived(pid);
            }
        }

        //Receives the HW platform index from a remote player and updates our state.
        public static void Receive_Remote_Player_Hardware_Index_Change(int pid, int hardwarePlatform)
        {
            if (pid < 0 || pid >= onlinePlayers.Length)
            {
                return;
            }

            // Raises the same info-received event as a full data update, so listeners refresh for
            // either message.
            onlinePlayers[pid].hardwarePlatformIndex = hardwarePlatform;
            if (pelsara_MP_Networking.event_RemotePlayerInfoReceived != null)
            {
                pelsara_MP_Networking.event_RemotePlayerInfoReceived(pid);
            }
        }

        public static void Receive_Player_Data_From_Remote_Player(int networkID, int teamID, int squadID, int playerRank, int partyID, float posX, float posY, float posZ, float rotY, float playerMatchTime)
        {
            // Keeps looping after a match instead of stopping, so every slot with this network ID
            // is updated and raises the event with its own index.
            for (int a = 0; a < 32; a++)
            {
                if (onlinePlayers[a].networkID == networkID)
                {
                    tempNetworkPlayer = onlinePlayers[a];
                    tempNetworkPlayer.team = teamID;
                    tempNetworkPlayer.squad = squadID;
                    tempNetworkPlayer.rank = playerRank;
                    tempNetworkPlayer.partyID = partyID;
                    tempNetworkPlayer.matchTime = playerMatchTime;

                    // The object is moved only when spawned; without one, the incoming position
                    // and yaw are dropped and the stored position field is not touched.
                    if (onlinePlayers[a].playerGameObject != null)
                    {
                        onlinePlayers[a].playerGameObject.transform.position = new Vector3(posX, posY, posZ);
                        // Only yaw comes from the message; the object's current pitch and roll are
                        // kept.
                        onlinePlayers[a].playerGameObject.transform.eulerAngles = new Vector3(onlinePlayers[a].playerGameObject.transform.eulerAngles.x, rotY, onlinePlayers[a].playerGameObject.transform.eulerAngles.z);
                    }
                    if (pelsara_MP_Networking.event_RemotePlayerInfoReceived != null)
                    {
                        pelsara_MP_Networking.event_RemotePlayerInfoReceived(a);
                    }
                }
            }
        }
        
        private void Process_Stats()
        {
            // One message covering all stats goes out as soon as any pending record's interval has
            // passed, e.g. a record last sent at 10.0 with a 2.0 interval qualifies once
            // timeSinceLevelLoad exceeds 12.0. While records are pending but not yet due,
            // needToSendStats stays true and Update keeps checking each frame.
            for (int a = 0; a < numPlayerStats; a++)
            {
                if (statsRecords[a].needToSendStats && (Time.timeSinceLevelLoad - statsRecords[a].lastSendTime) > statsRecords[a].timeBetweenSends)
                {
                    // After a send every record is cleared and restamped below; because that loop
                    // reuses a, the outer loop ends with it, so at most one message goes out per
                    // frame.
                    needToSendStats = false;

                    pelsara_MP_Networking.instance.Send_Message_Player_Stats();

                    //clear send status for all stats records so we don't spam the network.
                    for (a = 0; a < numPlayerStats; a++)
                    {
                        statsRecords[a].needToSendStats = false;
                        statsRecords[a].lastSendTime = Time.timeSinceLevelLoad;
                    }
                }
            }
        }

        public static void Reset_Player_Stats(int playerIndex)
        {
            // The array is created once per slot with numPlayerStats entries and only zeroed on
            // later resets.
            if (onlinePlayers[playerIndex].stats == null)
            {
                onlinePlayers[playerIndex].stats = new int[numPlayerStats];
            }

            for (int a = 0; a < numPlayerStats; a++)
            {
                onlinePlayers[playerIndex].stats[a] = 0;
            }

            onlinePlayers[playerIndex].finalStatsReceived = false;
        }

        public static void Increment_Local_Player_Stat(int statID, int amount)
        {
            // statID indexes both the player's stats and statsRecords, so it must be below
            // numPlayerStats.
            if (localPlayerOnlineIndex > -1 && localPlayerOnlineIndex < 32)
            {
                onlinePlayers[localPlayerOnlineIndex].stats[statID] += amount;
            }
            else
            {
                Debug.Log( $"Error: Trying to assign local player stats but local player index is invalid ({ localPlayerOnlineIndex })" );
            }

            // The record is marked even when the local index is invalid, while the global flag
            // follows pelsara_MP.mpActive, so with mpActive false stats change without a send
            // being queued.
            statsRecords[statID].needToSendStats = true;
            needToSendStats = pelsara_MP.mpActive;
        }

        public static void Increment_Local_Player_Stat_No_Negatives(int statID, int amount)
        {
            if (localPlayerOnlineIndex > -1 && localPlayerOnlineIndex < 32)
            {
                int newVal = onlinePlayers[localPlayerOnlineIndex].stats[statID] + amount;
                // Clamps at zero: e.g. a stat of 3 with amount -5 becomes 0, not -2.
                newVal = newVal >= 0 ? newVal : 0;
                onlinePlayers[localPlayerOnlineIndex].stats[statID] = newVal;
            }
            else
            {
                Debug.Log( $"Error: Trying to assign local player stats but local player index is invalid ({ localPlayerOnlineIndex })" );
            }



            statsRecords[statID].needToSendStats = true;
            needToSendStats = pelsara_MP.mpActive;
        }

        public static void Set_Local_Player_Stat_To_High_Value(int statID, int amount)
        {
            if (localPlayerOnlineIndex > -1 && localPlayerOnlineIndex < 32)
            {
                // Keeps the maximum: e.g. a stored 10 with amount 7 stays 10 and queues no send,
                // while amount 12 replaces it and queues one.
                if (amount > onlinePlayers[localPlayerOnlineIndex].stats[statID])
                {
                    onlinePlayers[localPlayerOnlineIndex].stats[statID] = amount;
                    statsRecords[statID].needToSendStats = true;
                    needToSendStats = pelsara_MP.mpActive;
                }
            }
            else
            {
                Debug.Log( $"Error: Trying to assign local player stats but local player index is invalid ({ localPlayerOnlineIndex })" );
            }
        }

       //HOST ONLY: The match has ended, the host sends the game scores for each player to all of the other players.
        public static void Host_Sends_Player_Scores()
        {
            int i;
            int playerCount = 0;
            int playerScore;
            // Starting from int.MinValue lets any score, even a negative one, become the first
            // leader; the strict comparison keeps the lower index on ties, e.g. two players on 100
            // at indices 2 and 5 give index 2.
            int highestScore = int.MinValue;
            int scoreStatIndex = 0;

            // If no slot is active the winner index stays 0 and a count of 0 is sent.
            pelsara_MP_Gameplay.playerWithHighestScoreOnlineIndex = 0;

            //First determine the winning player online index
            for (i = 0; i < 32; i++)
            {
                tempNetworkPlayer = onlinePlayers[i];
                if (tempNetworkPlayer.active)
                {
                    // Stat 0 is treated as the score here and in Receive_Player_Final_Score.
                    playerScore = onlinePlayers[i].stats[scoreStatIndex];
                    if (playerScore > highestScore)
                    {
                        highestScore = playerScore;
                        pelsara_MP_Gameplay.playerWithHighestScoreOnlineIndex = i;
                    }

                    playerCount++;
                    // One score message per active player, and playerCount counts exactly those
                    // messages so clients know how many to expect.
                    pelsara_MP_Networking.instance.Send_Message_Player_Final_Score_From_Host(tempNetworkPlayer.networkID, playerScore);
                }
            }

            // Sent after every score message and followed by the winner message.
            pelsara_MP_Networking.instance.Send_Message_Number_Of_Scores_Sent(playerCount);

            Host_Sends_Winning_Player();
        }

        public static void Receive_Player_Final_Score(int playerNetworkID, int finalScore)
        {
            for (int a = 0; a < 32; a++)
            {
                if (onlinePlayers[a].networkID == playerNetworkID)
                {
                    // A score for an unknown network ID is ignored and not counted, while a
                    // repeated score for the same player is counted again.
                    onlinePlayers[a].stats[0] = finalScore;
                    onlinePlayers[a].finalStatsReceived = true;
                    numberFinalScoresReceived++;
                    break;
                }
            }

            // Scores and the count can arrive in either order; the flag turns true only once a
            // nonzero count is known and reached, e.g. with a count of 3 it stays false after two
            // scores and turns true on the third.
            receivedFinalPlayerScores = (numberOfFinalScoresSentByHost > 0 && numberFinalScoresReceived >= numberOfFinalScoresSentByHost);
        }

        //Tells us how many scores the host sent.
        public static void Receive_Score_Count(int numberOfScores)
        {
            // Runs the same completeness check as each score, so a count that arrives last can
            // complete the set.
            numberOfFinalScoresSentByHost = numberOfScores;
            receivedFinalPlayerScores = (numberOfFinalScoresSentByHost > 0 && numberFinalScoresReceived >= numberOfFinalScoresSentByHost);
        }

        //Host tells all of the players which one has the highest score.
        public static void Host_Sends_Winning_Player()
        {
            // Relies on Host_Sends_Player_Scores having just chosen the winner index.
            pelsara_MP_Networking.instance.Send_Message_Winning_Player(onlinePlayers[pelsara_MP_Gameplay.playerWithHighestScoreOnlineIndex].networkID);
        }

        public static void Receive_Winning_Player(int networkID)
        {
            // An unknown network ID stores -1 as the winner index.
            pelsara_MP_Gameplay.playerWithHighestScoreOnlineIndex = Get_Player_Index(networkID);

            if (pelsara_MP.event_Winning_Player_Received != null)
            {
                pelsara_MP.event_Winning_Player_Received();      //for external functions - this is for points of interest
            }
        }
    }
}
