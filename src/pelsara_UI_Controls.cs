/*
 * Runs the controls window. While the window is active, it marks a window as open each frame and
 * mirrors VR mode into the laser pointer's visibility. A back input hides it: through the panel's
 * own hide when a panel is assigned, otherwise directly. Once the panel's main object goes
 * inactive, Close_Window deactivates the root and fires the pending close callback once. The
 * controller image is chosen for the current hardware platform.
 */
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// NOTE: This script HEAVILY relies on pelsara_UI.cs for assignments and functionality. If it is missing, data management will NOT work as expected.
/// </summary>
public class PELSARA_UI_Controls : MonoBehaviour
{
    public static PELSARA_UI_Controls instance;

    public MelriVia.pelsara_UI_Panel mainUIPanel;
    public GameObject mainGameObject;
    /// <summary>
    /// One-shot callback: Close_Window invokes it and then clears it, so callers must assign it
    /// again for each opening.
    /// </summary>
    public pelsara_UI.windowCloses cb_WindowCloses;

    public Image imageContoller;
    public MelriVia.pelsara_Data_Icon_UI platformIconsControllerDefault;
    public MelriVia.pelsara_Data_Icon_UI[] platformIconsController;

    #region Main Functions

    void Awake()
    {
        instance = this;
        Update_Sprites_For_Platform();
    }

    void Update()
    {
        MelriVia.pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = MelriVia.pelsara_Variables.vrMode;
        pelsara_UI.windowIsOpen = true;

        // GetKeyUp fires on the frame Escape is released. During a recursive in-game-menu close
        // the window still hides, but the button sound is skipped.
        if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape) || PELSARA_UI_InGame_Menu.closeInGameMenuRecursively == true)
        {
            Button_Close();

            if (PELSARA_UI_InGame_Menu.closeInGameMenuRecursively == false)
                Play_Sound();
        }

        // Closing is detected by the panel's main object no longer being active, which finishes
        // the hide started by Button_Close.
        if (instance.mainUIPanel != null && !instance.mainUIPanel.mainPanel.activeSelf)
            Close_Window();
    }

    #endregion

    #region Input Management

    public void Button_Close()
    {
        Hide_Window();
    }

    #endregion

    #region Data Management

    /// <summary>
    /// Shows this window.
    /// </summary>
    public static void Show_Window()
    {
        // Dereferences instance without a check, so this window's Awake must have run at least
        // once.
        if (!instance.mainGameObject.activeSelf)
        {
            instance.mainGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides this window.
    /// </summary>
    public static void Hide_Window()
    {
        // Returns while the panel is already closing, so repeated back presses don't restart its
        // hide.
        if (instance.mainUIPanel != null)
            if (instance.mainUIPanel.panelClosing)
                return;

        if (instance.mainUIPanel != null)
            instance.mainUIPanel.Panel_Hide();
        else
            instance.Close_Window();
    }
    #endregion

    /// <summary>
    /// Closes the window.
    /// </summary>
    private void Close_Window()
    {
        mainGameObject.SetActive(false);

        if (cb_WindowCloses != null)
        {
            cb_WindowCloses();
            cb_WindowCloses = null;
        }
    }
    

    #region Sound Management

    void Play_Sound()
    {
        pelsara_UI.instance.Play_Button_Sound();
    }
    #endregion

    #region General Methods

    /// <summary>
    /// The default sprite is set first, and the first platform entry matching the current platform
    /// replaces it; with no match, the default stays.
    /// </summary>
    public void Update_Sprites_For_Platform()
    {
        if(imageContoller != null)
        {
            imageContoller.sprite = platformIconsControllerDefault.mainSprite;

            for (int i = 0; i < platformIconsController.Length; i++)
            {
                if (platformIconsController[i].platform == pelsara_Manager_Hardware_Platforms.currentPlatform.platform)
                {
                    imageContoller.sprite = platformIconsController[i].mainSprite;
                    break;
                }
            }
        }
    }

    #endregion
}
