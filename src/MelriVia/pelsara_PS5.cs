/*
 * Supplies PS5 controller input and platform queries on top of the shared pelsara_Playstation
 * base. Awake registers a persistent singleton and builds four Controller_Info records, each bound
 * to one joystick's button KeyCodes and to input axes named by slot number. Each frame Update
 * walks the four slots, clears touch and menu-timer state when a slot's user ID changes, and reads
 * buttons, sticks, d-pad and triggers into edge-detecting ControllerButton and ControllerTrigger
 * objects. The fields updateControllerVariable and currentGamePadState carry the slot being
 * processed from Update_Controller into Update_Controller_Button_Presses. Account, leaderboard and
 * blocked-user methods read the same controllers array and the base class's rate-limit fields.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MelriVia
{
    public class pelsara_PS5 : pelsara_Playstation
    {
        /// <summary>
        /// Set in Awake next to the base class's instance field, so both refer to the last PS5
        /// component that woke.
        /// </summary>
        public static pelsara_PS5 instancePS5;

        public AudioClip[] vibrationClips;

        bool trophySystemStarted = false;
        int matchPlayerCount = 0;
        int[] matchPlayerScores = null;
        string[] matchPlayerIDs = null;

        /// <summary>
        /// One record per slot 0 to 3, filled in Init_Controllers and indexed directly by slot, so
        /// a slot outside 0 to 3 throws unless the method range-checks it first.
        /// </summary>
        private Controller_Info[] controllers = new Controller_Info[4];
        /// <summary>
        /// Controller whose blockedUsers list Search_Blocked_User_List searches; chosen in
        /// Init_Controllers and replaced by Set_Primary_Controller.
        /// </summary>
        private Controller_Info primaryController;
        /// <summary>
        /// Slot being read in the current pass of Update_Controller;
        /// Update_Controller_Button_Presses reads input through it.
        /// </summary>
        Controller_Info updateControllerVariable;
        Controller_Info tempControllerVariable;

        protected override void Awake()
        {
            // The base Awake sets the shared static instance before this class sets its own.
            base.Awake();
            instancePS5 = this;

            // Keeps the object across scene loads, so the controller records and the AudioSources
            // added to this GameObject survive with it.
            DontDestroyOnLoad(gameObject);
            Init_Controllers();
            // 4 is one past the last slot index, so no slot is picked for leaderboards until
            // Initial_Leaderboards stores one.
            leaderBoardPlayerIndex = 4;
        }



        private void Start()
        {
            notifyPlusTimer = 0;

        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// Polls all four controller slots once per frame.
        /// </summary>
        void Update()
        {

            Update_Controller();
        }





        #region Controller Section

        /// <summary>
        /// Builds the state for slots 0 to 3: base cached player data, a gamepad state with no
        /// user, a Controller_Info with cleared touch data, a looping AudioSource and the input
        /// bindings. The base arrays are allocated by their field initializers, so only their
        /// elements are created here.
        /// </summary>
        private void Init_Controllers()
        {
            for (ushort i = 0; i < 4; i++)
            {
                cachedPlayerData[i] = new Player_Cached_Information();
                cachedPlayerData[i].isAvailable = true;

                gamePadStates[i] = new GamePadState();
                // Alias to the slot's new gamepad state so the following lines can set its fields.
                currentGamePadState = gamePadStates[i];
                currentGamePadState.controllerName = emptyString;
                currentGamePadState.userID = -1;


                // userID starts at -1 and lastPlayerID at 0, so on the first Update_Controller
                // pass every slot sees a change and resets its touch data and menu timer once.
                currentGamePadState.lastPlayerID = 0;

                menuPressedPadTimer[i] = 0;

                controllers[i] = new Controller_Info();
                Controller_Info _tempController = controllers[i];
                _tempController.slot = i;

                // On the first pass primaryController is null, so slot 0 becomes primary. A later
                // slot replaces it only when the current primary is not registered with UDS and
                // the new one is; a fresh record's isRegisteredWithUDS is false, so slot 0 stays
                // primary.
                if (primaryController == null || (!primaryController.isRegisteredWithUDS && _tempController != null && _tempController.isRegisteredWithUDS))
                {
                    primaryController = _tempController;
                }



                // An empty array rather than null lets Search_Blocked_User_List run its loop zero
                // times for a slot with no list.
                _tempController.blockedUsers = new ulong[0];

                // Each slot adds its own AudioSource to this GameObject, four in all; looping
                // keeps a clip playing until it is stopped.
                _tempController.vibrationAudioSource = gameObject.AddComponent<AudioSource>();
                _tempController.vibrationAudioSource.loop = true;
                _tempController.trophyPackRegistered = false;
                _tempController.isRegisteredWithUDS = false;
                _tempController.isSignedIn = false;
                _tempController.isLoggedIn = false;
                _tempController.isInRoom = false;
                // Starts chat-restricted, but Update_Chat_Restrictions only counts restrictions
                // for slots that are also logged in, and isLoggedIn starts false.
                _tempController.hasChatRestrictions = true;
                _tempController.accountID = 0;
                _tempController.controllerTouchData.lastNumTouches = 0;
                _tempController.controllerTouchData.lastTouch0ID = -1;
                _tempController.controllerTouchData.lastTouch1ID = -1;
                _tempController.controllerTouchData.moved0X = 0;
                _tempController.controllerTouchData.moved0Y = 0;
                _tempController.controllerTouchData.moved1X = 0;
                _tempController.controllerTouchData.moved1Y = 0;
                _tempController.lastDpadLeftOrRight = 0;
                _tempController.lastDpadUpOrDown = 0;

                // Update_Controller_Button_Presses reads these by fixed index: buttons 0 X, 1 O, 2
                // Square, 3 Triangle, 4 and 5 shoulders, 6 touch pad, 7 menu, 8 and 9 stick
                // clicks; axes 0 to 3 sticks, 4 and 5 d-pad, 6 and 7 triggers.
                _tempController.controllerDualSenseButtonEnums = new KeyCode[10];
                _tempController.controllerDs4StickAxisNames = new string[8];


                // Marks the slot as isDS4 before its bindings are filled in.
                Refresh_Gamepad_Details(i);



                // Slot i binds to Unity joystick number i + 1, buttons 0 to 9; for example slot 2
                // reads Joystick3Button0 to Joystick3Button9.
                switch (i)
                {
                    case 0:
                        _tempController.controllerDualSenseButtonEnums[0] = KeyCode.Joystick1Button0;
                        _tempController.controllerDualSenseButtonEnums[1] = KeyCode.Joystick1Button1;
                        _tempController.controllerDualSenseButtonEnums[2] = KeyCode.Joystick1Button2;
                        _tempController.controllerDualSenseButtonEnums[3] = KeyCode.Joystick1Button3;
                        _tempController.controllerDualSenseButtonEnums[4] = KeyCode.Joystick1Button4;
                        _tempController.controllerDualSenseButtonEnums[5] = KeyCode.Joystick1Button5;
                        _tempController.controllerDualSenseButtonEnums[6] = KeyCode.Joystick1Button6;
                        _tempController.controllerDualSenseButtonEnums[7] = KeyCode.Joystick1Button7;
                        _tempController.controllerDualSenseButtonEnums[8] = KeyCode.Joystick1Button8;
                        _tempController.controllerDualSenseButtonEnums[9] = KeyCode.Joystick1Button9;
                        break;
                    case 1:
                        _tempController.controllerDualSenseButtonEnums[0] = KeyCode.Joystick2Button0;
                        _tempController.controllerDualSenseButtonEnums[1] = KeyCode.Joystick2Button1;
                        _tempController.controllerDualSenseButtonEnums[2] = KeyCode.Joystick2Button2;
                        _tempController.controllerDualSenseButtonEnums[3] = KeyCode.Joystick2Button3;
                        _tempController.controllerDualSenseButtonEnums[4] = KeyCode.Joystick2Button4;
                        _tempController.controllerDualSenseButtonEnums[5] = KeyCode.Joystick2Button5;
                        _tempController.controllerDualSenseButtonEnums[6] = KeyCode.Joystick2Button6;
                        _tempController.controllerDualSenseButtonEnums[7] = KeyCode.Joystick2Button7;
                        _tempController.controllerDualSenseButtonEnums[8] = KeyCode.Joystick2Button8;
                        _tempController.controllerDualSenseButtonEnums[9] = KeyCode.Joystick2Button9;
                        break;
                    case 2:
                        _tempController.controllerDualSenseButtonEnums[0] = KeyCode.Joystick3Button0;
                        _tempController.controllerDualSenseButtonEnums[1] = KeyCode.Joystick3Button1;
                        _tempController.controllerDualSenseButtonEnums[2] = KeyCode.Joystick3Button2;
                        _tempController.controllerDualSenseButtonEnums[3] = KeyCode.Joystick3Button3;
                        _tempController.controllerDualSenseButtonEnums[4] = KeyCode.Joystick3Button4;
                        _tempController.controllerDualSenseButtonEnums[5] = KeyCode.Joystick3Button5;
                        _tempController.controllerDualSenseButtonEnums[6] = KeyCode.Joystick3Button6;
                        _tempController.controllerDualSenseButtonEnums[7] = KeyCode.Joystick3Button7;
                        _tempController.controllerDualSenseButtonEnums[8] = KeyCode.Joystick3Button8;
                        _tempController.controllerDualSenseButtonEnums[9] = KeyCode.Joystick3Button9;
                        break;
                    case 3:
                        _tempController.controllerDualSenseButtonEnums[0] = KeyCode.Joystick4Button0;
                        _tempController.controllerDualSenseButtonEnums[1] = KeyCode.Joystick4Button1;
                        _tempController.controllerDualSenseButtonEnums[2] = KeyCode.Joystick4Button2;
                        _tempController.controllerDualSenseButtonEnums[3] = KeyCode.Joystick4Button3;
                        _tempController.controllerDualSenseButtonEnums[4] = KeyCode.Joystick4Button4;
                        _tempController.controllerDualSenseButtonEnums[5] = KeyCode.Joystick4Button5;
                        _tempController.controllerDualSenseButtonEnums[6] = KeyCode.Joystick4Button6;
                        _tempController.controllerDualSenseButtonEnums[7] = KeyCode.Joystick4Button7;
                        _tempController.controllerDualSenseButtonEnums[8] = KeyCode.Joystick4Button8;
                        _tempController.controllerDualSenseButtonEnums[9] = KeyCode.Joystick4Button9;
                        break;
                }

                // Axis names are the slot number followed by a suffix, so slot 2 reads
                // "2_leftstickhorizontal"; Input.GetAxis throws for any name not set up in the
                // project's input settings.
                _tempController.controllerDs4StickAxisNames[0] = i.ToString() + "_leftstickhorizontal";
                _tempController.controllerDs4StickAxisNames[1] = i.ToString() + "_leftstickvertical";
                _tempController.controllerDs4StickAxisNames[2] = i.ToString() + "_rightstickhorizontal";
                _tempController.controllerDs4StickAxisNames[3] = i.ToString() + "_rightstickvertical";
                _tempController.controllerDs4StickAxisNames[4] = i.ToString() + "_dpad_horizontal";
                _tempController.controllerDs4StickAxisNames[5] = i.ToString() + "_dpad_vertical";
                _tempController.controllerDs4StickAxisNames[6] = i.ToString() + "_joystick_left_trigger";
                _tempController.controllerDs4StickAxisNames[7] = i.ToString() + "_joystick_right_trigger";

            }
        }

        private void Update_Controller()
        {
            // Slots are processed one at a time because both shared fields below are overwritten
            // for each slot.
            for (int _i = 0; _i < 4; _i++)
            {
                updateControllerVariable = controllers[_i];
                currentGamePadState = gamePadStates[_i];


                // This is the one thing to NOT REMOVE!!!
                if (currentGamePadState.userID != currentGamePadState.lastPlayerID)
                {
                    // When the slot's user differs from the one recorded last frame, the menu
                    // timer and touch tracking are cleared so a new user does not inherit the
                    // previous user's state.
                    menuPressedPadTimer[_i] = 0;
                    controllers[_i].controllerTouchData.lastNumTouches = 0;
                    controllers[_i].controllerTouchData.lastTouch0ID = -1;
                    controllers[_i].controllerTouchData.lastTouch1ID = -1;
                    controllers[_i].controllerTouchData.moved0X = 0;
                    controllers[_i].controllerTouchData.moved0Y = 0;
                    controllers[_i].controllerTouchData.moved1X = 0;
                    controllers[_i].controllerTouchData.moved1Y = 0;

                }
                // Recorded after the comparison, so the next frame compares against this frame's
                // user.
                currentGamePadState.lastPlayerID = currentGamePadState.userID;


                // Reads input through updateControllerVariable, so the assignment of
                // controllers[_i] at the top of the loop must stay before this call.
                Update_Controller_Button_Presses(_i);
            }
        }



        /// <summary>
        /// Samples one controller's buttons, sticks, d-pad and triggers; each Update call compares
        /// with the value from the previous frame to set wasPressed and wasReleased.
        /// </summary>
        private void Update_Controller_Button_Presses(int slot)
        {
            float _tempFloat = 0;

            updateControllerVariable.buttonX.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[0]));
            updateControllerVariable.buttonO.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[1]));
            updateControllerVariable.buttonSquare.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[2]));
            updateControllerVariable.buttonTriangle.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[3]));

            updateControllerVariable.buttonShoulderLeft.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[4]));
            updateControllerVariable.buttonShoulderRight.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[5]));

            updateControllerVariable.buttonTouchPad.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[6]));
            updateControllerVariable.buttonMenu.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[7]));

            // With swapSticks set, the two stick clicks and the two sticks' axes trade bindings,
            // so the left-stick fields are filled from the right stick's inputs.
            if (!updateControllerVariable.swapSticks)
            {
                updateControllerVariable.buttonStickLeft.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[8]));
                updateControllerVariable.buttonStickRight.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[9]));

                updateControllerVariable.ThumbSticksLeftX = Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[0]);
                // Vertical stick axes are negated before storing, so a raw value of -1 is stored
                // as 1.
                updateControllerVariable.ThumbSticksLeftY = -Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[1]);

                updateControllerVariable.ThumbSticksRightX = Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[2]);
                updateControllerVariable.ThumbSticksRightY = -Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[3]);
            }
            else
            {
                updateControllerVariable.buttonStickLeft.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[9]));
                updateControllerVariable.buttonStickRight.Update(Input.GetKey((KeyCode)updateControllerVariable.controllerDualSenseButtonEnums[8]));

                updateControllerVariable.ThumbSticksLeftX = Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[2]);
                updateControllerVariable.ThumbSticksLeftY = -Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[3]);

                updateControllerVariable.ThumbSticksRightX = Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[0]);
                updateControllerVariable.ThumbSticksRightY = -Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[1]);

            }

            // Each d-pad direction pair arrives as one axis: a negative horizontal value presses
            // left, a positive one presses right, and 0 releases both.
            _tempFloat = Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[4]);
            updateControllerVariable.dpadLeft.Update(_tempFloat < 0);
            updateControllerVariable.dpadRight.Update(_tempFloat > 0);

            // On the vertical axis a positive value is up and a negative value is down.
            _tempFloat = Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[5]);
            updateControllerVariable.dpadUp.Update(_tempFloat > 0);
            updateControllerVariable.dpadDown.Update(_tempFloat < 0);

            // Trigger values go to ControllerTrigger, which counts a trigger as down above
            // triggerThreshold; swapTriggers exchanges the two trigger axes the same way
            // swapSticks exchanges the sticks.
            if (!updateControllerVariable.swapTriggers)
            {
                updateControllerVariable.triggerLeft.Update(Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[6]));
                updateControllerVariable.triggerRight.Update(Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[7]));
            }
            else
            {
                updateControllerVariable.triggerLeft.Update(Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[7]));
                updateControllerVariable.triggerRight.Update(Input.GetAxis(updateControllerVariable.controllerDs4StickAxisNames[6]));
            }
        }

        /// <summary>
        /// Runs the base handling, then stores the swap flag that Update_Controller_Button_Presses
        /// checks every frame.
        /// </summary>
        public override void Set_Player_Controller_Settings(int slot, bool usingSwapSticks)
        {
            base.Set_Player_Controller_Settings(slot, usingSwapSticks);

            // Indexed without a range check, so slot must be 0 to 3.
            controllers[slot].swapSticks = usingSwapSticks;
        }

        /// <summary>
        /// Returns 0 for a slot outside 0 to 3 instead of indexing the array.
        /// </summary>
        public ulong Get_AccountID(sbyte slot)
        {
            return ((slot < 0 || slot > 3) ? 0 : controllers[slot].accountID);
        }

        public int Get_UserID(sbyte slot)
        {
            return (-1);
        }

        public override int Get_Slot(int userID)
        {
            return (-1);
        }

        private void Refresh_Gamepad_Details(int slot)
        {
            controllers[slot].isDS4 = true;
        }





        public void Play_Vibration(int clipIndex)
        {
        }

        public void Stop_Vibration()
        {
        }


        /// <summary>
        /// Returns null for a slot outside 0 to 3, so callers must check the result before use.
        /// </summary>
        public Controller_Info Get_Controller_At_Slot(int slot)
        {
            return ((slot < 0 || slot > 3) ? null : controllers[slot]);
        }


        /// <summary>
        /// An index outside 0 to MAX_CONTROLLERS - 1 falls back to slot 0; for example, -1 or 4
        /// both select controllers[0].
        /// </summary>
        public override void Set_Primary_Controller(int controllerIndex)
        {
            if (0 <= controllerIndex && controllerIndex < MAX_CONTROLLERS)
            {
                primaryController = controllers[controllerIndex];
            }
            else
            {
                primaryController = controllers[0];
                //	We have no player controlling the entire panel.
            }
        }


        public override bool Get_Player_Score(int slot)
        {
            bool requestDataAgain = false;

            return requestDataAgain;
        }

        /// <summary>
        /// Indexes controllers without a range check, unlike Get_AccountID, so playerIndex must be
        /// 0 to 3.
        /// </summary>
        public override ulong Get_Playstation_Account(int playerIndex)
        {
            return controllers[playerIndex].accountID;
        }


        private Controller_Info Get_Controller_For_UserID(int userID)
        {
            Controller_Info _foundController = null;


            return _foundController;

        }




        #endregion

        #region Account, Username and Signin stuff







        public override bool Is_Signed_In_To_PSN(int playerIndex)
        {
            return true;
        }


        public override int Get_Current_Player_UserID()
        {
            return -1;
        }

        public override string Get_Current_Player_Name()
        {
            return "Player #";
        }




        #endregion

        #region Trophy and Award/Achievement stuff

        public override void Set_Award(sbyte playerIndex, int awardID)
        {
        }

        #endregion

        #region LeaderBoards

        /// <summary>
        /// Refuses while a rate limit is active: if rateLimitInEffect is set and less than
        /// rateLimitTimeout has passed since rateLimitImposedAtTime, it returns false and changes
        /// nothing. With the default timeout of 60, a limit imposed at 100 and checked at 130 gives
        /// 30 &lt; 60 and returns false; at 170 the limit clears.
        /// </summary>
        public override bool Initial_Leaderboards(int slot)
        {
            if (rateLimitInEffect && pelsara_Time.realTimeSinceStartUp - rateLimitImposedAtTime < rateLimitTimeout)
            {
                return false;
            }

            // Once past the limit, clears the flag, marks the leaderboards as opening and records
            // the requesting slot before asking for that slot's score.
            rateLimitInEffect = false;
            pelsara_Leaderboards.openingLeaderBoards = true;
            leaderBoardPlayerIndex = slot;

            // Returns whatever Get_Player_Score reports about requesting the data again.
            return Get_Player_Score(slot);
        }



        /// <summary>
        /// Applies the same rate-limit test as Initial_Leaderboards and clears the flag once the
        /// timeout has passed.
        /// </summary>
        public override void GetLeaderBoardData(uint startRank)
        {
            if (rateLimitInEffect && pelsara_Time.realTimeSinceStartUp - rateLimitImposedAtTime < rateLimitTimeout)
            {
                return;
            }
            else
            {
                rateLimitInEffect = false;
            }
        }

        #endregion

        public override void GetLeaderBoardDataStartingAtHighestScore()
        {
            // Passes rank 1 as the starting rank.
            GetLeaderBoardData(1);
        }

        public override void Register_New_High_Score(int slot, long score)
        {
        }

        #region Blocked Users

        public override void RequestBlockedUsers(int userID)
        {
        }

        /// <summary>
        /// The search runs as a coroutine on this component, so returnFunc may run on a later frame
        /// and is called only when a match is found.
        /// </summary>
        public override void Is_UserID_Blocked(string username, ulong accountID, int onlineIndex, CB_Event_User returnFunc)
        {
            StartCoroutine(Search_Blocked_User_List(username, accountID, onlineIndex, returnFunc));
        }



        /// <summary>
        /// Compares accountID with the primary controller's blocked list, and only when
        /// pelsara_GlobalVariables.controllingPlayerIndex is above -1. On a match it calls
        /// returnFunc with onlineIndex and stops; when nothing matches, no callback is made.
        /// </summary>
        IEnumerator Search_Blocked_User_List(string username, ulong accountID, int onlineIndex, CB_Event_User returnFunc)
        {
            if (pelsara_GlobalVariables.controllingPlayerIndex > -1)
            {
                int i = 0;
                int safeCounter = 0;

                while (i < primaryController.blockedUsers.Length)
                {
                    if (primaryController.blockedUsers[i] == accountID)
                    {
                        returnFunc(onlineIndex);
                        yield break;
                    }

                    // Yields one frame after every 21 entries checked without a match, so a list
                    // of 50 entries is spread over three frames.
                    safeCounter++;
                    if (safeCounter > 20)
                    {
                        yield return null;
                        safeCounter = 0;
                    }

                    i++;
                }
            }
        }

        #endregion



        #region Parental Control Restrictions

        public override void GetParentalControlInfo(int slot)
        {
            Controller_Info _tempController = Get_Controller_At_Slot(slot);
        }


        #endregion

        #region PlayStation Plus checks

        /// <summary>
        /// Completes the premium check immediately as passed: clears the base's waiting flag and
        /// sets plusCheck.
        /// </summary>
        public override void Ok_To_Use_Premium_Features()
        {
            waitingOnPlusResults = false;
            plusCheck = true;
        }

        #endregion


        #region Chat Restriction Checks
        public override void Warn_If_Chat_Restricted()
        {
        }
        #endregion



        #region Join Plus Dialog

        public override void Ask_To_Join_Premium_Features(int userID)
        {
        }


        #endregion


        public override void Notify_Premium_Feature_In_Use()
        {
        }







        public override void On_Disconnected_From_MP()
        {
        }




        /// <summary>
        /// Chat is allowed unless some slot is both logged in and chat-restricted; the first such
        /// slot sets Chat_Allowed to false and ends the scan. With the defaults from
        /// Init_Controllers (logged out, restricted), chat stays allowed.
        /// </summary>
        private void Update_Chat_Restrictions()
        {
            Chat_Allowed = true;

            for (int _s = 0; _s < 4; _s++)
            {
                if (controllers[_s].isLoggedIn && controllers[_s].hasChatRestrictions)
                {
                    Chat_Allowed = false;
                    return;
                }
            }
        }







        #region Video Recording and DVR
        public void Show_Player_Rating_Dialog()
        {
        }
        #endregion

        #region Backup of controller stuff

        /// <summary>
        /// Per-slot record of input bindings, per-frame button and stick state, and account flags.
        /// </summary>
        public class Controller_Info
        {
            public bool vibrationEnabled = true;
            public bool[] awardEarned;
            public bool swapSticks;
            public bool swapTriggers;
            public bool isDS4;
            public bool lastDS4TriggerLeftPressed;  // Use for getting trigger clicks
            public bool lastDS4TriggerRightPressed;  // Use for getting trigger clicks
            public bool DS4TriggerLeft;
            public bool DS4TriggerRight;
            public bool lastMenuButtonState;

            public bool trophyPackRegistered;
            public bool isSignedIn;
            public bool isLoggedIn;
            public bool isRegisteredWithUDS;
            public bool needToRefreshUserDetails;
            public bool hasChatRestrictions;
            public bool hasUGCRestrictions;
            public bool isInRoom;
            public bool roomJoinInProcess;
            public bool cancelJoinRoom;

            public int slot;
            public int leaderboardScore;

            public float lastDpadLeftOrRight;
            public float lastDpadUpOrDown;
            public float lastDpadLeftOrRight_Alt;
            public float lastDpadUpOrDown_Alt;

            /// <summary>
            /// Read by Get_AccountID and Get_Playstation_Account; Init_Controllers sets it to 0.
            /// </summary>
            public ulong accountID;

            /// <summary>
            /// A struct stored as a field, so writes such as controllerTouchData.moved0X = 0
            /// through a Controller_Info reference change this record's own data.
            /// </summary>
            public Controller_Touch_Data controllerTouchData;
            public KeyCode[] controllerDualSenseButtonEnums;
            public string[] controllerDs4StickAxisNames;

            public ControllerButton buttonTriangle;
            public ControllerButton buttonSquare;
            public ControllerButton buttonX;
            public ControllerButton buttonO;

            public ControllerButton buttonShoulderLeft;
            public ControllerButton buttonShoulderRight;
            public ControllerButton buttonStickLeft;
            public ControllerButton buttonStickRight;
            public ControllerButton dpadUp;
            public ControllerButton dpadDown;
            public ControllerButton dpadRight;
            public ControllerButton dpadLeft;
            public ControllerButton buttonTouchPad;
            public ControllerButton buttonMenu;
            public ControllerTrigger triggerLeft;
            public ControllerTrigger triggerRight;

            public float ThumbSticksLeftX;
            public float ThumbSticksLeftY;
            public float ThumbSticksRightX;
            public float ThumbSticksRightY;


            public AudioSource vibrationAudioSource;

            /// <summary>
            /// Searched by Search_Blocked_User_List when this record is the primary controller;
            /// Init_Controllers sets it to an empty array.
            /// </summary>
            public ulong[] blockedUsers;


            /// <summary>
            /// Creates every button and trigger object, so Update_Controller_Button_Presses can
            /// call Update on them without null checks.
            /// </summary>
            public Controller_Info()
            {
                buttonTriangle = new ControllerButton();
                buttonSquare = new ControllerButton();
                buttonX = new ControllerButton();
                buttonO = new ControllerButton();

                buttonShoulderLeft = new ControllerButton();
                buttonShoulderRight = new ControllerButton();
                buttonStickLeft = new ControllerButton();
                buttonStickRight = new ControllerButton();
                dpadUp = new ControllerButton();
                dpadDown = new ControllerButton();
                dpadRight = new ControllerButton();
                dpadLeft = new ControllerButton();
                buttonTouchPad = new ControllerButton();
                buttonMenu = new ControllerButton();
                triggerLeft = new ControllerTrigger();
                triggerRight = new ControllerTrigger();
                awardEarned = new bool[0];
            }
        }


        /// <summary>
        /// Edge detector for a digital input. Starting up, the inputs up, down, down give
        /// wasPressed false, true, false, so a press is reported for one frame only; wasReleased
        /// works the same way on the down-to-up change.
        /// </summary>
        public class ControllerButton
        {
            public bool isDown;
            public bool wasPressed;
            public bool wasReleased;
            public void Update(bool isCurrentlyDown)
            {
                // Both edges are computed before isDown is overwritten, because they need the
                // previous frame's value.
                wasPressed = isCurrentlyDown && !isDown;
                wasReleased = !isCurrentlyDown && isDown;
                isDown = isCurrentlyDown;
            }
        }

        /// <summary>
        /// Applies the same edge logic to an analog value: above triggerThreshold counts as down.
        /// For example, 0.4 then 0.6 sets wasPressed on the second call, and exactly 0.5 counts as
        /// up; currentValue keeps the raw reading.
        /// </summary>
        public class ControllerTrigger
        {
            public bool isDown;
            public bool wasPressed;
            public bool wasReleased;
            public float currentValue;

            /// <summary>
            /// Static, so changing it moves the threshold for every trigger on every controller at
            /// once.
            /// </summary>
            public static float triggerThreshold = 0.5f;

            public void Update(float currentTriggerValue)
            {
                wasPressed = currentTriggerValue > triggerThreshold && !isDown;
                wasReleased = currentTriggerValue <= triggerThreshold && isDown;
                isDown = currentTriggerValue > triggerThreshold;
                currentValue = currentTriggerValue;
            }
        }



        /// <summary>
        /// The Range attributes on these structs only limit editing in the Unity Inspector; values
        /// assigned from code are not clamped.
        /// </summary>
        [System.Serializable]
        public struct TriggerEffectFeedbackParam
        {
            [Range(0, 9)]
            public byte position;   ///< Position [0,9]
            [Range(0, 8)]
            public byte strength;   ///< Strength [0,8]
        }

        [System.Serializable]
        public struct TriggerEffectVibrationParam
        {
            [Range(0, 9)]
            public byte position;   ///< Position [0,9]
            [Range(0, 8)]
            public byte amplitude;  ///< Amplitude [0,8]
            [Range(0, 255)]
            public byte frequency;  ///< Frequency [0,255]
        }

        [System.Serializable]
        public struct TriggerEffectWeaponParam
        {
            [Range(2, 7)]
            public byte startPosition;  ///< Start Position [2,7]
            [Range(3, 8)]
            public byte endPosition;    ///< End Position [3,8]
            [Range(0, 8)]
            public byte strength;       ///< Strength [0,8]

            /// <summary>
            /// Equals 0.125, the reciprocal of the top strength value 8.
            /// </summary>
            public const float invRange = 1.0f / 8.0f;
        }

        [System.Serializable]
        public enum TriggerEffect
        {
            None,       ///< No trigger effect
            Vibration,  ///< Apply vibration
            Freedback,  ///< Apply resistance
            Weapon      ///< Apply discrete resistance then snap back
        }

        #endregion
    }
}
