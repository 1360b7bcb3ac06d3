/*
 * Shows the end-of-round results panel. Show_Results_Screen, subscribed to the round-over event,
 * opens the panel with a waiting message. Update then polls each frame until the scores for the
 * current match type are ready, and runs Process_Results once to fill the victory and win texts
 * and refresh the rank bar. A separate winning-player event fills a champion banner with the top
 * player's awards, kills, wins and plane model. Closing animates the panel and then hands over to
 * the awards window during multiplayer results.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriVia;
using System;

public class pelsara_Window_MP_Results : MonoBehaviour
{
	public static pelsara_Window_MP_Results instance;

	public AudioSource mainSound;

	public float speed = 50.0f;
    public Text textVictory;
	public Text textWin;
	public GameObject closeButton;
	public pelsara_UI_Panel mainUIPanel;
	public pelsara_Rank_Progression_UI rankScript;

	[Space]
	public Text username;
	[Space]
	public Text kills;
	[Space]
	public Text wins;

	public Image[] awardImages;
	public float imageHeight = 612.0f;

	[Space]
	public GameObject championPanel;
	public Sprite[] awardIcons;
	public Sprite blankSprite;
	public Transform planeLocation;

	// Multiplayer result behavior
	private GameObject planePrefab;

	/// <summary>
	/// Read by Update together with needToProcessResults. Update leaves it unchanged for single
	/// player and offline co-op, so those results wait until it is set through this public field.
	/// </summary>
	[NonSerialized]
	public bool scoresReady;
	/// <summary>
	/// Set by Show_Results_Screen and cleared when results are processed, so Process_Results runs
	/// once per showing.
	/// </summary>
	private bool needToProcessResults;
	/// <summary>
	/// Set when the champion banner is filled; while it is true, Show_Results_Screen keeps the
	/// champion panel visible. Reset on close.
	/// </summary>
	private bool receivedFFA_Results;
	private pelsara_RCAC.Data_MP_Player_Profile championProfile;

	// For single player and co-op result behavior
	[NonSerialized]
	public bool singlePlayerCoOpResults = true;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		pelsara_MP_Gameplay.event_Round_Over += new pelsara_MP_Gameplay.CB_Event (Show_Results_Screen);
		pelsara_MP.event_Winning_Player_Received += new pelsara_MP.CB_MP_Event(Set_FFA_Winner_Banner);
	}

	void OnDestroy()
	{
		// Unsubscribes Panel_Finishes_Closing, which Button_Close installs by assignment.
		mainUIPanel.event_Window_Closes -= new pelsara_UI_Panel.Callback_Window_Open_Complete(Panel_Finishes_Closing);
		pelsara_MP_Gameplay.event_Round_Over -= new pelsara_MP_Gameplay.CB_Event (Show_Results_Screen);
		pelsara_MP.event_Winning_Player_Received -= new pelsara_MP.CB_MP_Event(Set_FFA_Winner_Banner);
	}

	void Update()
	{
		// Everything below runs only while the panel is shown.
		if (!mainUIPanel.mainPanel.activeSelf) return;
		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;

		pelsara_UI.windowIsOpen = true;
		
		if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || 
			Input.GetKeyUp(KeyCode.Escape))
		{
			// The shared back flags are cleared before closing so another handler does not see the
			// same press again.
			pelsara_GlobalVariables.controllerButtonBPressed = false;
			pelsara_GlobalVariables.inputVRBackPressed = false;
			Button_Close();
			return;
		}

		if (needToProcessResults)
		{
			// Readiness depends on match type: free-for-all waits for the final player scores and
			// other team types wait for all round scores. Single player and offline co-op leave
			// scoresReady as it is.
			switch (pelsara_MP_Gameplay.currentGameType.typeOfMatch)
			{
				case pelsara_Data_Online_Game.Online_Game_Type.SinglePlayer:
				case pelsara_Data_Online_Game.Online_Game_Type.OfflineCoOp:
					break;
				case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
					scoresReady = pelsara_MP_Networked_Player.receivedFinalPlayerScores;
					break;
				default:
					scoresReady = pelsara_Team_Manager.instance.Received_All_Round_Scores();
					break;
			}
		}

		if (needToProcessResults && scoresReady)
		{
			needToProcessResults = false;

			Process_Results();
			rankScript.Update_Rank_Bar();
		}
	}
	
	public void Panel_Finishes_Closing()
	{
		// Awards follow only if a multiplayer session is still in the results state when the panel
		// finishes closing.
		if (pelsara_MP.mpActive && pelsara_MP_Gameplay.currentGameplayState == pelsara_MP_Gameplay.Gameplay_State.Game_Results)
		{
			pelsara_Window_MP_Awards.instance.Show_Awards();
		}
	}

	public void Button_Close()
	{
		if (mainUIPanel.panelClosing)
		{
			return;
		}
		
		// Resetting this lets the next Show_Results_Screen hide the champion panel until a new
		// winner arrives.
		receivedFFA_Results = false;
		pelsara_UI.inMenu = false;
		pelsara_UI.instance.Hide_Mouse();

		// Assigned rather than added, so this replaces any earlier close callback on the panel.
		mainUIPanel.event_Window_Closes = new pelsara_UI_Panel.Callback_Window_Open_Complete(Panel_Finishes_Closing);
		mainUIPanel.Panel_Hide();
		pelsara_UI.instance.Play_Button_Sound();
	}
	
	private void Process_Results()
	{
		int aiScore = 0;
		int humanScore = 0;

		// Stopping first makes the sound restart from the beginning if it is still playing.
		if (mainSound.isPlaying)
		{
			mainSound.Stop();
		}

		mainSound.Play();

		switch (pelsara_MP_Gameplay.currentGameType.typeOfMatch)
		{
			case pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch:
			{
				if (pelsara_Team_Manager.instance.Received_All_Round_Scores())
				{
					// Team 1 is shown as Eagles and team 2 as Falcons. If scores are incomplete or
					// the team ID is neither, both scores stay 0 and the result is a tie. For
					// example, local team 2 with 5 points against team 1's 3 gives Victory and
					// Falcons Win.
					switch (pelsara_MP_Networked_Player.localPlayerTeamID)
					{
						case 1:
							humanScore = pelsara_Team_Manager.instance.teams[1].score;
							aiScore = pelsara_Team_Manager.instance.teams[2].score;
							break;
						case 2:
							humanScore = pelsara_Team_Manager.instance.teams[2].score;
							aiScore = pelsara_Team_Manager.instance.teams[1].score;
							break;				
					}
				}

				if (humanScore > aiScore)
				{
					textVictory.text = "Victory!";

					if (pelsara_MP_Networked_Player.localPlayerTeamID == 1)
					{
						textWin.text = "Eagles Win";
					}
					else
					{
						textWin.text = "Falcons Win";
					}

				}
				else if (aiScore > humanScore)
				{
					textVictory.text = "Defeat!";

					if (pelsara_MP_Networked_Player.localPlayerTeamID == 1)
					{
						textWin.text = "Eagles Have Been Defeated";
					}
					else
					{
						textWin.text = "Falcons Have Been Defeated";
					}
				}
				else
				{
					textVictory.text = "Tie!";

					if (pelsara_MP_Networked_Player.localPlayerTeamID == 1)
					{
						textWin.text = "Eagles Held Their Own";
					}
					else
					{
						textWin.text = "Falcons Held Their Own";
					}
				}
				break;
			}
			case pelsara_Data_Online_Game.Online_Game_Type.FreeForAll:
			{
				int i;
				int localKills = 0;
				int opponentIndex = -1;
				int tempScore = 0;
				int playerKillTypeIndex = 0;

				localKills = pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[playerKillTypeIndex];
				// Starting at int.MinValue means the first active opponent always wins the
				// comparison. The strict greater-than keeps the lowest index among opponents with
				// equal kills.
				tempScore = int.MinValue;
				
				for (i = 0; i < pelsara_MP_Networked_Player.onlinePlayers.Length; i++)
				{
					if (pelsara_MP_Networked_Player.onlinePlayers[i].active)
					{
						if (i != pelsara_MP_Networked_Player.localPlayerOnlineIndex)
						{
							if (pelsara_MP_Networked_Player.onlinePlayers[i].stats[playerKillTypeIndex]> tempScore)
							{
								opponentIndex = i;
								tempScore = pelsara_MP_Networked_Player.onlinePlayers[i].stats[playerKillTypeIndex];
							}
						}
					}
				}
				
				// With no active opponent, opponentIndex stays -1 and the local player wins. For
				// example, 4 local kills against a best opponent's 4 gives a tie, and against 6
				// gives a defeat naming that opponent.
				if (localKills > tempScore || opponentIndex == -1)
				{
					textVictory.text = "Victory!";
					textWin.text = "You Are the Squadron Ace";
				}
				else
				{
					if (localKills == tempScore)
					{
						textVictory.text = "Tie!";
						textWin.text = "Tied With " + pelsara_MP_Networked_Player.onlinePlayers[opponentIndex].playerName;
					}
					else
					{
						textVictory.text = "Defeat!";
						textWin.text = pelsara_MP_Networked_Player.onlinePlayers[opponentIndex].playerName + "\nWon the Match.";
					}
				}
				break;
			}
			case pelsara_Data_Online_Game.Online_Game_Type.SinglePlayer:
			case pelsara_Data_Online_Game.Online_Game_Type.OfflineCoOp:
			case pelsara_Data_Online_Game.Online_Game_Type.OnlineDuelCoOp:
			{
				// The outcome comes from the public singlePlayerCoOpResults flag, which is true by
				// default. Match types not listed here keep the waiting text.
				if (singlePlayerCoOpResults)
				{
					textVictory.text = "Victory!";
					textWin.text = "Enemy Has Been Defeated!";
				}
				else
				{
					textVictory.text = "Defeat!";
					textWin.text = "The Enemy Overcame Us";
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Same resets as Button_Close, but hides at once without installing the close callback or
	/// playing a sound.
	/// </summary>
	public void Hide_Window_Immediately()
	{
		receivedFFA_Results = false;
		pelsara_UI.inMenu = false;
		pelsara_UI.instance.Hide_Mouse();

		mainUIPanel.Panel_Hide_Immediately();
	}
	
	public void Show_Results_Screen()
	{
		scoresReady = false;
		needToProcessResults = true;

		textVictory.text = "Waiting on results...";
		textWin.text = "";
		
		// A champion banner received before this call stays visible.
		if (!receivedFFA_Results)
		{
			championPanel.SetActive(false);
		}

		pelsara_UI.instance.Set_Selected_Button(closeButton);
		// On_Window_Open runs when the panel finishes opening; it enters menu mode and shows the
		// mouse.
		mainUIPanel.event_Window_Opens = new pelsara_UI_Panel.Callback_Window_Open_Complete(On_Window_Open);
		mainUIPanel.Panel_Show();
	}

	public static void On_Window_Open()
	{
		pelsara_UI.inMenu = true;
		pelsara_UI.instance.Show_Mouse();
	}
	
	public void Set_FFA_Winner_Banner()
	{
		int playerWithHighestScoreIndex;
		int playerKillTypeIndex = 1;

		receivedFFA_Results = true;

		playerWithHighestScoreIndex = pelsara_MP_Gameplay.playerWithHighestScoreOnlineIndex;
		championProfile = pelsara_RCAC.instance.mpPlayerProfiles[playerWithHighestScoreIndex];

		// Each of the four slots shows the icon at the award's index, or blankSprite when the
		// index is -1 or below.
		awardImages [0].sprite = championProfile.awards [0] > -1 ? awardIcons [championProfile.awards [0]] : blankSprite;
		awardImages [1].sprite = championProfile.awards [1] > -1 ? awardIcons [championProfile.awards [1]] : blankSprite;
		awardImages [2].sprite = championProfile.awards [2] > -1 ? awardIcons [championProfile.awards [2]] : blankSprite;
		awardImages [3].sprite = championProfile.awards [3] > -1 ? awardIcons [championProfile.awards [3]] : blankSprite;

		kills.text = pelsara_MP_Networked_Player.onlinePlayers [playerWithHighestScoreIndex].stats [playerKillTypeIndex].ToString();
		// The stored win count is increased by one unless the champion is the local player; for
		// example, 7 stored wins for a remote champion shows 8.
		wins.text = (championProfile.wins + (pelsara_MP_Gameplay.playerWithHighestScoreOnlineIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex ? 0 : 1)).ToString();
		username.text = pelsara_MP_Networked_Player.onlinePlayers [playerWithHighestScoreIndex].playerName;

		// The previous champion's model is destroyed so only one plane sits under planeLocation.
		if (planePrefab != null)
		{
			UnityEngine.Object.Destroy (planePrefab);
		}	

		planePrefab = GameObject.Instantiate (pelsara_Plane_Manager.instance.planes [championProfile.planeIndex].staticModel, planeLocation);

		SetLayerOnAllRenderers(planePrefab, pelsara_Main_Game.layerUI);

		championPanel.SetActive (true);
	}

	/// <summary>
	/// Includes inactive children, so every renderer in the model is moved to the given layer.
	/// </summary>
	private void SetLayerOnAllRenderers(GameObject obj, int layer)
	{
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
		foreach (var renderer in renderers)
		{
			renderer.gameObject.layer = layer;
		}
	}
}
