/*
 * Polls a 3dRudder device on PortNumber each frame and exposes its axes as public floats for other
 * scripts. Start is a coroutine that waits for the SDK manager to report initialization, and
 * Update does nothing until it finishes.
 */
using System;

using System.Collections;

using System.Collections.Generic;
using UnityEngine;


public class pelsara_3dRudder : MonoBehaviour
{
    public static pelsara_3dRudder instance;

    public UInt32 PortNumber;

    public ns3dRudder.IAxesParam axesParam;

    public ns3dRudder.SmoothMovement SmoothForwardBackward;
    public ns3dRudder.SmoothMovement SmoothLeftRight;



    private ns3dRudder.AxesValue axes;
    [NonSerialized]
    public float x, y, z, rotation;

    private bool initDone = false;




    private void Awake()
    {
        instance = this;
    }
    IEnumerator Start()
    {


        x = y = z = rotation = 0.0f;

        while (!Manager3dRudder.Instance.IsInitialized)
        {
            yield return null;

        }

        axes = new ns3dRudder.AxesValue();

        initDone = true;
    }


    private void Update()
    {


        if (!initDone)
        {
            return;
        }

        ns3dRudder.Status stat = ns3dRudder.Sdk3dRudder.GetStatus(PortNumber);

        // Any status other than InUse zeroes x, y and rotation and skips reading the axes.
        if (stat != ns3dRudder.Status.InUse)
        {
            
            
            x = 0.0f;
            y = 0.0f;
            rotation = 0.0f;
            return;
        }


        // On a failed read the fields keep the previous frame's values; y takes ForwardBackward
        // and z takes UpDown.
        if( ns3dRudder.Sdk3dRudder.GetAxes(PortNumber, axesParam, axes) == ns3dRudder.ErrorCode.Success)
        {
            x = axes.Get(ns3dRudder.Axes.LeftRight);
            z = axes.Get(ns3dRudder.Axes.UpDown);
            y = axes.Get(ns3dRudder.Axes.ForwardBackward);

            rotation = axes.Get(ns3dRudder.Axes.Rotation);
        }

    }

}
