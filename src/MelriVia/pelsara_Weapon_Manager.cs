using System;
using System.Collections;
using UnityEngine;
using Photon.Pun;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Photon.Realtime;

namespace MelriVia
{
    /// <summary>
    /// Handles weapon prefab management.
    /// </summary>
    public class pelsara_Weapon_Manager : MonoBehaviour
    {
        public static pelsara_Weapon_Manager instance; //Script instance.

        //Variables:

        public pelsara_Data_Weapon meleeWeapon; //The player data of the default melee weapon.

        [Header("Prefab/Pools")]

        public byte poolSizeProjectiles = 5; //The size of the projectile pool. Set to higher if the projectile lifetimes are higher.
        public byte poolSizeTracers = 40; //The size of the tracer pool.
        public byte poolSizeShells = 25; //The size of the ejected shell pool.
        public byte poolSizeShells2 = 25; //The size of the ejected shell pool.
        public byte poolSizeTracersFlak = 20; //The size of the flak tracer pool.
        public GameObject prefabProjectileMachineGun; //The machine gun projectile prefab.
        public GameObject prefabProjectilePistol; //The projectile pistol prefab.
        public GameObject prefabProjectileRifle; //The projectile rifle prefab.
        public GameObject prefabProjectileShotgun; //The projectile shotgun prefab.
        public GameObject prefabProjectileFlameThrower; //The flame thrower projectile prefab.
        public GameObject prefabTracer; //The tracer prefab.

        public GameObject prefabEjectedShell; //The ejected shell prefab.

        public GameObject prefabEjectedShell2; //The ejected shell prefab 2.
        public GameObject prefabTracerFlak; //The  flak tracer prefab.

        public LayerMask layerMask_BulletWhiz; //Layer mask for the bullet whiz.
        public LayerMask layerMask_Main;
        public LayerMask layerMask_Ballistics;

        //Object pooling:

        private byte poolIndexProjectileMG; //The current pooled projectile index.
        private byte poolIndexProjectilePistol; //The current pooled projectile index.
        private byte poolIndexProjectileRifle; //The current pooled projectile index.
        private byte poolIndexProjectileShotgun; //The current pooled projectile index.
        private byte poolIndexProjectileFlame; //The current pooled projectile index.
        private byte poolIndexTracer; //The current tracer pool index.
        private byte poolIndexEjectedShell; //The current ejected shell pool index.
        private byte poolIndexEjectedShell2; //The current ejected shell pool index.
        private byte poolIndexTracerFlak; //The current flak tracer pool index.

        private byte numEjectedShells = 0;
        /// <summary>
        /// The ejected shells.
        /// </summary>
        public Ejected_Shell_Record[] ejectedShellRecords;
        private Ejected_Shell_Record currentEjectedShellRecord;
        private GameObject currentEjectedShellPrefab;

        private GameObject[] tracersFlak;
        private GameObject currentTracerFlak;

        private Projectile[] projectilesMachineGun; //A pool of machine gun projectiles.
        private Projectile[] projectilesPistol; //A pool of pistol projectiles.
        private Projectile[] projectilesRifle; //A pool of rifle projectiles.
        private Projectile[] projectilesShotgun; //A pool of shotgun projectiles.
        private Projectile[] projectileFlameThrower; //A pool of flame thrower projectiles.
        private Projectile currentProjectile; //The current projectile game object.

        private Tracer[] tracers; //A pool of tracers.
        private Tracer currentTracer; //The current tracer.
        private pelsara_Weapon_Tracer currentTracerScript; //The current tracer's script.
        private pelsara_Weapon_Tracer[] tracerScripts; //A pool of tracer scripts.

        private Transform mainTransform; //Reference to the manager's transform.

        void Awake ()
        {
            //Setup script reference:
            instance = this;

            mainTransform = transform;

            pelsara_Weapons.weaponAnimationID_Reload = Animator.StringToHash("Reload");
            pelsara_Weapons.weaponAnimationID_Shoot = Animator.StringToHash("Shoot");

            //Spawn ejected shells:
            numEjectedShells = (byte)ejectedShellRecords.Length;

            for (int i = 0; i < numEjectedShells; i++)
            {
                currentEjectedShellRecord = ejectedShellRecords[i];
                currentEjectedShellRecord.poolIndex = (byte)0;
                int poolSize = currentEjectedShellRecord.poolSize;
                currentEjectedShellRecord.shellPrefabs = new GameObject[poolSize];
                currentEjectedShellRecord.shellScripts = new pelsara_Ejected_Shell[poolSize];

                for (int j = 0; j < poolSize; j++)
                {
                    currentEjectedShellRecord.shellPrefabs[j] = Instantiate(currentEjectedShellRecord.prefab, mainTransform);
                    currentEjectedShellRecord.shellPrefabs[j].name = "ShellNew_" + i.ToString() + "_" + j.ToString();
                    currentEjectedShellRecord.shellScripts[j] = currentEjectedShellRecord.shellPrefabs[j].GetComponentInChildren<pelsara_Ejected_Shell>();
                }

            }               

            

            for (int i = 0; i < 32; i++)
            {
                int mask = 1 << i;

                if (mask == layerMask_Ballistics)
                {
                    pelsara_Weapons.layerBallistics = i;
                }

                if (mask == layerMask_BulletWhiz)
                {
                    pelsara_Weapons.layerBulletWhiz = i;
                }
            }

            //Pools:
            Init_Pools();

            //Persistence:
            DontDestroyOnLoad(gameObject);
        }

