/*
 * Keeps VR menus in front of the player and pins chosen windows to the headset each frame. In VR
 * mode, the menu root (cameraUITransform) turns to the camera's yaw once the player looks more
 * than maxAngleForVrMenus away from the last target. It then eases toward that yaw until it is
 * within half a degree. Headset windows are then placed ahead of the camera, and the static
 * event_Camera_Position_Ready is raised afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Camera_UI : MonoBehaviour
    {
        public static pelsara_Camera_UI instance;

        public bool isPrimaryCamera = true;

        public Transform mainTransform, cameraTransform, cameraUITransform;

        public float uiPanelDistance = 0.9353074f;
        private List<GameObject> UI_WindowsHeadset = new List<GameObject> { };

        /// <summary>
        /// Limits are in degrees. menuTurnSpeed scales the per-frame lerp factor: with a 0.011 s
        /// frame and a speed of 25, the factor is about 0.28.
        /// </summary>
        public float maxAngleForVrMenus = 60.0f,
            menuTurnSpeed = 25.0f;

        private int numUIWindowsHeadset = 0;

        private Transform cameraMovementTransform;

        private bool rotatingToPutMenusInFrontOfVRPlayer;
        private float menuTransformTargetAngle,
            maxAngleForVrMenusNeg;

        private void Awake()
        {
            // Only a primary camera takes the static instance; a secondary one keeps whatever
            // instance already holds.
            instance = isPrimaryCamera ? this : instance;

            cameraMovementTransform = mainTransform;

            menuTransformTargetAngle = 0.0f;
            // The negative limit is cached once here, so changing maxAngleForVrMenus after Awake
            // leaves this lower bound at its old value.
            maxAngleForVrMenusNeg = -maxAngleForVrMenus;
        }

        /// <summary>
        /// Both overloads reparent the movement root and reset its local rotation; this one also
        /// snaps it onto the new parent's origin.
        /// </summary>
        public void Set_Parent(Transform transformToParent)
        {
            cameraMovementTransform.parent = transformToParent;

            cameraMovementTransform.localPosition = Vector3.zero;
            cameraMovementTransform.localRotation = Quaternion.identity;
        }
        public void Set_Parent(Transform transformToParent, Vector3 localPosition)
        {
            cameraMovementTransform.parent = transformToParent;

            cameraMovementTransform.localPosition = localPosition;
            cameraMovementTransform.localRotation = Quaternion.identity;
        }


        /// <summary>
        /// Runs in LateUpdate so it reads the camera pose after the frame's movement, and listeners
        /// see final window positions.
        /// </summary>
        private void LateUpdate()
        {
            int i;
            if (pelsara_Variables.vrMode)
            {
                float angleFix, angleDif,

                    cameraRotation = cameraTransform.localEulerAngles.y;

                float currentAngle = cameraRotation >= 0.0f ? cameraRotation : cameraRotation + 360.0f,

                    difference = currentAngle - menuTransformTargetAngle;


                // Unwraps the stored target into the same 360° span as the camera yaw. Example:
                // camera 350, target 10 gives a difference of 340, so the target is treated as 370
                // and angleDif is -20, which is inside ±60, so the menus do not move.
                float oldRotation = difference > 180.0f ? menuTransformTargetAngle + 360.0f : difference < -180.0f ? menuTransformTargetAngle - 360.0f : menuTransformTargetAngle;

                // Example: camera 80 with target 0 gives angleDif 80, which is above 60, so 80
                // becomes the new target and the turn starts.
                if ((angleDif = currentAngle - oldRotation) > maxAngleForVrMenus || angleDif < maxAngleForVrMenusNeg)
                {
                    rotatingToPutMenusInFrontOfVRPlayer = true;
                    menuTransformTargetAngle = currentAngle;
                }

                if (rotatingToPutMenusInFrontOfVRPlayer)
                {
                    angleFix = cameraUITransform.localEulerAngles.y;
                    angleFix = angleFix >= 0.0f ? angleFix : angleFix + 360.0f;

                    difference = menuTransformTargetAngle - angleFix;

                    angleFix = difference > 180.0f ? angleFix + 360.0f : difference < -180.0f ? angleFix - 360.0f : angleFix;

                    Vector3 newRotation = cameraUITransform.localEulerAngles;

                    // Mathf.Lerp clamps its factor at 1, so a long frame snaps straight to the
                    // target instead of overshooting.
                    newRotation.y = Mathf.Lerp(angleFix, menuTransformTargetAngle, pelsara_Time.deltaTimeRealTime * menuTurnSpeed);
                    cameraUITransform.localEulerAngles = newRotation;

                    // The difference here was measured before this frame's step, so the turn stops
                    // on the frame after the menu is within 0.5°.
                    rotatingToPutMenusInFrontOfVRPlayer = difference > 0.5f || difference < -0.5f;
                }
            }

            // Runs whether or not VR mode is on; each window sits uiPanelDistance ahead of the
            // camera and faces along its forward axis.
            for (i = 0; i < numUIWindowsHeadset; ++i)
            {
                UI_WindowsHeadset[i].transform.position = cameraTransform.position + (cameraTransform.forward * uiPanelDistance);
                UI_WindowsHeadset[i].transform.rotation = Quaternion.LookRotation(cameraTransform.forward, cameraTransform.transform.up);
            }

            if (event_Camera_Position_Ready != null)
            {
                event_Camera_Position_Ready();
            }
        }

        /// <summary>
        /// The count is cached for LateUpdate; windows are only ever added, and none is removed
        /// here.
        /// </summary>
        public void Add_Window_To_Follow_Headset(GameObject newWindow)
        {
            UI_WindowsHeadset.Add(newWindow);
            numUIWindowsHeadset = UI_WindowsHeadset.Count;
        }

        public delegate void CB_Camera_Pos_Ready();
        public static CB_Camera_Pos_Ready event_Camera_Position_Ready;
    }
}
