using UnityEngine;

namespace MelriVia {

    /// <summary>
    /// Base networking layer. Nearly every member is a virtual no-op or a default return, so
    /// subclasses supply the transport. Awake makes the most recent instance the static `instance`.
    /// </summary>
    public class pelsara_MP_Networking : MonoBehaviour {

        public static pelsara_MP_Networking instance;
        public static pelsara_MP.Network_State networkState;
        public static pelsara_MP.Network_Operation networkOperation;
        /// <summary>
        /// Underlying values follow declaration order from 0 (client_alive_ping = 0,
        /// client_alive_pong = 1, ...), so reordering or inserting names changes the int each code
        /// maps to.
        /// </summary>
        public enum Network_codes {client_alive_ping, client_alive_pong, receive_final_score, receive_player_party_id, receive_score_count, receive_winning_player, receive_stats, receive_stats_round_over}

        public static object[] data;

        protected string roomSuffix = pelsara_MP_Strings.emptyString; // used to help create unique room names using some shared room name

        protected pelsara_MP_Networked_Player.Network_Player[] onlinePlayers;

        protected Network_Data_Player localPlayerData;

        public delegate void CB_Network_Event();
		public static CB_Network_Event cb_RoomCreateFailed;
		public static CB_Network_Event cb_RoomJoinFailed;

		public delegate void CB_Player_Data(int pid, int eventID);
		public delegate void CB_Player_Data_1(int pid, int eventID, int var1);
		public delegate void CB_Player_Data_2(int int1, int int2);

		public delegate void CB_Network_Message(int messageID);

		public static CB_Player_Data event_Player_Weapon_Received;
		public static CB_Player_Data event_Player_Equipment_Received;
		public static CB_Player_Data_1 event_PlayerIncomingData1;

		public static CB_Network_Message event_Player_Joined;
		public static CB_Network_Message event_Player_Requests_Game_Data;
		public static CB_Network_Message event_PlayerInfoReceived;
		public static CB_Network_Message event_RemotePlayerInfoReceived;
		public static CB_Player_Data_2 event_Network_Message;
		public static CB_Player_Data_2 event_Network_Message_Game_Specific;
		public static CB_Player_Data_2 event_Player_Left;

		protected virtual void Awake () {

			instance = this;

            // Arrays are reference types, so this aliases the shared player array rather than
            // copying it. Writes through onlinePlayers land in
            // pelsara_MP_Networked_Player.onlinePlayers, but only while that static field keeps
            // pointing at the same array.
            onlinePlayers = pelsara_MP_Networked_Player.onlinePlayers;

            localPlayerData = new Network_Data_Player();
        }

        protected virtual void OnDestroy () {
        }

        public virtual void Start_Netwokring () {
            networkState = pelsara_MP.Network_State.Connecting;
        }

        public virtual void Stop_Networking () {

            networkState = pelsara_MP.Network_State.Disconnecting;
        }

        public virtual void Set_Game_Specific_Message_Handler (CB_Player_Data_2 newHandler) {
            // This never leaves the game-specific handler null. Passing null installs
            // Discard_Message_Handler, which ignores every message.
            event_Network_Message_Game_Specific = (newHandler != null) ? newHandler : Discard_Message_Handler;
        }

        public virtual string Get_Unique_Lobby_Name_From_Player_Name (string roomSuffix) {
            return roomSuffix;
        }

        public virtual string Get_Room_With_Vacant_Spots (byte numSpotsNeeded, pelsara_MP.Room_Grouping desiredGroup) {
            return pelsara_MP_Strings.emptyString;
        }

        public virtual bool Game_Exists (string gameName) {
            bool foundGame = false;

            return foundGame;
        }

        public virtual bool Game_Exists_For_Mode (pelsara_MP.Room_Grouping desiredGroup) {
            bool foundGame = false;

            return foundGame;
        }

        public virtual void Update_Host_Info () {
        }

        public virtual void Update_Player_Data_From_Network () {

            Update_Remote_Player_Count_From_Network ();
        }

        public virtual void Update_Remote_Player_Count_From_Network () {
        }

