/*
 * Shared multiplayer state kept as static fields on a MonoBehaviour, so every script reads and
 * writes the same values without finding an instance. It declares callback delegate types and
 * static slots of those types. It also holds enums for connection state, match modes and stats,
 * player limits, and the string keys used for room properties. There are no methods: callers
 * assign handlers to the slots and invoke them, and each slot starts null, so every invocation
 * must check for null first.
 */
using UnityEngine;


namespace MelriVia
{
	public class pelsara_MP : MonoBehaviour
	{
		public delegate void CB_MP_Event();
		public delegate void CB_MP_Event_1( int value );
		public delegate void CB_MP_Event_3( int value1, int value2, int value3 );
		public enum error_code {mpNotAvailableInTrialMode, platformInstanceNotFound, onlinePlayUnavailable}
		public enum event_code {connecting, connected}
		public enum match_type {teamGamePlay, battleRoyale, partyLobby, onlineCoop}
		public enum game_create_type {joining, creatingPublic, creatingPrivate, joiningRandom}
		public enum Network_State {Disconnected, Connecting, Connected, Disconnecting}
		public enum Network_Operation {None, InLobby, LoadingLevel, InRoom, GamePlaying}
		public enum Room_Grouping {TeamModes, BattleRoyale, CoOp, PartyLobby}
		/// <summary>
		/// NumStats is the last entry, so its value, 6, equals the number of stats before it and
		/// can size a per-player stats array.
		/// </summary>
		public enum Stats_Player {Score, Kills, Deaths, Shots, Headshots, Killstreaks, NumStats}
		public enum CrossPlay_Group {All, PC_Only, Playstation_Only}
		public enum Network_Event {Find_Servers, Check_Server_Availability}
		public enum Network_Error_Reason {Demo_Mode_No_Active}
		public const int NUM_ONLINE_TEAMS = 2;
		public const int NUM_REMOTE_PLAYERS_IN_CHAT = 15;
		public const byte NUM_AWARDS = 31;
		/// <summary>
		/// Ranks run from 0 to NUM_RANKS - 1, that is 0 to 22. Officer ranks are 12 through 22
		/// inclusive, which is eleven ranks ending on the last valid rank.
		/// </summary>
		public const byte RANK_FIRST_OFFICER = 12;
		public const byte RANK_LAST_OFFICER = 22;
		public const byte NUM_RANKS = 23;
		public const int MAX_ONLINE_PLAYERS_PER_GAME = 32;
		/// <summary>
		/// Co-op games cap at 4 players, while other games allow up to 32.
		/// </summary>
		public const int MAX_ONLINE_PLAYERS_PER_COOP_GAME = 4;
		
		public static string GAME_VERSION = "RCAC_R2";
		
		public static bool mpActive = false;
		public static bool can_Play_MP_In_Trial_Mode = false;
		public static bool showRoomList = false;
		public static bool multiplayerCrossPlay = true;
		public static bool joinedLate = false; //set when a player joins the game after the game has started ( and there is room for another online player ), flag gets reset by spawn function
		
		public static bool onlinePlayAvailable = true;
		
		public static string roomPropGameMode = "pelsara_m";
		public static string roomPropSceneIndex = "pelsara_l";
		/// <summary>
		/// These values come from casting Room_Grouping, so PartyLobby maps to 3 as well as the
		/// three listed.
		/// </summary>
		public static string roomPropGroup = "pelsara_g"; // 0 = teams, 1 = battle royale, 2 = coop [defined by Room_Grouping]
		public static string roomPropCrossPlay = "pelsara_c";


		public static string currentPlayerName = "[unknown]";
		public static string customPropertyPSNID = "psnID";
		public static string customPropertyPlatform = "plat";
		public static string currentRoomName = "";
		
		public static float mpScore = 0;
		
		public class Stats_Player_Record
		{
			public int nextPlayerToReceiveStatsIndex;
			public bool needToSendStats;
			public float timeBetweenSends;
			public float lastSendTime;
		}
		
		/// <summary>
		/// A null slot means no listener is attached. Calling it directly then throws a
		/// NullReferenceException, so invoke it with ?.Invoke.
		/// </summary>
		public static CB_MP_Event event_Failed_To_Connect_To_Network = null;
		public static CB_MP_Event event_Level_Load_Starting = null;
		public static CB_MP_Event event_Need_To_Redo_Teams = null;
		public static CB_MP_Event event_Network_Disconnected = null;
		public static CB_MP_Event event_Network_Disconnected_By_Error = null;
		public static CB_MP_Event event_Connected_To_Network = null;
		public static CB_MP_Event event_Checking_Online_Availability = null;
		public static CB_MP_Event event_Room_Joined = null;
		public static CB_MP_Event event_Room_Created = null;
		public static CB_MP_Event event_Room_Left = null;
		public static CB_MP_Event event_Gameplay_TeamPoints_Update = null;
		public static CB_MP_Event event_Final_Scores_Received = null;
		public static CB_MP_Event event_Winning_Player_Received = null;
		public static CB_MP_Event_1 event_Received_Match_Winner = null;
		
		
		public static CB_MP_Event_1 command_Load_MP_Scene = null;
		public static CB_MP_Event_1 event_Remote_Player_Spawned = null;
		public static CB_MP_Event_1 event_Player_Got_Online_Kill = null;
		public static CB_MP_Event_1 event_Gameplay_Final_BR_Rank = null;
		public static CB_MP_Event_1 event_PlayerJoined = null;
		public static CB_MP_Event_1 event_Remote_Player_Requested_Our_Player_Data = null;
		public static CB_MP_Event_3 event_Received_Player_Team_Info = null;
		
		/// <summary>
		/// Starts at -1, a value that no non-negative party index can take.
		/// </summary>
		public static int localPlayerPartyID = -1;
		
		public static int mpRank = 0;
		
		public static bool vrMode = false;
		
		/// <summary>
		/// Both start at zero, and nothing here keeps the unsigned and signed values in step.
		/// </summary>
		public static ulong ul_accountID = 0;
		public static long l_accountID = 0;
		
	}
}
