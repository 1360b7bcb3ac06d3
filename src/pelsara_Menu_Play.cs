/*
 * Drives the single-player play menu. The player picks a mode on a two-column, three-row grid and
 * cycles through the maps of pelsara_RCAC. The screen shows the map name, the hidden items found,
 * stars, the lock state and a highlight frame for each choice. Update reads input each frame from
 * shared controller flags in pelsara_GlobalVariables or from the keyboard, and each handler writes
 * pelsara_GlobalVariables.gameMode or curMap and then redraws through Update_Screen_Items. An
 * unlocked map loads its scene; a locked map hides this panel and queues a yes/no or info window
 * through openingWindow, which returns here through Show_Menu.
 */
using MelriVia;
using UnityEngine;
using UnityEngine.UI;

public class pelsara_Menu_Play : MonoBehaviour
{
	/// <summary>
	/// Direction of a navigation step; Handle_Button_Change_Map only acts on Left and Right.
	/// </summary>
	public enum modeDirection
	{
		Left,
		Right,
		Up,
		Down
	}

	/// <summary>
	/// Set in Awake; the last instance to wake wins, and static Show_Window reaches the menu
	/// through it.
	/// </summary>
	public static pelsara_Menu_Play instance;

	public Text hiddenItemsText;

	public Text hiddenItemsTextLabel;

	public Text lockedText;

	public Text textMapName;

	public Text textModeName;

	public pelsara_UI_Panel mainUIPanel;

	public pelsara_Data_Online_Game gameModeBattleRoyale;

	public pelsara_Data_Online_Game gameModeTeamDeathMatch;

	public GameObject mainGameObject;

	/// <summary>
	/// Invoked once by Close_Window after the panel closes, unless a pop-up has paused it; LoadMap
	/// clears it so a scene switch does not trigger it.
	/// </summary>
	public pelsara_UI.windowCloses cb_WindowCloses;

	/// <summary>
	/// Highlight per mode, indexed row * 2 + column of the mode grid: 0 free flight, 1 balloon pop,
	/// 2 rings, 3 bomb drop, 4 time trial, 5 tutorial, so it needs at least six entries.
	/// </summary>
	public Image[] modeFrames;

	/// <summary>
	/// Highlight per map ID 0 to 3, chosen in Update_Screen_Items.
	/// </summary>
	public Image[] mapFrames;

	/// <summary>
	/// Update_Stars reads each star array at indices 0 to 2, so each one needs three images.
	/// </summary>
	public Image[] starsBalloon;

	public Image[] starsBomb;

	public Image[] starsRing;

	public Image[] starsTimeTrial;

	public bool isSteamPlaytest;

	/// <summary>
	/// True while a yes/no or info pop-up replaces this panel; it stops Close_Window from firing
	/// cb_WindowCloses until Show_Menu clears it.
	/// </summary>
	private bool windowPaused;

	private bool initDone;

	/// <summary>
	/// Set when a play attempt or an exit begins, and checked by the handlers to drop later input;
	/// within this class it is cleared only in OnEnable after init and when the unlock prompt is
	/// declined.
	/// </summary>
	private bool startingPlay;

	private int curMap;

	/// <summary>
	/// Hidden items found on each map, recounted in OnEnable: desert from rewards[0], island from
	/// rewards[1], neighbourhood from rewards[2].
	/// </summary>
	private int itemsFoundIsland;

	private int itemsFoundDesert;

	private int itemsFoundNeighbourhood;

	/// <summary>
	/// -1 when no pop-up is pending; 2 queues the yes/no unlock prompt and 3 the info window, and
	/// Update opens them once mainUIPanel is inactive. While it is not -1, Update ignores menu
	/// input.
	/// </summary>
	private int openingWindow = -1;

	/// <summary>
	/// Position on the mode grid, with row 0 to 2 and column 0 or 1; Set_Selected_Mode turns it
	/// into a game mode.
	/// </summary>
	private int curModeRow;

	private int curModeCol;

	public Image imageBack;

	public Image imageSelect;

	/// <summary>
	/// Per-platform icons for the back and select buttons; Update_Sprites_For_Platform uses the
	/// first entry whose platform matches the current one, or the default otherwise.
	/// </summary>
	public pelsara_Data_Icon_UI[] platformIconsBack;

