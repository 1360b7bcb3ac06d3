// Stand-in for UnityEngine.XR's input devices: no XR controller is connected unless a test attaches one.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    [Flags]
    public enum InputDeviceCharacteristics : uint
    {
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
        public static readonly InputFeatureUsage<float> trigger = new InputFeatureUsage<float>("Trigger");
        public static readonly InputFeatureUsage<float> grip = new InputFeatureUsage<float>("Grip");
        public static readonly InputFeatureUsage<Vector2> primary2DAxis = new InputFeatureUsage<Vector2>("Primary2DAxis");
    }

    public struct InputDevice
    {
        private sealed class State
        {
            public string name;
            public InputDeviceCharacteristics characteristics;
            public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        }

        private readonly State state;
        private InputDevice(State state) { this.state = state; }
        internal static InputDevice Create(string name, InputDeviceCharacteristics characteristics)
        {
            return new InputDevice(new State { name = name, characteristics = characteristics });
        }

        public string name { get { return state?.name; } }
        public InputDeviceCharacteristics characteristics { get { return state == null ? 0 : state.characteristics; } }

        public bool TryGetFeatureValue(InputFeatureUsage<bool> usage, out bool value) { return TryGet(usage.name, out value); }
        public bool TryGetFeatureValue(InputFeatureUsage<float> usage, out float value) { return TryGet(usage.name, out value); }
        public bool TryGetFeatureValue(InputFeatureUsage<Vector2> usage, out Vector2 value) { return TryGet(usage.name, out value); }

        private bool TryGet<T>(string usage, out T value)
        {
            value = default(T);
            if (state == null || !InputDevices.IsAttached(state)) return false;
            if (state.values.TryGetValue(usage, out object v)) value = (T)v;
            return true;
        }

        // A test's own way to move a control of a device it attached.
        public void SetFeatureValueForTests<T>(InputFeatureUsage<T> usage, T value) { state.values[usage.name] = value; }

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

        // A test's own way to plug in an XR controller (none is connected otherwise).
        public static InputDevice AttachForTests(string name, InputDeviceCharacteristics characteristics)
        {
            InputDevice device = InputDevice.Create(name, characteristics);
            attached.Add(device);
            deviceConnected?.Invoke(device);
            return device;
        }

        public static void DetachForTests(InputDevice device)
        {
            if (attached.RemoveAll(d => d.Key == device.Key) > 0) deviceDisconnected?.Invoke(device);
        }

        internal static bool IsAttached(object state) { return attached.Exists(d => d.Key == state); }
    }
}
