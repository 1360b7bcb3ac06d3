/*
 * A serializable weapon definition that extends an inventory item with handling, accuracy, shell
 * ejection, model, sound and haptic settings, and with two nested enums that classify it.
 * Copy_From_Item first lets the base item copy its own fields, then casts the source to a weapon
 * and copies each weapon setting in turn. Reference-typed settings such as prefabs, clips and the
 * fire-sound array are assigned by reference, so the copy and its source share them.
 */
using UnityEngine;

[System.Serializable]
public class pelsara_Data_Weapon : pelsara_Inventory_Item
{
    public Weapon_Type typeOfWeapon;
    public Weapon_Category weaponCategory;
    public bool automatic = true, unlimitedAmmo = false, hasIronSights = true, autoPickup = false;
    public byte roundsPerTracer = 0;
    /// <summary>
    /// Not serialized, so it is not saved with the asset, though Copy_From_Item still copies it
    /// between instances.
    /// </summary>
    [System.NonSerialized]
    public int ammoCountWhenPlacedInInventory;
    public float rangeModifier = 100f, secPerRound = 1f, reloadTime = 1f, shellEjectSpeed = 10f,
        accuracyDegradationPerShot = .15f, accuracyDegradationTime = .016f, baseSpread = 1f, 
        recoilForce = -.5f, baseDamageModifier = 1f, weaponStartingScale = 1f, 
        shellEjectAgularRotationRandom = 0f, shellEjectVelocityRandom = 1f;
    public string nameDisplay;
    public GameObject flatWeaponModel, vrGameModel, remoteWeaponModel, muzzleFlash, tracer, shellCasing, shellCasingOnReload, baseWeaponModel;
    public pelsara_Data_Ammo_Clip ammoClip;
    public Vector3 ironSightsOffset = Vector3.zero, colliderDimensions, colliderPosition;
    public AudioClip[] soundFire;
    public AudioClip soundReloading, soundCocked, soundDryFire, soundWield, soundUnwield;
    public Sprite killFeedIcon;
    public pelsara_Data_HapticFeedback hapticData;

    /// <summary>
    /// Holds the source cast by Copy_From_Item; it keeps that reference after the copy ends.
    /// </summary>
    private pelsara_Data_Weapon currentWeaponVariable;

    public override void Copy_From_Item(pelsara_Inventory_Item src)
    {
        // Base fields are copied first, so the weapon fields below are the last ones written.
        base.Copy_From_Item(src);
        // src must be a pelsara_Data_Weapon: as gives null for any other item, and the first field
        // read after it then throws.
        currentWeaponVariable = src as pelsara_Data_Weapon;
        automatic = currentWeaponVariable.automatic;
        weaponCategory = currentWeaponVariable.weaponCategory;
        typeOfWeapon = currentWeaponVariable.typeOfWeapon;
        unlimitedAmmo = currentWeaponVariable.unlimitedAmmo;
        hasIronSights = currentWeaponVariable.hasIronSights;
        roundsPerTracer = currentWeaponVariable.roundsPerTracer;
        ammoCountWhenPlacedInInventory = currentWeaponVariable.ammoCountWhenPlacedInInventory;
        rangeModifier = currentWeaponVariable.rangeModifier;
        secPerRound = currentWeaponVariable.secPerRound;
        reloadTime = currentWeaponVariable.reloadTime;
        shellEjectSpeed = currentWeaponVariable.shellEjectSpeed;
        accuracyDegradationPerShot = currentWeaponVariable.accuracyDegradationPerShot;
        baseSpread = currentWeaponVariable.baseSpread;
        recoilForce = currentWeaponVariable.recoilForce;
        baseDamageModifier = currentWeaponVariable.baseDamageModifier;
        nameDisplay = currentWeaponVariable.nameDisplay;
        flatWeaponModel = currentWeaponVariable.flatWeaponModel;
        vrGameModel = currentWeaponVariable.vrGameModel;
        remoteWeaponModel = currentWeaponVariable.remoteWeaponModel;
        muzzleFlash = currentWeaponVariable.muzzleFlash;
        tracer = currentWeaponVariable.tracer;
        shellCasing = currentWeaponVariable.shellCasing;
        shellCasingOnReload = currentWeaponVariable.shellCasingOnReload;
        baseWeaponModel = currentWeaponVariable.baseWeaponModel;
        ammoClip = currentWeaponVariable.ammoClip;
        ironSightsOffset = currentWeaponVariable.ironSightsOffset;
        // The array itself is shared, so changing one element of it changes the fire sounds of
        // both weapons.
        soundFire = currentWeaponVariable.soundFire;
        soundReloading = currentWeaponVariable.soundReloading;
        soundCocked = currentWeaponVariable.soundCocked;
        soundDryFire = currentWeaponVariable.soundDryFire;
        soundWield = currentWeaponVariable.soundWield;
        soundUnwield = currentWeaponVariable.soundUnwield;
        killFeedIcon = currentWeaponVariable.killFeedIcon;
        accuracyDegradationTime = currentWeaponVariable.accuracyDegradationTime;
        weaponStartingScale = currentWeaponVariable.weaponStartingScale;
        shellEjectAgularRotationRandom = currentWeaponVariable.shellEjectAgularRotationRandom;
        shellEjectVelocityRandom = currentWeaponVariable.shellEjectVelocityRandom;
        colliderDimensions = currentWeaponVariable.colliderDimensions;
        colliderPosition = currentWeaponVariable.colliderPosition;
        hapticData = currentWeaponVariable.hapticData;
        autoPickup = currentWeaponVariable.autoPickup;
    }


    /// <summary>
    /// Unity saves enum fields as their integer values, so inserting or reordering entries changes
    /// what existing assets mean; new entries belong at the end.
    /// </summary>
    [System.Serializable]
    public enum Weapon_Category
    {
        MachineGun, AssaultRifle, SubMachineGun, HeavyMachineGun, Pistol,
        MachinePistol, Rifle, SniperRifle, Shotgun, CombatShotgun, Grenade,
        Knife, RocketLauncher, FlameThrower, Explosive, Mine, MountedMachineGun,
        Artillery, VehicleMachineGun, VehicleArtillery
    };
    /// <summary>
    /// Describes how a weapon is held or used, separate from its category; Artillery and Grenade
    /// here are different values from the category entries of the same names.
    /// </summary>
    [System.Serializable]
    public enum Weapon_Type
    {
        TwoHandedPrimaryGun,
        SingleHandedSidearm,
        Melee,
        Artillery,
        Grenade
    };
}