        public virtual void Player_Requests_Starting_Info_From_Host (int networkIdOfRequestor) {

            // A result of -1 means the requestor is not in the player list, and then nothing is
            // sent.
            int playerIndex = pelsara_MP_Networked_Player.Get_Player_Index (networkIdOfRequestor);
            if (playerIndex > -1) {
                Host_Sends_Player_Current_Time (playerIndex);

                // Team info is addressed by network ID, while the time and score calls get the
                // array index.
                Host_Sends_Player_Team (networkIdOfRequestor, onlinePlayers[playerIndex].team, onlinePlayers[playerIndex].squad);

                Host_Sends_Player_Team_Scores (playerIndex);

                if (event_Player_Requests_Game_Data != null) event_Player_Requests_Game_Data (playerIndex);
            }
        }

        public virtual int Player_Not_Found_And_Need_To_Add (int networkID) {
            return -1;
        }

        public virtual void Request_New_Remote_Player_Game_Data (int networkID) {
        }

        public virtual void Request_All_Remote_Players_Game_Data () {
        }

        public virtual void Send_Local_Player_Data_To_Remote_Player (int networkID) {

            if (pelsara_MP.event_Remote_Player_Requested_Our_Player_Data != null) {
                pelsara_MP.event_Remote_Player_Requested_Our_Player_Data (networkID);
            }
        }

        public virtual void Local_Player_Hardware_Index_Changed () {
        }

        public virtual void Message_Handler (int messageID, int networkID) {
        }

        public virtual void Discard_Message_Handler (int messageID, int networkID) { // A part of skeleton function until implemented so keep game from crashing in mean time
        }

        public virtual void Send_Network_Message (int messageID) {
        }

        // Start rcvrpc methods

        public virtual void rcvrpc_rpc_Receive_Level_To_Load (int levelID) {

            // Repeated level-load RPCs are ignored while a load is already in progress, so the
            // level index and flags are set only once per load.
            if (pelsara_MP_Gameplay.currentGameplayState != pelsara_MP_Gameplay.Gameplay_State.Game_Loading) {

                pelsara_MP_Gameplay.currentGameplayState = pelsara_MP_Gameplay.Gameplay_State.Game_Loading;

                // These flags are reset before the level index changes, so the new level starts as
                // a fresh, non-late join that still needs starting info from the host.
                pelsara_MP.joinedLate = false;
                pelsara_MP_Gameplay.receivedStartingInfoFromHost = false;

                pelsara_Manager_MP.instance.Set_Current_MP_Level_Index (levelID);

                pelsara_MP_Gameplay.loadNewLevel = true;

                if (pelsara_MP.event_Level_Load_Starting != null) pelsara_MP.event_Level_Load_Starting ();
            }
        }

        // RPC: called on the Host
        public virtual void rcvrpc_rpc_Receive_Match_Winner (int networkID) {

            // This event is used by to display the end of game info to the remote players..
            if (pelsara_MP.event_Received_Match_Winner != null) pelsara_MP.event_Received_Match_Winner (networkID);

            // Holds -1 when the winner's network ID is not in the player list. The event above has
            // already fired with the raw network ID either way.
            pelsara_MP_Gameplay.playerWithHighestScoreOnlineIndex = pelsara_MP_Networked_Player.Get_Player_Index (networkID);
        }

        // RPC: called on a Remote Player machine
        public virtual void rcvrpc_Round_Over () {
            pelsara_MP_Gameplay.receivedRoundOverMessageFromHost = true;
        }

        public virtual void rcvrpc_Receive_Player_Data_From_Remote_Player (int networkID, int teamID, int squadID, float posX, float posY, float posZ, float rotY, int playerRank, float playerMatchTime, int partyID) {

            pelsara_MP_Networked_Player.Receive_Player_Data_From_Remote_Player (networkID, teamID, squadID, playerRank, partyID, posX, posY, posZ, rotY, playerMatchTime);

            // The search only runs when someone is listening, and it reports the first slot whose
            // networkID matches.
            if (event_PlayerInfoReceived != null) for (int i = 0; i < onlinePlayers.Length; i++) {
                    if (onlinePlayers[i].networkID == networkID) {
                        event_PlayerInfoReceived (i);

                        break;
                    }
                }
        }

        public virtual void rcvrpc_Receive_Player_Secondary_Weapon (int networkID, int weaponID) {

            if (event_Player_Weapon_Received != null) for (int i = 0; i < onlinePlayers.Length; i++) {
                    if (onlinePlayers[i].networkID == networkID) {
                        if (event_Player_Weapon_Received != null) event_Player_Weapon_Received (i, weaponID);
                        break;
                    }
                }
        }

