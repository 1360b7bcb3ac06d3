/*
 * Edits control settings. Sensitivity sliders write their values straight into
 * pelsara_GlobalVariables, and each toggle button flips the matching global flag and then sets its
 * Toggle to match, so the global value drives the widget. OnEnable copies the globals back into
 * the widgets on every opening after the first. While open, Update pauses gameplay outside
 * multiplayer and closes the window on back or Escape. Closing fires the one-shot window callback,
 * raises event_Controls_Settings_Changed and requests a settings save.
 */
using UnityEngine;
using UnityEngine.UI;

using MelriVia;

public class pelsara_UI_Window_OptionsControl : MonoBehaviour
{
	public static pelsara_UI_Window_OptionsControl instance;
	public pelsara_UI_Panel mainUIPanel;
	public GameObject mainGameObject;
	public delegate void CB_Options_Controls_Changed();
	public pelsara_UI.windowCloses cb_WindowCloses;
	/// <summary>
	/// Static, so listeners can subscribe without the instance. It is raised from Close_Window each
	/// time the window closes, not on each individual change.
	/// </summary>
	public static CB_Options_Controls_Changed event_Controls_Settings_Changed;

	public Text hotasText;

	public Slider rudderAxis;
	public Slider rudderRotation;
	public Slider yawSense;
	public Slider pitchSense;
	public Slider rollSense;
	public Slider mouseSensitivity;
	public Slider hotasSensitivity;
	public Toggle inverseY;
	public Toggle useThrustmaster;
	public Toggle vibrationEnabled;
	public Toggle triggerHaptics;
	public Toggle swapSticks;

	/// <summary>
	/// Set in Start. Unity calls OnEnable before Start, so the first enable skips loading values
	/// into the widgets; later enables refresh them.
	/// </summary>
	private bool initDone;

	private void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		if (initDone)
		{
			rudderRotation.value = pelsara_GlobalVariables.rudderTurnSensitivity;
			rudderAxis.value = pelsara_GlobalVariables.rudderMovementSensitivity;

			// The toggle is on only when invertY is exactly -1.
			inverseY.isOn = pelsara_GlobalVariables.invertY == -1;
			swapSticks.isOn = pelsara_GlobalVariables.swapSticks;
			useThrustmaster.isOn = pelsara_GlobalVariables.useThrustmaster;

			yawSense.value = pelsara_GlobalVariables.yawSensitivity;
			pitchSense.value = pelsara_GlobalVariables.pitchSensitivity;
			rollSense.value = pelsara_GlobalVariables.rollSensitivity;
			hotasSensitivity.value = pelsara_GlobalVariables.hotasSensitivity;
			mouseSensitivity.value = pelsara_GlobalVariables.mouseSensitivity;
		}

