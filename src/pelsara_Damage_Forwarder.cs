/*
 * Holds per-object hit settings for a pelsara_Damage_1 handler as public fields, with no behaviour
 * of its own.
 */
using UnityEngine;

public class pelsara_Damage_Forwarder : MonoBehaviour
{
    public bool isDamageObject = false;
    public pelsara_Damage_1 mainDamageHandler;
    public pelsara_Damage_1.damgeColliderType typeOfHit;
    public sbyte objectID = -1;
    public float damageMultiplier = 1.0f;
}
