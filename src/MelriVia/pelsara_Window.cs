/*
 * Base window with empty virtual open and close hooks for subclasses, plus a reference to its
 * panel.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Window : MonoBehaviour
    {
        public pelsara_UI_Panel mainPanelScript;

        public virtual void Window_Opens()
        { }

        public virtual void Window_Closes()
        { }
    }
}
