/*
 * Tracks the XR hand controllers, controls whether the XR runtime runs, and turns raw device input
 * into per-hand controller state that other code reads. Awake stores the current left and right XR
 * devices, subscribes to connect events and builds the two controller objects, which it also
 * exposes as primary and secondary according to the dominant hand. Start either finds an active XR
 * loader and turns the headset on, or launches StartXR, which calls Start again once a loader is
 * running. Each Update polls both hand devices into the controllers, turns a held secondary-hand
 * menu button into a recenter request and carries it out in the same frame. Subclasses override
 * Start, Update, shutdown and the hardware reset for their platform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Management;
using UnityEngine.SceneManagement;

using UnityEngine.XR;
using System;

namespace MelriVia
{
    public class pelsara_Manager_VR : MonoBehaviour
    {
        // Public variables.
        public static pelsara_Manager_VR.VR_Event event_User_Is_Present_Changed;

        public pelsara_VR.vr_controller controllerLeftHand;
        public pelsara_VR.vr_controller controllerRightHand;
        /// <summary>
        /// Primary and secondary are not separate objects: Awake points them at the right or left
        /// controller by dominant hand, so input written into a hand controller is also seen
        /// through these two fields.
        /// </summary>
        public pelsara_VR.vr_controller controllerPrimary;
        public pelsara_VR.vr_controller controllerSecondary;

        /// <summary>
        /// Called with true when SetupHMDDevice has turned XR on, and with false at the end of
        /// ShutdownVR.
        /// </summary>
        public dg_VR_Status_Changed cb_VR_Status_Changed;

        /// <summary>
        /// Called with true before SetupHMDDevice changes any XR setting, so listeners can get
        /// ready for the switch.
        /// </summary>
        public dg_VR_Status_Changed cb_VR_Change_Starting;

        /// <summary>
        /// Awake copies this into currentRenderScale, and Reset_Render_Scale goes back to it.
        /// </summary>
        public float startingRenderScale = 1f;

        public bool showHmdViewOnMonitor = true;

        /// <summary>
        /// It is not serialized, so the inspector never saves it and every instance starts as true;
        /// code must set it false before Start runs to keep Start from launching XR.
        /// </summary>
        [NonSerialized]
        public bool autoStartVR = true;

        // Private variables.
        protected bool needToRecenter;
        protected bool vrStarted;

        /// <summary>
        /// Last scale passed to ChangeRenderScale; SetupHMDDevice reapplies it when VR turns on, so
        /// a scale chosen while VR was off is kept.
        /// </summary>
        protected float currentRenderScale;

        /// <summary>
        /// Assigned only in Start when an XR loader is active; Send_Reset_To_Hardware recenters
        /// through it.
        /// </summary>
        protected XRInputSubsystem xrInput;

        /// <summary>
        /// Latest right-hand and left-hand devices seen by On_Device_Connected; a new connection
        /// for the same side replaces the stored device.
        /// </summary>
        protected InputDevice deviceRightHand;
        protected InputDevice deviceLeftHand;


        // Public static variables.
        public static pelsara_Manager_VR instance = null;
        /// <summary>
        /// Reset to true at the end of every Update; code that sets it false before this manager's
        /// Update in a frame blocks the recenter pending for that frame.
        /// </summary>
        public static bool recenterAllowed = true;
        public static bool headsetPresent = true;
        /// <summary>
        /// Written by UpdateVRDeviceType from controller names, and shared by every manager because
        /// it is static.
        /// </summary>
        public static VRDeviceType currentVrDeviceType = VRDeviceType.None;
        // Supported VR devices for this project.
        public enum VRDeviceType
        {
            None,
            PSVR,
            PSVR2,
            OculusRift,
            Quest,
            HTC,
            Index,
            Unknown,
        }

        // Lost VR Mode.
        // An event bool that tells us if the user has stopped running in VR mode before we exit the app.
        public static bool lostVRMode = false;

        protected virtual void Awake()
        {
            // If several managers wake, the last one becomes instance.
            instance = this;

            currentRenderScale = startingRenderScale;

            // Devices that are already connected are passed through On_Device_Connected before
            // subscribing, so both existing and later controllers are stored; each call also
            // updates the device type and fires cb_DeviceTypeChanged.
            List<InputDevice> inputDevices = new List<InputDevice>();
            InputDevices.GetDevices(inputDevices);

            foreach (var device in inputDevices)
            {
                On_Device_Connected(device);
            }
            InputDevices.deviceConnected += On_Device_Connected;
            InputDevices.deviceDisconnected += On_Device_Disconnected;

            // The constructor flag is true for the dominant hand: with right-hand dominance the
            // right controller gets true and the left gets false. Handedness is read only here, so
            // a later change to vrRightHandIsDominantHand does not swap the controllers or their
            // aliases.
            controllerLeftHand = new pelsara_VR.vr_controller(!pelsara_VR.vrRightHandIsDominantHand);
            controllerRightHand = new pelsara_VR.vr_controller(pelsara_VR.vrRightHandIsDominantHand);

            controllerPrimary = pelsara_VR.vrRightHandIsDominantHand ? controllerRightHand : controllerLeftHand;
            controllerSecondary = pelsara_VR.vrRightHandIsDominantHand ? controllerLeftHand : controllerRightHand;

            // Keeps the manager and its device subscriptions alive across scene loads.
            DontDestroyOnLoad(this.gameObject);

            // VR mode stays off until SetupHMDDevice or a subclass setup turns it on.
            pelsara_Variables.vrMode = false;
        }

        /// <summary>
        /// On the usual path this runs twice: first with no active loader, when it starts StartXR
        /// and returns, then from StartXR once the loader has started, when it sets up tracking and
        /// the headset. With autoStartVR false and no loader, XR stays off.
        /// </summary>
        protected virtual void Start()
        {
            // I don't need the others because they all get stuck into the one variable.
            if (XRGeneralSettings.Instance == null
                || XRGeneralSettings.Instance.Manager == null
                || XRGeneralSettings.Instance.Manager.activeLoader == null)
            {
                // Until the main menu settings are done, XR is started here.
                if (autoStartVR) Start_VR();
                return;
            }

            vrStarted = true;

            // Setting the Device tracking origin and then recentering makes the current head pose
            // the starting origin.
            xrInput = XRGeneralSettings.Instance.Manager.activeLoader.GetLoadedSubsystem<XRInputSubsystem>();
            if (xrInput != null)
            {
                xrInput.TrySetTrackingOriginMode(TrackingOriginModeFlags.Device);
                xrInput.TryRecenter();
            }

            // Set HMD device. Don't copy this code. Do it based on headset type.
            SetupHMDDevice();
        }

        // THIS IS DONE BY THE MAIN MENU.
        // THIS SHOULD BE DEPRECIATED ONCE I COMPLETE THE MAIN MENU SETTINGS.
        public virtual IEnumerator StartXR()
        {
            // If no configured loader initializes, activeLoader stays null and the coroutine ends
            // quietly with XR off.
            yield return XRGeneralSettings.Instance.Manager.InitializeLoader();

            if (XRGeneralSettings.Instance.Manager.activeLoader == null)
            {
                yield break;
            }

            // Start is entered again only when the loader reports that its subsystems started; a
            // false result leaves XR off and raises no callback.
            bool start = XRGeneralSettings.Instance.Manager.activeLoader.Start();

            if (start)
            {
                Start();
            }
        }

        /// <summary>
        /// Removes the handlers from the static device events so they stop calling into this
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            InputDevices.deviceConnected -= On_Device_Connected;
            InputDevices.deviceDisconnected -= On_Device_Disconnected;
        }

        /// <summary>
        /// Reads both hand devices each frame by XR usage, then handles recentering. Button states
        /// go to Set_Input_Values, while analog values are written directly into the controller
        /// fields.
        /// </summary>
        protected virtual void Update()
        {
            InputDevice currentDevice;

            

            // Oculus
            currentDevice = deviceRightHand;

            currentDevice.TryGetFeatureValue(
               UnityEngine.XR.CommonUsages.primaryButton,
               out bool primaryButtonRH);
            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.secondaryButton,
               out bool secondaryButtonRH);

            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.primary2DAxisClick,
               out bool stickButtonRH);

            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.gripButton,
               out bool gripButtonRH);
            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.menuButton,
               out bool menuButtonRH);
            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.triggerButton,
               out bool triggerButtonRH);

            // Trigger, stick and grip values go straight into the controller fields through out
            // arguments, so each read replaces the previous frame's value.
            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.trigger,
               out controllerRightHand.triggerVal);
            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.primary2DAxis,
                   out controllerRightHand.stickVal);

            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.grip,
                   out controllerRightHand.gripVal);

            // The argument order is primary, secondary, grip, menu, stick, trigger, which is not
            // the order the values are read above.
            controllerRightHand.Set_Input_Values(primaryButtonRH,
                secondaryButtonRH,
                gripButtonRH,
                menuButtonRH,
                stickButtonRH,
                triggerButtonRH);

            currentDevice = deviceLeftHand;

            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.primaryButton,
               out bool primaryButtonLH);
            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.secondaryButton,
               out bool secondaryButtonLH);

            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.primary2DAxisClick,
               out bool stickButtonLH);

            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.gripButton,
               out bool gripButtonLH);
            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.menuButton,
               out bool menuButtonLH);
            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.triggerButton,
               out bool triggerButtonLH);

            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.trigger,
                   out controllerLeftHand.triggerVal);
            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.primary2DAxis,
                   out controllerLeftHand.stickVal);

            currentDevice.TryGetFeatureValue(
                UnityEngine.XR.CommonUsages.grip,
                   out controllerLeftHand.gripVal);

            
            controllerLeftHand.Set_Input_Values(primaryButtonLH,
                secondaryButtonLH,
                gripButtonLH,
                menuButtonLH,
                stickButtonLH,
                triggerButtonLH);
            

            // Check for recenter event from non-dominant hand menu button.
            // The reason we're using the menu button on the non-dominant hand
            // is that it generally emulates the Options/Share button on the
            // DAC.
            if (controllerSecondary.menuButton.wasButtonHeld)
            {
                // Marks the held menu button with ignoreButtonUp before raising the request; the
                // request is then carried out a few lines below in this same Update.
                controllerSecondary.menuButton.ignoreButtonUp = true;
                Recenter_Headset();
            }

            if (needToRecenter)
            {
                Execute_Recenter();
            }

            // Runs after any recenter, so a block set through recenterAllowed lasts for at most
            // one Update.
            recenterAllowed = true;
        }

        /// <summary>
        /// The request is cleared before recenterAllowed is checked, so a blocked recenter is
        /// dropped, not retried next frame. When allowed, it resets the hardware first and then
        /// raises event_Recenter_Performed.
        /// </summary>
        protected virtual void Execute_Recenter()
        {
            needToRecenter = false;

            if (recenterAllowed)
            {
                Send_Reset_To_Hardware();

                if (pelsara_Variables.event_Recenter_Performed != null)
                    pelsara_Variables.event_Recenter_Performed();
            }
        }

        protected virtual void Send_Reset_To_Hardware()
        {
            // The base reset goes through the XR input subsystem fetched in Start; the PS4 manager
            // overrides this with InputTracking.Recenter.
            xrInput.TryRecenter();
        }

        /// <summary>
        /// 
        /// Global function to turn off VR.
        /// 
        /// This function should only be used for swapping VR devices. 
        /// 
        /// For going back to monitor mode, use Graphics_Mode_Change_Done()
        /// </summary>
        public virtual void BeginShutdownVR()
        {
            // lostVRMode is set at once, before the shutdown coroutine finishes.
            lostVRMode = true;
            StartCoroutine(ShutdownVR());
        }
        public virtual IEnumerator ShutdownVR()
        {
            // Selects no XR device and waits one frame before disabling XR and the mirror view, so
            // the device switch is applied first.
            XRSettings.LoadDeviceByName("None");
            yield return null;
            XRSettings.enabled = false;
            XRSettings.showDeviceView = false;

            // vrMode is cleared before listeners hear false, so they see a consistent state.
            pelsara_Variables.vrMode = false;

            if (cb_VR_Status_Changed != null)
                cb_VR_Status_Changed(false);
        }

        public virtual void SetupHMDDevice()
        {
            if (cb_VR_Change_Starting != null)
                cb_VR_Change_Starting(true);

            // Mirrors the right eye on the game window; the eye scale comes from
            // currentRenderScale, so ChangeRenderScale calls made while VR was off still take
            // effect.
            XRSettings.gameViewRenderMode = GameViewRenderMode.RightEye;

            XRSettings.enabled = true;
            XRSettings.eyeTextureResolutionScale = currentRenderScale;
            pelsara_Variables.vrMode = true;

            if (cb_VR_Status_Changed != null)
                cb_VR_Status_Changed(true);
        }

        /// <summary>
        /// Stores the choice and applies it to XRSettings.showDeviceView at once; the toggle below
        /// flips the stored value and applies it the same way.
        /// </summary>
        public void Set_HMD_View_On_Monitor(bool showOnMonitor)
        {
            showHmdViewOnMonitor = showOnMonitor;

            XRSettings.showDeviceView = showHmdViewOnMonitor;
        }

        public void Toggle_HMD_View_On_Monitor()
        {
            showHmdViewOnMonitor = !showHmdViewOnMonitor;

            XRSettings.showDeviceView = showHmdViewOnMonitor;
        }

        /// <summary>
        /// Updates both the stored scale and the live eye texture scale; for example 1.5 makes the
        /// eye textures one and a half times their default width and height.
        /// </summary>
        public virtual void ChangeRenderScale(float scale)
        {
            currentRenderScale = scale;
            XRSettings.eyeTextureResolutionScale = scale;
        }

        public virtual void Reset_Render_Scale()
        {
            ChangeRenderScale(startingRenderScale);
        }

        /// <summary>
        /// Only sets needToRecenter; the next Update carries it out through Execute_Recenter, and
        /// several requests in one frame become one recenter.
        /// </summary>
        public void Recenter_Headset()
        {
            needToRecenter = true;
        }

        /// <summary>
        /// A device qualifies if it has any of the four flags, and the Left|Right mask then picks
        /// the slot: a right-hand controller matches the Right case, while a headset with
        /// TrackedDevice but no side flag, or a device flagged both Left and Right, matches no case
        /// and is ignored.
        /// </summary>
        public virtual void On_Device_Connected(InputDevice newDevice)
        {
            if ((newDevice.characteristics & (InputDeviceCharacteristics.HeldInHand
                | InputDeviceCharacteristics.HandTracking
                | InputDeviceCharacteristics.TrackedDevice
                | InputDeviceCharacteristics.Controller)) > 0)
            {
                switch (newDevice.characteristics & (InputDeviceCharacteristics.Left | InputDeviceCharacteristics.Right))
                {
                    case InputDeviceCharacteristics.Right:
                        deviceRightHand = newDevice;
                        // Each hand connection reclassifies the device family from that
                        // controller's name.
                        UpdateVRDeviceType(deviceRightHand.name);
                        break;
                    case InputDeviceCharacteristics.Left:
                        deviceLeftHand = newDevice;
                        UpdateVRDeviceType(deviceLeftHand.name);
                        break;
                }
            }
        }

        /// <summary>
        /// Disconnects are ignored, so the last connected device for each hand stays stored.
        /// </summary>
        public virtual void On_Device_Disconnected(InputDevice newDevice)
        {
        }

        /// <summary>
        /// This only turns VR on.  Does not turn VR off.
        /// </summary>
        public virtual void Start_VR()
        {
            // Runs StartXR as a coroutine on this component, so the GameObject must be active.
            StartCoroutine(StartXR());
        }

        /// <summary>
        /// Lower-cases the name and checks keywords in order, so the first match wins: "Oculus
        /// Touch Controller" gives OculusRift, "Valve Index Controller" gives Index, "HTC Vive
        /// Controller" gives HTC, and any other name gives Unknown. PSVR, PSVR2, Quest and None are
        /// never set here, and cb_DeviceTypeChanged fires on every call even when the type has not
        /// changed.
        /// </summary>
        protected static void UpdateVRDeviceType(string deviceMode)
        {
            deviceMode = deviceMode.ToLower();
            if (deviceMode.Contains("oculus") || deviceMode.Contains("rift"))
            {
                currentVrDeviceType = VRDeviceType.OculusRift;
            }
            else if (deviceMode.Contains("index") || deviceMode.Contains("knuckles"))
            {
                currentVrDeviceType = VRDeviceType.Index;
            }
            else if (deviceMode.Contains("htc") || deviceMode.Contains("vive"))
            {
                currentVrDeviceType = VRDeviceType.HTC;
            }
            else
            {
                currentVrDeviceType = VRDeviceType.Unknown;
            }

            // Run device changed event to update binding behaviors as needed.
            if (pelsara_VR.cb_DeviceTypeChanged != null)
                pelsara_VR.cb_DeviceTypeChanged();
        }

        /// <summary>
        /// Signature of event_User_Is_Present_Changed; the OpenXR manager passes true when the user
        /// is present.
        /// </summary>
        public delegate void VR_Event(bool status);

        /// <summary>
        /// Signature of both VR callbacks; the flag carries the new or upcoming VR state.
        /// </summary>
        public delegate void dg_VR_Status_Changed(bool isInVrMode);
    }
}
