namespace MelriVia {
    using UnityEngine;

    public class pelsara_MP_Gameplay : MonoBehaviour {
        public delegate void CB_Event();

        public enum Gameplay_State {
            NA, 
            Network_Lobby, 
            Game_Lobby,
            Game_Loading,
            Game_Initialization, 
            Game_Playing, 
            Game_Results, 
            Hold_For_Transition_To_New_Scene,
            Game_Aborting,
            Waiting
        };

        public enum Player_Status {
            Not_In_Gameplay,
            Dead,
            Alive
        }

        public static pelsara_MP_Gameplay instance;
        public static bool loadNewLevel = false;
        public static bool receivedStartingInfoFromHost = false;

        public static bool gameplayConditionMetForRoundOver = false;
        public static bool receivedRoundOverMessageFromHost = false;

        public static float timeLeftInMatch = 0;
        public static int playerWithHighestScoreOnlineIndex = -1;
        public static int startingHumanPlayers = 0;

        public static int numAiKillsForBrWin = 31;
        public static int numKills = 0;

        private bool receivedInitialState = false;
        private bool hostHasSentRoundOver = false;

        public static pelsara_MP_Gameplay.Gameplay_State currentGameplayState = Gameplay_State.NA;
        public static pelsara_MP_Gameplay.Player_Status currentPlayerStatus = Player_Status.Not_In_Gameplay;
        public static pelsara_Data_Online_Game currentGameType;

        public static pelsara_MP_Gameplay.CB_Event event_Host_Sending_Round_Over_To_Remote_Players;
        public static pelsara_MP_Gameplay.CB_Event event_Round_Over;
        public static pelsara_MP_Gameplay.CB_Event event_Game_Aborting;
        public static pelsara_MP_Gameplay.CB_Event event_Gameplay_Init_Finished;

        void Awake() {
            instance = this;
        }

