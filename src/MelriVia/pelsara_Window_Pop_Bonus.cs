/*
 * Tracks a chain of balloon pops as a timed bonus meter. Each Balloon_Popped pays out the current
 * bonus, plays the level's voice line and moves to the next entry of events, which sets the next
 * bonus and the time allowed to reach it. Update slides the marker image from startX toward endX
 * as that time runs down, and drops back to level 0 when it expires. The state lives on the
 * instance and is reached through the static instance and the shared currentEvent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia
{
    public class pelsara_Window_Pop_Bonus : pelsara_Window
    {
        public   static  pelsara_Window_Pop_Bonus instance;
        public           TextMeshProUGUI mainText;
        public           Image mainImage;
        public           Image backgroundBarImage;
        public           float startX;
        public           float endX;
        [System.Serializable]
        public           class Pop_Event
        {
            public                 int level;
            public                 AudioClip voToPlay;
            public                 int bonusPoints;
            public                 float timeToAchieve;
        }
        public           Pop_Event[] events;
        public           AudioSource        mainAudio;
        public           float       audioVolumeAdjustment = 1;

        private          float       vrMultiplier = 1;

        private static   Pop_Event   currentEvent;
        private          Vector3     startPostion;
        private          int         currentLevel;
        private          int         currentBonusPoints;
        private          int         chargeUpBonus;
        private          float       timer;
        private          float       invTimeForPoints;
        private          float       barXRange;

        private const string strBonus = "Bonus: ";

        private void Awake()
        {
            instance = this;
            // events must hold at least one entry; level 0 maps to events[0].
            currentEvent = instance.events[0];
            startPostion = mainImage.rectTransform.localPosition;
            barXRange = startX - endX;
            mainImage.enabled = false;
            mainText.enabled = false;
            backgroundBarImage.enabled = false;
            vrMultiplier = 3;
        }

        private void Update()
        {
            if (currentLevel > 0)
            {
                timer -= pelsara_Time.deltaTimeGamePlay;
                if (timer <= 0f)
                {
                    // On expiry the charge-up bonus survives only if the chain was at level 1;
                    // from level 2 up it is reset to 0.
                    instance.chargeUpBonus = currentLevel == 1 ? instance.chargeUpBonus : 0;
                    currentLevel = 0;
                    currentBonusPoints = 0;
                    currentEvent = instance.events[0];
                    instance.mainImage.enabled = false;
                    instance.mainText.enabled = false;
                    return;
                }

                // The marker's x runs linearly from startX at the full time to endX at zero. With
                // startX 100, endX 0, a 2-second limit and 0.5 seconds left, x is 25.
                startPostion.x = endX + barXRange * (timer * invTimeForPoints);
                mainImage.rectTransform.localPosition = startPostion;
            }    
        }

        private void OnDestroy()
        {
            currentEvent = null;
            instance = null;
        }

        public static  void            Balloon_Popped()
        {
            if (instance == null) return;
            pelsara_BallonModeController.points += instance.currentBonusPoints;
            pelsara_Window_Points.Points_Earned(instance.currentBonusPoints);
            if (currentEvent.voToPlay != null && instance.mainAudio != null)
            {
                instance.mainAudio.PlayOneShot(currentEvent.voToPlay, pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment * (pelsara_Variables.vrMode ? instance.vrMultiplier : 1f));
            }

            // Charge-up grows by 5 on each pop made at level 0, so it carries from one chain into
            // the next.
            instance.chargeUpBonus                      = instance.currentLevel < 1 ? instance.chargeUpBonus + 5 : instance.chargeUpBonus;
            // Example with three events worth 0, 10 and 20 points: the first pop pays 0 and sets
            // charge 5 and bonus 15. The second pays 15 and sets bonus 25. The third pays 25 and
            // wraps to level 0 with bonus 5, hiding the marker.
            instance.currentLevel                       = ++instance.currentLevel < instance.events.Length ? instance.currentLevel : 0;
            currentEvent                                = instance.events[instance.currentLevel];
            instance.currentBonusPoints                 = currentEvent.bonusPoints + instance.chargeUpBonus;
            instance.mainText.text                      = strBonus + instance.currentBonusPoints.ToString();
            instance.startPostion.x                     = instance.startX;
            instance.mainImage.rectTransform.localPosition = instance.startPostion;
            instance.timer                              = currentEvent.timeToAchieve;
            instance.invTimeForPoints                   = 1f / instance.timer;
            instance.mainImage.enabled                  = instance.currentLevel > 0;
            instance.mainText.enabled                   = instance.currentLevel > 0;
        }

        /// <summary>
        /// Show_Bar and Gameplay_Ended do not check instance, so they need the window to exist.
        /// </summary>
        public static void Show_Bar()
        {
            instance.backgroundBarImage.enabled = true;
        }

        public static void Gameplay_Ended()
        {
            // Resets the level and bonus as an expiry does, but leaves the charge-up bonus and the
            // background bar as they are.
            instance.currentLevel = 0;
            instance.currentBonusPoints = 0;
            currentEvent = instance.events[0];
            instance.mainImage.enabled = false;
            instance.mainText.enabled = false;
        }
    }
}
