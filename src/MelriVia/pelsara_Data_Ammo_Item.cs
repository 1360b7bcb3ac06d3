/*
 * Holds one ammunition type's settings as a ScriptableObject asset, and Copy_From_Item overwrites
 * this asset's values with another item's values.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_Data_Ammo_Item : ScriptableObject
	{
		private pelsara_Data_Ammo_Item currentAmmoVariable;

		public int uniqueInventoryID;
		public string nameDisplay = "New Bullet";
		public byte roundsPerShell = 1;
		public byte projectileID;

		public float damage = 4.0f;
		public float range = 100.0f;

		public pelsara_Variables.Damage_Type damageType = pelsara_Variables.Damage_Type.Bullet;

		public GameObject ammoPrefab;

		/// <summary>
		/// Overwrites eight fields from the argument, one by one. A null argument throws at the
		/// first read.
		/// </summary>
		public void Copy_From_Item(pelsara_Data_Ammo_Item currentAmmoVariable)
		{
			uniqueInventoryID = currentAmmoVariable.uniqueInventoryID;
			ammoPrefab = currentAmmoVariable.ammoPrefab;
			damage = currentAmmoVariable.damage;
			damageType = currentAmmoVariable.damageType;
			nameDisplay = currentAmmoVariable.nameDisplay;
			roundsPerShell = currentAmmoVariable.roundsPerShell;
			range = currentAmmoVariable.range;
			projectileID = currentAmmoVariable.projectileID;
		}
	}
}
