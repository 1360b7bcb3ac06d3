using UnityEngine;

namespace MelriVia
{
	[System.Serializable]
	public class pelsara_Data_Weapon : ScriptableObject
	{
		/// <summary>
		/// Same rule as the category enum: saved assets hold the numeric value, so append new types
		/// rather than reorder.
		/// </summary>
		[System.Serializable]
		public enum Weapon_Type { TwoHandedPrimaryGun, SingleHandedSidearm, Melee, Artillery, Grenade };

		/// <summary>
		/// Unity stores enum fields in assets as their integer value. Inserting or reordering
		/// entries silently changes the category of existing weapon assets, so add new ones at the
		/// end.
		/// </summary>
		[System.Serializable]
		public enum Weapon_Category
		{
			MachineGun = 0, AssaultRifle, SubMachineGun, HeavyMachineGun, Pistol, MachinePistol, Rifle, SniperRifle, Shotgun, CombatShotgun,
			Grenade, Knife, RocketLauncher, FlameThrower, Explosive, Mine, MountedMachineGun, Artillery, VehicleMachineGun, VehicleArtillery
		};

		public Weapon_Type typeOfWeapon = Weapon_Type.TwoHandedPrimaryGun;
		public Weapon_Category weaponCategory = Weapon_Category.AssaultRifle;

		//Display Options
		public bool unlimitedAmmo = false; //if true - weapon will read ammo as 999, and no ammo counter will occcur
		public bool automatic = true;	//if true - single fire will not occur when fire presssed - hold to shoot
		public bool hasIronSights = true;   //should the aim/zoom button zoom (single handed pistols will not zoom ever)
		public bool autoPickup = false;
		public bool playInOrder = true; //if true - fire sounds play sequentially

		//Adjust these variables manually in inspector
		public byte roundsPerTracer = 9;

		//IDs set at runtime
		[System.NonSerialized] public int uniqueInventoryID;

		//Ammo Counter for Display Options
		[System.NonSerialized] public int ammoCountWhenPlacedInInventory = 999; // When droppped how much ammo should there be

		//Data Floats
		public float rangeModifier = 100.0f;
		public float secPerRound = 1.0f;
		public float reloadTime = 1.0f; //how long does it take to reload?
		public float shellEjectSpeed = 10.0f; // how fast does the shell leave the gun -80
		public float shellEjectAgularRotationRandom;
		public float shellEjectVelocityRandom = 1.0f;
		public float accuracyDegradationPerShot = 0.15f; // amount of accuracy loss per shot
		public float accuracyDegradationTime = 0.016f;  // amount of time for weapon to get back to comfortable accuracy.
		public float baseSpread = 1.0f;  //spread
		public float recoilForce = -0.5f;

		//This float is used to boost damage for boost sessions.
		//We always use this float even when it's not. by default it sits at 1.
		public float baseDamageModifier = 1.0f;

		/// <summary>
		/// Copied as is; it is not reset when the copy is made.
		/// </summary>
		public float weaponStartingScale = 1.0f;

		public string nameDisplay = "New Weapon";
		public GameObject flatWeaponModel;
		public GameObject vrGameModel;
		public GameObject remoteWeaponModel;
		public GameObject muzzleFlash;
		public GameObject tracer;
		public GameObject shellCasing; // shell casing 
		public GameObject shellCasingOnReload; // shell casing 
		public GameObject baseWeaponModel;  //For environmental applicaitons

		public pelsara_Data_Ammo_Clip ammoClip; // only single handed can use if any
		public Vector3 ironSightsOffset = Vector3.zero;
		public Vector3 colliderDimensions;
		public Vector3 colliderPosition;

		public pelsara_Data_Sound soundFire;
		public pelsara_Data_Sound soundReloading;
		public pelsara_Data_Sound soundDryFire;
		public pelsara_Data_Sound soundWield;
		public pelsara_Data_Sound soundUnwield;

		//Icon used for showing kills on KillFeed via weapons
		public Sprite killFeedIcon;

		/// <summary>
		/// Copies every field from the given weapon onto this one, so a field added to this class
		/// must also be added here or copies keep its default. A null argument throws on the first
		/// read.
		/// </summary>
		public void Copy_From_Item(pelsara_Data_Weapon currentWeaponVariable)
		{
			// These two runtime-only values are not serialized, yet they are copied so the copy
			// keeps the source's inventory ID and ammo count.
			uniqueInventoryID = currentWeaponVariable.uniqueInventoryID;
			automatic = currentWeaponVariable.automatic;
			weaponCategory = currentWeaponVariable.weaponCategory;
			typeOfWeapon = currentWeaponVariable.typeOfWeapon;
			unlimitedAmmo = currentWeaponVariable.unlimitedAmmo;
			hasIronSights = currentWeaponVariable.hasIronSights;
			// Byte field, so only 0 to 255 can be set or copied.
			roundsPerTracer = currentWeaponVariable.roundsPerTracer;
			ammoCountWhenPlacedInInventory = currentWeaponVariable.ammoCountWhenPlacedInInventory;
			rangeModifier = currentWeaponVariable.rangeModifier;
			secPerRound = currentWeaponVariable.secPerRound;
			reloadTime = currentWeaponVariable.reloadTime;
			shellEjectSpeed = currentWeaponVariable.shellEjectSpeed; // how fast does the shell leave the gun -80
			accuracyDegradationPerShot = currentWeaponVariable.accuracyDegradationPerShot; // amount of accuracy loss per shot
			accuracyDegradationTime = currentWeaponVariable.accuracyDegradationTime;
			shellEjectAgularRotationRandom = currentWeaponVariable.shellEjectAgularRotationRandom;
			shellEjectVelocityRandom = currentWeaponVariable.shellEjectVelocityRandom;
			weaponStartingScale = currentWeaponVariable.weaponStartingScale;
			colliderDimensions = currentWeaponVariable.colliderDimensions;
			colliderPosition = currentWeaponVariable.colliderPosition;
			autoPickup = currentWeaponVariable.autoPickup;
			playInOrder = currentWeaponVariable.playInOrder;
			baseSpread = currentWeaponVariable.baseSpread;  //spread
			recoilForce = currentWeaponVariable.recoilForce;
			baseDamageModifier = currentWeaponVariable.baseDamageModifier;
			nameDisplay = currentWeaponVariable.nameDisplay;
			// Prefabs, sounds, the ammo clip and the sprite are reference assignments, so both
			// weapons share the same assets instead of getting clones.
			flatWeaponModel = currentWeaponVariable.flatWeaponModel;
			vrGameModel = currentWeaponVariable.vrGameModel;
			remoteWeaponModel = currentWeaponVariable.remoteWeaponModel;
			muzzleFlash = currentWeaponVariable.muzzleFlash;
			tracer = currentWeaponVariable.tracer;
			shellCasing = currentWeaponVariable.shellCasing; // shell casing 
			shellCasingOnReload = currentWeaponVariable.shellCasingOnReload; // shell casing 
			baseWeaponModel = currentWeaponVariable.baseWeaponModel;  //For environmental applicaitons
			ammoClip = currentWeaponVariable.ammoClip; // only single handed can use if any
			ironSightsOffset = currentWeaponVariable.ironSightsOffset;

			soundFire = currentWeaponVariable.soundFire;
			soundReloading = currentWeaponVariable.soundReloading;
			soundDryFire = currentWeaponVariable.soundDryFire;
			soundWield = currentWeaponVariable.soundWield;
			soundUnwield = currentWeaponVariable.soundUnwield;

			killFeedIcon = currentWeaponVariable.killFeedIcon;
		}
	}
}
