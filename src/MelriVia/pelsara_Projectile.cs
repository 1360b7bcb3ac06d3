/*
 * Base projectile that hits instantly by ray. Set_Online_Shooter records who fired, the ammo's
 * range and damage, and the weapon rigidbody's motion, and it builds the hit mask. Fire then sets
 * a flag and enables the script. The next Update casts one ray along the forward axis and reports
 * any hit through onProjectileCollision with a filled Damage_Info. Derived projectiles reuse Hit
 * and the shooter data but move a body instead of casting the ray.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace MelriVia
{   
    public class pelsara_Projectile : MonoBehaviour
    {
        protected float rangeMod = 1;
        protected float range = 100;
        protected float damage = 2.5f;        
        public float impactForce = 40;
        public float projectileDamageModifier = 1f;
        public byte numSounds;
        [System.NonSerialized] public byte weaponID;
        protected bool activateProjectile;
        public GameObject prefabDust;
        public GameObject prefabDecal;
        protected pelsara_Variables.Damage_Type damageType;

        [NonSerialized]
        public byte team = 255;
        [System.NonSerialized]
        public int onlinePlayerIndex = -1;
        [System.NonSerialized]
        public int playerIndex = -1;

        /// <summary>
        /// Reused for every hit from this projectile; Hit overwrites its fields each time before
        /// invoking the event.
        /// </summary>
        protected pelsara_Variables.Damage_Info damageInfo = new pelsara_Variables.Damage_Info();
        /// <summary>
        /// Captured from the weapon rigidbody so a launched body can carry on the shooter's motion.
        /// </summary>
        protected Vector3 initialVelocity = new Vector3();

        protected Vector3 initialAngularVelocity = new Vector3();

        public pelsara_Data_Ammo_Item mainAmmo;
        public Transform mainTransform;
        public GameObject mainGameObject;
        public pelsara_Projectile mainProjectileScript;
        public Collider mainCollider;

        [System.NonSerialized]
        public LayerMask mainMask;
        protected Quaternion hitRotation;
        protected RaycastHit rayHit;

        [System.Serializable]
        public class Projectile_Hit : UnityEvent<pelsara_Variables.Damage_Info> { };

        public Projectile_Hit onProjectileCollision;

        public enum Projectile_Status
        {
            Inactive = 0, Ready = 1, Fired = 2
        }

        protected virtual void Awake()
        {
            mainProjectileScript.enabled = false;
        }

        protected virtual void Update()
        {
            if (activateProjectile)
                Activate_Projectile();
        }

        protected virtual void Activate_Projectile()
        {
            // The flag is cleared and the script disabled first, so the ray is cast once per Fire.
            // Its length is rangeMod times range, e.g. 1.5 with 100 gives 150 units; trigger
            // colliders are skipped.
            activateProjectile = false;
            mainProjectileScript.enabled = false;
            if (Physics.Raycast(mainTransform.position, mainTransform.forward, out rayHit, rangeMod * range, mainMask, QueryTriggerInteraction.Ignore))
                Hit(rayHit.collider.gameObject);
        }

        protected virtual void Hit(GameObject objectHit)
        {
            if (onProjectileCollision != null)
            {
                // Filled only when the event field is set; amount is damage scaled by the weapon
                // modifier, e.g. 2.5 times 1.2 gives 3.
                damageInfo.amount = damage * projectileDamageModifier;
                damageInfo.typeOfDamage = damageType;
                damageInfo.onlinePlayerIndex = onlinePlayerIndex;
                damageInfo.team = team;
                damageInfo.weaponID = weaponID;
                damageInfo.objectHit = objectHit;
                onProjectileCollision.Invoke(damageInfo);
            }
        }

        public virtual void Set_Online_Shooter(int shootingPlayerOnlineIndex, int shootingPlayerIndex, byte shootingPlayerTeamID, float rangeModifier, float weaponDamageModifier, float ammoRange, float ammoDamage, pelsara_Variables.Damage_Type ammoDamageType, byte weaponIndex, Rigidbody weaponRB)
        {
            weaponID = weaponIndex;
            onlinePlayerIndex = shootingPlayerOnlineIndex;
            playerIndex = shootingPlayerIndex;
            team = shootingPlayerTeamID;
            rangeMod = rangeModifier;
            range = ammoRange;
            damage = ammoDamage;
            damageType = ammoDamageType;
            projectileDamageModifier = weaponDamageModifier;

            // Rebuilt from the weapon manager on each call, so any earlier Ignore_LayerMask is
            // lost; call that method after this one.
            mainMask = pelsara_Weapon_Manager.instance.layerMask_Main | pelsara_Weapon_Manager.instance.layerMask_Ballistics;

            // A missing weapon body gives zero motion.
            initialVelocity = weaponRB != null ? weaponRB.velocity : Vector3.zero;
            initialAngularVelocity = weaponRB != null ? weaponRB.angularVelocity : Vector3.zero;
        }

        public virtual void Fire()
        {
            activateProjectile = true;
            mainProjectileScript.enabled = true;
        }

        public virtual void Ignore_LayerMask(LayerMask maskToIgnore)
        {
            // Clears only the given bits, e.g. 0b1110 with 0b0100 removed leaves 0b1010.
            mainMask &= ~maskToIgnore;
        }

        public virtual void Ignore_Colliders(pelsara_Collider_List collidersToIgnore)
        {
            // Without a collider of its own there is nothing to register, so the list is left
            // untouched.
            if (mainCollider != null)
                collidersToIgnore.Set_Collision_Status_With_Collider(mainCollider, true);
        }
    }
}
