/*
 * Tracks VR controller buttons, touch-sensitive buttons and sticks, turning raw down, touch and
 * axis values into one-frame event flags such as pressed, released, tapped, double-tapped and
 * held. Each frame, Frame_Start clears the event flags. The Set methods then report changes of the
 * raw state and raise flags on the edges, and Update advances the hold and tap timers by
 * pelsara_Time.deltaTimeRealTime. Flags raised in a frame stay set until the next Frame_Start. The
 * timing thresholds are static, so all instances share them.
 */
namespace MelriVia
{
    /// <summary>
    /// State for a plain button. timeHeld measures the current press and lastTapTime the time since
    /// the last tap, and both grow only in Update.
    /// </summary>
    [System.Serializable]
    public class pelsara_ButtonState
    {
        /// <summary>
        /// When set to true between a press and its release, it suppresses the release, tap and
        /// held flags of that press. Every new press clears it again.
        /// </summary>
        public bool ignoreButtonUp = false;
        public bool isButtonDown = false;
        public bool wasButtonPressed = false;
        public bool wasButtonReleased = false;
        public bool wasButtonHeld = false;
        public bool wasButtonTapped = false;
        public bool wasButtonDoubleTapped = false;

        // Tunable parameters
        public static float TapDuration = 0.2f;                 // Button released within this duration after being originally pressed
        /// <summary>
        /// Both thresholds are static and shared by every instance, so changing one retunes all
        /// buttons at once.
        /// </summary>
        public static float HoldDuration = 0.4f;                // Button held down for this duration

        public float timeHeld = 0.0f;
        /// <summary>
        /// Latch that lets wasButtonHeld fire once per press. It is armed on press and disarmed the
        /// first time timeHeld reaches HoldDuration.
        /// </summary>
        protected bool isBeingHeld = false;
        /// <summary>
        /// Reset to zero on each tap, so it holds the time since the previous tap's release.
        /// </summary>
        protected float lastTapTime = 0.0f;

        /// <summary>
        /// True once the button has stayed down past TapDuration, as soon as a release could no
        /// longer count as a tap. This comes earlier than wasButtonHeld, which waits for
        /// HoldDuration.
        /// </summary>
        public bool IsBeingHeld()
        {
            return isButtonDown && timeHeld > TapDuration;
        }

        /// <summary>
        /// Clears only the one-frame event flags. isButtonDown, the timers and ignoreButtonUp carry
        /// over between frames.
        /// </summary>
        public virtual void Frame_Start()
        {
            wasButtonPressed = false;
            wasButtonTapped = false;
            wasButtonDoubleTapped = false;
            wasButtonReleased = false;
            wasButtonHeld = false;
        }

        /// <summary>
        /// Acts only on a change, so reporting the same state every frame raises no further flags.
        /// </summary>
        public virtual void SetButtonDownState(bool isDown)
        {
            if (isButtonDown != isDown)
            {
                isButtonDown = isDown;
                if (isButtonDown)
                {
                    wasButtonPressed = true;
                    timeHeld = 0.0f;
                    isBeingHeld = true;
                    ignoreButtonUp = false;
                }
                else
                {
                    wasButtonReleased = !ignoreButtonUp;

                    // A release counts as a tap when the press lasted at most TapDuration, as
                    // measured by the Update calls made while it was down.
                    if (timeHeld <= TapDuration)
                    {
                        wasButtonTapped = !ignoreButtonUp;
                        // Example with the default 0.2 s: a tap released at 1.00 s resets
                        // lastTapTime. If the next tap is released at 1.15 s, Update has grown
                        // lastTapTime to about 0.15, which is below 0.2, so this tap is also a
                        // double tap. This flag is not gated by ignoreButtonUp.
                        wasButtonDoubleTapped = lastTapTime < TapDuration;

                        lastTapTime = 0.0f;
                    }
                }
            }
        }

        public virtual void Update()
        {
            float deltaTime = pelsara_Time.deltaTimeRealTime;

            // Grows on every call, whether or not the button is down.
            lastTapTime += deltaTime;

            if (isButtonDown)
            {
                timeHeld += deltaTime;
                // Example: with HoldDuration 0.4 and 0.25 s frames, timeHeld is 0.25 after the
                // first Update and 0.5 after the second. wasButtonHeld is raised on that second
                // frame, and the latch keeps it from firing again until the next press.
                if (isBeingHeld && timeHeld >= HoldDuration)
                {
                    wasButtonHeld = !ignoreButtonUp;
                    isBeingHeld = false;
                }
            }
        }
    }

