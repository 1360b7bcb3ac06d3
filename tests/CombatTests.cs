using System.Linq;
using MelriVia;
using Photon.Pun;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Multiplayer combat in a room the player created: the plane's guns against the level's target, the special abilities, and the crown.
    public class CombatTests
    {
        // Into a room of the given match type, at the plane selection: the test sets what it needs, then spawns with Return.
        private static void Enter_Room(pelsara_Data_Online_Game.Online_Game_Type type)
        {
            Game.Start();
            // This name is what the crown notices show as "Ace Name: Pilot".
            pelsara_GlobalVariables.gamePadStates[0].controllerName = "Pilot";
            Game.Type("click Play Online", "frames 400");
            // Only the mode of the asked type stays active, so Create Public Game opens a room of
            // that type.
            foreach (pelsara_Data_Online_Game mode in pelsara_Manager_MP.instance.allGameModes)
            {
                mode.isActive = mode.typeOfMatch == type;
                // 300 s is 18000 frames, longer than any test here runs, so no round ends
                // mid-test.
                mode.timeLimit = 300f;
            }
            Game.Type("click Create Public Game", "frames 600");
        }

        [Fact]
        public void Guns_fire_with_tracers_destroy_the_target_reload_from_the_inventory_and_stay_silent_when_empty()
        {
            Enter_Room(pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch);
            // a clip of 20, and 20 more rounds to reload from
            pelsara_Weapon_Info.weapon_data machineGun = pelsara_Weapon_Info.instance.weaponRecords[0];
            machineGun.weaponItem.ammoClip.capacity = 20;
            machineGun.ammoAmount = 40;
            // FindObjectOfType gives the first active one; the test counts on one target in the
            // level.
            pelsara_Damage_Object target = Object.FindObjectOfType<pelsara_Damage_Object>();
            int destroyed = 0, destroyedByTeam = -1;
            target.reportObjectDestroyed += (player, team, type, weapon, collider) => { destroyed++; destroyedByTeam = team; };
            Game.Type("key Return", "frames 5");
            MelriVia.pelsara_Weapon gun = GameManager.instance.mainPlaneScript.planeWeapons[0];
            int shots = 0;
            // The gun exists only after Return spawns the plane, so its event is hooked here.
            gun.event_Shot_Fired += () => shots++;
            Assert.Equal(20, gun.ammoCount);

            // take off, and fire at the target tower ahead: each shot takes a round, and tracers fly with them
            Game.Type("hold LeftShift", "frames 100", "release LeftShift", "frames 120", "axis Vertical 0.15", "frames 60", "hold Mouse0", "frames 24");
            // 4 shots in 24 frames: one every 6 frames, 10 a second.
            Assert.Equal(4, shots);
            Assert.Equal(16, gun.ammoCount);
            Assert.Contains(Object.FindObjectsOfType<pelsara_Weapon_Tracer>(), t => t.mainLine.enabled);
            Assert.True(target.currentHealth < 40f);
            Game.Type("frames 60");
            Assert.False(target.gameObject.activeInHierarchy);
            Assert.Equal(1, destroyed);
            // The kill is credited to this player's team.
            Assert.Equal(pelsara_MP_Networked_Player.localPlayerTeamID, destroyedByTeam);

            // the clip runs out and the gun reloads from the inventory; once that is empty too, the gun fires no more
            Game.Type("frames 60", "release Mouse0");
            // 144 frames of fire at 6 frames a shot would be 24 shots, more than the clip's 20, so
            // it is empty and reloading.
            Assert.Equal(0, gun.ammoCount);
            Assert.True(gun.currentReloadTime > 0f);
            Game.Type("frames 120");
            // 120 frames finish the reload, taking the last 20 rounds from the inventory.
            Assert.Equal(20, gun.ammoCount);
            // 240 frames of fire spend those 20; releasing and pressing again checks that a fresh
            // press fires nothing.
            Game.Type("hold Mouse0", "frames 240", "release Mouse0", "frames 2", "hold Mouse0", "frames 60");
            // 20 from the first clip and 20 from the reload.
            Assert.Equal(40, shots);
            Assert.Equal(0, gun.ammoCount);
            // No reload starts with the inventory empty.
            Assert.Equal(0f, gun.currentReloadTime);
        }

        [Fact]
        public void Abilities_are_earned_on_time_up_to_the_maximum_and_used_one_at_a_time_for_their_effect_and_never_with_none_earned()
        {
            Enter_Room(pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch);
            pelsara_Data_SpecialAbility speedBoost = pelsara_Plane_Manager.instance.planes[0].specialAbility;
            // One earned a second (60 frames), at most two held, each lasting 2 s (120 frames).
            speedBoost.timeToEarn = 1f;
            speedBoost.maxCount = 2;
            speedBoost.duration = 2f;
            Game.Type("key Return", "frames 5");
            pelsara_Vehicle_Airplane plane = GameManager.instance.mainPlaneScript;
            Unity_AirplanePhysics physics = plane.GetComponent<Unity_AirplanePhysics>();

            // none earned yet: the right mouse button does nothing
            Game.Type("hold Mouse1", "frames 2", "release Mouse1", "frames 2");
            Assert.False(pelsara_Window_MP_Scan.abilityActive);
            Assert.Equal(1f, physics.enginePowerMultiplier);

            // one a second, up to two; the window shows the ability's icon and the count
            Game.Type("frames 60");
            Assert.Contains("Special Ability Uses: 1 Use Available", Game.Screen());
            Assert.Same(speedBoost.icon, pelsara_Window_MP_Scan.instance.abilitySprite.sprite);
            Game.Type("frames 120");
            // 60 + 120 frames would earn three; the count stops at the maximum of 2.
            Assert.Equal(2, pelsara_RCAC_MP.instance.abilityCount);

            // using one spends it: the engine gets stronger for the ability's time, and a second one waits for the first to end
            Game.Type("hold Mouse1", "frames 2", "release Mouse1", "frames 40", "hold Mouse1", "frames 2", "release Mouse1", "frames 2");
            Assert.True(pelsara_Window_MP_Scan.abilityActive);
            // The second press came about 42 frames into a 120-frame boost, so it spent nothing
            // and the count stays 1.
            Assert.Equal(9f, physics.enginePowerMultiplier);
            Assert.Equal(1, pelsara_RCAC_MP.instance.abilityCount);
            // 2 + 40 + 2 + 2 + 100 = 146 frames, past the boost's 120.
            Game.Type("frames 100");
            Assert.False(pelsara_Window_MP_Scan.abilityActive);
            Assert.Equal(1f, physics.enginePowerMultiplier);

            // in flight, the other abilities, each given to the plane and earned, used with Y
            Game.Type("hold LeftShift", "frames 100", "release LeftShift", "frames 120");
            (pelsara_Data_SpecialAbility.Ability_ID id, System.Func<bool> effect)[] abilities =
            {
                (pelsara_Data_SpecialAbility.Ability_ID.Extra_MachineGuns, () => plane.extraWeapons.All(w => w.enabled)),
                (pelsara_Data_SpecialAbility.Ability_ID.Explosive_Rounds, () => plane.explosiveRoundWeapons.All(w => w.enabled) && !plane.planeWeapons.Any(w => w.enabled)),
                (pelsara_Data_SpecialAbility.Ability_ID.Rear_Gunner, () => plane.rearGunner.enabled && plane.rearGunnerMesh.enabled),
                (pelsara_Data_SpecialAbility.Ability_ID.Trade_Off, () => plane.damageReceiver.damageMultiplier == 2f),
                (pelsara_Data_SpecialAbility.Ability_ID.EMP, () => plane.empScript.mainRenderer.enabled),
                (pelsara_Data_SpecialAbility.Ability_ID.Rockets, () => plane.rockets[3].rocketStatus == pelsara_Projectile.Projectile_Status.Fired && plane.rockets[0].rocketStatus != pelsara_Projectile.Projectile_Status.Fired),
                (pelsara_Data_SpecialAbility.Ability_ID.Bombs, () => plane.abilityBombs[1].bombStatus == pelsara_Projectile.Projectile_Status.Fired),
                (pelsara_Data_SpecialAbility.Ability_ID.Smoke_Canister, () => Object.FindObjectsOfType<ParticleSystem>().Any(p => p.name == "Smoke" && p.isPlaying)),
            };
            // what this plane fires goes to the other players only: this client's pools for the remote planes stay still
            System.Func<pelsara_Projectile[]> remoteFired = () => Object.FindObjectsOfType<pelsara_Projectile>().Where(p => !plane.rockets.Contains(p) && !plane.abilityBombs.Contains(p)
                && (p is pelsara_Projectile_Rocket r && r.rocketStatus == pelsara_Projectile.Projectile_Status.Fired || p is pelsara_Projectile_Bomb b && b.bombStatus == pelsara_Projectile.Projectile_Status.Fired)).ToArray();
            foreach ((pelsara_Data_SpecialAbility.Ability_ID id, System.Func<bool> effect) in abilities)
            {
                // A fresh ability for each id, lasting 1 s (60 frames), so the 150-frame wait
                // below ends it.
                pelsara_Data_SpecialAbility ability = ScriptableObject.CreateInstance<pelsara_Data_SpecialAbility>();
                ability.id = id;
                ability.duration = 1f;
                pelsara_Window_MP_Scan.Set_Ability(ability);
                // Grants one use, so the Y press has one to spend.
                pelsara_RCAC_MP.instance.New_Ability_Earned();
                // Checked off first, so the effect is not left over from the ability before.
                Assert.False(effect(), id.ToString());
                Game.Type("hold Action4", "frames 2", "release Action4", "frames 2");
                Assert.True(effect(), id.ToString());
                // remoteFired leaves out this plane's own rockets and bombs.
                Assert.Empty(remoteFired());
                Game.Type("frames 150");
                Assert.False(pelsara_Window_MP_Scan.abilityActive, id.ToString());
            }
            // The timed effects are undone once each ability ends.
            Assert.False(plane.extraWeapons.Any(w => w.enabled) || plane.rearGunner.enabled || plane.damageReceiver.damageMultiplier != 1f);

            // a rocket and two bombs of player 1, as his game sends them, fly from those pools where he fired them, each bomb along its own direction
            PhotonView game = pelsara_RCAC.instance.GetComponent<PhotonView>();
            Vector3 position = plane.mainTransform.position + Vector3.up * 40f;
            // RpcTarget.All runs the RPC on this client too, so it acts as if player 1's game had
            // sent it.
            game.RPC("rpc_Rocket_Fired", RpcTarget.All, 1, position, Vector3.forward);
            game.RPC("rpc_Bomb_Dropped", RpcTarget.All, 1, position + Vector3.right * 20f, Vector3.forward);
            game.RPC("rpc_Bomb_Dropped", RpcTarget.All, 1, position + Vector3.left * 20f, Vector3.back);
            Game.Type("frames 2");
            pelsara_Projectile[] fired = remoteFired();
            Assert.Equal(3, fired.Length);
            // 2 units leave room for the 2 frames of flight.
            Assert.True(Vector3.Distance(fired.OfType<pelsara_Projectile_Rocket>().Single().mainTransform.position, position) < 2f);
            Assert.True(fired.OfType<pelsara_Projectile_Rocket>().Single().mainRigidbody.velocity.z > 0f);
            // Sorted by x, bombs[0] is the one dropped to the right, heading forward, and bombs[1]
            // the left one, heading back.
            pelsara_Projectile_Bomb[] bombs = fired.OfType<pelsara_Projectile_Bomb>().OrderByDescending(b => b.mainTransform.position.x).ToArray();
            Assert.True(Vector3.Distance(bombs[0].mainTransform.position, position + Vector3.right * 20f) < 2f);
            Assert.True(bombs[0].mainRigidbody.velocity.z > 0f && bombs[1].mainRigidbody.velocity.z < 0f);
        }

        [Fact]
        public void The_new_champion_keeps_the_crown_for_its_points_and_loses_it_when_shot_down()
        {
            Enter_Room(pelsara_Data_Online_Game.Online_Game_Type.FreeForAll);
            // A 2 s crown (120 frames), so the 125-frame wait below runs past it.
            pelsara_RCAC_MP.crownTime = 2f;
            Game.Type("key Return", "frames 5");
            pelsara_Vehicle_Airplane plane = GameManager.instance.mainPlaneScript;
            // The score before the crown, to measure the points against.
            int score = pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[0];

            // the notice that the champion's game sends to the player who shot him down
            PhotonView game = pelsara_RCAC.instance.GetComponent<PhotonView>();
            // With the local network ID as its argument, this makes the local player champion, as
            // the asserts below check.
            game.RPC("rpc_Crown_Owner", RpcTarget.All, 1, pelsara_MP_Networked_Player.localPlayerNetworkID);
            Game.Type("frames 2");
            string screen = Game.Screen();
            Assert.Equal(pelsara_MP_Networked_Player.localPlayerOnlineIndex, pelsara_RCAC.championOnlineIndex);
            Assert.Contains("Ace Us: You are the Squadron Ace", screen);
            Assert.Contains("Ace Name: Pilot", screen);
            Assert.Contains("Keep The Crown: Keep the crown", screen);

            // held for the crown's time: its points
            Game.Type("frames 125");
            screen = Game.Screen();
            Assert.DoesNotContain("Keep The Crown: Keep the crown", screen);
            Assert.Contains("Points Earned: +150", screen);
            Assert.Contains("You Held The Crown!", screen);
            Assert.Equal(score + pelsara_RCAC_MP.crownPoints, pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[0]);

            // champion again, and shot down: the hits reach the plane's owner as the damage RPCs of its remote copies
            game.RPC("rpc_Crown_Owner", RpcTarget.All, 1, pelsara_MP_Networked_Player.localPlayerNetworkID);
            Game.Type("frames 30");
            PhotonView planeView = plane.GetComponent<PhotonView>();
            // A bullet hit sent as bytes leaves 75 health and the plane still flying.
            planeView.RPC("rpc_Receive_Damage_From_Remote_Player", planeView.Owner, (byte)pelsara_Variables.Damage_Type.Bullet, (byte)250, (byte)0);
            Assert.Equal(75f, plane.damageReceiver.currentHealth);
            Assert.False(plane.crashed);
            // 80 damage exceeds the 75 left, so this hit brings the plane down within 2 frames.
            planeView.RPC("rpc_Receive_Damage_High_From_Remote_Player", planeView.Owner, (byte)pelsara_Variables.Damage_Type.Bullet, 80f, (byte)0);
            Game.Type("frames 2");
            Assert.True(plane.crashed);
            // Shot down, the player loses the crown and its notice.
            Assert.DoesNotContain("Keep The Crown: Keep the crown", Game.Screen());
            // (with one client, the hits came from the player himself: shot down by his own hand)
            Assert.Equal(score + pelsara_RCAC_MP.crownPoints - pelsara_MP_Networked_Player.pointsPerSuicide, pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].stats[0]);
        }
    }
}
