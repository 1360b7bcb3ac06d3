/*
 * Drives the main menu panel. Each button handler records which sub-window to open, hides the main
 * panel and plays a click sound. Update waits until the panel is inactive, then shows that window
 * with Show_Menu as its close callback, so the menu returns when the window closes. OnEnable
 * chooses between reopening the play menu, showing a sign-in notice or showing the main panel, and
 * subscribes to multiplayer callbacks that OnDisable removes. The online button asks the
 * multiplayer manager whether online play is possible, then either loads the multiplayer menu
 * scene or restores the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriVia;

public class pelsara_MainMenu : MonoBehaviour
{
    public static pelsara_MainMenu instance;

    public enum mp_type
    {
        teamGamePlay = 0,
        battleRoyale,
        partyLobby,
        onlineCoop,
    }

    /// <summary>
    /// Set from outside to request the leaderboard. Update clears it and runs the leaderboard
    /// button handler once.
    /// </summary>
    public bool showLeaderboard;

    /// <summary>
    /// When true, re-enabling the menu goes straight to the play menu. On an enable where it is
    /// false, the main panel is shown and this is set true for later enables.
    /// </summary>
    public bool openPlayMenu;

    /// <summary>
    /// Pending sub-window code: 0 options, 1 VR options, 2 yes/no, 3 info, 4 controls, 5
    /// leaderboards, 6 play menu, and -1 for none.
    /// </summary>
    int openingWindow = -1;

    public GameObject buttonMap;
    public GameObject buttonMode;
    public Button playOnline;
    public pelsara_Button_Handler buttonHandler;
    public pelsara_UI_Panel mainUIPanel;
    public pelsara_Data_Online_Game gameModeBattleRoyale;
    public pelsara_Data_Online_Game gameModeTeamDeathMatch;

    /// <summary>
    /// Set at the end of Start. Unity runs OnEnable before Start on the first enable, so on that
    /// pass OnEnable hides the main panel instead of showing it.
    /// </summary>
    bool initDone;

    int mpSceneIndex;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        playOnline.enabled = true;

        // Index of the multiplayer menu scene, loaded by cb_Play_Online_Check when online play is
        // allowed.
        mpSceneIndex = MelriVia.pelsara_Manager_Scene.instance.Get_Scene_Matching_Type(pelsara_Data_Scene.scene_type.MP_Menu);

        initDone = true;
    }

    // Update is called once per frame
    void Update()
    {
        pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;

        if (showLeaderboard)
        {
            showLeaderboard = false;
            Handle_Button_Leaderboard();
        }

        // The pending window opens only after mainPanel is inactive, and openingWindow returns to
        // -1 so the window is shown once per request.
        if (mainUIPanel.mainPanel.activeSelf == false)
        {
            switch (openingWindow)
            {
                case 0:
                    {
                        // Show_Menu as the close callback resumes button input and brings the main
                        // panel back when this window closes.
                        PELSARA_UI_Window_Options.instance.cb_WindowCloses = Show_Menu;
                        PELSARA_UI_Window_Options.instance.mainUIPanel.Panel_Show();
                        openingWindow = -1;
                    }
                    break;
                case 1:
                    {
                        PELSARA_UI_Window_VROptions.instance.cb_WindowCloses = Show_Menu;
                        PELSARA_UI_Window_VROptions.instance.mainUIPanel.Panel_Show();
                        openingWindow = -1;
                    }
                    break;
                case 2:
                    {
                        pelsara_Window_YesNo.instance.cb_WindowCloses = Show_Menu;
                        pelsara_Window_YesNo.instance.mainUIPanel.Panel_Show();
                        openingWindow = -1;
                    }
                    break;
                case 3:
                    {
                        pelsara_Window_Info.instance.cb_WindowCloses = Show_Menu;
                        pelsara_Window_Info.instance.mainUIPanel.Panel_Show();
                        openingWindow = -1;
                    }
                    break;
                case 4:
                    {
                        PELSARA_UI_Controls.instance.cb_WindowCloses = Show_Menu;
                        PELSARA_UI_Controls.instance.mainUIPanel.Panel_Show();
                        openingWindow = -1;
                    }
                    break;
                case 5:
                    {
                        pelsara_Window_Leaderboards.instance.cb_WindowCloses = Show_Menu;
                        pelsara_Window_Leaderboards.instance.mainUIPanel.Panel_Show();
                        openingWindow = -1;
                    }
                    break;
                case 6:
                    {
                        pelsara_Menu_Play.instance.cb_WindowCloses = Show_Menu;
                        pelsara_Menu_Play.instance.mainUIPanel.Panel_Show();
                        openingWindow = -1;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    private void OnEnable()
    {
        // Drops any request still pending from before the menu was disabled.
        openingWindow = -1;

        if (mainUIPanel != null)
        {
            if (initDone)
            {
                pelsara_UI.instance.Show_Mouse();

                // For example, on returning to an already started menu with openPlayMenu true,
                // code 6 is queued, and Update opens the play menu once the hidden panel is
                // inactive.
                if (openPlayMenu)
                    openingWindow = 6;
                else
                {
                    openPlayMenu = true;

                    if (pelsara_UI.instance.notSignedIn)
                    {
                        pelsara_UI.instance.notSignedIn = false;
                        pelsara_Window_Info.instance.Set_Text("You must be signed in to play online.", true);
                        // The info window's close event reopens the main panel, so the notice
                        // comes first and the menu after it. notSignedIn is cleared so the notice
                        // appears once.
                        pelsara_Window_Info.instance.mainUIPanel.event_Window_Closes = mainUIPanel.Panel_Show;
                        pelsara_Window_Info.instance.mainUIPanel.Panel_Show();
                    }
                    else
                    {
                        mainUIPanel.Panel_Show();
                    }
                }
            }
            else
                mainUIPanel.Panel_Hide();
        }

        playOnline.enabled = true;
        // These subscriptions are paired with the removals in OnDisable. cb_okToPlayOnlineResults
        // is also removed there, so a check still pending at disable does not call back into a
        // disabled menu.
        pelsara_Manager_MP.cb_ErrorHandler += cb_MP_Error;
        pelsara_Manager_MP.cb_MP_Event += cb_MP_Event;
    }

    private void OnDisable()
    {
        pelsara_Manager_MP.cb_ErrorHandler -= cb_MP_Error;
        pelsara_Manager_MP.cb_MP_Event -= cb_MP_Event;
        pelsara_Manager_MP.cb_okToPlayOnlineResults -= cb_Play_Online_Check;
    }

    public void Handle_Button_Play()
    {
        // Ignores presses while the main panel is closing, so a second click cannot overwrite the
        // pending window.
        if (instance.mainUIPanel != null)
        {
            if (instance.mainUIPanel.panelClosing)
                return;
        }

        openingWindow = 6;

        mainUIPanel.Panel_Hide();

        pelsara_UI.instance.Play_Button_Sound();
    }

    public void Handle_Button_Play_Online(bool canPlayOnline = false)
    {
        if (instance.mainUIPanel != null)
        {
            if (instance.mainUIPanel.panelClosing)
                return;
        }

        // While a multiplayer game is starting, only a call with canPlayOnline true gets through.
        if (pelsara_Manager_MP.startingGame)
            if (!canPlayOnline)
                return;

        // Uses the controlling pad's controller name as the player name, or keeps the current name
        // when no player is in control (-1).
        pelsara_MP.currentPlayerName = pelsara_GlobalVariables.controllingPlayerIndex > -1 ? pelsara_GlobalVariables.gamePadStates[pelsara_GlobalVariables.controllingPlayerIndex].controllerName : pelsara_MP.currentPlayerName;

        // Did another player try to enter a value first? If so, swap input controls to that player
        if (pelsara_GlobalVariables.lastPlayerToProvideInput > -1 && pelsara_GlobalVariables.lastPlayerToProvideInput < 4 && pelsara_GlobalVariables.startingGame == false)
        {
            // lastPlayerToProvideInput must be 0 to 3 and no game may be starting. For example, a
            // value of 2 makes pad 2 the controller and its name the player name.
            pelsara_GlobalVariables.controllingPlayerIndex = (sbyte)pelsara_GlobalVariables.lastPlayerToProvideInput;
            pelsara_MP.currentPlayerName = pelsara_GlobalVariables.gamePadStates[pelsara_GlobalVariables.controllingPlayerIndex].controllerName;
        }

        // Disabling the button blocks repeat requests until cb_Play_Online_Check or an error code
        // 0 to 2 re-enables it.
        playOnline.enabled = false;
        // Subscribes before the check is started, so the result can reach cb_Play_Online_Check
        // even if it arrives during the call.
        pelsara_Manager_MP.cb_okToPlayOnlineResults += cb_Play_Online_Check;
        pelsara_Manager_MP.instance.Check_If_Online_Play_Available();
        pelsara_UI.instance.Play_Button_Sound();
        mainUIPanel.Panel_Hide();
    }

    public void Handle_Button_Options()
    {
        if (instance.mainUIPanel != null)
        {
            if (instance.mainUIPanel.panelClosing)
                return;
        }

        openingWindow = 0;

        mainUIPanel.Panel_Hide();

        pelsara_UI.instance.Play_Button_Sound();
    }

    public void Handle_Button_Options_VR()
    {
        if (instance.mainUIPanel != null)
        {
            if (instance.mainUIPanel.panelClosing)
                return;
        }

        openingWindow = 1;

        mainUIPanel.Panel_Hide();

        pelsara_UI.instance.Play_Button_Sound();
    }

    public void Handle_Button_Controls()
    {
        if (instance.mainUIPanel != null)
        {
            if (instance.mainUIPanel.panelClosing)
                return;
        }

        openingWindow = 4;

        mainUIPanel.Panel_Hide();

        pelsara_UI.instance.Play_Button_Sound();
    }

    public void Handle_Button_Leaderboard()
    {
        if (instance.mainUIPanel != null)
        {
            if (instance.mainUIPanel.panelClosing)
                return;
        }

        pelsara_UI.instance.Play_Button_Sound();

        // The menu hides and queues window 5 only when the leaderboard window reports it can show;
        // otherwise the menu stays as it is.
        if (pelsara_Window_Leaderboards.instance.Show_Leaderboard())
        {
            openingWindow = 5;
            mainUIPanel.Panel_Hide();
        }
    }

    public void Handle_Button_Quit()
    {
        Application.Quit();
        pelsara_UI.instance.Play_Button_Sound();
    }

    public void Show_Menu()
    {
        // Resumes button input before showing the panel again. Update sets this as the close
        // callback of each sub-window it opens.
        buttonHandler.Resume_Handler();

        mainUIPanel.Panel_Show();
    }

    void cb_Play_Online_Check(bool canPlayOnline)
    {
        // Unsubscribes first, so each check started by the online button delivers a single result.
        pelsara_Manager_MP.cb_okToPlayOnlineResults -= cb_Play_Online_Check;

        if (canPlayOnline)
        {
            // On success, the game mode is set to free flight before the multiplayer menu scene
            // loads.
            pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeFreeFlight;
            SceneSwitcher.instance.SwitchToScene(mpSceneIndex);
        }
        else
        {
            mainUIPanel.Panel_Show();
            playOnline.enabled = true;
        }
    }

    void cb_MP_Error(int errorCode)
    {
        // Error codes 0, 1 and 2 all re-enable the online button; any other code leaves it
        // disabled.
        switch (errorCode)
        {
            case 0:
                {
                    playOnline.enabled = true;
                }
                break;
            case 1:
            case 2:
                {
                    playOnline.enabled = true;
                }
                break;
        }
    }

    void cb_MP_Event(int eventCode)
    {
    }
}
