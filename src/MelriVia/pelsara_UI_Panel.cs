using UnityEngine;

namespace MelriVia
{
    //A window's panel. Shows and hides the panel through its transition and tells the window and its listeners when it opens or closes.
    public class pelsara_UI_Panel : MonoBehaviour
    {
        public delegate void Callback_Window_Open_Complete();

        //Where the VR menus are placed, set every frame by pelsara_UI.
        public static Vector3 uiPanel_Location;
        public static Quaternion uiPanel_Rotation;

        //The panel that is shown and hidden.
        public GameObject mainPanel;
        //Optional transition effect. Without one the panel shows and hides at once.
        public pelsara_Panel_Transition panelTransition;

        public Callback_Window_Open_Complete event_Window_Opens;
        public Callback_Window_Open_Complete event_Window_Closes;

        /// <summary>
        /// Not saved with the scene, so it starts false on every load.
        /// </summary>
        [System.NonSerialized]
        public bool panelClosing;

        private bool panelShown;
        private bool panelPausing;
        private pelsara_Window mainWindow;

        private void Awake()
        {
            mainWindow = GetComponentInParent<pelsara_Window>();
            if (panelTransition != null)
                panelTransition.on_Transition_Complete.AddListener(Transition_Complete);
        }

        //The panel shows whenever its object becomes active.
        private void OnEnable()
        {
            Panel_Show();
        }

        private void OnDisable()
        {
            // Resetting here lets the next OnEnable run a full show again, with its transition and
            // open report.
            panelShown = false;
            panelClosing = false;
        }

        public bool Is_Panel_Open()
        {
            // A panel still running its hide transition already counts as closed.
            return panelShown && !panelClosing;
        }

        //Shows the panel, and the window it sits in if that is closed.
        public void Panel_Show()
        {
            // Showing cancels a hide that is under way, so that hide's late completion stops at
            // the panelClosing check in Transition_Complete.
            panelClosing = false;
            panelPausing = false;
            mainPanel.SetActive(true);
            // Parents are switched on from the nearest one upward, stopping as soon as the panel
            // is active in the hierarchy.
            for (Transform t = mainPanel.transform.parent; t != null && !mainPanel.activeInHierarchy; t = t.parent)
                t.gameObject.SetActive(true);

            if (panelShown || !mainPanel.activeInHierarchy)
                return;

            // Set before the transition starts: with no transition the open callbacks run at once
            // and may call back in here.
            panelShown = true;
            if (panelTransition != null)
                panelTransition.Start_Showing();
            else
                Transition_Complete(true);
        }

        //Hides the panel and tells the listeners when it has closed.
        public void Panel_Hide()
        {
            Start_Hiding(false);
        }

        //Hides the panel while a sub window is open: no close is reported.
        public void Panel_Pause()
        {
            Start_Hiding(true);
        }

        /// <summary>
        /// Hides at once and reports no close.
        /// </summary>
        public void Panel_Hide_Immediately()
        {
            if (panelTransition != null)
                panelTransition.Update_For_Status(pelsara_Panel_Transition.Transition_Status.Hidden);
            mainPanel.SetActive(false);
            panelShown = false;
            panelClosing = false;
            panelPausing = false;
        }

        private void Start_Hiding(bool pausing)
        {
            // Only one hide runs at a time: a Hide or Pause during a close is ignored and does not
            // change how that close ends.
            if (panelClosing || !panelShown)
                return;

            panelClosing = true;
            panelPausing = pausing;

            if (panelTransition != null)
                panelTransition.Start_Hiding();
            else
                Transition_Complete(false);
        }

        private void Transition_Complete(bool isShowing)
        {
            if (isShowing)
            {
                if (mainWindow != null) mainWindow.Window_Opens();
                if (event_Window_Opens != null) event_Window_Opens();
                return;
            }

            if (!panelClosing)
                return;

            // Read first, because Panel_Hide_Immediately clears panelPausing.
            bool reportClose = !panelPausing;
            Panel_Hide_Immediately();
            if (reportClose && mainWindow != null) mainWindow.Window_Closes();
            if (reportClose && event_Window_Closes != null) event_Window_Closes();
        }
    }
}
