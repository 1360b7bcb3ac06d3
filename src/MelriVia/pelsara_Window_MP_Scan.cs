/*
 * Drives the on-screen indicator for a special ability. It is a single window that keeps the
 * current ability's settings in static fields, shows the ability's icon and remaining-use count,
 * and plays particles and sounds as the ability becomes available, starts or stops. The static
 * methods reach the live window through instance, which Awake sets and OnDestroy clears. Without a
 * window, they either do nothing or only update the static settings.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia
{
    public class pelsara_Window_MP_Scan : pelsara_Window
    {
        public   static  pelsara_Window_MP_Scan                   instance;
        public           ParticleSystem mainSystem;
        public           AudioSource mainAudio;
        public           AudioClip   mainAudioClip;
        public           TextMeshProUGUI mainText;
        public           float       audioVolumeAdjustment = 1;
        public           Image         abilitySprite;

        public static    bool             abilityActive                     = false;
        public static    pelsara_Data_SpecialAbility currentAbility = null;
        public static    float            timeBeforeNewAbilityEarned = 45f;
        public static    int              maxAbilityCount = 5;
        /// <summary>
        /// Reusable text buffers: the one or two leading characters are overwritten in place with
        /// the count's digits before being handed to the text component.
        /// </summary>
        private          string           strSingle = "1 Use Available";
        private          char[]           strMultiple = "9 Use Available".ToCharArray();
        private          char[]           strMultiple2 = "99 Use Available".ToCharArray();


        private void Awake()
        {
            instance                                    = this;
        }

        private void OnDestroy()
        {
            instance                                    = null;
        }

        /// <summary>
        /// Stops and clears the particles, hides the panel and disables this component;
        /// Window_Opens re-enables it and restarts the particles.
        /// </summary>
        public void No_Abilities_Left()
        {
            if (mainSystem != null)
            {
                mainSystem.Stop();
                mainSystem.Clear();
            }
            mainPanelScript.Panel_Hide();
            enabled                                     = false;
        }

        public override void Window_Opens()
        {
            enabled                                     = true;
            if (mainSystem != null)
            {
                mainSystem.Play();
            }
        }

        public static void Set_Ability(pelsara_Data_SpecialAbility ability)
        {
            // Only a different ability resets the use count and hides the window, and only when
            // the counter object exists; passing the same ability again keeps the count but still
            // clears abilityActive and reloads the timing values.
            if (currentAbility != ability && pelsara_RCAC_MP.instance != null)
            {
                pelsara_RCAC_MP.instance.Reset_Ability_Count();
                if (instance != null)
                {
                    instance.No_Abilities_Left();
                }
            }
            currentAbility                              = ability;
            abilityActive                               = false;
            timeBeforeNewAbilityEarned                  = ability.timeToEarn;
            maxAbilityCount                             = ability.maxCount;

            // The static settings above are stored even without a window; only the icon needs a
            // live instance.
            if (instance == null) return;
            instance.abilitySprite.sprite               = ability.icon;
        }

        public static void Start_Ability()
        {
            // Plays only when the source is silent, so the start sound is skipped rather than
            // overlapped; volume is the global sound volume times this window's adjustment, e.g.
            // 0.8 × 1 = 0.8.
            if (instance != null && instance.mainAudio != null && instance.mainAudio.isPlaying == false && currentAbility != null && currentAbility.audioStart != null)
            {
                instance.mainAudio.PlayOneShot(currentAbility.audioStart, pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment);
            }
        }

        public static void Stop_Ability()
        {
            // Same rules as Start_Ability, using the ability's end sound.
            if (instance != null && instance.mainAudio != null && instance.mainAudio.isPlaying == false && currentAbility != null && currentAbility.audioEnd != null)
            {
                instance.mainAudio.PlayOneShot(currentAbility.audioEnd, pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment);
            }
        }

        public static void Set_Ability_Count(int count)
        {
            if (instance == null) return;
            // Count 7 gives "7 Use Available" by copying the first character of charArray into the
            // buffer. The default branch covers 0, negatives and 10 or more. It copies two
            // characters, so 12 gives "12 Use Available".
            switch (count)
            {
                case 1:
                    instance.mainText.text                  = instance.strSingle;
                    return;
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    pelsara_Main_Game.instance.Set_Character_Array_To_Int(count);
                    instance.strMultiple[0]                 = pelsara_Main_Game.instance.charArray[0];
                    instance.mainText.SetCharArray(instance.strMultiple);
                    return;
                default:
                    pelsara_Main_Game.instance.Set_Character_Array_To_Int(count);
                    instance.strMultiple2[0]                = pelsara_Main_Game.instance.charArray[0];
                    instance.strMultiple2[1]                = pelsara_Main_Game.instance.charArray[1];
                    instance.mainText.SetCharArray(instance.strMultiple2);
                    return;
            }
        }
        public static void Ability_Available()
        {
            if (instance == null) return;
            if (instance.mainAudio != null && instance.mainAudio.isPlaying == false && instance.mainAudioClip != null)
            {
                instance.mainAudio.PlayOneShot(instance.mainAudioClip, pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment);
            }
            // If the panel is already open, only the particles are restarted; otherwise the panel
            // is shown.
            if (instance.mainPanelScript.Is_Panel_Open())
            {
                if (instance.mainSystem != null)
                {
                    instance.mainSystem.Play();
                }
                return;
            }
            instance.mainPanelScript.Panel_Show();
        }
    }
}
