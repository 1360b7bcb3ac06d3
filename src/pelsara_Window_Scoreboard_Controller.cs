/*
 * Drives the end-of-round team scoreboard: when the current match type is team-based, Update shows
 * the board, reconfigures the round-over camera and sets a Victory, Defeat or Tie banner once per
 * round, then redraws both team tables every frame through Draw_Team. Draw_Team snapshots each
 * team's players into records, sorts them by score and writes them into row objects, which
 * CreatePlayerRows rebuilds whenever the player count changes. Controller, keyboard and row-click
 * input move a selection held in the field teamIndex (which table) and the static
 * pelsara_Window_Scoreboard.scoreboardSelectedPlayer (which row); UpdateIndicators and the mute
 * and friend buttons act on that selection. Close_Results_Screen must run to restore the camera
 * and to let the next round's first-show setup happen again.
 */
using FloatSignedCompress;
using IntSignedCompress;
using System;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using TMPro;
using MelriVia;

// Controls main Game scoreboard
public class pelsara_Window_Scoreboard_Controller : MonoBehaviour
{
    // Object References
    // ----------------------------------------
    public static pelsara_Window_Scoreboard_Controller instance;

    // Inspector References and Properties
    public LayerMask cameraLayerMask;
    /// <summary>
    /// One entry per on-screen table, each bound to a team through its teamID. Start, the Update
    /// draw loop and Button_Disable_Chat only ever use entries 0 and 1, and Button_Disable_Chat
    /// indexes both directly, so it needs at least two entries.
    /// </summary>
    public scoreboard_data[] scoreboards;

    /// <summary>
    /// Row tints copied into each row's startColor by Draw_Team: other players get a fully
    /// transparent white (alpha 0), the local player a translucent green.
    /// </summary>
    [NonSerialized]
    public Color otherPlayers = new Color(1f, 1f, 1f, 0f); // Row color for other players
    [NonSerialized]
    public Color currentPlayer = new Color(0f, 0.725f, 0f, 0.608f); // Row color for player
    /// <summary>
    /// Stored in a player's record as the VR label when that player is in VR; non-VR players get an
    /// empty string.
    /// </summary>
    [NonSerialized]
    public string vrString = "vr";

    // Indicator strings
    private string muteString = "Mute";
    private string unmuteString = "Unmute";
    /// <summary>
    /// The chat indicator reads "Disable Chat" while the local player is unmuted and "Enable Chat"
    /// while muted.
    /// </summary>
    private string disableString = "Disable Chat";
    private string enableString = "Enable Chat";

    // Object References
    [Space]
    [Header("Headers and Backgrounds")]
    public TextMeshProUGUI timeRemaining;
    public TextMeshProUGUI VictoryDefeatText;
    public TextMeshProUGUI VictoryDefeatTextShadow;

    [Space]
    [Header("Row Generation")]
    public GameObject rowPrefab;
    /// <summary>
    /// Y of the first row; every later row sits one row height lower. With an offset of 0 and
    /// 40-unit rows, rows land at 0, -40 and -80.
    /// </summary>
    public int rowInitialOffset;

    [Space]
    [Header("Indicators")]
    public Image muteIndicatorImage;
    public Text muteIndicatorText;
    public Image friendRequestIndicatorImage;
    public Text friendRequestIndicatorText;
    public Image disableIndicatorImage;
    public Text disableIndicatorText;
    /// <summary>
    /// Index into scoreboards (not a team ID) of the table that navigation, muting and indicators
    /// act on. The D-pad toggles it between 0 and 1, and SelectRow sets it from a clicked row.
    /// </summary>
    [NonSerialized]
    public byte teamIndex;

    public pelsara_Window_Scoreboard[] inGameScoreBoardPanels;
    public GameObject scoreboardTab;
    public GameObject backgroundImage;

    /// <summary>
    /// Update compares this with the wanted state each frame, so Set_Visibility runs only when the
    /// state actually changes.
    /// </summary>
    [NonSerialized]
    public bool currentVisibility; // Controls visibility in LateUpdate
    [NonSerialized]
    public bool showingMedals;
    /// <summary>
    /// Cleared only by Close_Results_Screen; while it stays set, the camera setup and result banner
    /// are not repeated.
    /// </summary>
    [NonSerialized]
    public bool shownForRound; // So we only show once (slightly higher performance)
    /// <summary>
    /// Set only after the camera's original settings are captured, so Close_Results_Screen writes
    /// back real values and does so once.
    /// </summary>
    [NonSerialized]
    public bool needToRestoreCamera;
    [NonSerialized]
    public int originalCullingMask;
    [NonSerialized]
    public Color originalColor;
    [NonSerialized]
    public CameraClearFlags originalFlags;

