using MelriVia;
using UnityEngine;
using UnityEngine.UI;

public class PELSARA_UI_Window_VROptions : MonoBehaviour
{
	public static PELSARA_UI_Window_VROptions instance;

	public pelsara_UI_Panel mainUIPanel;

	public GameObject mainGameObject;
	public pelsara_UI.windowCloses cb_WindowCloses;

	public Slider blinderSlider;
	public Slider sliderVrBlackLevel;
	public Slider sliderCamSpeed;
	public Slider sliderLookSpeed;
	public Toggle snapCam;
	public Toggle autoTurn;
	public Toggle chaseCamRotates;

	private bool init = false;
	private bool settingControls = false;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		init = true;
	}

	private void OnEnable()
	{
		if (init)
		{
			settingControls = true;

			blinderSlider.value = (pelsara_GlobalVariables.blinderValue + pelsara_VR_Blinders_Manager.strengthRange - 1f) / pelsara_VR_Blinders_Manager.strengthRange;
			sliderVrBlackLevel.value = pelsara_GlobalVariables.vrBlackLevel;
			sliderCamSpeed.value = pelsara_GlobalVariables.vrRotatePlayerCameraSpeed;
			sliderLookSpeed.value = pelsara_GlobalVariables.vrLookSpeed;
			snapCam.isOn = pelsara_GlobalVariables.snapCam;
			autoTurn.isOn = pelsara_GlobalVariables.autoTurn;
			chaseCamRotates.isOn = pelsara_GlobalVariables.vrChaseCamRotates;

			settingControls = false;

		}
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
			if (!PELSARA_UI_InGame_Menu.closeInGameMenuRecursively) Play_Sound();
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

	public void Slider_Blinders()
	{
		if (settingControls) return;

		//check to see if new vignette state required
		if ((!pelsara_Variables.vignetteActive) && (blinderSlider.value > 0f))
		{
			//make the vingette active
			pelsara_Variables.vignetteActive = true;
			pelsara_VR_Blinders_Manager.instance.Reset_Blinders();
		}
		else if((pelsara_Variables.vignetteActive) && (blinderSlider.value <= 0.01f))
		{
			//make the vingette inactive
			pelsara_Variables.vignetteActive = false;
			blinderSlider.value = 0f;//Clamp the value to make ti just 0, done so there is no problem with moving the mouse slightly.
			pelsara_VR_Blinders_Manager.instance.Disable_Blinders();
		}

		//update the vingette amount
		pelsara_GlobalVariables.blinderValue = (blinderSlider.value * pelsara_VR_Blinders_Manager.strengthRange) + (1f - pelsara_VR_Blinders_Manager.strengthRange);

		//update display
		pelsara_Variables.vignetteActive = (blinderSlider.value > 0f); //make vignette active is above 0
		if (pelsara_Main_Game.instance != null) pelsara_Main_Game.instance.Options_Changed(1);
	}

	public void Slider_BlackLevel_Moved()
	{
		if (settingControls) return;

		//set the value
		pelsara_GlobalVariables.vrBlackLevel = sliderVrBlackLevel.value;

		//update display
		if (pelsara_Main_Game.instance != null) pelsara_Main_Game.instance.Options_Changed(2);
	}

	public void Slider_CameraSpeed_Moved()
	{
		if (settingControls) return;

		//set the value
		pelsara_GlobalVariables.vrRotatePlayerCameraSpeed = sliderCamSpeed.value;

		//update system
		if (pelsara_Main_Game.instance != null) pelsara_Main_Game.instance.Options_Changed(3);
	}

	public void Slider_LookSpeed_Moved()
	{
		if (settingControls) return;

		//set the value
		pelsara_GlobalVariables.vrLookSpeed = sliderLookSpeed.value;

		//update system
		if (pelsara_Main_Game.instance != null) pelsara_Main_Game.instance.Options_Changed(4);
	}

	public void Button_Snap_Turn()
	{
		//toggle snap turning
		pelsara_GlobalVariables.snapCam = !pelsara_GlobalVariables.snapCam;

		//if snap turn enable auto turn off
		if ((pelsara_GlobalVariables.snapCam) && (pelsara_GlobalVariables.autoTurn))
		{
			pelsara_GlobalVariables.autoTurn = false;
		}

		//update system
		if (pelsara_Main_Game.instance != null) pelsara_Main_Game.instance.Options_Changed(5);

		//update display
		snapCam.isOn = pelsara_GlobalVariables.snapCam;
		autoTurn.isOn = pelsara_GlobalVariables.autoTurn;

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Auto_Turn()
	{
		//toggle auto turning
		pelsara_GlobalVariables.autoTurn = !pelsara_GlobalVariables.autoTurn;

		//if auto turn enable snap turn off
		if ((pelsara_GlobalVariables.autoTurn) && (pelsara_GlobalVariables.snapCam))
		{
			pelsara_GlobalVariables.snapCam = false;
		}

		//update system
		if (pelsara_Main_Game.instance != null) pelsara_Main_Game.instance.Options_Changed(6);

		//update display
		snapCam.isOn = pelsara_GlobalVariables.snapCam;
		autoTurn.isOn = pelsara_GlobalVariables.autoTurn;

		//play sound
		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Button_Chase_Cam_Rotates()
	{
		//toggle chase cam rotates
		pelsara_GlobalVariables.vrChaseCamRotates = !pelsara_GlobalVariables.vrChaseCamRotates;

		//update display
		chaseCamRotates.isOn = pelsara_GlobalVariables.vrChaseCamRotates;

		//play sound
		pelsara_UI.instance.Play_Button_Sound();

		//update system
		if (pelsara_Main_Game.instance != null) pelsara_Main_Game.instance.Options_Changed(7);
	}

	//close button pressed
	public void Button_Close()
	{
		Hide_Window();

		pelsara_UI.instance.Play_Button_Sound();
	}

	public static void Show_Window()
	{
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
}
