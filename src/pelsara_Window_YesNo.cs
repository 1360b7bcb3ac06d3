/*
 * Asks a yes or no question and passes the answer to the function set by Set_Return_Function, with
 * 1 for yes and 0 for no. A back button or Escape counts as no. Answer hides the panel, and when
 * Update sees that the panel is inactive, Close_Window deactivates the window and runs the close
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

using MelriVia;

public class pelsara_Window_YesNo : MonoBehaviour
{
	public delegate void externalFunction(byte returnValue);

	public static pelsara_Window_YesNo instance;
	public pelsara_UI_Panel mainUIPanel;

	public pelsara_UI.windowCloses cb_WindowCloses;

	public Text mainText;

	private externalFunction returnFunction;

	private void Awake()
	{
		instance = this;
	}

	public void Set_Text(string newText)
	{
		mainText.text = newText;
	}

	//the function told of the answer: 1 for yes, 0 for no
	public void Set_Return_Function(externalFunction newFunction)
	{
		returnFunction = newFunction;
	}

	private void Update()
	{
		if (!mainUIPanel.mainPanel.activeSelf)
		{
			Close_Window();
			return;
		}

		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
		pelsara_UI.windowIsOpen = true;

		if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed ||
			Input.GetKeyUp(KeyCode.Escape))
		{
			Button_No();
		}
	}

	public void Button_Yes()
	{
		Answer(1);
	}

	public void Button_No()
	{
		Answer(0);
	}

	private void Answer(byte returnValue)
	{
		// Presses made while the panel is closing are ignored, so a double press can't answer
		// twice.
		if (mainUIPanel.panelClosing)
		{
			return;
		}

		pelsara_UI.instance.Play_Button_Sound();
		mainUIPanel.Panel_Hide();

		// The function is cleared before it is called, so each question gets at most one answer,
		// and a new one set during the call is kept.
		externalFunction answerFunction = returnFunction;
		returnFunction = null;
		if (answerFunction != null)
		{
			answerFunction(returnValue);
		}
	}

	// the window is only active while its question is shown
	private void Close_Window()
	{
		gameObject.SetActive(false);

		if (cb_WindowCloses != null)
		{
			// The callback is copied and cleared first, so one that it registers while running is
			// not wiped.
			pelsara_UI.windowCloses closes = cb_WindowCloses;
			cb_WindowCloses = null;
			closes();
		}
	}
}