		// The HOTAS label shows only while Thrustmaster input is enabled. It is optional and
		// skipped when unassigned.
		if (hotasText != null)
		{
			hotasText.enabled = pelsara_GlobalVariables.useThrustmaster;
		}
	}

	void Start()
	{
		initDone = true;
	}

	private void Update()
	{
		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
		pelsara_UI.windowIsOpen = true;

		pelsara_Main_Game.needToPauseGamePlay = !pelsara_MP.mpActive;
		pelsara_Time.needToPauseGamePlay = !pelsara_MP.mpActive && !pelsara_GlobalVariables.systemDialogOpen;

		// A recursive in-game menu close hides this window too, without the click sound.
		if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || 
			Input.GetKeyUp(KeyCode.Escape) || PELSARA_UI_InGame_Menu.closeInGameMenuRecursively)
		{
			Hide_Window();

			if (!PELSARA_UI_InGame_Menu.closeInGameMenuRecursively)
			{
				Play_Sound();
			}
		}

		// Finishes the close once the animated panel's main panel has gone inactive.
		if (instance.mainUIPanel != null && !instance.mainUIPanel.mainPanel.activeSelf)
		{
			Close_Window();
		}
	}

	public void Slider_Mouse_Sensitivity_Moved()
	{
		pelsara_GlobalVariables.mouseSensitivity = mouseSensitivity.value;
	}
	public void Slider_HOTAS_Sensitivity_Moved()
	{
		pelsara_GlobalVariables.hotasSensitivity = hotasSensitivity.value;
	}
	public void Slider_3dRudderAxis_Moved()
	{
		pelsara_GlobalVariables.rudderMovementSensitivity = rudderAxis.value;
	}

	public void Slider_3dRudderRotate_Moved()
	{
		pelsara_GlobalVariables.rudderTurnSensitivity = rudderRotation.value;
	}

	public void Button_Invert_Y()
	{
		// Multiplying by -1 flips between 1 and -1; for example, 1 becomes -1 and the toggle turns
		// on.
		pelsara_GlobalVariables.invertY *= -1;
		inverseY.isOn = pelsara_GlobalVariables.invertY == -1;
		pelsara_UI.instance.Play_Button_Sound();
	}
	public void Button_Swap_Sticks()
	{
		// The flag is flipped here and the Toggle is then forced to match, so the toggle's own
		// state is not read back.
		pelsara_GlobalVariables.swapSticks = !pelsara_GlobalVariables.swapSticks;
		swapSticks.isOn = pelsara_GlobalVariables.swapSticks;
		pelsara_UI.instance.Play_Button_Sound();
	}
	public void Button_Vibration()
	{
		pelsara_GlobalVariables.rumbleEnabled = !pelsara_GlobalVariables.rumbleEnabled;
		vibrationEnabled.isOn = pelsara_GlobalVariables.rumbleEnabled;
		pelsara_UI.instance.Play_Button_Sound();
	}
	public void Button_Trigger_Haptics()
	{
		pelsara_GlobalVariables.triggerHapticsEnabled = !pelsara_GlobalVariables.triggerHapticsEnabled;
		triggerHaptics.isOn = pelsara_GlobalVariables.triggerHapticsEnabled;
		pelsara_UI.instance.Play_Button_Sound();
	}
	public void Button_Thrustmaster()
	{
		pelsara_GlobalVariables.useThrustmaster = !pelsara_GlobalVariables.useThrustmaster;
		useThrustmaster.isOn = pelsara_GlobalVariables.useThrustmaster;

		if (hotasText != null)
		{
			hotasText.enabled = pelsara_GlobalVariables.useThrustmaster;
		}

		pelsara_UI.instance.Play_Button_Sound();
	}

	public void Slider_Yaw()
	{
		pelsara_GlobalVariables.yawSensitivity = yawSense.value;
	}

	public void Slider_Roll()
	{
		pelsara_GlobalVariables.rollSensitivity = rollSense.value;
	}

	public void Slider_Pitch()
	{
		pelsara_GlobalVariables.pitchSensitivity = pitchSense.value;
	}

	public void Button_Close()
	{
		Hide_Window();
		pelsara_UI.instance.Play_Button_Sound();
	}

	public static void Show_Window()
	{
		if (!instance.mainGameObject.activeSelf)
		{
			instance.mainGameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Ignored while the panel is already closing. Otherwise the hide is animated, or done at once
	/// when there is no panel.
	/// </summary>
	public static void Hide_Window()
	{
		if (instance.mainUIPanel != null && instance.mainUIPanel.panelClosing)
		{
			return;
		}
		else if (instance.mainUIPanel != null)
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

		if (cb_WindowCloses != null)
		{
			cb_WindowCloses();
			// Cleared so the callback runs once per opening.
			cb_WindowCloses = null;
		}
		// Listeners hear about control changes only here, after the window closes, whether or not
		// anything changed.
		if (event_Controls_Settings_Changed != null)
		{
			event_Controls_Settings_Changed();
		}

		pelsara_Saved_Settings.instance.Need_To_Save_Settings();
	}

	private void Play_Sound()
	{
		pelsara_UI.instance.Play_Button_Sound();
	}
}
