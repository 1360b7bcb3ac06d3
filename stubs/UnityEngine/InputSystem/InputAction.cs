// Stand-in for the Unity Input System's actions: the project-wide actions (InputSystem.actions, which the host gives) bind XR controls
// by path ("<XRController>{RightHand}/triggerButton", "<XRHMD>/userPresence") to the stand-in XR devices; an action reference finds its
// action there by name. An enabled action is read once a frame: a control that goes down starts it, one that goes up cancels it.
// Without a binding or an attached device no action starts or cancels and every value reads as zero.
using System;
using System.Collections.Generic;
using UnityEngine.XR;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        public static InputActionAsset actions { get; set; }
    }

    public enum InputActionType { Value, Button, PassThrough }

    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> maps = new List<InputActionMap>();

        public InputActionMap AddActionMap(string name)
        {
            InputActionMap map = new InputActionMap(name);
            maps.Add(map);
            return map;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            foreach (InputActionMap map in maps)
            {
                // Only an exact, case-sensitive name matches; Unity also matches "map/action"
                // paths and ids, and ignores case.
                InputAction found = map.actions.Find(a => a.name == actionNameOrId);
                if (found != null) return found;
            }
            if (throwIfNotFound) throw new ArgumentException("No action named " + actionNameOrId);
            return null;
        }
    }

    public sealed class InputActionMap
    {
        internal readonly List<InputAction> actions = new List<InputAction>();

        public InputActionMap(string name) { this.name = name; }
        public string name { get; }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            InputAction action = new InputAction(name, type, binding);
            actions.Add(action);
            return action;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        private InputAction actionObject;

        public InputAction action
        {
            get
            {
                // The action is looked up by this reference's own name, and a new unbound action
                // is made when none is found; Unity resolves it from the asset and id the
                // reference holds.
                if (actionObject == null) actionObject = InputSystem.actions?.FindAction(name) ?? new InputAction(name);
                return actionObject;
            }
        }
    }

    public sealed class InputAction
    {
        /// <summary>
        /// Carries no data in this stub; Unity's context gives the action, phase and value through
        /// ReadValue.
        /// </summary>
        public struct CallbackContext
        {
        }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> canceled;

        private readonly string role, usage;
        private bool actuated;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
            // "<XRController>{RightHand}/primaryButton": the device's role and the control, named after its XR usage
            if (!string.IsNullOrEmpty(binding))
            {
                role = binding.Contains("{RightHand}") ? "RightHand" : binding.Contains("{LeftHand}") ? "LeftHand" : "Head";
                string control = binding.Substring(binding.LastIndexOf('/') + 1);
                usage = char.ToUpperInvariant(control[0]) + control.Substring(1);
            }
        }

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            ActionRunner.Add(this);
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            object value = default(TValue);
            if (enabled && Device(out UnityEngine.XR.InputDevice device))
            {
                if (typeof(TValue) == typeof(float) && device.TryGetFeatureValue(new InputFeatureUsage<float>(usage), out float f)) value = f;
                else if (typeof(TValue) == typeof(Vector2) && device.TryGetFeatureValue(new InputFeatureUsage<Vector2>(usage), out Vector2 v)) value = v;
                else if (typeof(TValue) == typeof(bool) && device.TryGetFeatureValue(new InputFeatureUsage<bool>(usage), out bool b)) value = b;
                else if (typeof(TValue) == typeof(Quaternion) && device.TryGetFeatureValue(new InputFeatureUsage<Quaternion>(usage), out Quaternion q)) value = q;
            }
            return (TValue)value;
        }

        // A control of an attached device answers this action.
        internal bool bound { get { return Device(out _); } }

        private bool Device(out UnityEngine.XR.InputDevice device)
        {
            device = default(UnityEngine.XR.InputDevice);
            if (usage == null) return false;
            List<UnityEngine.XR.InputDevice> found = new List<UnityEngine.XR.InputDevice>();
            InputDevices.GetDevicesWithCharacteristics(role == "RightHand" ? InputDeviceCharacteristics.Right
                : role == "LeftHand" ? InputDeviceCharacteristics.Left : InputDeviceCharacteristics.HeadMounted, found);
            if (found.Count == 0) return false;
            device = found[0];
            return true;
        }

        // A button (or a bool control) is actuated while down; a value while it is not zero.
        internal void Poll()
        {
            bool now = false;
            if (Device(out UnityEngine.XR.InputDevice device))
            {
                if (device.TryGetFeatureValue(new InputFeatureUsage<bool>(usage), out bool b) && b) now = true;
                else if (type != InputActionType.Button && device.TryGetFeatureValue(new InputFeatureUsage<Vector2>(usage), out Vector2 v)) now = v != Vector2.zero;
                if (!now && device.TryGetFeatureValue(new InputFeatureUsage<float>(usage), out float f)) now = type == InputActionType.Button ? f >= 0.5f : f != 0f;
            }
            if (now == actuated) return;
            actuated = now;
            // Only started fires on actuation; Unity also raises performed when a button reaches
            // its press point, and this stub has no such event.
            if (now) started?.Invoke(new CallbackContext());
            else canceled?.Invoke(new CallbackContext());
        }
    }

    // Reads the enabled actions once a frame, as the Input System's update does.
    internal sealed class ActionRunner : MonoBehaviour
    {
        private static ActionRunner current;
        private readonly List<InputAction> enabledActions = new List<InputAction>();

        internal static void Add(InputAction action)
        {
            if (current == null)
            {
                GameObject go = new GameObject("InputSystem.ActionRunner");
                DontDestroyOnLoad(go);
                current = go.AddComponent<ActionRunner>();
            }
            current.enabledActions.Add(action);
        }

        private void Update()
        {
            foreach (InputAction action in enabledActions.ToArray()) action.Poll();
        }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    internal static class NamespaceMarker { }
}