        public virtual void rcvrpc_Receive_Player_Equipment (int networkID, int equipment) {

            if (event_Player_Equipment_Received != null) for (int i = 0; i < onlinePlayers.Length; i++) {
                    if (onlinePlayers[i].networkID == networkID) {
                        if (event_Player_Equipment_Received != null) event_Player_Equipment_Received (i, equipment);
                        break;
                    }
                }
        }

        public virtual void rcvrpc_Receive_Player_Team_From_Host (int networkID, int newTeam, int newSquad) {

            // Worked out once before the search, since the same answer applies to whichever slot
            // matches.
            bool isForLocalPlayer = networkID == pelsara_MP_Networked_Player.localPlayerNetworkID;

            for (int i = 0; i < onlinePlayers.Length; i++) {
                if (onlinePlayers[i].networkID == networkID) {

                    pelsara_MP_Networked_Player.Receive_Player_Team_From_Host (i, isForLocalPlayer, newTeam, newSquad);
                    if (pelsara_MP.event_Received_Player_Team_Info != null) pelsara_MP.event_Received_Player_Team_Info (i, newTeam, newSquad);

                    // The return skips the cache below, so caching happens only when no slot holds
                    // this network ID.
                    return;
                }
            }
            // this can happen if the message was sent before the player info so maked sure we're filtering message but save for later..
            pelsara_MP_Networked_Player.Cache_Player_Team_From_Host (networkID, newTeam, newSquad);
        }

        public virtual void rcvrpc_Receive_Online_Account_ID (int networkID, long accountID) {
            int playerIndex = -1;

            for (int i = 0; i < onlinePlayers.Length; i++) {
                if (onlinePlayers[i].networkID == networkID) {
                    playerIndex = i;
                    break;
                }
            }

            // Short-circuit order matters here. Player_Not_Found_And_Need_To_Add is called only
            // when the search failed, and its result is assigned back to playerIndex. The base
            // version returns -1, so without an override an unknown player always reaches the
            // error log.
            if (playerIndex > -1 || (playerIndex = Player_Not_Found_And_Need_To_Add (networkID)) > -1) {
                // In an unchecked context the cast reinterprets the bits, so a negative ID becomes
                // a large unsigned one (-1 becomes 18446744073709551615). The signed value is kept
                // unchanged in accountID_l.
                onlinePlayers[playerIndex].accountID_ul = (ulong)accountID;
                onlinePlayers[playerIndex].accountID_l = accountID;
                onlinePlayers[playerIndex].accountIDReceived = true;
                pelsara_Manager_MP_Chat.instance.Need_To_Check_Players ();
            }
            else {
                Debug.LogError ("*** PELSARA Couldn't add player when receiving account id");
            }
        }

        // End of received RPC methods

        public virtual void Update_Room_Properties_For_New_Match () {
        }

        public virtual void Retrieve_Room_Properties () {
        }

        public virtual void Set_Room_Properties (pelsara_MP.match_type matchType, pelsara_MP.Room_Grouping group, int defaultGameModeIndex, int currentGameLevelIndex, pelsara_MP.CrossPlay_Group currentCrossPlayGroup) {
            // This is used when starting a single player game which creates a room on the local machine..
        }

        public virtual void Set_Room_Search_Properties (pelsara_MP.CrossPlay_Group currentCrossPlayGroup) {
        }

        /****************/
        /* Network Events */
        /****************/

        public virtual void On_Failed_To_Connect_To_Network () {
            networkState = pelsara_MP.Network_State.Disconnected;
            networkOperation = pelsara_MP.Network_Operation.None;

            pelsara_Manager_MP.instance.On_Failed_To_Connect ();
        }

        public virtual void On_Room_Join_Succeeded () {

            // The operation is set before the manager callback runs, so anything it triggers
            // already sees InRoom.
            networkOperation = pelsara_MP.Network_Operation.InRoom;

            Set_Player_Name_On_Network (pelsara_MP.currentPlayerName);

            Update_Host_Info ();

            pelsara_Manager_MP.instance.On_Room_Joined ();
        }

        public virtual void On_Connected_To_Network () {
            // State is updated before the event and the manager callback, so listeners see
            // Connected/None.
            networkState = pelsara_MP.Network_State.Connected;
            networkOperation = pelsara_MP.Network_Operation.None;

            if (pelsara_MP.event_Connected_To_Network != null) pelsara_MP.event_Connected_To_Network ();

            pelsara_Manager_MP.instance.On_Connected ();
        }

