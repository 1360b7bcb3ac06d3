/*
 * Asset describing a player class: identifier, name, description, speed multiplier, maximum
 * health, side arm, melee weapon and accuracy modifiers. The constructor sets a new asset's
 * defaults, and constants name four of the identifiers.
 */
using UnityEngine;
public class pelsara_Data_Player_Class : ScriptableObject
{
    public Class_Ident classID;

    /// <summary>
    /// Quartermaster has no named constant here.
    /// </summary>
    public const Class_Ident classIDAssault = Class_Ident.Assault, classIDMedic = Class_Ident.Medic, classIDHeavy = Class_Ident.Heavy, classIDEngineer = Class_Ident.Engineer;
    public string className, classDescription;
    public float speedMultiplier, maxHealth;

    public pelsara_Data_Weapon sideArm, meleeWeapon;

    [Space]
    [Header("Accuracy")]
    public float accuracyRecoveryModifier = 1f;
    public float crouchingAccuracyModifier = -.15f;
    public float runningAccuracyModifier = .25f;
    public float walkingAccuracyModifier = .05f;
    public float turningAccuracyModifier = .45f;
    public float adsAccuracyModifer = -.35f;
    public float jumpingAccuracyImpulse = .5f;
    public float standingStillAccuracyModifier = -.5f;
    public float weaponFireAccuracyModifier = 1f;
    /// <summary>
    /// Saved assets store these as indexes, so new entries belong at the end.
    /// </summary>
    public enum Class_Ident
    {
        Assault,
        Medic,
        Heavy,
        Engineer,
        Quartermaster
    }

    /// <summary>
    /// Runs before the field initializers are overwritten by serialized values, so these only
    /// matter for newly created assets.
    /// </summary>
    public pelsara_Data_Player_Class()
    {
        classID = Class_Ident.Assault;
        className = "Class";
        speedMultiplier = 1f;
        maxHealth = 10f;
    }
}