    /// <summary>
    /// Adds a touch layer with its own timer and tap flags. A physical press takes precedence over
    /// touch.
    /// </summary>
    [System.Serializable]
    public class pelsara_TouchButtonState : pelsara_ButtonState
    {
        public float timeTouched = 0.0f;

        public bool wasButtonTouchHeld = false;
        public bool wasButtonTouchTapped = false;
        public bool wasButtonDoubleTouchTapped = false;
        public bool wasButtonTouched = false;
        public bool isButtonBeingTouched = false;
        public bool wasButtonUntouched = false;
        /// <summary>
        /// Set when the button is pressed while touched. While it is set, the end of a touch raises
        /// no untouch or touch-tap flags, and a new touch clears it.
        /// </summary>
        public bool cancelTouch = false;

        protected float lastTouchTapTime = 0.0f;
        

        /// <summary>
        /// Touch counterpart of IsBeingHeld, measured with timeTouched.
        /// </summary>
        public bool IsTouchBeingHeld()
        {
            return isButtonBeingTouched && timeTouched > TapDuration;
        }

        public override void Frame_Start()
        {
            wasButtonPressed = false;
            wasButtonTapped = false;
            wasButtonDoubleTapped = false;
            wasButtonReleased = false;
            wasButtonHeld = false;
            wasButtonTouchTapped = false;
            wasButtonDoubleTouchTapped = false;
            wasButtonTouched = false;
            wasButtonUntouched = false;
            wasButtonTouchHeld = false;
        }


