/*
 * Handles VR on the PS4 path, where nothing starts on its own: Start is empty, and callers run
 * SetupVR as a coroutine. SetupVR initializes the XR loader, starts its subsystems and applies the
 * starting render scale. It then either carries out a shutdown requested during setup, or turns VR
 * mode on and requests a recenter. BeginShutdownVR defers while isInVRSetup is set; otherwise it
 * runs ShutdownVR, which deinitializes the loader and disables XR. Recentering goes through
 * InputTracking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Management;

using UnityEngine.XR;

namespace MelriVia
{
    public class pelsara_Manager_VR_PS4 : pelsara_Manager_VR
    {
        // Prep for multi device stuff. Maybe.
        public static pelsara_Manager_VR_PS4 ps4Instance;

        public Shader textureArrayBlitShader;

        private WaitForSeconds waitForHalfSecond = new WaitForSeconds(0.5f);

        private bool isInVRSetup;
        private bool isInVRShutdown;
        private bool hasRequestedDelayedShutdown;
        private bool showingHmdSetup;

        protected override void Awake()
        {
            // ps4Instance is set before base.Awake, so both static references point at this
            // object.
            ps4Instance = this;
            base.Awake();
        }

        /// <summary>
        /// The empty override keeps the base Start from looking for a loader or auto-starting XR.
        /// </summary>
        protected override void Start()
        {
        }

        private IEnumerator Check_For_HMD_Connection()
        {
            yield break;
        }

        /// <summary>
        /// Starts the booting up of HovDevice and the VR mode.
        /// </summary>
        public IEnumerator SetupVR()
        {
            if (cb_VR_Change_Starting != null)
                cb_VR_Change_Starting(true);

            yield return null;

            if (XRGeneralSettings.Instance.Manager)
            {
                yield return XRGeneralSettings.Instance.Manager.InitializeLoader();

                if (XRGeneralSettings.Instance.Manager.isInitializationComplete)
                {
                    XRGeneralSettings.Instance.Manager.StartSubsystems();
                }
            }
            
            yield return null;

            // Uses the static instance's startingRenderScale, not currentRenderScale, so a scale
            // set through ChangeRenderScale before setup is not applied here.
            XRSettings.eyeTextureResolutionScale = pelsara_Manager_VR.instance.startingRenderScale;

            isInVRSetup = false;

            // Check if we have asked to shut down VR while we're still starting it up.
            if (hasRequestedDelayedShutdown)
            {
                hasRequestedDelayedShutdown = false;
                BeginShutdownVR();
            }
            else
            {
                pelsara_Variables.vrMode = true;

                if (cb_VR_Status_Changed != null)
                    cb_VR_Status_Changed(true);

                // Recenter the headset.
                if (!hasRequestedDelayedShutdown)
                {
                    Recenter_Headset();
                }
            }
        }

        public override void BeginShutdownVR()
        {
            if (isInVRSetup)
            {
                // Only records the request; SetupVR checks it once setup ends and calls this
                // method again after clearing isInVRSetup.
                hasRequestedDelayedShutdown = true;
                return;
            }

            lostVRMode = true;

            isInVRShutdown = true;

            StartCoroutine ( ShutdownVR() );
        }

        public override IEnumerator ShutdownVR()
        {
            yield return null;

            // Deinitializes only if the loader finished initializing, then selects no device and
            // waits a frame before disabling XR.
            if (XRGeneralSettings.Instance.Manager.isInitializationComplete)
            {
                XRGeneralSettings.Instance.Manager.DeinitializeLoader();
            }
            
            XRSettings.LoadDeviceByName("None");

            yield return null;

            XRSettings.enabled = false;
            pelsara_Variables.vrMode = false;

            if (cb_VR_Status_Changed != null)
                cb_VR_Status_Changed(false);

            isInVRShutdown = false;

            // Restart the check for HMD just in case we lost HMD.
            StopCoroutine(Check_For_HMD_Connection());
            StartCoroutine(Check_For_HMD_Connection());
        }

        public override void SetupHMDDevice()
        {
            // Only the first call sets showingHmdSetup; later calls return at once.
            if (showingHmdSetup)
                return;

            showingHmdSetup = true;
        }

        public override void ChangeRenderScale(float scale)
        {
            base.ChangeRenderScale(scale);
        }

        protected override void Send_Reset_To_Hardware()
        {
            UnityEngine.XR.InputTracking.Recenter();
        }
    }
}
