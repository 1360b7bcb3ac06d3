// Stand-in for InControl: one attached gamepad whose controls read the legacy Input stand-in by their own names (buttons as buttons, sticks and triggers as axes).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public class InputControl
    {
        private const float axisThreshold = 0.5f;
        private readonly string controlName;
        private readonly bool isAxis;
        private int polledFrame = -1;
        private bool pressedNow, pressedBefore;

        internal InputControl(string name, bool isAxis)
        {
            controlName = name;
            this.isAxis = isAxis;
        }

        public float Value
        {
            get
            {
                if (isAxis) return Input.GetAxis(controlName);
                return Input.GetButton(controlName) ? 1f : 0f;
            }
        }

        public bool IsPressed
        {
            get { return isAxis ? Mathf.Abs(Value) > axisThreshold : Input.GetButton(controlName); }
        }

        public bool WasPressed
        {
            get
            {
                if (!isAxis) return Input.GetButtonDown(controlName);
                Poll();
                return pressedNow && !pressedBefore;
            }
        }

        public bool WasReleased
        {
            get
            {
                if (!isAxis) return Input.GetKeyUp(controlName);
                Poll();
                return !pressedNow && pressedBefore;
            }
        }

        // An axis has no press history in Input, so its state is compared with the one seen on the last frame that read it.
        private void Poll()
        {
            if (polledFrame == Time.frameCount) return;
            polledFrame = Time.frameCount;
            pressedBefore = pressedNow;
            pressedNow = IsPressed;
        }
    }

    public class InputDevice
    {
        public InputControl Action1 { get; } = new InputControl("Action1", false);
        public InputControl Action2 { get; } = new InputControl("Action2", false);
        public InputControl Action3 { get; } = new InputControl("Action3", false);
        public InputControl Action4 { get; } = new InputControl("Action4", false);
        public InputControl DPadUp { get; } = new InputControl("DPadUp", false);
        public InputControl DPadDown { get; } = new InputControl("DPadDown", false);
        public InputControl DPadLeft { get; } = new InputControl("DPadLeft", false);
        public InputControl DPadRight { get; } = new InputControl("DPadRight", false);
        public InputControl LeftBumper { get; } = new InputControl("LeftBumper", false);
        public InputControl RightBumper { get; } = new InputControl("RightBumper", false);
        public InputControl LeftStickButton { get; } = new InputControl("LeftStickButton", false);
        public InputControl RightStickButton { get; } = new InputControl("RightStickButton", false);
        public InputControl LeftTrigger { get; } = new InputControl("LeftTrigger", true);
        public InputControl RightTrigger { get; } = new InputControl("RightTrigger", true);
        public InputControl LeftStickX { get; } = new InputControl("LeftStickX", true);
        public InputControl LeftStickY { get; } = new InputControl("LeftStickY", true);
        public InputControl RightStickX { get; } = new InputControl("RightStickX", true);
        public InputControl RightStickY { get; } = new InputControl("RightStickY", true);

        public bool CommandIsPressed { get { return Input.GetButton("Command"); } }
    }

    public static class InputManager
    {
        public static readonly ReadOnlyCollection<InputDevice> Devices = new List<InputDevice> { new InputDevice() }.AsReadOnly();
    }
}
