/*
 * Pops up a points-earned message. Points_Earned sets the text, plays a chime if the source is
 * idle and shows the panel. Window_Opens restarts the countdown and the particles, and Update
 * clears the particles, hides the panel and disables itself when time runs out.
 */
using TMPro;
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Window_Points : pelsara_Window
    {
        public   static pelsara_Window_Points instance;
        public   TextMeshProUGUI mainText;
        public   ParticleSystem  mainSystem;
        public   AudioSource     mainAudio;
        public   AudioClip       mainAudioClip;
        public   float           audioVolumeAdjustment = 1;

        /// <summary>
        /// Fixed display time; because it is private and not serialized, it cannot be tuned in the
        /// inspector.
        /// </summary>
        private  float           timeToShow = 2.5f;
        private  float           timer = 3f;
        private  string          strPlusSign = "+";
        private  string          strPointsEarned = " Points Earned!";

        private void Awake()
        {
            instance = this;
        }
        
        private void Update()
        {
            // Ticks only while the component is enabled, which Window_Opens sets and expiry
            // clears.
            timer -= pelsara_Time.deltaTimeGamePlay;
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
            instance = null;
        }

        public override void Window_Opens()
        {
            timer = timeToShow;
            enabled                                     = true;
            if (mainSystem != null)
            {
                mainSystem.Play();
            }
        }

        public static void Points_Earned                (int points)
        {
            // Zero or negative amounts show nothing.
            if (instance != null && points > 0)
            {
                if (instance.mainAudio != null && instance.mainAudio.isPlaying == false && instance.mainAudioClip != null)
                {
                    instance.mainAudio.PlayOneShot(instance.mainAudioClip, pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment);
                }
                // For 150 points the text reads +150 Points Earned!
                instance.mainText.text                  = instance.strPlusSign + points.ToString() + instance.strPointsEarned;
                instance.mainPanelScript.Panel_Show();
            }
        }
    }
}