        void Update() {
            switch (currentGameplayState) {
                case Gameplay_State.Game_Lobby:
                    Reset_State_Variables();
                    currentPlayerStatus = Player_Status.Not_In_Gameplay;
                    break;

                case Gameplay_State.Game_Initialization:
                    pelsara_MP_Networking.instance.GamePlay_Starting();
                    currentGameplayState = Gameplay_State.Game_Playing;
                    currentPlayerStatus = Player_Status.Not_In_Gameplay;
                    timeLeftInMatch = currentGameType.timeLimit;
                    Reset_State_Variables();
                    pelsara_MP_Networked_Player.Reset_Players_For_New_Round();
                    pelsara_MP_Networked_Player.Set_Players_Match_Time(timeLeftInMatch);
                    pelsara_MP_Networking.instance.Request_All_Remote_Players_Game_Data();
                    if (event_Gameplay_Init_Finished != null) event_Gameplay_Init_Finished();
                    break;

                case Gameplay_State.Game_Playing:
                    switch (currentGameType.typeOfMatch) {
                        case pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch:
                            if (timeLeftInMatch > 0) {
                                timeLeftInMatch -= pelsara_Time.deltaTimeRealTime;
                                if (timeLeftInMatch <= 0) {
                                    timeLeftInMatch = 0;
                                    if (pelsara_Manager_MP.isHost && !hostHasSentRoundOver) 
                                        Send_Round_Over_Message_To_Remote_Players();
                                }
                            }

                            if (pelsara_Manager_MP.isHost && gameplayConditionMetForRoundOver && !hostHasSentRoundOver) 
                                Send_Round_Over_Message_To_Remote_Players();

                            if (receivedRoundOverMessageFromHost) Round_Over();
                            break;

                        case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
                        case pelsara_Data_Online_Game.Online_Game_Type.AttackAndDefend:
                            if (timeLeftInMatch > 0) {
                                timeLeftInMatch -= pelsara_Time.deltaTimeRealTime;
                                if (timeLeftInMatch <= 0) {
                                    timeLeftInMatch = 0;
                                    if (pelsara_Manager_MP.isHost && !hostHasSentRoundOver) 
                                        Send_Round_Over_Message_To_Remote_Players();
                                }
                            }

                            if (pelsara_Manager_MP.isHost && gameplayConditionMetForRoundOver && !hostHasSentRoundOver) 
                                Send_Round_Over_Message_To_Remote_Players();

                            if (receivedRoundOverMessageFromHost) Round_Over();
                            break;

                        case pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale:
                            if (pelsara_Manager_MP.isHost && gameplayConditionMetForRoundOver && !hostHasSentRoundOver) {
                                hostHasSentRoundOver = true;
                                pelsara_MP_Networking.instance.Send_End_Of_Round_Winning_Player(pelsara_MP_Networked_Player.onlinePlayers[playerWithHighestScoreOnlineIndex].networkID);
                                currentGameplayState = Gameplay_State.Waiting; // we are just waiting for the game to be over & cleaned up
                            }
                            break;

                        case pelsara_Data_Online_Game.Online_Game_Type.CoOp:
                            if (hostHasSentRoundOver == false) timeLeftInMatch += pelsara_Time.deltaTimeRealTime;

                            if (pelsara_Manager_MP.isHost && gameplayConditionMetForRoundOver && !hostHasSentRoundOver) 
                                Send_Round_Over_Message_To_Remote_Players();
                        
                            if (receivedRoundOverMessageFromHost) Round_Over();
                            break;
                    }
                    break;
                
                case Gameplay_State.Waiting:
                    currentPlayerStatus = Player_Status.Not_In_Gameplay;
                    timeLeftInMatch = (timeLeftInMatch > 0) ? (timeLeftInMatch - pelsara_Time.deltaTimeRealTime) : timeLeftInMatch;
                    break;

                case Gameplay_State.Game_Results:
                    currentPlayerStatus = Player_Status.Not_In_Gameplay;
                    timeLeftInMatch = (timeLeftInMatch > 0) ? (timeLeftInMatch - pelsara_Time.deltaTimeRealTime) : timeLeftInMatch;
                    if (timeLeftInMatch <= 0) {
                        Reset_State_Variables();
                        currentGameplayState = Gameplay_State.Hold_For_Transition_To_New_Scene;
                        timeLeftInMatch = 0; // this resets to > 0 when a new level is loaded
                        if (pelsara_Manager_MP.isHost) {
                            if (currentGameType.typeOfMatch == pelsara_Data_Online_Game.Online_Game_Type.CoOp) {
                                pelsara_Manager_MP.instance.Increment_MP_CoOp_Level();
                                pelsara_Manager_MP.currentGameLevelIndex = pelsara_Manager_MP.instance.Get_MP_CoOp_Level_Index();
                                pelsara_MP_Networking.instance.Update_Room_Properties_For_New_Match();
                                pelsara_MP_Networking.instance.Send_Load_Level(pelsara_Manager_MP.currentGameLevelIndex);
                            } else {
                                Count_Map_Votes_And_Set_Scene_ID();

                                pelsara_Manager_MP.currentGameLevelIndex = pelsara_Manager_MP.instance.Get_MP_Level_Index();
                                pelsara_Manager_MP.currentGameModeIndex = pelsara_Manager_MP.instance.Get_Random_Game_Mode_Index(pelsara_Manager_MP.currentGameLevelIndex);
                                pelsara_MP_Networking.instance.Update_Room_Properties_For_New_Match();

                                // need to reset the party member player counts after Room Properties have been updated, otherwise wont be detected in Can_Player_Join_Match_In_Progress(null)
                                pelsara_Manager_MP_Party.instance.Set_Party_Member_Counts();

                                if (pelsara_MP.event_Need_To_Redo_Teams != null) pelsara_MP.event_Need_To_Redo_Teams();

                                pelsara_MP_Networking.instance.Send_Load_Level(pelsara_Manager_MP.currentGameLevelIndex); // this also causes remote players to Load_Scene()
                            }
                        }
                    }
                    break;

                case Gameplay_State.Game_Aborting:
                    if (pelsara_Manager_MP.isHost) {
                        currentPlayerStatus = Player_Status.Not_In_Gameplay;
                        if (event_Game_Aborting != null) event_Game_Aborting();
                        Reset_State_Variables();

                        // go to next level because this one wasn't enough for 
                        // everyone to play on so try next next one in the list
                        pelsara_Manager_MP.instance.Increment_MP_Level();
                        pelsara_Manager_MP.currentGameLevelIndex = pelsara_Manager_MP.instance.Get_MP_Level_Index();
                        pelsara_Manager_MP.currentGameModeIndex = pelsara_Manager_MP.instance.Get_Random_Game_Mode_Index(pelsara_Manager_MP.currentGameLevelIndex);
                        pelsara_MP_Networking.instance.Update_Room_Properties_For_New_Match();

                        // need to reset the party member player counts after Room Properties have been updated, otherwise wont be detected in Can_Player_Join_Match_In_Progress(null)
                        pelsara_Manager_MP_Party.instance.Set_Party_Member_Counts();

                        if (pelsara_MP.event_Need_To_Redo_Teams != null) pelsara_MP.event_Need_To_Redo_Teams();

                        pelsara_MP_Networking.instance.Send_Load_Level(pelsara_Manager_MP.currentGameLevelIndex); // this also causes remote players to Load_Scene()
                        currentGameplayState = Gameplay_State.Hold_For_Transition_To_New_Scene;
                    }
                    break;
            }
        }

        void LateUpdate() {
            if (!pelsara_MP.mpActive) return;

            if (currentGameplayState == Gameplay_State.Game_Loading && loadNewLevel) {
                loadNewLevel = false;
                if (pelsara_MP.command_Load_MP_Scene != null) pelsara_MP.command_Load_MP_Scene(pelsara_Manager_MP.instance.Get_Current_MP_Scene_Id());
            }
        }

        private void Reset_State_Variables() {
            hostHasSentRoundOver = false;
            gameplayConditionMetForRoundOver = false;
        }

