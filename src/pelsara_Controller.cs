/*
 * Gathers input each frame from up to four InControl devices, plus per-pad external device feeds,
 * a 3dRudder and VR controllers, and publishes it as shared state on pelsara_GlobalVariables.
 * Update first clears the per-frame globals. It then builds a bitmask of pressed, released and
 * held buttons for each pad, derives stick-as-dpad steps and auto-repeat, and advances rumble
 * timers. Next it picks one controlling pad and resolves that pad's bits, merged with its external
 * device data, into named button, trigger and stick globals. Registered actuators run after that
 * in priority order, and external device data is reset last; LateUpdate hands the
 * combine-Move-buttons flag to the PS4 script.
 */
using MelriVia;
using System;
using UnityEngine;

/// <summary>
/// Runs as a MonoBehaviour singleton: Awake sets instance, and Start caches the PS4 script and
/// builds the external device table that Update reads.
/// </summary>
public class pelsara_Controller : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the instance that woke last; other code reaches the controller through it.
	/// </summary>
	public static pelsara_Controller instance;

	/// <summary>
	/// Per-pad impulse strengths, indexed by pad 0 to 3; while an impulse runs, Process_Impulse
	/// writes impulseLarge to motor 1 and impulseSmall to motor 0.
	/// </summary>
	protected float[] impulseLarge = new float[4];

	protected float[] impulseSmall = new float[4];

	/// <summary>
	/// Impulse durations in seconds for motor 0 and motor 1; a value above zero marks that impulse
	/// as active and makes Update call Process_Impulse for the pad.
	/// </summary>
	protected float[] impulseTime = new float[4];

	protected float[] impulseTime2 = new float[4];

	protected float[] impulsePeakTime = new float[4];

	/// <summary>
	/// Seconds elapsed in each pad's running impulse; the impulse ends when this reaches the
	/// matching duration.
	/// </summary>
	protected float[] currentImpulseTime = new float[4];

	protected float[] currentImpulseTime2 = new float[4];

	/// <summary>
	/// Source of the rotation, x and y values that Update adds to the controlling pad's sticks; it
	/// is dereferenced whenever a controlling pad exists.
	/// </summary>
	public pelsara_3dRudder rudderScript;

	/// <summary>
	/// Seconds the command (menu) button has been held on each pad, used to tell a short tap from a
	/// long hold in VR mode.
	/// </summary>
	protected float[] menuPressedTimer = new float[4];

	/// <summary>
	/// Button and stick state pushed in from a device that InControl does not read, one instance
	/// per pad, filled through the Set_ methods and read by Update for the controlling pad. Each
	/// button has a held flag and a Pressed flag that is true only for the call where it went from
	/// up to down.
	/// </summary>
	public class external_device
	{
		public float stickX;

		public float stickY;

		public float throttle;

		public float steering;

		public bool haveStickData;

		public bool buttonX;

		public bool buttonO;

		public bool buttonSquare;

		public bool buttonTriangle;

		public bool buttonMenu;

		public bool buttonXPressed;

		public bool buttonOPressed;

		public bool buttonSquarePressed;

		public bool buttonTrianglePressed;

		public bool buttonMenuPressed;

		public bool L1;

		public bool L2;

		public bool L3;

		public bool R1;

		public bool R2;

		public bool R3;

		public bool L1Pressed;

		public bool L2Pressed;

		public bool L3Pressed;

		public bool R1Pressed;

		public bool R2Pressed;

		public bool R3Pressed;

		public bool dpadUp;

		public bool dpadDown;

		public bool dpadLeft;

		public bool dpadRight;

		public bool dpadUpPressed;

		public bool dpadDownPressed;

		public bool dpadLeftPressed;

		public bool dpadRightPressed;

		/// <summary>
		/// Clears every stick, held and pressed value, unlike Reset_Data, which keeps the held
		/// flags.
		/// </summary>
		public void Init_Data()
		{
			haveStickData = false;
			throttle = 0f;
			steering = 0f;
			stickX = 0f;
			stickY = 0f;
			buttonX = false;
			buttonO = false;
			buttonSquare = false;
			buttonMenu = false;
			buttonTriangle = false;
			buttonXPressed = false;
			buttonOPressed = false;
			buttonSquarePressed = false;
			buttonTrianglePressed = false;
			buttonMenuPressed = false;
			L1 = false;
			L2 = false;
			L3 = false;
			R1 = false;
			R2 = false;
			R3 = false;
			L1Pressed = false;
			L2Pressed = false;
			L3Pressed = false;
			R1Pressed = false;
			R2Pressed = false;
			R3Pressed = false;
			dpadUp = false;
			dpadDown = false;
			dpadLeft = false;
			dpadRight = false;
			dpadUpPressed = false;
			dpadDownPressed = false;
			dpadLeftPressed = false;
			dpadRightPressed = false;
		}

		/// <summary>
		/// Called at the end of every controller Update: clears stick data and the one-frame
		/// pressed flags but keeps held flags, so the next Set_ call can still detect an up-to-down
		/// change. Held flags such as L2 or R1 stay true until a Set_ call writes them false.
		/// </summary>
		public void Reset_Data()
		{
			haveStickData = false;
			throttle = 0f;
			steering = 0f;
			stickX = 0f;
			stickY = 0f;
			buttonXPressed = false;
			buttonOPressed = false;
			buttonSquarePressed = false;
			buttonTrianglePressed = false;
			buttonMenuPressed = false;
			L1Pressed = false;
			L2Pressed = false;
			L3Pressed = false;
			R1Pressed = false;
			R2Pressed = false;
			R3Pressed = false;
			dpadUpPressed = false;
			dpadDownPressed = false;
			dpadLeftPressed = false;
			dpadRightPressed = false;
		}

		/// <summary>
		/// Stores one frame of stick and face-button input and marks stick data as present.
		/// Steering is the sum of three inputs, e.g. 0.5 + 0.25 + (-0.25) gives 0.5, with no
		/// clamping here.
		/// </summary>
		public void Set_Control_Values(float x, float y, float throttleValue, float steeringValue, float twistValue, float Throttle_Handle_Lever, bool xDown, bool oDown, bool squareDown, bool triangleDown, bool menuDown)
		{
			haveStickData = true;
			stickX = x;
			stickY = y;
			throttle = throttleValue;
			steering = steeringValue + twistValue + Throttle_Handle_Lever;
			// Each pressed flag is computed before its held flag is overwritten, so it compares
			// the new state with the previous call's; a button held over two calls yields true,
			// then false.
			buttonXPressed = xDown && !buttonX;
			buttonOPressed = oDown && !buttonO;
			buttonSquarePressed = squareDown && !buttonSquare;
			buttonTrianglePressed = triangleDown && !buttonTriangle;
			buttonX = xDown;
			buttonO = oDown;
			buttonSquare = squareDown;
			buttonTriangle = triangleDown;
			buttonMenuPressed = menuDown && !buttonMenu;
			buttonMenu = menuDown;
		}

		/// <summary>
		/// Same edge detection as the face buttons: a direction's Pressed flag is true only when
		/// that direction was up at the previous call.
		/// </summary>
		public void Set_Dpad(bool upDown, bool downDown, bool leftDown, bool rightDown)
		{
			dpadUpPressed = upDown && !dpadUp;
			dpadDownPressed = downDown && !dpadDown;
			dpadLeftPressed = leftDown && !dpadLeft;
			dpadRightPressed = rightDown && !dpadRight;
			dpadUp = upDown;
			dpadDown = downDown;
			dpadLeft = leftDown;
			dpadRight = rightDown;
		}

		/// <summary>
		/// Same edge detection for the shoulder, trigger and stick-click buttons; the held flags
		/// stay set across Reset_Data until the next call here.
		/// </summary>
		public void Set_Trigger_Buttons(bool L1Down, bool L2Down, bool L3Down, bool R1Down, bool R2Down, bool R3Down)
		{
			L1Pressed = L1Down && !L1;
			L2Pressed = L2Down && !L2;
			L3Pressed = L3Down && !L3;
			R1Pressed = R1Down && !R1;
			R2Pressed = R2Down && !R2;
			R3Pressed = R3Down && !R3;
			L1 = L1Down;
			L2 = L2Down;
			L3 = L3Down;
			R1 = R1Down;
			R2 = R2Down;
			R3 = R3Down;
		}
	}

	[NonSerialized]
	public byte numConnnectedControllers;

	/// <summary>
	/// Set by other code during a frame, then forwarded to the PS4 script and cleared in
	/// LateUpdate, so it has to be set again every frame to stay on.
	/// </summary>
	[NonSerialized]
	public bool needToCombineMoveButtons;

	/// <summary>
	/// Stick-button held states from the previous Update; they turn
	/// controllerStickButtonLeftPressed and RightPressed into one-frame edges.
	/// </summary>
	protected bool lastStickButtonPressLeft;

	protected bool lastStickButtonPressRight;

	/// <summary>
	/// Number of live entries at the front of inputActuators; static, so it is shared by every
	/// instance.
	/// </summary>
	protected static byte numInputActuators;

	/// <summary>
	/// Current capacity of inputActuators; Add_Actuator grows the array by 10 once the count
	/// reaches it, which keeps a free slot for the next insert.
	/// </summary>
	protected static byte numAvailableInputActuators = 10;

	/// <summary>
	/// Registered actuators, kept in descending priorityLevel order so that higher-priority ones
	/// get Process_Input first.
	/// </summary>
	protected static pelsara_Actuator[] inputActuators = new pelsara_Actuator[10];

	[NonSerialized]
	public bool usingDualMove;

	/// <summary>
	/// Control scheme that decides how Controller_Rumble_Impulse routes rumble to pads and Move
	/// controllers.
	/// </summary>
	[NonSerialized]
	public pelsara_PlayerControls.Controll_Scheme ps4ControlsMode;

	private pelsara_PS4 mainPS4Script;

	/// <summary>
	/// One external_device per pad, created by Init_Controllers; Update reads the controlling pad's
	/// entry and resets every entry at the end of the frame.
	/// </summary>
	[NonSerialized]
	public external_device[] externalDeviceData;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Caches pelsara_PS4.instance, which Update uses for Move controller buttons and the rumble
	/// routing uses for controller flags.
	/// </summary>
	protected virtual void Start()
	{
		mainPS4Script = pelsara_PS4.instance;
		Init_Controllers();
	}

	/// <summary>
	/// Restarts menu hold timing for all four pads when a level loads.
	/// </summary>
	private void OnLevelWasLoaded()
	{
		for (int i = 0; i < 4; i++)
		{
			menuPressedTimer[i] = 0f;
		}
	}

	/// <summary>
	/// All timers in this pass advance by pelsara_GlobalVariables.deltaTime, so they run at
	/// whatever rate that value is set to.
	/// </summary>
	protected virtual void Update()
	{
		// At most four devices are read, matching the four-slot per-pad arrays; any further
		// devices are ignored.
		byte deviceCount = 0;
		deviceCount = (byte)Mathf.Min(InControl.InputManager.Devices.Count, 4);
		// Reset to -1 each frame; the pad loop overwrites it for every pad that gives input, so
		// when several pads are active the highest index wins.
		pelsara_GlobalVariables.lastPlayerToProvideInput = -1;
		// Clears the resolved globals before the pad loop, so last frame's values don't persist
		// when no pad is controlling.
		Reset_Global_Controller_Variables();
		for (sbyte pad = 0; pad < deviceCount; pad++)
		{
			// Per-pad one-frame flags are cleared here and then rebuilt from this frame's device
			// state.
			pelsara_GlobalVariables.stickDownPressed[pad] = false;
			pelsara_GlobalVariables.stickUpPressed[pad] = false;
			pelsara_GlobalVariables.stickLeftPressed[pad] = false;
			pelsara_GlobalVariables.stickRightPressed[pad] = false;
			pelsara_GlobalVariables.DPadNavigation[pad] = false;
			pelsara_GlobalVariables.gameButtonPress[pad] = 0uL;
			InControl.InputDevice inputDevice = InControl.InputManager.Devices[pad];
			// For each action button only one of pressed (bits 1 to 8), released (512 to 4096) or
			// held (8388608, 16777216, 33554432, 67108864) is set per frame, because WasPressed is
			// tested first. On the frame of a press the held bit is therefore not set.
			if (inputDevice.Action1.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 1uL;
			}
			else if (inputDevice.Action1.WasReleased)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 512uL;
			}
			else if (inputDevice.Action1.IsPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 8388608uL;
			}
			if (inputDevice.Action2.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 2uL;
			}
			else if (inputDevice.Action2.WasReleased)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 1024uL;
			}
			else if (inputDevice.Action2.IsPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 16777216uL;
			}
			if (inputDevice.Action3.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 4uL;
			}
			else if (inputDevice.Action3.WasReleased)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 2048uL;
			}
			else if (inputDevice.Action3.IsPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 33554432uL;
			}
			if (inputDevice.Action4.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 8uL;
			}
			else if (inputDevice.Action4.WasReleased)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 4096uL;
			}
			else if (inputDevice.Action4.IsPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 67108864uL;
			}
			// Only one dpad direction is recorded per frame, tested in the order up, down, left,
			// right; when two go down on the same frame, the earlier one in that order wins.
			if (inputDevice.DPadUp.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 32uL;
				pelsara_GlobalVariables.DPadNavigation[pad] = true;
			}
			else if (inputDevice.DPadDown.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 64uL;
				pelsara_GlobalVariables.DPadNavigation[pad] = true;
			}
			else if (inputDevice.DPadLeft.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 128uL;
				pelsara_GlobalVariables.DPadNavigation[pad] = true;
			}
			else if (inputDevice.DPadRight.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 256uL;
				pelsara_GlobalVariables.DPadNavigation[pad] = true;
			}
			// Shoulder buttons get a pressed bit and a held bit but no released bit, and as with
			// the action buttons the held bit is skipped on the press frame.
			if (inputDevice.LeftBumper.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 8192uL;
			}
			else if (inputDevice.LeftBumper.IsPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 268435456uL;
			}
			if (inputDevice.RightBumper.WasPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 16384uL;
			}
			else if (inputDevice.RightBumper.IsPressed)
			{
				pelsara_GlobalVariables.gameButtonPress[pad] |= 536870912uL;
			}
			// The menu bit (16) fires on release, not on press. Outside VR any release fires it.
			// In VR mode only a hold shorter than 0.5 s fires it, e.g. a 0.3 s tap fires and a 0.7
			// s hold does not.
			if (inputDevice.CommandIsPressed)
			{
				menuPressedTimer[pad] += pelsara_GlobalVariables.deltaTime;
			}
			else if (menuPressedTimer[pad] > 0f)
			{
				if (!pelsara_Variables.vrMode || menuPressedTimer[pad] < 0.5f)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 16uL;
				}
				menuPressedTimer[pad] = 0f;
			}
			// With swapSticks set, the two stick clicks trade bits, so bit 2097152 always stands
			// for the logical left stick click.
			if (!pelsara_GlobalVariables.swapSticks)
			{
				if (inputDevice.LeftStickButton.IsPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 2097152uL;
				}
				if (inputDevice.RightStickButton.IsPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 4194304uL;
				}
			}
			else
			{
				if (inputDevice.RightStickButton.IsPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 2097152uL;
				}
				if (inputDevice.LeftStickButton.IsPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 4194304uL;
				}
			}
			// A deflection past 0.5 on either stick, or triangle on either of this pad's Move
			// controllers, counts as a right step. stickDPadX remembers last frame's direction, so
			// stickRightPressed fires only on the first frame of the step.
			if (inputDevice.LeftStickX.Value > 0.5f || inputDevice.RightStickX.Value > 0.5f || mainPS4Script.moveControllersPrimary[pad].trianglePressed || mainPS4Script.moveControllersSecondary[pad].trianglePressed)
			{
				if (pelsara_GlobalVariables.stickDPadX[pad] != 1)
				{
					pelsara_GlobalVariables.stickRightPressed[pad] = true;
					pelsara_GlobalVariables.DPadNavigation[pad] = true;
				}
				pelsara_GlobalVariables.stickDPadX[pad] = 1;
			}
			else if (inputDevice.LeftStickX.Value < -0.5f || inputDevice.RightStickX.Value < -0.5f)
			{
				// A left step has no Move controller input; it uses the same 0.5 threshold on
				// either stick, in the negative direction.
				if (pelsara_GlobalVariables.stickDPadX[pad] != -1)
				{
					pelsara_GlobalVariables.stickLeftPressed[pad] = true;
					pelsara_GlobalVariables.DPadNavigation[pad] = true;
				}
				pelsara_GlobalVariables.stickDPadX[pad] = -1;
			}
			else
			{
				// Inside the ±0.5 band the step state returns to 0, so the next deflection counts
				// as a new press.
				pelsara_GlobalVariables.stickDPadX[pad] = 0;
			}
			// Vertical steps work like the horizontal ones, with square on either Move controller
			// acting as an up step.
			if (inputDevice.LeftStickY.Value > 0.5f || inputDevice.RightStickY.Value > 0.5f || mainPS4Script.moveControllersPrimary[pad].squarePressed || mainPS4Script.moveControllersSecondary[pad].squarePressed)
			{
				if (pelsara_GlobalVariables.stickDPadY[pad] != 1)
				{
					pelsara_GlobalVariables.stickUpPressed[pad] = true;
					pelsara_GlobalVariables.DPadNavigation[pad] = true;
				}
				pelsara_GlobalVariables.stickDPadY[pad] = 1;
			}
			else if (inputDevice.LeftStickY.Value < -0.5f || inputDevice.RightStickY.Value < -0.5f)
			{
				if (pelsara_GlobalVariables.stickDPadY[pad] != -1)
				{
					pelsara_GlobalVariables.stickDownPressed[pad] = true;
					pelsara_GlobalVariables.DPadNavigation[pad] = true;
				}
				pelsara_GlobalVariables.stickDPadY[pad] = -1;
			}
			else
			{
				pelsara_GlobalVariables.stickDPadY[pad] = 0;
			}
			// Auto-repeat runs only on frames with no other button bit. A held dpad direction, or
			// a stick step when dpadStickRepeat is on, adds deltaTime to DPadRepeatTimer; each
			// time the timer exceeds 0.25 s, 0.125 s is taken off and the direction bit is
			// emitted. With deltaTime 0.04 the first repeat fires on the seventh held frame
			// (0.28), the timer drops to 0.155, and later repeats fire every third frame. A dpad
			// press frame carries its own bit, so the timer restarts there.
			if (pelsara_GlobalVariables.gameButtonPress[pad] == 0L)
			{
				if (inputDevice.DPadUp.IsPressed || (pelsara_GlobalVariables.dpadStickRepeat && pelsara_GlobalVariables.stickDPadY[pad] == 1))
				{
					pelsara_GlobalVariables.DPadRepeatTimer[pad] += pelsara_GlobalVariables.deltaTime;
					if (pelsara_GlobalVariables.DPadRepeatTimer[pad] > 0.25f)
					{
						pelsara_GlobalVariables.DPadRepeatTimer[pad] -= 0.125f;
						// Plain assignment suffices because the mask was zero on entry to this
						// branch.
						pelsara_GlobalVariables.gameButtonPress[pad] = 32uL;
						pelsara_GlobalVariables.DPadNavigation[pad] = true;
					}
				}
				else if (inputDevice.DPadDown.IsPressed || (pelsara_GlobalVariables.dpadStickRepeat && pelsara_GlobalVariables.stickDPadY[pad] == -1))
				{
					pelsara_GlobalVariables.DPadRepeatTimer[pad] += pelsara_GlobalVariables.deltaTime;
					if (pelsara_GlobalVariables.DPadRepeatTimer[pad] > 0.25f)
					{
						pelsara_GlobalVariables.DPadRepeatTimer[pad] -= 0.125f;
						pelsara_GlobalVariables.gameButtonPress[pad] = 64uL;
						pelsara_GlobalVariables.DPadNavigation[pad] = true;
					}
				}
				else if (inputDevice.DPadRight.IsPressed || (pelsara_GlobalVariables.dpadStickRepeat && pelsara_GlobalVariables.stickDPadX[pad] == 1))
				{
					pelsara_GlobalVariables.DPadRepeatTimer[pad] += pelsara_GlobalVariables.deltaTime;
					if (pelsara_GlobalVariables.DPadRepeatTimer[pad] > 0.25f)
					{
						pelsara_GlobalVariables.DPadRepeatTimer[pad] -= 0.125f;
						pelsara_GlobalVariables.gameButtonPress[pad] = 256uL;
						pelsara_GlobalVariables.DPadNavigation[pad] = true;
					}
				}
				else if (inputDevice.DPadLeft.IsPressed || (pelsara_GlobalVariables.dpadStickRepeat && pelsara_GlobalVariables.stickDPadX[pad] == -1))
				{
					pelsara_GlobalVariables.DPadRepeatTimer[pad] += pelsara_GlobalVariables.deltaTime;
					if (pelsara_GlobalVariables.DPadRepeatTimer[pad] > 0.25f)
					{
						pelsara_GlobalVariables.DPadRepeatTimer[pad] -= 0.125f;
						pelsara_GlobalVariables.gameButtonPress[pad] = 128uL;
						pelsara_GlobalVariables.DPadNavigation[pad] = true;
					}
				}
				else
				{
					// With no direction held, the timer resets, so the next hold waits the full
					// 0.25 s again.
					pelsara_GlobalVariables.DPadRepeatTimer[pad] = 0f;
				}
			}
			else
			{
				pelsara_GlobalVariables.DPadRepeatTimer[pad] = 0f;
			}
			// Trigger bits follow swapTriggers: when it is set, the right trigger drives the
			// logical left bits (524288, 131072, 32768) and the left trigger the right ones.
			// Unlike the face buttons, the held bits are tested separately from press and release,
			// so a press frame can carry both.
			if (!pelsara_GlobalVariables.swapTriggers)
			{
				if (inputDevice.LeftTrigger.WasPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 524288uL;
				}
				else if (inputDevice.LeftTrigger.WasReleased)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 131072uL;
				}
				if (inputDevice.RightTrigger.WasPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 1048576uL;
				}
				else if (inputDevice.RightTrigger.WasReleased)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 262144uL;
				}
				if (inputDevice.LeftTrigger.IsPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 32768uL;
				}
				if (inputDevice.RightTrigger.IsPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 65536uL;
				}
			}
			else
			{
				if (inputDevice.RightTrigger.WasPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 524288uL;
				}
				else if (inputDevice.RightTrigger.WasReleased)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 131072uL;
				}
				if (inputDevice.LeftTrigger.WasPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 1048576uL;
				}
				else if (inputDevice.LeftTrigger.WasReleased)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 262144uL;
				}
				if (inputDevice.RightTrigger.IsPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 32768uL;
				}
				if (inputDevice.LeftTrigger.IsPressed)
				{
					pelsara_GlobalVariables.gameButtonPress[pad] |= 65536uL;
				}
			}
			// Raw stick values are stored for every pad; rudder and external inputs are added
			// later, and only to the controlling pad's resolved values.
			pelsara_GlobalVariables.gamePadStates[pad].ThumbSticksLeftX = inputDevice.LeftStickX.Value;
			pelsara_GlobalVariables.gamePadStates[pad].ThumbSticksLeftY = inputDevice.LeftStickY.Value;
			pelsara_GlobalVariables.gamePadStates[pad].ThumbSticksRightX = inputDevice.RightStickX.Value;
			pelsara_GlobalVariables.gamePadStates[pad].ThumbSticksRightY = inputDevice.RightStickY.Value;
			// Any button bit, or a stick held past the step threshold, counts as input from this
			// pad.
			if (pelsara_GlobalVariables.gameButtonPress[pad] != 0L || pelsara_GlobalVariables.stickDPadX[pad] != 0 || pelsara_GlobalVariables.stickDPadY[pad] != 0)
			{
				pelsara_GlobalVariables.lastPlayerToProvideInput = pad;
			}
			// Impulses are processed before the rumble countdown below, so each frame the impulse
			// rewrites its motor timer and the countdown cannot end it early.
			if (impulseTime[pad] > 0f || impulseTime2[pad] > 0f)
			{
				Process_Impulse(pad);
			}
			// Each of the two motors counts down while it has time or strength. It is zeroed once
			// time runs out, its strength is zero, or rumble is disabled. rumbleStateChanged is
			// set on every frame a motor is active, including the frame it stops.
			for (sbyte motor = 0; motor < 2; motor = (sbyte)(motor + 1))
			{
				if (pelsara_GlobalVariables.gamePadStates[pad].rumbleTimer[motor] > 0f || pelsara_GlobalVariables.gamePadStates[pad].rumbleValues[motor] > 0f)
				{
					pelsara_GlobalVariables.gamePadStates[pad].rumbleStateChanged = true;
					pelsara_GlobalVariables.gamePadStates[pad].rumbleTimer[motor] -= pelsara_GlobalVariables.deltaTime;
					if (pelsara_GlobalVariables.gamePadStates[pad].rumbleTimer[motor] <= 0f || pelsara_GlobalVariables.gamePadStates[pad].rumbleValues[motor] == 0f || !pelsara_GlobalVariables.rumbleEnabled)
					{
						pelsara_GlobalVariables.gamePadStates[pad].rumbleTimer[motor] = 0f;
						pelsara_GlobalVariables.gamePadStates[pad].rumbleValues[motor] = 0f;
					}
				}
			}
		}
		// If the controlling index is unset or past the connected devices, control moves to the
		// pad that gave input this frame, or to pad 0 when devices exist but none gave input; with
		// no devices the index is left unchanged.
		if (pelsara_GlobalVariables.controllingPlayerIndex < 0 || pelsara_GlobalVariables.controllingPlayerIndex >= deviceCount)
		{
			if (pelsara_GlobalVariables.lastPlayerToProvideInput > -1 && pelsara_GlobalVariables.lastPlayerToProvideInput < deviceCount)
			{
				pelsara_GlobalVariables.controllingPlayerIndex = (sbyte)pelsara_GlobalVariables.lastPlayerToProvideInput;
			}
			else if (deviceCount > 0)
			{
				pelsara_GlobalVariables.controllingPlayerIndex = 0;
			}
		}
		else if (pelsara_UI.instance.mainMenuActive && pelsara_GlobalVariables.lastPlayerToProvideInput > -1 && pelsara_GlobalVariables.lastPlayerToProvideInput < deviceCount)
		{
			// While the main menu is active, control follows whichever pad gave input most
			// recently.
			pelsara_GlobalVariables.controllingPlayerIndex = (sbyte)pelsara_GlobalVariables.lastPlayerToProvideInput;
		}
		// Resolves the controlling pad's bitmask into named globals, ORing in the matching
		// external_device flags so either source can drive each action.
		if (pelsara_GlobalVariables.controllingPlayerIndex > -1)
		{
			pelsara_GlobalVariables.controllerDPadUpPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x20) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].dpadUpPressed;
			pelsara_GlobalVariables.controllerDPadDownPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x40) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].dpadDownPressed;
			pelsara_GlobalVariables.controllerDPadLeftPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x80) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].dpadLeftPressed;
			pelsara_GlobalVariables.controllerDPadRightPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x100) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].dpadRightPressed;
			// UI navigation accepts either a dpad step or a stick step; e.g. pushing a stick past
			// 0.5 upward sets controllerUiElementUpPressed with no dpad bit at all.
			pelsara_GlobalVariables.controllerUiElementUpPressed = pelsara_GlobalVariables.controllerDPadUpPressed || pelsara_GlobalVariables.stickUpPressed[pelsara_GlobalVariables.controllingPlayerIndex];
			pelsara_GlobalVariables.controllerUiElementDownPressed = pelsara_GlobalVariables.controllerDPadDownPressed || pelsara_GlobalVariables.stickDownPressed[pelsara_GlobalVariables.controllingPlayerIndex];
			pelsara_GlobalVariables.controllerUiElementLeftPressed = pelsara_GlobalVariables.controllerDPadLeftPressed || pelsara_GlobalVariables.stickLeftPressed[pelsara_GlobalVariables.controllingPlayerIndex];
			pelsara_GlobalVariables.controllerUiElementRightPressed = pelsara_GlobalVariables.controllerDPadRightPressed || pelsara_GlobalVariables.stickRightPressed[pelsara_GlobalVariables.controllingPlayerIndex];
			// Face-button presses map Action1 or external X to A, Action2 or O to B, Action3 or
			// Square to X, and Action4 or Triangle to Y.
			pelsara_GlobalVariables.controllerButtonAPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 1) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].buttonXPressed;
			pelsara_GlobalVariables.controllerButtonBPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 2) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].buttonOPressed;
			pelsara_GlobalVariables.controllerButtonXPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 4) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].buttonSquarePressed;
			pelsara_GlobalVariables.controllerButtonYPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 8) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].buttonTrianglePressed;
			pelsara_GlobalVariables.controllerMenuPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x10) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].buttonMenuPressed;
			// The Tab key also counts as touch pad held. touchPadPressed is true on the first
			// frame touchPadHeld is false after being true, so it marks a release.
			pelsara_GlobalVariables.touchPadHeld = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x8000000) != 0 || Input.GetKey(KeyCode.Tab);
			pelsara_GlobalVariables.touchPadPressed = pelsara_GlobalVariables.lastTouchPadState && !pelsara_GlobalVariables.touchPadHeld;
			pelsara_GlobalVariables.lastTouchPadState = pelsara_GlobalVariables.touchPadHeld;
			// The held face-button globals read only the held bits, which are not set on that
			// button's press or release frame.
			pelsara_GlobalVariables.controllerButtonA = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x800000) != 0;
			pelsara_GlobalVariables.controllerButtonB = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x1000000) != 0;
			pelsara_GlobalVariables.controllerButtonX = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x2000000) != 0;
			pelsara_GlobalVariables.controllerButtonY = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x4000000) != 0;
			pelsara_GlobalVariables.controllerStickLeftValueX = pelsara_GlobalVariables.gamePadStates[pelsara_GlobalVariables.controllingPlayerIndex].ThumbSticksLeftX;
			pelsara_GlobalVariables.controllerStickLeftValueY = pelsara_GlobalVariables.gamePadStates[pelsara_GlobalVariables.controllingPlayerIndex].ThumbSticksLeftY;
			pelsara_GlobalVariables.controllerStickRightValueX = pelsara_GlobalVariables.gamePadStates[pelsara_GlobalVariables.controllingPlayerIndex].ThumbSticksRightX;
			pelsara_GlobalVariables.controllerStickRightValueY = pelsara_GlobalVariables.gamePadStates[pelsara_GlobalVariables.controllingPlayerIndex].ThumbSticksRightY;
			// Rudder input, scaled by the sensitivity settings, is added to left X, right Y and
			// right X, and each of those is then clamped to [-1, 1]; e.g. a stick at 0.8 plus 0.5
			// of rudder gives 1. Left Y takes no rudder input and is not clamped.
			pelsara_GlobalVariables.controllerStickLeftValueX += rudderScript.rotation * pelsara_GlobalVariables.rudderTurnSensitivity;
			pelsara_GlobalVariables.controllerStickRightValueY += rudderScript.y * pelsara_GlobalVariables.rudderMovementSensitivity;
			pelsara_GlobalVariables.controllerStickRightValueX += rudderScript.x * pelsara_GlobalVariables.rudderMovementSensitivity;
			pelsara_GlobalVariables.controllerStickLeftValueX = ((pelsara_GlobalVariables.controllerStickLeftValueX > 1f) ? 1f : ((pelsara_GlobalVariables.controllerStickLeftValueX < -1f) ? (-1f) : pelsara_GlobalVariables.controllerStickLeftValueX));
			pelsara_GlobalVariables.controllerStickRightValueY = ((pelsara_GlobalVariables.controllerStickRightValueY > 1f) ? 1f : ((pelsara_GlobalVariables.controllerStickRightValueY < -1f) ? (-1f) : pelsara_GlobalVariables.controllerStickRightValueY));
			pelsara_GlobalVariables.controllerStickRightValueX = ((pelsara_GlobalVariables.controllerStickRightValueX > 1f) ? 1f : ((pelsara_GlobalVariables.controllerStickRightValueX < -1f) ? (-1f) : pelsara_GlobalVariables.controllerStickRightValueX));
			// Trigger globals come from the press and held bits set above, with external L2 and R2
			// as alternatives.
			pelsara_GlobalVariables.controllerTriggerLeftPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x80000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].L2Pressed;
			pelsara_GlobalVariables.controllerTriggerRightPressed = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x100000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].R2Pressed;
			pelsara_GlobalVariables.controllerTriggerLeft = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x8000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].L2;
			pelsara_GlobalVariables.controllerTriggerRight = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x10000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].R2;
			pelsara_GlobalVariables.controllerStickButtonLeft = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x200000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].L3;
			pelsara_GlobalVariables.controllerStickButtonRight = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x400000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].R3;
			// Stick-button pressed flags compare against the previous Update's held state, which
			// is stored after the actuators run.
			pelsara_GlobalVariables.controllerStickButtonLeftPressed = pelsara_GlobalVariables.controllerStickButtonLeft && !lastStickButtonPressLeft;
			pelsara_GlobalVariables.controllerStickButtonRightPressed = pelsara_GlobalVariables.controllerStickButtonRight && !lastStickButtonPressRight;
			// The shoulder globals take the one-frame bit or the external L1/R1 Pressed edge; the
			// Held versions take the held bit or the external held flag.
			pelsara_GlobalVariables.controllerButtonLeftShoulder = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x2000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].L1Pressed;
			pelsara_GlobalVariables.controllerButtonRightShoulder = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x4000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].R1Pressed;
			pelsara_GlobalVariables.controllerButtonLeftShoulderHeld = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x10000000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].L1;
			pelsara_GlobalVariables.controllerButtonRightShoulderHeld = (pelsara_GlobalVariables.gameButtonPress[pelsara_GlobalVariables.controllingPlayerIndex] & 0x20000000) != 0 || externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].R1;
			// External stick data is added after the clamp above, and throttle is set from it
			// directly. Throttle is not cleared each frame, so it keeps the last value written
			// here.
			if (externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].haveStickData)
			{
				pelsara_GlobalVariables.controllerStickRightValueX += externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].stickX;
				pelsara_GlobalVariables.controllerStickRightValueY += externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].stickY;
				pelsara_GlobalVariables.throttle = externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].throttle;
				pelsara_GlobalVariables.controllerStickLeftValueX += externalDeviceData[pelsara_GlobalVariables.controllingPlayerIndex].steering;
			}
		}
		// In VR with a headset present, VR controller input is merged into the resolved globals.
		if (pelsara_Variables.vrMode && pelsara_Manager_VR.headsetPresent)
		{
			switch (pelsara_Manager_VR.currentVrDeviceType)
			{
			// For HTC, menu-button presses and releases on either hand go to the OpenXR manager's
			// primary button handlers. The analog triggers past 0.5 then overwrite the gamepad
			// trigger held flags.
			case pelsara_Manager_VR.VRDeviceType.HTC:
				if (pelsara_Manager_VR.instance.controllerRightHand.menuButton.wasButtonPressed)
				{
					(pelsara_Manager_VR.instance as pelsara_Manager_VR_OpenXR).Trigger_Primary_Button_From_Menu_Button_Press_Right_Controller();
				}
				if (pelsara_Manager_VR.instance.controllerLeftHand.menuButton.wasButtonPressed)
				{
					(pelsara_Manager_VR.instance as pelsara_Manager_VR_OpenXR).Trigger_Primary_Button_From_Menu_Button_Press_Left_Controller();
				}
				if (pelsara_Manager_VR.instance.controllerRightHand.menuButton.wasButtonReleased)
				{
					(pelsara_Manager_VR.instance as pelsara_Manager_VR_OpenXR).Trigger_Primary_Button_From_Menu_Button_Release_Right_Controller();
				}
				if (pelsara_Manager_VR.instance.controllerLeftHand.menuButton.wasButtonReleased)
				{
					(pelsara_Manager_VR.instance as pelsara_Manager_VR_OpenXR).Trigger_Primary_Button_From_Menu_Button_Release_Left_Controller();
				}
				pelsara_GlobalVariables.controllerTriggerLeft = pelsara_Manager_VR.instance.controllerSecondary.triggerVal > 0.5f;
				pelsara_GlobalVariables.controllerTriggerRight = pelsara_Manager_VR.instance.controllerPrimary.triggerVal > 0.5f;
				break;
			// For Index, only the analog trigger mapping applies, with the same 0.5 threshold.
			case pelsara_Manager_VR.VRDeviceType.Index:
				pelsara_GlobalVariables.controllerTriggerLeft = pelsara_Manager_VR.instance.controllerSecondary.triggerVal > 0.5f;
				pelsara_GlobalVariables.controllerTriggerRight = pelsara_Manager_VR.instance.controllerPrimary.triggerVal > 0.5f;
				break;
			}
			// A VR trigger-button press on either hand, or a gamepad trigger press resolved above,
			// sets inputVRSelectPressed, which Reset_Global_Controller_Variables clears next
			// frame.
			if (pelsara_Manager_VR.instance.controllerPrimary.triggerButton.wasButtonPressed || pelsara_Manager_VR.instance.controllerSecondary.triggerButton.wasButtonPressed || pelsara_GlobalVariables.controllerTriggerLeftPressed || pelsara_GlobalVariables.controllerTriggerRightPressed)
			{
				pelsara_GlobalVariables.inputVRSelectPressed = true;
			}
			// The primary VR controller's secondary button also counts as a Y press. The trigger
			// held flags accept the digital trigger buttons too. The laser pointer selects while
			// any trigger, the UI trigger hold or an A press is active.
			pelsara_GlobalVariables.controllerButtonYPressed = pelsara_GlobalVariables.controllerButtonYPressed || pelsara_Manager_VR.instance.controllerPrimary.secondaryButton.wasButtonPressed;
			pelsara_GlobalVariables.controllerTriggerLeft = pelsara_GlobalVariables.controllerTriggerLeft || pelsara_Manager_VR.instance.controllerSecondary.triggerButton.isButtonDown;
			pelsara_GlobalVariables.controllerTriggerRight = pelsara_GlobalVariables.controllerTriggerRight || pelsara_Manager_VR.instance.controllerPrimary.triggerButton.isButtonDown;
			pelsara_VR_Laser_Pointer.laserPointerSelecting = pelsara_GlobalVariables.controllerTriggerLeft || pelsara_GlobalVariables.controllerTriggerRight || pelsara_GlobalVariables.inputUITriggerHeld || pelsara_GlobalVariables.controllerButtonAPressed;
		}
		// Actuators run after every global is resolved, so they see this frame's input and can
		// clear presses with the Clear_ methods.
		Process_Actuators();
		// Stored after the actuators, so next frame's stick-button edges compare against this
		// frame's resolved state.
		lastStickButtonPressLeft = pelsara_GlobalVariables.controllerStickButtonLeft;
		lastStickButtonPressRight = pelsara_GlobalVariables.controllerStickButtonRight;
		// External device input counts for one Update only: the pressed flags and stick data
		// written through the Set_ methods are cleared here.
		for (sbyte i = 0; i < 4; i = (sbyte)(i + 1))
		{
			externalDeviceData[i].Reset_Data();
		}
	}

	/// <summary>
	/// Passes the flag on and clears it, so the PS4 script sees true only when some code set
	/// needToCombineMoveButtons since the previous LateUpdate.
	/// </summary>
	protected virtual void LateUpdate()
	{
		mainPS4Script.combineMoveButtonPresses = needToCombineMoveButtons;
		needToCombineMoveButtons = false;
	}

	/// <summary>
	/// Rebuilds the four external devices and zeroes throttle and the menu timers; calling it again
	/// discards any held external state. Score records are created only while
	/// needToCreateScoreRecords is set.
	/// </summary>
	public void Init_Controllers()
	{
		externalDeviceData = new external_device[4];
		pelsara_GlobalVariables.throttle = 0f;
		for (int i = 0; i < 4; i++)
		{
			externalDeviceData[i] = new external_device();
			externalDeviceData[i].Reset_Data();
			menuPressedTimer[i] = 0f;
		}
		if (pelsara_GlobalVariables.needToCreateScoreRecords)
		{
			Create_Player_Score_Records();
		}
	}

	/// <summary>
	/// Creates four empty score records, each with 23 award flags. needToCreateScoreRecords is
	/// cleared first, so later Init_Controllers calls skip this.
	/// </summary>
	public static void Create_Player_Score_Records()
	{
		pelsara_GlobalVariables.needToCreateScoreRecords = false;
		pelsara_GlobalVariables.playerScores = new pelsara_GlobalVariables.pelsara_Player_Score[4];
		for (int i = 0; i < 4; i++)
		{
			pelsara_GlobalVariables.playerScores[i] = new pelsara_GlobalVariables.pelsara_Player_Score();
			pelsara_GlobalVariables.playerScores[i].awardEarned = new bool[23];
			for (int j = 0; j < 23; j++)
			{
				pelsara_GlobalVariables.playerScores[i].awardEarned[j] = false;
			}
			pelsara_GlobalVariables.playerScores[i].spHighScore = 0L;
			pelsara_GlobalVariables.playerScores[i].mpHighScore = 0L;
			pelsara_GlobalVariables.playerScores[i].haveLeaderBoardScore = true;
		}
	}

	/// <summary>
	/// Sets one motor's strength and duration on every pad sharing the given pad's userID; e.g. if
	/// pads 0 and 2 have the same userID, both are set. Requests for motor 2 or higher or a
	/// negative pad are ignored. A nonzero strength is ignored while rumble is disabled, but zero
	/// still passes, so rumble can be stopped. Update counts the timer down.
	/// </summary>
	public virtual void Controller_Rumble(sbyte controllerID, byte motorID, float value, float time)
	{
		if (motorID >= 2 || ((!pelsara_GlobalVariables.rumbleEnabled && value != 0f) || controllerID < 0))
		{
			return;
		}
		int userID = pelsara_GlobalVariables.gamePadStates[controllerID].userID;
		for (int i = 0; i < 4; i++)
		{
			if (pelsara_GlobalVariables.gamePadStates[i].userID == userID)
			{
				pelsara_GlobalVariables.gamePadStates[i].rumbleTimer[motorID] = time;
				pelsara_GlobalVariables.gamePadStates[i].rumbleValues[motorID] = value;
			}
		}
	}

	/// <summary>
	/// A negative controllerID stops both motors on all four pads. Otherwise it stops every pad
	/// that shares the given pad's userID, marking each one as changed.
	/// </summary>
	public virtual void Controller_Rumble_Stop(sbyte controllerID)
	{
		int motor = 0;
		if (controllerID < 0)
		{
			for (int j = 0; j < 4; j++)
			{
				pelsara_GlobalVariables.gamePadStates[j].rumbleStateChanged = true;
				for (motor = 0; motor < 2; motor++)
				{
					pelsara_GlobalVariables.gamePadStates[j].rumbleTimer[motor] = 0f;
					pelsara_GlobalVariables.gamePadStates[j].rumbleValues[motor] = 0f;
				}
			}
			return;
		}
		int userID = pelsara_GlobalVariables.gamePadStates[controllerID].userID;
		for (int i = 0; i < 4; i++)
		{
			if (pelsara_GlobalVariables.gamePadStates[i].userID == userID)
			{
				pelsara_GlobalVariables.gamePadStates[i].rumbleStateChanged = true;
				for (motor = 0; motor < 2; motor++)
				{
					pelsara_GlobalVariables.gamePadStates[i].rumbleTimer[motor] = 0f;
					pelsara_GlobalVariables.gamePadStates[i].rumbleValues[motor] = 0f;
				}
			}
		}
	}

	/// <summary>
	/// Starts a timed impulse whose routing depends on ps4ControlsMode; pad indices outside 0 to 3
	/// are ignored. Process_Impulse then keeps the motors running until each duration elapses.
	/// </summary>
	public virtual void Controller_Rumble_Impulse(sbyte controllerID, bool isPrimaryHand, bool isSecondaryHand, float large, float small, float duration)
	{
		if (controllerID < 0 || controllerID >= 4)
		{
			return;
		}
		int userID;
		// Primary hand: the standard, aim and no-scheme cases rumble the given pad directly with
		// both strengths; modes not listed return without change.
		if (isPrimaryHand)
		{
			switch (ps4ControlsMode)
			{
			case pelsara_PlayerControls.Controll_Scheme.None:
			case pelsara_PlayerControls.Controll_Scheme.StandardController:
			case pelsara_PlayerControls.Controll_Scheme.AimController:
				impulseSmall[controllerID] = small;
				impulseLarge[controllerID] = large;
				impulseTime[controllerID] = duration;
				impulseTime2[controllerID] = duration;
				impulsePeakTime[controllerID] = duration / 2f;
				currentImpulseTime[controllerID] = 0f;
				currentImpulseTime2[controllerID] = 0f;
				break;
			// Dual Move: searches the user's pads for the first one flagged isMoveP and returns if
			// none is found. That pad's motor 0 gets the large strength, and its motor 1 is also
			// started when isSecondaryHand is set.
			case pelsara_PlayerControls.Controll_Scheme.DualMoveControllers:
			case pelsara_PlayerControls.Controll_Scheme.DualMoveControllersOptionJoystick:
			{
				userID = pelsara_GlobalVariables.gamePadStates[controllerID].userID;
				int i = 0;
				while (true)
				{
					if (i < 4)
					{
						if (pelsara_GlobalVariables.gamePadStates[i].userID == userID)
						{
							if (mainPS4Script.ps4_controllers[i].isMoveP)
							{
								break;
							}
							i++;
							continue;
						}
						i++;
						continue;
					}
					return;
				}
				impulseSmall[i] = large;
				impulseTime[i] = duration;
				impulsePeakTime[i] = duration / 2f;
				currentImpulseTime[i] = 0f;
				if (isSecondaryHand)
				{
					impulseLarge[i] = large;
					impulseTime2[i] = duration;
					currentImpulseTime2[i] = 0f;
				}
				break;
			}
			// Single-Move and DS4-plus-Move schemes target the user's first pad that is either
			// Move controller and start both motors with the large strength.
			case pelsara_PlayerControls.Controll_Scheme.OnlyMovePrimary:
			case pelsara_PlayerControls.Controll_Scheme.OnlyMoveSecondary:
			case pelsara_PlayerControls.Controll_Scheme.DS4PlusMoveP:
			case pelsara_PlayerControls.Controll_Scheme.DS4PlusMoveS:
				userID = pelsara_GlobalVariables.gamePadStates[controllerID].userID;
				for (int k = 0; k < 4; k++)
				{
					if (pelsara_GlobalVariables.gamePadStates[k].userID == userID && (mainPS4Script.ps4_controllers[k].isMoveP || mainPS4Script.ps4_controllers[k].isMoveS))
					{
						impulseSmall[k] = large;
						impulseLarge[k] = large;
						impulseTime[k] = duration;
						impulseTime2[k] = duration;
						impulsePeakTime[k] = duration / 2f;
						currentImpulseTime[k] = 0f;
						currentImpulseTime2[k] = 0f;
						break;
					}
				}
				break;
			default:
				return;
			}
		}
		else
		{
			// Secondary hand: Dual Move targets the user's first isMoveS pad and starts only motor
			// 1, returning if there is none. Aim-plus-Move does nothing, DS4-plus-Move acts as on
			// the primary hand, and other modes do nothing.
			switch (ps4ControlsMode)
			{
			case pelsara_PlayerControls.Controll_Scheme.DualMoveControllers:
			case pelsara_PlayerControls.Controll_Scheme.DualMoveControllersOptionJoystick:
			{
				userID = pelsara_GlobalVariables.gamePadStates[controllerID].userID;
				int i = 0;
				while (true)
				{
					if (i < 4)
					{
						if (pelsara_GlobalVariables.gamePadStates[i].userID == userID)
						{
							if (mainPS4Script.ps4_controllers[i].isMoveS)
							{
								break;
							}
							i++;
							continue;
						}
						i++;
						continue;
					}
					return;
				}
				impulseLarge[i] = large;
				impulseTime2[i] = duration;
				impulsePeakTime[i] = duration / 2f;
				currentImpulseTime2[i] = 0f;
				break;
			}
			case pelsara_PlayerControls.Controll_Scheme.AimPlusMoveP:
			case pelsara_PlayerControls.Controll_Scheme.AimPlusMoveS:
				break;
			case pelsara_PlayerControls.Controll_Scheme.DS4PlusMoveP:
			case pelsara_PlayerControls.Controll_Scheme.DS4PlusMoveS:
				userID = pelsara_GlobalVariables.gamePadStates[controllerID].userID;
				for (int l = 0; l < 4; l++)
				{
					if (pelsara_GlobalVariables.gamePadStates[l].userID == userID && (mainPS4Script.ps4_controllers[l].isMoveP || mainPS4Script.ps4_controllers[l].isMoveS))
					{
						impulseSmall[l] = large;
						impulseLarge[l] = large;
						impulseTime[l] = duration;
						impulseTime2[l] = duration;
						impulsePeakTime[l] = duration / 2f;
						currentImpulseTime[l] = 0f;
						currentImpulseTime2[l] = 0f;
						break;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Keeps each motor of an active impulse running. Every call adds deltaTime to the elapsed time
	/// and rewrites the motor's timer and strength, then stops the motor and clears the impulse
	/// once elapsed reaches the duration. With duration 0.5 and deltaTime 0.25, the motor runs on
	/// the first call and stops on the second, when elapsed is 0.5. Motor 0 uses impulseTime and
	/// impulseSmall; motor 1 uses impulseTime2 and impulseLarge.
	/// </summary>
	public virtual void Process_Impulse(sbyte controllerID)
	{
		float impulseDuration;
		if ((impulseDuration = impulseTime[controllerID]) > 0f)
		{
			currentImpulseTime[controllerID] += pelsara_GlobalVariables.deltaTime;
			pelsara_GlobalVariables.gamePadStates[controllerID].rumbleTimer[0] = impulseDuration;
			pelsara_GlobalVariables.gamePadStates[controllerID].rumbleValues[0] = impulseSmall[controllerID];
			if (currentImpulseTime[controllerID] >= impulseDuration)
			{
				impulseTime[controllerID] = 0f;
				pelsara_GlobalVariables.gamePadStates[controllerID].rumbleStateChanged = true;
				pelsara_GlobalVariables.gamePadStates[controllerID].rumbleTimer[0] = 0f;
				pelsara_GlobalVariables.gamePadStates[controllerID].rumbleValues[0] = 0f;
			}
		}
		if ((impulseDuration = impulseTime2[controllerID]) > 0f)
		{
			currentImpulseTime2[controllerID] += pelsara_GlobalVariables.deltaTime;
			pelsara_GlobalVariables.gamePadStates[controllerID].rumbleTimer[1] = impulseDuration;
			pelsara_GlobalVariables.gamePadStates[controllerID].rumbleValues[1] = impulseLarge[controllerID];
			if (currentImpulseTime2[controllerID] >= impulseDuration)
			{
				impulseTime2[controllerID] = 0f;
				pelsara_GlobalVariables.gamePadStates[controllerID].rumbleStateChanged = true;
				pelsara_GlobalVariables.gamePadStates[controllerID].rumbleTimer[1] = 0f;
				pelsara_GlobalVariables.gamePadStates[controllerID].rumbleValues[1] = 0f;
			}
		}
	}

	/// <summary>
	/// Called at the start of every Update, so the stick values, trigger, face-button, dpad and VR
	/// select flags listed here stay false unless this frame's input sets them again.
	/// </summary>
	protected virtual void Reset_Global_Controller_Variables()
	{
		pelsara_GlobalVariables.controllerStickLeftValueX = 0f;
		pelsara_GlobalVariables.controllerStickLeftValueY = 0f;
		pelsara_GlobalVariables.controllerStickRightValueX = 0f;
		pelsara_GlobalVariables.controllerStickRightValueY = 0f;
		pelsara_GlobalVariables.controllerTriggerLeft = false;
		pelsara_GlobalVariables.controllerTriggerRight = false;
		pelsara_GlobalVariables.controllerDPadDownPressed = (pelsara_GlobalVariables.controllerDPadLeftPressed = (pelsara_GlobalVariables.controllerDPadUpPressed = (pelsara_GlobalVariables.controllerDPadRightPressed = false)));
		pelsara_GlobalVariables.controllerUiElementDownPressed = (pelsara_GlobalVariables.controllerUiElementLeftPressed = (pelsara_GlobalVariables.controllerUiElementUpPressed = (pelsara_GlobalVariables.controllerUiElementRightPressed = false)));
		pelsara_GlobalVariables.controllerButtonAPressed = false;
		pelsara_GlobalVariables.controllerButtonBPressed = false;
		pelsara_GlobalVariables.controllerButtonXPressed = false;
		pelsara_GlobalVariables.controllerButtonYPressed = false;
		pelsara_GlobalVariables.controllerButtonA = false;
		pelsara_GlobalVariables.controllerButtonB = false;
		pelsara_GlobalVariables.controllerButtonX = false;
		pelsara_GlobalVariables.controllerButtonY = false;
		pelsara_GlobalVariables.controllerMenuPressed = false;
		pelsara_GlobalVariables.controllerTriggerLeftPressed = false;
		pelsara_GlobalVariables.controllerTriggerRightPressed = false;
		pelsara_GlobalVariables.controllerStickButtonRightPressed = false;
		pelsara_GlobalVariables.touchPadPressed = false;
		pelsara_GlobalVariables.controllerButtonLeftShoulder = false;
		pelsara_GlobalVariables.controllerButtonRightShoulder = false;
		pelsara_GlobalVariables.controllerButtonLeftShoulderHeld = false;
		pelsara_GlobalVariables.controllerButtonRightShoulderHeld = false;
		pelsara_GlobalVariables.inputVRSelectPressed = false;
		pelsara_GlobalVariables.inputVRSelectAlternatePressed = false;
		pelsara_GlobalVariables.inputVRBackPressed = false;
		pelsara_GlobalVariables.inputUITriggerHeld = false;
	}

	/// <summary>
	/// Gives each registered actuator its Process_Input call in priority order. Null entries, and
	/// entries that Remove_Actuator marked finished, are removed from the array instead, and their
	/// ActuatorRemoved runs at that point.
	/// </summary>
	protected void Process_Actuators()
	{
		for (byte i = 0; i < numInputActuators; i++)
		{
			if (inputActuators[i] == null || inputActuators[i].actuatorIsFinishedRunning)
			{
				Remove_Actuator_From_Actuator_Array(i);
			}
			else
			{
				inputActuators[i].Process_Input();
			}
		}
	}

	/// <summary>
	/// Registers an actuator; if it is already registered, only its finished flag is cleared. A new
	/// one is inserted before the first entry whose priority is less than or equal to its own. That
	/// keeps descending order and puts it ahead of existing equal priorities; e.g. [5, 3, 1] plus a
	/// new 3 gives [5, new 3, 3, 1]. Actuator_Added is called after placement.
	/// </summary>
	public static void Add_Actuator(pelsara_Actuator actToAdd)
	{
		bool inserted = false;
		actToAdd.actuatorIsFinishedRunning = false;
		for (byte i = 0; i < numInputActuators; i++)
		{
			if (inputActuators[i] == actToAdd)
			{
				return;
			}
		}
		for (byte i = 0; i < numInputActuators; i++)
		{
			if (inputActuators[i].priorityLevel <= actToAdd.priorityLevel)
			{
				inserted = true;
				Insert_Actuator(i, actToAdd);
				break;
			}
		}
		// No lower-or-equal entry was found, so the actuator goes at the end, into the free slot
		// the growth step below keeps available.
		if (!inserted)
		{
			inputActuators[numInputActuators] = actToAdd;
		}
		actToAdd.Actuator_Added();
		// After the new entry is counted, the array grows by 10 once the count reaches capacity;
		// e.g. the 10th actuator grows it from 10 to 20 slots, so index numInputActuators is free
		// for the next add.
		if (++numInputActuators >= numAvailableInputActuators)
		{
			pelsara_Actuator[] grownActuators = new pelsara_Actuator[numAvailableInputActuators + 10];
			for (byte i = 0; i < numInputActuators; i++)
			{
				grownActuators[i] = inputActuators[i];
			}
			inputActuators = grownActuators;
			numAvailableInputActuators += 10;
		}
	}

	/// <summary>
	/// Only marks the actuator as finished. The array entry is removed, and ActuatorRemoved called,
	/// during the next Process_Actuators. Actuators not in the array are ignored.
	/// </summary>
	public static void Remove_Actuator(pelsara_Actuator actToRemove)
	{
		for (byte i = 0; i < numInputActuators; i++)
		{
			if (inputActuators[i] == actToRemove)
			{
				inputActuators[i].actuatorIsFinishedRunning = true;
				break;
			}
		}
	}

	/// <summary>
	/// Notifies the actuator, shifts every later entry down one slot, nulls the old last slot and
	/// lowers the count. E.g. with count 3 and index 0, entries 1 and 2 move to 0 and 1 and slot 2
	/// becomes null.
	/// </summary>
	private static void Remove_Actuator_From_Actuator_Array(byte index)
	{
		byte i;
		if (inputActuators[index] != null)
		{
			inputActuators[index].ActuatorRemoved();
		}
		for (i = index; i < numInputActuators - 1; i = (byte)(i + 1))
		{
			inputActuators[i] = inputActuators[i + 1];
		}
		inputActuators[i] = null;
		numInputActuators--;
	}

	/// <summary>
	/// Shifts entries from index to the end up one slot, starting from the last so nothing is
	/// overwritten, then stores the new one. With count 3 and index 1, slot 3 takes slot 2, slot 2
	/// takes slot 1, and slot 1 gets the new entry. The caller raises the count afterwards and
	/// relies on slot numInputActuators being free.
	/// </summary>
	private static void Insert_Actuator(byte index, pelsara_Actuator actToInsert)
	{
		byte source = (byte)(numInputActuators - 1);
		for (byte target = numInputActuators; target > index; target--)
		{
			inputActuators[target] = inputActuators[source];
			source--;
		}
		inputActuators[index] = actToInsert;
	}

	/// <summary>
	/// Clears this frame's A/B/X/Y held and pressed globals and the VR select and back flags, so
	/// code reading them afterwards sees no press; the next Update rebuilds them from device state.
	/// </summary>
	public void Clear_Button_Presses()
	{
		pelsara_GlobalVariables.inputVRSelectPressed = false;
		pelsara_GlobalVariables.inputVRSelectAlternatePressed = false;
		pelsara_GlobalVariables.inputVRBackPressed = false;
		pelsara_GlobalVariables.controllerButtonA = false;
		pelsara_GlobalVariables.controllerButtonAPressed = false;
		pelsara_GlobalVariables.controllerButtonB = false;
		pelsara_GlobalVariables.controllerButtonBPressed = false;
		pelsara_GlobalVariables.controllerButtonX = false;
		pelsara_GlobalVariables.controllerButtonXPressed = false;
		pelsara_GlobalVariables.controllerButtonY = false;
		pelsara_GlobalVariables.controllerButtonYPressed = false;
	}

	/// <summary>
	/// Clears the dpad held and pressed globals and the UI navigation flags, so later readers this
	/// frame don't act on the same step.
	/// </summary>
	public void Clear_DPad_Presses()
	{
		pelsara_GlobalVariables.controllerDPadDown = false;
		pelsara_GlobalVariables.controllerDPadDownPressed = false;
		pelsara_GlobalVariables.controllerDPadUp = false;
		pelsara_GlobalVariables.controllerDPadUpPressed = false;
		pelsara_GlobalVariables.controllerDPadLeft = false;
		pelsara_GlobalVariables.controllerDPadLeftPressed = false;
		pelsara_GlobalVariables.controllerDPadRight = false;
		pelsara_GlobalVariables.controllerDPadRightPressed = false;
		pelsara_GlobalVariables.controllerUiElementRightPressed = false;
		pelsara_GlobalVariables.controllerUiElementLeftPressed = false;
		pelsara_GlobalVariables.controllerUiElementUpPressed = false;
		pelsara_GlobalVariables.controllerUiElementDownPressed = false;
	}

	/// <summary>
	/// Clears only the one-frame shoulder globals; the Held versions keep their resolved values.
	/// </summary>
	public void Clear_Shoulder_Button_Presses()
	{
		pelsara_GlobalVariables.controllerButtonRightShoulder = false;
		pelsara_GlobalVariables.controllerButtonLeftShoulder = false;
	}
}
