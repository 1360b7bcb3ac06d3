/*
 * Scene-persistent UI coordinator holding per-frame UI state. It routes button selection to the
 * EventSystem, allowing at most one laser-pointer selection per frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelriVia
{
    public class pelsara_UI_Manager : MonoBehaviour
    {
        public static pelsara_UI_Manager instance;

        public AnimationCurve uiPanelCurve;

        public delegate void CB_Camera_Pos_Ready();
        public CB_Camera_Pos_Ready event_Camera_Position_Ready;

        public static bool showLaserPointer = false;
        public static int windowOpen;

        private bool laserPointerSelectedThisFrame, needToPauseGameplay;

        private int currentOpenWindows;

        /// <summary>
        /// Values act as bit flags: UI is 0, Gameplay is 1 and MainMenu is 2, so OR-ing in UI adds
        /// nothing.
        /// </summary>
        public enum UI_Window_Type
        {
            UI = 0,
            Gameplay,
            MainMenu = 1 << 1
        }

        private void Awake()
        {
            // Each Awake overwrites instance; DontDestroyOnLoad then keeps this object alive
            // across scene loads.
            instance = this;
            DontDestroyOnLoad(instance.gameObject);
        }

        /// <summary>
        /// Clears the per-frame flags after the frame's updates, so these values only cover calls
        /// made within one frame.
        /// </summary>
        private void LateUpdate()
        {
            currentOpenWindows = 0;
            laserPointerSelectedThisFrame = false;
            needToPauseGameplay = false;
        }

        public void Set_Selected_Button(GameObject newButton)
        {
            EventSystem.current.SetSelectedGameObject(newButton);
        }

        /// <summary>
        /// The first laser-pointer call in a frame wins, and later calls are ignored until
        /// LateUpdate resets the flag. Re-targeting the already-selected object still uses up the
        /// frame's selection without calling SetSelectedGameObject again.
        /// </summary>
        public void Set_Selected_Button_From_VR_Laser_Pointer(GameObject newButton)
        {
            if (laserPointerSelectedThisFrame) return;

            if (EventSystem.current.currentSelectedGameObject == newButton)
            {
                laserPointerSelectedThisFrame = true;
                return;
            }
            
            EventSystem.current.SetSelectedGameObject(newButton);
            laserPointerSelectedThisFrame = true;
        }
        

        public void Window_Type_Open(UI_Window_Type windowType)
        {
            // Accumulates window types for the frame as a bitwise OR.
            currentOpenWindows |= (int)windowType;
        }
        public void Shoud_Pause_Gameplay(bool needToPause)
        {
            // OR-ed in, so one true request in a frame keeps the flag true until LateUpdate clears
            // it.
            needToPauseGameplay |= needToPause;
        }
    }
}
