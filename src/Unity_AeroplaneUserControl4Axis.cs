using UnityEngine;

// Reads the pilot's input (gamepad through pelsara_Controller, keyboard through the legacy axes, the Thrustmaster throttle)
// and flies the plane with Unity_AirplanePhysics.Move() every FixedUpdate.
// Gamepad: right stick roll and pitch, left stick yaw, R1/L1 throttle up/down, d-pad down/up lowers/raises the flaps.
// Keyboard: A/D ("Horizontal") roll, W/S ("Vertical") pitch, Q/E yaw, Left Shift/Left Ctrl throttle up/down, F/G lowers/raises the flaps.
[RequireComponent(typeof(Unity_AirplanePhysics))]
public class Unity_AeroplaneUserControl4Axis : MonoBehaviour
{
    // Set by the plane while it has lost the radio link (EMP hit, out of controller range): stick centred and the engine cut.
    [System.NonSerialized]
    public bool controlsLost = false;

    // how fast the Thrustmaster lever pulls the throttle to its position
    public float throttleLeverFollow = 4f;

    private Unity_AirplanePhysics airplane;

    void Awake()
    {
        airplane = GetComponent<Unity_AirplanePhysics>();
    }

    // The flap buttons are presses, which only last one frame.
    void Update()
    {
        if (!Pilot_Has_Control()) return;

        if (pelsara_GlobalVariables.controllerDPadDownPressed || Input.GetKeyDown(KeyCode.F)) airplane.Change_Flaps(1);
        if (pelsara_GlobalVariables.controllerDPadUpPressed || Input.GetKeyDown(KeyCode.G)) airplane.Change_Flaps(-1);
    }

    void FixedUpdate()
    {
        float roll = 0f, pitch = 0f, yaw = 0f, throttle = 0f;
        bool airBrakes = false;

        if (controlsLost)
        {
            throttle = -1f;
        }
        else if (Pilot_Has_Control())
        {
            // gamepad sticks (3dRudder and flight stick are already added in by pelsara_Controller)
            float stickRollX = pelsara_GlobalVariables.swapSticks ? pelsara_GlobalVariables.controllerStickLeftValueX : pelsara_GlobalVariables.controllerStickRightValueX;
            float stickPitchY = pelsara_GlobalVariables.swapSticks ? pelsara_GlobalVariables.controllerStickLeftValueY : pelsara_GlobalVariables.controllerStickRightValueY;
            float stickYawX = pelsara_GlobalVariables.swapSticks ? pelsara_GlobalVariables.controllerStickRightValueX : pelsara_GlobalVariables.controllerStickLeftValueX;

            // keyboard
            float keyYaw = (Input.GetKey(KeyCode.E) ? 1f : 0f) - (Input.GetKey(KeyCode.Q) ? 1f : 0f);

            roll = (stickRollX + Input.GetAxis("Horizontal")) * pelsara_GlobalVariables.rollSensitivity;
            pitch = (stickPitchY + Input.GetAxis("Vertical")) * pelsara_GlobalVariables.pitchSensitivity * pelsara_GlobalVariables.invertY;
            yaw = (stickYawX + keyYaw) * pelsara_GlobalVariables.yawSensitivity;

            if (pelsara_GlobalVariables.controllerButtonRightShoulderHeld || Input.GetKey(KeyCode.LeftShift)) throttle += 1f;
            if (pelsara_GlobalVariables.controllerButtonLeftShoulderHeld || Input.GetKey(KeyCode.LeftControl)) throttle -= 1f;

            // the flight stick's lever sets the throttle directly
            if (pelsara_GlobalVariables.useThrustmaster && throttle == 0f)
            {
                throttle = (pelsara_GlobalVariables.throttle - airplane.Throttle) * throttleLeverFollow;
            }

            // holding throttle down with the engine already idle brakes
            airBrakes = throttle < 0f && airplane.Throttle <= 0f;
        }

        airplane.Move(roll, pitch, yaw, throttle, airBrakes);
    }

    bool Pilot_Has_Control()
    {
        return pelsara_GlobalVariables.planeHasControl && !pelsara_UI.inMenu && !controlsLost;
    }
}
