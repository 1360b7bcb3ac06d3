/*
 * Runs the online multiplayer lobby menu. Start caches scene indexes, subscribes to the static
 * networking events and turns the connection-dependent buttons on or off, and Update keeps those
 * buttons in step with the connection state. The mode buttons pick a match type and default level.
 * The join and create buttons pick a create/join mode and a room name, then Play_Online starts a
 * fade-out whose completion passes both to the multiplayer manager. Failures and connection loss
 * show text in the shared info window, and network-level failures route its close to
 * Button_Quit_Main_Menu. When showRoomList is set, a master list of game names is paged through a
 * fixed set of list buttons.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MelriVia
{

    public class pelsara_MP_Lobby_Main : MonoBehaviour
    {
        public pelsara_UI_Panel mainUIPanel;

        public bool showRoomList;               // If this is false, we're not using the GameList

        public Button buttonBottom;

        public Button buttonJoinGame;

        public Button buttonQuit;

        public Button[] allButtons;

        /// <summary>
        /// These Button components are enabled only while the network state is Connected; Start
        /// sets them once and Update changes them whenever the state flips.
        /// </summary>
        public Button[] buttonsRequiringOnlineConnection;

        public Text playerNameText;

        public pelsara_Button_Handler buttonHandler;
        public pelsara_Button_Layout buttonLayout;

        public Text textCrossPlay;
        public Text textCrossPlayWarning;

        /// <summary>
        /// isConnected is read again every frame, and lastConnection holds the previous frame's
        /// value so the button loop in Update runs only on a change.
        /// </summary>
        bool isConnected = false;
        bool lastConnection = false;
        /// <summary>
        /// Set when leaving for the main menu so that On_Disconnected ignores the disconnect that
        /// leaving can cause.
        /// </summary>
        bool exitingToMainMenu = false;
        /// <summary>
        /// -1 means no info window is pending; 0 means Display_Info_Text has queued the info
        /// window, and Update opens it once the main panel has become inactive.
        /// </summary>
        int openingWindow = -1;

        // Scene indexes cached to avoid lookups repeatedly
        int sceneIndexMainMenu;
        int sceneIndexCoOp;
        int sceneIndexBattleRoyale;
        int sceneIndexPartyLobby;

        pelsara_MP.match_type currentMatchType;

        private void Start()
        {
            // These lookups run once here so the Choose_ methods and the main-menu fade handler
            // can use plain ints later.
            sceneIndexCoOp = pelsara_Manager_Scene.instance.Get_Scene_Matching_Type(pelsara_Data_Scene.scene_type.CoOp_Level);
            sceneIndexBattleRoyale = pelsara_Manager_Scene.instance.Get_Scene_Matching_Type(pelsara_Data_Scene.scene_type.BR_Menu);
            sceneIndexPartyLobby = pelsara_Manager_Scene.instance.Get_Scene_Matching_Type(pelsara_Data_Scene.scene_type.Party_Lobby);
            sceneIndexMainMenu = pelsara_Manager_Scene.instance.Get_Scene_Matching_Type(pelsara_Data_Scene.scene_type.mainMenu);
            // These are static events, so each subscription must be matched by the removal in
            // OnDestroy, or the static events would keep calling into this destroyed lobby.
            pelsara_MP_Networking.cb_RoomCreateFailed += On_MP_Create_Failed;
            pelsara_MP_Networking.cb_RoomJoinFailed += On_MP_Join_Failed;
            pelsara_MP.event_Connected_To_Network += On_MP_Connected;
            pelsara_MP.event_Failed_To_Connect_To_Network += On_Failed_To_Connect;
            pelsara_MP.event_Network_Disconnected += On_Disconnected;

            pelsara_Manager_MP.instance.Set_Username();

            if (showRoomList)
            {
                Initialize_Game_List_Array();
            }

            isConnected = pelsara_MP_Networking.networkState == pelsara_MP.Network_State.Connected;
            lastConnection = isConnected;

            // When already connected, any room left over from an earlier match is left and the
            // menu is shown at once; otherwise the menu stays hidden behind a "Connecting" message
            // until On_MP_Connected closes it.
            if (isConnected)
            {
                pelsara_MP_Networking.instance.LeaveRoom();
                mainUIPanel.Panel_Show();
            }
            else
            {
                Display_Info_Text("Connecting to master server...", false);
            }

            pelsara_Manager_MP.instance.Start_Online_Play();

            for (int i = 0; i < buttonsRequiringOnlineConnection.Length; i++)
            {
                buttonsRequiringOnlineConnection[i].enabled = isConnected;
            }

            pelsara_MainMenu.instance.openPlayMenu = false;

            // With cross play on, matchmaking uses the All group; with it off, only the current
            // platform's own group is used. Button_CrossPlay repeats this after toggling.
            pelsara_Manager_MP.currentCrossPlayGroup = pelsara_MP.multiplayerCrossPlay ? pelsara_MP.CrossPlay_Group.All : pelsara_Manager_Hardware_Platforms.currentPlatform.platformCrossPlayGroup;
            pelsara_UI.instance.Show_Mouse();

            switch (pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
            {
                // Xbox and PlayStation share layout 1 and the cross-play warning; every other
                // platform uses layout 0 with the warning hidden.
                case pelsara_Data_Hardware_Platform.platformType.XBox:
                case pelsara_Data_Hardware_Platform.platformType.Playstation:
                    buttonLayout.Set_Layout(1);
                    textCrossPlayWarning.enabled = true;
                    Set_Cross_Play_Text();
                    break;
                default:
                    buttonLayout.Set_Layout(0);
                    textCrossPlayWarning.enabled = false;
                    break;
            }
        }

        private void Update()
        {
            pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
            isConnected = pelsara_MP_Networking.networkState == pelsara_MP.Network_State.Connected;

            if (isConnected != lastConnection)
            {
                lastConnection = isConnected;

                for (int i = 0; i < buttonsRequiringOnlineConnection.Length; i++)
                {
                    buttonsRequiringOnlineConnection[i].enabled = isConnected;
                }
            }

            // The info window is opened only after the main panel has deactivated, so a hide that
            // takes several frames finishes first. Its close callback is set to Show_Menu so
            // closing it brings the lobby back, and openingWindow is reset so this runs once per
            // request.
            if (!mainUIPanel.mainPanel.activeSelf)
            {
                if (openingWindow == 0)
                {
                    pelsara_Window_Info.instance.cb_WindowCloses = Show_Menu;
                    pelsara_Window_Info.instance.mainUIPanel.Panel_Show();
                    openingWindow = -1;
                }
            }
        }

        private void OnDestroy()
        {
            // Removes every handler added in Start, plus the play-online result handler, which can
            // still be subscribed if this object is destroyed before a result arrives.
            pelsara_MP_Networking.cb_RoomCreateFailed -= On_MP_Create_Failed;
            pelsara_MP_Networking.cb_RoomJoinFailed -= On_MP_Join_Failed;
            pelsara_MP.event_Connected_To_Network -= On_MP_Connected;
            pelsara_MP.event_Failed_To_Connect_To_Network -= On_Failed_To_Connect;
            pelsara_MP.event_Network_Disconnected -= On_Disconnected;
            pelsara_Manager_MP.cb_okToPlayOnlineResults -= Results_Of_Play_Online_Check;
        }

        #region ***** Game List *****
        // If showRoomList is true, this code will run:
        public GameObject[] gameListButtons;

        /// <summary>
        /// Parallel to gameListButtons: the entry at a given index is the label of the button at
        /// that index.
        /// </summary>
        public TextMeshProUGUI[] gameListButtonText;

        /// <summary>
        /// curGame is the row of the selected game within the visible buttons, and
        /// curGameIndexInMasterList is the master-list index of the first visible row.
        /// </summary>
        int curGame = 0;
        int curGameIndexInMasterList = 0;
        int numGames = 0;
        int numGameListItems = 0;

        /// <summary>
        /// Filled by a list click, the Join button or a create button, and passed to the
        /// multiplayer manager once the fade-out finishes.
        /// </summary>
        string roomNameToJoin = "";
        string spacer = "     ";

        string[] gameListNames;

        /// <summary>
        /// allGamesList and allGamesPlayerString are parallel master arrays of room names and their
        /// player-count suffixes; numGames is how many of them are valid.
        /// </summary>
        string[] allGamesList;
        string[] allGamesPlayerString;
        pelsara_MP.match_type gameMode;     
        pelsara_MP.game_create_type joiningGame = pelsara_MP.game_create_type.creatingPublic;
        pelsara_Scrollable_List_Element[] gameElements;

        /// <summary>
        /// Resets the paging state, gives each list element its id and the select and navigation
        /// callbacks, and leaves only the first button visible as a "Searching for games..."
        /// placeholder.
        /// </summary>
        public void Initialize_Game_List_Array()
        {
            byte i = 0;

            curGame = 0;
            curGameIndexInMasterList = 0;
            numGames = 0;
            numGameListItems = gameListButtons.Length;

            gameListNames = new string[numGameListItems];
            gameElements = new pelsara_Scrollable_List_Element[numGameListItems];

            i = 0;
            for (; i < gameListButtons.Length; i++)
            {
                gameListNames[i] = pelsara_MP_Strings.emptyString;
                gameElements[i] = gameListButtons[i].GetComponent<pelsara_Scrollable_List_Element>();
                gameElements[i].Set_Return_Function(Element_Selected);
                gameElements[i].Set_Navigation_Function(Element_Navigation);
                // The id stored here is the row index that Element_Selected and Element_Navigation
                // get back.
                gameElements[i].id = i;

                if (i > 0)
                {
                    gameListButtons[i].SetActive(false);
                }
                else
                {
                    gameListButtonText[i].text = "     Searching for games...";
                    gameListButtons[i].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// With games listed, the row's stored name becomes the room to join; with none, the click
        /// only moves focus to the bottom button, unless a game is already starting.
        /// </summary>
        public void Element_Selected(ushort id)
        {
            if (numGames > 0)
            {
                roomNameToJoin = gameListNames[id];
                Join_Game();
            }
            else
            {
                if (!pelsara_Manager_MP.startingGame)
                {
                    pelsara_UI.instance.Set_Selected_Button(buttonBottom.gameObject);
                }
            }
        }

        /// <summary>
        /// Direction 0 is up, 1 is down and 2 is right; any other value does nothing. Up and down
        /// at the edge rows scroll the visible window through the master list instead of moving
        /// focus.
        /// </summary>
        public void Element_Navigation(ushort id, byte direction)
        {
            if (numGames < 1)
            {
                return;
            }

            switch (direction)
            {
                // up:
                case 0:
                    // At the top row, the window scrolls up by one, or wraps to the end. For
                    // example, with 12 games, 5 rows and a start index of 0, the start becomes 12
                    // - 5 = 7, so games 7 to 11 fill the rows and focus goes to the last active
                    // row.
                    if (id == 0)
                    {
                        if (curGameIndexInMasterList > 0)
                        {
                            curGameIndexInMasterList--;
                        }
                        else
                        {
                            // if we have more games than list items we jump the number of list items up from the beginning
                            if (numGames > numGameListItems)
                            {
                                curGameIndexInMasterList = numGames - numGameListItems;
                            }
                            else
                            {
                                curGameIndexInMasterList = 0;
                            }

                            // find the last active element
                            for (int i = numGameListItems - 1; i > -1; i--)
                            {
                                if (gameListButtons[i].activeSelf)
                                {
                                    if (pelsara_Manager_MP.startingGame)
                                    {
                                        break;
                                    }

                                    pelsara_UI.instance.Set_Selected_Button(gameListButtons[i]);
                                    break;
                                }
                            }
                        }

                        // The window is redrawn starting from the new first master entry, which is
                        // also passed as the game to highlight.
                        Update_Game_Name_Buttons(allGamesList[curGameIndexInMasterList]);
                    }
                    else
                    {
                        // otherwise just change the selected button
                        if (!pelsara_Manager_MP.startingGame)
                        {
                            pelsara_UI.instance.Set_Selected_Button(gameListButtons[id - 1]);
                        }
                    }
                    break;
                // down:
                case 1:
                    // The last usable row is the smaller of the game count and the row count. For
                    // example, with 3 games and 5 rows it is row 2, and since 0 < 3 - 5 is false,
                    // pressing down there wraps to the start.
                    int lastID = numGames < numGameListItems ? numGames : numGameListItems;

                    if (id == (lastID - 1))
                    {
                        if (curGameIndexInMasterList < (numGames - numGameListItems))
                        {
                            curGameIndexInMasterList++;
                        }
                        else
                        {
                            curGameIndexInMasterList = 0;
                            if (!pelsara_Manager_MP.startingGame)
                            {
                                pelsara_UI.instance.Set_Selected_Button(gameListButtons[0]);
                            }
                        }

                        Update_Game_Name_Buttons(allGamesList[curGameIndexInMasterList]);
                    }
                    else
                    {
                        // otherwise just change the selected button
                        if (!pelsara_Manager_MP.startingGame)
                        {
                            pelsara_UI.instance.Set_Selected_Button(gameListButtons[id + 1]);
                        }
                    }
                    break;
                // Moving right leaves the list: focus goes to Join when games exist, or to the
                // bottom button when none do.
                case 2:
                    // right:
                    if (!pelsara_Manager_MP.startingGame)
                    {
                        if (numGames > 0)
                        {
                            pelsara_UI.instance.Set_Selected_Button(buttonJoinGame.gameObject);
                        }
                        else
                        {
                            pelsara_UI.instance.Set_Selected_Button(buttonBottom.gameObject);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes up to numGameListItems names, starting at the saved start index, into the rows as
        /// spacer, name and player string. Any row whose name equals currentGame turns red and sets
        /// curGame and the start index. If several rows match, the last one wins; if none match,
        /// both end up at 0.
        /// </summary>
        private void Update_Game_Name_Buttons(string currentGame)
        {
            int g = curGameIndexInMasterList;
            curGame = curGameIndexInMasterList = 0;
            int i;

            for (i = 0; i < numGameListItems && g < numGames; i++, g++)
            {
                gameListButtonText[i].color = Color.white;
                gameListNames[i] = allGamesList[g];
                gameListButtonText[i].text = spacer + allGamesList[g] + allGamesPlayerString[g];

                if (gameListNames[i] == currentGame)
                {
                    curGame = i;
                    curGameIndexInMasterList = g;
                    gameListButtonText[i].color = Color.red;
                }
            }
        }

        private void Join_Game()
        {
            // The modal check returns false, so joining always goes on to Play_Online.
            if (Is_Modal_Window_Open_On_MP_Menu_Screen())
            {
                return;
            }

            Play_Online(pelsara_MP.game_create_type.joining);
        }

        #endregion ***** Game List *****

        /// <summary>
        /// Each Choose_ method records the match type used later by Fade_Complete_Load_Level and
        /// gives the manager the scene for that type. Party lobby reuses the co-op match type with
        /// its own scene, and team play reuses the co-op scene.
        /// </summary>
        public void Choose_Battle_Royale()
        {
            currentMatchType = pelsara_MP.match_type.battleRoyale;
            pelsara_Manager_MP.instance.Set_Default_Level_Index_For_Match_Type(sceneIndexBattleRoyale, currentMatchType);
        }
        public void Choose_CoOp()
        {
            currentMatchType = pelsara_MP.match_type.onlineCoop;
            pelsara_Manager_MP.instance.Set_Default_Level_Index_For_Match_Type(sceneIndexCoOp, currentMatchType);
        }
        public void Choose_Party_Lobby()
        {
            currentMatchType = pelsara_MP.match_type.onlineCoop;
            pelsara_Manager_MP.instance.Set_Default_Level_Index_For_Match_Type(sceneIndexPartyLobby, currentMatchType);
        }
        public void Choose_Team_Based()
        {
            currentMatchType = pelsara_MP.match_type.teamGamePlay;
            pelsara_Manager_MP.instance.Set_Default_Level_Index_For_Match_Type(sceneIndexCoOp, currentMatchType);
        }
        /// <summary>
        /// Every button is disabled before the fade so no other action can begin while the main
        /// menu loads; the scene switch and closing of online play happen in
        /// Fade_Complete_Load_Main_Menu.
        /// </summary>
        public void Button_Quit_Main_Menu()
        {
            exitingToMainMenu = true;
            buttonQuit.enabled = false;

            for (int i = 0; i < allButtons.Length; i++)
            {
                allButtons[i].enabled = false;
            }
            
            mainUIPanel.Panel_Hide();
            pelsara_Fade_To_Black.event_Fade_Complete += Fade_Complete_Load_Main_Menu;
            pelsara_Fade_To_Black.instance.Fade_Out();
            pelsara_UI.instance.Play_Button_Sound();
        }

        /// <summary>
        /// Joins the game in the selected row, using the name stored by the last list redraw.
        /// </summary>
        public void Button_Join_Game()
        {
            // we don't really use the mode anymore because we have a separate scene and button for each mode
            pelsara_MP.match_type gameMode = currentMatchType;

            roomNameToJoin = gameListNames[curGame];
            Play_Online(pelsara_MP.game_create_type.joining);
            pelsara_UI.instance.Play_Button_Sound();
        }

        public void Button_Join_Random_Game()
        {
            Play_Online(pelsara_MP.game_create_type.joiningRandom);
            pelsara_UI.instance.Play_Button_Sound();
        }

        /// <summary>
        /// A fresh room name is made before Play_Online, because Fade_Complete_Load_Level reads
        /// roomNameToJoin only after the fade.
        /// </summary>
        public void Button_Create_Public_Game()
        {
            roomNameToJoin = pelsara_MP_Networking.instance.Get_Unique_Lobby_Name_From_Player_Name(pelsara_MP_Strings.emptyString);
            Play_Online(pelsara_MP.game_create_type.creatingPublic);
            pelsara_UI.instance.Play_Button_Sound();
        }

        public void Button_Create_Private_Game()
        {
            roomNameToJoin = pelsara_MP_Networking.instance.Get_Unique_Lobby_Name_From_Player_Name(pelsara_MP_Strings.emptyString);
            Play_Online(pelsara_MP.game_create_type.creatingPrivate);
            pelsara_UI.instance.Play_Button_Sound();
        }

        public void Button_Leave_Room()
        {
            pelsara_Manager_MP.instance.Leave_Room();
            pelsara_UI.instance.Play_Button_Sound();
        }

        /// <summary>
        /// The toggle is flagged for saving and the label is refreshed, and the group chosen here
        /// is used for later matchmaking.
        /// </summary>
        public void Button_CrossPlay()
        {
            pelsara_MP.multiplayerCrossPlay = !pelsara_MP.multiplayerCrossPlay;
            pelsara_Manager_MP.currentCrossPlayGroup = pelsara_MP.multiplayerCrossPlay ? pelsara_MP.CrossPlay_Group.All : pelsara_Manager_Hardware_Platforms.currentPlatform.platformCrossPlayGroup;
            pelsara_Saved_Settings.instance.Need_To_Save_Settings();
            Set_Cross_Play_Text();
            pelsara_UI.instance.Play_Button_Sound();
        }

        #region ***** Callbacks *****
        /// <summary>
        /// Both failure handlers fade back in first, and only once that fade completes do they show
        /// the error window.
        /// </summary>
        public void On_MP_Create_Failed()
        {
            pelsara_Fade_To_Black.event_Fade_Complete += Fade_In_After_Failed_To_Create;
            pelsara_Fade_To_Black.instance.Fade_In();
        }

        public void On_MP_Join_Failed()
        {
            pelsara_Fade_To_Black.event_Fade_Complete += Fade_In_After_Failed_Join;
            pelsara_Fade_To_Black.instance.Fade_In();
        }

        /// <summary>
        /// Closes the "Connecting" window without clearing its close callback, so the Show_Menu
        /// callback set in Update stays in place.
        /// </summary>
        public void On_MP_Connected()
        {
            Hide_Display_Info(true);
        }
        #endregion ***** Callbacks *****


        /// <summary>
        /// Input handling is paused and the EventSystem selection cleared so no other button can be
        /// pressed during the fade. The join or create itself happens when the fade-out completes,
        /// using the mode stored here.
        /// </summary>
        public void Play_Online(pelsara_MP.game_create_type joinGame)
        {
            joiningGame = joinGame;
            buttonHandler.Pause_Handler();

            EventSystem.current.SetSelectedGameObject(null);

            Join_Or_Create_Game();
            mainUIPanel.Panel_Hide();
        }

        /// <summary>
        /// Unsubscribes itself first so that it handles only one result. On success it clears the
        /// window's close callback before closing it, so the menu is not shown again, and then
        /// starts the join or create.
        /// </summary>
        public void Results_Of_Play_Online_Check(bool canPlayOnline)
        {
            pelsara_Manager_MP.cb_okToPlayOnlineResults -= Results_Of_Play_Online_Check;

            if (canPlayOnline)
            {
                Hide_Display_Info(false);
                Join_Or_Create_Game();
            }
            else
            {
                Display_Info_Text("Online Play is not available.", true);
            }
        }

        public void Join_Or_Create_Game()
        {
            pelsara_Fade_To_Black.event_Fade_Complete += Fade_Complete_Load_Level;
            pelsara_Fade_To_Black.instance.Fade_Out();
        }

        bool Is_Modal_Window_Open_On_MP_Menu_Screen()
        {
            return false;
        }

        public void Show_Menu()
        {
            buttonHandler.Resume_Handler();
            mainUIPanel.Panel_Show();
        }

        /// <summary>
        /// Only queues the window: the text is set and the menu hidden now, and Update opens the
        /// window once the menu panel is inactive.
        /// </summary>
        public void Display_Info_Text(string message, bool showButton)
        {
            openingWindow = 0;
            pelsara_Window_Info.instance.Set_Text(message, showButton);
            mainUIPanel.Panel_Hide();
        }

        /// <summary>
        /// Cancels any queued window. Passing false also clears the close callback so that closing
        /// does not bring the menu back, as needed when the player is about to leave for a match.
        /// </summary>
        private void Hide_Display_Info(bool showMenu)
        {
            openingWindow = -1;

            if (!showMenu)
            {
                pelsara_Window_Info.instance.cb_WindowCloses = null;
            }

            pelsara_Window_Info.instance.Close_Window_Immediately();
        }

        private void Set_Cross_Play_Text()
        {
            textCrossPlay.text = pelsara_MP.multiplayerCrossPlay ? "Cross Play: On" : "Cross Play: Off";
            // The warning is cleared when cross play is on and shown when it is off.
            if (textCrossPlayWarning != null)
            {
                textCrossPlayWarning.text = pelsara_MP.multiplayerCrossPlay ? "" : "** You may find fewer matches available without cross play**";
            }
        }

        #region ***** Fade Methods *****
        /// <summary>
        /// Setup with the match type and room name must run before Join_Or_Create_Game, which acts
        /// on the mode chosen in Play_Online.
        /// </summary>
        public void Fade_Complete_Load_Level()
        {
            pelsara_Manager_MP.instance.Setup_Online_Play_For_Match_Type(currentMatchType, roomNameToJoin);
            pelsara_Manager_MP.instance.Join_Or_Create_Game(joiningGame);
        }

        public void Fade_Complete_Load_Main_Menu()
        {
            pelsara_Manager_Scene.instance.Load_Scene_If_Not_Loaded(sceneIndexMainMenu, true);
            pelsara_Manager_MP.instance.Close_Online_Play();
        }

        /// <summary>
        /// Input stays paused and the error window is queued; closing it runs Show_Menu, which
        /// resumes input and shows the lobby again.
        /// </summary>
        public void Fade_In_After_Failed_To_Create()
        {
            buttonHandler.Pause_Handler();
            Display_Info_Text("Failed to Create Game.", true);
        }

        public void Fade_In_After_Failed_Join()
        {
            buttonHandler.Pause_Handler();
            Display_Info_Text("Failed to Join Match.", true);
        }

        public void Fade_In_After_Failed_Connection()
        {
            buttonHandler.Pause_Handler();
            pelsara_Window_Info.instance.Set_Text("Failed to Connect To_Network.", true);
            // will quit to title when the user clicks OK after seeing the messge
            pelsara_Window_Info.instance.mainUIPanel.event_Window_Closes = Button_Quit_Main_Menu;
        }

        /// <summary>
        /// Unlike the other error paths, the window opens at once, without waiting for Update.
        /// Clearing cb_WindowCloses and setting openingWindow to -1 stop Update from replacing the
        /// close action, so OK leads to the main menu and not back to the lobby.
        /// </summary>
        public void On_Failed_To_Connect()
        {
            buttonHandler.Pause_Handler();
            pelsara_Window_Info.instance.cb_WindowCloses = null;
            pelsara_Window_Info.instance.Set_Text("Failed to Connect To Network.", true);
            // will quit to title when the user clicks OK after seeing the messge
            pelsara_Window_Info.instance.mainUIPanel.event_Window_Closes = Button_Quit_Main_Menu;
            pelsara_Window_Info.instance.mainUIPanel.Panel_Show();

            openingWindow = -1;
        }

        /// <summary>
        /// Does nothing during an exit to the main menu. Otherwise the menu is hidden immediately,
        /// any queued window is dropped, and the connection-lost window is shown with its close
        /// action leading to the main menu.
        /// </summary>
        public void On_Disconnected()
        {
            if (exitingToMainMenu)
            {
                return;
            }

            openingWindow = -1;
            mainUIPanel.Panel_Hide_Immediately();
            pelsara_Window_Info.instance.cb_WindowCloses = null;
            pelsara_Window_Info.instance.Set_Text("Network Connection Lost.", true);
            // will quit to title when the user clicks OK after seeing the message
            pelsara_Window_Info.instance.mainUIPanel.event_Window_Closes = Button_Quit_Main_Menu;
            pelsara_Window_Info.instance.mainUIPanel.Panel_Show();
        }
        #endregion ***** Fade Methods *****
    }

}