        public virtual void On_Disconnected_From_Network_Due_To_Error () {
            networkState = pelsara_MP.Network_State.Disconnected;
            networkOperation = pelsara_MP.Network_Operation.None;

            pelsara_Manager_MP.instance.On_Disconnected (true);
        }

        public virtual void On_Disconnected_From_Network_By_Player_Choice () {
            networkState = pelsara_MP.Network_State.Disconnected;
            networkOperation = pelsara_MP.Network_Operation.None;

            pelsara_Manager_MP.instance.On_Disconnected (false);
        }

        public virtual void On_Room_Create_Failed () {
			// inRoom is cleared before the callback, so handlers that retry see the player as
			// outside any room.
			pelsara_Manager_MP.inRoom = false;

			if (cb_RoomCreateFailed != null) {
				cb_RoomCreateFailed();
			}
        }

        public virtual void On_Joined_Lobby () {
            networkOperation = pelsara_MP.Network_Operation.InLobby;
            Set_Player_Name_On_Network (pelsara_MP.currentPlayerName);

            pelsara_Manager_MP.inLobby = true;
            pelsara_Manager_MP.inRoom = false;
        }

        public virtual void On_Left_Lobby () {
            // Only an InLobby operation is cleared. Leaving the lobby while already InRoom or
            // GamePlaying keeps that state.
            networkOperation = (networkOperation == pelsara_MP.Network_Operation.InLobby) ? pelsara_MP.Network_Operation.None : networkOperation;

            pelsara_Manager_MP.inLobby = false;
        }

        public virtual void On_Room_Join_Failed () {
			pelsara_Manager_MP.inRoom = false;

			if (cb_RoomJoinFailed != null) {
				cb_RoomJoinFailed();
			}
        }

        public virtual void On_Room_Create_Succeeded () {
            pelsara_Manager_MP.instance.On_Room_Created ();
        }

        public virtual void On_Left_Room () {
            pelsara_Manager_MP.inRoom = false;
            pelsara_Manager_MP.instance.On_Left_Room (); // after because it will disconnect..
        }

        public virtual void On_Player_Joined_Room (Network_Data_Player newPlayer, int remotePlayerCount) {
            // The count comes from the caller and is stored even when Add_Player fails below.
            pelsara_Manager_MP.remotePlayerCount = remotePlayerCount;

            // We need to add player so that we can then send data to player -- we'll hear back from the remote player soon with their data..
            int playerIndex = pelsara_MP_Networked_Player.Add_Player (newPlayer, false, false);

            // A negative index means the player could not be added, and then no request, match
            // time or join event follows.
            if (playerIndex > -1) {
                Request_New_Remote_Player_Game_Data (newPlayer.ID); // Send an RPC to the new remote player that asks them for their info (they'll respond with it and trigger the rcvrpc_Receive_Player_Data_From_Remote_Player() method above

                // Handle case of new players jointing but game is already in progress
                if (networkOperation == pelsara_MP.Network_Operation.GamePlaying) {
                    // A player joining mid-match gets the host's remaining match time, not zero.
                    onlinePlayers[playerIndex].matchTime = pelsara_MP_Gameplay.timeLeftInMatch;
                }
                else {
                    onlinePlayers[playerIndex].matchTime = 0; // new players will send their starting info during their setup phases so don't need to do anything here..
                }

                if (event_Player_Joined != null) event_Player_Joined (playerIndex);
            }
        }

        public virtual void On_Player_Left_Room (int networkID, int remotePlayerCount) {
            // Assumes onlinePlayers has at least 32 slots. A shorter array throws here.
            for (int i = 0; i < 32; i++) {
                if (onlinePlayers[i].networkID == networkID) {
                    pelsara_Manager_MP_Chat.instance.Player_Remove (i);
                    // Chat removal happens before the slot is reset, while slot i still holds the
                    // leaving player's data.
                    pelsara_MP_Networked_Player.Reset_Player_Data (i);

                    if (event_Player_Left != null) event_Player_Left (i, networkID);

                    break;
                }
            }

            // Updated even when no slot matched the network ID.
            pelsara_Manager_MP.remotePlayerCount = remotePlayerCount;
        }

