/*
 * Holds the table of weapon records and ammo items as a singleton set in Awake. At startup every
 * record is marked available and unowned. Weapon selection steps the shared
 * pelsara_Weapons.currentPlayerWeaponPrimary index forward or back, skipping unavailable entries
 * and wrapping around. Lookups search the records linearly by uniqueInventoryID; a failed lookup
 * falls back to index 0 or the first entry rather than signalling an error.
 */
using System;
using UnityEngine;

namespace MelriVia {
    public class pelsara_Weapon_Info : MonoBehaviour {
        [Serializable]
        public class weapon_data {
            public pelsara_Data_Weapon weaponItem;
            public pelsara_Data_Ammo_Item ammoItem;
            [System.NonSerialized]
            public bool isAvailable;
            [System.NonSerialized]
            public bool isAvailableToClass;
            [System.NonSerialized]
            public bool have;
            public byte wieldType;
            public int weaponCost;
            public int ammoCost;
            public int ammoAmount;
            public float weaponWeight;
            public string weaponName;
            public string requirementMsg;
            public Sprite weaponPic;
            public Sprite picForPurchaseWindow;
        }

        public pelsara_Data_Ammo_Item[] ammoItems;
        public weapon_data[] weaponRecords;
        public static pelsara_Weapon_Info instance;

        public byte numAmmoTypes, numAmmoItems;
        public byte numWeapons;

        void Awake() {
            instance = this;

            // Counts are stored as bytes, so more than 255 entries would wrap.
            numAmmoItems    = (byte)ammoItems.Length;
            numWeapons      = (byte)weaponRecords.Length;
            numAmmoTypes    = numWeapons;

            for (byte a = 0; a < numWeapons; a++)
            {
                weaponRecords[a].isAvailable    = true;  //By default make it available.
                weaponRecords[a].have           = false;
                // The serialized name is replaced by the weapon data's display name.
                weaponRecords[a].weaponName     = weaponRecords[a].weaponItem.nameDisplay;
            }
        }

        /// <summary>
        /// Scans forward from the weapon after the current one; at the end it wraps to 0 and scans
        /// up to the current weapon, so if nothing else is available the selection stays. For
        /// example, with 4 weapons, current 2 and only 0 available, 3 fails, the scan wraps, and 0
        /// is selected.
        /// </summary>
        public void Next_Weapon() {
            if (numWeapons < 1) return;

            byte nextWeaponID = (byte)(pelsara_Weapons.currentPlayerWeaponPrimary + 1);
            for (; nextWeaponID < numWeapons && !weaponRecords[nextWeaponID].isAvailable; nextWeaponID++) { }
            if (nextWeaponID >= numWeapons) {
                nextWeaponID = 0;
                for (; nextWeaponID < pelsara_Weapons.currentPlayerWeaponPrimary && !weaponRecords[nextWeaponID].isAvailable; nextWeaponID++) { }
            }

            if (pelsara_Weapons.currentPlayerWeaponPrimary != nextWeaponID) pelsara_Weapons.currentPlayerWeaponPrimary = nextWeaponID;
        }

        /// <summary>
        /// Scans backward; if it stops on an unavailable 0, it wraps to the last weapon and scans
        /// down to the current one. For example, with 4 weapons, current 1, 0 unavailable and 3
        /// available, the scan wraps and 3 is selected.
        /// </summary>
        public void Previous_Weapon() {
            if (numWeapons < 1) return;

            int nextWeaponID = pelsara_Weapons.currentPlayerWeaponPrimary;
            if (nextWeaponID > 0) {
                nextWeaponID--;
                for (; nextWeaponID > 0 && !weaponRecords[nextWeaponID].isAvailable; nextWeaponID--) { }
                if (!weaponRecords[nextWeaponID].isAvailable) {
                    nextWeaponID = (byte)(numWeapons - 1);
                    for (; nextWeaponID > pelsara_Weapons.currentPlayerWeaponPrimary && !weaponRecords[nextWeaponID].isAvailable; nextWeaponID--) { }
                }
            } else {
                nextWeaponID = (byte)(numWeapons - 1);
                for (; nextWeaponID > 0 && !weaponRecords[nextWeaponID].isAvailable; nextWeaponID--) { }
            }

            if (pelsara_Weapons.currentPlayerWeaponPrimary != nextWeaponID) pelsara_Weapons.currentPlayerWeaponPrimary = nextWeaponID;
        }

        /// <summary>
        /// An out-of-range ID is ignored here, and the getter returns an empty string for one.
        /// </summary>
        public void Set_Requirement_Message(ushort weaponID, string message) {
            if (weaponID >= numWeapons) return;

            weaponRecords[weaponID].requirementMsg = message;
        }

        public string Get_Requirement_Message(ushort weaponID) {
            if (weaponID >= numWeapons) return "";
            return weaponRecords[weaponID].requirementMsg;
        }

        /// <summary>
        /// Returns the first record of that type, or 0 when none matches, which a caller cannot
        /// tell apart from a match at index 0.
        /// </summary>
        public int Get_Weapon_Of_Type(pelsara_Data_Weapon.Weapon_Type weaponType) {
            for (int a = 0; a < numWeapons; a++) if (weaponRecords[a].weaponItem.typeOfWeapon == weaponType) return a;
            return 0;
        }

        public byte Get_Weapon_ID(pelsara_Data_Weapon weapon) {
            for (byte a = 0; a < numWeapons; a++) if (weaponRecords[a].weaponItem.uniqueInventoryID == weapon.uniqueInventoryID) return a;
            return 0;
        }

        /// <summary>
        /// Has no range check, unlike the message accessors.
        /// </summary>
        public int Get_Weapon_Ammo_Clip_Capacity(byte weaponID) {
            return weaponRecords[weaponID].weaponItem.ammoClip.capacity;
        }

        public int Get_Weapon_Ammo_Clip_Capacity(pelsara_Data_Weapon weapon) {
            for (int a = 0; a < numWeapons; a++) if (weaponRecords[a].weaponItem.uniqueInventoryID == weapon.uniqueInventoryID) return weaponRecords[a].weaponItem.ammoClip.capacity;
            return 0;
        }

        public pelsara_Data_Weapon Get_Weapon_From_Inventory_ID(int inventoryID) {
            for (int a = 0; a < numWeapons; a++) if (weaponRecords[a].weaponItem.uniqueInventoryID == inventoryID) return weaponRecords[a].weaponItem;
            return weaponRecords[0].weaponItem;
        }

        public int Get_Weapon_Index_From_Inventory_ID(int inventoryID) {
            for (int a = 0; a < numWeapons; a++) if (weaponRecords[a].weaponItem.uniqueInventoryID == inventoryID) return a;
            return 0;
        }

        /// <summary>
        /// Falls back to the first ammo item when no ID matches.
        /// </summary>
        public pelsara_Data_Ammo_Item Get_Ammo_From_Inventory_ID(int inventoryID) {
            for (int a = 0; a < numAmmoItems; a++) if (ammoItems[a].uniqueInventoryID == inventoryID) return ammoItems[a];
            return ammoItems[0];
        }
    }
}
