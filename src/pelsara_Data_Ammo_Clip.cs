/*
 * Asset data grouping a clip's capacity, byte settings, name and ammo.
 */
using UnityEngine;

public class pelsara_Data_Ammo_Clip : ScriptableObject
{
    public byte connector, roundsPerTracer;
    public int capacity;
    public string nameDisplay;

    public pelsara_Data_Ammo_Item ammoItem;
}