        void FixedUpdate()
        {
            for (int j = 0; j < numEjectedShells; j++)
            {
                currentEjectedShellRecord = ejectedShellRecords[j];
                int poolSize = currentEjectedShellRecord.poolSize;
                for (int i = 0; i < poolSize; i++)
                {
                    currentEjectedShellRecord.shellScripts[i].PELSARA_Fixed_Update();
                }
            }           

            for (int i = 0; i < poolSizeTracers; i++)
            {
                tracerScripts[i].PELSARA_Fixed_Update();
            }
        }

        /// <summary>
        /// Sets up the weapon pooling system.
        /// </summary>
        void Init_Pools ()
        {
            //Reset indicies:
            poolIndexProjectileMG = (byte)0;
            poolIndexProjectilePistol = (byte)0;
            poolIndexProjectileRifle = (byte)0;
            poolIndexProjectileShotgun = (byte)0;
            poolIndexProjectileFlame = (byte)0;

            projectilesMachineGun = new Projectile[poolSizeProjectiles];
            projectilesPistol = new Projectile[poolSizeProjectiles];
            projectilesRifle = new Projectile[poolSizeProjectiles];
            projectilesShotgun = new Projectile[poolSizeProjectiles];
            projectileFlameThrower = new Projectile[poolSizeProjectiles];

            //Spawn projectiles:
            for (byte i = 0; i < poolSizeProjectiles; i++)
            {
                projectilesMachineGun[i] = new Projectile();
                projectilesMachineGun[i].prefab = Instantiate(prefabProjectileMachineGun, mainTransform);
                projectilesMachineGun[i].prefab.name = "ProjMG" + i.ToString();
                projectilesMachineGun[i].mainScript = projectilesMachineGun[i].prefab.GetComponentInChildren<pelsara_Projectile>();
                projectilesMachineGun[i].mainScript.enabled = false;

                projectilesPistol[i] = new Projectile();
                projectilesPistol[i].prefab = Instantiate(prefabProjectilePistol, mainTransform);
                projectilesPistol[i].prefab.name = "ProjPistol" + i.ToString();
                projectilesPistol[i].mainScript = projectilesPistol[i].prefab.GetComponentInChildren<pelsara_Projectile>();
                projectilesPistol[i].mainScript.enabled = false;

                projectilesRifle[i] = new Projectile();
                projectilesRifle[i].prefab = Instantiate(prefabProjectileRifle, mainTransform);
                projectilesRifle[i].prefab.name = "ProjRifle" + i.ToString();
                projectilesRifle[i].mainScript = projectilesRifle[i].prefab.GetComponentInChildren<pelsara_Projectile>();
                projectilesRifle[i].mainScript.enabled = false;

                projectilesShotgun[i] = new Projectile();
                projectilesShotgun[i].prefab = Instantiate(prefabProjectileShotgun, mainTransform);
                projectilesShotgun[i].prefab.name = "ProjShotgun" + i.ToString();
                projectilesShotgun[i].mainScript = projectilesShotgun[i].prefab.GetComponentInChildren<pelsara_Projectile>();
                projectilesShotgun[i].mainScript.enabled = false;

                projectileFlameThrower[i] = new Projectile();
                projectileFlameThrower[i].prefab = Instantiate(prefabProjectileFlameThrower, mainTransform);
                projectileFlameThrower[i].prefab.name = "ProjFlame" + i.ToString();
                projectileFlameThrower[i].mainScript = projectileFlameThrower[i].prefab.GetComponentInChildren<pelsara_Projectile>();
            }               

            //Spawn tracers:
            poolIndexTracer = (byte)0;

            tracers = new Tracer[poolSizeTracers];
            tracerScripts = new pelsara_Weapon_Tracer[poolSizeTracers];

            for (byte i = 0; i < poolSizeTracers; i++)
            {
                tracers[i] = new Tracer();
                tracers[i].prefab = Instantiate(prefabTracer, mainTransform);
                tracers[i].prefab.name = "Tracer" + i.ToString();
                tracerScripts[i] = tracers[i].prefab.GetComponentInChildren<pelsara_Weapon_Tracer>();
                tracerScripts[i].Init_Tracer();
            }               

        }

