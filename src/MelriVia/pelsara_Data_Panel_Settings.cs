/*
 * Holds per-panel options as a ScriptableObject asset: panel and canvas visibility at start and on
 * close, open and close transition speeds, and camera, pointer and pause flags.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia
{
    public class pelsara_Data_Panel_Settings : ScriptableObject
    {
        public bool hidePanelAtStart = true;
        public bool hidePanelOnClose = true;
        public bool canvasActiveAtStart;
        public bool canvasFollowPlayerCamera;
        public bool hideCanvasOnClose;
        public float transitionSpeedOpen = 2;
        public float transitionSpeedClose = 2;
        public bool moveToCameraOnOpen;
        public bool showLaserPointer;
        public bool shouldPauseGameplay;
    }
}
