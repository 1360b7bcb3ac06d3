/*
 * Connects a multiplayer session through Photon PUN and carries the game's networking calls to it:
 * connecting and disconnecting, room search, creation and properties, player roster sync, and
 * per-player messages. Most one-off requests go out as PhotonView RPCs to a chosen Photon Player,
 * to the master client or to a receiver group. Stats, scores and pings go instead through
 * pelsara_Photon: a sender first writes that class's static deliveryOptions, sendOptions and
 * messageContent, then calls Send_Network_Message, so those three must be set right before each
 * send. Incoming coded messages arrive in Message_Handler, which fills the shared onlinePlayers
 * entries or passes unknown codes to the game-specific handler. Start_Netwokring attaches the
 * message handler and the scene-load hooks, and Stop_Networking and the failure callbacks detach
 * them again.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

namespace MelriVia
{
	/// <summary>
	/// Several methods share the scratch fields tempPlayer and tempPlayerData and the reusable
	/// message arrays, so their contents are only valid until the next call that writes them.
	/// </summary>
	public class pelsara_MP_Networking_Photon : pelsara_MP_Networking
	{
		[HideInInspector]
		public PhotonView photonView;

		/// <summary>
		/// Properties of the room this client creates; CreateRoom passes them in, and
		/// Set_Room_Properties and Update_Room_Properties_For_New_Match write into them.
		/// </summary>
		public ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();

		/// <summary>
		/// Expected-property filters for JoinRandomRoom, one table per kind of match;
		/// Set_Room_Search_Properties writes only the cross-play key into each of them.
		/// </summary>
		public ExitGames.Client.Photon.Hashtable RoomPropertiesSearchForCoOp = new ExitGames.Client.Photon.Hashtable();
		public ExitGames.Client.Photon.Hashtable RoomPropertiesSearchForBattleRoyale = new ExitGames.Client.Photon.Hashtable();
		public ExitGames.Client.Photon.Hashtable RoomPropertiesSearchForTeamModes = new ExitGames.Client.Photon.Hashtable();

		/// <summary>
		/// Points at one of the three search tables; Start_Netwokring resets it to the team-mode
		/// table and Set_Room_Properties switches it by match type.
		/// </summary>
		ExitGames.Client.Photon.Hashtable currentSearchProperties;

		/// <summary>
		/// A single instance refilled for each player that Update_Player_Data_From_Network or
		/// Player_Not_Found_And_Need_To_Add passes to Add_Player.
		/// </summary>
		private pelsara_MP_Networking.Network_Data_Player tempPlayerData = new pelsara_MP_Networking.Network_Data_Player();

		Player tempPlayer;

		/// <summary>
		/// Cached so the keep-alive coroutine does not build a new wait object on every loop pass.
		/// </summary>
		WaitForSeconds waitFor30Sec = new WaitForSeconds(30.0f);

		/// <summary>
		/// Set on scene load start and cleared on load finish; Keep_Connection_Alive keeps pinging
		/// only while it is true.
		/// </summary>
		bool waitingForSceneLoad;

		RaiseEventOptions deliveryOptionsAll;
		RaiseEventOptions deliveryOptionsOthers;
		/// <summary>
		/// Its one-slot TargetActors array is overwritten with the target's actor number before
		/// each directed send.
		/// </summary>
		RaiseEventOptions deliveryOptionsSpecificPlayer;
		RaiseEventOptions deliveryOptionsMaster;

		SendOptions sendOptionsUnreliableStats;
		SendOptions sendOptionsUnreliablePlayer;
		SendOptions sendOptionsReliableStats;

		/// <summary>
		/// Payload arrays are built once and their slots overwritten before each send, so a new
		/// send replaces whatever the previous one wrote.
		/// </summary>
		object[] messageContent1Byte;
		object[] messageContent_Int_Int;
		object[] messageContent_Int;
		object[] messageContent_stats;

		protected override void Awake()
		{
			base.Awake();
			deliveryOptionsAll = new RaiseEventOptions { Receivers = ReceiverGroup.All, CachingOption = EventCaching.DoNotCache };
			deliveryOptionsOthers = new RaiseEventOptions { Receivers = ReceiverGroup.Others, CachingOption = EventCaching.DoNotCache };
			// In Photon, a non-null TargetActors takes precedence over the Receivers group, so
			// events sent with these options reach only the listed actor.
			deliveryOptionsSpecificPlayer = new RaiseEventOptions { Receivers = ReceiverGroup.Others, CachingOption = EventCaching.DoNotCache, TargetActors = new int[1] {0} };
			deliveryOptionsMaster = new RaiseEventOptions { Receivers = ReceiverGroup.MasterClient, CachingOption = EventCaching.DoNotCache };

			// Player data goes out unreliably on channel 4, while stats use channel 0, reliably
			// for final results and unreliably for periodic updates.
			sendOptionsUnreliablePlayer = new SendOptions { Reliability = false, Channel = 4 };
			sendOptionsUnreliableStats = new SendOptions { Reliability = false, Channel = 0 }; // ch 0 for stats
			sendOptionsReliableStats = new SendOptions { Reliability = true, Channel = 0 };

			messageContent1Byte = new object[1] { (byte)0 };
			messageContent_Int = new object[1] { 0 };
			messageContent_Int_Int = new object[2] { 0, 0 };
			messageContent_stats = new object[6] { 0, 0, 0, 0, 0, 0 };

			// Until Start_Netwokring attaches Message_Handler, incoming coded messages go to the
			// discard handler.
			event_Network_Message = Discard_Message_Handler;
			event_Network_Message_Game_Specific = Discard_Message_Handler;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Points both events back at the discard handler so nothing routes into this destroyed
			// component.
			event_Network_Message = Discard_Message_Handler;
			event_Network_Message_Game_Specific = Discard_Message_Handler;

			// Removes the scene hooks that Start_Netwokring added; removing a handler that is not
			// attached does nothing.
			pelsara_Manager_Scene.event_Scene_Load_Start -= On_Scene_Load_Start;
			pelsara_Manager_Scene.event_Scene_Load_Finished -= On_Scene_Load_Finish;
		}

		public override void Request_Remote_Player_Online_Account_ID(int playerIndex)
		{
			// Returns without sending when the index is out of range or that player is no longer
			// in the room.
			if ((tempPlayer = Get_Photon_Player_By_OnlineIndex(playerIndex)) != null)
			{
				photonView.RPC("rpc_Receive_Request_For_Online_Account_ID", tempPlayer);
			}
		}

		public override void Ask_Host_For_Starting_Info()
		{
			photonView.RPC("Request_For_New_Player_Info", PhotonNetwork.MasterClient);
		}

		public override void Host_Sends_Player_Team(int networkID, int newTeam, int newSquad)
		{
			// Team and squad are sent as bytes, so they must stay within 0 to 255; a value of 300,
			// for example, would arrive as 44.
			photonView.RPC("Receive_Player_Team_From_Host", RpcTarget.All, networkID, (byte)newTeam, (byte)newSquad);
		}

		/// <summary>
		/// Sends one RPC per team, each carrying the team index as a byte and that team's score;
		/// playerIndex must be a valid index into PhotonNetwork.PlayerList.
		/// </summary>
		public override void Host_Sends_Player_Team_Scores(int playerIndex)
		{
			tempPlayer = PhotonNetwork.PlayerList[playerIndex];
			for (int i = 0; i < pelsara_Team_Manager.instance.numTeams; i++)
			{
				photonView.RPC("rpc_Receive_Team_Score", tempPlayer, (byte)i, pelsara_Team_Manager.instance.teams[i].score);
			}
		}

		public override void Host_Sends_Player_Current_Time(int playerIndex)
		{
			photonView.RPC("Receive_Current_Time_From_Host", PhotonNetwork.PlayerList[playerIndex], pelsara_MP_Gameplay.timeLeftInMatch);
		}

		public override void Send_Round_Over_Message()
		{
			photonView.RPC("rpc_Round_Over", RpcTarget.All);
		}

		public override void On_Disconnected_From_Network_Due_To_Error()
		{
			base.On_Disconnected_From_Network_Due_To_Error();
			pelsara_Manager_Scene.event_Scene_Load_Start -= On_Scene_Load_Start;
			pelsara_Manager_Scene.event_Scene_Load_Finished -= On_Scene_Load_Finish;
		}

		public override void On_Failed_To_Connect_To_Network()
		{
			base.On_Failed_To_Connect_To_Network();
			pelsara_Manager_Scene.event_Scene_Load_Start -= On_Scene_Load_Start;
			pelsara_Manager_Scene.event_Scene_Load_Finished -= On_Scene_Load_Finish;
		}

		public override void Start_Netwokring()
		{
			base.Start_Netwokring();

			// Incoming coded messages are handled only from here until Stop_Networking swaps the
			// discard handler back in.
			event_Network_Message = Message_Handler;

			currentSearchProperties = RoomPropertiesSearchForTeamModes;

			PhotonNetwork.LocalPlayer.NickName = pelsara_MP.currentPlayerName;
			// Connects only when not online or when still in offline mode; an existing online
			// connection is reused and marked Connected right away.
			if (!PhotonNetwork.IsConnected || PhotonNetwork.OfflineMode)
			{
				networkState = pelsara_MP.Network_State.Connecting;
				PhotonNetwork.AutomaticallySyncScene = false;
				PhotonNetwork.KeepAliveInBackground = 120.0f; // keep connection alive in background for 2 min before disconnect
				// The disconnect timeout is set before connecting so that it applies to this
				// connection.
				PhotonNetwork.NetworkingClient.LoadBalancingPeer.DisconnectTimeout = 65535;
				PhotonNetwork.OfflineMode = false;
				// Photon matches players only with others using the same AppVersion, so the game
				// version must be set before ConnectUsingSettings.
				PhotonNetwork.PhotonServerSettings.AppSettings.AppVersion = pelsara_MP.GAME_VERSION;
				PhotonNetwork.ConnectUsingSettings();
			}
			else
			{
				networkState = pelsara_MP.Network_State.Connected;
			}
			// Each hook is removed before it is added so repeated Start_Netwokring calls leave
			// exactly one subscription each.
			pelsara_Manager_Scene.event_Scene_Load_Start -= On_Scene_Load_Start;
			pelsara_Manager_Scene.event_Scene_Load_Start += On_Scene_Load_Start;
			pelsara_Manager_Scene.event_Scene_Load_Finished -= On_Scene_Load_Finish;
			pelsara_Manager_Scene.event_Scene_Load_Finished += On_Scene_Load_Finish;

			// Resumes Photon's dispatch of incoming messages and RPCs, which stays paused while
			// this flag is false.
			PhotonNetwork.IsMessageQueueRunning = true;
		}

		public override void Stop_Networking()
		{
			base.Stop_Networking();

			event_Network_Message = Discard_Message_Handler;

			// Nothing is sent when already offline or in offline mode; only the handlers are
			// detached.
			if (PhotonNetwork.IsConnected && !PhotonNetwork.OfflineMode)
			{
				networkState = pelsara_MP.Network_State.Disconnecting;
				if (PhotonNetwork.InRoom)
				{
					// Leaving the room first and disconnecting one frame later via
					// WaitToDisconnect gives the leave request a frame to go out before the
					// connection closes.
					PhotonNetwork.LeaveRoom();
					StartCoroutine(WaitToDisconnect());
				}
				else
				{
					PhotonNetwork.Disconnect();
				}
			}

			pelsara_Manager_Scene.event_Scene_Load_Start -= On_Scene_Load_Start;
			pelsara_Manager_Scene.event_Scene_Load_Finished -= On_Scene_Load_Finish;
		}

		public override void Set_Player_Name_On_Network(string playerName)
		{
			PhotonNetwork.LocalPlayer.NickName = playerName;
		}

		IEnumerator WaitToDisconnect()
		{
			yield return null;
			PhotonNetwork.Disconnect();
		}

		public void On_Scene_Load_Start()
		{
			waitingForSceneLoad = true;
			// Each load start runs its own keep-alive coroutine; it ends once On_Scene_Load_Finish
			// clears the flag.
			StartCoroutine(Keep_Connection_Alive());
		}

		public void On_Scene_Load_Finish()
		{
			waitingForSceneLoad = false;
		}

		IEnumerator Keep_Connection_Alive()
		{
			// The send settings are written once, before the first wait, and reused by every ping
			// in the loop.
			messageContent_Int_Int[0] = 0; messageContent_Int_Int[1] = 0;
			pelsara_Photon.deliveryOptions = deliveryOptionsAll;
			pelsara_Photon.sendOptions = sendOptionsReliableStats;
			pelsara_Photon.messageContent = messageContent_Int_Int;

			// The first ping goes out only after 30 seconds, so a load that ends sooner sends
			// none; a 75 second load sends pings at 30 and 60 seconds and exits on the check at
			// 90.
			yield return waitFor30Sec;

			while (waitingForSceneLoad)
			{
				Send_Network_Message((int)pelsara_MP_Networking.Network_codes.client_alive_ping);
				yield return waitFor30Sec;
			}
		}

		/// <summary>
		/// Reads the payload from the inherited data array, whose slots must match the sender's
		/// layout, such as six ints for stats or networkID then score for a final score.
		/// </summary>
		public override void Message_Handler(int messageID, int senderID)
		{
			int index = -1;
			switch (messageID)
			{
				case (int)Network_codes.receive_stats:
					// senderID is a Photon actor number; Get_Player_Index maps it to a slot in
					// onlinePlayers, or a negative value for an unknown sender.
					index = pelsara_MP_Networked_Player.Get_Player_Index(senderID);

					// Once round-over stats have arrived for a player, later periodic stats from
					// that player are dropped so they cannot overwrite the final values.
					if (index < 0 || onlinePlayers[index].finalStatsReceived)
					{
						return;
					}

					onlinePlayers[index].stats[0] = (int)data[0];
					onlinePlayers[index].stats[1] = (int)data[1];
					onlinePlayers[index].stats[2] = (int)data[2];
					onlinePlayers[index].stats[3] = (int)data[3];
					onlinePlayers[index].stats[4] = (int)data[4];
					onlinePlayers[index].stats[5] = (int)data[5];

					break;
				case (int)Network_codes.receive_stats_round_over:
					index = pelsara_MP_Networked_Player.Get_Player_Index(senderID);

					if (index < 0)
					{
						return;
					}

					onlinePlayers[index].stats[0] = (int)data[0];
					onlinePlayers[index].stats[1] = (int)data[1];
					onlinePlayers[index].stats[2] = (int)data[2];
					onlinePlayers[index].stats[3] = (int)data[3];
					onlinePlayers[index].stats[4] = (int)data[4];
					onlinePlayers[index].stats[5] = (int)data[5];

					// Marks these stats as final, which makes the receive_stats case ignore that
					// player from now on.
					onlinePlayers[index].finalStatsReceived = true;
					break;
				case (int)pelsara_MP_Networking.Network_codes.receive_final_score:
					pelsara_MP_Networked_Player.Receive_Player_Final_Score((int)data[0], (int)data[1]);

					break;
				case (int)pelsara_MP_Networking.Network_codes.receive_score_count:
					pelsara_MP_Networked_Player.Receive_Score_Count((int)data[0]);

					break;
				case (int)pelsara_MP_Networking.Network_codes.receive_winning_player:
					pelsara_MP_Networked_Player.Receive_Winning_Player((int)data[0]);

					break;
				// Pings and pongs only keep traffic flowing during loads and need no handling.
				case (int)pelsara_MP_Networking.Network_codes.client_alive_ping:
				case (int)pelsara_MP_Networking.Network_codes.client_alive_pong:
					//do nothing
					break;
				default:
					// Every code not listed above goes to the game-specific handler, which is the
					// discard handler unless something else assigns it.
					event_Network_Message_Game_Specific(messageID, senderID);
					break;
			}
		}

		public override void Send_Network_Message(int messageID)
		{
			// The static delivery, send and content settings on pelsara_Photon must already be
			// written by the caller before this forwards the code.
			pelsara_Photon.instance.Send_Network_Message(messageID);
		}

		public override void Send_Message_Receive_Player_Party_ID()
		{
			// The party ID is sent as one byte, so only values 0 to 255 arrive intact.
			messageContent1Byte[0] = (byte)pelsara_MP.localPlayerPartyID;

			pelsara_Photon.deliveryOptions = deliveryOptionsOthers;
			pelsara_Photon.sendOptions = sendOptionsUnreliablePlayer;
			pelsara_Photon.messageContent = messageContent1Byte;

			Send_Network_Message((int)pelsara_MP_Networking.Network_codes.receive_player_party_id);
		}

		public override void Send_Message_Player_Final_Score_From_Host(int networkID, int score)
		{
			messageContent_Int_Int[0] = networkID; messageContent_Int_Int[1] = score;
			pelsara_Photon.deliveryOptions = deliveryOptionsAll;
			pelsara_Photon.sendOptions = sendOptionsReliableStats;
			pelsara_Photon.messageContent = messageContent_Int_Int;

			Send_Network_Message((int)pelsara_MP_Networking.Network_codes.receive_final_score);
		}

		public override void Send_Message_Number_Of_Scores_Sent(int count)
		{
			messageContent_Int[0] = count;
			pelsara_Photon.deliveryOptions = deliveryOptionsAll;
			pelsara_Photon.sendOptions = sendOptionsReliableStats;
			pelsara_Photon.messageContent = messageContent_Int;

			Send_Network_Message((int)pelsara_MP_Networking.Network_codes.receive_score_count);
		}

		public override void Send_Message_Winning_Player(int networkID)
		{
			messageContent_Int[0] = networkID;
			pelsara_Photon.deliveryOptions = deliveryOptionsAll;
			pelsara_Photon.sendOptions = sendOptionsReliableStats;
			pelsara_Photon.messageContent = messageContent_Int;

			Send_Network_Message((int)pelsara_MP_Networking.Network_codes.receive_winning_player);
		}

		/// <summary>
		/// Round-over stats go reliably to every other player, and receivers mark them final as
		/// Message_Handler shows.
		/// </summary>
		public override void Send_Message_Player_Stats_Round_Over()
		{
			// Copies the local player's six stats into the shared payload; localPlayerOnlineIndex
			// must be a valid slot in onlinePlayers.
			messageContent_stats[0] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[0];
			messageContent_stats[1] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[1];
			messageContent_stats[2] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[2];
			messageContent_stats[3] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[3];
			messageContent_stats[4] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[4];
			messageContent_stats[5] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[5];

			pelsara_Photon.deliveryOptions = deliveryOptionsOthers;
			pelsara_Photon.sendOptions = sendOptionsReliableStats;
			pelsara_Photon.messageContent = messageContent_stats;

			Send_Network_Message((int)Network_codes.receive_stats_round_over);
		}

		/// <summary>
		/// Periodic stats use the unreliable stats channel, so a lost update is simply replaced by
		/// the next one.
		/// </summary>
		public override void Send_Message_Player_Stats()
		{
			messageContent_stats[0] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[0];
			messageContent_stats[1] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[1];
			messageContent_stats[2] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[2];
			messageContent_stats[3] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[3];
			messageContent_stats[4] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[4];
			messageContent_stats[5] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[5];

			pelsara_Photon.deliveryOptions = deliveryOptionsOthers;
			pelsara_Photon.sendOptions = sendOptionsUnreliableStats;
			pelsara_Photon.messageContent = messageContent_stats;

			Send_Network_Message((int)Network_codes.receive_stats);
		}

		public override void Send_Message_Player_Stats_To_Remote_Player(int networkID)
		{
			messageContent_stats[0] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[0];
			messageContent_stats[1] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[1];
			messageContent_stats[2] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[2];
			messageContent_stats[3] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[3];
			messageContent_stats[4] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[4];
			messageContent_stats[5] = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[5];

			// Routes this send to the single actor networkID only.
			deliveryOptionsSpecificPlayer.TargetActors[0] = networkID;
			pelsara_Photon.deliveryOptions = deliveryOptionsSpecificPlayer;
			pelsara_Photon.sendOptions = sendOptionsUnreliableStats;
			pelsara_Photon.messageContent = messageContent_stats;

			Send_Network_Message((int)Network_codes.receive_stats);
		}

		public override void GamePlay_Starting()
		{
			PhotonNetwork.IsMessageQueueRunning = true;
		}

		public override void Send_End_Of_Round_Winning_Player(int networkID)
		{
			photonView.RPC("rpc_Receive_Match_Winner", RpcTarget.All, networkID);
		}

		public override void Send_Load_Level(int levelToLoad)
		{
			// AllViaServer sends the RPC through the server to everyone including the sender, so
			// every client handles the load the same way.
			photonView.RPC("rpc_Load_Level", RpcTarget.AllViaServer, (byte)levelToLoad);
		}

		public override void Send_Online_Account_ID_To_Player(int requestingPlayerNetworkID)
		{
			// Sends nothing until the local player has a slot in onlinePlayers.
			if (pelsara_MP_Networked_Player.localPlayerOnlineIndex > -1)
			{
				if ((tempPlayer = Get_Photon_Player_By_Network_ID(requestingPlayerNetworkID)) != null)
				{
					// The account ID is stored as ulong and sent as long, so receivers must cast
					// it back the same way.
					photonView.RPC("rpc_Receive_Online_Account_ID", tempPlayer, (long)onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].accountID_ul);
				}
			}
		}

		public override void Send_Online_Account_ID_To_Others()
		{
			if (pelsara_MP_Networked_Player.localPlayerOnlineIndex > -1)
			{
				photonView.RPC("rpc_Receive_Online_Account_ID", RpcTarget.Others, (long)onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].accountID_ul);
			}
		}

		public override void Send_Player_Class()
		{
			// Registers the local player on demand; when Add_Local_Player also returns a negative
			// index, no RPC is sent.
			if (pelsara_MP_Networked_Player.localPlayerOnlineIndex < 0)
			{
				if ((pelsara_MP_Networked_Player.localPlayerOnlineIndex = pelsara_MP_Networked_Player.Add_Local_Player()) < 0)
				{
					return;
				}
			}

			// Uses the live object's rotation when the player object exists and otherwise the
			// stored rotation, whereas position always comes from the stored value.
			Vector3 rot = onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].playerGameObject != null ? onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].playerGameObject.transform.rotation.eulerAngles : onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].rotation.eulerAngles;
			photonView.RPC("rpc_Player_Respawning", RpcTarget.Others, (byte)pelsara_MP_Networked_Player.localPlayerClassID, (byte)pelsara_MP_Networked_Player.localPlayerCharacterID,
				onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].networkingVar1, (byte)pelsara_MP.mpRank, pelsara_MP.vrMode, onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].position, rot);
		}

		public override void Local_Player_Hardware_Index_Changed()
		{
			if (pelsara_MP_Networked_Player.localPlayerOnlineIndex < 0)
			{
				if ((pelsara_MP_Networked_Player.localPlayerOnlineIndex = pelsara_MP_Networked_Player.Add_Local_Player()) < 0)
				{
					return;
				}
			}

			// The hardware platform index goes out as a byte.
			photonView.RPC("rpc_Player_Hardware_Changed", RpcTarget.Others, (byte)pelsara_MP_Networked_Player.localPlayerHardwarePlatformIndex);
		}

		public override int Get_Local_Player_Network_ID()
		{
			// The Photon actor number serves as this player's network ID everywhere in this class.
			return PhotonNetwork.LocalPlayer.ActorNumber;
		}

		public override void Set_Player_Network_Data(pelsara_MP_Networking.Network_Data_Player playerData)
		{
			playerData.ID = PhotonNetwork.LocalPlayer.ActorNumber;
			playerData.NickName = PhotonNetwork.LocalPlayer.NickName;
			playerData.l_accountID = pelsara_MP.l_accountID;
			playerData.ul_accountID = pelsara_MP.ul_accountID;
		}

		public override void Update_Player_Data_From_Network()
		{
			base.Update_Player_Data_From_Network();

			// Adds every room member that has no onlinePlayers slot yet, including the local
			// player, which Add_Player is told about through its last argument.
			if (PhotonNetwork.PlayerList != null)
			{
				for (int i = 0; i < PhotonNetwork.PlayerList.Length; i++)
				{
					tempPlayer = PhotonNetwork.PlayerList[i];
					if (tempPlayer != null)
					{
						if (pelsara_MP_Networked_Player.Get_Player_Index(tempPlayer.ActorNumber) < 0)
						{
							tempPlayerData.ID = tempPlayer.ActorNumber;
							tempPlayerData.NickName = tempPlayer.NickName;
							// Unboxing requires both custom properties to be present and stored as
							// long and byte respectively.
							tempPlayerData.l_accountID = (long)tempPlayer.CustomProperties[pelsara_MP.customPropertyPSNID];
							// Reinterprets the signed ID as unsigned, so -1 would become
							// 18446744073709551615.
							tempPlayerData.ul_accountID = (ulong)tempPlayerData.l_accountID;
							tempPlayerData.hardwarePlatformIndex = (byte)tempPlayer.CustomProperties[pelsara_MP.customPropertyPlatform];

							pelsara_MP_Networked_Player.Add_Player(tempPlayerData, false, tempPlayer == PhotonNetwork.LocalPlayer);
						}
					}
				}
			}
		}

		public override void Update_Remote_Player_Count_From_Network()
		{
			// Reports 0 when Photon has no list of other players.
			pelsara_Manager_MP.remotePlayerCount = PhotonNetwork.PlayerListOthers != null ? PhotonNetwork.PlayerListOthers.Length : 0;
		}

		/// <summary>
		/// Converts an onlinePlayers slot to a Photon Player through its stored networkID; indices
		/// outside 0 to 31 and players no longer in the room yield null.
		/// </summary>
		public Player Get_Photon_Player_By_OnlineIndex(int playerIndex)
		{
			if (playerIndex < 0 || playerIndex >= 32)
			{
				return null;
			}

			return Get_Photon_Player_By_Network_ID(onlinePlayers[playerIndex].networkID);
		}

		/// <summary>
		/// Linear search of the current room list by actor number; returns null when no member
		/// matches.
		/// </summary>
		Player Get_Photon_Player_By_Network_ID(int networkID)
		{
			for (int i = 0; i < PhotonNetwork.PlayerList.Length; i++)
			{
				if (PhotonNetwork.PlayerList[i].ActorNumber == networkID)
				{
					return PhotonNetwork.PlayerList[i];
				}
			}
			return null;
		}

		public override void Request_New_Remote_Player_Game_Data(int networkID)
		{
			if ((tempPlayer = Get_Photon_Player_By_Network_ID(networkID)) != null)
			{
				photonView.RPC("rpc_Remote_Player_Requests_Local_Player_Info", tempPlayer);
			}
		}

		public override void Request_All_Remote_Players_Game_Data()
		{
			// Asks each other player in turn for their data, one RPC per player.
			for (int i = 0, n = PhotonNetwork.PlayerListOthers.Length; i < n; ++i)
			{
				photonView.RPC("rpc_Remote_Player_Requests_Local_Player_Info", PhotonNetwork.PlayerListOthers[i]);
			}
		}

		public override void Send_Local_Player_Data_To_Remote_Player(int networkID)
		{
			// Registers the local player when it has no slot, but keeps the new index only in this
			// local variable, so the static index stays unchanged here.
			int localPlayerIndex = pelsara_MP_Networked_Player.localPlayerOnlineIndex;
			if (localPlayerIndex == -1)
			{
				localPlayerIndex = pelsara_MP_Networked_Player.Add_Local_Player();
			}

			if ((tempPlayer = Get_Photon_Player_By_Network_ID(networkID)) != null && localPlayerIndex >= 0)
			{
				// With a live player object, the current transform is sent; without one, the
				// stored position and rotation are sent and the second RPC gets zeros for position
				// and yaw.
				if (onlinePlayers[localPlayerIndex].playerGameObject != null)
				{
					photonView.RPC("Set_Player_Class", tempPlayer, (byte)pelsara_MP_Networked_Player.localPlayerClassID, (byte)pelsara_MP_Networked_Player.localPlayerCharacterID,
						pelsara_MP_Networked_Player.onlinePlayers[localPlayerIndex].networkingVar1,
						(byte)pelsara_MP.mpRank, pelsara_MP.vrMode, (long)pelsara_MP.ul_accountID,
						(byte)pelsara_MP_Networked_Player.localPlayerHardwarePlatformIndex, (byte)pelsara_MP.localPlayerPartyID, (byte)pelsara_MP_Gameplay.currentPlayerStatus,
						onlinePlayers[localPlayerIndex].playerGameObject.transform.position, onlinePlayers[localPlayerIndex].playerGameObject.transform.rotation.eulerAngles);

					// Position goes as three floats and only the yaw angle of the rotation is
					// sent.
					photonView.RPC("Receive_Player_Data_From_Remote_Player", tempPlayer, (byte)pelsara_MP_Networked_Player.localPlayerTeamID, (byte)pelsara_MP_Networked_Player.localPlayerSquadID,
						onlinePlayers[localPlayerIndex].playerGameObject.transform.position.x,
						onlinePlayers[localPlayerIndex].playerGameObject.transform.position.y,
						onlinePlayers[localPlayerIndex].playerGameObject.transform.position.z,
						onlinePlayers[localPlayerIndex].playerGameObject.transform.eulerAngles.y,
						(byte)onlinePlayers[localPlayerIndex].rank,
						onlinePlayers[localPlayerIndex].matchTime,
						(short)onlinePlayers[localPlayerIndex].partyID);
				}
				else
				{
					photonView.RPC("Set_Player_Class", tempPlayer, (byte)pelsara_MP_Networked_Player.localPlayerClassID, (byte)pelsara_MP_Networked_Player.localPlayerCharacterID,
						pelsara_MP_Networked_Player.onlinePlayers[localPlayerIndex].networkingVar1,
						(byte)pelsara_MP.mpRank, pelsara_MP.vrMode, (long)pelsara_MP.ul_accountID,
						(byte)pelsara_MP_Networked_Player.localPlayerHardwarePlatformIndex, (byte)pelsara_MP.localPlayerPartyID, (byte)pelsara_MP_Gameplay.currentPlayerStatus,
						onlinePlayers[localPlayerIndex].position, onlinePlayers[localPlayerIndex].rotation.eulerAngles);

					photonView.RPC("Receive_Player_Data_From_Remote_Player", tempPlayer, (byte)pelsara_MP_Networked_Player.localPlayerTeamID, (byte)pelsara_MP_Networked_Player.localPlayerSquadID,
						0.0f, 0.0f, 0.0f, 0.0f,
						(byte)onlinePlayers[localPlayerIndex].rank,
						onlinePlayers[localPlayerIndex].matchTime,
						(short)onlinePlayers[localPlayerIndex].partyID);
				}

				// Stats follow the class and position data, addressed only to the requester.
				Send_Message_Player_Stats_To_Remote_Player(networkID);

				// Raised only after the data RPCs have gone out, and only when the requester was
				// found in the room.
				if (pelsara_MP.event_Remote_Player_Requested_Our_Player_Data != null)
				{
					pelsara_MP.event_Remote_Player_Requested_Our_Player_Data.Invoke(networkID);
				}
			}
		}

		public override void Local_Player_Killed_Self()
		{
			// Sends the local actor number as the killer so the master can count a self-kill.
			photonView.RPC("rpc_Player_Killed_Me", RpcTarget.MasterClient, PhotonNetwork.LocalPlayer.ActorNumber);
		}

		public override void Local_Player_Killed_By_Remote_Player(int remotePlayerIndex)
		{
			// The master gets the killer's network ID, and then the killer is told directly.
			photonView.RPC("rpc_Player_Killed_Me", RpcTarget.MasterClient, onlinePlayers[remotePlayerIndex].networkID);
			Notify_Player_They_Killed_Local_Player(remotePlayerIndex);
		}

		public override void Notify_Player_They_Killed_Local_Player(int remotePlayerIndex)
		{
			if ((tempPlayer = Get_Photon_Player_By_OnlineIndex(remotePlayerIndex)) != null)
			{
				photonView.RPC("rpc_You_Killed_Me", tempPlayer);
			}
		}

		public override void Send_Final_Battle_Royale_Rank(int remotePlayerIndex, int finalRank)
		{
			if ((tempPlayer = Get_Photon_Player_By_OnlineIndex(remotePlayerIndex)) != null)
			{
				// The final rank is sent as a byte, so ranks above 255 would wrap.
				photonView.RPC("rpc_Receive_Your_Final_Battle_Royale_Rank", tempPlayer, (byte)finalRank);
			}
		}


		public override bool JoinRoom(string joinGameName)
		{
			return PhotonNetwork.JoinRoom(joinGameName);
		}

		public override bool JoinRandomRoom()
		{
			// The 0 for expected max players means room size does not filter the search; only the
			// keys in currentSearchProperties do.
			return PhotonNetwork.JoinRandomRoom(currentSearchProperties, 0);
		}

		public override bool CreateRoom(int maxPlayers, string roomName)
		{
			// A null name with LobbyType.Default selects Photon's default lobby.
			TypedLobby lobby = new TypedLobby(null, LobbyType.Default);
			RoomOptions options = new RoomOptions
			{
				MaxPlayers = (byte)maxPlayers,
				IsVisible = true,
				IsOpen = true,
				CustomRoomPropertiesForLobby = new string[]
				{
					pelsara_MP.roomPropGameMode,
					pelsara_MP.roomPropSceneIndex,
					pelsara_MP.roomPropGroup,
					pelsara_MP.roomPropCrossPlay
				},
				CustomRoomProperties = roomProperties
			};
			// Appends the field roomSuffix to the given name, which should match what
			// Get_Unique_Lobby_Name_From_Player_Name returned.
			return PhotonNetwork.CreateRoom(roomName + roomSuffix, options, lobby);
		}

		public override bool LeaveRoom()
		{
			// Already being outside a room counts as success.
			if (!PhotonNetwork.InRoom)
			{
				return true;
			}
			return PhotonNetwork.LeaveRoom();
		}

		public override void Update_Host_Info()
		{
			pelsara_Manager_MP.isHost = PhotonNetwork.IsMasterClient;
		}

		public override string Get_Unique_Lobby_Name_From_Player_Name(string roomSuffix)
		{
			// Tries at most 100 candidate names against the cached room list; if all collide, the
			// last candidate is returned anyway.
			bool isNameDuplicate = true;
			int i;
			int counter = 100;
			// The first candidate uses the roomSuffix parameter, which hides the field; later
			// candidates use this.roomSuffix after Create_Room_Suffix writes a new one.
			string currentName = pelsara_MP.currentPlayerName + roomSuffix;

			try
			{
				while (counter > 0 && isNameDuplicate)
				{
					isNameDuplicate = false;
					for (i = 0; i < pelsara_Photon.mpRoomList.Count; i++)
					{
						if (pelsara_Photon.mpRoomList[i].Name == currentName)
						{
							isNameDuplicate = true;
							break;
						}
					}
					if (isNameDuplicate == false)
					{
						return currentName;
					}
					else
					{
						Create_Room_Suffix();

						currentName = pelsara_MP.currentPlayerName + this.roomSuffix;
					}
					counter--;
				}
			}
			catch
			{
				// On an exception the name built so far is returned.
				Debug.LogError("Error in main network get unique lobby name from player name.");
			}

			return currentName;
		}

		/// <summary>
		/// Picks the fullest room whose group and cross-play group match and that still has
		/// numSpotsNeeded free places, and returns its name or the empty string.
		/// </summary>
		public override string Get_Room_With_Vacant_Spots(byte numSpotsNeeded, pelsara_MP.Room_Grouping desiredGroup)
		{
			int i;
			int roomWithMostPlayersIndex = -1;
			int mostPlayersCount = 0;

			try
			{
				for (i = 0; i < pelsara_Photon.mpRoomList.Count; i++)
				{
					// The casts expect each listed room to carry both properties as the enum types
					// Set_Room_Properties stores; if any room lacks them, the catch below returns
					// the empty string.
					if ((pelsara_MP.Room_Grouping)pelsara_Photon.mpRoomList[i].CustomProperties[pelsara_MP.roomPropGroup] == desiredGroup &&
						(pelsara_MP.CrossPlay_Group)pelsara_Photon.mpRoomList[i].CustomProperties[pelsara_MP.roomPropCrossPlay] == pelsara_Manager_MP.currentCrossPlayGroup &&
						pelsara_Photon.mpRoomList[i].MaxPlayers - pelsara_Photon.mpRoomList[i].PlayerCount >= numSpotsNeeded &&
						pelsara_Photon.mpRoomList[i].PlayerCount > mostPlayersCount)
					{
						roomWithMostPlayersIndex = i;
						mostPlayersCount = pelsara_Photon.mpRoomList[i].PlayerCount;
					}
				}
				if (roomWithMostPlayersIndex > -1)
				{
					return pelsara_Photon.mpRoomList[roomWithMostPlayersIndex].Name;
				}
			}
			catch
			{
				Debug.Log("*** PELSARA Error in Get Room");
			}
			return pelsara_MP_Strings.emptyString;
		}

		/// <summary>
		/// Adds the matching room member when networkID is in the current room and returns its new
		/// slot, or -1 when no member has that actor number.
		/// </summary>
		public override int Player_Not_Found_And_Need_To_Add(int networkID)
		{
			if (PhotonNetwork.PlayerList != null)
			{
				for (int i = 0; i < PhotonNetwork.PlayerList.Length; i++)
				{
					tempPlayer = PhotonNetwork.PlayerList[i];
					if (tempPlayer != null)
					{
						if (tempPlayer.ActorNumber == networkID)
						{
							tempPlayerData.ID = networkID;
							tempPlayerData.NickName = tempPlayer.NickName;
							tempPlayerData.l_accountID = (long)tempPlayer.CustomProperties[pelsara_MP.customPropertyPSNID];
							tempPlayerData.ul_accountID = (ulong)tempPlayerData.l_accountID;
							tempPlayerData.hardwarePlatformIndex = (byte)tempPlayer.CustomProperties[pelsara_MP.customPropertyPlatform];

							int playerIndex = pelsara_MP_Networked_Player.Add_Player(tempPlayerData, false, tempPlayer == PhotonNetwork.LocalPlayer);
							return playerIndex;
						}
					}
				}
			}

			return -1;
		}

		public override bool Game_Exists(string gameName)
		{
			// Compares names exactly against the last cached room list, so rooms created after
			// that list was received are not found.
			for (int i = 0; i < pelsara_Photon.mpRoomList.Count; i++)
			{
				if (pelsara_Photon.mpRoomList[i].Name == gameName)
				{
					return true;
				}
			}
			return false;
		}

		public override bool Game_Exists_For_Mode(pelsara_MP.Room_Grouping desiredGroup)
		{
			try
			{
				// An exception on any room ends the whole search with false, even if a later room
				// would match.
				for (int i = 0, n = pelsara_Photon.mpRoomList.Count; i < n; ++i)
				{
					if ((pelsara_MP.Room_Grouping)pelsara_Photon.mpRoomList[i].CustomProperties[pelsara_MP.roomPropGroup] == desiredGroup &&
						(pelsara_MP.CrossPlay_Group)pelsara_Photon.mpRoomList[i].CustomProperties[pelsara_MP.roomPropCrossPlay] == pelsara_Manager_MP.currentCrossPlayGroup &&
						pelsara_Photon.mpRoomList[i].PlayerCount < pelsara_Photon.mpRoomList[i].MaxPlayers)
					{
						return true;
					}
				}
			}
			catch
			{
				//nothing
			}
			return false;
		}

		public override void Set_Room_Properties(pelsara_MP.match_type matchType, pelsara_MP.Room_Grouping group, int gameModeIndex, int currentGameLevelIndex, pelsara_MP.CrossPlay_Group crossPlayGroup)
		{
			// Battle royale and co-op get a fresh room suffix here, while team modes keep the
			// existing one.
			switch (matchType)
			{
				case pelsara_MP.match_type.battleRoyale:
					currentSearchProperties = RoomPropertiesSearchForBattleRoyale;
					Create_Room_Suffix();
					break;
				case pelsara_MP.match_type.onlineCoop:
					currentSearchProperties = RoomPropertiesSearchForCoOp;
					Create_Room_Suffix();
					break;
				default:
					currentSearchProperties = RoomPropertiesSearchForTeamModes;
					break;
			}

			// Group and cross-play are stored as enum values while mode and scene are stored as
			// bytes; the readers below unbox them as those same types.
			roomProperties[pelsara_MP.roomPropGroup] = group;
			roomProperties[pelsara_MP.roomPropGameMode] = (byte)gameModeIndex;
			roomProperties[pelsara_MP.roomPropSceneIndex] = (byte)currentGameLevelIndex;
			roomProperties[pelsara_MP.roomPropCrossPlay] = crossPlayGroup;
		}

		public override void Set_Room_Search_Properties(pelsara_MP.CrossPlay_Group currentCrossPlayGroup)
		{
			// Only the cross-play key is written into the three search tables, so random joins
			// filter on at least that key.
			RoomPropertiesSearchForBattleRoyale[pelsara_MP.roomPropCrossPlay] = currentCrossPlayGroup;
			RoomPropertiesSearchForCoOp[pelsara_MP.roomPropCrossPlay] = currentCrossPlayGroup;
			RoomPropertiesSearchForTeamModes[pelsara_MP.roomPropCrossPlay] = currentCrossPlayGroup;
		}

		public override void Update_Room_Properties_For_New_Match()
		{
			roomProperties[pelsara_MP.roomPropGameMode] = (byte)pelsara_Manager_MP.currentGameModeIndex;
			roomProperties[pelsara_MP.roomPropSceneIndex] = (byte)pelsara_Manager_MP.currentGameLevelIndex;
			// Pushes the whole table, including the unchanged group and cross-play keys, to the
			// current room, so this must run only while in a room.
			PhotonNetwork.CurrentRoom.SetCustomProperties(roomProperties);
		}

		public override void Retrieve_Room_Properties()
		{
			// Unboxing to byte matches how mode and scene indices are written, and requires the
			// current room to have both keys.
			pelsara_Manager_MP.currentGameModeIndex = (byte)PhotonNetwork.CurrentRoom.CustomProperties[pelsara_MP.roomPropGameMode];
			pelsara_Manager_MP.currentGameLevelIndex = (byte)PhotonNetwork.CurrentRoom.CustomProperties[pelsara_MP.roomPropSceneIndex];
		}

		public override void Set_Room_Visibility(bool isVisible)
		{
			// Hiding the room removes it from lobby listings while members stay connected.
			PhotonNetwork.CurrentRoom.IsVisible = isVisible;
		}
	}
}
