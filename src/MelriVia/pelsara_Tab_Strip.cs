/*
 * Cycles through a ring of UI panels when a tab-left or tab-right input flag is set, and moves an
 * effect along with the selected tab.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Tab_Strip : MonoBehaviour
    {

        private int currentTab = 0;
        private int nextTab;
        private int previousTab;

        /// <summary>
        /// effectScript is indexed with the same tab numbers as panels, so it needs at least as
        /// many entries.
        /// </summary>
        public pelsara_UI_Panel[] panels;
        public pelsara_Element_Effect_Handler[] effectScript;

        public void Process_Input()
        {
            // The input flag is consumed here so one press moves exactly one tab; an empty panels
            // array ignores the press and leaves the flag set.
            if (pelsara_Variables.uiTabRightPressed && panels.Length > 0)
            {
                pelsara_Variables.uiTabRightPressed = false;

                previousTab = currentTab;
                // Wraps past the end: with 3 panels at tab 2, the tab becomes 3, which is not
                // below 3, so the next tab is 0.
                nextTab = (currentTab = currentTab + 1) < panels.Length ? currentTab : 0;

                // The next panel's Panel_Show is handed to the outgoing panel as its
                // event_Window_Closes callback before that panel is hidden.
                panels[previousTab].event_Window_Closes = panels[nextTab].Panel_Show;
                panels[previousTab].Panel_Hide();

                currentTab = nextTab;
                effectScript[previousTab].End_Effect();
                effectScript[currentTab].Start_Effect();
            }

            if (pelsara_Variables.uiTabLeftPressed && panels.Length > 0)
            {
                pelsara_Variables.uiTabLeftPressed = false;

                previousTab = currentTab;
                // Wraps below zero: with 3 panels at tab 0, the tab becomes -1, so the next tab is
                // 2.
                nextTab = (currentTab = currentTab - 1) > -1 ? currentTab : panels.Length - 1;

                panels[previousTab].event_Window_Closes = panels[nextTab].Panel_Show;
                panels[previousTab].Panel_Hide();

                currentTab = nextTab;
                effectScript[previousTab].End_Effect();
                effectScript[currentTab].Start_Effect();
            }
        }
    }
}
