/*
 * Shows a confirmation panel for reporting a multiplayer player for griefing and sends the report
 * through a native plugin function. Report_Player picks the target and opens the panel. While the
 * panel is visible, mainInput is registered with pelsara_Controller, and ACTUATOR_Process_Input
 * confirms or cancels. Round end, loading and quitting all hide the panel.
 */
using UnityEngine;
using TMPro;
using MelriVia;
using System.Runtime.InteropServices;

public class pelsara_Window_InGame_Report_Player : MonoBehaviour
{
	public static pelsara_Window_InGame_Report_Player instance;
	public GameObject mainPanel;
	public TextMeshProUGUI textPlayerName;
	public TextMeshProUGUI textComments;
	public pelsara_Actuator mainInput;
	private int playerToReport;
	/// <summary>
	/// Abuse type sent with every report.
	/// </summary>
	private string actionStringGriefing = "griefing";

	/// <summary>
	/// Native function from the Plugin_HTTP library, called with the reported player's unfiltered
	/// name, the abuse type and the reporting player's name.
	/// </summary>
	[DllImport("Plugin_HTTP")]
	private static extern void Send_Report(string username, string abuseType, string reportingPlayer);

	void Awake()
	{
		instance = this;	
	}
	
	void Start()
	{
		pelsara_Main_Game.instance.cb_MP_RoundOver += new pelsara_Main_Game.CB_Game_Event (Game_Over);
		pelsara_Main_Game.instance.cb_LoadStarting += new pelsara_Main_Game.CB_Game_Event (Game_Over);
		pelsara_Main_Game.instance.cb_QuitingGameplay += new pelsara_Main_Game.CB_Game_Event (Game_Over);

		Set_Panel_Status(false);
	}
	
	void OnDestroy()
	{
		Set_Panel_Status(false);

		// Removing a freshly created delegate works because delegates compare equal by target and
		// method.
		pelsara_Main_Game.instance.cb_MP_RoundOver -= new pelsara_Main_Game.CB_Game_Event (Game_Over);
		pelsara_Main_Game.instance.cb_LoadStarting -= new pelsara_Main_Game.CB_Game_Event (Game_Over);
		pelsara_Main_Game.instance.cb_QuitingGameplay -= new pelsara_Main_Game.CB_Game_Event (Game_Over);
	}

	public void Game_Over()
	{
		Set_Panel_Status(false);
	}

	/// <summary>
	/// Visibility and input go together: showing adds mainInput to the controller, and hiding
	/// removes it.
	/// </summary>
	public void Set_Panel_Status(bool isVisible)
	{
		mainPanel.SetActive(isVisible);

		if (isVisible)
		{
			pelsara_Controller.Add_Actuator(mainInput);
		}
		else
		{
			pelsara_Controller.Remove_Actuator(mainInput);
		}
	}

	public void Report_Player(int playerIndex)
	{
		pelsara_Data_Hardware_Platform.platformType myPlatform = pelsara_Manager_Hardware_Platforms.currentPlatform.platform;
		
		// Reporting is available only when the local platform is Oculus or Windows.
		if (myPlatform != pelsara_Data_Hardware_Platform.platformType.Oculus &&
		    myPlatform != pelsara_Data_Hardware_Platform.platformType.Windows)
		{
			return;
		}
		
		if (!pelsara_MP_Networked_Player.onlinePlayers[playerIndex].hasBeenReported)
		{
			pelsara_Data_Hardware_Platform.platformType theirPlatform = pelsara_Manager_Hardware_Platforms.instance.platforms[pelsara_MP_Networked_Player.onlinePlayers[playerIndex].hardwarePlatformIndex].platform;
			
			// The panel opens only for a player not yet reported whose own platform is neither
			// Oculus nor Windows; otherwise nothing happens.
			if (theirPlatform != pelsara_Data_Hardware_Platform.platformType.Oculus &&
				theirPlatform != pelsara_Data_Hardware_Platform.platformType.Windows)
			{
				playerToReport = playerIndex;
				textPlayerName.text = pelsara_MP_Networked_Player.onlinePlayers[playerIndex].playerName;
				Set_Panel_Status(true);
			}
		}

	}

	public void ACTUATOR_Process_Input()
	{
		// VR select and back are folded into the A and B flags, so one check covers both
		// controller and VR input.
		pelsara_GlobalVariables.controllerButtonAPressed |= pelsara_GlobalVariables.inputVRSelectPressed;
		pelsara_GlobalVariables.controllerButtonBPressed |= pelsara_GlobalVariables.inputVRBackPressed;
		
		if (pelsara_GlobalVariables.controllerButtonAPressed || Input.GetKeyUp(KeyCode.Return))
		{
			Set_Panel_Status(false);

			Send_Report(pelsara_MP_Networked_Player.onlinePlayers[playerToReport].unfilteredName, actionStringGriefing, pelsara_MP.currentPlayerName);
			// Marking the player stops Report_Player from opening the panel for them again.
			pelsara_MP_Networked_Player.onlinePlayers [playerToReport].hasBeenReported = true;
		}
		else if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed ||
			         Input.GetKeyUp(KeyCode.Escape))
		{
			Set_Panel_Status(false);
		}
		
		// Presses are cleared on every call, whatever was pressed.
		pelsara_Controller.instance.Clear_Button_Presses();
		pelsara_Controller.instance.Clear_DPad_Presses();
	}
}
