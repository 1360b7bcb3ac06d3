// Combat: the planes' guns and the projectiles, the weapon managers of the level, and the pools and data of the multiplayer special abilities.
using MelriVia;
using Photon.Pun;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // the layers of the tracers and shells, and of what hears a bullet go by (the level's own objects stay on the default layer)
        private const int layerBallistics = 8, layerBulletWhiz = 9;

        // the guns of a plane (used in multiplayer): two in the wings, two more under them for the extra machine guns ability, the wing guns
        // again loaded with exploding rounds, the rear gunner, rockets and bombs under the wings, the EMP blast, its health and its PhotonView
        // (the damage its remote copies send to its owner, and its own messages to them)
        private static void Plane_Weapons(GameObject plane, pelsara_Vehicle_Airplane airplane)
        {
            Guns();
            plane.AddComponent<PhotonView>();
            airplane.damageReceiver = plane.AddComponent<pelsara_Damage_Receiver>();
            airplane.damageReceiver.isMainPlayer = true;

            // the plane's own colliders, which its shots pass by
            MelriVia.pelsara_Collider_List colliders = plane.AddComponent<MelriVia.pelsara_Collider_List>();
            colliders.collidersOnThisObject = plane.GetComponentsInChildren<Collider>(true);
            Rigidbody body = plane.GetComponent<Rigidbody>();

            // the guns sit past the wing tips, so that their shots never cross the plane's own wings
            airplane.planeWeapons = new[] { Gun("Left Gun", plane, new Vector3(-0.9f, 0f, 0.2f), machineGun, colliders, body), Gun("Right Gun", plane, new Vector3(0.9f, 0f, 0.2f), machineGun, colliders, body) };
            airplane.extraWeapons = new[] { Gun("Left Gun Pod", plane, new Vector3(-1f, -0.1f, 0.2f), machineGun, colliders, body), Gun("Right Gun Pod", plane, new Vector3(1f, -0.1f, 0.2f), machineGun, colliders, body) };
            airplane.explosiveRoundWeapons = new[] { Gun("Left Exploding Gun", plane, new Vector3(-0.9f, 0f, 0.2f), explodingGun, colliders, body), Gun("Right Exploding Gun", plane, new Vector3(0.9f, 0f, 0.2f), explodingGun, colliders, body) };

            // the rear gunner above the tail, turning to the enemy behind
            GameObject turret = Obj("Rear Gunner", plane.transform);
            turret.transform.localPosition = new Vector3(0f, 0.25f, -0.6f);
            turret.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            airplane.rearGunnerAimingTransform = turret.transform;
            airplane.rearGunnerMesh = Model("Rear Gunner Model", turret.transform).GetComponent<Renderer>();
            airplane.rearGunnerMesh.enabled = false;
            airplane.rearGunner = Gun("Rear Gun", turret, Vector3.zero, rearGun, colliders, body);

            // rockets and bombs of the abilities: they go back under the wings and the fuselage once they have gone off
            airplane.rockets = new pelsara_Projectile_Rocket[4];
            for (int i = 0; i < airplane.rockets.Length; i++)
            {
                airplane.rockets[i] = Rocket("Rocket " + (i + 1));
                airplane.rockets[i].transform.SetParent(plane.transform, false);
                airplane.rockets[i].transform.localPosition = new Vector3((i % 2 == 0 ? -1f : 1f) * (0.35f + 0.2f * (i / 2)), -0.12f, 0f);
            }
            airplane.abilityBombs = new pelsara_Projectile_Bomb[2];
            for (int i = 0; i < airplane.abilityBombs.Length; i++)
            {
                airplane.abilityBombs[i] = Bomb("Bomb " + (i + 1));
                airplane.abilityBombs[i].transform.SetParent(plane.transform, false);
                airplane.abilityBombs[i].transform.localPosition = new Vector3(0f, -0.28f, i == 0 ? 0.25f : -0.25f);
            }

            // the EMP blast: a sphere that grows round the plane and fades
            GameObject empObject = Model("EMP Blast", plane.transform);
            pelsara_EMP_Blast emp = empObject.AddComponent<pelsara_EMP_Blast>();
            emp.mainTransform = empObject.transform;
            emp.mainRenderer = empObject.GetComponent<Renderer>();
            emp.mainRenderer.sharedMaterial = new Material((Shader)null);
            emp.mainRenderer.enabled = false;
            emp.mainCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            emp.duration = 1.5f;
            emp.timeBeforeFade = 1f;
            emp.scale = new Vector3(60f, 60f, 60f);
            emp.mainAudio = empObject.AddComponent<AudioSource>();
            emp.mainAudio.clip = Clip("EMP", 1.5f);
            airplane.empScript = emp;
        }

        // the weapon managers of every level: the pools of shots, tracers and shells (pelsara_Weapon_Manager keeps itself from the
        // first level that loads on, with DontDestroyOnLoad, so the later levels use that one), and the level's list of guns
        private static void Build_Weapons()
        {
            Guns();
            if (pelsara_Weapon_Manager.instance == null)
            {
                pelsara_Weapon_Manager manager = Obj("Weapon Manager").AddComponent<pelsara_Weapon_Manager>();
                manager.layerMask_Main = 1;
                manager.layerMask_Ballistics = 1 << layerBallistics;
                manager.layerMask_BulletWhiz = 1 << layerBulletWhiz;
                manager.poolSizeProjectiles = 30;
                // the shots of its pools are kept with it, since what they hit answers to their prefabs' components
                Transform shots = Obj("Shots", manager.transform).transform;
                shots.gameObject.SetActive(false);
                manager.prefabProjectileMachineGun = Bullet("Machine Gun Bullet", shots);
                manager.prefabProjectilePistol = Bullet("Pistol Bullet", shots);
                // the exploding rounds of the explosive rounds ability fill the rifle's pool
                manager.prefabProjectileRifle = Exploding_Round("Exploding Round", shots);
                manager.prefabProjectileShotgun = Bullet("Shotgun Bullet", shots);
                manager.prefabProjectileFlameThrower = Bullet("Flame", shots);
                manager.prefabTracer = gunTracer;
                manager.prefabEjectedShell = gunShell;
                manager.ejectedShellRecords = new[] { new pelsara_Weapon_Manager.Ejected_Shell_Record { prefab = gunShell, poolSize = 20 } };
            }

            // the guns and the ammunition each has to reload from
            pelsara_Weapon_Info info = Obj("Weapon Info").AddComponent<pelsara_Weapon_Info>();
            info.weaponRecords = new[] { Weapon_Record(machineGun, 400), Weapon_Record(explodingGun, 200), Weapon_Record(rearGun, 400) };
            info.ammoItems = new[] { machineGun.ammoClip.ammoItem, explodingGun.ammoClip.ammoItem, rearGun.ammoClip.ammoItem };
        }

        // what there is to shoot at in a multiplayer level: a target tower ahead of the runway, lower than a plane climbs after take-off.
        // Its body is a damage object of the target's damage receiver, hidden once destroyed; the target is nobody's, so each player's
        // hits count on his own game
        private static void Build_MP_Targets()
        {
            GameObject target = Obj("Target");
            target.transform.position = new Vector3(0f, 8f, 150f);
            pelsara_Damage_Receiver receiver = target.AddComponent<pelsara_Damage_Receiver>();
            receiver.isNeutralObject = true;
            receiver.mainDamageType = pelsara_Damage.damgeObjectType.structure;

            GameObject body = Model("Target Body", target.transform);
            body.AddComponent<BoxCollider>().size = new Vector3(6f, 16f, 3f);
            MelriVia.pelsara_Damage_Forwarder forwarder = body.AddComponent<MelriVia.pelsara_Damage_Forwarder>();
            forwarder.isDamageObject = true;
            forwarder.mainDamageHandler = receiver;
            pelsara_Damage_Object damageObject = body.AddComponent<pelsara_Damage_Object>();
            damageObject.maxHealth = 40f;
            damageObject.damageReceived = new[] { pelsara_Variables.Damage_Type.Bullet, pelsara_Variables.Damage_Type.Rocket, pelsara_Variables.Damage_Type.Explosive };
            damageObject.actionOnDeath = pelsara_Damage.Destroyed_Action.Hide;
            damageObject.mainForwarder = forwarder;
            receiver.childDamageObjects = new[] { damageObject };
            body.AddComponent<pelsara_ImpactHandler>().damageForwarder = forwarder;
        }

        // the effects pools of pelsara_RCAC_MP: smoke, rockets, explosions and bombs
        private static void Build_Ability_Pools(pelsara_RCAC_MP rcacMP)
        {
            rcacMP.smokePrefab = Prefab("Smoke");
            rcacMP.smokePrefab.AddComponent<ParticleSystem>();
            rcacMP.rocketPrefab = Rocket("Rocket").gameObject;
            pelsara_Explosion_Pool_Item explosion = Prefab("Explosion").AddComponent<pelsara_Explosion_Pool_Item>();
            explosion.mainParticles = explosion.gameObject.AddComponent<ParticleSystem>();
            explosion.mainSound = explosion.gameObject.AddComponent<AudioSource>();
            explosion.mainSound.clip = Clip("Explosion", 1f);
            rcacMP.explosionPrefab = explosion.gameObject;
            rcacMP.bombPrefab = Bomb("Bomb").gameObject;
        }

        // A plane's special ability in multiplayer, named after its id.
        private static pelsara_Data_SpecialAbility Ability(pelsara_Data_SpecialAbility.Ability_ID id)
        {
            pelsara_Data_SpecialAbility ability = Asset<pelsara_Data_SpecialAbility>(id.ToString().Replace('_', ' '));
            ability.id = id;
            ability.abilityName = ability.name;
            ability.description = "Earned in flight, used with Y or the right mouse button.";
            ability.icon = Sprite();
            ability.audioStart = Clip(ability.name + " Start", 1f);
            ability.audioEnd = Clip(ability.name + " End", 1f);
            return ability;
        }

        // A projectile of the multiplayer pools: a body with its model, collider and ammunition. The collider goes on when it is fired.
        private static T Projectile<T>(string name, Transform parent = null) where T : pelsara_Projectile
        {
            GameObject go = Model(name, parent != null ? parent : prefabs);
            go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>().isTrigger = true;
            T projectile = go.AddComponent<T>();
            projectile.mainProjectileScript = projectile;
            projectile.mainTransform = go.transform;
            projectile.mainGameObject = go;
            projectile.mainCollider = go.GetComponent<Collider>();
            projectile.mainCollider.enabled = false;
            projectile.mainAmmo = Asset<MelriVia.pelsara_Data_Ammo_Item>(name + " Ammo");
            return projectile;
        }

        // A rocket: flies straight (or after its target), hits what it meets or goes off after a while, with its sound and trail.
        private static pelsara_Projectile_Rocket Rocket(string name)
        {
            pelsara_Projectile_Rocket rocket = Projectile<pelsara_Projectile_Rocket>(name);
            ((SphereCollider)rocket.mainCollider).radius = 0.1f;
            rocket.mainRigidbody = rocket.GetComponent<Rigidbody>();
            rocket.mainRenders = rocket.GetComponentsInChildren<Renderer>(true);
            rocket.rocketSpeed = 60f;
            rocket.mainSound = rocket.gameObject.AddComponent<AudioSource>();
            rocket.mainSound.clip = Clip("Rocket", 3f);
            rocket.mainParticles = rocket.gameObject.AddComponent<ParticleSystem>();
            rocket.mainAmmo.damage = 30f;
            rocket.mainAmmo.damageType = pelsara_Variables.Damage_Type.Rocket;
            pelsara_Rocket_Hit hit = rocket.gameObject.AddComponent<pelsara_Rocket_Hit>();
            hit.mainTransform = rocket.transform;
            rocket.onProjectileCollision.AddListener(hit.Rocket_Explodes);
            rocket.onExplodesWithoutContact.AddListener(hit.Rocket_Explodes_Without_Contact);
            return rocket;
        }

        // A bomb: falls from the plane and goes off on what it hits.
        private static pelsara_Projectile_Bomb Bomb(string name)
        {
            pelsara_Projectile_Bomb bomb = Projectile<pelsara_Projectile_Bomb>(name);
            ((SphereCollider)bomb.mainCollider).radius = 0.15f;
            bomb.mainRigidbody = bomb.GetComponent<Rigidbody>();
            bomb.mainRenders = bomb.GetComponentsInChildren<Renderer>(true);
            bomb.mainSound = bomb.gameObject.AddComponent<AudioSource>();
            bomb.mainSound.clip = Clip("Bomb Falling", 3f);
            bomb.mainAmmo.damage = 40f;
            bomb.mainAmmo.damageType = pelsara_Variables.Damage_Type.Explosive;
            pelsara_Rocket_Hit hit = bomb.gameObject.AddComponent<pelsara_Rocket_Hit>();
            hit.mainTransform = bomb.transform;
            bomb.onProjectileCollision.AddListener(hit.Rocket_Explodes);
            return bomb;
        }

        // A shot of the weapon manager's pools: a ray along the gun's aim; what it hits takes its damage (pelsara_g_Projectile_Damage).
        private static GameObject Bullet(string name, Transform parent)
        {
            GameObject go = Obj(name, parent);
            pelsara_Projectile projectile = go.AddComponent<pelsara_Projectile>();
            projectile.mainProjectileScript = projectile;
            projectile.mainTransform = go.transform;
            projectile.mainGameObject = go;
            projectile.onProjectileCollision.AddListener(go.AddComponent<pelsara_g_Projectile_Damage>().Receive_Damage_From_Projectile);
            return go;
        }

        // An exploding round: a short glowing trail that flies and goes off on what it meets, or after a while.
        private static GameObject Exploding_Round(string name, Transform parent)
        {
            pelsara_Projectile_ExplodingRound round = Projectile<pelsara_Projectile_ExplodingRound>(name, parent);
            ((SphereCollider)round.mainCollider).radius = 0.2f;
            round.mainRigidbody = round.GetComponent<Rigidbody>();
            round.mainRigidbody.useGravity = false;
            round.speed = 100f;
            round.mainLine = round.gameObject.AddComponent<LineRenderer>();
            round.mainLine.enabled = false;
            pelsara_Hit_Exploding_Round hit = round.gameObject.AddComponent<pelsara_Hit_Exploding_Round>();
            hit.mainTransform = round.transform;
            round.onProjectileCollision.AddListener(hit.Rocket_Explodes);
            round.onExplodesWithoutContact.AddListener(hit.Rocket_Explodes_Without_Contact);
            return round.gameObject;
        }

        // The level's guns, their ammunition and their tracer, shell and muzzle flash, made once for the level's planes and weapon managers.
        private static Transform gunsLevel;
        private static MelriVia.pelsara_Data_Weapon machineGun, explodingGun, rearGun;
        private static GameObject gunTracer, gunShell, gunFlash;

        private static void Guns()
        {
            if (gunsLevel == prefabs) return;
            gunsLevel = prefabs;

            gunTracer = Prefab("Tracer");
            pelsara_Weapon_Tracer tracer = gunTracer.AddComponent<pelsara_Weapon_Tracer>();
            tracer.mainTransform = gunTracer.transform;
            tracer.mainLine = gunTracer.AddComponent<LineRenderer>();

            gunShell = Model("Shell", prefabs);
            pelsara_Ejected_Shell shell = gunShell.AddComponent<pelsara_Ejected_Shell>();
            shell.mainTransform = gunShell.transform;
            shell.mainRenderer = gunShell.GetComponent<Renderer>();
            shell.mainAudio = gunShell.AddComponent<AudioSource>();
            shell.mainSounds = new[] { Clip("Shell", 0.2f) };
            shell.duration = 2f;

            gunFlash = Model("Muzzle Flash", prefabs);
            pelsara_Weapon_MuzzleFlash flash = gunFlash.AddComponent<pelsara_Weapon_MuzzleFlash>();
            flash.mainTransform = gunFlash.transform;
            flash.rendererList = new[] { gunFlash.GetComponent<Renderer>() };
            flash.objectsToSetLayer = new[] { gunFlash };

            machineGun = Gun_Data("Machine Gun", 0, 4f, 50);
            explodingGun = Gun_Data("Exploding Rounds", 2, 8f, 30);
            rearGun = Gun_Data("Rear Gun", 0, 3f, 40);
        }

        // A gun's data: ten rounds a second from a clip, a tracer after every three rounds, its sounds and its ammunition (projectile pool, damage).
        private static MelriVia.pelsara_Data_Weapon Gun_Data(string name, byte projectileID, float damage, int clip)
        {
            MelriVia.pelsara_Data_Weapon gun = Asset<MelriVia.pelsara_Data_Weapon>(name);
            gun.nameDisplay = name;
            gun.weaponCategory = MelriVia.pelsara_Data_Weapon.Weapon_Category.VehicleMachineGun;
            gun.hasIronSights = false;
            gun.rangeModifier = 1f;
            gun.secPerRound = 0.1f;
            gun.reloadTime = 2f;
            gun.baseSpread = 0.2f;
            gun.roundsPerTracer = 3;
            gun.tracer = gunTracer;
            gun.shellCasing = gunShell;
            gun.muzzleFlash = gunFlash;
            gun.soundFire = Sound(name + " Fire", 0.1f);
            gun.soundDryFire = Sound(name + " Dry Fire", 0.2f);
            gun.soundReloading = Sound(name + " Reloading", 2f);
            gun.killFeedIcon = Sprite();
            gun.ammoClip = Asset<MelriVia.pelsara_Data_Ammo_Clip>(name + " Clip");
            gun.ammoClip.capacity = clip;
            gun.ammoClip.nameDisplay = gun.ammoClip.name;
            gun.ammoClip.ammoItem = Asset<MelriVia.pelsara_Data_Ammo_Item>(name + " Rounds");
            gun.ammoClip.ammoItem.nameDisplay = gun.ammoClip.ammoItem.name;
            gun.ammoClip.ammoItem.projectileID = projectileID;
            gun.ammoClip.ammoItem.damage = damage;
            gun.ammoClip.ammoItem.range = 400f;
            return gun;
        }

        private static pelsara_Data_Sound Sound(string name, float seconds)
        {
            pelsara_Data_Sound sound = Asset<pelsara_Data_Sound>(name);
            sound.mainClips = new[] { Clip(name, seconds) };
            sound.mainClipsVolumes = new[] { 1f };
            return sound;
        }

        // A gun on the plane, pointing where its parent points, with its sound; its shots pass by the plane's own colliders.
        private static MelriVia.pelsara_Weapon Gun(string name, GameObject parent, Vector3 position, MelriVia.pelsara_Data_Weapon data, MelriVia.pelsara_Collider_List planeColliders, Rigidbody body)
        {
            GameObject go = Obj(name, parent.transform);
            go.transform.localPosition = position;
            MelriVia.pelsara_Weapon gun = go.AddComponent<MelriVia.pelsara_Weapon>();
            gun.weaponItem = data;
            gun.ammoClip = data.ammoClip;
            gun.transformProjectileSpawn = go.transform;
            gun.transformShellEject = go.transform;
            gun.transformMuzzleFlash = go.transform;
            gun.mainAudio = go.AddComponent<AudioSource>();
            gun.weaponColliders = planeColliders;
            gun.mainRB = body;
            return gun;
        }

        private static pelsara_Weapon_Info.weapon_data Weapon_Record(MelriVia.pelsara_Data_Weapon gun, int ammo)
        {
            return new pelsara_Weapon_Info.weapon_data { weaponItem = gun, ammoItem = gun.ammoClip.ammoItem, ammoAmount = ammo, weaponName = gun.nameDisplay, weaponPic = gun.killFeedIcon };
        }
    }
}