    [NonSerialized]
    public pelsara_UI mainUI;
    [NonSerialized]
    public GameManager sceneManager;
    [NonSerialized]
    public pelsara_MP_Networking mainNetwork;
    [NonSerialized]
    public pelsara_MP_Gameplay mainNetworkGame;
    [NonSerialized]
    public pelsara_Team_Manager teamManager;

    private float timeMenuButtonHeld;

    // Awake is called when script is initialized
    public virtual void Awake()
    {
        // The singleton is assigned in Awake so other scripts can reach it before any Start runs.
        instance = this;
        base_Awake();
    }

    public void base_Awake()
    {
    }

    // Start is called when scene starts
    void Start()
    {
        // Cached in Start rather than Awake so the other singletons have already assigned their
        // instance in their own Awake.
        mainUI = pelsara_UI.instance;
        mainNetwork = pelsara_MP_Networking.instance;
        mainNetworkGame = pelsara_MP_Gameplay.instance;
        teamManager = pelsara_Team_Manager.instance;

        // Each of the first two tables begins with an empty row array. The first Draw_Team then
        // sees a count mismatch and instantiates rows. The length checks prevent an index error
        // when fewer tables are set up.
        if (scoreboards.Length >= 1)
        {
            scoreboards[0].playerRows = new pelsara_Scoreboard_Row[0];
        }
        if (scoreboards.Length >= 2)
        {
            scoreboards[1].playerRows = new pelsara_Scoreboard_Row[0];
        }
        // Starts hidden, so the first Update in a team match sees a change and shows the board.
        Set_Visibility(false);
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Process button input
        bool firstShow = false;
        // The board is wanted only for team-based matches; free-for-all, single player, offline
        // co-op and co-op keep it hidden.
        bool needToShow = pelsara_MP_Gameplay.currentGameType.typeOfMatch != pelsara_Data_Online_Game.Online_Game_Type.FreeForAll
              && pelsara_MP_Gameplay.currentGameType.typeOfMatch != pelsara_Data_Online_Game.Online_Game_Type.SinglePlayer
              && pelsara_MP_Gameplay.currentGameType.typeOfMatch != pelsara_Data_Online_Game.Online_Game_Type.OfflineCoOp &&
              pelsara_MP_Gameplay.currentGameType.typeOfMatch != pelsara_Data_Online_Game.Online_Game_Type.CoOp;

        // Hiding here only flips the UI objects; restoring the camera is left to
        // Close_Results_Screen.
        if (currentVisibility != needToShow)
        {
            // Update for show/hide
            Set_Visibility(needToShow);
        }

        // Update if visible
        if (needToShow)
        {
            pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;

            // Runs once per round. The camera's culling mask, background colour and clear flags
            // are saved before being overwritten so Close_Results_Screen can put them back.
            if (!shownForRound)
            {
                // Display endgame scoreboard panel
                shownForRound = true;

                sceneManager = GameManager.instance;

                originalCullingMask = sceneManager.roundOverCamera.cullingMask;
                originalColor = sceneManager.roundOverCamera.backgroundColor;
                originalFlags = sceneManager.roundOverCamera.clearFlags;

                // From here the round-over camera draws only the layers in cameraLayerMask, over
                // solid black.
                sceneManager.roundOverCamera.cullingMask = cameraLayerMask;
                sceneManager.roundOverCamera.backgroundColor = Color.black;
                sceneManager.roundOverCamera.clearFlags = CameraClearFlags.SolidColor;
                needToRestoreCamera = true;

                firstShow = true;
                Set_Visibility(true);

                // Both scores stay 0 until every round score has arrived, which yields "Tie!".
                // With scores of 3 and 1 the banner reads "Victory!"; with 1 and 3 it reads
                // "Defeat!".
                int selfScore = 0;
                int enemyScore = 0;

                if (teamManager.Received_All_Round_Scores())
                {
                    selfScore = teamManager.teams[sceneManager.localPlayerTeamID].score;
                    enemyScore = teamManager.Get_Enemy_Team_Score(sceneManager.localPlayerTeamID);
                }

                if (selfScore > enemyScore)
                {
                    Set_Results_Text("Victory!");
                }
                else if (enemyScore > selfScore)
                {
                    Set_Results_Text("Defeat!");
                }
                else
                {
                    Set_Results_Text("Tie!");
                }
            }

            // Navigation runs only when no other UI window is open. The else-if chain handles at
            // most one input per frame, and each handled flag is cleared so it does not fire again
            // next frame.
            if (mainUI.numOpenWindows < 1)
            {
                if (pelsara_GlobalVariables.controllerDPadDownPressed)
                {
                    pelsara_GlobalVariables.controllerDPadDownPressed = false;
                    // Pre-increments, then wraps to 0 at the row count. With 3 rows and row 2
                    // selected, 3 ≥ 3 gives 0.
                    pelsara_Window_Scoreboard.scoreboardSelectedPlayer = (++pelsara_Window_Scoreboard.scoreboardSelectedPlayer >= scoreboards[teamIndex].playerRows.Length) ? 0 : pelsara_Window_Scoreboard.scoreboardSelectedPlayer;
                }
                else if (pelsara_GlobalVariables.controllerDPadUpPressed)
                {
                    pelsara_GlobalVariables.controllerDPadUpPressed = false;
                    // Steps up one row, or wraps from row 0 to the last row. With an empty table
                    // this yields -1, which the clamp below lifts back to 0.
                    pelsara_Window_Scoreboard.scoreboardSelectedPlayer = (pelsara_Window_Scoreboard.scoreboardSelectedPlayer != 0) ? --pelsara_Window_Scoreboard.scoreboardSelectedPlayer : scoreboards[teamIndex].playerRows.Length - 1;
                }
                else if (pelsara_GlobalVariables.controllerDPadLeftPressed)
                {
                    pelsara_GlobalVariables.controllerDPadLeftPressed = false;
                    // Left and right both simply toggle between tables 0 and 1.
                    teamIndex = (byte)((teamIndex == 1) ? 0 : 1);
                }
                else if (pelsara_GlobalVariables.controllerDPadRightPressed)
                {
                    pelsara_GlobalVariables.controllerDPadRightPressed = false;
                    teamIndex = (byte)((teamIndex == 1) ? 0 : 1);
                }
                else if (pelsara_GlobalVariables.controllerButtonAPressed || Input.GetKeyUp(KeyCode.Return))
                {
                    pelsara_GlobalVariables.controllerButtonAPressed = false;
                    Button_Mute();
                }
                else if (pelsara_GlobalVariables.controllerButtonYPressed)
                {
                    pelsara_GlobalVariables.controllerButtonYPressed = false;
                    Button_Friend_Request();
                }
                else if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape))
                {
                    pelsara_GlobalVariables.controllerButtonBPressed = false;
                    Button_Show_MapVote();
                }

                // Input:
                pelsara_Window_Scoreboard.scoreboardSelectedPlayer = pelsara_Window_Scoreboard.scoreboardSelectedPlayer >= scoreboards[teamIndex].playerRows.Length ? (scoreboards[teamIndex].playerRows.Length > 0 ? scoreboards[teamIndex].playerRows.Length - 1 : 0) : pelsara_Window_Scoreboard.scoreboardSelectedPlayer;
                // The line above pulls an index past the end back to the table's last row, or to 0
                // when the table is empty; this line lifts a negative index to 0. For example,
                // switching from a 5-row table with row 4 selected to a 2-row table gives row 1.
                pelsara_Window_Scoreboard.scoreboardSelectedPlayer = (pelsara_Window_Scoreboard.scoreboardSelectedPlayer < 0) ? 0 : pelsara_Window_Scoreboard.scoreboardSelectedPlayer;

                // UpdateIndicators indexes playerRows with the selected index, so it relies on the
                // clamp just above.
                UpdateIndicators();
            }

