using UnityEngine;
using MelriVia;

public class pelsara_PlayerControls : MonoBehaviour
{
    public static pelsara_PlayerControls instance;

    public enum Controll_Scheme
    {
        //Primary == controllerRight == MouseControl (Mouse is also tied to the right controller). Secondary == controllerLeft == GUIControl (movable ui element is tied to the secondary controller)
        StandardController = 0,  //(Control plane using primary only. Move UI with the secondary)
        AimController = 1,       //(Move Aim with the primary. Move UI with the secondary)
        DualMoveControllers = 2, //(Control plane with both controllers)

        DualMoveControllersOptionJoystick = 3, //(Control plane with both controllers but change visual state)

        OnlyMovePrimary = 4,     //(Primary contoller only changes the state of the plane)
        OnlyMoveSecondary = 5,   //(Secondary contoller only changes the state of the plane)

        DS4PlusMoveP = 6,        //DS4 (controllerButton Left + move secondary) && the State of the plane with the Primary. * Gamepad does not have multiple player guard
        DS4PlusMoveS = 7,        //DS4 (controllerButton Left + move primary) && the State of the plane with the Secondary * Gamepad does not have multiple player guard 
        AimPlusMoveP = 8,        //Aim with primary and control primary
        AimPlusMoveS = 9,         //Aim with secondary and control primary as normal

        //Special Cases For Simulation Mode
        None = 10,               //No -input, for use with pure simulation
    }

    public enum Controll_Situation
    {
        OnFoot, //Standard input

        Swimming, //Use only left stick, noting regular happens when swimming

        Parachuting, //Input to control the speed/turning of the parachute

        Vehicle_Driver_Car, //Car drive input
        Vehicle_Passenger_Car, //Car passenger stance input
        Vehicle_Driver_Tank, //Tank drive input
        Vehicle_Passenger_Tank //Tank passenger stance input
    }

    public float gravity = 9.8f;

    public float parachuteSpeedFalling = -4;
    public float parachuteSpeedForward = 9;
}
