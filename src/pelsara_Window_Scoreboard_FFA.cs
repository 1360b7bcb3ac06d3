/*
 * Draws one of two side-by-side panels of a scoreboard for the local player's team, sorted by
 * score, and lets a controller move a selection across the rows to mute, unmute or report other
 * players. pelsara_Start must run first to cache singletons, choose this panel's half of the team
 * slots and subscribe to team changes. Each Update then reads controller flags, refreshes the
 * highlighted row and action hints, and calls Draw_Team, which gathers player stats into
 * playerRecords, sorts them and writes this panel's slice into row objects made by
 * CreatePlayerRows. The panels share the selected panel index and selected row index through
 * static fields on other scoreboard classes, and scoreboardsHandledInput, set in Update and
 * cleared in LateUpdate, lets at most one scoreboard consume controller navigation per frame. Rows
 * call back into SelectRow through event_Row_Selected.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MelriVia;

public class pelsara_Window_Scoreboard_FFA : MonoBehaviour
{
    // Static flag to prevent multiple scoreboards from processing the same controller input
    public static bool scoreboardsHandledInput = false;

    /// <summary>
    /// When syncParent is true, this panel also copies the match clock into timeRemaining each
    /// frame and, on becoming visible, repositions the main player's window.
    /// </summary>
    [Header("Metadata")]
    public bool syncParent;
    /// <summary>
    /// Overwritten with the local player's team in pelsara_Start and Local_Player_Team_Change, so
    /// an inspector value is replaced at start-up.
    /// </summary>
    public int teamID;
    /// <summary>
    /// Chooses which half of the team's slots this panel shows and which panel index, 0 or 1, it
    /// answers to in the shared selection.
    /// </summary>
    public bool isFirstPanel;

    public Transform parentTransform;

    [Space]
    [Header("Headers and Backgrounds")]
    public Image mainBackground;
    public Image mainBorder;
    public TextMeshProUGUI teamName;
    public TextMeshProUGUI timeRemaining;
    public TextMeshProUGUI[] labels;

    [Space]
    [Header("Row Generation")]
    public GameObject rowPrefab;
    /// <summary>
    /// Anchored y position of the first generated row; each later row sits one row height lower.
    /// </summary>
    public int rowInitialOffset;

    [Space]
    [Header("Indicators")]
    public Image muteIndicatorImage;
    public Text muteIndicatorText;

    public Image reportIndicatorImage;
    public Text reportIndicatorText;

    public Image disableIndicatorImage;
    public Text disableIndicatorText;

    [Space]
    [Header("Rank Progression Bar")]
    public GameObject rankProgressionBar;

    private bool visibility = true;
    /// <summary>
    /// Row tint for everyone but the local player; alpha 0 makes it fully transparent.
    /// </summary>
    private Color otherPlayers = new Color(1, 1, 1, 0);
    /// <summary>
    /// Green, partly transparent tint marking the local player's row.
    /// </summary>
    private Color currentPlayer = new Color(0, 0.725f, 0, 0.608f);
    /// <summary>
    /// Holds rows for this panel only; starts empty so Update can read its length before the first
    /// draw, and is rebuilt whenever this panel's player count changes.
    /// </summary>
    private pelsara_Scoreboard_Row[] playerRows;
    private pelsara_Scoreboard_Row localRow;

    /// <summary>
    /// Mute hint labels, picked each frame from the selected player's current mute state.
    /// </summary>
    private string muteString = "Mute";
    private string unmuteString = "Unmute";

    /// <summary>
    /// Disable-chat hint labels, picked each frame from the local player's own mute flag.
    /// </summary>
    private string disableString = "Disable Chat";
    private string enableString = "Enable Chat";

    /// <summary>
    /// startIndex and endIndex bound this panel's half-open slice of the sorted team slots; see
    /// pelsara_Start for how the team is split.
    /// </summary>
    int startIndex;
    int endIndex;
    /// <summary>
    /// 0 for the first panel, 1 for the second; compared against the shared scoreboardSelectedTeam
    /// to decide which panel owns the selection.
    /// </summary>
    int panelIndex;
    int numRowsToShow;

    pelsara_Variables.team_manager_team currentTeam;

    /// <summary>
    /// Per-slot snapshot built by Draw_Team: display values are kept as ready-made strings while
    /// scoreValue keeps the raw score used for sorting, and onlineIndex -1 marks a slot with no
    /// player.
    /// </summary>
    struct scoreRecord
    {
        public int onlineIndex;
        public string name;
        public string score;
        public string kills;
        public string deaths;
        public string shots;

        public int scoreValue;

        public Color rowColor;

        public Sprite iconPlatform;
    };

    /// <summary>
    /// Indexed in packed slot order with real players first, sized to the team's maxPlayers and
    /// reallocated when the local player's team changes.
    /// </summary>
    scoreRecord[] playerRecords;

    [System.NonSerialized]
    public static bool isShowingScoreBoard = false;

    /// <summary>
    /// -1 means no winner is set; HandleWinner only looks the index up when it is above -1.
    /// </summary>
    [System.NonSerialized]
    public static int winningPlayerOnlineIndex = -1;

    private bool shouldShowForGameType;

    private pelsara_UI mainUI;
    private GameManager sceneManager;

    /// <summary>
    /// Must run before the first Update, since Update and Draw_Team read mainUI, currentTeam and
    /// playerRecords. The split uses integer division: with 16 slots the first panel takes 0 to 8
    /// and the second 8 to 16; with 15 the first takes 0 to 7 (seven rows) and the second 7 to 15
    /// (eight rows).
    /// </summary>
    public void pelsara_Start()
    {
        mainUI = pelsara_UI.instance;
        sceneManager = GameManager.instance;

        playerRows = new pelsara_Scoreboard_Row[0];

        teamID = pelsara_MP_Networked_Player.localPlayerTeamID;

        currentTeam = pelsara_Team_Manager.instance.teams[teamID];

        startIndex = isFirstPanel ? 0 : currentTeam.maxPlayers / 2;
        endIndex = isFirstPanel ? currentTeam.maxPlayers / 2 : currentTeam.maxPlayers;
        numRowsToShow = endIndex - startIndex;

        playerRecords = new scoreRecord[currentTeam.maxPlayers];

        panelIndex = isFirstPanel ? 0 : 1;

        // Unsubscribed in OnDestroy so a destroyed panel stops receiving team changes.
        pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange += Local_Player_Team_Change;
    }

    private void OnDestroy()
    {
        pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange -= Local_Player_Team_Change;
    }

    private void Update()
    {
        bool needUpdateLocalInfo = false;

        // Re-applied every frame from the VR mode flag while this panel is active.
        pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;

        // Controller navigation runs only for the panel that owns the selection, only if no other
        // scoreboard has taken input this frame, and only while no other window is open.
        if (pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam == panelIndex && !scoreboardsHandledInput && mainUI.numOpenWindows < 1)
        {
            if (pelsara_GlobalVariables.controllerDPadDownPressed)
            {
                // Each flag is cleared as soon as it is handled so later readers in the same frame
                // do not act on the same press.
                pelsara_GlobalVariables.controllerDPadDownPressed = false;

                // Down moves to the next row and wraps to the top after the last one.
                pelsara_Window_Scoreboard.scoreboardSelectedPlayer++;
                if (pelsara_Window_Scoreboard.scoreboardSelectedPlayer >= playerRows.Length)
                {
                    pelsara_Window_Scoreboard.scoreboardSelectedPlayer = 0;
                }
            }
            else if (pelsara_GlobalVariables.controllerDPadUpPressed)
            {
                pelsara_GlobalVariables.controllerDPadUpPressed = false;

                // Up wraps from the first row to the last; with no rows this yields -1, which the
                // clamp below turns into 0.
                pelsara_Window_Scoreboard.scoreboardSelectedPlayer = pelsara_Window_Scoreboard.scoreboardSelectedPlayer != 0 ? pelsara_Window_Scoreboard.scoreboardSelectedPlayer - 1 : playerRows.Length - 1;
            }
            else if (pelsara_GlobalVariables.controllerDPadLeftPressed)
            {
                pelsara_GlobalVariables.controllerDPadLeftPressed = false;

                // Left and right flip between the two panel indices, 0 and 1, wrapping in either
                // direction.
                pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam = pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam > 0 ? pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam - 1 : 1;
            }
            else if (pelsara_GlobalVariables.controllerDPadRightPressed)
            {
                pelsara_GlobalVariables.controllerDPadRightPressed = false;

                pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam = pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam < 1 ? pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam + 1 : 0;
            }
            else if (pelsara_GlobalVariables.controllerButtonAPressed)
            {
                pelsara_GlobalVariables.controllerButtonAPressed = false;

                // A toggles mute on the selected row, skipping the local player's own row.
                for (int i = 0; i < playerRows.Length; i++)
                {
                    if ((localRow = playerRows[i]).isSelected && localRow.onlineIndex != pelsara_MP_Networked_Player.localPlayerOnlineIndex)
                    {
                        if (pelsara_MP_Networked_Player.onlinePlayers[localRow.onlineIndex].isMuted)
                        {
                            Un_Mute_Player(localRow.onlineIndex);
                        }
                        else
                        {
                            Mute_Player(localRow.onlineIndex);
                        }

                        break;
                    }
                }
            }
            else if (pelsara_GlobalVariables.controllerButtonYPressed)
            {
                // Unlike the other buttons, the Y flag is cleared only when a selected row of
                // another player is found, so otherwise the press stays pending.
                for (int i = 0; i < playerRows.Length; i++)
                {
                    if ((localRow = playerRows[i]).isSelected && localRow.onlineIndex != pelsara_MP_Networked_Player.localPlayerOnlineIndex)
                    {
                        pelsara_GlobalVariables.controllerButtonYPressed = false;
                        pelsara_Window_InGame_Report_Player.instance.Report_Player(localRow.onlineIndex);

                        break;
                    }
                }
            }

            // Clamps the shared index into this panel's range: with 3 rows an index of 5 becomes
            // 2, with no rows it becomes 0, and a negative index becomes 0.
            pelsara_Window_Scoreboard.scoreboardSelectedPlayer = pelsara_Window_Scoreboard.scoreboardSelectedPlayer >= playerRows.Length ? playerRows.Length != 0 ? playerRows.Length - 1 : 0 : pelsara_Window_Scoreboard.scoreboardSelectedPlayer;
            pelsara_Window_Scoreboard.scoreboardSelectedPlayer = pelsara_Window_Scoreboard.scoreboardSelectedPlayer < 0 ? 0 : pelsara_Window_Scoreboard.scoreboardSelectedPlayer;

            // Claims input for this frame; LateUpdate clears the flag after all Updates have run.
            scoreboardsHandledInput = true;
        }

        // X is checked outside the selection gate: whichever panel holds the local player's row
        // toggles that row's mute state and consumes the press.
        if (pelsara_GlobalVariables.controllerButtonXPressed)
        {
            for (int i = 0; i < playerRows.Length; i++)
            {
                if (playerRows[i].onlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex)
                {
                    pelsara_GlobalVariables.controllerButtonXPressed = false;
                    playerRows[i].ToggleMute();
                    break;
                }
            }
        }

        // Keeps the highlighted row and the action hints in step with the shared selection.
        if (playerRows != null && playerRows.Length > 0)
        {
            if (panelIndex == pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam)
            {
                if (pelsara_Window_Scoreboard.scoreboardSelectedPlayer < playerRows.Length)
                {
                    // Reselects only when the row is not already selected, so SetRowSelected does
                    // not rerun every frame.
                    if (!playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].isSelected)
                    {
                        SetRowSelected(playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer], true, playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].onlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex);
                    }
                }

                // No mute or report hint is offered for the local player's own row or for an index
                // past the end.
                if (pelsara_Window_Scoreboard.scoreboardSelectedPlayer >= playerRows.Length || playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].onlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex)
                {
                    SetMuteIndicatorVisible(false);
                    SetReportIndicator(false);
                }
                else
                {
                    pelsara_Data_Hardware_Platform.platformType otherPlayerPlatform = (pelsara_Data_Hardware_Platform.platformType)pelsara_MP_Networked_Player.onlinePlayers[playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].onlineIndex].hardwarePlatformIndex;

                    // For players on the oculus or openxr platform types the hint is mute or
                    // unmute to match their current state; for all others it is a report hint,
                    // hidden once that player has been reported.
                    if (otherPlayerPlatform == pelsara_Data_Hardware_Platform.platformType.oculus || otherPlayerPlatform == pelsara_Data_Hardware_Platform.platformType.openxr)
                    {
                        if (pelsara_MP_Networked_Player.onlinePlayers[playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].onlineIndex].isMuted)
                        {
                            SetMuteIndicatorVisible(true);
                            muteIndicatorText.text = unmuteString;
                        }
                        else
                        {
                            SetMuteIndicatorVisible(true);
                            muteIndicatorText.text = muteString;
                        }

                        SetReportIndicator(false);
                    }
                    else
                    {
                        SetMuteIndicatorVisible(false);
                        SetReportIndicator(!pelsara_MP_Networked_Player.onlinePlayers[playerRows[pelsara_Window_Scoreboard.scoreboardSelectedPlayer].onlineIndex].hasBeenReported);
                    }
                }
            }
            else
            {
                // When the other panel owns the selection, every highlight in this panel is
                // cleared.
                SetRowSelected(null, false, false);
            }
        }

        // A muted local player sees the enable label, an unmuted one the disable label.
        if (pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].isMuted)
        {
            disableIndicatorText.text = enableString;
        }
        else
        {
            disableIndicatorText.text = disableString;
        }

        // Fills the shared character array in pelsara_Main_Game with the remaining match time;
        // only a syncParent panel copies it into its own label below.
        pelsara_Main_Game.instance.Set_Character_Array_To_Time(pelsara_MP_Gameplay.timeLeftInMatch);

        // The rank progression bar is shown only on the results screen and hidden otherwise.
        if (pelsara_MP_Gameplay.currentGameplayState == pelsara_MP_Gameplay.Gameplay_State.Game_Results)
        {
            rankProgressionBar.SetActive(true);
        }
        else if (rankProgressionBar.activeSelf)
        {
            rankProgressionBar.SetActive(false);
        }

        if (syncParent)
        {
            pelsara_Main_Game.instance.Set_Character_Array_To_Time(pelsara_MP_Gameplay.timeLeftInMatch);
            timeRemaining.SetCharArray(pelsara_Main_Game.instance.charArray);
        }

        // Redrawn every frame, so stats, order and talk icons follow live player data.
        Draw_Team();

        if (needUpdateLocalInfo)
        {
            Update_Local_Player_Info();
        }

        HandleWinner();

        // Auto-switch to valid team if current selection has no players
        if (pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam == panelIndex)
        {
            // If this panel owns the selection but has no rows, the selection moves to the other
            // panel so navigation is not left on an empty list.
            if (playerRows == null || playerRows.Length == 0)
            {
                pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam = isFirstPanel ? 1 : 0;
            }
        }
    }

    void LateUpdate()
    {
        // Runs after every Update in the frame, reopening controller input for the next frame's
        // first eligible panel.
        scoreboardsHandledInput = false;

        if (!shouldShowForGameType)
        {
            return;
        }
    }

    /// <summary>
    /// Returns true only for free-for-all, battle royale and lobby matches. If GameManager was not
    /// cached yet, it fetches it and returns false for this call, so a later call can answer from
    /// the match type.
    /// </summary>
    private bool ShouldShowForGameType()
    {
        if (sceneManager != null)
        {
            pelsara_Data_Online_Game.Online_Game_Type curGameType = sceneManager.currentGameType.typeOfMatch;
            
            if (curGameType == pelsara_Data_Online_Game.Online_Game_Type.FreeForAll || 
                curGameType == pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale || 
                curGameType == pelsara_Data_Online_Game.Online_Game_Type.Lobby)
            {
                return true;
            }

            // We aren't in a game mode that this type of scoreboard supports
            return false;
        }
        else
        {
            sceneManager = GameManager.instance;
            return false;
        }
    }

    /// <summary>
    /// Acts only on the results screen. In free-for-all it checks whether the stored winner's
    /// network ID is in one of this team's slots; in other match types it scans filled slots, maps
    /// each network ID to an online index with Get_Player_Index and keeps the highest score, so a
    /// tie keeps the earlier slot.
    /// </summary>
    private void HandleWinner()
    {
        if (pelsara_MP_Gameplay.currentGameplayState == pelsara_MP_Gameplay.Gameplay_State.Game_Results)
        {
            if (sceneManager.currentGameType.typeOfMatch == pelsara_Data_Online_Game.Online_Game_Type.FreeForAll)
            {
                if (winningPlayerOnlineIndex > -1)
                {
                    for (int i = 0; i < currentTeam.maxPlayers; i++)
                    {
                        if (currentTeam.playerNetworkIDs[i] == pelsara_MP_Networked_Player.onlinePlayers[winningPlayerOnlineIndex].networkID)
                        {
                            int mainWinningPlayer = winningPlayerOnlineIndex;
                            return;
                        }
                    }
                }
            }
            else
            {
                int winningPlayerOnline = -1;

                for (int i = 0; i < currentTeam.maxPlayers; i++)
                {
                    if (currentTeam.playerNetworkIDs[i] > -1)
                    {
                        int playerOnlineNum = pelsara_MP_Networked_Player.Get_Player_Index(currentTeam.playerNetworkIDs[i]);
                        if (playerOnlineNum > -1)
                        {
                            if (winningPlayerOnline < 0 || pelsara_MP_Networked_Player.onlinePlayers[playerOnlineNum].stats[(int)pelsara_GlobalVariables.player_stat.score] > pelsara_MP_Networked_Player.onlinePlayers[winningPlayerOnline].stats[(int)pelsara_GlobalVariables.player_stat.score])
                            {
                                winningPlayerOnline = playerOnlineNum;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the whole panel. The report hint and the in-game report panel are closed
    /// either way, while the mute and disable-chat hints follow isVisible. On showing, it caches
    /// GameManager if needed, repositions the main player's window when syncParent is set, and
    /// selects the local player's row.
    /// </summary>
    void Set_Visibility(bool isVisible)
    {
        visibility = isVisible;

        mainBackground.enabled = isVisible;
        mainBorder.enabled = isVisible;

        teamName.enabled = isVisible;
        timeRemaining.enabled = isVisible;

        SetMuteIndicatorVisible(isVisible);
        SetReportIndicator(false);
        SetDisableChatIndicatorVisible(isVisible);
        pelsara_Window_InGame_Report_Player.instance.Set_Panel_Status(false);

        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].enabled = isVisible;
        }

        for (int i = 0; i < playerRows.Length; i++)
        {
            playerRows[i].gameObject.SetActive(isVisible);
        }

        rankProgressionBar.SetActive(isVisible);

        if (isVisible)
        {
            if (sceneManager == null)
            {
                sceneManager = GameManager.instance;
            }

            if (syncParent)
            {
                mainUI.Set_Window_Position_For_Main_Player();
            }

            Update_Local_Player_Info();
        }
    }

    /// <summary>
    /// Rebuilds this panel from live data in four passes: collect the team's players into
    /// playerRecords, sort an index array by score, resize the row list, then write this panel's
    /// slice of the sorted order into its rows.
    /// </summary>
    void Draw_Team()
    {
        bool needToReorder = true;
        int dataIndex;

        int rowIndex = 0;

        int maxPlayers = 0;

        int tempInt;

        int loops = 0;

        int localPlayer = pelsara_MP_Networked_Player.localPlayerOnlineIndex;

        int numRealPlayersOnTeam = 0;

        int[] sortedPlayers = new int[currentTeam.maxPlayers];

        maxPlayers = currentTeam.maxPlayers;

        // Filled slots are packed to the front: rowIndex counts only slots whose network ID
        // resolves to an online player, so players in slots 0, 3 and 5 become records 0, 1 and 2.
        for (int i = 0; i < maxPlayers; i++)
        {
            if (currentTeam.playerNetworkIDs[i] > -1)
            {
                dataIndex = pelsara_MP_Networked_Player.Get_Player_Index(currentTeam.playerNetworkIDs[i]);
                if (dataIndex > -1)
                {
                    pelsara_MP_Networked_Player.Network_Player playerData = pelsara_MP_Networked_Player.onlinePlayers[dataIndex];

                    sortedPlayers[rowIndex] = rowIndex;

                    playerRecords[rowIndex].onlineIndex = dataIndex;

                    playerRecords[rowIndex].name = playerData.playerName;
                    playerRecords[rowIndex].rowColor = dataIndex == localPlayer ? currentPlayer : otherPlayers;

                    playerRecords[rowIndex].score = playerData.stats[(int)pelsara_GlobalVariables.player_stat.score].ToString();
                    playerRecords[rowIndex].scoreValue = playerData.stats[(int)pelsara_GlobalVariables.player_stat.score];
                    playerRecords[rowIndex].deaths = playerData.stats[(int)pelsara_GlobalVariables.player_stat.deaths].ToString();
                    playerRecords[rowIndex].kills = playerData.stats[(int)pelsara_GlobalVariables.player_stat.kills].ToString();
                    playerRecords[rowIndex].shots = playerData.stats[(int)pelsara_GlobalVariables.player_stat.shots_fired].ToString();

                    playerRecords[rowIndex].iconPlatform = pelsara_Manager_Hardware_Platforms.instance.Set_Sprite_For_Platform(playerData.hardwarePlatformIndex, pelsara_Manager_Hardware_Platforms.platform_button.platformScoreboard);

                    rowIndex++;
                }
            }
        }

        // Number of sorted players inside this panel's slice, never below 0. With 16 slots and 11
        // players the first panel gets 8 (capped at endIndex) and the second 11 - 8 = 3; with 5
        // players the second gets 5 - 8 = -3, raised to 0.
        numRealPlayersOnTeam = Mathf.Max(0, rowIndex > endIndex ? endIndex - startIndex : rowIndex - startIndex);


        // Trailing records are marked empty so the sort places them behind real players.
        for (int i = rowIndex; i < maxPlayers; i++)
        {
            sortedPlayers[i] = i;
            playerRecords[i].onlineIndex = -1;
        }

        // Bubble sort over indices: each pass swaps neighbours when the later one has a higher
        // score or when an empty slot sits before a real one, giving descending scores with empty
        // slots last. Equal scores never swap, so ties keep slot order, and passes are capped at
        // 100.
        while (loops < 100 && needToReorder)
        {
            needToReorder = false;
            loops++;
            rowIndex = 0;

            //Check for changes
            for (int i = 1; i < maxPlayers; i++)
            {
                // rowIndex trails i by one, so this compares adjacent entries. Scores 3, 7, 5
                // become 7, 3, 5 and then 7, 5, 3 in the first pass; the second pass makes no swap
                // and the loop ends.
                if ((playerRecords[sortedPlayers[i]].scoreValue > playerRecords[sortedPlayers[rowIndex]].scoreValue) || (playerRecords[sortedPlayers[rowIndex]].onlineIndex == -1 && playerRecords[sortedPlayers[i]].onlineIndex != -1))
                {
                    tempInt = sortedPlayers[rowIndex];

                    sortedPlayers[rowIndex] = sortedPlayers[i];
                    sortedPlayers[i] = tempInt;

                    needToReorder = true;
                }

                rowIndex++;
            }
        }

        // Rows are destroyed and recreated only when this panel's player count changes.
        if (playerRows == null || playerRows.Length != numRealPlayersOnTeam)
        {
            if (numRealPlayersOnTeam >= 0)
            {
                CreatePlayerRows(numRealPlayersOnTeam);
            }
        }

        // Row k of this panel shows sorted position startIndex + k, so the first panel lists the
        // top of the ranking and the second continues from the midpoint.
        for (rowIndex = startIndex; rowIndex < endIndex; rowIndex++)
        {
            if (rowIndex - startIndex >= numRealPlayersOnTeam)
            {
                break;
            }

            pelsara_Scoreboard_Row playerRow = playerRows[rowIndex - startIndex];

            tempInt = sortedPlayers[rowIndex];
            dataIndex = playerRecords[tempInt].onlineIndex;

            playerRow.onlineIndex = dataIndex;

            playerRow.playerName.text = playerRecords[tempInt].name;
            playerRow.playerScore.text = playerRecords[tempInt].score;
            playerRow.playerDeaths.text = playerRecords[tempInt].deaths;
            playerRow.playerKills.text = playerRecords[tempInt].kills;

            playerRow.startColor = playerRecords[tempInt].rowColor;
            // The player's rank is used as an index into the UI's rank sprite array.
            playerRow.playerRank.sprite = pelsara_UI.instance.rankSprites[pelsara_MP_Networked_Player.onlinePlayers[dataIndex].rank];
            playerRow.iconPlatform.sprite = playerRecords[tempInt].iconPlatform;

            playerRow.gameObject.SetActive(true);

            pelsara_MP_Networked_Player.Network_Player otherPlayer = pelsara_MP_Networked_Player.onlinePlayers[dataIndex];

            // The talk icon is updated only for players whose team matches teamID, checking muted
            // first, then speaking, then normal.
            if (otherPlayer.team == teamID)
            {
                if (otherPlayer.isMuted)
                {
                    playerRow.audioIcon.sprite = playerRow.muted;
                }
                else if (otherPlayer.isTalking)
                {
                    playerRow.audioIcon.sprite = playerRow.speaking;
                }
                else
                {
                    playerRow.audioIcon.sprite = playerRow.normal;
                }
            }
        }

        maxPlayers = playerRows.Length;
        for (; rowIndex < maxPlayers; rowIndex++)
        {
            pelsara_Scoreboard_Row playerRow = playerRows[rowIndex];

            playerRow.playerName.text = "";
            playerRow.playerScore.text = "";
            playerRow.playerDeaths.text = "";
            playerRow.playerKills.text = "";

            playerRow.iconPlatform.sprite = null;
        }
    }

    /// <summary>
    /// Replaces all rows. Unity's Destroy removes objects at the end of the frame, but the array is
    /// replaced at once, so later code sees only the new rows. Each clone is parented to this
    /// panel, wired to SelectRow, and stacked downward: with rowInitialOffset 0 and a 40-unit row
    /// height, rows sit at y 0, -40 and -80.
    /// </summary>
    private void CreatePlayerRows(int rowCount)
    {
        if (playerRows != null)
        {
            for (int i = 0; i < playerRows.Length; i++)
            {
                Destroy(playerRows[i].gameObject);
            }
        }

        playerRows = new pelsara_Scoreboard_Row[rowCount];

        for (int i = 0; i < playerRows.Length; i++)
        {
            GameObject clone = Instantiate(rowPrefab, transform);
            playerRows[i] = clone.GetComponent<pelsara_Scoreboard_Row>();

            playerRows[i].event_Row_Selected = SelectRow;

            RectTransform tempRect = playerRows[i].rectTransform;
            Vector3 tempPostition = tempRect.anchoredPosition;

            tempPostition.y = rowInitialOffset - (i * tempRect.rect.height);

            tempRect.anchoredPosition = tempPostition;
        }
    }

    /// <summary>
    /// Deselects every row except row, then applies selected to row itself; passing null clears all
    /// rows. isMainPlayer is forwarded to every SetSelected call, the deselections included.
    /// </summary>
    private void SetRowSelected(pelsara_Scoreboard_Row row, bool selected, bool isMainPlayer)
    {
        if (playerRows != null)
        {
            for (int i = 0; i < playerRows.Length; i++)
            {
                if (row == null || playerRows[i] != row)
                {
                    playerRows[i].SetSelected(false, isMainPlayer);
                }
            }
        }

        if (row != null)
        {
            row.SetSelected(selected, isMainPlayer);
        }
    }

    /// <summary>
    /// Called by a row: makes this panel the selected one and points the shared index at that row's
    /// position; a row not in this panel leaves the index unchanged.
    /// </summary>
    public void SelectRow(pelsara_Scoreboard_Row row)
    {
        pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam = panelIndex;

        for (int i = 0; i < playerRows.Length; i++)
        {
            if (playerRows[i] == row)
            {
                pelsara_Window_Scoreboard.scoreboardSelectedPlayer = i;
                break;
            }
        }
    }

    /// <summary>
    /// Both mute methods forward to the networked player's static handlers by online index.
    /// </summary>
    public void Mute_Player(int playerIndex)
    {
        pelsara_MP_Networked_Player.Mute_Player(playerIndex);
    }

    public void Un_Mute_Player(int playerIndex)
    {
        pelsara_MP_Networked_Player.Un_Mute_Player(playerIndex);
    }

    /// <summary>
    /// Acts only when the local player's team matches teamID: claims the selection for this panel,
    /// selects the local player's row if this panel shows it, then clamps the shared index the same
    /// way Update does.
    /// </summary>
    private void Update_Local_Player_Info()
    {
        int localPlayer;
        localPlayer = pelsara_MP_Networked_Player.localPlayerOnlineIndex;

        int i;

        if (pelsara_MP_Networked_Player.localPlayerTeamID == teamID)
        {
            pelsara_Window_Scoreboard_Generic_Player_List.scoreboardSelectedTeam = panelIndex;

            for (i = 0; i < playerRows.Length; i++)
            {
                if (playerRows[i].onlineIndex == localPlayer)
                {
                    pelsara_Window_Scoreboard.scoreboardSelectedPlayer = i;
                    SetRowSelected(playerRows[i], true, true);
                    break;
                }
            }

            pelsara_Window_Scoreboard.scoreboardSelectedPlayer = pelsara_Window_Scoreboard.scoreboardSelectedPlayer >= playerRows.Length ? playerRows.Length != 0 ? playerRows.Length - 1 : 0 : pelsara_Window_Scoreboard.scoreboardSelectedPlayer;
            pelsara_Window_Scoreboard.scoreboardSelectedPlayer = pelsara_Window_Scoreboard.scoreboardSelectedPlayer < 0 ? 0 : pelsara_Window_Scoreboard.scoreboardSelectedPlayer;
        }
    }

    /// <summary>
    /// Rows are not rebuilt here; the next Draw_Team works from the new slice and recreates rows if
    /// the count differs.
    /// </summary>
    public void Local_Player_Team_Change()
    {
        // Reset the player's team
        teamID = pelsara_MP_Networked_Player.localPlayerTeamID;

        // Reset our team data
        currentTeam = pelsara_Team_Manager.instance.teams[teamID];
        startIndex = isFirstPanel ? 0 : currentTeam.maxPlayers / 2;
        endIndex = isFirstPanel ? currentTeam.maxPlayers / 2 : currentTeam.maxPlayers;
        numRowsToShow = endIndex - startIndex;

        // Reset the scoreRecords to be a little cleaner
        playerRecords = new scoreRecord[currentTeam.maxPlayers];
    }

    /// <summary>
    /// Each indicator helper toggles its image and text together so the pair shows and hides as
    /// one.
    /// </summary>
    void SetMuteIndicatorVisible(bool isVisible)
    {
        muteIndicatorText.enabled = isVisible;
        muteIndicatorImage.enabled = isVisible;
    }

    void SetReportIndicator(bool isVisible)
    {
        reportIndicatorText.enabled = isVisible;
        reportIndicatorImage.enabled = isVisible;
    }

    void SetDisableChatIndicatorVisible(bool isVisible)
    {
        disableIndicatorText.enabled = isVisible;
        disableIndicatorImage.enabled = isVisible;
    }
}
