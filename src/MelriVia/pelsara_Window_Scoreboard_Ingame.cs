using MelriVia;
using UnityEngine;
using UnityEngine.UI;


namespace MelriVia
{
    /// <summary>
    /// This is the Script that handles the in-game match scoreboard UI Window.
    /// </summary>
    public class pelsara_Window_Scoreboard_Ingame : MonoBehaviour
    {
        /// <summary>
        /// A static instance of this script.
        /// </summary>
        public static pelsara_Window_Scoreboard_Ingame instance;

        /// <summary>
        /// This is a reference to the Main UI Panel.
        /// </summary>
        public pelsara_UI_Panel mainUIPanel;

        /// <summary>
        /// This is an array of all of the Scoreboards that exist on on the Window
        /// </summary>
        public pelsara_Window_Scoreboard[] scorePanels;

        // This array stores any platform specific icons, if they exist.
        /// <summary>
        /// This is an array of Platform Specific Icons that indicate which platforms will allow for Chat Disabling. By Default, no icon will appear unless the platform is listed in this array.
        /// </summary>
        public pelsara_Data_Icon_UI[] platformIconsDisable;
        /// <summary>
        /// This is an array of Platform Specific Icons that indicate which platforms will allow for Reporting. By Default, no icon will appear unless the platform is listed in this array.
        /// </summary>
        public pelsara_Data_Icon_UI[] platformIconsReport;
        /// <summary>
        /// This is an array of Platform Specific Icons that indicate which platforms will allow for Muting. By Default, no icon will appear unless the platform is listed in this array.
        /// </summary>
        public pelsara_Data_Icon_UI[] platformIconsMute;

        /// <summary>
        /// This is the default icon to use for Chat Disabling.
        /// </summary>
        public pelsara_Data_Icon_UI platformIconsDisableDefault;
        /// <summary>
        /// This is the default icon to use for Report.
        /// </summary>
        public pelsara_Data_Icon_UI platformIconsReportDefault;
        /// <summary>
        /// This is the default icon to use for Muting.
        /// </summary>
        public pelsara_Data_Icon_UI platformIconsMuteDefault;

        /// <summary>
        /// This is the UI image of the chat disabling. This image will be changed based on the current platform.
        /// </summary>
        public Image imageDisable;
        /// <summary>
        /// This is the UI image of the report. This image will be changed based on the current platform.
        /// </summary>
        public Image imageReport;
        /// <summary>
        /// This is the UI image of the muting. This image will be changed based on the current platform.
        /// </summary>
        public Image imageMute;

        /// <summary>
        /// This is a reference to the Rank Progression Bar UI Panel.
        /// </summary>
        public pelsara_Rank_Progression_UI rankScript;

        /// <summary>
        /// This is the reference for which team is the starting team. This is also highlighted in the @pelsara_Window_Scoreboard upon showing the scoreboard.
        /// </summary>
        public pelsara_Data_Team startTeam = null;

        /// <summary>
        /// This bool is true if the scoreboard is currently visible.</summary>
        public static bool isShowing = false;

        /// <summary>
        /// This is a reference to the main UI Panel.
        /// </summary>
        private static pelsara_UI_Panel uiPanel;

        /// <summary>
        /// This is the Rank Progression Bar object, shown on the results screen.
        /// </summary>
        [Space]
        [Header("Rank Progression Bar")]
        public GameObject rankProgressionBar;

        private void Awake()
        {
            instance = this;

            uiPanel = mainUIPanel;
        }

        private void Start()
        {
            int i;
            int j;
            int numPlayers;
            int maxPanelRows;
            int nextStart;

            // Set up display limit

            for (i = 0; i < pelsara_Team_Manager.instance.numTeams; i++)
            {
                // Loop for each Team, and process its scoreboard/(s)
                numPlayers = pelsara_Team_Manager.instance.teams[i].maxPlayers;

                nextStart = 0;

                for (j = 0; j < scorePanels.Length; j++)
                {
                    // We search the available team scoreboard panels for the matching team

                    if (scorePanels[j].boardTeam == pelsara_Team_Manager.instance.availableTeams[i])
                    {
                        // Check the number of rows the player setup is asking for
                        scorePanels[j].playerStartIndex = nextStart;
                        nextStart += scorePanels[j].maxPlayerRowsToDisplay;

                        maxPanelRows = scorePanels[j].maxPlayerRowsToDisplay;

                        if (numPlayers > maxPanelRows)
                        {
                            // We found another board to resolve this teams players
                            scorePanels[j].numPlayerRowsToAllocate = maxPanelRows;
                            numPlayers -= maxPanelRows;
                        }
                        else
                        {
                            // We found all the players for this team
                            scorePanels[j].numPlayerRowsToAllocate = numPlayers;
                            numPlayers = 0;
                        }
                    }
                }
            }

            // Set selected Scoreboard
            
            for (i = 0; i < scorePanels.Length; i++)
            {
                if (scorePanels[i].boardTeam == startTeam)
                {
                    // We have found the scoreboard to highlight

                    pelsara_Window_Scoreboard.selectedScoreBoard = scorePanels[i];
                    break;
                }
            }

            for (i = 0; i < scorePanels.Length; i++)
            {
                scorePanels[i].pelsara_Start();
            }

            instance.enabled = false;
        }