        /// <summary>
        /// Spawns a projectile. ProjectileID denotes what kind of projectile should be spawned (index in control script).
        /// </summary>
        public pelsara_Projectile Create_Projectile(byte projectileID, float spread, Transform spawnLocation)
        {
            switch (projectileID)
            {
                case 0: //Machine gun:
                currentProjectile = projectilesMachineGun[poolIndexProjectileMG];
                poolIndexProjectileMG = (byte)((poolIndexProjectileMG + 1) % poolSizeProjectiles);
                break;

                case 1: //Pistol:
                currentProjectile = projectilesPistol[poolIndexProjectilePistol];
                poolIndexProjectilePistol = (byte)((poolIndexProjectilePistol + 1) % poolSizeProjectiles);
                break;

                case 2: //Rifle:
                currentProjectile = projectilesRifle[poolIndexProjectileRifle];
                poolIndexProjectileRifle = (byte)((poolIndexProjectileRifle + 1) % poolSizeProjectiles);
                break;

                case 3: //Shotgun:
                currentProjectile = projectilesShotgun[poolIndexProjectileShotgun];
                poolIndexProjectileShotgun = (byte)((poolIndexProjectileShotgun + 1) % poolSizeProjectiles);
                break;

                case 4: //Flame thrower:
                currentProjectile = projectileFlameThrower[poolIndexProjectileFlame];
                poolIndexProjectileFlame = (byte)((poolIndexProjectileFlame + 1) % poolSizeProjectiles);
                break;

                default:
                return null;
            }   
            
            //Setup transform:
            currentProjectile.prefab.transform.position = spawnLocation.position;
            currentProjectile.prefab.transform.rotation = spawnLocation.rotation;
            currentProjectile.prefab.transform.Rotate(new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 360f)));

            currentProjectile.prefab.transform.Rotate(new Vector3(UnityEngine.Random.Range(-spread, spread), 0f, 0f));

            return currentProjectile.mainScript;
        }

        /// <summary>
        /// Spawns a tracer.
        /// </summary>
        public pelsara_Weapon_Tracer Create_Tracer(int tracerLayer, Transform spawnLocation)
        {
            currentTracer = tracers[poolIndexTracer];
            currentTracerScript = tracerScripts[poolIndexTracer];

            currentTracerScript.Set_Position(spawnLocation);
            currentTracer.prefab.layer = tracerLayer;
            poolIndexTracer = (byte)((poolIndexTracer + 1) % poolSizeTracers);

            return currentTracerScript;
        }

        public byte Get_Ejected_Shell(GameObject prefabToFind)
        {
            for (byte i = 0; i < numEjectedShells; i++)
            {
                if (ejectedShellRecords[i].prefab == prefabToFind)
                    return i;
            }

            return 0;
        }

        public void Create_Ejected_Shell(byte shellID, Vector3 shellSpeed, int tracerLayer, Transform spawnLocation, Vector3 angularVelocity)
        {
            currentEjectedShellRecord = ejectedShellRecords[shellID];
            byte shellIndex = currentEjectedShellRecord.poolIndex;

            currentEjectedShellPrefab = currentEjectedShellRecord.shellPrefabs[shellIndex];
            currentEjectedShellPrefab.transform.position = spawnLocation.position;
            currentEjectedShellPrefab.transform.rotation = spawnLocation.rotation;
            currentEjectedShellPrefab.layer = tracerLayer;

            currentEjectedShellRecord.shellScripts[shellIndex].Set_Velocity(shellSpeed, angularVelocity);
            currentEjectedShellRecord.poolIndex = (byte)((shellIndex + 1) % currentEjectedShellRecord.poolSize);
        }

        public void Set_Default_Melee_Weapon()
        {
            if (pelsara_Weapon_Info.instance.weaponRecords[pelsara_Weapons.currentPlayerWeaponMelee].weaponItem.typeOfWeapon == pelsara_Data_Weapon.Weapon_Type.Melee)
            {
                pelsara_Weapons.currentPlayerWeaponPrimary = pelsara_Weapons.currentPlayerWeaponMelee;
                return;
            }

            for (byte i = 0; i < pelsara_Weapon_Info.instance.numWeapons; i++)
            {
                if (pelsara_Weapon_Info.instance.weaponRecords[i].weaponItem.typeOfWeapon == pelsara_Data_Weapon.Weapon_Type.Melee)
                {
                    pelsara_Weapons.currentPlayerWeaponMelee = i;
                    pelsara_Weapons.currentPlayerWeaponPrimary = i;
                    return;
                }
            }                
        }

        public void Local_Player_Died()
        {
            //Back to the default melee weapon when weapons are lost on death:
            if (loseWeaponsOnDeath && pelsara_Weapon_Info.instance != null)
                Set_Default_Melee_Weapon();
        }

        [System.NonSerialized] public bool loseWeaponsOnDeath = true; //If true, then players will lose all of their weapons on death. (And they can thus spawn with a weapon of their choice.)

        [Serializable]
        public class Ejected_Shell_Record
        {
            public byte poolSize = 10;
            public GameObject prefab;

            [System.NonSerialized] public byte poolIndex;
            [System.NonSerialized] public GameObject[] shellPrefabs;
            [System.NonSerialized] public pelsara_Ejected_Shell[] shellScripts;

        }
        private struct EjectedShell
        {
            public GameObject prefab;
        }
        private struct Projectile
        {
            public GameObject prefab;
            public pelsara_Projectile mainScript;
        }
        private struct Tracer
        {
            public GameObject prefab;
        }
    }
}