        /****************/
        /* Local Methods */
        /****************/

        public virtual void GamePlay_Starting () {
        }

        // Start sending methods

        public virtual void Send_Message_Player_Stats () {
        }

        public virtual void Send_Message_Player_Stats_To_Remote_Player (int networkID) {
        }

        public virtual void Send_Message_Player_Final_Score_From_Host (int networkID, int score) {
        }

        public virtual void Send_Message_Number_Of_Scores_Sent (int count) {
        }

        public virtual void Send_Message_Winning_Player (int networkID) {
        }

        public virtual void Send_Message_Player_Stats_Round_Over () {
        }

        public virtual void Host_Sends_Player_Current_Time (int playerIndex) {
        }

        public virtual void Host_Sends_Player_Team (int networkID, int newTeam, int newSquad) {
        }

        public virtual void Host_Sends_Player_Team_Scores (int networkID) {
        }

        public virtual void Ask_Host_For_Starting_Info () {
        }

        public virtual void Send_Round_Over_Message () {
        }

        public virtual void Send_End_Of_Round_Winning_Player (int networkID) {
        }

        public virtual void Send_Load_Level (int levelToLoad) {
        }

        public virtual void Send_Message_Receive_Player_Party_ID () {
        }

        public virtual void Send_Message_Party_Created_By_Player (int networkID, byte partyID) {
        }

        // End sending methods

        // Start killing methods

        public virtual void Local_Player_Killed_Self () {
            // we don't need a message because players send health on network so if they were 
            // considered tracking global health every time we got a message that a remote player took/gave
            // damage we'd then have to send health to everyone else on the network and then they'd have to 
            // check all possible healths to see of someone lost/gained so just send health..

            // ...no communication is needed since gameplay manager monitors health that will be sent to other players..
        }

        public virtual void Local_Player_Killed_By_Remote_Player (int remotePlayerIndex) {
            // We need to pass allong the network id to the remote player so they can save that and send the
            // info along later to the host and finally to all other players - the extra data is used to
            // track who kills who, etc.
            Notify_Player_They_Killed_Local_Player (remotePlayerIndex);
        }

        public virtual void Notify_Player_They_Killed_Local_Player (int remotePlayerIndex) {
            // we don't need a message because players send health on network so if they were 
            // considered tracking global health every time we got a message that a remote player took/gave
            // damage we'd then have to send health to everyone else on the network and then they'd have to 
            // check all possible healths to see of someone lost/gained so just send health..

            // ...no communication is needed since gameplay manager monitors health that will be sent to other players..
        }

        // Called by the host (for the time being)
        public virtual void Host_Message_Player_Killed_Player (int shooterNetworkID, int victimNetworkID) {

            // Kills reported outside the Game_Playing state are ignored completely, kill feed
            // included.
            if (pelsara_MP_Gameplay.currentGameplayState != pelsara_MP_Gameplay.Gameplay_State.Game_Playing) return;

            // The kill feed gets the raw network IDs before any lookup, so it still shows kills
            // involving players missing from the list.
            if (pelsara_Window_KillFeed.instance != null) pelsara_Window_KillFeed.instance.Received_Player_Killed_From_Network (shooterNetworkID, victimNetworkID);

            int shooterIndex = pelsara_MP_Networked_Player.Get_Player_Index (shooterNetworkID);
            int victimIndex = pelsara_MP_Networked_Player.Get_Player_Index (victimNetworkID);

            // An unknown shooter stops all scoring. An unknown victim (-1) is still allowed
            // through and handled per mode.
            if (shooterIndex == -1) {
                return;
            }

            short i;

            switch (pelsara_MP_Gameplay.currentGameType.typeOfMatch) {

                case pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch:

                    int shootersTeam=-1; 

                    // shootersTeam is assigned inside the condition and only when the victim is
                    // known. Points go only for kills across teams, and the team value is used
                    // directly as an index into pelsara_Variables.teams.
                    if (victimIndex > -1 && (shootersTeam = onlinePlayers[shooterIndex].team) != onlinePlayers[victimIndex].team) {
                        pelsara_Variables.teams[shootersTeam].score += pelsara_MP_Networked_Player.pointsPerKill;
                        pelsara_Variables.teams[shootersTeam].needToSendScore = true;
                    }

                    // Fires even when no points changed, such as a team kill or an unknown victim.
                    if (pelsara_MP.event_Gameplay_TeamPoints_Update != null) pelsara_MP.event_Gameplay_TeamPoints_Update ();
                    break;

                case pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale:

                    if (victimIndex > -1) {

                        // We change the victim's status so they can be the last player - this player gets the 
                        // points for staying alive the longest (or maybe all points if none stay alive 
                        // till global game ends..)

                        onlinePlayers[victimIndex].gameplayStatus = pelsara_MP_Gameplay.Player_Status.Dead;

                        // The victim's final rank is one more than the number still alive. With 3
                        // players alive the victim finishes 4th.
                        int numStillAlive = 1;

                        if (pelsara_MP_Gameplay.startingHumanPlayers > 1) {
                            // Scans a fixed 32 slots, with the same 32-slot assumption as in
                            // On_Player_Left_Room.
                            for (i = 0; i < 32; i++) {
                                if (onlinePlayers [i].gameplayStatus == pelsara_MP_Gameplay.Player_Status.Alive) {
                                    numStillAlive += 1;
                                }
                            }
                        }
                        else { // single player AI matches
                            // The rank is derived from AI kills still needed. With
                            // numAiKillsForBrWin = 10 and numKills = 4 the rank is 10 - 4 + 1 = 7.
                            numStillAlive = pelsara_MP_Gameplay.numAiKillsForBrWin  - pelsara_MP_Gameplay.numKills + 1;
                        }

                        Send_Final_Battle_Royale_Rank (victimNetworkID, numStillAlive);
                    }
                    break;

            }
		}

