// Combat: the planes' guns and the projectiles, the weapon managers of the level, and the pools and data of the multiplayer special abilities.
using MelriVia;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // the guns of a plane (used in multiplayer)
        private static void Plane_Weapons(GameObject plane, pelsara_Vehicle_Airplane airplane)
        {
        }

        // the weapon managers of every level
        private static void Build_Weapons()
        {
        }

        // what there is to shoot at in a multiplayer level
        private static void Build_MP_Targets()
        {
        }

        // the effects pools of pelsara_RCAC_MP: smoke, rockets, explosions and bombs
        private static void Build_Ability_Pools(pelsara_RCAC_MP rcacMP)
        {
            rcacMP.smokePrefab = Prefab("Smoke");
            rcacMP.smokePrefab.AddComponent<ParticleSystem>();
            pelsara_Projectile_Rocket rocket = Projectile<pelsara_Projectile_Rocket>("Rocket");
            rocket.mainRigidbody = rocket.GetComponent<Rigidbody>();
            rocket.mainRenders = rocket.GetComponentsInChildren<Renderer>();
            rcacMP.rocketPrefab = rocket.gameObject;
            rcacMP.explosionPrefab = Prefab("Explosion");
            rcacMP.explosionPrefab.AddComponent<pelsara_Explosion_Pool_Item>().mainParticles = rcacMP.explosionPrefab.AddComponent<ParticleSystem>();
            pelsara_Projectile_Bomb bomb = Projectile<pelsara_Projectile_Bomb>("Bomb");
            bomb.mainRigidbody = bomb.GetComponent<Rigidbody>();
            bomb.mainRenders = bomb.GetComponentsInChildren<Renderer>();
            rcacMP.bombPrefab = bomb.gameObject;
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

        // A projectile of the multiplayer pools: a body with its model, collider and ammunition.
        private static T Projectile<T>(string name) where T : pelsara_Projectile
        {
            GameObject go = Model(name, prefabs);
            go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>().isTrigger = true;
            T projectile = go.AddComponent<T>();
            projectile.mainProjectileScript = projectile;
            projectile.mainTransform = go.transform;
            projectile.mainGameObject = go;
            projectile.mainCollider = go.GetComponent<Collider>();
            projectile.mainAmmo = Asset<MelriVia.pelsara_Data_Ammo_Item>(name + " Ammo");
            return projectile;
        }
    }
}
