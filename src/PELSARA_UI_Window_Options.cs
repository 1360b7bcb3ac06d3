/*
 * Edits camera, plane preview and quality settings while gameplay is held paused, writing each
 * change straight into pelsara_GlobalVariables. OnEnable copies the stored settings into the
 * sliders and toggles, each handler copies its control back into the globals, and Close_Window
 * asks for the settings to be saved. The audio and control sub-windows are opened from Update once
 * this panel has gone inactive, with their close event pointed at Show_Menu so this window comes
 * back.
 */
using MelriVia;
using UnityEngine;
using UnityEngine.UI;

public class PELSARA_UI_Window_Options : MonoBehaviour
{
	public delegate void Event_Options();
	public static PELSARA_UI_Window_Options instance;

	/// <summary>
	/// Static, so subscribers need no reference to the window; it is raised only after the
	/// fixed-cam distance slider has written its new value.
	/// </summary>
	public static Event_Options event_fixedCamDistanceChanged;

	public pelsara_UI_Panel mainUIPanel;

	public GameObject mainGameObject;
	public pelsara_UI.windowCloses cb_WindowCloses;

	public Slider camDist;
	public Slider camDistFixed;
	public Slider qualityLevel;

	public Toggle fixedChaseCam;
	public Toggle planePreview;
	public Toggle planeDirection;
	public Toggle bombDropCam;

	/// <summary>
	/// -1 means no sub-window is pending; 0 queues audio options and 1 queues control options,
	/// which Update opens once mainPanel is inactive.
	/// </summary>
	private int openingWindow = -1;
	private bool init = false;
	/// <summary>
	/// While true, Close_Window only deactivates the object and skips the close callback and the
	/// save, because a sub-window is taking over.
	/// </summary>
	private bool windowPaused;
	/// <summary>
	/// Raised while OnEnable loads the controls so the change handlers, which return early when it
	/// is set, don't write the same values back into the globals.
	/// </summary>
	private bool settingControls = false;

	void Awake()
	{
		instance = this;
	}

	private void OnEnable()
	{
		// Start sets init, and OnEnable runs before Start on the first activation, so the controls
		// are only loaded from the globals on later enables.
		if (init)
		{
			settingControls = true;

			planePreview.isOn = pelsara_GlobalVariables.hidePlaneOutOfSiteView;
			planeDirection.isOn = pelsara_GlobalVariables.planeReverse;

			camDist.value = pelsara_GlobalVariables.camDistance;
			qualityLevel.value = pelsara_GlobalVariables.qualityLevel;
			camDistFixed.value = pelsara_GlobalVariables.camDistanceFixed;

			bombDropCam.isOn = pelsara_GlobalVariables.dontUseBombCamera;
			fixedChaseCam.isOn = pelsara_GlobalVariables.fixedChaseCam;

			settingControls = false;
		}

		openingWindow = -1;
	}

	// Use this for initialization
	void Start()
	{
		init = true;
	}

