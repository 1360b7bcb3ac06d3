/*
 * Animates one plane in a selection display. Set_Local_Position sets its rest position and its
 * rest yaw, and it needs to run before updates. Set_Status starts raising or lowering the plane
 * and returns the rest yaw. Each pelsara_Update call moves the plane along its up axis using a
 * curve over a 0–1 timer, and it shares the timer and the opening/closing flags with Set_Status.
 * While selected, the plane copies the rotation passed in. When deselected, it spins back to the
 * rest yaw at 500 degrees per second.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_PlaneSelect_Plane : MonoBehaviour
    {
        #region ***** Variables *****
        public Transform mainTransform;
        
        // need to vary this by the height for each plane
        public float selectedHeight = 0.45f;

        Vector3 startPosition = Vector3.zero;
        Vector3 pos = Vector3.zero;

        float currentScale = 1;
        float currentTime = 1;

        bool isSelected = false;
        bool panelOpening = false;
        bool panelClosing = false;

        float stoppedAngle = 0;
        float returnToStopRate = 500;
        float currentRotation = 0;
        #endregion ***** Variables ***** 

        #region ***** Updates, etc. *****
        public void pelsara_Update(float lastRotationAngle, Quaternion rotation)
        {
            // Only animates while the timer is short of its target end: 1 when selected, 0 when
            // not.
            if ((isSelected && currentTime < 1) || (!isSelected && currentTime > 0))
            {
                // The timer uses the global delta time, so a full raise or lower from end to end
                // takes one second.
                currentTime = isSelected ? currentTime + pelsara_GlobalVariables.deltaTime : currentTime - pelsara_GlobalVariables.deltaTime;

                currentTime = currentTime < 0 ? 0 : currentTime > 1 ? 1 : currentTime;

                // The curve turns time into a height fraction, and negative results are clipped to
                // 0.
                currentScale = pelsara_Main_Game.instance.uiPanelCurve.Evaluate(currentTime);
                currentScale = currentScale >= 0 ? currentScale : 0;

                if (currentTime <= 0)
                {
                    currentScale = 0;
                    panelOpening = false;
                    panelClosing = false;
                }
                else if (currentTime >= 1)
                {
                    currentScale = 1;
                    panelOpening = false;
                    panelClosing = false;
                }

                // For example, a scale of 0.5 with a selectedHeight of 0.45 puts the plane 0.225
                // units along its up axis from the start position.
                pos = startPosition + (mainTransform.up * (currentScale * selectedHeight));
                mainTransform.localPosition = pos;
            }

            if (isSelected)
            {
                currentRotation = lastRotationAngle;
                mainTransform.localRotation = rotation;
            }
            else
            {
                if (currentRotation != stoppedAngle)
                {
                    // The spin uses gameplay delta time, while the lift uses the global delta
                    // time.
                    currentRotation += returnToStopRate * pelsara_Main_Game.deltaTimeGamePlay;

                    // Clamps at the rest angle in the direction of travel, so the spin stops there
                    // instead of overshooting.
                    if (returnToStopRate > 0)
                    {
                        currentRotation = currentRotation < stoppedAngle ? currentRotation : stoppedAngle;
                    }
                    else
                    {
                        currentRotation = currentRotation > stoppedAngle ? currentRotation : stoppedAngle;
                    }

                    mainTransform.localRotation = Quaternion.Euler(0, currentRotation, 0);
                }
            }
        }

        public void Set_Local_Position(Vector3 startingPos)
        {
            startPosition = startingPos;

            // Flattens the direction toward the parent origin and crosses it with up to get a
            // tangent. The rest yaw is that tangent's heading plus 180 degrees.
            Vector3 targetDir = -mainTransform.localPosition;

            targetDir.y = 0.0f;

            targetDir = Vector3.Cross(targetDir, Vector3.up);

            stoppedAngle = Quaternion.LookRotation(targetDir).eulerAngles.y + 180;
        }

        public float Set_Status(bool isActiveSelection)
        {
            if (isActiveSelection)
            {
                // Selecting again mid-raise changes nothing.
                if (panelOpening)
                {
                    return stoppedAngle;
                }

                isSelected = true;
                // If it was lowering, the timer is kept, so the raise resumes from the current
                // height instead of restarting at 0.
                currentTime = !panelClosing ? 0 : currentTime;
                panelClosing = false;
                panelOpening = true;

                if (currentScale >= 1)
                {
                    panelOpening = false;
                }
            }
            else
            {
                // make sure we finish the circle before we head back to the current angle
                currentRotation = currentRotation < stoppedAngle ? currentRotation : currentRotation - 360;
                // determine whether we spin right or left to get to the correct angle
                returnToStopRate = stoppedAngle - currentRotation < 180 ? 500 : -500;
                // For example, with a rest yaw of 90 and a current yaw of 300, the yaw becomes
                // -60. The gap is 150, so the rate is +500 and the yaw climbs to 90. With a
                // current yaw of 100, the yaw becomes -260 and the gap is 350, so the rate is
                // -500. The yaw is then restored to 100 and falls to 90.
                currentRotation = returnToStopRate > 0 ? currentRotation : currentRotation + 360;

                isSelected = false;
                // If it was raising, the timer is kept, so lowering starts from the present
                // height.
                currentTime = !panelOpening ? 1 : currentTime;
                panelClosing = true;
                panelOpening = false;

                // If it is already fully down, it snaps straight to the start position.
                if (currentScale <= 0)
                {
                    panelClosing = false;
                    currentTime = 0;
                    mainTransform.localPosition = startPosition;
                }
            }

            return stoppedAngle;
        }
        #endregion ***** Updates, etc. *****
    }
}
