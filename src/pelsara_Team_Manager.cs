/*
 * Keeps the roster of every team and squad for a networked match, with each slot holding a
 * player's network ID or -1 when empty. Awake builds the team table from the configured team
 * assets, and Start publishes it to pelsara_Variables and hooks the round-end events. ReDo_Teams
 * rebuilds every roster for the current match type and sends each result through
 * Host_Sends_Player_Team; incoming assignments are applied through
 * Receive_Player_Team_From_Network and the squad RPCs. Each slot change is followed by an update
 * of the matching count. Scores go out over Photon RPCs, periodically and then as finals, and a
 * winner is chosen once every scoring team has a final score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Pathfinding;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Serialization;
using EPOOutline;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using MelriVia;
using Vivox;

public class pelsara_Team_Manager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one others reach; the object is kept
    /// across scene loads.
    /// </summary>
    public static pelsara_Team_Manager instance;
    /// <summary>
    /// Slot count of every squad, and the divisor used in Awake when sizing a team's squads.
    /// </summary>
    public int numPlayersPerSquad;
    /// <summary>
    /// Minimum squad count for non-FFA teams; a team whose player cap needs fewer squads still gets
    /// this many.
    /// </summary>
    public int numTeamSquads;
    /// <summary>
    /// Order defines team IDs: Awake writes each asset's index into its id and builds teams in the
    /// same order.
    /// </summary>
    public pelsara_Data_Team[] availableTeams;
    public pelsara_Data_Team ffaTeam;
    public pelsara_Data_Team coOpTeam;
    /// <summary>
    /// Static and found by reference match in Awake; when no entry matches, the value held before
    /// is kept.
    /// </summary>
    [NonSerialized]public static int ffaTeamID;
    [NonSerialized]public static int coOpTeamID;
    [NonSerialized] public int numTeams;
    /// <summary>
    /// Runtime state parallel to availableTeams, published as pelsara_Variables.teams, which refers
    /// to this same array.
    /// </summary>
    [NonSerialized]public pelsara_Variables.team_manager_team[] teams;
    /// <summary>
    /// First team index used by automatic placement, balancing, winning-score checks and
    /// final-score checks; lower indices are skipped by all of them.
    /// </summary>
    public int multiplayerStartingTeam = 1;
    /// <summary>
    /// Balance_Teams acts only when a team trails another by more than this many players.
    /// </summary>
    public int maxPlayerDifferenceAllowedBetweenTeams = 2;
    /// <summary>
    /// Read once in Awake into timeToWaitBetweenScoreUpdates, so changing it later does not change
    /// the score loop.
    /// </summary>
    public float timeBetweenScoreUpdates = 1.5f;
    public delegate void CB_Local_Player_Team_Change();
    public CB_Local_Player_Team_Change cb_LocalPlayerTeamChange;
    public CB_Local_Player_Team_Change cb_LocalPlayerSquadOnlyChange;
    
    private bool localPlayerTeamWinning;
    /// <summary>
    /// Guards against starting a second deferred team-change coroutine while one is already
    /// waiting.
    /// </summary>
    private bool coRoutineRunning;
    private float roundStartTime;
    private pelsara_MP_Networking mainNetwork;
    private pelsara_Manager_MP_Chat mainChat;
    private WaitForSeconds timeToWaitBetweenScoreUpdates;
    
    public PhotonView photonView;
    private int numParties;

    /// <summary>
    /// Records of distinct parties among the 32 online player slots, filled and sorted by
    /// Set_Party_Member_Counts; only the first numParties entries are in use.
    /// </summary>
    [NonSerialized] public party_record[] parties = new party_record[32];
    
    
    private void Awake()
    {
        instance = this;
        timeToWaitBetweenScoreUpdates = new WaitForSeconds(timeBetweenScoreUpdates);
        numTeams = availableTeams.Length;
        teams = new pelsara_Variables.team_manager_team[numTeams];
        // Teams are matched by reference, so if one asset is both the FFA and the co-op team, both
        // IDs point at it.
        for(int i=0;i<numTeams;i++) 
        {
            if (ffaTeam == availableTeams[i])
            {
                ffaTeamID = i;
            }

            if (coOpTeam == availableTeams[i])
            {
                coOpTeamID = i;
            }
        }
        for (int i = 0; i < numTeams; i++)
        {
            int ns;
            // Example: maxPlayers 10 and numPlayersPerSquad 4 give ceil(2.5) = 3 squads, raised to
            // numTeamSquads when that is larger; the FFA team instead gets one squad per player.
            if (i != ffaTeamID)
            {
                ns = (int)Mathf.Ceil((float)availableTeams[i].maxPlayers / (float)numPlayersPerSquad);
                ns = ns < numTeamSquads ? numTeamSquads : ns;
            }
            else
            {
                ns = availableTeams[i].maxPlayers;
            }
            // Writing the index back onto the asset lets code holding a team asset look up its
            // entry in teams.
            availableTeams[i].id = i;
            teams[i] = new pelsara_Variables.team_manager_team(availableTeams[i].id, availableTeams[i].maxPlayers, availableTeams[i].teamName, i.ToString(), ns, numPlayersPerSquad);
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        mainNetwork = pelsara_MP_Networking.instance;
        mainChat = pelsara_Manager_MP_Chat.instance;
        // Arrays are reference types, so roster changes made here are visible through
        // pelsara_Variables.teams without copying.
        pelsara_Variables.teams = teams;
        pelsara_Variables.teamFFA = ffaTeamID;
        Initialize_Teams();
        // Both round end and quitting run Game_Ended, which stops the score loop and any deferred
        // team notice.
        pelsara_Main_Game.instance.cb_MP_RoundOver += Game_Ended;
        pelsara_Main_Game.instance.cb_QuitingGameplay += Game_Ended;
        // When the host ends a round, the final scores are sent and the local winner check runs.
        pelsara_MP_Gameplay.event_Host_Sending_Round_Over_To_Remote_Players += Master_Sends_Final_Team_Scores;
    }

    
    void Update()
    {
       
    }



    IEnumerator Check_For_Scores_Changed()
    {
        // Outside a room there is nobody to send to, so the loop never starts.
        if (!pelsara_Manager_MP.inRoom)
        {
            yield break;
        }

        while (true)
        {
            yield return timeToWaitBetweenScoreUpdates;
            // Each pass sends only teams flagged since the last pass, with the index narrowed to a
            // byte, then clears the flag so an unchanged score is not sent again.
            for (int i = 0; i < numTeams; i++)
            {
                if (!teams[i].needToSendScore) continue;
                photonView.RPC("rpc_Receive_Team_Score",RpcTarget.Others,new object[] { (byte)i,teams[i].score});
                teams[i].needToSendScore = false;
            }
        }
    }
    
    
    
    
    
    
    /// <summary>
    /// Clears scores and rosters; Start runs it once the table exists, and ReDo_Teams runs it
    /// before rebuilding.
    /// </summary>
    public void Initialize_Teams()
    {
        Reset_Team_Stats_For_New_Round();
        Reset_Players_On_Team();
    }

    /// <summary>
    /// Marks every team slot and squad slot empty with -1 and zeroes the counts; elsewhere any
    /// value of 0 or more is treated as an occupied network ID.
    /// </summary>
    private void Reset_Players_On_Team()
    {
        for (int i = 0; i < numTeams; i++)
        {
            teams[i].playerCount = 0;
            for (int k = 0; k < teams[i].maxPlayers; k++)
            {
                teams[i].playerNetworkIDs[k] = -1;
            }

            for (int j = 0; j < teams[i].numSquads; j++)
            {
                for (int k = 0; k < numPlayersPerSquad; k++)
                {
                    teams[i].squads[j].playerNetworkIDs[k] = -1;
                }

                teams[i].squads[j].playerCount = 0;
            }
            
        }
        
    }
    /// <summary>
    /// Clears scores and the final-score flags that Check_For_Winning_Team waits on, and stamps the
    /// round start time from pelsara_Main_Game.
    /// </summary>
    public void Reset_Team_Stats_For_New_Round()
    {
        for (int i = 0; i < numTeams; i++)
        {
            teams[i].score = 0;
            teams[i].needToSendScore = false;
            teams[i].finalScore = false;
        }

        roundStartTime = pelsara_Main_Game.realTimeSinceStartUp;
    }
    
    /// <summary>
    /// Sends every team's score as final, including teams below multiplayerStartingTeam, and marks
    /// each one final locally so Check_For_Winning_Team can pick the winner at once.
    /// </summary>
    public void Master_Sends_Final_Team_Scores()
    {
        for (int i = 0; i < numTeams; i++)
        {
            photonView.RPC("rpc_Receive_Final_Team_Score",RpcTarget.Others,(byte)i,teams[i].score);
            teams[i].needToSendScore = false;
            teams[i].finalScore = true;
        }
        Check_For_Winning_Team();
    }
    
    
    
    
    //Adding and removing players from the teams
    public void Remove_Player(int networkID)
    {

        // Every team is searched, but within a team only the first slot holding the ID is cleared
        // before that team's squads and count are updated.
        for (int j = 0; j < numTeams; j++)
        {
            bool foundPlayer = false;
            for (int i = 0; i < teams[j].maxPlayers; i++)
            {
                if (teams[j].playerNetworkIDs[i] == networkID)
                {
                    teams[j].playerNetworkIDs[i] = -1;
                    Remove_Player_From_All_Team_Squads(j, networkID);
                    foundPlayer = true;
                    break;
                }
            }

            if (foundPlayer)
            {
                Recount_Team(j);
            }
        }
    }

    /// <summary>
    /// Clears the first matching slot in each squad of the team and rebuilds that squad's count
    /// from its slots, so the count cannot drift from the slots.
    /// </summary>
    public void Remove_Player_From_All_Team_Squads(int teamID, int networkID)
    {
        for (int i = 0; i < teams[teamID].numSquads; i++)
        {
            for (int j = 0; j < numPlayersPerSquad; j++)
            {
                if (teams[teamID].squads[i].playerNetworkIDs[j] == networkID)
                {
                    teams[teamID].squads[i].playerNetworkIDs[j] = -1;
                    teams[teamID].squads[i].playerCount = 0;
                    for (int k = 0; k < numPlayersPerSquad; k++)
                    {
                        if (teams[teamID].squads[i].playerNetworkIDs[k] > -1)
                        {
                            teams[teamID].squads[i].playerCount++;
                        }
                    }

                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Same recount as Remove_Player_From_All_Team_Squads, limited to one squad; an ID that is not
    /// there leaves the squad untouched.
    /// </summary>
    public void Remove_Player_From_Squad(int teamID, int squadID,int networkID)
    {
        for (int i = 0; i < numPlayersPerSquad; i++)
        {
            if (teams[teamID].squads[squadID].playerNetworkIDs[i] == networkID)
            {
                teams[teamID].squads[squadID].playerNetworkIDs[i] = -1;
                teams[teamID].squads[squadID].playerCount = 0;
                for (int j = 0; j < numPlayersPerSquad; j++)
                {
                    if (teams[teamID].squads[squadID].playerNetworkIDs[j] > -1)
                    {
                        teams[teamID].squads[squadID].playerCount++;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Unlike Remove_Player, clears every slot of the team holding the ID, and clears the squads
    /// even when no team slot matched.
    /// </summary>
    public void Remove_Player_From_Team(int networkID,int teamID)
    {
        bool foundPlayer = false;
        for (int i = 0; i < teams[teamID].maxPlayers; i++)
        {
            if (teams[teamID].playerNetworkIDs[i] == networkID)
            {
                teams[teamID].playerNetworkIDs[i] = -1;
                foundPlayer = true;
            }
        }

        if (foundPlayer)
        {
            Recount_Team(teamID);
        }
        
        Remove_Player_From_All_Team_Squads(teamID,networkID);
    }

    /// <summary>
    /// Slot position of the ID in the team, or -1; callers use it both as a membership test and as
    /// a slot index.
    /// </summary>
    private int Get_Player_Team_Index(int teamID, int networkID)
    {
        for (int i = 0; i < teams[teamID].maxPlayers; i++)
        {
            if (teams[teamID].playerNetworkIDs[i] == networkID)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// The count is rebuilt from the slots, so it stays right after any mix of clears and writes.
    /// </summary>
    private void Recount_Team(int teamID)
    {
        teams[teamID].playerCount = 0;
        for (int i = 0; i < teams[teamID].maxPlayers; i++)
        {
            if (teams[teamID].playerNetworkIDs[i] > -1)
            {
                teams[teamID].playerCount++;
            }
        }
    }
    
    
    
    /// <summary>
    /// Returns the chosen team index and puts the squad in squadID, which stays 0 when no squad has
    /// room; the player is removed from every team first so they are not counted twice.
    /// </summary>
    public int Add_Player_To_Team_With_Smallest_Player_Count(int networkID,out int squadID)
    {
        int winningTeam = -1;
        int smallestTeamSize = 0;
        squadID = 0;
        Remove_Player(networkID);

        //if the player is already on a team, keep them there
        for (int k = multiplayerStartingTeam; k < numTeams; k++)
        {
            // A slot that still holds the ID after Remove_Player keeps the player on that team,
            // with only a squad added.
            if (Get_Player_Team_Index(k, networkID) <= -1) continue;
            int sq;
            if ((sq = Add_Player_To_Squad(k, networkID)) > -1) squadID = sq;
            return k;
        }
    
        //Get the smallest starting team size that has opening for more players - other teams will still be balanced to smaller sizes
        for (int i = multiplayerStartingTeam; i < numTeams; i++)
        {
            if (teams[i].playerCount >= teams[i].maxPlayers) continue;
            smallestTeamSize = teams[i].playerCount;
            winningTeam = i;
            break;
        }

        // With every scoring team full, the player gets no slot, 0 is returned, and squadID stays
        // 0.
        if (winningTeam < 0)
        {
            return 0;
        }
        
        // Only a strictly smaller count replaces the pick, so ties go to the lowest index.
        // Example: counts 3, 2, 2 for teams 1 to 3 seed team 1, then switch to team 2; team 3 does
        // not beat 2.
        for (int i = multiplayerStartingTeam; i < numTeams; i++)
        {
            if ( teams[i].playerCount >= smallestTeamSize || teams[i].playerCount >= teams[i].maxPlayers) continue;
            smallestTeamSize = teams[i].playerCount;
            winningTeam = i;
        }
        

        // The player takes the first empty slot of the chosen team; the squad is filled first,
        // then Assign_Team writes the slot and recounts the team.
        for (int i = 0; i < teams[winningTeam].maxPlayers; i++)
        {
            if (teams[winningTeam].playerNetworkIDs[i] >= 0) continue;
            int sq;
            if ((sq = Add_Player_To_Squad(winningTeam, networkID)) > -1) squadID = sq;
            Assign_Team(winningTeam, i,networkID,squadID);
            break;
        }

        return winningTeam;
    }

    /// <summary>
    /// Keeps one party together: the emptiest team with room is chosen, and the party's online
    /// players are put on it in slot order until it fills.
    /// </summary>
    private void Add_Party_To_Team_With_Smallest_Player_Count(int currentParty)
    {
        int i = 0;
        // i walks the 32 online player slots and carries over between passes, so a player who met
        // a full team is retried against a newly chosen team.
        while (i < 32)
        {
            int winningTeam = -1;
            int smallestTeamSize = 0;
            for (int k = multiplayerStartingTeam; k < numTeams; k++)
            {
                if (teams[k].playerCount >= teams[k].maxPlayers) continue;
                smallestTeamSize = teams[k].playerCount;
                winningTeam = k;
                break;
            }

            // No team below its cap remains, so the rest of the party is left unplaced.
            if (winningTeam == -1)
            {
                Debug.LogError("*** Error - no teams remaining in Team Manager - Add Party To Team");
                return;
            }
            for (int k = multiplayerStartingTeam; k < numTeams; k++)
            {
                if ( teams[k].playerCount >= smallestTeamSize || teams[k].playerCount >= teams[k].maxPlayers) continue;
                smallestTeamSize = teams[k].playerCount;
                winningTeam = k;
            }
        
            for(;i<32;i++){
                if (pelsara_MP_Networked_Player.onlinePlayers[i].partyID != currentParty) continue;
                bool foundEmptySpot = false;
                for (int j = 0; j < teams[winningTeam].maxPlayers; j++)
                {
                    if (teams[winningTeam].playerNetworkIDs[j] >= 0) continue;
                    foundEmptySpot = true;
                    int squadID = 0;
                    int net = pelsara_MP_Networked_Player.onlinePlayers[i].networkID;
                    Remove_Player(net);
                    int sq;
                    if ((sq = Add_Player_To_Squad(winningTeam, net)) > -1) squadID = sq;
                    Assign_Team(winningTeam, j, net, squadID);
                    break;
                }

                // Leaves the for loop without advancing i, so the while picks a new team for this
                // same player; the full team is now skipped by the cap test.
                if (!foundEmptySpot)
                {
                    break;
                }
                
            }
        }
    }

    /// <summary>
    /// Moves players from largerTeam to smallTeam, up to half the gap rounded down: counts 7 and 2
    /// give floor(5 / 2) = 2 moves.
    /// </summary>
    private void Balance_Teams(int smallTeam, int largerTeam)
    {
        int numToMove = Mathf.FloorToInt((teams[largerTeam].playerCount - teams[smallTeam].playerCount) / 2f);
        if (numToMove < 1)
        {
            return;
        }

        if (teams[smallTeam].playerCount >= teams[smallTeam].maxPlayers)
        {
            return;
        }
        // Only players in a party listed by pelsara_Manager_MP_Party are candidates, taken party
        // by party and then in online slot order.
        for (int i = 0; i < pelsara_Manager_MP_Party.numParties; i++)
        {
            int partyID = pelsara_Manager_MP_Party.parties[i].partyID;
            for (int j = 0; j < 32; j++)
            {
                if (pelsara_MP_Networked_Player.onlinePlayers[j].partyID != partyID) continue;
                for (int k = 0; k < teams[largerTeam].maxPlayers; k++)
                {
                    if (teams[largerTeam].playerNetworkIDs[k] !=
                        pelsara_MP_Networked_Player.onlinePlayers[j].networkID) continue;
                    for (int l = 0; l < teams[smallTeam].maxPlayers; l++)
                    {
                        if (teams[smallTeam].playerNetworkIDs[l] >= 0) continue;
                        int net = pelsara_MP_Networked_Player.onlinePlayers[j].networkID;
                        int squad = 0;
                        Remove_Player(net);
                        int sq;
                        if ((sq = Add_Player_To_Squad(smallTeam, net)) > -1) squad = sq;
                        Assign_Team(smallTeam, l, net,squad);
                        break;
                    }
                    
                    // A move is used up even when no empty slot was found; the method returns once
                    // the moves run out or the small team is full, otherwise the next player is
                    // checked.
                    if ((numToMove = numToMove - 1) >= 1 &&
                        teams[smallTeam].playerCount < teams[smallTeam].maxPlayers) break;
                    return;
                }
                
            }
        }
    }
    
    /// <summary>
    /// Parties are handled in the order pelsara_Manager_MP_Party lists them, so earlier parties see
    /// emptier teams.
    /// </summary>
    public void Add_Party_Members_To_Teams()
    {
        for (int i = 0; i < pelsara_Manager_MP_Party.numParties; i++)
        {
            Add_Party_To_Team_With_Smallest_Player_Count(pelsara_Manager_MP_Party.parties[i].partyID);
        }
    }
    
    /// <summary>
    /// Repeats passes over every ordered pair of scoring teams while the last pass found a gap.
    /// runStarter is raised before the test, so at most 29 passes run, which ends the loop when
    /// moves cannot close a gap, such as when the larger team has no party members.
    /// </summary>
    public void Balance_Teams()
    {
        bool doneTeamBalancing = true;
        int runStarter = 0;
        while (doneTeamBalancing && (runStarter = runStarter+1) < 30)
        {
     
            doneTeamBalancing = false;
            for (int i = multiplayerStartingTeam; i < numTeams; i++)
            {
                for (int j = multiplayerStartingTeam; j < numTeams; j++)
                {
                    if (j == i) continue;
                    // Example: with an allowed difference of 2, counts 3 and 6 trigger a move
                    // because 3 < 6 - 2, while 4 and 6 do not.
                    if (!(teams[i].playerCount <
                          teams[j].playerCount - maxPlayerDifferenceAllowedBetweenTeams)) continue;
                    doneTeamBalancing = true;
                    Balance_Teams(i, j);
                }
            }
        }
           
    }
    
    
    
    /// <summary>
    /// Returns teamID in every case; when all slots are taken the player ends up on no team and
    /// squadID stays 0.
    /// </summary>
    public int Add_Player_To_Team(int networkID, int teamID,out int squadID)
    {
        squadID = 0;
        Remove_Player(networkID);
        int i;
        if ((i = Get_Player_Team_Index(teamID, networkID)) > -1)
        {
            int j = Add_Player_To_Squad(teamID, networkID);
            if (j > -1) squadID = i;
            return teamID;
        }

        for (i = 0; i < teams[teamID].maxPlayers; i++)
        {
            if (teams[teamID].playerNetworkIDs[i] >= 0) continue;
            int j;
            if ((j = Add_Player_To_Squad(teamID, networkID)) > -1) squadID = j;
            Assign_Team(teamID, i, networkID,squadID);
            break;
        }

        return teamID;
    }

    
    
    
    /// <summary>
    /// Each FFA player gets a team slot and a squad of their own; squadID stays 0 if no squad is
    /// free.
    /// </summary>
    public int Add_Player_To_FFA_Team(int networkID, out int squadID)
    {
        squadID = 0;
        Remove_Player(networkID);
        for (int i = 0; i < teams[ffaTeamID].maxPlayers; i++)
        {
            if (teams[ffaTeamID].playerNetworkIDs[i] >= 0) continue;
            int sq;
            if ((sq = Add_Player_To_FFA_Squad(networkID)) > -1) squadID = sq;
            Assign_Team(ffaTeamID, i,networkID,squadID);
            break;
        }

        return ffaTeamID;
    }
    
    
    /// <summary>
    /// A squad the player already holds on this team is returned unchanged; otherwise the first
    /// squad below numPlayersPerSquad gets the ID in its first empty slot. -1 means every squad is
    /// full.
    /// </summary>
    private int Add_Player_To_Squad(int teamID, int networkID)
    {
        int tempSquadID;
        if ((tempSquadID = Get_Players_Team_Squad(teamID, networkID)) > -1)
        {
            return tempSquadID;
        }
        for (int j = 0; j < teams[teamID].numSquads; j++)
        {
            if (teams[teamID].squads[j].playerCount >= numPlayersPerSquad) continue;
            for (int i = 0; i < numPlayersPerSquad; i++)
            {
                if (teams[teamID].squads[j].playerNetworkIDs[i] >= 0) continue;
                teams[teamID].squads[j].playerCount++;
                teams[teamID].squads[j].playerNetworkIDs[i] = networkID;
                return j;
            }
        }

        return -1;
    }

    /// <summary>
    /// FFA squads hold one player in slot 0, so a squad is free only when that slot is empty, and
    /// its count is set to 1 rather than raised.
    /// </summary>
    private int Add_Player_To_FFA_Squad(int networkID)
    {
        int tempSquadID;
        if ((tempSquadID = Get_Players_Team_Squad(0, networkID)) > -1)
        {
            return tempSquadID;
        }
        for (int j = 0; j < teams[ffaTeamID].numSquads; j++)
        {
            if (teams[ffaTeamID].squads[j].playerNetworkIDs[0] >= 0) continue;
                teams[ffaTeamID].squads[j].playerCount = 1;
                teams[ffaTeamID].squads[j].playerNetworkIDs[0] = networkID;
                return j;
        }
        return -1;
    }

    /// <summary>
    /// Returns true when the player is already in the squad or was placed in it, and false when
    /// squadID is past the last squad or the squad is full; in the full case the count is still
    /// rebuilt from the slots.
    /// </summary>
    private bool Set_Player_To_Team_Squad(int teamID, int squadID, int networkID)
    {
        bool updated = false;
        if (squadID >= teams[teamID].numSquads)
        {
            return false;
        }

        for (int i = 0; i < numPlayersPerSquad; i++)
        {
            if (teams[teamID].squads[squadID].playerNetworkIDs[i] == networkID)
            {
                return true;
            }
        }
        teams[teamID].squads[squadID].playerCount = 0;
        for (int i = 0; i < numPlayersPerSquad; i++)
        {
            if (teams[teamID].squads[squadID].playerNetworkIDs[i] >= 0)
            {
                teams[teamID].squads[squadID].playerCount++;
                continue;
            }

            // Only the first empty slot takes the ID; later empty slots are passed over while the
            // count continues.
            if (updated) continue;
            
            teams[teamID].squads[squadID].playerNetworkIDs[i] = networkID;
            teams[teamID].squads[squadID].playerCount++;
            updated = true;
        }
        return updated;
    }

    /// <summary>
    /// First squad of the team that holds the ID, or -1; used as a membership test and to read a
    /// player's old squad before moving them.
    /// </summary>
    public int Get_Players_Team_Squad(int teamID, int networkID)
    {
        for (int j = 0; j < teams[teamID].numSquads; j++)
        {
            for (int i = 0; i < numPlayersPerSquad; i++)
            {
                if (teams[teamID].squads[j].playerNetworkIDs[i] == networkID)
                {
                    return j;
                }
            }
        }
        return -1;
    }
    
    /// <summary>
    /// First team holding the ID, or -1 when the player is on no team.
    /// </summary>
    public int Get_Player_Team(int networkID)
    {
        for (int j = 0; j < numTeams; j++)
        {
            for (int i = 0; i < teams[j].maxPlayers; i++)
            {
                if (teams[j].playerNetworkIDs[i] == networkID)
                {
                    return j;
                }
            }
        }

        return -1;
    }
    
    /// <summary>
    /// Applies one player's assignment: removes them from every other team, gives them a slot here
    /// if they lack one, then moves them into squadID.
    /// </summary>
    public void Receive_Player_Team_From_Network(int teamID, int networkID, int squadID)
    {
        for (int j = 0; j < numTeams; j++)
        {
            if (j == teamID) continue;
            Remove_Player_From_Team(networkID, j);
        }
        // A player without a slot here takes the first empty one and Assign_Team raises the local
        // notice; a player already on this team keeps their slot, and the local player still gets
        // the notice.
        if (Get_Player_Team_Index(teamID, networkID) < 0)
        {
            for (int i = 0; i < teams[teamID].maxPlayers; i++)
            {
                if (teams[teamID].playerNetworkIDs[i] >= 0) continue;
                Assign_Team(teamID, i,networkID,squadID);
                break;
            }
        }
        else if(pelsara_MP_Networked_Player.Get_Player_Index(networkID) == pelsara_MP_Networked_Player.localPlayerOnlineIndex)
        {
            Local_Player_Team_Changed();
        }
        
        // The old squad is read before placement so the player is cleared from it only after the
        // new squad accepted them; a full target squad leaves them where they were.
        int oldSquad = Get_Players_Team_Squad(teamID, networkID);
        if (Set_Player_To_Team_Squad(teamID,squadID, networkID) && oldSquad > -1 && oldSquad != squadID)
        {
            Remove_Player_From_Squad(teamID, oldSquad, networkID);
        }
        mainChat.Need_To_Check_Players();
        
    }

    /// <summary>
    /// Writes the ID into the slot without checking it is empty, then recounts; when the ID belongs
    /// to the local player, the team-change notice is raised.
    /// </summary>
    public void Assign_Team(int teamID, int playerTeamIDIndex, int networkID,int squadID)
    {
        teams[teamID].playerNetworkIDs[playerTeamIDIndex] = networkID;
        Recount_Team(teamID);
        if (pelsara_MP_Networked_Player.Get_Player_Index(networkID) == pelsara_MP_Networked_Player.localPlayerOnlineIndex)
        {
            Local_Player_Team_Changed();
        }
    }
    
    
    
    
    
    
    //Update Teams Points
    public void Master_Updates_Team_Points()
    {
        
    }
    
    public void Local_Update_Of_Team_Points_By_Non_Master(int teamID,int points)
    {
        // Adds to the local copy only; needToSendScore is left unchanged.
        teams[teamID].score += points;
    }

    public bool Received_All_Round_Scores()
    {
        // True once every team from multiplayerStartingTeam has a final score; teams below it are
        // not waited on.
        for (int i = multiplayerStartingTeam; i < numTeams; i++)
        {
            if (!teams[i].finalScore)
            {
                return false;
            }
            
            
        }
        return true;
    }


    public void Change_Local_Player_Squad(int newSquad)
    {
        // Clients ask the host over RPC and wait for rpc_Receive_Squad_Change; the host changes
        // its own squad at once and tells the others. Squad and team travel as bytes, so they must
        // be 0 to 255.
        if (!pelsara_Manager_MP.isHost)
        {
            photonView.RPC("rpc_Request_Squad_Change",RpcTarget.MasterClient,(byte)newSquad);
            return;
        }
        int squad;
        // Nothing happens without a local player entry or when the requested squad is the current
        // one.
        if (pelsara_MP_Networked_Player.localPlayerOnlineIndex < 0 || (squad = pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].squad) == newSquad)
        {
            return;
        }
        int team = pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].team;
        // The old squad is cleared only after the new one accepted the player, so a full squad
        // leaves them in place.
        if (Set_Player_To_Team_Squad(team,newSquad, PhotonNetwork.LocalPlayer.ActorNumber))
        {
            Remove_Player_From_Squad(team,squad,PhotonNetwork.LocalPlayer.ActorNumber);
            pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].squad = newSquad;
            photonView.RPC("rpc_Receive_Squad_Change",RpcTarget.Others,(byte)newSquad,(byte)team,PhotonNetwork.LocalPlayer.ActorNumber);
            pelsara_Manager_MP_Chat.instance.Need_To_Check_Players();
            pelsara_Manager_MP_Chat.instance.Squad_Changed();
            Local_Player_Squad_Changed();
        }
    }
    
    
    private void Check_For_Winning_Team()
    {

        // Only runs once every team from multiplayerStartingTeam has a final score, so calls made
        // while final scores are still arriving return quietly.
        for (int teamIndex = multiplayerStartingTeam; teamIndex < numTeams; teamIndex++)
        {
            if (!teams[teamIndex].finalScore)
            {
                return;
            }
        }
        
        bool switched = true;
        int c;
        int i;
        // Scores are sorted descending by repeated adjacent swaps, carrying team IDs along, with
        // the pass count capped at numTeams cubed minus one. Example: scores 0, 5, 5 for teams 0
        // to 2 become 5, 5, 0 after one pass.
        int loopCount = numTeams * numTeams * numTeams;
        int[] scores = new int[numTeams];
        int[] teamIDs;
        teamIDs = new int[numTeams];
        for (i = 0; i < numTeams; i++)
        {
            scores[i] = teams[i].score;
            teamIDs[i] = i;
        }
        while (switched && (loopCount = loopCount - 1) > 0)
        {
            switched = false;
            i = 0;
            for (c = 1; c < numTeams; c++)
            {
                if (scores[c] > scores[i])
                {
                    int s = scores[c];
                    int tID = teamIDs[c];
                    scores[c] = scores[i];
                    teamIDs[c] = teamIDs[i];
                    scores[i] = s;
                    teamIDs[i] = tID;
                    switched = true;
                }

                i++;
            }
        }

        // A strictly higher top score names that team; a tie at the top passes ffaTeamID instead.
        // Scores 7, 4, 0 give team 1; scores 5, 5, 0 give ffaTeamID. At least two teams are needed
        // for scores[1].
        if (scores[0] > scores[1])
        {
            pelsara_MP_Gameplay.instance.Round_Final_Scores_In(teamIDs[0]);
        }
        else
        {
            pelsara_MP_Gameplay.instance.Round_Final_Scores_In(ffaTeamID);
        }
    }
    
    public bool Check_For_Team_Having_Winning_Score(int winningScore)
    {
        // True as soon as any scoring team reaches winningScore; teams below
        // multiplayerStartingTeam are ignored.
        for (int i = multiplayerStartingTeam; i < numTeams; i++)
        {
            if (teams[i].score >= winningScore)
            {
                return true;
            }
        }

        return false;
    }

    public int Get_Enemy_Team_Score(int ourTeamID)
    {
        // Returns the score of the lowest-indexed team that is neither the FFA team nor ours, so
        // with several opponents only that one is read; 0 when none exists.
        for (int i = 0; i < numTeams; i++)
        {
            if (i != ffaTeamID && i != ourTeamID)
            {
                return teams[i].score;
            }
        }

        return 0;
    }
    
    
    //RPC
    [PunRPC]
    public void rpc_Request_Squad_Change(byte newSquad, PhotonMessageInfo info)
    {
        // Host side of a squad request: ignored when the sender is unknown, not in a squad of
        // their recorded team, or already in the target squad.
        int index, squad;
        if ((index = pelsara_MP_Networked_Player.Get_Player_Index(info.Sender.ActorNumber)) < 0 ||
            (squad = Get_Players_Team_Squad(pelsara_MP_Networked_Player.onlinePlayers[index].team,info.Sender.ActorNumber)) < 0 || squad == newSquad) return;
        // Same place-then-clear order as Change_Local_Player_Squad; the result goes to every
        // machine but the host, which has already applied it.
        if (Set_Player_To_Team_Squad(pelsara_MP_Networked_Player.onlinePlayers[index].team,newSquad, info.Sender.ActorNumber))
        {
            Remove_Player_From_Squad(pelsara_MP_Networked_Player.onlinePlayers[index].team,squad,info.Sender.ActorNumber);
            pelsara_MP_Networked_Player.onlinePlayers[index].squad = newSquad;
            photonView.RPC("rpc_Receive_Squad_Change",RpcTarget.Others,newSquad,(byte)pelsara_MP_Networked_Player.onlinePlayers[index].team,info.Sender.ActorNumber);
            pelsara_Manager_MP_Chat.instance.Need_To_Check_Players();
        }
    }

    /// <summary>
    /// Runs on each non-host machine: the player leaves the squad recorded in onlinePlayers and
    /// joins newSquad within their recorded team. Unknown IDs are ignored.
    /// </summary>
    [PunRPC]
    public void rpc_Receive_Squad_Change(byte newSquad,byte team, int networkID)
    {
        int index;
        if ((index = pelsara_MP_Networked_Player.Get_Player_Index(networkID)) < 0) return;
        Remove_Player_From_Squad(pelsara_MP_Networked_Player.onlinePlayers[index].team,pelsara_MP_Networked_Player.onlinePlayers[index].squad,networkID);
        pelsara_MP_Networked_Player.onlinePlayers[index].squad = newSquad;
        Set_Player_To_Team_Squad(pelsara_MP_Networked_Player.onlinePlayers[index].team,newSquad, networkID);
        pelsara_Manager_MP_Chat.instance.Need_To_Check_Players();
        if (index == pelsara_MP_Networked_Player.localPlayerOnlineIndex)
        {
            Local_Player_Squad_Changed();
        }
    }
    
    /// <summary>
    /// Stores one team's final score; the winner is chosen only when the last scoring team's final
    /// score is in.
    /// </summary>
    [PunRPC]
    public void rpc_Receive_Final_Team_Score(byte teamID,int score, PhotonMessageInfo info)
    {
        teams[teamID].score = score;
        teams[teamID].finalScore = true;
        Check_For_Winning_Team();
    }

    
    
    //Messages to local
    public void Local_Player_Team_Changed()
    {
        // Before the game has loaded, listeners are not told; a single coroutine waits for the
        // load and repeats this call, so several changes during loading give one notice.
        if (!GameManager.instance.gameLoadFinished)
        {
            if (!coRoutineRunning)
            {
                coRoutineRunning = true;
                StartCoroutine(Send_Team_Change_After_Game_Load_Finishes());
            }

            return;
        }
        
        if (cb_LocalPlayerTeamChange != null)
        {
            cb_LocalPlayerTeamChange();
        }
        
        pelsara_Manager_MP_Chat.instance.Team_Changed();
    }

    public void Local_Player_Squad_Changed()
    {
        // Squad-only notice; cb_LocalPlayerTeamChange listeners are not called.
        if (cb_LocalPlayerSquadOnlyChange != null)
        {
            cb_LocalPlayerSquadOnlyChange();
        }
        
        pelsara_Manager_MP_Chat.instance.Squad_Changed();
    }

    IEnumerator Send_Team_Change_After_Game_Load_Finishes()
    {
        coRoutineRunning = true;
        // Polls once per frame until loading finishes, then calls Local_Player_Team_Changed, which
        // now passes the load check.
        while (!GameManager.instance.gameLoadFinished)
        {
            yield return null;
        }
        Local_Player_Team_Changed();
        // Cleared after the notice so a later change during another load can start a new wait.
        coRoutineRunning = false;
    }
    
    
    
    
   
    
    //Game Over
    public void Game_Ended()
    {
        StopAllCoroutines();
        // StopAllCoroutines can stop the wait before it clears coRoutineRunning, so the flag is
        // reset here to let a later team change defer again.
        coRoutineRunning = false;
    }

    public void Game_Load_Finished(int[] intParams, float[] floatParams)
    {
        StopCoroutine(Check_For_Scores_Changed());
        // Starts the periodic score broadcast once the game has loaded.
        StartCoroutine(Check_For_Scores_Changed());
    }
    
    
    /// <summary>
    /// Rebuilds every roster: all teams are cleared, players are placed according to the match
    /// type, and each active player's team and squad are sent through Host_Sends_Player_Team.
    /// </summary>
    public void ReDo_Teams()
    {
        
        Initialize_Teams();
        int tID;
        int sID;

        switch (GameManager.instance.currentGameType.typeOfMatch)
        {
            case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
            case pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale:
                
                // Free-for-all and battle royale put every active player of the 32 slots on the
                // FFA team with a squad of their own.
                for (int i = 0; i < 32; i++)
                {
                    if (!pelsara_MP_Networked_Player.onlinePlayers[i].active) continue;
                    tID = Add_Player_To_FFA_Team(pelsara_MP_Networked_Player.onlinePlayers[i].networkID,
                        out sID);
                    pelsara_MP_Networking.instance.Host_Sends_Player_Team(pelsara_MP_Networked_Player.onlinePlayers[i].networkID,tID,sID);
                }
                break;
            case pelsara_Data_Online_Game.Online_Game_Type.CoOp:
                
                // Co-op puts every active player on the single co-op team.
                for (int i = 0; i < 32; i++)
                {
                    if (!pelsara_MP_Networked_Player.onlinePlayers[i].active) continue;
                    tID= Add_Player_To_Team(pelsara_MP_Networked_Player.onlinePlayers[i].networkID, coOpTeamID,
                        out sID);
                    pelsara_MP_Networking.instance.Host_Sends_Player_Team(pelsara_MP_Networked_Player.onlinePlayers[i].networkID,tID,sID);
                }
                break;
            default:
                
                // Team modes place parties first so members stay together, then solo players
                // (partyID -1 or below) on the emptiest team one at a time, then balance the
                // teams.
                Set_Party_Member_Counts();
                Add_Party_Members_To_Teams();
                
                for(int i=0;i<32;i++){
                    if (!pelsara_MP_Networked_Player.onlinePlayers[i].active  || pelsara_MP_Networked_Player.onlinePlayers[i].partyID >-1) continue;
        
                    tID = Add_Player_To_Team_With_Smallest_Player_Count(pelsara_MP_Networked_Player.onlinePlayers[i].networkID,
                        out sID);
                }

                Balance_Teams();
                // Sending waits until after balancing; the values sent are the team and squad
                // fields of each onlinePlayers entry, not the results returned above.
                for (int i = 0; i < 32; i++)
                {
                    if (!pelsara_MP_Networked_Player.onlinePlayers[i].active) continue;
                    pelsara_MP_Networking.instance.Host_Sends_Player_Team(
                        pelsara_MP_Networked_Player.onlinePlayers[i].networkID,
                        pelsara_MP_Networked_Player.onlinePlayers[i].team,
                        pelsara_MP_Networked_Player.onlinePlayers[i].squad);
                }

                break;
        }
    }
    
    
    /// <summary>
    /// One distinct party: its partyID, -1 while the record is free, and how many online players
    /// belong to it.
    /// </summary>
    public class party_record
    {
        public int count;
        public int partyID = -1;

        public party_record()
        {
        }

    }

    /// <summary>
    /// Rebuilds parties from the 32 online player slots: each player with partyID 0 or above raises
    /// their party's count or claims the first free record, then records are sorted by member
    /// count, largest first.
    /// </summary>
    private void Set_Party_Member_Counts()
    {
        bool foundParty;
        byte loopStarter = 0;
        byte i;
        byte j;
        numParties = 0;
        for (i = 0; i < 32; i++)
        {
            // Records are created once and reused; only partyID is cleared here, and count is
            // reset to 1 when a record is claimed.
            if (parties[i] == null) parties[i] = new party_record();
            parties[i].partyID = -1;
        }
        for (i = 0; i < 32; i++)
        {
            if (pelsara_MP_Networked_Player.onlinePlayers[i].partyID <= -1) continue;
            foundParty = false;
            for (j = 0; j < 32; j++)
            {
                if (parties[j].partyID != pelsara_MP_Networked_Player.onlinePlayers[i].partyID) continue;
                foundParty = true;
                parties[j].count++;
                break;
            }

            if (foundParty) continue;
            for (j = 0; j < 32; j++)
            {
                if (parties[j].partyID >= 0) continue;
                numParties++;
                parties[j].partyID = pelsara_MP_Networked_Player.onlinePlayers[i].partyID;
                parties[j].count = 1;
                break;
            }
        }

        bool changed = true;
        // Adjacent-swap sort over the first numParties records, stopped after 99 passes. Example:
        // counts 1, 3, 2 become 3, 1, 2 and then 3, 2, 1 within the first pass.
        while (changed && (loopStarter = (byte)(loopStarter + 1)) < 100)
        {
            changed = false;
            for (i = 0, j = 1; j < numParties; i++, j++)
            {
                if (parties[i].count < parties[j].count)
                {
                    changed = true;
                    party_record temp = parties[i];
                    parties[i] = parties[j];
                    parties[j] = temp;
                }
            }
        }
    }
    
    
}
