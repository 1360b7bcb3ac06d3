/*
 * Keeps the multiplayer session state in one persistent MonoBehaviour, most of it in static flags
 * and indexes that other code reads. A session runs like this: Start_Online_Play brings up
 * networking and chat. Setup_Online_Play_For_Match_Type then picks the game mode, level, room
 * group and player cap for a match type. Join_Or_Create_Game passes those values to
 * pelsara_MP_Networking before it joins or creates a room. The networking side calls the On_
 * methods, which update inRoom, inLobby, isHost and the gameplay state, raise pelsara_MP events
 * and, on joining a room, choose the scene to load. Game modes are positions in allGameModes and
 * levels are positions in gameLevelsMP, and the lookups fall back to 0 when an id is not found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;


namespace MelriVia {
    /// <summary>
    /// Shared string values read as static fields; the empty string is the starting room name in
    /// pelsara_Manager_MP.
    /// </summary>
    public class pelsara_MP_Strings : MonoBehaviour
    {
        public static string emptyString = "";
        public static string aiNameString = "AI Player";
        public static string playerDefaultName = "Player ";
    }

    //--------------------------------------------
    // Multiplayer management
    //--------------------------------------------
    public class pelsara_Manager_MP : MonoBehaviour {
        //--------------------------------------------
        // Access
        //--------------------------------------------
        static public pelsara_Manager_MP instance = null;
        /// <summary>
        /// Callback shapes take an int, which callers get by casting a pelsara_MP error or event
        /// enum value.
        /// </summary>
        public delegate void CB_Error(int id);
        public delegate void CB_Event(int id);
        public delegate void CB_PlayOnlineCheck(bool mpAvailable);
        /// <summary>
        /// Static hooks are invoked with ?. so any of them may stay null; cb_MP_Event uses the
        /// CB_Error shape but receives Network_Event values such as Find_Servers.
        /// </summary>
        static public CB_Error cb_ErrorHandler = null;
        static public CB_Error cb_MP_Event = null;
        static public CB_PlayOnlineCheck cb_okToPlayOnlineResults = null;

        //--------------------------------------------
        private int numPlayerStats;
        /// <summary>
        /// Sized in Awake to numPlayerStats entries.
        /// </summary>
        private pelsara_MP.Stats_Player_Record[] statsRecords;

        //--------------------------------------------
        // Online play related -------- BEGIN
        //--------------------------------------------

        [Header("Battle Royale")]
        public pelsara_Data_Online_Game Default_Team_Based_Game_Mode;
        public pelsara_Data_Online_Game BattleRoyale_Game_Mode;
        public pelsara_Data_Online_Game CoOp_Game_Mode;
        public pelsara_Data_Online_Game Party_Level_Mode;

        /// <summary>
        /// Every game mode index in this class is a position in this array, and lookups match
        /// entries by id, not by reference.
        /// </summary>
        public pelsara_Data_Online_Game[] allGameModes;

        /// <summary>
        /// Maps a game mode to its lobby scene; only Get_Lobby_Scene_Index_For_Game_Mode reads it.
        /// </summary>
        public game_mode_info[] gameModesInfo;

        //--------------------------------------------
        // Multiplayer
        //--------------------------------------------
        public game_level_info[] gameLevelsMP;

        float maxTimeToWaitForNetworkOperation = 31.0f;
        //--------------------------------------------
        // Online play variables
        //--------------------------------------------
        public static bool startingGame = false;

        static public bool connectingToMp = false;
        static public bool isHost = false;
        static public bool becameHost = false;
        static public bool inRoom = false;
        static public bool inLobby = false;

        static public bool isInTrialMode = false;

        /// <summary>
        /// True only for team play; in On_Room_Joined it decides whether the creator picks the
        /// level at random and whether a joiner reads it back from room properties.
        /// </summary>
        static public bool usingRandomLevel = true;
        /// <summary>
        /// Player cap passed to CreateRoom; Setup_Online_Play_For_Match_Type sets 4 for co-op and
        /// 32 for the other match types.
        /// </summary>
        int maxPlayersForNewRoom = 32;
        string currentRoomName = pelsara_MP_Strings.emptyString;

        static public bool creatingGame = false;

        /// <summary>
        /// Holds a gameLevelsMP position for team play but a raw scene index for battle royale,
        /// co-op and party lobby, because Setup copies the stored scene index straight in;
        /// On_Room_Joined relies on this when usingRandomLevel is false.
        /// </summary>
        static public int currentGameLevelIndex = 0;
        static public int currentGameModeIndex = 0;

        static public int remotePlayerCount = 0;

        static public int numMPLevels = 0;
        static public int numMPCoOpLevels = 0;

        /// <summary>
        /// Scene indexes per match type, filled by Set_Default_Level_Index_For_Match_Type; each
        /// stays 0 until that method sets it.
        /// </summary>
        int sceneIndexBattleRoyaleStagingMap = 0;
        int sceneIndexCoOp = 0;
        int sceneIndexPartyLobby = 0;

        int currentMPLevelIndex = 0;
        int currentMPCoOpLevelIndex = 0;
        /// <summary>
        /// Positions in allGameModes, resolved once in Awake from the serialized mode assets.
        /// </summary>
        int brGameModeIndex = 0;
        int defaultGameModeIndex = 0;

        int CoOpGameModeIndex = 0;
        int partyLobbyGameModeIndex = 0;

        static public pelsara_MP.CrossPlay_Group currentCrossPlayGroup = pelsara_MP.CrossPlay_Group.All;

        //--------------------------------------------
        // Online play related -------- END
        //--------------------------------------------
        pelsara_MP.match_type mpMatchType;
        pelsara_MP.Room_Grouping currentRoomGroup;

        [System.Serializable]
        public class game_mode_info
        {
            public int lobbySceneIndex;
            public pelsara_Data_Online_Game gameMode;
        }

        [System.Serializable]
        public class game_level_info
        {
            /// <summary>
            /// Per-level vote counter that changes only through the methods below.
            /// </summary>
            int mapVotes = 0;
            public int sceneIndex;
            public pelsara_Data_Online_Game[] gameModes;

            public int Get_Votes() { return mapVotes; }

            public void Reset_Vote_Count() { mapVotes = 0; }
            public void Increment_Vote_Count() { mapVotes++; }
        }

        /// <summary>
        /// Sets the static instance here, so other scripts can reach the manager only after this
        /// runs. The four mode lookups need allGameModes to be filled, and any mode missing from it
        /// resolves to index 0.
        /// </summary>
        void Awake() {
            instance = this;

            //--------------------------------------------
            // Team game modes
            //--------------------------------------------
            brGameModeIndex = Get_Game_Mode_Index(BattleRoyale_Game_Mode);
            defaultGameModeIndex = Get_Game_Mode_Index(Default_Team_Based_Game_Mode);
            CoOpGameModeIndex = Get_Game_Mode_Index(CoOp_Game_Mode);
            partyLobbyGameModeIndex = Get_Game_Mode_Index(Party_Level_Mode);
            
            numPlayerStats = 6;     //id, kills, deaths, assists, score, objective actions (events)
            statsRecords = new pelsara_MP.Stats_Player_Record[numPlayerStats];

            // numMPLevels bounds Increment_MP_Level and Get_Random_MP_Scene_Id.
            numMPLevels = gameLevelsMP.Length;

            //--------------------------------------------
            // Keep alive
            //--------------------------------------------
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Resets the host flags and marks multiplayer active on every call, but starts networking
        /// and chat only from the Disconnected state, so a repeat call while connected or
        /// connecting leaves the session running.
        /// </summary>
        public void Start_Online_Play() {
            isHost = false;
            becameHost = false;
            pelsara_MP.mpActive = true;

            if (pelsara_MP_Networking.networkState == pelsara_MP.Network_State.Disconnected) {
                inRoom = false;
                inLobby = false;

                pelsara_MP_Networking.instance.Start_Netwokring();
                pelsara_Manager_MP_Chat.instance.Start_Chat();
            }
        }

        /// <summary>
        /// When connected or connecting, only networking is stopped here and mpActive and chat are
        /// left as they are; any other state clears mpActive and closes chat.
        /// </summary>
        public void Close_Online_Play() {
            switch (pelsara_MP_Networking.networkState) {
                case pelsara_MP.Network_State.Connected:
                case pelsara_MP.Network_State.Connecting:
                    pelsara_MP_Networking.instance.Stop_Networking();
                    break;

                default:
                    pelsara_MP.mpActive = false;
                    pelsara_Manager_MP_Chat.instance.Close_Chat_Down();
                break;
            }
        }

        public void Check_If_Online_Play_Available() {
            // Returns at once while a check is in progress, so checks never overlap.
            if (connectingToMp) return;

            // In trial mode without permission, the error callback fires and the check ends before
            // connectingToMp is raised.
            if (isInTrialMode && !pelsara_MP.can_Play_MP_In_Trial_Mode) {
                cb_ErrorHandler?.Invoke((int)pelsara_MP.Network_Error_Reason.Demo_Mode_No_Active);
                pelsara_MP.mpActive = false;
                connectingToMp = false;
                return ;
            }

            // Set before the coroutine starts so a second call in the same frame returns early;
            // WaitForPlayOnlineCheck clears it.
            connectingToMp = true;

            cb_MP_Event?.Invoke((int)pelsara_MP.Network_Event.Find_Servers);

            StartCoroutine(WaitForPlayOnlineCheck());
        }

        public void Set_Default_Level_Index_For_Match_Type(int sceneIndex, pelsara_MP.match_type typeOfMatch) {
            switch (typeOfMatch) {
                case pelsara_MP.match_type.battleRoyale:
                    sceneIndexBattleRoyaleStagingMap = sceneIndex;
                    break;

                case pelsara_MP.match_type.onlineCoop:
                    sceneIndexCoOp = sceneIndex;
                break;

                case pelsara_MP.match_type.partyLobby:
                    sceneIndexPartyLobby = sceneIndex;
                break;
            }
        }

        /// <summary>
        /// Linear search by id; a mode absent from gameModesInfo gives scene index 1.
        /// </summary>
        public int Get_Lobby_Scene_Index_For_Game_Mode(pelsara_Data_Online_Game gameMode) {
            for (int i=0; i<gameModesInfo.Length; i++) {
                if (gameModesInfo[i].gameMode.id == gameMode.id) return gameModesInfo[i].lobbySceneIndex;
            }

            return 1;
        }

        /// <summary>
        /// Collects the positions of the active modes on the level, picks one at random, then maps
        /// its id to a position in allGameModes. Example: modes at 0 and 2 are active, so
        /// gameModeIndex starts [0,2] and count is 2; Random.Range(0,2) yields 0 or 1, picking mode
        /// 0 or mode 2, and that mode's id is searched in allGameModes. With no active mode, or no
        /// id match, the result is 0.
        /// </summary>
        public int Get_Random_Game_Mode_Index(int gameLevelIndex) {
            int count = 0;
            int adjustedIndex, i, j;
            int[] gameModeIndex = new int[gameLevelsMP[gameLevelIndex].gameModes.Length];

            i = 0;
            while (i < gameLevelsMP[gameLevelIndex].gameModes.Length) {
                if (gameLevelsMP[gameLevelIndex].gameModes[i].isActive) gameModeIndex[count++] = i;
                i++;
            }

            if (count > 0) {
                adjustedIndex = UnityEngine.Random.Range(0, count);
                adjustedIndex = gameLevelsMP[gameLevelIndex].gameModes[gameModeIndex[adjustedIndex]].id;

                for (j=0; j<allGameModes.Length; j++) {
                    if (allGameModes[j].id == adjustedIndex) return j;
                }
            }

            return 0;
        }

        /// <summary>
        /// Callers must pass a position within allGameModes, or the array access throws.
        /// </summary>
        public pelsara_Data_Online_Game Get_Game_Mode(int gameModeIndex) {
            return allGameModes[gameModeIndex];
        }

        /// <summary>
        /// Compares ids, so a different asset with the same id matches; returns 0 both for a match
        /// at the first entry and for no match.
        /// </summary>
        public int Get_Game_Mode_Index(pelsara_Data_Online_Game gameModeIndex) {
            for (int i = 0; i < allGameModes.Length; i++) {
                if (allGameModes[i].id == gameModeIndex.id) return i;
            }

            return 0;
        }

        /// <summary>
        /// Sets the player name, room properties and search properties before the join or create
        /// call, so the room is created or searched with the values chosen by
        /// Setup_Online_Play_For_Match_Type.
        /// </summary>
        public void Join_Or_Create_Game(pelsara_MP.game_create_type create_Or_Join) {
            pelsara_MP_Networking.instance.Set_Player_Name_On_Network(pelsara_MP.currentPlayerName);
            pelsara_MP_Networking.instance.Set_Room_Properties(mpMatchType, currentRoomGroup, currentGameModeIndex, currentGameLevelIndex, currentCrossPlayGroup);
            pelsara_MP_Networking.instance.Set_Room_Search_Properties(currentCrossPlayGroup);

            // Cleared first so that it reflects only this attempt; it ends up holding the bool
            // returned by the join or create call.
            pelsara_Manager_MP.startingGame = false;

            switch (create_Or_Join) {
                case pelsara_MP.game_create_type.joining:
                    creatingGame = false;
                    pelsara_Manager_MP.startingGame = pelsara_MP_Networking.instance.JoinRoom(currentRoomName);

                    break;

                case pelsara_MP.game_create_type.joiningRandom:
                    creatingGame = false;
                    pelsara_Manager_MP.startingGame = pelsara_MP_Networking.instance.JoinRandomRoom();

                    break;

                default: // pelsara_MP.game_create_type.creating | pelsara_MP.game_create_type.quick_play_option:
                    creatingGame = true;
                    pelsara_Manager_MP.startingGame = pelsara_MP_Networking.instance.CreateRoom(maxPlayersForNewRoom, pelsara_MP.currentPlayerName);
                    break;
            }
        }

        public void Set_Username() {
        }

        /// <summary>
        /// Must run before Join_Or_Create_Game, which reads mpMatchType, currentRoomGroup, the
        /// current indexes, currentRoomName and maxPlayersForNewRoom set here; a match type with no
        /// case leaves everything except mpMatchType and currentRoomName unchanged.
        /// </summary>
        public void Setup_Online_Play_For_Match_Type(pelsara_MP.match_type typeOfMatch, string roomName) {
            mpMatchType = typeOfMatch;
            currentRoomName = roomName;

            switch (typeOfMatch) {
                case pelsara_MP.match_type.battleRoyale:
                    currentGameModeIndex = brGameModeIndex;
                    currentGameLevelIndex = sceneIndexBattleRoyaleStagingMap;
                    usingRandomLevel = false;
                    currentRoomGroup = pelsara_MP.Room_Grouping.BattleRoyale;
                    maxPlayersForNewRoom = 32;

                    break;

                case pelsara_MP.match_type.onlineCoop:
                    currentGameModeIndex = CoOpGameModeIndex;
                    currentGameLevelIndex = sceneIndexCoOp;
                    usingRandomLevel = false;
                    currentRoomGroup = pelsara_MP.Room_Grouping.CoOp;
                    maxPlayersForNewRoom = 4;

                    break;

                case pelsara_MP.match_type.partyLobby:
                    currentGameModeIndex = partyLobbyGameModeIndex;
                    currentGameLevelIndex = sceneIndexPartyLobby;
                    usingRandomLevel = false;
                    currentRoomGroup = pelsara_MP.Room_Grouping.PartyLobby;
                    maxPlayersForNewRoom = 32;

                    break;

                // Team play stores the rotating level position rather than a scene index, and
                // usingRandomLevel lets On_Room_Joined reroll it for the creator.
                case pelsara_MP.match_type.teamGamePlay:
                    currentGameModeIndex = defaultGameModeIndex;
                    currentGameLevelIndex = Get_MP_Level_Index();
                    usingRandomLevel = true;
                    currentRoomGroup = pelsara_MP.Room_Grouping.TeamModes;
                    maxPlayersForNewRoom = 32;
                    break;
            }
        }

        public void Online_Gameplay_Ending() {
            pelsara_Manager_MP_Chat.instance.Close_Chat_Down();
            Leave_Room();
        }

        //
        // -------------- EVENTS FROM NETWORK MANAGER ----------
        //
        public virtual void Host_Changed(bool localPlayerIsNowHost) {
            isHost = localPlayerIsNowHost;
            pelsara_MP_Gameplay.instance.Host_Changed();
        }

        public void OnLevelLoadStarted () {
        }

        //
        //
        // -------------- CALLED BY OTHERS --------------
        //
        public void Leave_Room() {
            // The result is only logged; no state in this class changes here.
            bool leftRoomResult = pelsara_MP_Networking.instance.LeaveRoom();
            Debug.Log("Leave Room Result -> " + leftRoomResult.ToString());
        }

        //
        //
        // -------------- EXTERNAL INITIATED EVENTS FROM USER --------------
        //
        public void On_Failed_To_Connect() {
            inLobby = false;
            inRoom = false;
            isHost = false;

            startingGame = false;
            pelsara_MP_Gameplay.currentGameplayState = pelsara_MP_Gameplay.Gameplay_State.NA;

            pelsara_MP.event_Failed_To_Connect_To_Network?.Invoke();
        }

        public void On_Connected() {
            pelsara_MP_Gameplay.currentGameplayState = pelsara_MP_Gameplay.Gameplay_State.Network_Lobby;
        }

        /// <summary>
        /// Does the same reset as a failed connect, then runs Close_Online_Play with the current
        /// network state and closes chat. The error event fires after the plain disconnect event,
        /// and only when wasError is true.
        /// </summary>
        public void On_Disconnected(bool wasError) {
            inLobby = false;
            inRoom = false;
            isHost = false;

            startingGame = false;
            pelsara_MP_Gameplay.currentGameplayState = pelsara_MP_Gameplay.Gameplay_State.NA;

            Close_Online_Play();
            pelsara_Manager_MP_Chat.instance.Close_Chat_Down();

            pelsara_MP.event_Network_Disconnected?.Invoke();

            if (wasError) pelsara_MP.event_Network_Disconnected_By_Error?.Invoke();
        }

        /// <summary>
        /// Rebuilds the player list and adds the local player before chat and the room-joined event
        /// are notified, so listeners can already see the local player.
        /// </summary>
        public void On_Room_Joined() {
            inLobby = false;
            inRoom = true;
            pelsara_MP_Gameplay.currentGameplayState = pelsara_MP_Gameplay.Gameplay_State.Game_Lobby;

            pelsara_MP_Networked_Player.Initialize_Players();
            pelsara_MP_Networked_Player.Add_Local_Player();

            pelsara_Manager_MP_Chat.instance.Room_Joined();

            pelsara_MP.event_Room_Joined?.Invoke();

            if (creatingGame) {
                pelsara_MP.joinedLate = false;

                int newLevelSceneID;

                // Order matters here: Get_Random_MP_Scene_Id moves currentMPLevelIndex,
                // Get_MP_Level_Index then reads that same position, and the mode is drawn from the
                // modes active on that level.
                if (usingRandomLevel) {
                    newLevelSceneID = Get_Random_MP_Scene_Id();
                    currentGameLevelIndex = Get_MP_Level_Index();
                    currentGameModeIndex = Get_Random_Game_Mode_Index(currentGameLevelIndex);
                }
                else {
                    // currentGameLevelIndex already holds a scene index from
                    // Setup_Online_Play_For_Match_Type.
                    newLevelSceneID = currentGameLevelIndex;
                }

                // Room properties are updated after the level and mode are chosen and before the
                // scene load command is sent.
                pelsara_MP_Networking.instance.Update_Room_Properties_For_New_Match();

                pelsara_MP.command_Load_MP_Scene?.Invoke(newLevelSceneID);
            }
            else {
                // Joiner path: the level comes from the room rather than from a local pick.
                pelsara_MP.joinedLate = true;

                if (usingRandomLevel) {
                    // Reads room properties from the network, then takes currentGameModeIndex and
                    // currentGameLevelIndex as they stand after that call to set the gameplay mode
                    // and the level position; Set_Current_MP_Level_Index maps a level at or beyond
                    // the array length to 0.
                    pelsara_MP_Networking.instance.Retrieve_Room_Properties();
                    pelsara_MP_Gameplay.currentGameType = allGameModes[currentGameModeIndex];
                    Set_Current_MP_Level_Index(currentGameLevelIndex);
                }

                pelsara_MP.command_Load_MP_Scene?.Invoke(usingRandomLevel ? Get_Current_MP_Scene_Id() : currentGameLevelIndex);
            }
        }

        public void On_Room_Created() {
            pelsara_MP_Gameplay.currentGameplayState = pelsara_MP_Gameplay.Gameplay_State.Game_Lobby;
            pelsara_MP.event_Room_Created?.Invoke();
        }

        public void On_Left_Room() {
            inRoom = false;
            pelsara_MP_Gameplay.currentGameplayState = pelsara_MP_Gameplay.Gameplay_State.Network_Lobby;
            pelsara_Manager_MP_Chat.instance.Room_Exited();

            pelsara_MP.event_Room_Left?.Invoke();
        }

        /// <summary>
        /// Raises the availability-check events, waits one frame, then reports
        /// pelsara_MP.onlinePlayAvailable as it stands at that point and clears connectingToMp.
        /// </summary>
        public IEnumerator WaitForPlayOnlineCheck() {
            float maxTimeToCheck = maxTimeToWaitForNetworkOperation;

            cb_MP_Event?.Invoke((int)pelsara_MP.Network_Event.Check_Server_Availability);

            pelsara_MP.event_Checking_Online_Availability?.Invoke();

            yield return null;

            cb_okToPlayOnlineResults?.Invoke(pelsara_MP.onlinePlayAvailable);

            connectingToMp = false;
        }

        /// <summary>
        /// Cycles through the levels. Example: with 3 levels the index goes 0, 1, 2, then back to
        /// 0.
        /// </summary>
        public void Increment_MP_Level() {
            currentMPLevelIndex++;
            if (currentMPLevelIndex >= numMPLevels) currentMPLevelIndex = 0;
        }

        public int Get_MP_Level_Index() {
            return currentMPLevelIndex;
        }

        public int Get_Random_MP_Scene_Id() {
            // Integer Random.Range excludes the upper bound, so the position runs from 0 to
            // numMPLevels - 1; gameLevelsMP needs at least one entry. The position is stored as
            // well as used.
            currentMPLevelIndex = UnityEngine.Random.Range(0, numMPLevels);
            return gameLevelsMP[currentMPLevelIndex].sceneIndex;
        }

        public int Get_Current_MP_Scene_Id() {
            return gameLevelsMP[currentMPLevelIndex].sceneIndex;
        }

        /// <summary>
        /// Values at or beyond gameLevelsMP.Length become 0. Example: with 5 levels, 3 stays 3 and
        /// 7 becomes 0.
        /// </summary>
        public void Set_Current_MP_Level_Index(int levelIndex) {
            currentMPLevelIndex = levelIndex < gameLevelsMP.Length ? levelIndex : 0;
        }

        /// <summary>
        /// Wraps to 0 at numMPCoOpLevels, the same way Increment_MP_Level does.
        /// </summary>
        public void Increment_MP_CoOp_Level() {
            currentMPCoOpLevelIndex++;
            if (currentMPCoOpLevelIndex >= numMPCoOpLevels) currentMPCoOpLevelIndex = 0;
        }

        public int Get_MP_CoOp_Level_Index() {
            return currentMPCoOpLevelIndex;
        }

        /// <summary>
        /// Overwrites the scene of a level entry, so later calls to Get_Random_MP_Scene_Id and
        /// Get_Current_MP_Scene_Id return the new scene.
        /// </summary>
        public void Set_MP_Level_Scene_Index(int mpLevelIndex, int sceneIndex) {
            gameLevelsMP[mpLevelIndex].sceneIndex = sceneIndex;
        }
    }
}
