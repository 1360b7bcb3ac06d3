/*
 * Shows a missile-lock warning for a set time. Missile_Lock_Detected raises a static flag, plays
 * the alert and shows the panel; Window_Opens starts the countdown; Update hides the panel and
 * disables itself when the countdown runs out. The flag drops when the window closes or the
 * component is disabled or destroyed.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Window_Missile_Lock : pelsara_Window
    {
        public   static  pelsara_Window_Missile_Lock instance;
        public           float timeToShow = 2f;
        public           AudioSource mainAudio;
        public           AudioClip mainAudioClip;
        public           float audioVolumeAdjustment = 1f;
        public           static bool isActive;
        public           float vrMultiplier = 1;

        private          float timer = 3f;

        private void Awake()
        {
            instance                                    = this;
            // Replaces any inspector value at load, so VR alerts play at three times the scaled
            // volume.
            vrMultiplier                                = 3;
        }

        private void OnDisable()
        {
            isActive                                    = false;
        }

        private void OnDestroy()
        {
            isActive                                    = false;
            instance                                    = null;
        }

        private void Update()
        {
            // Counts down gameplay time from timeToShow, which is 2 seconds by default.
            timer                                       -= pelsara_Time.deltaTimeGamePlay;
            if (timer <= 0f)
            {
                enabled                                 = false;
                mainPanelScript.Panel_Hide();
            }
        }

        public override void Window_Closes()
        {
            isActive                                    = false;
        }

        public override void Window_Opens()
        {
            timer                                       = timeToShow;
            enabled                                     = true;
        }

        public static void Missile_Lock_Detected()
        {
            if (instance == null) return;
            isActive                                    = true;
            if (instance.mainAudio != null && instance.mainAudio.isPlaying == false && instance.mainAudioClip != null)
            {
                // Example: sound volume 0.5 and adjustment 1 give a volume of 0.5 outside VR and
                // 1.5 in VR.
                instance.mainAudio.PlayOneShot(instance.mainAudioClip, pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment * (pelsara_Variables.vrMode ? instance.vrMultiplier : 1f));
            }
            instance.mainPanelScript.Panel_Show();
        }
    }
}
