/*
 * Connects Photon PUN to the game's multiplayer layer: it starts the client in offline mode, turns
 * Photon connection, lobby and room callbacks into calls on pelsara_MP_Networking, and keeps a
 * static list of lobby rooms. Raw events come in through OnEventRaised, which publishes the
 * payload in pelsara_MP_Networking.data and then fires its message event. Outgoing events read the
 * static messageContent, deliveryOptions and sendOptions, which a caller must set before calling
 * Send_Network_Message. The PunRPC methods unpack remote calls, map the sender's actor number to a
 * player index where needed, and forward to pelsara_MP_Networked_Player, pelsara_MP_Networking or
 * pelsara_MP_Gameplay.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;
using Photon.Realtime;

namespace MelriVia
{
    public class pelsara_Photon : MonoBehaviourPunCallbacks, IInRoomCallbacks
    {
        /// <summary>
        /// Set in Awake; being static, it points at whichever component woke most recently.
        /// </summary>
        public static pelsara_Photon instance;
        /// <summary>
        /// The eight values run from 0 to 7, which fits the eight channels set in Awake.
        /// </summary>
        public enum Sequence_Channel : int
        {
            Stats,
            SpawnPoints,
            Crates,
            Pickups,
            Player,
            GamePlay,
            InGameInfo,
            AI
        }

        /// <summary>
        /// Static, so it outlives this component; OnRoomListUpdate patches it and OnJoinedLobby
        /// empties it.
        /// </summary>
        public static List<RoomInfo> mpRoomList = new List<RoomInfo>();

        /// <summary>
        /// Every send uses whatever these hold at that moment, so set all three before each
        /// Send_Network_Message.
        /// </summary>
        public static RaiseEventOptions deliveryOptions;
        public static SendOptions sendOptions;
        public static object[] messageContent;

        // Caches to avoid per-call allocations
        private Hashtable playerCustomProperties;
        /// <summary>
        /// Holds the array object the static field refers to when Awake runs; if that field later
        /// gets a new array, this reference still points at the old one.
        /// </summary>
        private pelsara_MP_Networked_Player.Network_Player[] onlinePlayers;

        private void Awake()
        {
            instance = this;
            // Offline mode lets PhotonNetwork calls run locally with no server;
            // OnConnectedToMaster checks this flag so it does not join a lobby while offline.
            PhotonNetwork.OfflineMode = true;
            PhotonNetwork.NetworkingClient.LoadBalancingPeer.ChannelCount = 8;

            onlinePlayers = pelsara_MP_Networked_Player.onlinePlayers;
            playerCustomProperties = new Hashtable();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            pelsara_MP.command_Load_MP_Scene += On_Load_Scene_Message;
            // Subscribing here and removing in OnDisable keeps a disabled component from handling
            // events; both lists of handlers must stay matched.
            PhotonNetwork.NetworkingClient.EventReceived += OnEventRaised;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            pelsara_MP.command_Load_MP_Scene -= On_Load_Scene_Message;
            PhotonNetwork.NetworkingClient.EventReceived -= OnEventRaised;
        }

        private void On_Load_Scene_Message(int sceneID)
        {
            // Pausing dispatch keeps incoming events and RPCs queued while the scene changes, so
            // objects being torn down do not handle them; this class does not turn it back on.
            PhotonNetwork.IsMessageQueueRunning = false;
        }

        public void Send_Network_Message(int messageID)
        {
            // The ID is cast to byte, so 300 becomes 44, and IDs from 200 to 255 are dropped on
            // the receiving side by OnEventRaised.
            PhotonNetwork.RaiseEvent((byte)messageID, messageContent,
                                     deliveryOptions, sendOptions);
        }

        public void OnEventRaised(EventData eventCode)
        {
            // Photon reserves event codes 200 and up for its own internal events.
            if (eventCode.Code > 199)
                return;

            // The payload is published before the invoke so handlers read the current event from
            // this field; the cast needs an object[] payload.
            pelsara_MP_Networking.data = (object[])eventCode.CustomData;
            try
            {
                pelsara_MP_Networking.event_Network_Message
                    .Invoke(eventCode.Code, eventCode.Sender);
            }
            catch
            {
                // Invoking a null handler throws, and this catch then installs
                // Discard_Message_Handler unless the state is Disconnected or Disconnecting, so
                // later events no longer go through the exception path. An exception from a
                // non-null handler is swallowed and changes nothing.
                if (pelsara_MP_Networking.event_Network_Message == null)
                {
                    switch (pelsara_MP_Networking.networkState)
                    {
                        case pelsara_MP.Network_State.Disconnected:
                        case pelsara_MP.Network_State.Disconnecting:
                            break;
                        default:
                            pelsara_MP_Networking.event_Network_Message =
                                pelsara_MP_Networking.instance.Discard_Message_Handler;
                            break;
                    }
                }
            }
        }

        // ---------------------------
        // Connection / Join Logic
        // ---------------------------

        public override void OnConnected()
        {
            base.OnConnected();
            // Reuse cached Hashtable
            playerCustomProperties[pelsara_MP.customPropertyPSNID] = (long)pelsara_MP.ul_accountID;
            playerCustomProperties[pelsara_MP.customPropertyPlatform] =
                (byte)pelsara_MP_Networked_Player.localPlayerHardwarePlatformIndex;
            // The reused table always carries the same two keys, so each new connection overwrites
            // both values.
            PhotonNetwork.LocalPlayer.SetCustomProperties(playerCustomProperties);

            pelsara_MP_Networking.instance.On_Connected_To_Network();
        }

        public override void OnConnectedToMaster()
        {
            // Offline mode also raises this callback, so the lobby is joined only on a real
            // connection.
            if (!PhotonNetwork.OfflineMode)
            {
                base.OnConnectedToMaster();
                PhotonNetwork.JoinLobby();
            }
        }

        public override void OnMasterClientSwitched(Player newMasterClient)
        {
            base.OnMasterClientSwitched(newMasterClient);
            // Passes true only when the new master client is the local player.
            pelsara_Manager_MP.instance.Host_Changed(
                newMasterClient == PhotonNetwork.LocalPlayer);
        }

        public override void OnCreatedRoom()
        {
            base.OnCreatedRoom();
            pelsara_MP_Networking.instance.On_Room_Create_Succeeded();
        }

        public override void OnJoinedRoom()
        {
            base.OnJoinedRoom();
            pelsara_MP.currentRoomName = PhotonNetwork.CurrentRoom.Name;
            pelsara_MP_Networking.instance.On_Room_Join_Succeeded();
        }

        public override void OnDisconnected(DisconnectCause cause)
        {
            base.OnDisconnected(cause);
            // The Connecting check comes first, so any disconnect during connection counts as a
            // failure to connect, whatever its cause.
            if (pelsara_MP_Networking.networkState == pelsara_MP.Network_State.Connecting)
            {
                pelsara_MP_Networking.instance.On_Failed_To_Connect_To_Network();
            }
            else if (cause == DisconnectCause.DisconnectByClientLogic)
            {
                pelsara_MP_Networking.instance.On_Disconnected_From_Network_By_Player_Choice();
            }
            else
            {
                pelsara_MP_Networking.instance.On_Disconnected_From_Network_Due_To_Error();
            }
            // Returning to offline mode lets later PhotonNetwork calls keep running without a
            // server.
            PhotonNetwork.OfflineMode = true;
        }

        public override void OnJoinRandomFailed(short returnCode, string message)
        {
            base.OnJoinedRoom();
            pelsara_MP_Networking.instance.On_Room_Join_Failed();
        }

        public override void OnCreateRoomFailed(short returnCode, string message)
        {
            base.OnCreateRoomFailed(returnCode, message);
            pelsara_MP_Networking.instance.On_Room_Create_Failed();
        }

        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            base.OnRoomListUpdate(roomList);
            foreach (RoomInfo info in roomList)
            {
                // Each update is a delta keyed by room name. A known room is removed and re-added
                // with its new info unless it is marked RemovedFromList. For example, a room whose
                // player count changed is replaced, a closed room is dropped, and a new room is
                // simply added.
                int index = mpRoomList.FindIndex(r => r.Name == info.Name);
                if (index != -1)
                    mpRoomList.RemoveAt(index);
                if (!info.RemovedFromList)
                    mpRoomList.Add(info);
            }
        }

        public override void OnJoinedLobby()
        {
            // Cleared before the base call, so the list is rebuilt only from the updates that
            // follow this join.
            mpRoomList.Clear();
            base.OnJoinedLobby();
            pelsara_MP_Networking.instance.On_Joined_Lobby();
        }

        public override void OnLeftLobby()
        {
            base.OnLeftLobby();
            pelsara_MP_Networking.instance.On_Left_Lobby();
        }

        public override void OnLeftRoom()
        {
            base.OnLeftRoom();
            pelsara_MP_Networking.instance.On_Left_Room();
        }

        public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
        {
            base.OnRoomPropertiesUpdate(propertiesThatChanged);
            // Intentionally empty
        }

        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            // Intentionally empty
        }

        private pelsara_MP_Networking.Network_Data_Player tempPlayerData
            = new pelsara_MP_Networking.Network_Data_Player();

        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            tempPlayerData.ID               = newPlayer.ActorNumber;
            tempPlayerData.NickName         = newPlayer.NickName;
            // Unboxing needs the properties stored as long and byte, as OnConnected writes them; a
            // missing key gives null, and the unbox then throws. The round trip keeps the value: a
            // ulong of 18446744073709551615 travels as long -1 and comes back unchanged.
            tempPlayerData.l_accountID      = (long)newPlayer.CustomProperties[pelsara_MP.customPropertyPSNID];
            tempPlayerData.ul_accountID     = (ulong)tempPlayerData.l_accountID;
            tempPlayerData.hardwarePlatformIndex =
                (byte)newPlayer.CustomProperties[pelsara_MP.customPropertyPlatform];

            // PlayerListOthers excludes the local player, so this is the number of remote players
            // after the join.
            pelsara_MP_Networking.instance.On_Player_Joined_Room(
                tempPlayerData,
                PhotonNetwork.PlayerListOthers.Length
            );
        }

        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            // Same count as on join, taken after the leaving player is gone.
            pelsara_MP_Networking.instance.On_Player_Left_Room(
                otherPlayer.ActorNumber,
                PhotonNetwork.PlayerListOthers.Length
            );
        }

        // ---------------------------
        // Network RPCs
        // ---------------------------

        [PunRPC]
        public void Set_Player_Class(byte playerClass,
                                     byte playerCharacter,
                                     int viewID,
                                     byte playerRank,
                                     bool isVrPlayer,
                                     long accountID,
                                     byte hardwarePlatform,
                                     byte partyID,
                                     byte playerGameStatus,
                                     Vector3 position,
                                     Vector3 rotAngles,
                                     PhotonMessageInfo info)
        {
            // Maps the sender's actor number to a player slot; an unknown sender gives -1 and the
            // call is dropped.
            int networkID = pelsara_MP_Networked_Player.Get_Player_Index(info.Sender.ActorNumber);
            if (networkID == -1)
                return;

            // Clamp rank
            playerRank = (byte)((playerRank < 23)
                                ? playerRank
                                : 0);

            // The rank has already been limited by the step above: 22 passes unchanged, while 23
            // or 200 becomes 0. The rotation travels as Euler angles and is rebuilt here as a
            // Quaternion.
            pelsara_MP_Networked_Player.Receive_Remote_Player_Data(
                networkID,
                playerClass, playerCharacter, playerRank, viewID,
                isVrPlayer, accountID, hardwarePlatform, partyID,
                (pelsara_MP_Gameplay.Player_Status)playerGameStatus,
                position, Quaternion.Euler(rotAngles)
            );

            // The reply goes only to the player who sent this call.
            photonView.RPC("rpc_Request_For_Vehicle_Status_From_New_Player",
                           info.Sender);
        }

        [PunRPC]
        public void Receive_Player_Data_From_Remote_Player(byte teamID,
                                                           byte squadID,
                                                           float posX,
                                                           float posY,
                                                           float posZ,
                                                           float rotY,
                                                           byte playerRank,
                                                           float playerMatchTime,
                                                           short partyID,
                                                           PhotonMessageInfo info)
        {
            // The player is identified by the sender in info, not by anything in the arguments.
            pelsara_MP_Networking.instance.rcvrpc_Receive_Player_Data_From_Remote_Player(
                info.Sender.ActorNumber, teamID, squadID,
                posX, posY, posZ, rotY, playerRank,
                playerMatchTime, partyID
            );
        }

        [PunRPC]
        public void rpc_Remote_Player_Requests_Local_Player_Info(PhotonMessageInfo info)
        {
            pelsara_MP_Networking.instance.Send_Local_Player_Data_To_Remote_Player(
                info.Sender.ActorNumber
            );
        }

        [PunRPC]
        public void Receive_Player_Secondary_Weapon(byte weaponID,
                                                    PhotonMessageInfo info)
        {
            pelsara_MP_Networking.instance.rcvrpc_Receive_Player_Secondary_Weapon(
                info.Sender.ActorNumber, weaponID
            );
        }

        [PunRPC]
        public void Receive_Player_Equipment(byte equipment,
                                             PhotonMessageInfo info)
        {
            pelsara_MP_Networking.instance.rcvrpc_Receive_Player_Equipment(
                info.Sender.ActorNumber, equipment
            );
        }

        [PunRPC]
        public void Receive_Player_Team_From_Host(int networkID,
                                                  byte newTeam,
                                                  byte newSquad)
        {
            // Unlike the other handlers, the target player comes from the arguments rather than
            // from the sender, so one call can change any player's team and squad.
            pelsara_MP_Networking.instance.rcvrpc_Receive_Player_Team_From_Host(
                networkID, newTeam, newSquad
            );
        }

        [PunRPC]
        public void rpc_Receive_Team_Score(byte teamID, int score)
        {
            // teamID is a byte and cannot be negative, so only the upper bound is checked; with
            // two teams, a teamID of 2 is ignored.
            if (teamID < pelsara_Variables.teams.Length)
            {
                pelsara_Variables.teams[teamID].score = score;
            }
        }

        [PunRPC]
        public void Request_For_New_Player_Info(PhotonMessageInfo info)
        {
            pelsara_MP_Networking.instance.Player_Requests_Starting_Info_From_Host(
                info.Sender.ActorNumber
            );
        }

        [PunRPC]
        public void rpc_Receive_Online_Account_ID(long accountID,
                                                  PhotonMessageInfo info)
        {
            pelsara_MP_Networking.instance.rcvrpc_Receive_Online_Account_ID(
                info.Sender.ActorNumber, accountID
            );
        }

        [PunRPC]
        public void rpc_Receive_Request_For_Online_Account_ID(PhotonMessageInfo info)
        {
            pelsara_MP_Networking.instance.Remote_Player_Requests_Our_Online_Account_ID(
                info.Sender.ActorNumber
            );
        }

        [PunRPC]
        public void rpc_Player_Respawning(byte playerClass,
                                          byte playerCharacter,
                                          int viewID,
                                          byte playerRank,
                                          bool isVrPlayer,
                                          Vector3 position,
                                          Vector3 rotAngles,
                                          PhotonMessageInfo info)
        {
            int networkID = pelsara_MP_Networked_Player.Get_Player_Index(info.Sender.ActorNumber);
            if (networkID == -1)
                return;

            // Same rank limit as Set_Player_Class: values from 0 to 22 are kept and anything
            // higher becomes 0.
            playerRank = (byte)((playerRank < 23)
                                ? playerRank
                                : 0);

            pelsara_MP_Networked_Player.Remote_Player_Spawn(
                networkID,
                playerClass, playerCharacter, playerRank,
                viewID, isVrPlayer, position, Quaternion.Euler(rotAngles)
            );
        }

        [PunRPC]
        public void rpc_Request_For_Vehicle_Status_From_New_Player()
        {
            // Intentionally empty
        }

        [PunRPC]
        public void Receive_Current_Time_From_Host(float newTime)
        {
            // Updates both the shared match clock and the local player's stored match time.
            pelsara_MP_Gameplay.timeLeftInMatch = newTime;
            pelsara_MP_Networked_Player.Set_Local_Player_Match_Time(newTime);
        }

        [PunRPC]
        public void rpc_Player_Hardware_Changed(byte hardwarePlatform,
                                                PhotonMessageInfo info)
        {
            // Same actor-to-slot lookup as the other handlers; unknown senders are ignored.
            int networkID = pelsara_MP_Networked_Player.Get_Player_Index(info.Sender.ActorNumber);
            if (networkID == -1)
                return;

            pelsara_MP_Networked_Player.Receive_Remote_Player_Hardware_Index_Change(
                networkID, hardwarePlatform
            );
        }

        [PunRPC]
        public void rpc_Round_Over(PhotonMessageInfo info)
        {
            pelsara_MP_Networking.instance.rcvrpc_Round_Over();
        }

        [PunRPC]
        public void rpc_Receive_Match_Winner(int networkID)
        {
            pelsara_MP_Networking.instance.rcvrpc_rpc_Receive_Match_Winner(networkID);
        }

        [PunRPC]
        public void rpc_Load_Level(byte levelID)
        {
            pelsara_MP_Networking.instance.rcvrpc_rpc_Receive_Level_To_Load(levelID);
        }

        [PunRPC]
        public void rpc_Player_Killed_Me(int shooterNetworkID,
                                         PhotonMessageInfo info)
        {
            // The host handler gets the shooter from the arguments and the victim from the sender.
            pelsara_MP_Networking.instance.Host_Message_Player_Killed_Player(
                shooterNetworkID,
                info.Sender.ActorNumber
            );
        }

        [PunRPC]
        public void rpc_You_Killed_Me(PhotonMessageInfo info)
        {
            // The sender is the victim here, so the local player is the one credited with the
            // kill.
            pelsara_MP_Gameplay.instance.Local_Player_Killed_Remote_Player(
                info.Sender.ActorNumber
            );
        }

        [PunRPC]
        public void rpc_Receive_Your_Final_Battle_Royale_Rank(byte finalRank,
                                                               PhotonMessageInfo info)
        {
            pelsara_MP_Networking.instance.rcvrpc_Final_Battle_Royale_Rank_Received(finalRank);
        }
    }
}
