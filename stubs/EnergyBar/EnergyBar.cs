// Stand-in for Energy Bar Toolkit's EnergyBar: keeps its minimum, maximum and current values (nothing is drawn).
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public int valueCurrent = 50;
    public int valueMin = 0;
    public int valueMax = 100;

    public void SetValueMin(int value)
    {
        valueMin = value;
        valueCurrent = Mathf.Clamp(valueCurrent, valueMin, valueMax);
    }

    public void SetValueMax(int value)
    {
        valueMax = value;
        valueCurrent = Mathf.Clamp(valueCurrent, valueMin, valueMax);
    }

    public void SetValueCurrent(int value)
    {
        valueCurrent = Mathf.Clamp(value, valueMin, valueMax);
    }
}
