/*
 * Keeps the event system's selection on one of a set of buttons. Each frame, unless paused, it
 * checks whether the currently selected object is one of the listed, active buttons. If none is
 * found for a few frames in a row, it selects the start button instead. The pause methods just set
 * the flag that skips this check.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MelriVia
{
    public class pelsara_Button_Handler : MonoBehaviour
    {
        [System.NonSerialized]
        public bool pause = false;

        public GameObject[] buttons;
        public GameObject startButton;
        public float buttonCheckTime = 0.5f;
        int framesToWait;

        private void OnEnable()
        {
            // Each enable gives a three-frame grace period before focus can be forced back.
            framesToWait = 3;
        }

        private void Update()
        {
            bool found = false;

            if (pause)
            {
                return;
            }

            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i] == EventSystem.current.currentSelectedGameObject && buttons[i].activeSelf)
                {
                    framesToWait = 3;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                // Counts down only on frames with no match. From 3, the third such frame reaches 0
                // and selects the start button, and then ten more frames must pass before the next
                // forced reselect.
                if (--framesToWait < 1)
                {
                    framesToWait = 10;
                    pelsara_UI.instance.Set_Selected_Button(startButton);
                }
            }
        }

        public void Pause_Handler()
        {
            pause = true;
        }

        public void Resume_Handler()
        {
            pause = false;
        }

        public void Set_Pause_Status(bool isPaused)
        {
            pause = isPaused;
        }

        public void Set_Button_To_Default()
        {
            pelsara_UI_Manager.instance.Set_Selected_Button(startButton);
        }
    }
}
