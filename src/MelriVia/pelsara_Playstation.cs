/*
 * Defines the platform base class that pelsara_PS5 extends: a static instance set in Awake, shared
 * per-controller arrays sized by MAX_CONTROLLERS, and virtual hooks for accounts, awards, premium
 * checks, leaderboards and blocked users. Most base hooks do nothing or return a neutral default
 * such as false, -1, 0 or an empty string. Static fields, including the rate-limit flag and start
 * time, are shared by every instance. Array fields start filled with nulls and depend on the
 * subclass to create their elements before use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;




namespace MelriVia
{
    public class pelsara_Playstation : MonoBehaviour
    {
        /// <summary>
        /// Overwritten by each Awake, so with several components it refers to the last one that
        /// woke.
        /// </summary>
        public static pelsara_Playstation instance;

        /// <summary>
        /// Sizes the per-controller arrays; pelsara_PS5 also uses the literal 4 in its loops and
        /// range checks, so both must agree.
        /// </summary>
        public const int MAX_CONTROLLERS = 4;
        protected const string emptyString = "";

        /// <summary>
        /// Callback type for Is_UserID_Blocked; pelsara_PS5 invokes it with the onlineIndex it was
        /// given.
        /// </summary>
        public delegate void CB_Event_User(int userID);
        public delegate void dg_Sony_Network_Response();


        [NonSerialized]
        public bool plusCheck = false;
        [NonSerialized]
        public bool combineMoveButtonPresses = false;
        [NonSerialized]
        public int leaderBoardPlayerIndex;
        [NonSerialized]
        public int currentLeaderboardID;
        public dg_Sony_Network_Response cb_Plus_Check;
        public dg_Sony_Network_Response event_Entitlement_Update;

        public static bool inTrialMode = false;
        public static bool isRunningOnPS5 = false;
        public static bool waitingOnPlusResults = false;

        public static bool vibrationEnabled = true;
        public static bool triggerHapticsEnabled = true;

        public static CB_Event_User event_Blocked_User_Found = null;

        public static ulong[] gameButtonPress = new ulong[MAX_CONTROLLERS];

        [NonSerialized]
        public bool UGC_Allowed = true;
        [NonSerialized]
        public bool Chat_Allowed = true;

        protected byte[] gameInfo = new byte[MAX_CONTROLLERS] { 0, 1, 2, 3 };
        /// <summary>
        /// Created with null elements; pelsara_PS5.Init_Controllers creates one state per slot.
        /// </summary>
        protected GamePadState[] gamePadStates = new GamePadState[MAX_CONTROLLERS];
        /// <summary>
        /// Also created with null elements and filled per slot by pelsara_PS5.Init_Controllers.
        /// </summary>
        protected Player_Cached_Information[] cachedPlayerData = new Player_Cached_Information[MAX_CONTROLLERS];
        protected List<Entitlement_Info> availableEntitlements = new List<Entitlement_Info>();

        bool sessionRoomJoined;

        /// <summary>
        /// Static, so one rate limit covers every platform instance; a check applies only while
        /// this flag is set.
        /// </summary>
        protected static bool rateLimitInEffect = false;
        protected static float rateLimitImposedAtTime = 0;

        protected float notifyPlusTimer;
        protected bool haveCachedPlayerData;
        protected bool trophySystemReady;
        protected bool showMPDisconnectionNotice = false;
        protected byte sessionJoinState;
        protected float[] menuPressedPadTimer = new float[MAX_CONTROLLERS];
        protected int numPlaystationTrophies;
        protected GamePadState currentGamePadState;
        protected int ps4HardwarePlatformIndex = -1;
        /// <summary>
        /// Length of the rate-limit window, compared against pelsara_Time.realTimeSinceStartUp
        /// minus rateLimitImposedAtTime.
        /// </summary>
        protected float rateLimitTimeout = 60;

        public class Entitlement_Info
        {
            public string entitlementName;
            public List<UnityEngine.Object> assets;
        }

        public class Player_Cached_Information
        {
            public bool isLoggedIn;
            public bool isAvailable;
            public int userID;
        }

        public class GamePadState
        {
            public int userID;
            public int lastPlayerID;
            public float ThumbSticksLeftX;
            public float ThumbSticksLeftY;
            public float ThumbSticksRightX;
            public float ThumbSticksRightY;
            public ulong accountID;
            public string controllerName;
        }



        /// <summary>
        /// A value type: copying it out of a controller record and editing the copy leaves the
        /// stored data unchanged.
        /// </summary>
        public struct Controller_Touch_Data
        {
            public int maxX;     // Max x coordinate on DS4 touchpad.
            public int maxY;     // Max y coordinate on DS4 touchpad.
            public int lastNumTouches;  // how many fingers are on the trackpad.

            public int lastTouch0ID;     // The ID is the recorded order that your touch registered on the screen.   (0 - d0, 1 - d1, 2 - d2)
            public int lastTouch0X;      // last recorded x coord of finger 0.
            public int lastTouch0Y;      // last recorded y coord of finger 0.
            public int moved0X;          // last distance moved of finger 0 on the x.
            public int moved0Y;          // last distance moved of finger 0 on the y.

            public int lastTouch1ID;     // The ID is the recorded order that your touch registered on the screen.   (0 - d0, 1 - d1, 2 - d2)
            public int lastTouch1X;      // last recorded x coord of finger 1.
            public int lastTouch1Y;      // last recorded y coord of finger 1.
            public int moved1X;          // last distance moved of finger 1 on the x.
            public int moved1Y;          // last distance moved of finger 1 on the y.
        }



        protected virtual void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Sets the rate-limit start time from Unity's real time since startup, which ignores
        /// Time.timeScale.
        /// </summary>
        public void pelsara_Start()
        {
            rateLimitImposedAtTime = Time.realtimeSinceStartup;
        }

        #region Game Network Events



        public virtual void On_Disconnected_From_MP()
        {

        }

        public void MP_Round_Over()
        {
        }


        #endregion


        #region UGC Network Events







        #endregion



        #region Users and Profiles

        public virtual void Set_Award(sbyte playerIndex, int awardID) { }

        public virtual ulong Get_Playstation_Account(int playerIndex) { return 0; }

        public virtual int Get_Slot(int userID) { return (-1); }

        public virtual bool Is_Signed_In_To_PSN(int playerIndex) { return false; }

        public virtual void Set_Primary_Controller(int controllerIndex) { }

        public virtual bool Get_Player_Score(int slot) { return false; }

        public virtual int Get_Current_Player_UserID() { return -1; }
        public virtual string Get_Current_Player_Name() { return emptyString; }


        public virtual void Set_Player_Controller_Settings(int slot, bool usingSwapSticks) { }


        #endregion


        #region PlayStation Plus checks

        public virtual void Warn_If_Chat_Restricted() { }

        public virtual void Ok_To_Use_Premium_Features()
        {
        }

        public virtual void GetParentalControlInfo(int slot) { }

        #endregion




        #region   Join PlayStation Plus Dialog Boxes
        public virtual void Notify_Premium_Feature_In_Use()
        {
        }

        public virtual void Ask_To_Join_Premium_Features(int userID)
        {

        }

        #endregion




        #region LeaderBoards

        public virtual bool Initial_Leaderboards(int slot) { return false; }

        public virtual void GetLeaderBoardData(uint startRank) { }

        public virtual void Register_New_High_Score(int slot, long score) { }




        #endregion

        public virtual void GetLeaderBoardDataStartingAtHighestScore() { }

        #region Blocked Users

        public virtual void RequestBlockedUsers(int userID) { }

        public virtual void DisplayFriendRequestDialog(int playerIndex) { }

        public virtual void DisplayBlockUserDialog(ulong accountID) { }

        public virtual void Is_UserID_Blocked(string username, ulong accountID, int onlineIndex, CB_Event_User returnFunc) { }

        #endregion
    }
}
