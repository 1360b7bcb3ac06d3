/*
 * Shows a promotion banner. Promoted sets the image to the sprite for the current multiplayer
 * rank, plays the clip if the source is idle and shows the panel. Window_Opens then starts the
 * countdown and the particles, and Update clears them, hides the panel and disables itself when
 * time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia
{
    public class pelsara_Window_Promotion : pelsara_Window
    {
        public   static pelsara_Window_Promotion instance;
        public   ParticleSystem mainSystem;
        public   AudioSource mainAudio;
        public   AudioClip   mainAudioClip;
        public   Image       mainImage;
        public   float       timeToShow = 2f;
        public   float       audioVolumeAdjustment = 1;

        public   float       vrMultiplier = 1;

        private  float       timer = 3f;

        private void Awake()
        {
            instance                                    = this;
            // Replaces any inspector value at load, so VR playback uses three times the scaled
            // volume.
            vrMultiplier                                = 3;
        }

        private void Update()
        {
            // Counts gameplay time down from timeToShow, which is 2 seconds unless set otherwise.
            timer                                       -= pelsara_Time.deltaTimeGamePlay;
            if (timer <= 0f)
            {
                if (mainSystem != null)
                {
                    mainSystem.Stop();
                    mainSystem.Clear();
                }
                mainPanelScript.Panel_Hide();
                enabled = false;
            }
        }

        private void OnDestroy()
        {
            instance                                    = null;
        }

        public override void Window_Opens()
        {
            timer                                       = timeToShow;
            enabled                                     = true;
            if (mainSystem != null)
            {
                mainSystem.Play();
            }
        }

        public static void Promoted()
        {
            if (instance == null) return;
            // mpRank is used directly as an index, so it must fall within the rankSprites array.
            instance.mainImage.sprite                   = pelsara_UI.instance.rankSprites[pelsara_MP.mpRank];
            if (instance.mainAudio != null && instance.mainAudio.isPlaying == false && instance.mainAudioClip != null)
            {
                instance.mainAudio.PlayOneShot(instance.mainAudioClip, pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment * (pelsara_Variables.vrMode ? instance.vrMultiplier : 1f));
            }
            instance.mainPanelScript.Panel_Show();
        }
    }
}
