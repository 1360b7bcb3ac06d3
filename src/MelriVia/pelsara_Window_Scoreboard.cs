using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia
{
    /// <summary>
    /// This manages the rows in the scoreboard for a single team, both displaying player stat information and manages the mute, report, and disable chat functionality.
    /// </summary>
    public class pelsara_Window_Scoreboard : MonoBehaviour
    {
        /// <summary>
        /// This is the selected scoreboard, which will control the information for the scoreboard that is up currently.
        /// </summary>
        public static pelsara_Window_Scoreboard selectedScoreBoard;
        /// <summary>
        /// This is the clamped index of a player on the currently selected Scoreboard.
        /// </summary>
        public static int scoreboardSelectedPlayer = 0;
        /// <summary>
        /// This is the script that will return the neighbor to transition to when using controller selection.
        /// </summary>
        [Header("Navigation Layout")]
        public pelsara_Window_Scoreboard scoreboardAbove;
        public pelsara_Window_Scoreboard scoreboardBelow;
        public pelsara_Window_Scoreboard scoreboardTopOfColumn;
        public pelsara_Window_Scoreboard scoreboardBottomOfColumn;
        public pelsara_Window_Scoreboard scoreboardOnRight;
        public pelsara_Window_Scoreboard scoreboardOnLeft;
        public pelsara_Window_Scoreboard scoreboardOnFarLeft;
        public pelsara_Window_Scoreboard scoreboardOnFarRight;
        public pelsara_Window_Scoreboard mainScript;
        [Header("Metadata")]
        public bool syncParent = false;
        public pelsara_Data_Team boardTeam = null;
        public Transform parentTransform = null;
        public pelsara_Window_Scoreboard thisScript = null;

        //----------- UI components ------------//
        [Space]
        [Header("Headers and Backgrounds")]
        public Image mainBackground;
        [Space]
        [Header("Headers and Backgrounds")]
        public Image mainBackground2;
        public TextMeshProUGUI teamName;
        public TextMeshProUGUI timeRemaining;
        public TextMeshProUGUI[] labels;

        ////////////// Row Prefab //////////////////

        [Space]
        [Header("Row Generation")]
        public GameObject rowPrefab;
        public int rowInitialOffset = 0;
        [NonSerialized]
        public int numPlayerRowsToAllocate;
        [NonSerialized]
        public int playerStartIndex;
        public int maxPlayerRowsToDisplay = 16;
        private pelsara_Scoreboard_Row[] playerRows = new pelsara_Scoreboard_Row[0];

        ////////////// Indicators //////////////////
        [Space]
        [Header("Indicators")]
        public Image muteIndicatorImage;
        public Text muteIndicatorText;
        public Image reportIndicatorImage;
        public Text reportIndicatorText;
        public Image disableIndicatorImage;
        public Text disableIndicatorText;
        public Image giveAcoladeIndicatorImage;
        public Text giveAcoladeIndicatorText;

        //--------------------------------------//
        // Variables

        [NonSerialized]
        public int teamID;
        [NonSerialized]
        public int currentPlayerCount = 0;

        // Sorting variables
        private int[] sorting;
        private int numAllocatedRows = 0;
        private scoreRecord[] playerRecords;

        // row UI variables

        private pelsara_Scoreboard_Row localRow;
        private Color otherPlayers = new Color(1f, 1f, 1f, 0f);
        private Color currentPlayer = new Color(0f, 0.725f, 0f, 0.608f);

        // Mute/Report Player
        private static string muteString = "Mute";
        private static string unmuteString = "Unmute";
        private static string disableString = "Disable Chat";
        private static string enableString = "Enable Chat";

        /// <summary>
        /// This is the array of Images used to clear the info from a UI canvas.
        /// </summary>
        public Image[] allImages;
        /// <summary>
        /// This is the array of Text fields used to clear the info from a UI canvas.
        /// </summary>
        public TextMeshProUGUI[] allText;

        /// <summary>
        /// The display data of a single player, used for sorting before the rows are filled.
        /// </summary>
        private class scoreRecord
        {
            public int onlineIndex;
            public string name;
            public string score;
            public string kills;
            public string deaths;
            public string shots;
            public string partyLabel;
            public int scoreValue;
            public Color rowColor;
            public Sprite iconPlatform;
        }

        public void pelsara_Start()
        {
            teamID = boardTeam.id;

            playerRecords = new scoreRecord[boardTeam.maxPlayers];
            for (int i = 0; i < boardTeam.maxPlayers; i++)
            {
                playerRecords[i] = new scoreRecord();
            }

            sorting = new int[boardTeam.maxPlayers];

            CreatePlayerRows();
        }
        /// <summary>
        /// Update the Scoreboard.
        /// </summary>
        /// <param name="panelID"></param>
        public void pelsara_Update(int panelID)
        {
            bool localPlayerChanged = false;

            if (selectedScoreBoard == thisScript)
            {
                // Check the whether the player is trying to change the current selection on the Scoreboard.
                if (pelsara_GlobalVariables.controllerDPadDownPressed)
                {
                    // Change the selection to the row below
                    pelsara_GlobalVariables.controllerDPadDownPressed = false;

                    // Row Selection
                    if (++scoreboardSelectedPlayer >= currentPlayerCount)
                    {
                        scoreboardSelectedPlayer = 0;
                        selectedScoreBoard = (scoreboardBelow != null) ? scoreboardBelow : scoreboardTopOfColumn;
                    }
                }
                else if (pelsara_GlobalVariables.controllerDPadUpPressed)
                {
                    // Change the selection to the row above
                    pelsara_GlobalVariables.controllerDPadUpPressed = false;

                    if (--scoreboardSelectedPlayer < 0)
                    {
                        selectedScoreBoard = (scoreboardAbove != null) ? scoreboardAbove : scoreboardBottomOfColumn;
                        scoreboardSelectedPlayer = selectedScoreBoard.currentPlayerCount > 0 ? selectedScoreBoard.currentPlayerCount-1 : 0;
                    }
                }
                else if (pelsara_GlobalVariables.controllerDPadLeftPressed)
                {
                    // Change the selection the scoreboard on the left
                    pelsara_GlobalVariables.controllerDPadLeftPressed = false;
                    selectedScoreBoard = (scoreboardOnLeft != null) ? scoreboardOnLeft : scoreboardOnFarLeft;
                }
                else if (pelsara_GlobalVariables.controllerDPadRightPressed)
                {
                    // Change the selection to the scoreboard on the right
                    pelsara_GlobalVariables.controllerDPadRightPressed = false;

                    selectedScoreBoard = (scoreboardOnRight != null) ? scoreboardOnRight : scoreboardOnFarRight;
                }
                else if (pelsara_GlobalVariables.controllerButtonAPressed || Input.GetKeyUp(KeyCode.Return))
                {
                    // Toggle Mute on the selected player
                    pelsara_GlobalVariables.controllerButtonAPressed = false;

                    for (int i = 0; i < currentPlayerCount; i++)
                    {
                        localRow = playerRows[i];
                        if (localRow.isSelected)
                        {
                            localRow.ToggleMute();
                            break;
                        }
                    }
                }
                else if (pelsara_GlobalVariables.controllerButtonYPressed)
                {
                    if (pelsara_Window_InGame_Report_Player.instance != null)
                    {
                        // Begin the Reporting of the selected player.
                        pelsara_GlobalVariables.controllerButtonYPressed = false;

                        for (int i = 0; i < currentPlayerCount; i++)
                        {
                            localRow = playerRows[i];

                            if (localRow.isSelected && localRow.onlineIndex != pelsara_MP_Networked_Player.localPlayerOnlineIndex)
                            {
                                pelsara_Window_InGame_Report_Player.instance.Report_Player(localRow.onlineIndex);
                                break;
                            }
                        }
                    }
                }
                // Verify the scoreboardSelectedPlayer is correct.
                scoreboardSelectedPlayer = (scoreboardSelectedPlayer >= currentPlayerCount) ?
                                           (currentPlayerCount > 0 ? currentPlayerCount - 1 : 0)
                                            : scoreboardSelectedPlayer;

                scoreboardSelectedPlayer = scoreboardSelectedPlayer < 0 ? 0 : scoreboardSelectedPlayer;

                // Update scoreboard data
                UpdateIndicators();

                scoreboardSelectedPlayer = (scoreboardSelectedPlayer < 0 || currentPlayerCount < 1) ? 0 : ((scoreboardSelectedPlayer < currentPlayerCount) ? scoreboardSelectedPlayer : currentPlayerCount - 1);
                
                if (currentPlayerCount > 0 && !playerRows[scoreboardSelectedPlayer].isSelected)
                {
                    SetRowSelected(playerRows[scoreboardSelectedPlayer], true, (playerRows[scoreboardSelectedPlayer].onlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex));
                }
            }
            else
            {
                Unselect_All_Rows();
            }

            // This is the input that Toggles the Mute of the local player. So, whether or not their mic is muted.
            if (pelsara_GlobalVariables.controllerButtonXPressed || pelsara_GlobalVariables.inputVRSelectAlternatePressed)
            {
                pelsara_GlobalVariables.controllerButtonXPressed = false;
                pelsara_GlobalVariables.inputVRSelectAlternatePressed = false;

                // Mute/Unmute Local Player

                for (int i = 0; i < currentPlayerCount; i++)
                {
                    if (playerRows[i].onlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex)
                    {
                        pelsara_GlobalVariables.controllerButtonXPressed = false;
                        playerRows[i].ToggleMute();
                        break;
                    }
                }
            }

            // Update Scoreboard Data

            pelsara_Main_Game.instance.Set_Character_Array_To_Time(pelsara_MP_Gameplay.timeLeftInMatch);
            timeRemaining.SetCharArray(pelsara_Main_Game.instance.charArray);

            Draw_Team();

            if (localPlayerChanged)
            {
                Update_Local_Player_Info();
            }
        }

        // Indicate this player is the selected player, and update their mute/report/disable chat status.
        private void UpdateIndicators()
        {
            SetDisableChatIndicatorVisible(true);

            // For platforms that allow for muting
            SetMuteIndicatorVisible(false);

            // For Public games (platforms with mute support)
            SetReportIndicator(false);

            // Display indicator to Mute player if the selected player is not the localplayer
            if (playerRows != null && currentPlayerCount > 0)
            {
                if (playerRows[scoreboardSelectedPlayer].onlineIndex != pelsara_MP_Networked_Player.localPlayerOnlineIndex) // If not the local player
                {
                    pelsara_Data_Hardware_Platform.platformType platform = pelsara_Manager_Hardware_Platforms.instance.platforms[pelsara_MP_Networked_Player.onlinePlayers[playerRows[scoreboardSelectedPlayer].onlineIndex].hardwarePlatformIndex].platform;
                    if (platform == pelsara_Data_Hardware_Platform.platformType.Stadia || platform == pelsara_Data_Hardware_Platform.platformType.Steam_VR)
                    {
                        // Platform supports mute

                        // Mute/Unmute Indicator
                        SetMuteIndicatorVisible(true);
                        if (pelsara_MP_Networked_Player.onlinePlayers[playerRows[scoreboardSelectedPlayer].onlineIndex].isMuted)
                        {
                            muteIndicatorText.text = unmuteString;
                        }
                        else
                        {
                            muteIndicatorText.text = muteString;
                        }
                    }
                    else // Other platforms don't support mute, so report is the next option
                    {
                        // Platform doesn't support mute, or muting is disabled
                        // Report Indicator

                        // Check if the local player has a valid platform that supports the report indicator
                        SetMuteIndicatorVisible(true);
                        pelsara_Data_Hardware_Platform.platformType localPlatform = pelsara_Manager_Hardware_Platforms.instance.platforms[pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].hardwarePlatformIndex].platform;
                        if (localPlatform == pelsara_Data_Hardware_Platform.platformType.Stadia || localPlatform == pelsara_Data_Hardware_Platform.platformType.Steam_VR)
                        {
                            // Local player platform supports report indicator
                            SetReportIndicator(!pelsara_MP_Networked_Player.onlinePlayers[playerRows[scoreboardSelectedPlayer].onlineIndex].hasBeenReported);
                        }
                    }
                }
            }

            // Disable Chat Indicator
            if (pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].isMuted)
            {
                disableIndicatorText.text = enableString;
            }
            else
            {
                disableIndicatorText.text = disableString;
            }

            // Give Acolade Indicator
            SetGiveAcoladeIndicatorVisible(false);  // Feature Not Implemented Yet
        }

        // Draw the current team.

        private void Draw_Team()
        {
            bool sorted = true;
            int numSorts = 0;

            int current;
            int index = 0;
            int numRecords = 0;
            int i;
            int task;
            int localIndex;
            int teamCount;
            int player;

            int maxRows = numAllocatedRows;
            int startIndex = playerStartIndex;

            pelsara_MP_Networked_Player.Network_Player localPlayer;

            localIndex = pelsara_MP_Networked_Player.localPlayerOnlineIndex;

            pelsara_Variables.team_manager_team team = pelsara_Team_Manager.instance.teams[teamID];
            teamCount = team.maxPlayers;

            // Update Team Name
            switch (GameManager.instance.currentGameType.typeOfMatch)
            {
                case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
                case pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale:
                    teamName.text = "";
                    break;
                case pelsara_Data_Online_Game.Online_Game_Type.CoOp:
                    teamName.text = team.teamName;
                    break;
                default:
                    teamName.text = team.teamName + ": " + team.score;
                    break;
            }

            // First pass is to find out how many records there are, and place them in an array that we can sort.
            for (i = 0; i < teamCount; i++)
            {
                if (pelsara_Team_Manager.instance.teams[teamID].playerNetworkIDs[i] > -1)
                {
                    player = pelsara_MP_Networked_Player.Get_Player_Index(pelsara_Team_Manager.instance.teams[teamID].playerNetworkIDs[i]);
                    if (player > -1)
                    {
                        numRecords++;

                        localPlayer = pelsara_MP_Networked_Player.onlinePlayers[player];

                        sorting[index] = index;

                        playerRecords[index].onlineIndex = player;
                        playerRecords[index].name = localPlayer.playerName;

                        playerRecords[index].rowColor = (player == localIndex) ? currentPlayer : otherPlayers;
                        playerRecords[index].score = localPlayer.stats[0].ToString();
                        playerRecords[index].scoreValue = localPlayer.stats[0];
                        playerRecords[index].deaths = localPlayer.stats[2].ToString();
                        playerRecords[index].kills = localPlayer.stats[1].ToString();
                        playerRecords[index].shots = localPlayer.stats[3].ToString();
                        playerRecords[index].partyLabel = localPlayer.partyID < 0 ? "" : ((char)(localPlayer.partyID + 65)).ToString();
                        playerRecords[index].iconPlatform = pelsara_Manager_Hardware_Platforms.instance.Set_Sprite_For_Platform(localPlayer.hardwarePlatformIndex, pelsara_Manager_Hardware_Platforms.platform_button.platformScoreboard);
                        index++;
                    }
                }
            }

            // Sort the Records
            while ((numSorts < 100) & sorted)
            {
                sorted = false;
                numSorts++;
                current = 0;
                index = 1;

                while (index < numRecords)
                {
                    if (playerRecords[sorting[index]].scoreValue > playerRecords[sorting[current]].scoreValue)
                    {
                        int placeholder = sorting[current];
                        sorting[current] = sorting[index];
                        sorting[index] = placeholder;
                        sorted = true;
                    }
                    index++;
                    current++;
                }
            }

            // Now we populate the rows, but only up to the number of records

            currentPlayerCount = 0;
            task = 0;

            for (index = startIndex; index < numRecords; index++)
            {
                if (task >= maxRows)
                {
                    break;
                }

                currentPlayerCount++;
                current = sorting[index];
                player = playerRecords[current].onlineIndex;

                playerRows[task].onlineIndex = player;

                playerRows[task].playerName.text = playerRecords[current].name;

                playerRows[task].playerScore.text = playerRecords[current].score;
                playerRows[task].playerDeaths.text = playerRecords[current].deaths;
                playerRows[task].playerKills.text = playerRecords[current].kills;

                playerRows[task].startColor = playerRecords[current].rowColor;

                playerRows[task].playerRank.sprite = pelsara_UI.instance.rankSprites[pelsara_MP_Networked_Player.onlinePlayers[player].rank];
                playerRows[task].iconPlatform.sprite = playerRecords[current].iconPlatform;
                playerRows[task].playerRank.enabled = true;
                playerRows[task].audioIcon.enabled = true;
                playerRows[task].iconPlatform.enabled = true;

                localPlayer = pelsara_MP_Networked_Player.onlinePlayers[player];

                if (localPlayer.team == teamID)
                {
                    // The player is a member of this team

                    if (localPlayer.isMuted)
                    {
                        playerRows[task].audioIcon.sprite = playerRows[task].muted;
                    }
                    else
                    {
                        if (localPlayer.isTalking)
                        {
                            playerRows[task].audioIcon.sprite = playerRows[task].speaking;
                        }
                        else
                        {
                            playerRows[task].audioIcon.sprite = playerRows[task].normal;
                        }
                    }
                }

                task++;
            }


            // Set unused rows to empty, and disable audio and platform icons
            for (current = task; current < maxRows; current++)
            {

                playerRows[current].playerName.text = "";
                playerRows[current].playerScore.text = "";
                playerRows[current].playerDeaths.text = "";
                playerRows[current].playerKills.text = "";
                playerRows[current].iconPlatform.enabled = false;
                playerRows[current].playerRank.enabled = false;
                playerRows[current].audioIcon.enabled = false;
                playerRows[current].SetSelected(false, false);
            }
        }

        // Create the Rows needed for the scoreboard
        public void CreatePlayerRows()
        {
            numAllocatedRows = 0;

            // Destroy any rows that already exist
            if (playerRows != null)
            {
                for (int i = 0; i < playerRows.Length; i++)
                {
                    Destroy(playerRows[i].gameObject);
                }
            }

            //Create the visual rows in the allocated size
            playerRows = new pelsara_Scoreboard_Row[numPlayerRowsToAllocate];

            // Create rows with the prefab. Link the callback for the row click.
            for (int i = 0; i < numPlayerRowsToAllocate; i++)
            {
                // Get the Script
                GameObject tempObject = Instantiate(rowPrefab, transform);

                playerRows[i] = tempObject.GetComponent<pelsara_Scoreboard_Row>();

                playerRows[i].event_Row_Selected = SelectRow;

                RectTransform rectTransform = playerRows[i].rectTransform;
                Vector3 tempV3 = rectTransform.anchoredPosition;
                tempV3.y = rowInitialOffset - i * rectTransform.rect.height;
                rectTransform.anchoredPosition = tempV3;
            }

            numAllocatedRows = numPlayerRowsToAllocate;
        }

        // Turn the Scoreboard GUI on or off. These will set all of the images and text visible or not.
        public void Set_Visibility(bool isVisible)
        {
            if (playerRows != null)
            {
            for (int i = 0; i < playerRows.Length; i++)
                {
                    playerRows[i].Set_Visibility(isVisible);
                }
            }

            for (int i = 0; i < allImages.Length; i++)
            {
                allImages[i].enabled = isVisible;
            }
            for (int i = 0; i < allText.Length; i++)
            {
                allText[i].enabled = isVisible;
            }
        }
        /// <summary>
        /// Sets all rows as unselected, then sets the specified row as selected.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="selected"></param>
        /// <param name="isMainPlayer"></param>
        private void SetRowSelected(pelsara_Scoreboard_Row row, bool selected, bool isMainPlayer)
        {
            Unselect_All_Rows();
            row.SetSelected(selected, isMainPlayer);
        }

        private void Unselect_All_Rows()
        {
            // Only one row can be selected at any one time, so unselect all the rows first

            for (int i = 0; i < playerRows.Length; i++)
            {
                playerRows[i].SetSelected(false, false);
            }
        }

        /// <summary>
        /// Called by the row prefabs to indicate they have been selected.
        /// Sets this scoreboard as selected and the overall scoreboardSelectedPlayer to the clicked row.
        /// </summary>
        /// <param name="row"></param>
        public void SelectRow(pelsara_Scoreboard_Row row)
        {
            selectedScoreBoard = thisScript;
            for (int i = 0; i < currentPlayerCount; i++)
            {
                if (playerRows[i] == row)
                {
                    scoreboardSelectedPlayer = i;
                    return;
                }
            }
        }

        private void Update_Local_Player_Info()
        {
            int i;
            int task = pelsara_MP_Networked_Player.localPlayerOnlineIndex;
            int localTeamID = pelsara_MP_Networked_Player.localPlayerTeamID;

            if (localTeamID == teamID)
            {
                for (i = 0; i < currentPlayerCount; i++)
                {
                    if (playerRows[i].onlineIndex == task)
                    {
                        scoreboardSelectedPlayer = i;
                        SetRowSelected(playerRows[i], true, true);
                        break;
                    }
                }

                scoreboardSelectedPlayer = (scoreboardSelectedPlayer >= currentPlayerCount) ?
                                           (currentPlayerCount > 0 ? currentPlayerCount - 1 : 0)
                                            : scoreboardSelectedPlayer;
                scoreboardSelectedPlayer = scoreboardSelectedPlayer < 0 ? 0 : scoreboardSelectedPlayer;
            }
        }

        // These functions are used to turn specific visual indicators for the scoreboard on and off
        private void SetMuteIndicatorVisible(bool isVisible)
        {
            muteIndicatorText.enabled = isVisible;
            muteIndicatorImage.enabled = isVisible;
        }
        private void SetReportIndicator(bool isVisible)
        {
            reportIndicatorText.enabled = isVisible;
            reportIndicatorImage.enabled = isVisible;
        }
        private void SetDisableChatIndicatorVisible(bool isVisible)
        {
            disableIndicatorText.enabled = isVisible;
            disableIndicatorImage.enabled = isVisible;
        }
        private void SetGiveAcoladeIndicatorVisible(bool isVisible)
        {
            giveAcoladeIndicatorText.enabled = isVisible;
            giveAcoladeIndicatorImage.enabled = isVisible;
        }
    }
}
