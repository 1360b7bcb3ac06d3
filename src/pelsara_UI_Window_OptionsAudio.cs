/*
 * Keeps four volume sliders in step with the global volume settings. OnEnable loads the stored
 * values into the sliders, and each slider callback writes its value back; the music and sound
 * callbacks also notify the UI and music player. While the window is open, Update keeps gameplay
 * paused outside multiplayer and closes the window on back or Escape. Closing fires a one-shot
 * callback and requests a settings save.
 */
using UnityEngine;
using UnityEngine.UI;

using MelriVia;

public class pelsara_UI_Window_OptionsAudio : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. The static Show_Window and Hide_Window work through it, so they need one live
	/// instance.
	/// </summary>
	public static pelsara_UI_Window_OptionsAudio instance;

	public pelsara_UI_Panel mainUIPanel;
	public GameObject mainGameObject;
	public pelsara_UI.windowCloses cb_WindowCloses;

	public Slider musicSlider;
	public Slider volumeSlider;
	public Slider engineSlider;
	public Slider weaponSlider;

	private void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		volumeSlider.value = pelsara_GlobalVariables.volumeSound;
		musicSlider.value = pelsara_GlobalVariables.volumeMusic;
		engineSlider.value = pelsara_GlobalVariables.volumeEngines;
		weaponSlider.value = pelsara_GlobalVariables.volumeWeapons;
	}
	
	private void Update()
	{
		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
		pelsara_UI.windowIsOpen = true;

		// Gameplay pauses only when no multiplayer session is active. The time pause is also
		// skipped while a system dialog is open.
		pelsara_Main_Game.needToPauseGamePlay = !pelsara_MP.mpActive;
		pelsara_Time.needToPauseGamePlay = !pelsara_MP.mpActive && !pelsara_GlobalVariables.systemDialogOpen;

		if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || 
			Input.GetKeyUp(KeyCode.Escape) || PELSARA_UI_InGame_Menu.closeInGameMenuRecursively)
		{
			Hide_Window();

			// A recursive in-game menu close shuts this window silently; only a direct back press
			// plays the click.
			if (!PELSARA_UI_InGame_Menu.closeInGameMenuRecursively)
			{
				Play_Sound();
			}
		}

		// Once the animated panel has deactivated its main panel, the window itself is deactivated
		// and the close callback runs.
		if (instance.mainUIPanel != null && !instance.mainUIPanel.mainPanel.activeSelf)
		{
			Close_Window();
		}
	}

	public void Slider_Music_Moved()
	{
		pelsara_GlobalVariables.volumeMusic = musicSlider.value;

		if (pelsara_UI.instance != null)
		{
			pelsara_UI.instance.Music_Volume_Changed();
		}

		if (pelsara_Music.instance != null)
		{
			pelsara_Music.instance.Music_Volume_Change();
		}
	}
	
	public void Slider_Sound_Moved()
	{
		pelsara_GlobalVariables.volumeSound = volumeSlider.value;

		if (pelsara_UI.instance != null)
		{
			pelsara_UI.instance.Sound_Volume_Changed();
		}
	}

	public void Slider_Engines_Moved()
	{
		pelsara_GlobalVariables.volumeEngines = engineSlider.value;
	}

	public void Slider_Weapons_Moved()
	{
		pelsara_GlobalVariables.volumeWeapons = weaponSlider.value;
		MelriVia.pelsara_Weapon.masterVolume = pelsara_GlobalVariables.volumeWeapons;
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
	/// A panel that is already closing is left alone. With a panel, the hide is animated and Update
	/// later finishes the close; without one, the window closes at once.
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
			// Cleared after the call so a caller's callback fires only once per opening.
			cb_WindowCloses = null;
		}

		pelsara_Saved_Settings.instance.Need_To_Save_Settings();
	}
	
	private void Play_Sound()
	{
		pelsara_UI.instance.Play_Button_Sound();
	}
}
