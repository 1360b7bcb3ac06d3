/*
 * Pops up a points number that stays for timeToShow seconds of gameplay time, faces the camera,
 * scales with distance and drifts along movementDirectionPerSecond. Show_Points resets the timer
 * and the drift and enables the script. LateUpdate disables both the text and the script once time
 * runs out or no camera exists.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia
{

    public class pelsara_InGame_Panel_Points : pelsara_InGame_Panel
    {
        public float timeToShow = 0.6f;
        public Vector3 movementDirectionPerSecond;


        float currentTime;


        Vector3 v1;
        Vector3 movement;


        /// <summary>
        /// Starts hidden and idle, so LateUpdate runs only after Show_Points.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            mainText.enabled = false;
            thisScript.enabled = false;
        }


        void LateUpdate()
        {
            // The countdown stalls while gameplay is paused, because
            // pelsara_Time.deltaTimeGamePlay is zero then.
            if ((currentTime -= pelsara_Time.deltaTimeGamePlay) <= 0f || pelsara_Variables.mainPlayerCameraTransform == null)
            {
                mainText.enabled = false;
                thisScript.enabled = false;
                return;
            }

            nametagRootObjectTransform.forward = pelsara_Variables.mainPlayerCameraTransform.forward;

            float distance = pelsara_Variables. cameraFOV_Tangent * (pelsara_Variables. mainPlayerCameraTransform.position - nametagRootObjectTransform.position).magnitude;
            float size = distance * panelScaling;

            v1.x = size;
            v1.y = size;
            v1.z = size;

            // Drift grows with distance, so the motion looks the same on screen at any range.
            movement += movementDirectionPerSecond * distance * pelsara_Main_Game.deltaTimeGamePlay;

            nametagRootObjectTransform.localScale = v1;
            nametagRootObjectTransform.localPosition = startingPosition + movement + nametagRootObjectTransform.transform.up * distance;
        }


        public void Show_Points(int points)
        {
            movement = Vector3.zero;
            currentTime = timeToShow;
            thisScript.enabled = true;
            pelsara_Main_Game.instance. Set_Character_Array_To_Int(points);
            mainText.SetCharArray(pelsara_Main_Game.instance.charArray);
            mainText.enabled = true;
        }


    }

}