	public pelsara_Data_Icon_UI[] platformIconsSelect;

	public pelsara_Data_Icon_UI platformIconsBackDefault;

	public pelsara_Data_Icon_UI platformIconsSelectDefault;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		Update_Sprites_For_Platform();
		initDone = true;
		// Redraw when settings finish loading, since the screen reads its values from
		// pelsara_GlobalVariables; OnDestroy unsubscribes.
		pelsara_Main_Game.instance.cb_SettingsLoaded += Update_Screen_Items;
	}

	private void Update()
	{
		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
		// A pending pop-up opens only after this panel has become inactive, and its close callback
		// Show_Menu brings the menu back. Resetting openingWindow to -1 makes it open only once
		// and re-enables input.
		if (!mainUIPanel.mainPanel.activeSelf)
		{
			switch (openingWindow)
			{
			case 2:
				pelsara_Window_YesNo.instance.cb_WindowCloses = Show_Menu;
				pelsara_Window_YesNo.instance.mainUIPanel.Panel_Show();
				openingWindow = -1;
				break;
			case 3:
				pelsara_Window_Info.instance.cb_WindowCloses = Show_Menu;
				pelsara_Window_Info.instance.mainUIPanel.Panel_Show();
				openingWindow = -1;
				break;
			}
		}
		// While the panel is inactive, Close_Window runs every frame; cb_WindowCloses still fires
		// at most once because it is cleared after the call.
		if (instance.mainUIPanel != null && !instance.mainUIPanel.mainPanel.activeSelf)
		{
			Close_Window();
		}
		// No input is taken while the panel is closing.
		if (instance.mainUIPanel != null && instance.mainUIPanel.panelClosing)
		{
			return;
		}
		if (openingWindow == -1)
		{
			// The checks form one else-if chain, so at most one of play, back or a mode step runs
			// per frame. Each consumed flag is cleared so it is not handled again next frame.
			// Confirm and back use GetKeyUp, while the arrows use GetKeyDown.
			if (pelsara_GlobalVariables.controllerButtonAPressed || Input.GetKeyUp(KeyCode.Return))
			{
				pelsara_GlobalVariables.controllerButtonAPressed = false;
				Handle_Button_Play();
			}
			else if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape))
			{
				pelsara_GlobalVariables.controllerButtonBPressed = false;
				mainUIPanel.Panel_Hide();
			}
			else if (pelsara_GlobalVariables.controllerUiElementLeftPressed || Input.GetKeyDown(KeyCode.LeftArrow))
			{
				// Both the D-pad flag and the UI-element flag are consumed, so neither repeats the
				// step.
				pelsara_GlobalVariables.controllerDPadLeftPressed = false;
				pelsara_GlobalVariables.controllerUiElementLeftPressed = false;
				Handle_Button_Change_Mode(modeDirection.Left);
			}
			else if (pelsara_GlobalVariables.controllerUiElementRightPressed || Input.GetKeyDown(KeyCode.RightArrow))
			{
				pelsara_GlobalVariables.controllerDPadRightPressed = false;
				pelsara_GlobalVariables.controllerUiElementRightPressed = false;
				Handle_Button_Change_Mode(modeDirection.Right);
			}
			else if (pelsara_GlobalVariables.controllerUiElementUpPressed || Input.GetKeyDown(KeyCode.UpArrow))
			{
				pelsara_GlobalVariables.controllerDPadUpPressed = false;
				pelsara_GlobalVariables.controllerUiElementUpPressed = false;
				Handle_Button_Change_Mode(modeDirection.Up);
			}
			else if (pelsara_GlobalVariables.controllerUiElementDownPressed || Input.GetKeyDown(KeyCode.DownArrow))
			{
				pelsara_GlobalVariables.controllerDPadDownPressed = false;
				pelsara_GlobalVariables.controllerUiElementDownPressed = false;
				Handle_Button_Change_Mode(modeDirection.Down);
			}
			// Map changes are tested apart from the chain above, so a shoulder button or Space can
			// change the map in the same frame as a mode step; Space only steps right.
			if (pelsara_GlobalVariables.controllerButtonLeftShoulder)
			{
				pelsara_GlobalVariables.controllerButtonLeftShoulder = false;
				Handle_Button_Change_Map(modeDirection.Left);
			}
			else if (pelsara_GlobalVariables.controllerButtonRightShoulder || Input.GetKeyDown(KeyCode.Space))
			{
				pelsara_GlobalVariables.controllerButtonRightShoulder = false;
				Handle_Button_Change_Map(modeDirection.Right);
			}
		}
	}

	private void OnEnable()
	{
		// Before Start has run, the panel is kept hidden and nothing else is refreshed. After
		// that, each enable releases the play lock and recounts the found items.
		if (mainUIPanel != null && !initDone)
		{
			mainUIPanel.Panel_Hide();
		}
		openingWindow = -1;
		if (!initDone)
		{
			return;
		}
		startingPlay = false;
		pelsara_RewardTokens.instance.Update_Points();
		Update_Screen_Items();
		itemsFoundDesert = 0;
		itemsFoundIsland = 0;
		itemsFoundNeighbourhood = 0;
		// An item counts as found when its availableToBeFound entry is false; for example, desert
		// entries false, true, false, false give 3, shown as "3 / 4".
		for (int i = 0; i < 4; i++)
		{
			itemsFoundDesert += ((!pelsara_GlobalVariables.rewards[0].availableToBeFound[i]) ? 1 : 0);
		}
		for (int j = 0; j < 5; j++)
		{
			itemsFoundIsland += ((!pelsara_GlobalVariables.rewards[1].availableToBeFound[j]) ? 1 : 0);
		}
		for (int k = 0; k < 4; k++)
		{
			itemsFoundNeighbourhood += ((!pelsara_GlobalVariables.rewards[2].availableToBeFound[k]) ? 1 : 0);
		}
		// Caps each count at its map's total.
		itemsFoundDesert = ((itemsFoundDesert <= 4) ? itemsFoundDesert : 4);
		itemsFoundIsland = ((itemsFoundIsland <= 5) ? itemsFoundIsland : 5);
		itemsFoundNeighbourhood = ((itemsFoundNeighbourhood <= 4) ? itemsFoundNeighbourhood : 4);
		// This second redraw shows the counts just computed; the earlier call ran with the
		// previous values.
		Update_Screen_Items();
	}

	private void OnDestroy()
	{
		pelsara_Main_Game.instance.cb_SettingsLoaded -= Update_Screen_Items;
	}

	/// <summary>
	/// Redraws the screen from curMap and the global game mode: map name, hidden-item count, map
	/// and mode frames, stars and the locked label. The switches use the map's ID rather than
	/// curMap, so the order of maps in pelsara_RCAC can differ from their IDs.
	/// </summary>
	private void Update_Screen_Items()
	{
		if (curMap < pelsara_RCAC.instance.maps.Length)
		{
			textMapName.text = pelsara_RCAC.instance.maps[curMap].sceneName;
		}
		for (int i = 0; i < mapFrames.Length; i++)
		{
			mapFrames[i].enabled = false;
		}
		switch (pelsara_RCAC.instance.maps[curMap].ID)
		{
		case 0:
			hiddenItemsText.text = itemsFoundDesert + " / 4";
			hiddenItemsTextLabel.enabled = true;
			mapFrames[0].enabled = true;
			break;
		case 1:
			hiddenItemsText.text = itemsFoundIsland + " / 5";
			hiddenItemsTextLabel.enabled = true;
			mapFrames[1].enabled = true;
			break;
		case 2:
			hiddenItemsText.text = itemsFoundNeighbourhood + " / 4";
			hiddenItemsTextLabel.enabled = true;
			mapFrames[2].enabled = true;
			break;
		// Map ID 3 has no hidden items, so both the count and its label are hidden.
		case 3:
			hiddenItemsText.text = "";
			hiddenItemsTextLabel.enabled = false;
			mapFrames[3].enabled = true;
			break;
		}
		Update_Stars();
		// The locked label shows when mapUnlocked for curMap is false; this step is skipped while
		// that array is not set.
		if (pelsara_GlobalVariables.mapUnlocked != null)
		{
			lockedText.gameObject.SetActive(!pelsara_GlobalVariables.mapUnlocked[curMap]);
		}
		for (int j = 0; j < modeFrames.Length; j++)
		{
			modeFrames[j].enabled = false;
		}
		switch (pelsara_GlobalVariables.gameMode)
		{
		case pelsara_GlobalVariables.RCAC_GameMode.gameModeFreeFlight:
			textModeName.text = "Mode: Free Flight";
			modeFrames[0].enabled = true;
			break;
		case pelsara_GlobalVariables.RCAC_GameMode.gameModeBalloonPop:
			textModeName.text = "Mode: Balloon Pop";
			modeFrames[1].enabled = true;
			break;
		case pelsara_GlobalVariables.RCAC_GameMode.gameModeBombDrop:
			textModeName.text = "Mode: Bomb Drop";
			modeFrames[3].enabled = true;
			break;
		case pelsara_GlobalVariables.RCAC_GameMode.gameModeRace:
			textModeName.text = "Mode: Time Trial";
			modeFrames[4].enabled = true;
			break;
		case pelsara_GlobalVariables.RCAC_GameMode.gameModeRings:
			textModeName.text = "Mode: Rings";
			modeFrames[2].enabled = true;
			break;
		case pelsara_GlobalVariables.RCAC_GameMode.gameModeTutorial:
			textModeName.text = "Mode: Tutorial";
			modeFrames[5].enabled = true;
			break;
		}
	}

	/// <summary>
	/// Shows up to three stars per challenge mode for the current map's ID; for example,
	/// balloonStars 2 enables starsBalloon[0] and [1] and hides [2]. IDs outside 0 to 3 leave every
	/// count at 0, which hides all stars.
	/// </summary>
	private void Update_Stars()
	{
		int ringsStars = 0;
		int trialStars = 0;
		int balloonStars = 0;
		int bombsStars = 0;
		switch (pelsara_RCAC.instance.maps[curMap].ID)
		{
		case 0:
			ringsStars = pelsara_GlobalVariables.ringsStarsDesert;
			trialStars = pelsara_GlobalVariables.trialStarsDesert;
			balloonStars = pelsara_GlobalVariables.balloonStarsDesert;
			bombsStars = pelsara_GlobalVariables.bombsStarsDesert;
			break;
		case 1:
			ringsStars = pelsara_GlobalVariables.ringsStarsIsland;
			trialStars = pelsara_GlobalVariables.trialStarsIsland;
			balloonStars = pelsara_GlobalVariables.balloonStarsIsland;
			bombsStars = pelsara_GlobalVariables.bombsStarsIsland;
			break;
		case 2:
			ringsStars = pelsara_GlobalVariables.ringsStarsNeighbourhood;
			trialStars = pelsara_GlobalVariables.trialStarsNeighbourhood;
			balloonStars = pelsara_GlobalVariables.balloonStarsNeighbourhood;
			bombsStars = pelsara_GlobalVariables.bombsStarsNeighbourhood;
			break;
		case 3:
			ringsStars = pelsara_GlobalVariables.ringsStarsTraining;
			trialStars = pelsara_GlobalVariables.trialStarsTraining;
			balloonStars = pelsara_GlobalVariables.balloonStarsTraining;
			bombsStars = pelsara_GlobalVariables.bombsStarsTraining;
			break;
		}
		for (int i = 0; i < 3; i++)
		{
			starsBalloon[i].enabled = i < balloonStars;
			starsBomb[i].enabled = i < bombsStars;
			starsRing[i].enabled = i < ringsStars;
			starsTimeTrial[i].enabled = i < trialStars;
		}
	}

	/// <summary>
	/// Left and Right both toggle the column. Up and Down move the row and wrap within 0 to 2: Up
	/// from row 0 gives -1, which wraps to 2. Ignored once a start has begun.
	/// </summary>
	public void Handle_Button_Change_Mode(modeDirection direction)
	{
		if (startingPlay)
		{
			return;
		}
		switch (direction)
		{
		case modeDirection.Left:
		case modeDirection.Right:
			curModeCol = ((curModeCol != 0) ? 0 : 1);
			break;
		case modeDirection.Up:
			--curModeRow;
			curModeRow = ((curModeRow <= -1) ? 2 : curModeRow);
			break;
		case modeDirection.Down:
			++curModeRow;
			curModeRow = ((curModeRow >= 3) ? 0 : curModeRow);
			break;
		}
		Set_Selected_Mode();
		pelsara_UI.instance.Play_Button_Sound();
		Update_Screen_Items();
	}

	/// <summary>
	/// Turns the grid cell into a game mode. Column 0, rows 0 to 2, gives free flight, rings and
	/// time trial; column 1 gives balloon pop, bomb drop and tutorial.
	/// </summary>
	private void Set_Selected_Mode()
	{
		switch (curModeCol)
		{
		case 0:
			switch (curModeRow)
			{
			case 0:
				pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeFreeFlight;
				break;
			case 1:
				pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeRings;
				break;
			case 2:
				pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeRace;
				break;
			}
			break;
		case 1:
			switch (curModeRow)
			{
			case 0:
				pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeBalloonPop;
				break;
			case 1:
				pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeBombDrop;
				break;
			case 2:
				pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeTutorial;
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Steps curMap through pelsara_RCAC.instance.maps with wrap-around: with four maps, Left from
	/// 0 gives 3 and Right from 3 gives 0. Up and Down leave the map as it is but still play the
	/// sound and redraw.
	/// </summary>
	public void Handle_Button_Change_Map(modeDirection direction)
	{
		if (startingPlay)
		{
			return;
		}
		// Tutorial falls back to free flight on any map change, since Handle_Button_Play always
		// sends tutorial to map 0.
		pelsara_GlobalVariables.gameMode = ((pelsara_GlobalVariables.gameMode != pelsara_GlobalVariables.RCAC_GameMode.gameModeTutorial) ? pelsara_GlobalVariables.gameMode : pelsara_GlobalVariables.RCAC_GameMode.gameModeFreeFlight);
		switch (direction)
		{
		case modeDirection.Left:
			curMap = ((curMap <= 0) ? ((byte)(pelsara_RCAC.instance.maps.Length - 1)) : ((byte)(--curMap)));
			break;
		case modeDirection.Right:
			curMap = ++curMap;
			curMap = ((curMap >= pelsara_RCAC.instance.maps.Length) ? ((byte)0) : curMap);
			break;
		}
		pelsara_UI.instance.Play_Button_Sound();
		Update_Screen_Items();
	}

	/// <summary>
	/// Starts the selected map when it is unlocked. A locked map queues an unlock prompt when
	/// tokens remain, or an info window otherwise. Every path sets startingPlay and so locks the
	/// menu. Ignored while a start is already under way or the panel is closing.
	/// </summary>
	public void Handle_Button_Play()
	{
		if (!(startingPlay || (instance.mainUIPanel != null && instance.mainUIPanel.panelClosing)))
		{
			if (pelsara_GlobalVariables.gameMode == pelsara_GlobalVariables.RCAC_GameMode.gameModeTutorial)
			{
				// Tutorial always plays map index 0.
				curMap = 0;
			}
			// An out-of-range curMap falls back to 0, so the check below fails only when maps is
			// empty.
			curMap = ((curMap < pelsara_RCAC.instance.maps.Length) ? curMap : 0);
			if (curMap < pelsara_RCAC.instance.maps.Length)
			{
				startingPlay = true;
				pelsara_MP.mpActive = false;
				if (pelsara_GlobalVariables.mapUnlocked[curMap])
				{
					Play();
					mainUIPanel.Panel_Hide();
				}
				else if (pelsara_GlobalVariables.tokens > 0)
				{
					pelsara_Window_YesNo.instance.Set_Return_Function(Player_Unlock_Map);
					pelsara_Window_YesNo.instance.Set_Text(pelsara_Strings.ui_string_unlockMap);
					// The prompt itself opens in Update after the panel hides, and windowPaused
					// keeps Close_Window from running cb_WindowCloses in the meantime.
					openingWindow = 2;
					windowPaused = true;
					mainUIPanel.Panel_Hide();
				}
				else
				{
					// Shows the points still missing; for example, MAX_REWARD_POINTS 100 and
					// rewardPoints 70 give "You need 30 points".
					pelsara_Window_Info.instance.Set_Text("You need " + (pelsara_GlobalVariables.MAX_REWARD_POINTS - pelsara_GlobalVariables.rewardPoints) + " points to be able to unlock this map", true);
					openingWindow = 3;
					windowPaused = true;
					mainUIPanel.Panel_Hide();
				}
				pelsara_UI.instance.Play_Button_Sound();
			}
		}
	}

	/// <summary>
	/// With isSteamPlaytest set, this only hides the panel and loads nothing. Otherwise it rechecks
	/// the map index and the lock. A locked map shows the main yes/no prompt when tokens remain; an
	/// unlocked map clears the mode frames and loads.
	/// </summary>
	private void Play()
	{
		if (isSteamPlaytest)
		{
			mainUIPanel.Panel_Hide();
		}
		else
		{
			if (curMap >= pelsara_RCAC.instance.maps.Length)
			{
				return;
			}
			if (!pelsara_GlobalVariables.mapUnlocked[curMap])
			{
				if (pelsara_GlobalVariables.tokens > 0)
				{
					pelsara_Window_YesNo.instance.Set_Return_Function(Player_Unlock_Map);
					pelsara_UI.instance.Show_MainYesNo_Window(pelsara_Strings.ui_string_unlockMap);
				}
				return;
			}
			for (int i = 0; i < modeFrames.Length; i++)
			{
				modeFrames[i].enabled = false;
			}
			LoadMap(curMap);
		}
	}

	/// <summary>
	/// Return handler of the yes/no unlock prompt. Any value other than 1 declines and releases the
	/// play lock. On 1 it unlocks curMap, spends one token, flags the settings for saving,
	/// refreshes the points and loads the map.
	/// </summary>
	public void Player_Unlock_Map(byte returnVal)
	{
		if (returnVal != 1)
		{
			startingPlay = false;
			return;
		}
		bool allMapsUnlocked = true;
		pelsara_GlobalVariables.mapUnlocked[curMap] = true;
		pelsara_GlobalVariables.tokens--;
		pelsara_Saved_Settings.instance.Need_To_Save_Settings();
		pelsara_RewardTokens.instance.Update_Points();
		for (int i = 0; i < modeFrames.Length; i++)
		{
			modeFrames[i].enabled = false;
		}
		LoadMap(curMap);
		// Reports the award through GameManager only when every entry of mapUnlocked is now true.
		for (int j = 0; j < pelsara_GlobalVariables.mapUnlocked.Length; j++)
		{
			if (!pelsara_GlobalVariables.mapUnlocked[j])
			{
				allMapsUnlocked = false;
				break;
			}
		}
		if (allMapsUnlocked)
		{
			GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 19);
		}
		mainUIPanel.Panel_Hide();
	}

	public void LoadMap(int map)
	{
		// Clearing the callback first stops Close_Window from firing it when the panel closes
		// during the scene switch.
		cb_WindowCloses = null;
		pelsara_UI.instance.Loading_Level();
		SceneSwitcher.instance.SwitchToScene(pelsara_RCAC.instance.maps[map].sceneIndex);
	}

	/// <summary>
	/// Static entry that reopens the menu by activating mainGameObject when it is inactive.
	/// </summary>
	public static void Show_Window()
	{
		if (!instance.mainGameObject.activeSelf)
		{
			instance.mainGameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Deactivates the menu root and, unless a pop-up has paused it, runs cb_WindowCloses once.
	/// </summary>
	private void Close_Window()
	{
		mainGameObject.SetActive(false);
		if (!windowPaused && cb_WindowCloses != null)
		{
			cb_WindowCloses();
			cb_WindowCloses = null;
		}
	}

	/// <summary>
	/// Close callback of the yes/no and info pop-ups; it shows the panel again and lets
	/// Close_Window fire cb_WindowCloses on a later close.
	/// </summary>
	public void Show_Menu()
	{
		windowPaused = false;
		mainUIPanel.Panel_Show();
	}

	public void Button_Map_Left()
	{
		if (!startingPlay)
		{
			Handle_Button_Change_Map(modeDirection.Left);
		}
	}

	public void Button_Map_Right()
	{
		if (!startingPlay)
		{
			Handle_Button_Change_Map(modeDirection.Right);
		}
	}

	/// <summary>
	/// Sets startingPlay so no input is handled while the panel hides.
	/// </summary>
	public void Button_Exit_To_Menu()
	{
		startingPlay = true;
		mainUIPanel.Panel_Hide();
		pelsara_UI.instance.Play_Button_Sound();
	}

	/// <summary>
	/// The direct mode buttons set the game mode and start play at once. curModeRow and curModeCol
	/// keep their values, so arrow navigation continues from the old grid cell.
	/// </summary>
	public void Button_Bombdrop()
	{
		if (startingPlay)
		{
			return;
		}
		pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeBombDrop;
		pelsara_UI.instance.Play_Button_Sound();
		Update_Screen_Items();
		Handle_Button_Play();
	}

	public void Button_BalloonPop()
	{
		if (startingPlay)
		{
			return;
		}
		pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeBalloonPop;
		pelsara_UI.instance.Play_Button_Sound();
		Update_Screen_Items();
		Handle_Button_Play();
	}

	public void Button_Rings()
	{
		if (startingPlay)
		{
			return;
		}
		pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeRings;
		pelsara_UI.instance.Play_Button_Sound();
		Update_Screen_Items();
		Handle_Button_Play();
	}

	public void Button_TimeTrial()
	{
		if (startingPlay)
		{
			return;
		}
		pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeRace;
		pelsara_UI.instance.Play_Button_Sound();
		Update_Screen_Items();
		Handle_Button_Play();
	}

	public void Button_Tutorial()
	{
		if (startingPlay)
		{
			return;
		}
		pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeTutorial;
		pelsara_UI.instance.Play_Button_Sound();
		Update_Screen_Items();
		Handle_Button_Play();
	}

	public void Button_Freeflight()
	{
		if (startingPlay)
		{
			return;
		}
		pelsara_GlobalVariables.gameMode = pelsara_GlobalVariables.RCAC_GameMode.gameModeFreeFlight;
		pelsara_UI.instance.Play_Button_Sound();
		Update_Screen_Items();
		Handle_Button_Play();
	}

	/// <summary>
	/// Maps a pointed mode index 0 to 5 to its grid cell, in the same order as modeFrames; any
	/// other value keeps the current cell.
	/// </summary>
	public void Set_Mode_For_Laser_Pointer(int mode)
	{
		if (startingPlay)
		{
			return;
		}
		switch (mode)
		{
		case 0:
			curModeCol = 0;
			curModeRow = 0;
			break;
		case 1:
			curModeCol = 1;
			curModeRow = 0;
			break;
		case 2:
			curModeCol = 0;
			curModeRow = 1;
			break;
		case 3:
			curModeCol = 1;
			curModeRow = 1;
			break;
		case 4:
			curModeCol = 0;
			curModeRow = 2;
			break;
		case 5:
			curModeCol = 1;
			curModeRow = 2;
			break;
		}
		Set_Selected_Mode();
		pelsara_UI.instance.Play_Button_Sound();
		Update_Screen_Items();
	}

	/// <summary>
	/// Starts from the default icons, then takes the first per-platform icon that matches the
	/// current hardware platform. Does nothing unless both images are assigned.
	/// </summary>
	public void Update_Sprites_For_Platform()
	{
		if (imageBack != null && imageSelect != null)
		{
			imageBack.sprite = platformIconsBackDefault.mainSprite;
			imageSelect.sprite = platformIconsSelectDefault.mainSprite;
			for (int i = 0; i < platformIconsBack.Length; i++)
			{
				if (platformIconsBack[i].platform == pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
				{
					imageBack.sprite = platformIconsBack[i].mainSprite;
					break;
				}
			}
			for (int j = 0; j < platformIconsSelect.Length; j++)
			{
				if (platformIconsSelect[j].platform == pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
				{
					imageSelect.sprite = platformIconsSelect[j].mainSprite;
					break;
				}
			}
		}
	}
}