        private void Send_Round_Over_Message_To_Remote_Players() {
            hostHasSentRoundOver = true; // need to set flag here, because we receive this messsage, routed back to us, by the router
            pelsara_MP_Networking.instance.Send_Round_Over_Message();
            if (event_Host_Sending_Round_Over_To_Remote_Players != null) event_Host_Sending_Round_Over_To_Remote_Players();
        }

        public void Round_Over() {
            if (event_Round_Over != null) event_Round_Over();
            
            hostHasSentRoundOver = true;
            receivedRoundOverMessageFromHost = false;
            pelsara_MP_Networking.instance.Update_Remote_Player_Count_From_Network(); // need this for numHumanPlayers_events

            if (currentGameType.typeOfMatch == pelsara_Data_Online_Game.Online_Game_Type.FreeForAll) {
                if (pelsara_Manager_MP.isHost) pelsara_MP_Networked_Player.Host_Sends_Player_Scores();
            } else {
                pelsara_MP_Networking.instance.Send_Message_Player_Stats_Round_Over();
            }

            pelsara_Manager_MP_Chat.instance.Round_Over();
            currentGameplayState = pelsara_MP_Gameplay.Gameplay_State.Game_Results;
            timeLeftInMatch = currentGameType.lobbyTime;
        }

        public void Host_Changed() {
            // The reason for this function is that if the host changes and the game results scene 
            // has been open for a while, a new level will not be loaded at Game_Results.
            // In this situation, the host assumes the game is "falling to pieces" and
            // will abort. However, the new host wants the game to continue if it can.

            switch (currentGameplayState) {
                case Gameplay_State.Hold_For_Transition_To_New_Scene:
                    currentGameplayState = Gameplay_State.Game_Results; // this triggers the new host to load a new level
                    timeLeftInMatch = 0; // this forces the scene to be loaded
                    break;

                case Gameplay_State.Game_Playing:
                case Gameplay_State.Game_Results:
                    if (timeLeftInMatch <= 0) timeLeftInMatch = 0.001f; // this fixes rare bug where host lost connection in game results
                    break;
            }
        }

        private void Count_Map_Votes_And_Set_Scene_ID() {
            Count_Map_Votes();

            // below are to detect where the cycle is currently at and what map cycle index (sceneLevelIndex) will be
            int currSceneLevelIndex = pelsara_Manager_MP.instance.Get_MP_Level_Index(); // need this to compare with the new one
            pelsara_Manager_MP.instance.Increment_MP_Level();
            int newSceneLevelIndex = pelsara_Manager_MP.instance.Get_MP_Level_Index();

            // below are to detect where the most popular voted map is in cycle
            int mostPopularVotedMapSceneIndex = pelsara_MP_Map_Voting.Get_Map_With_Most_Votes(newSceneLevelIndex);

            // This may cause repeats, but it is OK
            pelsara_Manager_MP.instance.Set_Current_MP_Level_Index((mostPopularVotedMapSceneIndex != currSceneLevelIndex) ? mostPopularVotedMapSceneIndex : newSceneLevelIndex);
        }

        public void Count_Map_Votes() {
            pelsara_MP_Map_Voting.Reset_Map_Vote_Counts();

            for (int i = 0; i < 32; ++i) {
                if ((pelsara_MP_Networked_Player.onlinePlayers[i].active) && (pelsara_MP_Networked_Player.onlinePlayers[i].mapVote > -1))
                    pelsara_MP_Map_Voting.Increment_Map_Vote(pelsara_MP_Networked_Player.onlinePlayers[i].mapVote);
            }
        }

        public virtual void Local_Player_Killed_Self() {
            // Can override this function in specific games, for some games this player may "suicide", but not get a point deduction.
            // In this case, dont call parent implementation for Local_Player_Killed_Self()
            pelsara_MP_Networked_Player.Increment_Local_Player_Stat_No_Negatives(0, -pelsara_MP_Networked_Player.pointsPerSuicide);
            pelsara_MP_Networked_Player.Increment_Local_Player_Stat(2, 1);
            pelsara_MP_Networking.instance.Local_Player_Killed_Self();
        }

        public void Local_Player_Killed_By_Remote_Player(int remotePlayerIndex) { // index is in onlinePlayers
            pelsara_MP_Networked_Player.Increment_Local_Player_Stat(2, 1);
            pelsara_MP_Networking.instance.Local_Player_Killed_By_Remote_Player(remotePlayerIndex);
        }

        public virtual void Local_Player_Killed_Remote_Player(int networkID) {
            pelsara_MP_Networked_Player.Increment_Local_Player_Stat(1, 1);
            pelsara_MP_Networked_Player.Increment_Local_Player_Stat(0, pelsara_MP_Networked_Player.pointsPerKill);
            if (pelsara_MP.event_Player_Got_Online_Kill != null) pelsara_MP.event_Player_Got_Online_Kill(networkID);
        }

        public void Round_Final_Scores_In(int winningTeam) {
            if (pelsara_MP.event_Final_Scores_Received != null) pelsara_MP.event_Final_Scores_Received(); // win conditions (such as destroy all enemy bases) may want this
        }
    }
}
