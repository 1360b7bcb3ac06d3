/*
 * Runs the end-of-round multiplayer awards window. When it opens, a coroutine steps through each
 * award bit earned this round, showing its icon, text and sound for three seconds or until
 * skipped. It then switches to a combat-token summary and hides the panel. The close button and
 * back inputs share the coroutine handle and flags, so they can skip ahead, close, or stop the
 * sequence early. Closing hands over to the in-game scoreboard.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia
{
    public class pelsara_Window_MP_Awards : pelsara_Window
    {
        public static pelsara_Window_MP_Awards instance;
        public   Image                              awardImage;
        public   Text                               mainText;
        public   Text                               headerText;
        public   AudioSource                        mainAudio;
        public   GameObject                         closeButton;


        public   Text                               ctHeader;
        public   Text                               ctEarnedThisRound;    
        public   Text                               ctPointsToNextToken;
        public   Text                               ctCurrentAmount;
        public   Image                              ctLogo;

        /// <summary>
        /// Token total recorded before the round; the summary subtracts it from the current total
        /// to get the tokens earned.
        /// </summary>
        public static int combatTokensAtStart;

        /// <summary>
        /// Bit of the award now on screen, or -1 when none is; the coroutine loops while it is not
        /// -1.
        /// </summary>
        private int                                 bitField = -1;
        /// <summary>
        /// Set once the token summary is up, so the close button then closes the window instead of
        /// skipping.
        /// </summary>
        private bool                                lastItem;
        private bool                                skip;
        private Coroutine                           awardsRoutine;

        private void Awake()
        {
            instance                                    = this;
        }

        private void Update()
        {
            if (!mainPanelScript.mainPanel.activeSelf) return;
            pelsara_VR_Laser_Pointer.needToShowVrLaserPointer = pelsara_Variables.vrMode;
            pelsara_UI.windowIsOpen             = true;
            // A back input stops the sequence and hides the panel at once; the flags are cleared
            // so one press is not handled twice.
            if (pelsara_GlobalVariables.controllerButtonBPressed || pelsara_GlobalVariables.inputVRBackPressed || Input.GetKeyUp(KeyCode.Escape))
            {
                pelsara_GlobalVariables.controllerButtonBPressed = false;
                pelsara_GlobalVariables.inputVRBackPressed       = false;  
                if (awardsRoutine != null) StopCoroutine(awardsRoutine);
                mainPanelScript.Panel_Hide();
            }
        }

        private void OnDestroy()
        {
            instance = null;
        }

        public void Button_Close()
        {
            // During the award sequence a press only sets skip, which the coroutine reads on its
            // next frame to move to the next award. After the summary appears, a press closes the
            // window, unless the panel is already closing.
            if (lastItem)
            {
                lastItem = false;
                if (mainPanelScript.panelClosing == true) return;
                pelsara_UI.inMenu = false;
                pelsara_UI.instance.Hide_Mouse();
                if (awardsRoutine != null) StopCoroutine(awardsRoutine);
                mainPanelScript.Panel_Hide();
                pelsara_UI.instance.Play_Button_Sound();
                return;
            }
            skip = true;
        }

        /// <summary>
        /// Resets the skip and summary state and hides the token texts before showing the panel, so
        /// a reopened window starts again from the first award.
        /// </summary>
        public void Show_Awards()
        {
            lastItem                                    = false;
            skip                                        = false;
            ctCurrentAmount.enabled                     = false;
            ctEarnedThisRound.enabled                   = false;
            ctHeader.enabled                            = false;
            ctPointsToNextToken.enabled                 = false;
            ctLogo.enabled                              = false;
            mainPanelScript.Panel_Show();
        }

        public override void Window_Opens()
        {
            pelsara_UI.instance.Set_Selected_Button(closeButton);
            awardsRoutine = StartCoroutine(Show_Awards_Earned());
        }

        public override void Window_Closes()
        {
            pelsara_Window_Scoreboard_Ingame.Show_Scoreboard();
        }

        private IEnumerator Show_Awards_Earned()
        {
            // Example: 7 tokens now and 5 at the start gives 2 earned.
            int ctTokensEarned = pelsara_GlobalVariables.combatTokens - combatTokensAtStart;
            float timer                                 = 3f;
            if (pelsara_RCAC_MP.instance != null && pelsara_RCAC_MP.instance.awardsEarnedThisRound > 0)
            {
                mainText.enabled                            = true;
                headerText.enabled                          = true;
                awardImage.enabled                          = true;
                Set_Award(1);
                // Each step clears the shown bit from the round's awards, then Set_Award rescans
                // from that bit, so it lands on the next higher earned award. With awards 10 (bits
                // 2 and 8), bit 2 shows first, then bit 8; after that the scan finds nothing and
                // the loop ends.
                while (bitField > -1)
                {
                    timer                                   -= pelsara_Main_Game.deltaTimeRealTime;
                    if (timer <= 0f || skip)
                    {
                        skip                                = false;  
                        pelsara_RCAC_MP.instance.awardsEarnedThisRound = pelsara_RCAC_MP.instance.awardsEarnedThisRound & (~bitField);
                        Set_Award(bitField);                        
                        timer                               = 3f;
                    }
                    yield return null;
                }
            }

            lastItem                                    = true;
            mainText.enabled                            = false;
            headerText.enabled                          = false;
            awardImage.enabled                          = false;
            ctCurrentAmount.enabled                     = true;
            // The earned line shows only when at least one token was gained.
            ctEarnedThisRound.enabled                   = ctTokensEarned > 0;
            ctHeader.enabled                            = true;
            ctPointsToNextToken.enabled                 = true;
            ctLogo.enabled                              = true;

            ctCurrentAmount.text                        = pelsara_GlobalVariables.combatTokens.ToString();
            ctEarnedThisRound.text                      = ctTokensEarned.ToString() + " earned this round!";
            // With 1800 combat points this reads 700 Points to Next Token.
            ctPointsToNextToken.text                    = (2500 - pelsara_GlobalVariables.combatPoints).ToString() + " Points to Next Token.";

            // The summary stays for three seconds of scaled time, then hides the panel without a
            // button press.
            yield return new WaitForSeconds(3f);
            mainPanelScript.Panel_Hide();
        }

        /// <summary>
        /// Scans upward from startingBit, doubling the bit each step, for the first bit that is set
        /// in the round's awards and also matches an entry in the plane manager's award list. It
        /// shows that award and plays the sound, or leaves bitField at -1 if nothing matches. Set
        /// bits with no list entry are passed over. Once shifted past the top bit the value becomes
        /// zero and matches nothing.
        /// </summary>
        private void Set_Award(int startingBit)
        {
            bitField                                    = -1;
            for (int i = 0, bit = startingBit; i < 256; i++)
            {
                if ((pelsara_RCAC_MP.instance.awardsEarnedThisRound & bit) != 0)
                {
                    for (int j = 0; j < pelsara_Plane_Manager.instance.mpAwards.Length; j++)
                    {
                        if (pelsara_Plane_Manager.instance.mpAwards[j].bitField == bit)
                        {
                            bitField                    = bit;
                            awardImage.sprite           = pelsara_Plane_Manager.instance.mpAwards[j].awardIcon;
                            mainText.text               = pelsara_Plane_Manager.instance.mpAwards[j].description;
                            mainAudio.Play();
                            return;
                        }
                    }
                }
                bit                                     <<= 1;
            }
        }
    }
}
