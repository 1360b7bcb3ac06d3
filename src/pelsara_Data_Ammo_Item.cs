/*
 * Inventory item holding an ammo type's prefab, damage, damage type, range, rounds per shell and
 * projectile ID. The constructor gives a new asset bullet-like defaults.
 */
using UnityEngine;

public class pelsara_Data_Ammo_Item : pelsara_Inventory_Item
{
    public string nameDisplay;
    public byte roundsPerShell, projectileID;
    public float damage, range;
    public pelsara_GlobalVariables.Damage_Type damageType;
    public GameObject ammoPrefab;


    /// <summary>
    /// Keeps a reference to the source of the last copy after Copy_From_Item returns.
    /// </summary>
    private pelsara_Data_Ammo_Item currentAmmoVariable;

    public pelsara_Data_Ammo_Item()
    {
        roundsPerShell = 1;
        damage = 4f;
        range = 100f;
        damageType = pelsara_GlobalVariables.Damage_Type.Bullet;
        nameDisplay = "New Bullet";
    }

    public override void Copy_From_Item(pelsara_Inventory_Item src)
    {
        base.Copy_From_Item(src);
        // The source must be a pelsara_Data_Ammo_Item; with any other type, the cast gives null
        // and the next line throws.
        currentAmmoVariable = src as pelsara_Data_Ammo_Item;
        ammoPrefab = currentAmmoVariable.ammoPrefab;
        damage = currentAmmoVariable.damage;
        damageType = currentAmmoVariable.damageType;
        nameDisplay = currentAmmoVariable.nameDisplay;
        roundsPerShell = currentAmmoVariable.roundsPerShell;
        range = currentAmmoVariable.range;
        projectileID = currentAmmoVariable.projectileID;
    }
}
