/*
 * Shows a leaderboard window whose text rows are filled from the shared pelsara_Leaderboards data.
 * Opening either asks the Oculus platform interface for boards, if it is initialized, or loads a
 * local board. Update redraws the rows only when new data is flagged, and a back button or Escape
 * starts closing. Closing goes through the panel's Panel_Hide when a panel is set, and once that
 * panel is no longer active, Close_Window deactivates the window and runs its close callback.
 */
using UnityEngine;
using UnityEngine.UI;

using MelriVia;

public class pelsara_Window_Leaderboards : MonoBehaviour
{
	public static pelsara_Window_Leaderboards instance;
	public pelsara_UI_Panel mainUIPanel;
	public GameObject mainGameObject;

	public pelsara_UI.windowCloses cb_WindowCloses;

	public Text textBoardName;
	public Text[] textRows;
	public Text textEmpty;

	private void Awake()
	{
		instance = this;
	}

	//gets the current board ready, false if it can't be shown
	public bool Show_Leaderboard()
	{
		if (pelsara_OculusPlatformInterface.isInitialized)
		{
			return pelsara_OculusPlatformInterface.Initiate_Leaderboards();
		}

		pelsara_Leaderboards.instance.Load_Local_Board();
		return true;
	}

	private void Update()
	{
		pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
		pelsara_UI.windowIsOpen = true;

		if (pelsara_Leaderboards.instance.newLeaderboardData)
		{
			// The flag is cleared before redrawing so each batch of data is drawn only once.
			pelsara_Leaderboards.instance.newLeaderboardData = false;
			Update_Rows();
		}

		if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed ||
			Input.GetKeyUp(KeyCode.Escape))
		{
			Button_Close();
		}

		if (instance.mainUIPanel != null && !instance.mainUIPanel.mainPanel.activeSelf)
		{
			Close_Window();
		}
	}

	private void Update_Rows()
	{
		pelsara_Leaderboards boards = pelsara_Leaderboards.instance;
		textBoardName.text = boards.leaderBoardnames[boards.currentLeaderBoard];
		textEmpty.enabled = boards.numLeaderboardEntries == 0;

		for (int i = 0; i < textRows.Length; i++)
		{
			// The rows show a slice that starts at currentLeaderBoardIndex; for example, index 10
			// with 5 rows shows entries 10 to 14, and any row past numLeaderboardEntries is
			// blanked.
			int entry = boards.currentLeaderBoardIndex + i;
			textRows[i].text = entry < boards.numLeaderboardEntries
				? boards.leaderBoardEntries[entry].serialPlayerRank + ". " + boards.leaderBoardEntries[entry].playerName + "  " + boards.leaderBoardEntries[entry].playerScore
				: "";
		}
	}

	public void Button_Close()
	{
		Hide_Window();
		pelsara_UI.instance.Play_Button_Sound();
	}

	public static void Show_Window()
	{
		instance.mainGameObject.SetActive(true);
	}

	public static void Hide_Window()
	{
		// A panel that is already closing ignores further close requests.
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
			// The callback is cleared after it runs, so it fires only once.
			cb_WindowCloses = null;
		}
	}
}
