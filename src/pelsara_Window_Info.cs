/*
 * Shows a text message window with an optional close button. Set_Text fills in the text and, when
 * the close button is hidden, pauses buttonHandler. Closing follows an animated-panel path and
 * fires a one-shot callback.
 */
using UnityEngine;
using UnityEngine.UI;

using MelriVia;

public class pelsara_Window_Info : MonoBehaviour
{
	public static pelsara_Window_Info instance;
	public pelsara_UI_Panel mainUIPanel;
	public GameObject mainGameObject;

	public pelsara_UI.windowCloses cb_WindowCloses;

	public pelsara_Button_Handler buttonHandler;
	public Button buttonClose;

	public Text mainText;
	
	private void Awake()
	{
		instance = this;
	}

	public void Set_Text(string newText, bool showCloseButton = true)
	{
		mainText.text = newText;
		buttonClose.gameObject.SetActive(showCloseButton);
		buttonHandler.Set_Pause_Status(!showCloseButton);
	}

	private void Update()
	{
		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
		pelsara_UI.windowIsOpen = true;

		// Opening plane selection from the menu closes this window at once, skipping the panel
		// animation and the rest of this frame's input handling.
		if (pelsara_UI.inMenu && pelsara_PlaneSelectionUI.showingPlaneSelect)
		{
			Close_Window();
			return;
		}

		if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || 
			Input.GetKeyUp(KeyCode.Escape))
		{
			Button_Close();
			Play_Sound();
		}

		if (instance.mainUIPanel != null && !instance.mainUIPanel.mainPanel.activeSelf)
		{
			Close_Window();
		}
	}

	public void Button_Close()
	{
		Hide_Window();
		pelsara_UI.instance.Play_Button_Sound();
	}

	public static void Show_Window()
	{
		instance.mainGameObject.SetActive (true);
	}

	/// <summary>
	/// Ignored while already closing. The close is animated when a panel exists and immediate
	/// otherwise.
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
			// Cleared so the callback fires only once.
			cb_WindowCloses = null;
		}
	}

	/// <summary>
	/// Public route to the same immediate close, bypassing the panel animation.
	/// </summary>
	public void Close_Window_Immediately()
	{		
		mainGameObject.SetActive(false);

		if (cb_WindowCloses != null)
		{
			cb_WindowCloses();
			cb_WindowCloses = null;
		}
	}

	private void Play_Sound()
	{
		pelsara_UI.instance.Play_Button_Sound();
	}
}
