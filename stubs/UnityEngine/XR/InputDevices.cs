// Stand-in for UnityEngine.XR's input devices: the headset and the two controllers that the host attaches (StandIn.XRHeadset), none
// otherwise. Their controls answer the host's hold/axis commands by usage name, e.g. `hold RightHand.TriggerButton`.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    [Flags]
    public enum InputDeviceCharacteristics : uint
    {
        None = 0,
        HeadMounted = 1,
        HeldInHand = 4,
        HandTracking = 8,
        TrackedDevice = 32,
        Controller = 64,
        Left = 256,
        Right = 512
    }

    public struct InputFeatureUsage<T>
    {
        public InputFeatureUsage(string usageName) { name = usageName; }
        public string name { get; }
    }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<bool> primaryButton = new InputFeatureUsage<bool>("PrimaryButton");
        public static readonly InputFeatureUsage<bool> secondaryButton = new InputFeatureUsage<bool>("SecondaryButton");
        public static readonly InputFeatureUsage<bool> primary2DAxisClick = new InputFeatureUsage<bool>("Primary2DAxisClick");
        public static readonly InputFeatureUsage<bool> gripButton = new InputFeatureUsage<bool>("GripButton");
        public static readonly InputFeatureUsage<bool> menuButton = new InputFeatureUsage<bool>("MenuButton");
        public static readonly InputFeatureUsage<bool> triggerButton = new InputFeatureUsage<bool>("TriggerButton");
        public static readonly InputFeatureUsage<bool> userPresence = new InputFeatureUsage<bool>("UserPresence");
        public static readonly InputFeatureUsage<float> trigger = new InputFeatureUsage<float>("Trigger");
        public static readonly InputFeatureUsage<float> grip = new InputFeatureUsage<float>("Grip");
        public static readonly InputFeatureUsage<Vector2> primary2DAxis = new InputFeatureUsage<Vector2>("Primary2DAxis");
        public static readonly InputFeatureUsage<Quaternion> deviceRotation = new InputFeatureUsage<Quaternion>("DeviceRotation");
    }

    public struct InputDevice
    {
        private sealed class State
        {
            public string name, role;
            public InputDeviceCharacteristics characteristics;
        }

        private readonly State state;
        private InputDevice(State state) { this.state = state; }
        internal static InputDevice Create(string name, string role, InputDeviceCharacteristics characteristics)
        {
            return new InputDevice(new State { name = name, role = role, characteristics = characteristics });
        }

        public string name { get { return state?.name; } }
        public InputDeviceCharacteristics characteristics { get { return state == null ? 0 : state.characteristics; } }
        public bool isValid { get { return state != null && InputDevices.IsAttached(state); } }

        // A control is named by the device's role and the usage: "RightHand.TriggerButton", "LeftHand.Primary2DAxis.x", "Head.UserPresence".
        // A trigger or grip pulled past half way is pressed; a pressed one reads 1. The rotation is set in degrees (".x" pitch, ".y" yaw).
        public bool TryGetFeatureValue(InputFeatureUsage<bool> usage, out bool value)
        {
            // Unlike Unity, which reads the value from the device itself, this stub answers from
            // the legacy Input buttons and axes under the role-prefixed control name.
            value = isValid && (Input.GetButton(Control(usage.name))
                || usage.name == "TriggerButton" && Input.GetAxis(Control("Trigger")) >= 0.5f
                || usage.name == "GripButton" && Input.GetAxis(Control("Grip")) >= 0.5f);
            // Returns true for any usage while the device is attached, whereas Unity returns false
            // when the device does not offer that usage.
            return isValid;
        }

        public bool TryGetFeatureValue(InputFeatureUsage<float> usage, out float value)
        {
            value = !isValid ? 0f : Input.GetButton(Control(usage.name + "Button")) ? 1f : Input.GetAxis(Control(usage.name));
            return isValid;
        }

        public bool TryGetFeatureValue(InputFeatureUsage<Vector2> usage, out Vector2 value)
        {
            value = !isValid ? Vector2.zero : new Vector2(Input.GetAxis(Control(usage.name + ".x")), Input.GetAxis(Control(usage.name + ".y")));
            return isValid;
        }

        public bool TryGetFeatureValue(InputFeatureUsage<Quaternion> usage, out Quaternion value)
        {
            value = !isValid ? Quaternion.identity
                : Quaternion.Euler(Input.GetAxis(Control(usage.name + ".x")), Input.GetAxis(Control(usage.name + ".y")), Input.GetAxis(Control(usage.name + ".z")));
            return isValid;
        }

        private string Control(string usage) { return state.role + "." + usage; }

        internal object Key { get { return state; } }
    }

    public static class InputDevices
    {
        private static readonly List<InputDevice> attached = new List<InputDevice>();

        public static event Action<InputDevice> deviceConnected;
        public static event Action<InputDevice> deviceDisconnected;

        public static void GetDevices(List<InputDevice> inputDevices)
        {
            inputDevices.Clear();
            inputDevices.AddRange(attached);
        }

        public static void GetDevicesWithCharacteristics(InputDeviceCharacteristics desiredCharacteristics, List<InputDevice> inputDevices)
        {
            inputDevices.Clear();
            inputDevices.AddRange(attached.FindAll(d => (d.characteristics & desiredCharacteristics) == desiredCharacteristics));
        }

        internal static void Attach(string name, string role, InputDeviceCharacteristics characteristics)
        {
            InputDevice device = InputDevice.Create(name, role, characteristics);
            attached.Add(device);
            deviceConnected?.Invoke(device);
        }

        internal static void DetachAll()
        {
            foreach (InputDevice device in attached.ToArray())
            {
                attached.Remove(device);
                deviceDisconnected?.Invoke(device);
            }
        }

        internal static bool IsAttached(object state) { return attached.Exists(d => d.Key == state); }
    }
}