            // Handled outside the open-window check, so X toggles the local player's chat even
            // while another window is open.
            if (pelsara_GlobalVariables.controllerButtonXPressed)
            {
                pelsara_GlobalVariables.controllerButtonXPressed = false;
                Button_Disable_Chat();
            }

            // Update both Tables
            for (byte tableIndex = 0; tableIndex < 2; tableIndex++)
            {
                // Stops early when fewer than two tables are configured.
                if ((scoreboards.Length - 1) < (int)tableIndex)
                {
                    break;
                }

                // In the current table, the selected row is selected only if it is not already, so
                // SetRowSelected does not run every frame; isMainPlayer is true when that row is
                // the local player. Every row in the other table is deselected.
                if (scoreboards[tableIndex].playerRows != null && scoreboards[tableIndex].playerRows.Length > 0)
                {
                    if (tableIndex == teamIndex)
                    {
                        if ((pelsara_Window_Scoreboard.scoreboardSelectedPlayer < scoreboards[teamIndex].playerRows.Length) && !scoreboards[teamIndex].playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].isSelected)
                        {
                            SetRowSelected(teamIndex, scoreboards[teamIndex].playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer], true, scoreboards[teamIndex].playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].onlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex);
                        }
                    }
                    else
                    {
                        SetRowSelected(tableIndex, null, false, false);
                    }
                }

                // Runs every frame for each table, including empty ones, which is how rows get
                // created and kept in sync.
                Draw_Team(tableIndex);
            }

            // Update the Time Left string
            pelsara_Main_Game.instance.Set_Character_Array_To_Time(pelsara_MP_Gameplay.timeLeftInMatch);
            timeRemaining.SetCharArray(pelsara_Main_Game.instance.charArray);

            if (firstShow)
            {
                Update_Local_Player_Info();
            }
        } // visible
    } // Update

    /// <summary>
    /// The background and the tab button are always set opposite to each other. currentVisibility
    /// is recorded here so Update can detect the next change.
    /// </summary>
    public void Set_Visibility(bool isVisible)
    {
        timeMenuButtonHeld = 0f;
        currentVisibility = isVisible;
        backgroundImage.SetActive(isVisible);
        scoreboardTab.SetActive(!isVisible);
    }

    public void Set_Results_Text(string message)
    {
        // The main and shadow texts get the same message so they stay identical.
        VictoryDefeatText.SetText(message);
        VictoryDefeatTextShadow.SetText(message);
    }

    public void Close_Results_Screen()
    {
        // Clearing this means that if the match type still calls for the board, the next Update
        // shows it again and repeats the camera setup and result banner.
        shownForRound = false;

        if (needToRestoreCamera)
        {
            needToRestoreCamera = false;

            // Unity's null comparison is also true for a destroyed camera; in that case an error
            // is logged instead, and the flag stays cleared.
            if (sceneManager.roundOverCamera != null)
            {
                sceneManager.roundOverCamera.cullingMask = originalCullingMask;
                sceneManager.roundOverCamera.backgroundColor = originalColor;
                sceneManager.roundOverCamera.clearFlags = originalFlags;
            }
            else
            {
                Debug.LogError("*** Error: round over camera null when closing scoreboard");
            }
        }

        Set_Visibility(false);
    }

    /// <summary>
    /// Translates VR select and back into the controller A and B flags, so Update's controller
    /// handling also serves VR input.
    /// </summary>
    public void ACTUATOR_Process_Input()
    {
        if (pelsara_GlobalVariables.inputVRSelectPressed)
        {
            pelsara_GlobalVariables.controllerButtonAPressed = true;
        }

        if (pelsara_GlobalVariables.inputVRBackPressed)
        {
            pelsara_GlobalVariables.controllerButtonBPressed = true;
        }
    }

    /// <summary>
    /// Toggles mute on the first selected row in the current table, skipping the local player's own
    /// row, so selecting yourself does nothing.
    /// </summary>
    public void Button_Mute()
    {
        for (int i = 0; i < scoreboards[teamIndex].playerRows.Length; i++)
        {
            if (scoreboards[teamIndex].playerRows[i].onlineIndex != pelsara_MP_Networked_Player.localPlayerOnlineIndex && scoreboards[teamIndex].playerRows[i].isSelected)
            {
                // Toggle muting
                scoreboards[teamIndex].playerRows[i].ToggleMute();
                break;
            }
        }
    }

    public void Button_Show_MapVote()
    {
        // Allows player to send a request to vote for map changes - feature not included in this game.
    }

    /// <summary>
    /// Looks in the current table for a selected row that is not the local player and stops at the
    /// first one found.
    /// </summary>
    public void Button_Friend_Request()
    {
        // Platform specific friend request
        for (int i = 0; i < scoreboards[teamIndex].playerRows.Length; i++)
        {
            if (scoreboards[teamIndex].playerRows[i].isSelected && scoreboards[teamIndex].playerRows[i].onlineIndex != pelsara_MP_Networked_Player.localPlayerOnlineIndex)
            {
                pelsara_Data_Hardware_Platform.platformType platform = pelsara_Manager_Hardware_Platforms.currentPlatform.platform; // platform
                return;
            }
        }
    }

    /// <summary>
    /// Searches tables 0 and 1 for the local player's row and toggles mute on it. The X flag is
    /// cleared only when that row is found, and break leaves only the inner loop, so both tables
    /// are always searched.
    /// </summary>
    public void Button_Disable_Chat()
    {
        // Disable Chat
        for (int i = 0; i < 2; i++) // Check both team scoreboards
        {
            for (int j = 0; j < scoreboards[i].playerRows.Length; j++) // Find local player row
            {
                if(scoreboards[i].playerRows[j].onlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex)
                {
                    pelsara_GlobalVariables.controllerButtonXPressed = false;
                    scoreboards[i].playerRows[j].ToggleMute();
                    break;
                }
            }
        }
    } // Button_Disable_Chat

    /// <summary>
    /// The chat indicator is always shown. The mute and friend indicators appear only when the
    /// selected row belongs to a remote player on Oculus or Steam, and an empty table hides them
    /// both.
    /// </summary>
    public void UpdateIndicators()
    {
        SetDisableChatIndicatorVisible(true);

        if (scoreboards[teamIndex].playerRows != null && scoreboards[teamIndex].playerRows.Length > 0)
        {
            if(scoreboards[teamIndex].playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].onlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex)
            {
                SetMuteIndicatorVisible(false);
                SetFriendRequest_Status(false);
            }
            else
            {
                // The platform is resolved in a chain: the row's onlineIndex gives the online
                // player, whose hardwarePlatformIndex selects an entry in the platform manager's
                // list.
                pelsara_Data_Hardware_Platform.platformType platform = pelsara_Manager_Hardware_Platforms.instance.platforms[pelsara_MP_Networked_Player.onlinePlayers[scoreboards[teamIndex].playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].onlineIndex].hardwarePlatformIndex].platform; // platform
                switch (platform) // platform
                {
                    case pelsara_Data_Hardware_Platform.platformType.Oculus:
                    case pelsara_Data_Hardware_Platform.platformType.Steam:
                        if (pelsara_MP_Networked_Player.onlinePlayers[scoreboards[teamIndex].playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].onlineIndex].isMuted)
                        {
                            SetMuteIndicatorVisible(true);
                            muteIndicatorText.text = unmuteString;
                        }
                        else
                        {
                            SetMuteIndicatorVisible(true);
                            muteIndicatorText.text = muteString;
                        }
                        SetFriendRequest_Status(true);
                        break;
                    default: // platform
                        SetFriendRequest_Status(false);
                        SetMuteIndicatorVisible(false);
                        break;
                }
            }
        }
        else
        {
            SetMuteIndicatorVisible(false);
            SetFriendRequest_Status(false);
        }

        // Reads the local player's own mute state, so a muted local player sees "Enable Chat".
        if (pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].isMuted)
        {
            disableIndicatorText.text = enableString;
        }
        else
        {
            disableIndicatorText.text = disableString;
        }
    } // UpdateIndicators

    /// <summary>
    /// A per-player snapshot used by Draw_Team. Stats are kept as display strings, plus a numeric
    /// scoreValue for sorting, because comparing strings would put "9" above "10".
    /// </summary>
    public struct scoreRecord
    {
        public int onlineIndex;
        public string name;
        public string score;
        public string kills;
        public string deaths;
        public string shots;
        public string killStreaks;
        public string headShots;
        public string vrStatus;
        public string partyLabel;
        public int scoreValue;

        public Color rowColor;
        public Sprite iconPlatform;

    }

    /// <summary>
    /// One table's configuration: teamID picks the team from the team manager, and rows are
    /// instantiated under parentTransform.
    /// </summary>
    [Serializable]
    public class scoreboard_data
    {
        public byte teamID;
        public TextMeshProUGUI teamName;

        public pelsara_Scoreboard_Row[] playerRows;            
        public Transform parentTransform;

        private scoreRecord[] playerRecords;
        
    }

    /// <summary>
    /// Works in three passes: count the team's occupied slots, build a record for each slot that
    /// resolves to an online player, then sort the records by score and write them into the rows.
    /// </summary>
    public void Draw_Team(byte sbIndex)
    {
        bool hasChangedSort = true;
        byte i;
        // This local shadows the teamIndex field and holds a team ID rather than a table index.
        byte teamIndex = scoreboards[sbIndex].teamID;
        int playerIndex;
        int j = 0;
        int k;
        int playerCount = 0;
        int updateCount = 0;
        int localPlayerOnlineIndex = pelsara_MP_Networked_Player.localPlayerOnlineIndex;

        // Update Team Score
        pelsara_Variables.team_manager_team team = pelsara_Team_Manager.instance.teams[teamIndex];
        // Co-op shows the team name alone; other modes append the score, such as the name followed
        // by ": 12".
        if(GameManager.instance.currentGameType.typeOfMatch == pelsara_Data_Online_Game.Online_Game_Type.CoOp)
        {
            scoreboards[sbIndex].teamName.text = team.teamName;
        }
        else
        {
            scoreboards[sbIndex].teamName.text = team.teamName + ": " + team.score.ToString();
        }

        int networkID;
        pelsara_MP_Networked_Player.Network_Player record;

        // Update Score Records
        for (i = 0; i < team.maxPlayers; i++)
        {
            // Network ID
            networkID = team.playerNetworkIDs[i];
            // A slot holding -1 is empty. This first pass only counts occupied slots so the arrays
            // can be sized.
            if (networkID > -1)
            {
                playerCount++;
            }
        }

        // Sized by occupied slots, but a slot whose network ID is not found is skipped below.
        // playerCount is then cut to j, and any trailing records go unused.
        scoreRecord[] playerRecords = new scoreRecord[playerCount];
        int[] sortOrder = new int[playerCount];

        for (i = 0; i < team.maxPlayers; i++)
        {
            // Network ID
            networkID = team.playerNetworkIDs[i];
            if (networkID > -1)
            {
                playerIndex = pelsara_MP_Networked_Player.Get_Player_Index(networkID);
                // A negative index means no online player matches this network ID, so that slot is
                // skipped.
                if (playerIndex > -1)
                {
                    record = pelsara_MP_Networked_Player.onlinePlayers[playerIndex];

                    // Add to records
                    sortOrder[j] = j;
                    // sortOrder starts as the identity permutation; sorting later rearranges these
                    // indices and never moves the records themselves.
                    playerRecords[j].onlineIndex = playerIndex;
                    playerRecords[j].name = record.playerName;
                    playerRecords[j].rowColor = playerIndex == localPlayerOnlineIndex ? this.currentPlayer : this.otherPlayers;
                    // Stats are read by position: slot 0 into score and scoreValue, 2 into deaths,
                    // 1 into kills, 4 into head shots and 5 into kill streaks.
                    playerRecords[j].score = record.stats[0].ToString();
                    playerRecords[j].scoreValue = record.stats[0];
                    playerRecords[j].deaths = record.stats[2].ToString();
                    playerRecords[j].kills = record.stats[1].ToString();
                    playerRecords[j].headShots = record.stats[4].ToString();
                    playerRecords[j].killStreaks = record.stats[5].ToString();
                    playerRecords[j].vrStatus = record.isVRPlayer ? vrString : "";
                    // Party IDs become letters: 0 gives "A", 1 gives "B", and a negative ID gives
                    // an empty label.
                    playerRecords[j].partyLabel = record.partyID < 0 ? "" : ((char)(record.partyID + 65)).ToString();
                    playerRecords[j].iconPlatform = pelsara_Manager_Hardware_Platforms.instance.Set_Sprite_For_Platform(record.hardwarePlatformIndex, pelsara_Manager_Hardware_Platforms.platform_button.platformScoreboard); // platform
                    j++;
                }
            }
        }

        playerCount = j;

        // Sort Scores
        while ((updateCount < 100) & hasChangedSort)
        {
            // A bubble sort over sortOrder, descending by scoreValue, that stops after a pass with
            // no swap or after 100 passes. For scores 5, 9, 7 the order goes 0,1,2 → 1,0,2 →
            // 1,2,0, and the next pass makes no swap. The strict > leaves tied players in their
            // slot order.
            hasChangedSort = false;
            updateCount++;
            for (i = 0; i < playerCount - 1; i++)
            {
                if (playerRecords[sortOrder[i + 1]].scoreValue > playerRecords[sortOrder[i]].scoreValue)
                {
                    j = sortOrder[i];
                    sortOrder[i] = sortOrder[i + 1];
                    sortOrder[i + 1] = j;
                    hasChangedSort = true;
                }
            }
        }

        // Check if array has changed size
        if (scoreboards[sbIndex].playerRows == null || scoreboards[sbIndex].playerRows.Length != playerCount)
        {
            // Any change in player count destroys and rebuilds every row, so afterwards the row
            // array length equals playerCount.
            CreatePlayerRows(sbIndex, playerCount);
        }

        // Update Rows
        for (j = 0; j < playerCount; j++)
        {
            // Lookup player
            k = sortOrder[j];
            playerIndex = playerRecords[k].onlineIndex;
            // Each row records which online player it now shows; selection, muting and indicators
            // find players through this value.
            scoreboards[sbIndex].playerRows[j].onlineIndex = playerIndex;

            // Update onscreen rows

            // Texts
            scoreboards[sbIndex].playerRows[j].playerName.text = playerRecords[k].name;
            scoreboards[sbIndex].playerRows[j].playerScore.text = playerRecords[k].score;
            scoreboards[sbIndex].playerRows[j].playerDeaths.text = playerRecords[k].deaths;
            scoreboards[sbIndex].playerRows[j].playerKills.text = playerRecords[k].kills;
            scoreboards[sbIndex].playerRows[j].startColor = playerRecords[k].rowColor;

            // Rank
            scoreboards[sbIndex].playerRows[j].playerRank.sprite = mainUI.rankSprites[pelsara_MP_Networked_Player.onlinePlayers[playerIndex].rank];

            // Platform
            scoreboards[sbIndex].playerRows[j].iconPlatform.sprite = playerRecords[k].iconPlatform;

            // Update mute indicators
            record = pelsara_MP_Networked_Player.onlinePlayers[playerIndex];
            // The audio icon is updated only when the player's team matches this table's team ID.
            // Muted takes precedence over talking, and talking over the normal icon.
            if (record.team == teamIndex)
            {
                if (record.isMuted)
                {
                    scoreboards[sbIndex].playerRows[j].audioIcon.sprite = scoreboards[sbIndex].playerRows[j].muted;
                }
                else if (record.isTalking)
                {
                    scoreboards[sbIndex].playerRows[j].audioIcon.sprite = scoreboards[sbIndex].playerRows[j].speaking;
                }
                else
                {
                    scoreboards[sbIndex].playerRows[j].audioIcon.sprite = scoreboards[sbIndex].playerRows[j].normal;
                }
            }
        }

        // Disable unused rows
        k = scoreboards[sbIndex].playerRows.Length;
        for (; j < k; j++)
        {
            scoreboards[sbIndex].playerRows[j].playerName.text = "";
            scoreboards[sbIndex].playerRows[j].playerScore.text = "";
            scoreboards[sbIndex].playerRows[j].playerDeaths.text = "";
            scoreboards[sbIndex].playerRows[j].playerKills.text = "";
            scoreboards[sbIndex].playerRows[j].iconPlatform = null;
        }
    } // Draw_Team

    /// <summary>
    /// Destroys every existing row and instantiates rowCount fresh ones. Each new row's selection
    /// event is wired to SelectRow, and selection state starts over with the new objects.
    /// </summary>
    public void CreatePlayerRows(byte scoreboardIndex, int rowCount)
    {
        byte i;
        // Destroy existing rows
        if (scoreboards[scoreboardIndex].playerRows != null)
        {
            for (i = 0; i < scoreboards[scoreboardIndex].playerRows.Length; i++)
            {
                Destroy(scoreboards[scoreboardIndex].playerRows[i].gameObject);
            }
        }

        // Allocate new rows
        scoreboards[scoreboardIndex].playerRows = new pelsara_Scoreboard_Row[rowCount];

        // Instantiate new rows
        for (i = 0; i < scoreboards[scoreboardIndex].playerRows.Length; i++)
        {
            // Instantiate row
            GameObject rowObject = Instantiate(rowPrefab, scoreboards[scoreboardIndex].parentTransform);
            scoreboards[scoreboardIndex].playerRows[i] = rowObject.GetComponent<pelsara_Scoreboard_Row>();
            scoreboards[scoreboardIndex].playerRows[i].event_Row_Selected = SelectRow;

            // Set position on screen
            RectTransform rectTransform = scoreboards[scoreboardIndex].playerRows[i].rectTransform;
            Vector3 newPosition = rectTransform.anchoredPosition;
            // Stacks rows downward from rowInitialOffset. Row 2 with a 40-unit height and an
            // offset of 100 sits at y = 20.
            newPosition.y = rowInitialOffset - i * rectTransform.rect.height;
            rectTransform.anchoredPosition = newPosition;
        }
    }

    /// <summary>
    /// The teamIndex parameter is a table index here. Every row other than row is deselected (all
    /// rows when row is null), then row alone receives the selected value; isMainPlayer is passed
    /// to every call.
    /// </summary>
    public void SetRowSelected(byte teamIndex, pelsara_Scoreboard_Row row, bool selected, bool isMainPlayer)
    {
        // Deselect all others
        if (scoreboards[teamIndex].playerRows != null)
        {
            for (int i = 0; i < scoreboards[teamIndex].playerRows.Length; i++)
            {
                if (row == null || scoreboards[teamIndex].playerRows[i] != row)
                {
                    scoreboards[teamIndex].playerRows[i].SetSelected(false, isMainPlayer);
                }
            }
        }

        // Select selected
        if (row != null)
        {
            row.SetSelected(selected, isMainPlayer);
        }
    }

    /// <summary>
    /// Called through a row's selection event. It makes the clicked row's table the current one and
    /// its position the selected row.
    /// </summary>
    public void SelectRow(pelsara_Scoreboard_Row row)
    {
        for (int i = 0; i < scoreboards.Length; i++)
        {
            for (int j = 0; j < scoreboards[i].playerRows.Length; j++)
            {
                if (scoreboards[i].playerRows[j] == row)
                {
                    teamIndex = (byte)i;
                    pelsara_Window_Scoreboard.scoreboardSelectedPlayer = j;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Selects the local player's row in the first table whose teamID is the local team, clamps the
    /// index as Update does, and returns. If no table matches the local team, nothing changes.
    /// </summary>
    public void Update_Local_Player_Info()
    {
        byte sbIndex, rowIndex;
        int localPlayerOnlineIndex = pelsara_MP_Networked_Player.localPlayerOnlineIndex;

        for (sbIndex = 0; sbIndex < scoreboards.Length; sbIndex++)
        {
            if (scoreboards[sbIndex].teamID == pelsara_MP_Networked_Player.localPlayerTeamID)
            {
                for (rowIndex = 0; rowIndex < scoreboards[sbIndex].playerRows.Length; rowIndex++)
                {
                    if (scoreboards[sbIndex].playerRows[rowIndex].onlineIndex == localPlayerOnlineIndex)
                    {
                        pelsara_Window_Scoreboard.scoreboardSelectedPlayer = rowIndex;
                        SetRowSelected(sbIndex, scoreboards[sbIndex].playerRows[rowIndex], true, true);
                        break;
                    }
                }

                // Same clamp as in Update: an index past the end drops to the last row, or to 0
                // when the table has no rows.
                pelsara_Window_Scoreboard.scoreboardSelectedPlayer = pelsara_Window_Scoreboard.scoreboardSelectedPlayer >= scoreboards[sbIndex].playerRows.Length ? (scoreboards[sbIndex].playerRows.Length > 0 ? scoreboards[sbIndex].playerRows.Length - 1 : 0) : pelsara_Window_Scoreboard.scoreboardSelectedPlayer;
                pelsara_Window_Scoreboard.scoreboardSelectedPlayer = (pelsara_Window_Scoreboard.scoreboardSelectedPlayer < 0) ? 0 : pelsara_Window_Scoreboard.scoreboardSelectedPlayer;
                return;
            }
        }
    }
    /// <summary>
    /// The indicator's text and image are always enabled together; the two methods below follow the
    /// same pattern.
    /// </summary>
    public void SetMuteIndicatorVisible(bool isVisible)
    {
        muteIndicatorText.enabled = isVisible;
        muteIndicatorImage.enabled = isVisible;
    }

    public void SetFriendRequest_Status(bool isVisible)
    {
        friendRequestIndicatorText.enabled = isVisible;
        friendRequestIndicatorImage.enabled = isVisible;
    }

    public void SetDisableChatIndicatorVisible(bool isVisible)
    {
        disableIndicatorText.enabled = isVisible;
        disableIndicatorImage.enabled = isVisible;
    }
}
