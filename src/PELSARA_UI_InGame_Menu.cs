using MelriVia;
using UnityEngine;
using UnityEngine.UI;

public class PELSARA_UI_InGame_Menu : MonoBehaviour
{
	public static PELSARA_UI_InGame_Menu instance;
	public static bool closeInGameMenuRecursively;

	public pelsara_UI_Panel mainUIPanel;

	public GameObject mainGameObject;
	public pelsara_Button_Layout mainButtonLayout;

	private int openingWindow = -1;

	[System.NonSerialized] public bool windowPaused;

	private bool initDone = false;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		initDone = true;
		pelsara_UI.inMenu = false;
	}

	private void OnEnable()
	{
		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
		
		if (mainUIPanel != null)
		{
			if (initDone)
			{
				if (pelsara_Vehicle_Airplane.instance != null) pelsara_Vehicle_Airplane.instance.Pause_Airplane(true);
				pelsara_UI.inMenu = true;
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;

				//save chase cam state so it can be restored
				if ((pelsara_Vehicle_Airplane.instance != null) && (!windowPaused))
				{
					if (pelsara_Camera_Controller.isPlaneCamera && pelsara_GlobalVariables.fixedChaseCam)
					{
						pelsara_Vehicle_Airplane.instance.mainRenderList.Set_Invisible_And_Save_State();
						pelsara_Vehicle_Airplane.instance.Set_Bomb_Visibility(false);
					}
					else
					{
						pelsara_Vehicle_Airplane.instance.mainRenderList.Save_Current_State();
					}
				}
				
				pelsara_Window_YesNo.instance.mainUIPanel.Panel_Hide_Immediately();
				mainUIPanel.Panel_Show();
			}
			else
			{
				mainUIPanel.Panel_Hide();
			}
		}
	}

	void Update()
	{
		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;

		pelsara_Main_Game.needToPauseGamePlay = !pelsara_MP.mpActive;
		pelsara_Time.needToPauseGamePlay = !pelsara_MP.mpActive && !pelsara_GlobalVariables.systemDialogOpen;
		pelsara_UI.windowIsOpen = true;

		//check for escape button
		if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape) || closeInGameMenuRecursively)
		{
			Hide_Window();
			if (!closeInGameMenuRecursively) pelsara_UI.instance.Play_Button_Sound();
		}

		//is the main menu slat closing?
		if (!mainUIPanel.mainPanel.activeSelf)
		{
			//if going to a sub menu open it
			if (openingWindow != -1)
			{
				if(openingWindow == 0)
				{
					//options
					PELSARA_UI_Window_Options.instance.mainUIPanel.event_Window_Closes = Show_Menu;
					PELSARA_UI_Window_Options.instance.mainUIPanel.Panel_Show();
					openingWindow = -1;
				}
				else if (openingWindow == 1)
				{
					//Quit
					pelsara_Window_YesNo.instance.Set_Return_Function(Player_Chose_To_Quit);
					pelsara_Window_YesNo.instance.mainText.text = "Quit to the main menu?";
					pelsara_Window_YesNo.instance.mainUIPanel.event_Window_Closes = Show_Menu;
					pelsara_Window_YesNo.instance.mainUIPanel.Panel_Show();
					openingWindow = -1;
				}
				else if (openingWindow == 2)
				{
					//restart
					pelsara_Window_YesNo.instance.Set_Return_Function(Player_Chose_To_Restart_Round);
					pelsara_Window_YesNo.instance.mainText.text = "Restart the current round?";
					pelsara_Window_YesNo.instance.mainUIPanel.event_Window_Closes = Show_Menu;
					pelsara_Window_YesNo.instance.mainUIPanel.Panel_Show();
					openingWindow = -1;
				}
				else if(openingWindow == 3)
				{
					//VR Options
					PELSARA_UI_Window_VROptions.instance.mainUIPanel.event_Window_Closes = Show_Menu;
					PELSARA_UI_Window_VROptions.instance.mainUIPanel.Panel_Show();
					openingWindow = -1;
				}else if(openingWindow == 4)
				{
					//controls
					PELSARA_UI_Controls.instance.mainUIPanel.event_Window_Closes = Show_Menu;
					PELSARA_UI_Controls.instance.mainUIPanel.Panel_Show();
					openingWindow = -1;
				}
				else if (openingWindow == 5)
				{
					//show the scoreboard only
					pelsara_Window_Scoreboard_Ingame.Show_Scoreboard();
					openingWindow = -1;
				}
			}

			//hide the main menu element
			mainGameObject.SetActive(false);
		}

		//incase the close button is pressed
		if (instance.mainUIPanel != null)
		{
			if (!instance.mainUIPanel.mainPanel.activeSelf)
			{
				Close_Window();
			}
		}
	}



	public void Button_Options()
	{
		if (instance.mainUIPanel != null)
		{
			if (instance.mainUIPanel.panelClosing) return;
		}
		//open options, but don't unpause the game play
		openingWindow = 0;
		windowPaused = true;
		mainUIPanel.Panel_Hide();

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_VR_Options()
	{
		if (instance.mainUIPanel != null)
		{
			if (instance.mainUIPanel.panelClosing) return;
		}
		//open options, but don't unpause the game play
		openingWindow = 3;
		windowPaused = true;
		mainUIPanel.Panel_Hide();

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Controls()
	{
		if (instance.mainUIPanel != null)
		{
			if (instance.mainUIPanel.panelClosing) return;
		}
		//open controls, but don't unpause the game play
		openingWindow = 4;
		windowPaused = true;
		mainUIPanel.Panel_Hide();

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Quit()
	{
		if (instance.mainUIPanel != null)
		{
			if (instance.mainUIPanel.panelClosing) return;
		}
		//open the quit dialog, but don't unpause the game play
		openingWindow = 1;
		windowPaused = true;
		mainUIPanel.Panel_Hide();
		
		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Close(bool playButtonSound = true)
	{
		windowPaused = false;
		mainUIPanel.Panel_Hide();
		
		if(playButtonSound) pelsara_UI.instance.Play_Button_Sound();
	}

	public void Player_Chose_To_Quit(byte returnValue)
	{
		if (returnValue == 1)
		{
			pelsara_UI.instance.Loading_Level();

			if (pelsara_MP.mpActive)
			{
				//start MP lobby if in MP
				SceneSwitcher.instance.SwitchToScene(pelsara_GlobalVariables.scene_MP_Lobby);
			}
			else
			{
				//start main menu
				SceneSwitcher.instance.SwitchToScene(pelsara_GlobalVariables.scene_Main_Menu);
			}

			//close the menu completely
			Button_Close(false);
			
		}
	}

	public void Button_Restart()
	{
		if (instance.mainUIPanel != null)
		{
			if (instance.mainUIPanel.panelClosing) return;
		}
		//open the restart dialog, but don't unpause the game play
		openingWindow = 2;
		windowPaused = true;
		mainUIPanel.Panel_Hide();
		
		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Scores()
	{
		if (instance.mainUIPanel != null)
		{
			if (instance.mainUIPanel.panelClosing) return;
		}
		//open the scoreboard
		openingWindow = 5;
		windowPaused = false;
		mainUIPanel.Panel_Hide();

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Player_Chose_To_Restart_Round(byte returnValue)
	{
		if (returnValue == 1)
		{
			GameManager.instance.Restart_Round();

			//close the menu completely
			Button_Close(false);
		}
	}

	public static void Show_Window()
	{
		instance.windowPaused = false;
		if (!instance.mainGameObject.activeSelf) instance.mainGameObject.SetActive(true);
	}

	public static void Hide_Window()
	{
		if (instance.mainUIPanel != null)
		{
			if (instance.mainUIPanel.panelClosing) return;
		}

		if (instance.mainUIPanel != null)
		{
			instance.mainUIPanel.Panel_Hide();
		}
		else
		{
			instance.Close_Window();
		}
	}

	private void Close_Window()
	{
		mainGameObject.SetActive(false);

		if (windowPaused) return;

		//incase the close all recursive functions was set
		closeInGameMenuRecursively = false;

		//only run if not in the lobby
		if (GameManager.instance != null)
		{
			pelsara_UI.instance.Hide_Mouse();
			pelsara_UI.instance.Lock_Mouse();
		}

		if (pelsara_Vehicle_Airplane.instance != null)
		{
			pelsara_Vehicle_Airplane.instance.mainRenderList.Restore_Saved_State();
			pelsara_Vehicle_Airplane.instance.Set_Bomb_Visibility(true);
		}

		pelsara_UI.inMenu = false;
		
		if (pelsara_Vehicle_Airplane.instance != null) pelsara_Vehicle_Airplane.instance.Resume_Airplane(true);
	}

	//set the menu to show again when a button closes
	public void Show_Menu()
	{
		mainUIPanel.Panel_Show();
		windowPaused = false;
	}

	public void Window_Was_Closed_Completely_And_Needs_Reset()
	{
		windowPaused = false;
	}
}
