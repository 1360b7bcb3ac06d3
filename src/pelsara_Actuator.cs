using UnityEngine;

// An input consumer pushed on pelsara_Controller's actuator stack; the highest priority runs first
public class pelsara_Actuator : MonoBehaviour
{
    public byte priorityLevel;

    [System.NonSerialized]
    public bool actuatorIsFinishedRunning;

    // Hands this frame's input to the window it belongs to
    public virtual void Process_Input()
    {
        SendMessageUpwards("ACTUATOR_Process_Input", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Actuator_Added()
    {
    }

    public virtual void ActuatorRemoved()
    {
    }
}
