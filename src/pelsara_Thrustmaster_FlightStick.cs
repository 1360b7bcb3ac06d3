/*
 * When pelsara_GlobalVariables.useThrustmaster is set, reads a flight stick each frame through
 * named Unity input axes and buttons. It forwards the values to the first external device slot of
 * pelsara_Controller: stick, throttle, rudder and twist, then the face and menu buttons, the d-pad
 * and the shoulder buttons.
 */
using UnityEngine;

using MelriVia;

public class pelsara_Thrustmaster_FlightStick : MonoBehaviour
{


    

    float stickX;
    float stickY;
    float Twist;
    float Throttle;
    float Throttle_Stick_Lever;
    float Rudder;
    float BrakeLeft;
    float BrakeRight;


    bool dpadUp;
    bool dpadDown;
    bool dpadLeft;
    bool dpadRight;


    void Update()
    {

        if (pelsara_GlobalVariables.useThrustmaster)
        {

            // Each axis and button name must be defined in the Input Manager, or the Input call
            // throws an ArgumentException.
            stickX = Input.GetAxis("HorizontalController");
            stickY = Input.GetAxis("VerticalController");
            // Maps the throttle axis from -1..1 to 0..1: -1 gives 0, 0 gives 0.5 and 1 gives 1.
            Throttle = (Input.GetAxis("TFlightThrottle") + 1.0f) * 0.5f;
            Rudder = Input.GetAxis("TFlightRudder");
            Twist = Input.GetAxis("TFlightTwist");

            // The d-pad arrives as an axis and is split at ±0.5: 0.7 sets right, -0.8 sets left
            // and 0.3 sets neither.
            float tempDpad = Input.GetAxis("TFlightDpadX");
            dpadRight = (tempDpad > 0.5f);
            dpadLeft = (tempDpad < -0.5f);

            tempDpad = Input.GetAxis("TFlightDpadY");
            dpadUp = (tempDpad > 0.5f);
            dpadDown = (tempDpad < -0.5f);

            // The sixth control value is always passed as 0.
            pelsara_Controller.instance.externalDeviceData[0].Set_Control_Values(stickX, stickY, Throttle, Rudder, Twist, 0.0f,
                                                                              Input.GetButton("TflightLX"),
                                                                              Input.GetButton("TflightO"),
                                                                              Input.GetButton("TflightSqr"),
                                                                              Input.GetButton("TflightTri"),
                                                                              Input.GetButton("TflightMenu")
                                                                            );


            pelsara_Controller.instance.externalDeviceData[0].Set_Dpad(dpadUp, dpadDown, dpadLeft, dpadRight);


            pelsara_Controller.instance.externalDeviceData[0].Set_Trigger_Buttons(Input.GetButton("TflightL1"),
                                                                              Input.GetButton("TflightL2"),
                                                                              Input.GetButton("TflightL3"),
                                                                              Input.GetButton("TflightR1"),
                                                                              Input.GetButton("TflightR2"),
                                                                              Input.GetButton("TflightR3")
                                                                              ); 



        }

    }
}