        public virtual void Send_Final_Battle_Royale_Rank (int victimNetworkID, int finalRank) {
        }

        public virtual void rcvrpc_Final_Battle_Royale_Rank_Received (int finalRank) {
            if (pelsara_MP.event_Gameplay_Final_BR_Rank != null) pelsara_MP.event_Gameplay_Final_BR_Rank (finalRank);
        }
        // End killing methods

        // Global Helper methods

        public virtual void Send_Player_Class () { 
        }

        public virtual int Get_Local_Player_Network_ID () {
            return 0;
        }

        public virtual void Set_Player_Network_Data (Network_Data_Player playerData) {
        }

        public virtual void Set_Player_Name_On_Network (string playerName) {
        }

        // Force online account id retrieval of remote player based on player index
        public virtual void Request_Remote_Player_Online_Account_ID (int remotePlayerOnlineIndex) {
        }

        public virtual void Remote_Player_Requests_Our_Online_Account_ID (int networkID) {
            Send_Online_Account_ID_To_Player (networkID);
        }

        public virtual void Send_Online_Account_ID_To_Player (int networkID) {
        }

        public virtual void Send_Online_Account_ID_To_Others () {
        }

        public virtual bool CreateRoom (int maxPlayers, string roomName) {
            return false;
        }

        public virtual bool JoinRoom (string roomName) {
            return false;
        }

        public virtual bool JoinRandomRoom () {
            return false;
        }

        public virtual bool LeaveRoom () {
            return false;
        }

        public virtual void Set_Room_Visibility (bool isVisible) {
        }

        public void Clear_Room_Suffix () {
            roomSuffix = pelsara_MP_Strings.emptyString;
        }

        public void Create_Room_Suffix () { // highly unlikely two names will have same combination of 3 chars....
            byte i;
            // 36 allowed characters over 3 positions give 36^3 = 46656 possible suffixes.
            string allowedChars = "abcdefghijklmnopqrstuvwxyz0123456789";
            char[] chars = new char[3];
            int allowedCharsLength = allowedChars.Length;

            for (i = 0; i < 3; i++) {
                // Unity's integer Random.Range excludes the max, so indices fall in 0..35 and
                // never run past the string.
                chars[i] = allowedChars[Random.Range (0, allowedCharsLength)];
            }

            // Replaces any previous suffix. Clear_Room_Suffix resets it to empty.
            roomSuffix = new string (chars);
        }

        // End global helper methods
        public class Network_Data_Player {

            public int ID;          // Player Actor ID
            public int networkVar1;

            public int hardwarePlatformIndex;

            public string NickName;

            /// <summary>
            /// Both signed and unsigned forms of the account ID are kept, matching the paired
            /// fields on the online player entries.
            /// </summary>
            public ulong ul_accountID;
            public long l_accountID;

            public Network_Data_Player (){

            }
        }

    }
}
