/*
 * Keeps a single persistent UI controller that places menu windows in front of the player's camera
 * each frame, tracks a small stack of open windows, turns each headset's menu button into opening
 * or closing the in-game menu, and forwards sound, music, cursor and save calls to sibling
 * components and singletons. Awake claims the singleton and seeds the window stack, and Start
 * replaces that stack with the main menu. Update handles menu input and applies pending UI
 * selections. LateUpdate finds the current camera, repositions windows, then raises
 * cb_Camera_Position_Ready. Selection changes, including hover selections from
 * pelsara_UI_Element_Base_Class, pass through a two-step handshake across LateUpdate and the next
 * Update.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR;
using UnityEngine.Events;
using TMPro;
using MelriVia;

public class pelsara_UI : MonoBehaviour {
	/// <summary>
	/// Newest instance wins: Awake destroys the game object of any earlier instance before taking
	/// this slot.
	/// </summary>
	public static pelsara_UI			instance;
	public static bool				inMenu;
	/// <summary>
	/// Per-frame flag: other code sets it while a window is open, and Update copies it into
	/// pelsara_GlobalVariables.windowOpen and clears it, so it must be set again every frame to
	/// stay true.
	/// </summary>
	public static bool				windowIsOpen;

	public bool						dontHideMouse;

	/// <summary>
	/// Distance along the camera's forward axis at which LateUpdate places windows; Awake
	/// overwrites the serialized value, so the inspector setting is not the one used at runtime.
	/// </summary>
	public float					menuDistance						= 550f;
	public Transform				defaultCameraTransform;
	public Camera					defaultCamera;
	public GameObject				sceneFader;
	public GameObject[]				UI_Windows;
	public GameObject[]				UI_WindowsHeadset;
	public GameObject[]				dontDestroyOnLoadObjects;

	public float					uiScale								= 1f;
	[System.NonSerialized]
	public bool						mainMenuActive						= true;
	[System.NonSerialized]
	public float					leaderBoardRefreshTimer				= -1f;
	[System.NonSerialized]
	public Vector3					upDirection							= Vector3.up;
	/// <summary>
	/// Minimum gap in real-time seconds between two sounds from Play_Button_Sound.
	/// </summary>
	public float					timeBetweenButtonClicks				= 0.2f;

	public pelsara_PS4_Controller_Tracking mainControllerTrackingScript;

	//main menu audio/video variables
	public pelsara_Data_Scene			scene_Main_Menu;
	public pelsara_Data_Scene			scene_MP_Lobby;
	public pelsara_Data_Scene			scene_Initial;

	public dg_Camera_Pos_Ready		cb_Camera_Position_Ready;
	/// <summary>
	/// Lets only the first laser-pointer selection request in a frame through; cleared at the end
	/// of LateUpdate.
	/// </summary>
	private bool					laserPointerSelectedThisFrame;

	Vector3							screenScale							= Vector3.zero;
	/// <summary>
	/// needToSetSelectedButton and newSelectedButtonReady are the two stages of the selection
	/// handshake: the first makes LateUpdate clear the current selection, the second makes the
	/// following Update select newSelectedButton.
	/// </summary>
	bool							needToSetSelectedButton;
	bool							newSelectedButtonReady;
	float							lastTimeButtonSoundPlayed;

	public delegate void dg_Camera_Pos_Ready();

	public delegate void windowCloses();

	public GameObject windowMainMenu;

	/// <summary>
	/// Level-complete window ids equal their level number; the other result windows use the 1000
	/// range.
	/// </summary>
	public const ushort WINDOW_LVL_0_COMPLETE = 0;
	public const ushort WINDOW_LVL_1_COMPLETE = 1;
	public const ushort WINDOW_LVL_2_COMPLETE = 2;
	public const ushort WINDOW_LVL_3_COMPLETE = 3;
	public const ushort WINDOW_LVL_4_COMPLETE = 4;
	public const ushort WINDOW_LVL_5_COMPLETE = 5;
	public const ushort WINDOW_LVL_6_COMPLETE = 6;
	public const ushort WINDOW_LVL_7_COMPLETE = 7;
	public const ushort WINDOW_LVL_8_COMPLETE = 8;
	public const ushort WINDOW_LVL_9_COMPLETE = 9;
	public const ushort WINDOW_LVL_10_COMPLETE = 10; 
	public const ushort WINDOW_MAP_FAILED = 1000;
	public const ushort WINDOW_OBJECTIVE_GENERIC = 1001;
	public const ushort WINDOW_SP_FINISHED = 1002;
	public const ushort WINDOW_MAP_FINISHED = 1003;
	public const ushort WINDOW_LAST_STAGE_COMPLETE = 1004;

	/// <summary>
	/// Objective ids run from 100 upward, between the level-complete ids and the 1000 range.
	/// </summary>
	public const ushort OBJECTIVE_SP_LVL0_0 = 100;//post press start button to complete
	public const ushort OBJECTIVE_SP_LVL0_1 = 101;//Get to the X marks the spot
	public const ushort OBJECTIVE_SP_LVL0_2 = 102;//post press pause button to complete
	public const ushort OBJECTIVE_SP_LVL1_0 = 103;//Shoot 2 electric towers
	public const ushort OBJECTIVE_SP_LVL2_0 = 104;//Shoot TIE Cannon
	public const ushort OBJECTIVE_SP_LVL3_0 = 105;//Shoot small Ion Cannon while midflight
	public const ushort OBJECTIVE_SP_LVL4_0 = 106;//Shoot all four tie cannons
	public const ushort OBJECTIVE_SP_LVL5_0 = 107;//Shoot TIE radar dish
	public const ushort OBJECTIVE_SP_LVL6_0 = 108;//Head back home
	public const ushort OBJECTIVE_SP_LVL3_1 = 109;//Shoot small ion cannon while midfight
	public const ushort OBJECTIVE_SP_MEDTENT_COMPLETE = 110;      //Complete Easy missions at the Med Tent
	public const ushort OBJECTIVE_SP_LVL2_1 = 111;                //Show Powel that you can survive an X-wing fly-by
	public const ushort OBJECTIVE_SP_LVL11_0 = 112;

	public const ushort WINDOW_MP_MAIN = 1003;
	public const byte WINDOW_OBJ_PS4_MP_MSG1 = 5;

	public AudioListener mainAudioListener;
	public AudioSource audio_sounds;
	public AudioSource buttonSound;
	public AudioClip[] gameSounds;
	public Sprite[] rankSprites;
	/// <summary>
	/// Capacity of openWindows; at most this many windows can be on the stack at once, since
	/// Show_Window writes into the array without growing it.
	/// </summary>
	private const byte NUM_WINDOWS = 2;
	/// <summary>
	/// Number of stacked windows; slots at this index and above are not part of the stack.
	/// </summary>
	public byte numOpenWindows;
	private byte numUIWindows;
	private byte numUIWindowsHeadset;
	private pelsara_Saved_Settings mainSettingsScript;
	private pelsara_Sounds_And_Music musicAndSoundsScript;

	public GameObject windowLoadingScreen;
	public GameObject windowInGameMainUI;
	public GameObject windowInGameStructures;
	public GameObject windowLeaderBoards;
	public pelsara_Window_YesNo mainMenu_YesNo;

	GameObject newSelectedButton;
	private GameObject[] openWindows;
	private pelsara_Main_Game mainGame;
	[System.NonSerialized]
	public Transform mainPlayerCameraStatic;
	/// <summary>
	/// Transform of the first Camera under mainPlayerCameraStatic, or that transform itself when
	/// there is none; headset windows follow it.
	/// </summary>
	private Transform mainPlayerCameraHeadset;

	[System.NonSerialized]
	public bool photonDisconnected;
	[System.NonSerialized]
	public bool notSignedIn;

	public Image imageFlap, imageWing;
	public RectTransform flapImage;
	/// <summary>
	/// Degrees of flap image rotation at a flap input of 1.
	/// </summary>
	private int maxFlapRot = 45;

	/// <summary>
	/// cursorStatus and cursorLockMode hold the cursor state that Hide_Mouse and OnApplicationFocus
	/// reapply.
	/// </summary>
	private bool cursorStatus = true;
	CursorLockMode cursorLockMode;

	void Awake () {
		menuDistance = 0.9353074f;

		// The older controller's whole game object is destroyed, including any other components on
		// it.
		if (instance != null) {
			Destroy (instance.gameObject);
		}
		instance = this;

		// Listed objects are kept when scenes change, so their state carries over between levels.
		for (int a = 0; a < dontDestroyOnLoadObjects.Length; a++) {
			DontDestroyOnLoad (dontDestroyOnLoadObjects [a]);
		}

		// Uniform scale against a 1920x1080 reference using the smaller ratio: at 1280x720 both
		// ratios are 0.667; at 2560x1080 they are 1.333 and 1.0, so 1.0 is used.
		float referenceHeight = 1080;
		float referenceWidth = 1920;
		float screenScaleX = Screen.width / referenceWidth;
		float screenScaleY = Screen.height / referenceHeight;
		float minScreenScale = Mathf.Min (screenScaleX, screenScaleY);

		screenScale.x = minScreenScale;
		screenScale.y = minScreenScale;
		screenScale.z = minScreenScale;

		// The stack starts with the main menu in slot 0 and a count of two, leaving slot 1 empty;
		// Start's Show_Main_Menu_Window closes both and pushes the main menu again, leaving a
		// count of one.
		openWindows = new GameObject [NUM_WINDOWS];

		openWindows [0] = windowMainMenu;
		numOpenWindows = NUM_WINDOWS;

		musicAndSoundsScript = GetComponent <pelsara_Sounds_And_Music>();

		mainSettingsScript = GetComponent <pelsara_Saved_Settings>();

		// Scene indices are published for OnLevelWasLoaded; a missing scene asset leaves that
		// global at its existing value.
		if (scene_Initial != null) {
			pelsara_GlobalVariables.scene_Initial = scene_Initial.sceneIndex;
		}

		if (scene_Main_Menu != null) {
			pelsara_GlobalVariables.scene_Main_Menu = scene_Main_Menu.sceneIndex;
		}

		if (scene_MP_Lobby != null) {
			pelsara_GlobalVariables.scene_MP_Lobby = scene_MP_Lobby.sceneIndex;
		}

		// Backdating by five seconds lets the first button sound play at once.
		lastTimeButtonSoundPlayed = pelsara_Time.realTimeSinceStartUp - 5f;
	}

	void Start() {
		mainGame = pelsara_Main_Game.instance;

		// Counts are cached here, so LateUpdate positions only the entries the arrays held at
		// Start.
		numUIWindows = (byte)UI_Windows.Length;
		numUIWindowsHeadset = (byte)UI_WindowsHeadset.Length;

		if (defaultCamera == null)
		{
			// Falls back to the first Camera under defaultCameraTransform, which must then be
			// assigned.
			defaultCamera = defaultCameraTransform.GetComponentInChildren<Camera>();
		}

		if (pelsara_Manager_VR.instance != null)
		{
			// Entering or leaving VR is reported to VR_Status_Changed.
			pelsara_Manager_VR.instance.cb_VR_Status_Changed += VR_Status_Changed;
		}

		//Startup prefs;
		Show_Main_Menu_Window();

		pelsara_GlobalVariables.controllingPlayerIndex	= 0;
	}

	void Update() {
		// Menu input is handled only while a GameManager exists; the windowOpen checks below read
		// the previous frame's value, because the global is refreshed after this block.
		if (GameManager.instance != null)
		{
			switch (pelsara_Manager_VR.currentVrDeviceType)
			{
				case pelsara_Manager_VR.VRDeviceType.HTC:
					// HTC: a tap always raises controllerMenuPressed, but the primary-button
					// release flag is cleared only when the in-game menu is showing or no dialog
					// or window is open; otherwise it is left set.
					if (pelsara_Manager_VR.instance.controllerSecondary.primaryButton.wasButtonTapped) {
						if (PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf || (!pelsara_GlobalVariables.systemDialogOpen && !windowIsOpen)) {
							pelsara_Manager_VR.instance.controllerSecondary.primaryButton.wasButtonReleased = false;
						}
						pelsara_GlobalVariables.controllerMenuPressed = true;
					}
					break;
				case pelsara_Manager_VR.VRDeviceType.Index:
					if (pelsara_Manager_VR.instance.controllerSecondary.menuButton.wasButtonReleased) {
						// closeInGameMenuRecursively mirrors whether the pause window is up; the
						// click sound plays only when the pause window or the in-game menu is up.
						PELSARA_UI_InGame_Menu.closeInGameMenuRecursively = PELSARA_UI_InGame_Menu.instance.windowPaused;
						if (PELSARA_UI_InGame_Menu.closeInGameMenuRecursively || PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf) {
							Play_Button_Sound ();
						}
						if (PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf || !pelsara_GlobalVariables.windowOpen) {
							pelsara_Manager_VR.instance.controllerSecondary.primaryButton.wasButtonReleased = false;
							pelsara_GlobalVariables.inputVRBackPressed = false;
							pelsara_GlobalVariables.controllerMenuPressed = true;
						}
					}
					break;
				case pelsara_Manager_VR.VRDeviceType.Quest:
				case pelsara_Manager_VR.VRDeviceType.OculusRift:
					bool menuButtonReleased = false;

					// When the current store is OculusStore the menu button opens the menu; for
					// other stores the primary button does.
					if (pelsara_Storefront.currentStore == pelsara_Storefront.storeType.OculusStore) {
						menuButtonReleased = pelsara_Manager_VR.instance.controllerSecondary.menuButton.wasButtonReleased;
					} else {
						menuButtonReleased = pelsara_Manager_VR.instance.controllerSecondary.primaryButton.wasButtonReleased;
					}

					if (menuButtonReleased) {
						PELSARA_UI_InGame_Menu.closeInGameMenuRecursively = PELSARA_UI_InGame_Menu.instance.windowPaused;
						if (PELSARA_UI_InGame_Menu.closeInGameMenuRecursively || PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf) {
							Play_Button_Sound ();
						}
						if (PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf || !pelsara_GlobalVariables.windowOpen)
						{
							pelsara_Manager_VR.instance.controllerSecondary.primaryButton.wasButtonReleased = false;
							pelsara_GlobalVariables.inputVRBackPressed = false;
							pelsara_GlobalVariables.controllerMenuPressed = true;
						}
					}
					break;
				case pelsara_Manager_VR.VRDeviceType.None:
					// Without VR, controllerMenuPressed is set by other input code; this case only
					// records the recursion flag and plays the sound.
					if (pelsara_GlobalVariables.controllerMenuPressed)
					{
						PELSARA_UI_InGame_Menu.closeInGameMenuRecursively = PELSARA_UI_InGame_Menu.instance.windowPaused;
						if (PELSARA_UI_InGame_Menu.closeInGameMenuRecursively || PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf) {
							Play_Button_Sound();
						}
					}
					break;
			}

			// Menu toggle, where B counts only while a window is open. A showing in-game menu is
			// hidden. Otherwise the menu opens only when no system dialog or window is open, after
			// closing stacked windows and passing -1 to Controller_Rumble_Stop.
			if ( pelsara_GlobalVariables.controllerMenuPressed || ( pelsara_GlobalVariables.controllerButtonBPressed && pelsara_GlobalVariables.windowOpen ))
			{
				if (PELSARA_UI_InGame_Menu.instance.mainGameObject.activeSelf)
				{
					PELSARA_UI_InGame_Menu.Hide_Window();
				}
				else if (!pelsara_GlobalVariables.systemDialogOpen && !windowIsOpen)
				{
					Close_All_UI_Windows(false);
					PELSARA_UI_InGame_Menu.closeInGameMenuRecursively = false;
					PELSARA_UI_InGame_Menu.instance.Show_Menu ();
					pelsara_Controller.instance.Controller_Rumble_Stop(-1);
					Play_Button_Sound();
				}
			}
		}

		pelsara_GlobalVariables.windowOpen = windowIsOpen;
		windowIsOpen = false;

		// Second step of the handshake: the previous LateUpdate cleared the selection, so the new
		// button is selected on an EventSystem that has nothing selected.
		if (newSelectedButtonReady)
		{
			newSelectedButtonReady = false;

			EventSystem.current.SetSelectedGameObject(newSelectedButton);
			newSelectedButton = null;
		}
	}

	void LateUpdate() {
		// Read before the camera lookup below, so on a frame where the camera changes the windows
		// use the previous camera's up, or world up if there was none.
		upDirection = (mainPlayerCameraStatic != null) ? mainPlayerCameraStatic.up : Vector3.up;

		if (needToSetSelectedButton)
		{
			needToSetSelectedButton = false;
			EventSystem.current.SetSelectedGameObject(null);
			newSelectedButtonReady = true;
		}

		//Find New windowCameraParent
		if ( mainPlayerCameraStatic == null
			 || mainPlayerCameraHeadset == null
			 || !mainPlayerCameraHeadset.gameObject.GetComponent <Camera>().isActiveAndEnabled )
		{
			pelsara_Player_Camera_Locator camLocator = FindObjectOfType <pelsara_Player_Camera_Locator>();
			if (camLocator != null)
			{
				mainPlayerCameraStatic	= camLocator.transform;
			}

			if (mainPlayerCameraStatic == null && Camera.main != null)
			{
				mainPlayerCameraStatic = (Camera.main.transform.parent != null) ? Camera.main.transform.parent : Camera.main.transform;
			}
			
			if (mainPlayerCameraStatic == null)
			{
				mainPlayerCameraStatic	= defaultCameraTransform;
				defaultCamera.enabled	= true;
			}

			Set_Headset_Camera_Transform();
		}

		Update_Window_Positions();

		// Headset windows sit menuDistance in front of the headset camera and roll with its up
		// vector.
		for (byte a = 0; a < numUIWindowsHeadset; a ++)
		{
			UI_WindowsHeadset [a].transform.position		= mainPlayerCameraHeadset.position + ( mainPlayerCameraHeadset.forward * menuDistance );
			UI_WindowsHeadset [a].transform.rotation		= Quaternion.LookRotation (mainPlayerCameraHeadset.forward, mainPlayerCameraHeadset.transform.up);
		}

		// The static camera pose is published through pelsara_UI_Panel's static fields before
		// UI_Windows copy it, so panels read the same pose.
		pelsara_UI_Panel.uiPanel_Location		= mainPlayerCameraStatic.position + ( mainPlayerCameraStatic.forward * menuDistance );
		pelsara_UI_Panel.uiPanel_Rotation		= Quaternion.LookRotation (mainPlayerCameraStatic.forward, upDirection);

		for (byte a = 0; a < numUIWindows; a ++)
		{
			UI_Windows [a].transform.position = pelsara_UI_Panel.uiPanel_Location;
			UI_Windows [a].transform.rotation = pelsara_UI_Panel.uiPanel_Rotation;
		}

		// Subscribers run after every window has been placed this frame.
		if (cb_Camera_Position_Ready != null)
		{
			cb_Camera_Position_Ready();
		}

		// Resets the per-frame guard for Set_Selected_Button_From_VR_Laser_Pointer.
		laserPointerSelectedThisFrame = false;
	}

	/// <summary>
	/// Same as the menu-open path in Update, without the button sound or the checks for open
	/// dialogs and windows.
	/// </summary>
	public void Open_Menu_When_VR_Input_Lost() {
		Close_All_UI_Windows(false);
		PELSARA_UI_InGame_Menu.instance.Show_Menu ();
		pelsara_Controller.instance.Controller_Rumble_Stop(-1);
	}

	public void Close_All_UI_Windows( bool hideGameUI ) {
		Close_All_Open_Windows();
	}

	/// <summary>
	/// Saves the current lock mode before unlocking so Hide_Mouse can restore it; calling this
	/// twice in a row saves None, and the earlier lock is lost.
	/// </summary>
	public void Show_Mouse() {
		cursorStatus = true;
		cursorLockMode = Cursor.lockState;

		Cursor.visible		= true;
		Cursor.lockState	= CursorLockMode.None;
	}

	/// <summary>
	/// Hides the cursor and reapplies the lock mode saved by Show_Mouse or Lock_Mouse; inside the
	/// check dontHideMouse is false, so visibility and cursorStatus both become false.
	/// </summary>
	public void Hide_Mouse() {
		if (!dontHideMouse)
		{
			cursorStatus = dontHideMouse;
			Cursor.visible = dontHideMouse;
			Cursor.lockState = cursorLockMode;
		}
	}

	/// <summary>
	/// Locks the cursor and records the mode so Hide_Mouse and OnApplicationFocus reapply it;
	/// ignored when dontHideMouse is set.
	/// </summary>
	public void Lock_Mouse() {
		if (!dontHideMouse)
		{
			Cursor.lockState	= CursorLockMode.Locked;
			cursorLockMode = Cursor.lockState;
		}
	}

	public void Unlock_Mouse() {
		Cursor.lockState	= CursorLockMode.None;
		cursorLockMode = Cursor.lockState;
	}

	/// <summary>
	/// First step of the handshake: the old selection is cleared in LateUpdate and the new one set
	/// in the next Update. A later call before that LateUpdate replaces the target.
	/// </summary>
	public void Set_Selected_Button( GameObject newButton) {
		needToSetSelectedButton = true;
		newSelectedButton = newButton;
	}

	public void SetFlapsActive(bool active) {
		if (imageFlap != null)
			imageFlap.enabled = active;
		if (imageWing != null)
			imageWing.enabled = active;
	}

	/// <summary>
	/// The main menu window shows only for the initial or main-menu scene indices that Awake
	/// stored.
	/// </summary>
	void OnLevelWasLoaded( int level ) {
		pelsara_GlobalVariables.startingGame = false;

		if (level == pelsara_GlobalVariables.scene_Initial || level == pelsara_GlobalVariables.scene_Main_Menu )
		{
			mainMenuActive = true;
			windowMainMenu.SetActive(true);
		}
		else
		{
			mainMenuActive = false;
			windowMainMenu.SetActive(false);
		}
	}

	public void Loading_Level() {
		mainGame.Scene_Loading();
	}

	/// <summary>
	/// Empties the stack first, so the main menu becomes its only entry, then shows the cursor.
	/// </summary>
	public void Show_Main_Menu_Window() {
		Close_All_UI_Windows(true);
		Show_Window(windowMainMenu, false, false);
		Show_Mouse();
	}

	public void Set_Cameras_To_Starting_Scene_Defaults() {
		mainPlayerCameraStatic		= defaultCameraTransform;
		defaultCamera.enabled				= true;
		Set_Headset_Camera_Transform();
	}

	/// <summary>
	/// The default camera is turned off whenever another camera takes over, and the headset
	/// transform is recomputed from the new camera.
	/// </summary>
	public void Set_Main_Player_Camera( Transform playerCamera ) {
		if (playerCamera != defaultCameraTransform)
		{
			defaultCamera.enabled = false;
		}

		mainPlayerCameraStatic = playerCamera;
		Set_Headset_Camera_Transform();
	}

	/// <summary>
	/// A null static camera yields a null headset camera; otherwise the first child Camera is used,
	/// or the static transform itself.
	/// </summary>
	void Set_Headset_Camera_Transform() {
		if (mainPlayerCameraStatic == null) {
			mainPlayerCameraHeadset = mainPlayerCameraStatic;
			return;
		}

		Camera findCamera = mainPlayerCameraStatic.gameObject.GetComponentInChildren <Camera>();
		mainPlayerCameraHeadset = (findCamera != null) ? findCamera.transform : mainPlayerCameraStatic;
	}

	/// <summary>
	/// A flap of 0.5 gives -22.5 degrees about z and -1 gives +45; the negative sign turns the
	/// image clockwise for positive input.
	/// </summary>
	public void SetFlapRotation( float flap) {
		if (flapImage != null)
			flapImage.localRotation = Quaternion.Euler (0, 0, -(maxFlapRot * flap));
	}

	public bool Is_Modal_Window_Open_On_MP_Results_Screen() {
		return false;
	}

	public bool Is_Modal_Window_Open_On_MP_Menu_Screen() {
		return false;
	}

	public void Set_Camera_Variables_On_Scene_Load() {
	}

	public void Play_Game_Sound( int soundIndex, bool muteMusic ) {
		pelsara_Sounds_And_Music.instance.Play_Game_Sound(soundIndex, muteMusic);
	}

	/// <summary>
	/// Losing focus saves the cursor's lock mode and visibility, and regaining focus reapplies
	/// them.
	/// </summary>
	void OnApplicationFocus(bool focus) {
		if (focus)
		{
			Cursor.lockState = cursorLockMode;
			Cursor.visible = cursorStatus;
		}
		else
		{
			cursorLockMode = Cursor.lockState;
			cursorStatus = Cursor.visible;
		}
	}

	/// <summary>
	/// Save calls forward to the pelsara_Saved_Settings component that Awake found on this object.
	/// </summary>
	public pelsara_GlobalVariables.Save_Game_Data Load_Game() {
		return mainSettingsScript.Load_Game();
	}

	public void Save_Game( pelsara_GlobalVariables.Save_Game_Data gameData) {
		mainSettingsScript.Save_Game(gameData);
	}

	public bool Saved_Game_Exists() {
		return mainSettingsScript.Saved_Game_Exists();
	}

	public void Load_Save_Game_Header() {
		mainSettingsScript.Load_Game_Save_Header();
	}

	/// <summary>
	/// The generic info windows activate the yes/no object directly, while the yes/no variants
	/// below show it through pelsara_Window_YesNo.instance's panel.
	/// </summary>
	public void Show_Generic_Info_Window(string newText) {
		Show_Mouse();
		mainMenu_YesNo.gameObject.SetActive(true);
		mainMenu_YesNo.Set_Text(newText);
	}

	public void Show_Generic_Info_Window_No_Button(string newText) {
		Show_Mouse();
		mainMenu_YesNo.gameObject.SetActive(true);
		mainMenu_YesNo.Set_Text(newText);
	}

	public void Change_Generic_Info_Window_Text(string newText) {
		mainMenu_YesNo.Set_Text(newText);
	}

	public void Close_Generic_Info_Window() {
		mainMenu_YesNo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hands newFunction to the yes/no window through Set_Return_Function before its panel is
	/// shown.
	/// </summary>
	public void Show_YesNo_Window_Unlock_Plane(string newText, pelsara_Window_YesNo.externalFunction newFunction) {
		Show_Mouse();
		mainMenu_YesNo.Set_Text(newText);
		mainMenu_YesNo.Set_Return_Function(newFunction);
		pelsara_Window_YesNo.instance.mainUIPanel.Panel_Show();
	}

	public void Show_MainYesNo_Window( string newText) {
		Show_Mouse();
		mainMenu_YesNo.Set_Text(newText);
		pelsara_Window_YesNo.instance.mainUIPanel.Panel_Show();
	}

	public void Hide_YesNo_Window() {
		pelsara_Window_YesNo.instance.mainUIPanel.Panel_Hide();
	}

	/// <summary>
	/// Pushes onto the stack; a window shown twice takes up two slots.
	/// </summary>
	public void Show_Window( GameObject windowToOpen, bool playSound, bool followCamera = true) {
		openWindows [numOpenWindows ++]					= windowToOpen;
		windowToOpen.SetActive(true);
	}

	public void Close_Window( GameObject closingWindow) {
		Close_Window(closingWindow, true);
	}

	/// <summary>
	/// Deactivates the window even when it is not on the stack. Closing the top entry pops it,
	/// sends Window_Now_On_Top to the new top and plays sound 0. A window not on the stack changes
	/// nothing else and plays no sound.
	/// </summary>
	public void Close_Window( GameObject closingWindow, bool playSound) {
		closingWindow.SetActive(false);

		if (numOpenWindows < 1)
		{
			return;
		}

		sbyte a = (sbyte)(numOpenWindows - 1);
		sbyte b = a;
		if (openWindows [a] == closingWindow)
		{
			--numOpenWindows;
			if (a > 0)
			{
				openWindows [a - 1].SendMessage ("Window_Now_On_Top", SendMessageOptions.DontRequireReceiver);
			}

			Public_Play_Sound(0, 1);
			return;
		}

		// Closing a lower entry shifts the entries above it down: with [A, B], closing A leaves B
		// in slot 0 and a count of 1, and no on-top message is sent.
		while (--a > -1)
		{
			if (openWindows [a] == closingWindow)
			{
				for (; a < b; ++a)
				{
					openWindows [a] = openWindows [a + 1];
				}


				--numOpenWindows;

				Public_Play_Sound(0, 1);
				return;
			}
		}
	}

	/// <summary>
	/// Null slots, such as the empty one Awake leaves, are skipped; only the count is reset, and
	/// the array entries stay in place.
	/// </summary>
	public void Close_All_Open_Windows() {
		for (byte a = 0; a < numOpenWindows; a ++)
		{
			if (openWindows [a] != null)
			{
				openWindows [a].SetActive(false);
			}
		}

		numOpenWindows = 0;
	}

	/// <summary>
	/// Stopping first cuts whatever the source is playing, so only one sound from it plays at a
	/// time; soundIndex must lie within gameSounds.
	/// </summary>
	public void Public_Play_Sound( int soundIndex, float volume = 1) {
		if (audio_sounds.isPlaying)
		{
			audio_sounds.Stop();
		}

		audio_sounds.PlayOneShot (gameSounds [soundIndex], volume);
	}

	/// <summary>
	/// Throttled by real time: with the 0.2 s default, clicks at 10.00 and 10.15 play one sound,
	/// and one at 10.25 plays again. Needs buttonSound with a clip.
	/// </summary>
	public void Play_Button_Sound() {
		if (pelsara_Time.realTimeSinceStartUp - lastTimeButtonSoundPlayed > timeBetweenButtonClicks && buttonSound != null && buttonSound.clip != null)
		{
			lastTimeButtonSoundPlayed = pelsara_Time.realTimeSinceStartUp;
			buttonSound.Play();
		}
	}

	/// <summary>
	/// Music calls do nothing when Awake found no pelsara_Sounds_And_Music on this object.
	/// </summary>
	public void Fade_To_New_Track( byte newTrack, float fadeOutTime) {
		if (musicAndSoundsScript != null)
		{
			musicAndSoundsScript.Fade_To_New_Track(newTrack, fadeOutTime);
		}
	}

	public void Change_Level_Music(float fadeTime) {
		if (musicAndSoundsScript != null)
		{
			musicAndSoundsScript.Change_Level_Music(fadeTime);
		}
	}

	public void Set_Main_Audio_Listener_Status( bool status ) {
		mainAudioListener.enabled = status;
	}

	public void Music_Volume_Changed() {
		if (musicAndSoundsScript != null)
		{
			musicAndSoundsScript.Set_Music_Target_Volume(pelsara_GlobalVariables.volumeMusic, 0, 0);
		}
	}

	public void Sound_Volume_Changed() {
		if (musicAndSoundsScript != null)
		{
			musicAndSoundsScript.Set_Sound_Volume();
		}
	}

	public void Show_LeaderBoardWindow() {
		pelsara_Window_Leaderboards.Show_Window();
	}

	public void Close_LeaderBoardWindow() {
		pelsara_Window_Leaderboards.Hide_Window();
	}

	public void Update_Window_Positions() {
	}

	/// <summary>
	/// Leaving VR resets the main camera to a 60-degree field of view and an aspect taken from the
	/// screen.
	/// </summary>
	public void VR_Status_Changed(bool isInVrMode) {
		if (isInVrMode)
		{
			pelsara_Variables.vrMode = true;
			pelsara_GlobalVariables.exitingVrMode = false;
		}
		else
		{ 
			if (Camera.main != null)
			{
				Camera.main.fieldOfView = 60;
				Camera.main.ResetAspect();
			}
		}
	}

	public void Set_Menu_Controller_Status(bool status) {
	}

	public void Set_Controller_Tracking_Script(pelsara_PS4_Controller_Tracking controllerScript) {
		mainControllerTrackingScript = controllerScript;
	}

	public void Set_Window_In_Front_Of_Camera(Transform windowTransform, bool useWorldUp) {
	}

	public void Set_Window_Position_For_Main_Player() {
	}

	/// <summary>
	/// Only the first call in a frame counts, and nothing is queued if the target is already
	/// selected. If a handshake has already reached the ready stage, only the target is replaced,
	/// so it is selected in the next Update without another clear.
	/// </summary>
	public void Set_Selected_Button_From_VR_Laser_Pointer() {
		if (EventSystem.current.currentSelectedGameObject == pelsara_VR_Laser_Pointer.selectedGameObject)
		{
			laserPointerSelectedThisFrame = true;
			return;
		}

		if (laserPointerSelectedThisFrame)
		{
			return;
		}

		if (!newSelectedButtonReady)
		{
			needToSetSelectedButton = true;
		}

		newSelectedButton = pelsara_VR_Laser_Pointer.selectedGameObject;
		laserPointerSelectedThisFrame = true;
	}
}

/// <summary>
/// Base for navigable UI elements; hovering selects the element through pelsara_UI's selection
/// handshake, so pelsara_UI.instance must exist.
/// </summary>
public class pelsara_UI_Element_Base_Class : MonoBehaviour,
	  IPointerEnterHandler // required interface when using the OnPointerEnter method.
{
	public ushort elementID = 0;
	public byte row;
	public byte col;
	public byte navigationDirection;

	//Do this when the pointer enters this selectable UI object
	public void OnPointerEnter(PointerEventData dataName) {
		Select_Button(gameObject);
	}

	public void Select_Button(GameObject newSelection) {
		pelsara_UI.instance.Set_Selected_Button(newSelection);
	}
}