        /// <summary>
        /// This runs per frame when the scoreboard is open.
        /// </summary>
        private void Update()
        {
            if (GameManager.instance == null)
            {
                return;
            }

            pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
            pelsara_UI.windowIsOpen = true;


            // Check for Inputs - Clear out any inputs from earlier frames (so they don't accumulate over several frames)
            if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape))
            {
                pelsara_GlobalVariables.controllerButtonBPressed = false;
                pelsara_GlobalVariables.inputVRBackPressed = false;

                // Hide the Window
                Hide_Scoreboard();

                // Play a UI Sound
                pelsara_UI.instance.Play_Button_Sound();
            }

            // Update each scoreboard
            for (int i = 0; i < scorePanels.Length; i++)
            {
                scorePanels[i].pelsara_Update(i);
            }

            // This checks for bad states where the selected scoreboard is missing or has no players.
            if (pelsara_Window_Scoreboard.selectedScoreBoard == null || pelsara_Window_Scoreboard.selectedScoreBoard.currentPlayerCount < 1)
            {
                // This fallback method should be avoided in the update chain, but will prevent the need for further checks both in and outside of this script.
                for (int i = 0; i < scorePanels.Length; i++)
                {
                    if (scorePanels[i].currentPlayerCount > 0)
                    {
                        // We found a scoreboard with a player on it
                        pelsara_Window_Scoreboard.selectedScoreBoard = scorePanels[i];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Show the Scoreboard. This will show the Rank progression bar if needed.
        /// </summary>
        public static void Show_Scoreboard()
        {
            // Show as an overlay HUD element, or in the results window window.
            switch (pelsara_MP_Gameplay.currentGameplayState)
            {
                case pelsara_MP_Gameplay.Gameplay_State.Game_Playing:

                    uiPanel.event_Window_Opens = On_Window_Open;
                    uiPanel.Panel_Show();
                    if (instance.rankProgressionBar != null && instance.rankProgressionBar.activeSelf == true)
                    {
                        instance.rankProgressionBar.SetActive(false);
                    }

                    instance.enabled = true;

                    break;

                case pelsara_MP_Gameplay.Gameplay_State.Game_Results:

                    uiPanel.event_Window_Opens = On_Window_Open;
                    uiPanel.Panel_Show();
                    pelsara_Window_MP_Results.instance.Hide_Window_Immediately();

                    // Show the Rank Bar
                    if (instance.rankProgressionBar != null && instance.rankProgressionBar.activeSelf == false)
                    {
                        instance.rankProgressionBar.SetActive(true);
                    }
                    // Update the Progression Bar
                    instance.rankScript.Update_Rank_Bar();

                    instance.enabled = true;
                    break;
            }
        }
        /// <summary>
        /// Hide the Scoreboard
        /// </summary>
        public static void Hide_Scoreboard()
        {
            uiPanel.event_Window_Closes = On_Window_Close;
            uiPanel.Panel_Hide();
        }
        /// <summary>
        /// Called after the Window is opened.
        /// </summary>
        public static void On_Window_Open()
        {
            isShowing = true;
            pelsara_UI.inMenu = true;
            pelsara_UI.instance.Show_Mouse();
        }
        /// <summary>
        /// Called after the Window is closed.
        /// </summary>
        public static void On_Window_Close()
        {
            isShowing = false;
            pelsara_UI.inMenu = false;
            pelsara_UI.instance.Hide_Mouse();
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            instance.enabled = false;
        }

        /// <summary>
        /// This updates the sprites for the Mute/Report/Disable Chat based on the current platform and what is available on it.
        /// </summary>
        public void Update_Sprites_For_Platform()
        {
            // set as default first

            imageDisable.sprite = platformIconsDisableDefault.mainSprite;
            imageMute.sprite = platformIconsMuteDefault.mainSprite;
            imageReport.sprite = platformIconsReportDefault.mainSprite;

            // Disable Chat
            for (int i = 0; i < platformIconsDisable.Length; i++)
            {
                if (platformIconsDisable[i].platform == pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
                {
                    imageDisable.sprite = platformIconsDisable[i].mainSprite;
                    break;
                }
            }

            // Mute
            for (int i = 0; i < platformIconsMute.Length; i++)
            {
                if (platformIconsMute[i].platform == pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
                {
                    imageMute.sprite = platformIconsMute[i].mainSprite;
                    break;
                }
            }

            // Report
            for (int i = 0; i < platformIconsReport.Length; i++)
            {
                if (platformIconsReport[i].platform == pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
                {
                    imageReport.sprite = platformIconsReport[i].mainSprite;
                    break;
                }
            }
        }
    }
}