	// Update is called once per frame
	void Update()
	{
		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;

		pelsara_UI.windowIsOpen = true;
		pelsara_Main_Game.needToPauseGamePlay = !pelsara_MP.mpActive;
		pelsara_Time.needToPauseGamePlay = !pelsara_MP.mpActive && !pelsara_GlobalVariables.systemDialogOpen;

		//check for escape button
		if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape) || PELSARA_UI_InGame_Menu.closeInGameMenuRecursively)
		{
			Hide_Window();
			if(!PELSARA_UI_InGame_Menu.closeInGameMenuRecursively) Play_Sound();
		}

		//if the main menu slat has closed
		if (!mainUIPanel.mainPanel.activeSelf)
		{
			//if going to a sub menu open it
			if (openingWindow != -1)
			{
				// Each sub-window's close event is set to Show_Menu so closing it re-shows this
				// panel and clears windowPaused; openingWindow is reset so the sub-window opens
				// only once.
				if (openingWindow == 0)
				{
					//audio options
					pelsara_UI_Window_OptionsAudio.instance.mainUIPanel.event_Window_Closes = Show_Menu;
					pelsara_UI_Window_OptionsAudio.instance.mainUIPanel.Panel_Show();
					openingWindow = -1;
				}
				else if (openingWindow == 1)
				{
					//control options
					pelsara_UI_Window_OptionsControl.instance.mainUIPanel.event_Window_Closes = Show_Menu;
					pelsara_UI_Window_OptionsControl.instance.mainUIPanel.Panel_Show();
					openingWindow = -1;
				}
			}
		}

		//incase the close button is pressed
		if (instance.mainUIPanel != null)
		{
			if (!instance.mainUIPanel.mainPanel.activeSelf)
			{
				// This runs in the same frame a sub-window is opened; with windowPaused set it
				// only deactivates the object, so no callback or save happens yet.
				Close_Window();
			}
		}
	}


	//options button
	public void Button_Open_Audio_Options()
	{
		if (instance.mainUIPanel != null)
		{
			if (instance.mainUIPanel.panelClosing) return;
		}
		//open options, but don't unpause the game play
		windowPaused = true;
		openingWindow = 0;
		// Panel_Pause is used here rather than Panel_Hide; Update still waits for mainPanel to go
		// inactive before opening the queued sub-window.
		mainUIPanel.Panel_Pause();

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Open_Control_Options()
	{
		if (instance.mainUIPanel != null)
		{
			if (instance.mainUIPanel.panelClosing) return;
		}
		//open options, but don't unpause the game play
		windowPaused = true;
		openingWindow = 1;
		mainUIPanel.Panel_Pause();

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Chase_Cam()
	{
		if (settingControls) return;

		//toggle chase cam
		fixedChaseCam.isOn = !fixedChaseCam.isOn;
		pelsara_GlobalVariables.fixedChaseCam = fixedChaseCam.isOn;

		// From the plane camera, turning the fixed chase cam on hides the plane's renderers and
		// bombs with their state saved, and turning it off restores them.
		if(pelsara_Camera_Controller.isPlaneCamera && pelsara_Vehicle_Airplane.instance != null)
		{
			if(pelsara_GlobalVariables.fixedChaseCam)
			{
				pelsara_Vehicle_Airplane.instance.mainRenderList.Set_Invisible_And_Save_State();
				pelsara_Vehicle_Airplane.instance.Set_Bomb_Visibility(false);
			}
			else
			{
				pelsara_Vehicle_Airplane.instance.mainRenderList.Restore_Saved_State();
				pelsara_Vehicle_Airplane.instance.Set_Bomb_Visibility(true);
			}
		}
		
		//play sound
		pelsara_UI.instance.Play_Button_Sound();

		//update display
		if (pelsara_Main_Game.instance != null) pelsara_Main_Game.instance.Options_Changed(8);
	}


	public void Button_View_Plane_Out_Of_Site()
	{
		if (settingControls) return;

		//toggle plane preview
		pelsara_GlobalVariables.hidePlaneOutOfSiteView = !pelsara_GlobalVariables.hidePlaneOutOfSiteView;
		// Here the global is flipped first and the toggle mirrors it; Update_Visibility then gets
		// 0 when the plane is hidden and 1 otherwise.
		planePreview.isOn = pelsara_GlobalVariables.hidePlaneOutOfSiteView;

		//update the visiblity
		if (pelsara_Object_Preview.instance != null) pelsara_Object_Preview.instance.Update_Visibility((pelsara_GlobalVariables.hidePlaneOutOfSiteView) ? 0f : 1f);

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Reverse_Plane_Selection_Direction()
	{
		if (settingControls) return;

		//flip plane select
		planeDirection.isOn = !planeDirection.isOn;
		pelsara_GlobalVariables.planeReverse = planeDirection.isOn;

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Slider_Set_Camera_Distance()
	{
		if (settingControls) return;
		pelsara_GlobalVariables.camDistance = camDist.value;
	}

	public void Slider_Set_Camera_Distance_Fixed_Cam()
	{
		if (settingControls) return;
		pelsara_GlobalVariables.camDistanceFixed = camDistFixed.value;

		if (event_fixedCamDistanceChanged != null) event_fixedCamDistanceChanged();
	}

	public void Slider_Set_Quality_Level()
	{
		if (settingControls) return;
		// The cast truncates the slider value toward zero, so 2.7 becomes quality index 2.
		pelsara_GlobalVariables.qualityLevel = (int)qualityLevel.value;

		if (pelsara_Quality.instance != null) pelsara_Quality.instance.Set_Quality_Level_By_Index(pelsara_GlobalVariables.qualityLevel);
		if (pelsara_SceneQuality.instance != null) pelsara_SceneQuality.instance.Update_Scene_Quality(pelsara_Variables.vrMode);
	}

	public void Button_Bomb_Drop_Camera()
	{
		if (settingControls) return;

		//toggle the use of the bomb cam
		bombDropCam.isOn = !bombDropCam.isOn;
		pelsara_GlobalVariables.dontUseBombCamera = bombDropCam.isOn;

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Close()
	{
		Hide_Window();
		pelsara_UI.instance.Play_Button_Sound();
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

		// A paused close leaves the callback and save pending until Show_Menu clears windowPaused
		// and the panel is later closed again.
		if (windowPaused) return;

		//if window closed call function if required. e.g. jump back to pause menu
		if (cb_WindowCloses != null)
		{
			cb_WindowCloses();
			cb_WindowCloses = null;
		}

		//save the settings
		pelsara_Saved_Settings.instance.Need_To_Save_Settings();
	}

	private void Play_Sound()
	{
		pelsara_UI.instance.Play_Button_Sound();
	}

	//set the menu to show again when a button closes
	public void Show_Menu()
	{
		windowPaused = false;
		mainUIPanel.Panel_Show();
	}
}
