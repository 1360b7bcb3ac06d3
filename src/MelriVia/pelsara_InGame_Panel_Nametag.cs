/*
 * Shows a floating name tag above a character. Setup fills in the name, team color and icons, and
 * Show_Panel starts a coroutine that runs about 30 times a second. Each pass decides visibility
 * from the squared camera distance and the team, then rescales and lifts the tag with distance.
 * LateUpdate turns the tag to face the camera while it is in ally range or forced on. Text and
 * icons are toggled only when the computed visibility changes.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace MelriVia
{

    public class pelsara_InGame_Panel_Nametag : pelsara_InGame_Panel
    {
        public Color colorAlly = Color.green;
        public Color colorEnemy = Color.red;
        public SpriteRenderer rankIcon;
        public SpriteRenderer hardwareIcon;
        public SpriteRenderer classIcon;
        public SpriteRenderer iconSpecial;

        
        /// <summary>
        /// Kept so that the special icon stays hidden while the panel is hidden and comes back with
        /// it only if it was set.
        /// </summary>
        bool statusIconSpecial;
        bool isAllyOfLocalPlayer;
        /// <summary>
        /// Last visibility applied to the text and icons; it starts true, so the first hidden
        /// result switches everything off.
        /// </summary>
        bool playerNameTextIsVisible = true;
        Coroutine mainCoRot;


        Vector3 v1;


        void LateUpdate()
        {
            // Uses the ally range for both teams, and reads the distanceToCameraSqr that the
            // coroutine computed last.
            if (distanceToCameraSqr < pelsara_Variables.maxNameTagViewDistanceSqrAlly || forceOn)
            {
                if (pelsara_Variables. mainPlayerCameraTransform == null)
                {
                    return;
                }

                nametagRootObjectTransform.forward = pelsara_Variables. mainPlayerCameraTransform.forward;
            }
        }

        public override void Show_Panel()
        {
            base.Show_Panel();

            // Stops any running loop first, so repeated Show_Panel calls never leave two loops
            // writing the same transform.
            if (mainCoRot != null)
            {
                StopCoroutine(mainCoRot);
            }
                
            mainCoRot = StartCoroutine(Process_Character_Functions());
        }


        IEnumerator Process_Character_Functions()
        {
            while (isEnabled)
            {
                // With no camera the distance becomes infinity, so the tag is hidden unless
                // forceOn is set.
                distanceToCameraSqr = pelsara_Variables. mainPlayerCameraTransform != null ? (nametagRootObjectTransform.position - pelsara_Variables.mainPlayerCameraTransform.position).sqrMagnitude : pelsara_Main_Game.infinity;
                // forceOff overrides everything; otherwise the tag shows when forceOn is set or
                // when the distance is within the range for the character's team.
                panelIsVisible = !forceOff && (forceOn || (isAllyOfLocalPlayer && distanceToCameraSqr < pelsara_Variables.maxNameTagViewDistanceSqrAlly) || (!isAllyOfLocalPlayer && distanceToCameraSqr < pelsara_Variables.maxNameTagViewDistanceSqrEnemy));


                if (playerNameTextIsVisible != panelIsVisible)
                {
                    mainText.enabled = panelIsVisible;
                    hardwareIcon.enabled = panelIsVisible;
                    rankIcon.enabled = panelIsVisible;
                    classIcon.enabled = panelIsVisible;
                    iconSpecial.enabled = panelIsVisible && statusIconSpecial;

                    playerNameTextIsVisible = panelIsVisible;
                }

                if (panelIsVisible && pelsara_Variables. mainPlayerCameraTransform != null)
                {
                    // Scale and upward offset grow linearly with camera distance: twice as far
                    // gives twice the scale and twice the lift, which keeps the tag's apparent
                    // size steady.
                    float distance = pelsara_Variables.cameraFOV_Tangent * (pelsara_Variables.mainPlayerCameraTransform.position - nametagRootObjectTransform.position).magnitude;
                    float v = distance * panelScaling;

                    v1.x = v;
                    v1.y = v;
                    v1.z = v;


                    nametagRootObjectTransform.localScale = v1;
                    nametagRootObjectTransform.localPosition = startingPosition + nametagRootObjectTransform.transform.up * distance;
                    
                }

                yield return pelsara_Variables.waitFor30FPS;
            }

            // Cleared once isEnabled turns false, so Show_Panel does not try to stop a finished
            // coroutine.
            mainCoRot = null;

            yield break;
        }

        
        public void Setup(bool isPlayerAlly, string playerName, Sprite playerHardwareIcon, int rank, bool specialIconStatus)
        {
            isAllyOfLocalPlayer = isPlayerAlly;

            Set_Text(playerName);
            Set_Color(isPlayerAlly ? colorAlly : colorEnemy);
            hardwareIcon.sprite = playerHardwareIcon;
            // rank indexes rankSprites directly, so it must lie within that array.
            rankIcon.sprite = pelsara_UI.instance. rankSprites[rank];
            iconSpecial.enabled = specialIconStatus;
            statusIconSpecial = specialIconStatus;
        }


        public void Update_Team_Color(bool isPlayerAlly)
        {
            isAllyOfLocalPlayer = isPlayerAlly;
            Set_Color(isPlayerAlly ? colorAlly : colorEnemy);
        }


        public void Set_Text(string newText)
        {
            if (mainText == null)
            {
                return;
            }

            mainText.text = newText;
        }


        public void Set_Color(Color newColor)
        {
            if (mainText == null)
            {
                return;
            }

            mainText.color = newColor;
        }


        public void Set_Special_Icon_Status(bool isVisible)
        {
            iconSpecial.enabled = isVisible;
            statusIconSpecial = isVisible;
        }

    }
}