        public override void SetButtonDownState(bool isDown)
        {
            if (isButtonDown != isDown)
            {
                isButtonDown = isDown;
                if (isButtonDown)
                {
                    wasButtonPressed = true;
                    timeHeld = 0.0f;
                    isBeingHeld = true;
                    // A press ends the current touch without raising wasButtonUntouched, and
                    // cancelTouch marks that touch as consumed by the press.
                    if (isButtonBeingTouched)
                    {
                        cancelTouch = true;
                    }
                    isButtonBeingTouched = false;
                    ignoreButtonUp = false;
                }
                else
                {
                    // Here a release is reported only for presses shorter than HoldDuration, so a
                    // long hold yields wasButtonHeld but no wasButtonReleased.
                    wasButtonReleased = timeHeld < HoldDuration && !ignoreButtonUp;

                    if (timeHeld <= TapDuration)
                    {
                        wasButtonTapped = !ignoreButtonUp;
                        wasButtonDoubleTapped = lastTapTime < TapDuration;

                        lastTapTime = 0.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Touch changes are ignored while the button is down, so touch tracking resumes only on
        /// the first call after the release.
        /// </summary>
        public virtual void SetButtonTouchState(bool isTouched)
        {
            if (isButtonDown)       // only when button is not being pressed already
            {
                return;
            }
            if (isButtonBeingTouched != isTouched)
            {
                isButtonBeingTouched = isTouched;
                if (isButtonBeingTouched)
                {
                    wasButtonTouched = true;
                    timeTouched = 0.0f;
                    // Reached only when the button is up, so every new touch clears cancelTouch.
                    if (!isButtonDown)
                    {
                        cancelTouch = false;
                    }
                    ignoreButtonUp = false;
                }
                else
                {
                    if (!cancelTouch)
                    {
                        wasButtonUntouched = !ignoreButtonUp;

                        // Uses the same tap and double-tap rule as presses, applied to timeTouched
                        // and lastTouchTapTime with the shared TapDuration.
                        if (timeTouched <= TapDuration)
                        {
                            wasButtonTouchTapped = !ignoreButtonUp;
                            wasButtonDoubleTouchTapped = lastTouchTapTime < TapDuration;

                            lastTouchTapTime = 0.0f;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// timeTouched grows only during a touch. Both tap timers grow on every call, giving the
        /// gap since the last tap of each kind.
        /// </summary>
        public override void Update()
        {
            float deltaTime = pelsara_Time.deltaTimeRealTime;

            if (isButtonBeingTouched)
            {
                timeTouched += deltaTime;
            }

            lastTapTime += deltaTime;
            lastTouchTapTime += deltaTime;

            if (isButtonDown)
            {
                timeHeld += deltaTime;
                if (isBeingHeld && timeHeld >= HoldDuration)
                {
                    wasButtonHeld = !ignoreButtonUp;
                    isBeingHeld = false;
                }
            }
        }
    }

    /// <summary>
    /// Adds a 2D axis to a touch button. SetAxisValue stores the current position, and the press
    /// and touch setters record where a press or touch began and, when it ends, the movement since
    /// then.
    /// </summary>
    [System.Serializable]
    public class pelsara_StickState : pelsara_TouchButtonState
    {
        public UnityEngine.Vector2 axisValues;

        /// <summary>
        /// Start positions are captured from axisValues when a touch or press begins. They read
        /// whatever axisValues holds at that moment, so the frame's axis should be set before the
        /// down and touch states.
        /// </summary>
        private UnityEngine.Vector2 lastTouchPosition;
        private UnityEngine.Vector2 lastPressPosition;

        /// <summary>
        /// One-frame deltas, filled when a touch or press ends and cleared by the next Frame_Start.
        /// Example: a touch starting at (0.1, 0.2) and ending at (0.6, -0.3) gives touchDelta (0.5,
        /// -0.5).
        /// </summary>
        public UnityEngine.Vector2 touchDelta;
        public UnityEngine.Vector2 pressDelta;

        public override void Frame_Start()
        {
            wasButtonPressed = false;
            wasButtonTapped = false;
            wasButtonDoubleTapped = false;
            wasButtonReleased = false;
            wasButtonHeld = false;
            wasButtonTouchTapped = false;
            wasButtonDoubleTouchTapped = false;
            wasButtonTouched = false;
            wasButtonUntouched = false;
            wasButtonTouchHeld = false;

            touchDelta.x = 0.0f;
            touchDelta.y = 0.0f;
            pressDelta.x = 0.0f;
            pressDelta.y = 0.0f;
        }


        public override void SetButtonTouchState(bool isTouched)
        {
            if (isButtonDown)
            {
                return;
            }
            if (isButtonBeingTouched != isTouched)
            {
                isButtonBeingTouched = isTouched;
                if (isButtonBeingTouched)
                {
                    wasButtonTouched = true;
                    lastTouchPosition.x = axisValues.x;
                    lastTouchPosition.y = axisValues.y;

                    if (!isButtonDown)
                    {
                        cancelTouch = false;
                    }
                    timeTouched = 0.0f;
                    ignoreButtonUp = false;
                }
                else
                {
                    if (!cancelTouch)
                    {
                        wasButtonUntouched = !ignoreButtonUp;

                        if (timeTouched <= TapDuration)
                        {
                            wasButtonTouchTapped = !ignoreButtonUp;
                            wasButtonDoubleTouchTapped = lastTouchTapTime < TapDuration;

                            lastTouchTapTime = 0.0f;
                        }
                    }
                    // The delta is computed even when cancelTouch suppressed the untouch flags.
                    touchDelta.x = axisValues.x - lastTouchPosition.x;
                    touchDelta.y = axisValues.y - lastTouchPosition.y;

                    lastTouchPosition.x = 0.0f;
                    lastTouchPosition.y = 0.0f;
                }
            }
        }


        /// <summary>
        /// Differs from the base in two ways: a press leaves isButtonBeingTouched set, and a
        /// release is reported whatever the hold length.
        /// </summary>
        public override void SetButtonDownState(bool isDown)
        {
            if (isButtonDown != isDown)
            {
                isButtonDown = isDown;
                if (isButtonDown)
                {
                    wasButtonPressed = true;
                    lastPressPosition.x = axisValues.x;
                    lastPressPosition.y = axisValues.y;

                    timeHeld = 0.0f;
                    isBeingHeld = true;
                    // Because the touch stays marked active, the touch ending after the release
                    // reaches the end branch of SetButtonTouchState with cancelTouch set. No
                    // untouch or touch-tap flags are raised, but touchDelta is still filled.
                    if (isButtonBeingTouched)
                    {
                        cancelTouch = true;
                    }
                    ignoreButtonUp = false;
                }
                else
                {
                    wasButtonReleased = !ignoreButtonUp;
                    pressDelta.x = axisValues.x - lastPressPosition.x;
                    pressDelta.y = axisValues.y - lastPressPosition.y;

                    if (timeHeld <= TapDuration)
                    {
                        wasButtonTapped = !ignoreButtonUp;
                        wasButtonDoubleTapped = lastTapTime < TapDuration;

                        lastTapTime = 0.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the axis only. It raises no flags and changes no delta until a touch or press
        /// ends.
        /// </summary>
        public virtual void SetAxisValue(float x, float y)
        {
            axisValues.x = x;
            axisValues.y = y;
        }
    }
}
