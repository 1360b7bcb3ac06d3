// The stand-in headset (not a Unity API): the host attaches it, with its two controllers, when started with RCAC_XR=1. The headset is
// worn from the start ("Head.UserPresence" held); `release Head.UserPresence` takes it off. Detaching stops the XR loader it started.
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.XR.Management;

namespace StandIn
{
    public static class XRHeadset
    {
        public static bool attached { get; private set; }
        public static bool worn { get { return attached && Input.GetButton("Head.UserPresence"); } }

        public static void Attach()
        {
            Detach();
            attached = true;
            InputDevices.Attach("Head Tracking - OpenXR", "Head", InputDeviceCharacteristics.HeadMounted | InputDeviceCharacteristics.TrackedDevice);
            InputDevices.Attach("Oculus Touch Controller OpenXR", "LeftHand", InputDeviceCharacteristics.HeldInHand | InputDeviceCharacteristics.TrackedDevice
                | InputDeviceCharacteristics.Controller | InputDeviceCharacteristics.Left);
            InputDevices.Attach("Oculus Touch Controller OpenXR", "RightHand", InputDeviceCharacteristics.HeldInHand | InputDeviceCharacteristics.TrackedDevice
                | InputDeviceCharacteristics.Controller | InputDeviceCharacteristics.Right);
            Input.Press("Head.UserPresence");
        }

        public static void Detach()
        {
            InputDevices.DetachAll();
            XRGeneralSettings.Instance.Manager.DeinitializeLoader();
            XRSettings.enabled = false;
            attached = false;
        }
    }
}
