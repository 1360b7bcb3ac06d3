/*
 * Drives a single firearm each frame, for either the local player or a remote one. For the local
 * player, Update reads and clears input flags set by another component. It fires through
 * Trigger_Pulled_Main_Player and Fire_Projectile, counts down the cooldown and reload timers, and
 * refills the clip from an inventory count. For a remote player, firing state arrives through the
 * Receive_ methods, and Fire_Projectile plays only sound and visuals. Shell ejection and tracers
 * are flagged while firing and spawned in LateUpdate, and most state changes are forwarded
 * recursively to attachedWeapons.
 */
using UnityEngine;
using UnityEngine.XR;

namespace MelriVia {
    public class pelsara_Weapon : MonoBehaviour {
        #region Public
        //public vars
        [System.NonSerialized]
        public bool canUseIronSights = true;
        public bool changeProjectileSpawnForFlatMode = true;
        [System.NonSerialized]
        public bool readyToFire = true;
        [System.NonSerialized]
        public bool heldInPrimaryHand = true;
        [System.NonSerialized]
        public int playerOnlineIndex = -1;
        [System.NonSerialized]
        public int lastAmmoCount;
        [System.NonSerialized]
        public int lastAmmoCountInInventory = -1;

        /// <summary>
        /// pelsara_Weapon_Input subscribes to this to clear queued trigger and reload requests.
        /// </summary>
        public pelsara_Weapons.CB_Weapon_Event event_Reset_Occured;
        public pelsara_Weapons.CB_Weapon_Event event_Reload_Started;
        public pelsara_Weapons.CB_Weapon_Event event_Reload_Finished;
        public pelsara_Weapons.CB_Weapon_Event event_Firing_Start;
        public pelsara_Weapons.CB_Weapon_Event event_Firing_Stopped;
        /// <summary>
        /// Invoked on each local shot, before its projectiles are spawned.
        /// </summary>
        public pelsara_Weapons.CB_Weapon_Event event_Shot_Fired;

        public pelsara_Data_Ammo_Clip ammoClip;
        public pelsara_Data_Ammo_Item ammoItem;
        public pelsara_Data_Weapon weaponItem;

        /// <summary>
        /// Must be assigned, even if empty, because Awake reads its Length; respawn, ownership,
        /// hand, disable and spawn-point changes are passed to each entry.
        /// </summary>
        public pelsara_Weapon[] attachedWeapons;

        //gfx
        public Transform transformShellEject;
        public Transform transformProjectileSpawn;
        public Transform transformMuzzleFlash;
        public Transform transformTracerSpawn;

        public AudioSource mainAudio;
        public GameObject vrWeaponBlocker;
        public Animator weaponAnimator;
        public pelsara_Collider_List weaponColliders;

        /// <summary>
        /// Passed to local tracers so they ignore these layers.
        /// </summary>
        public LayerMask layermask_Projectiles_Ignore;

        /// <summary>
        /// When set, its velocity is given to local tracers, and it is handed to each projectile
        /// along with the shooter data.
        /// </summary>
        public Rigidbody mainRB;

        #endregion

        #region Non-Public
        //protected
        protected bool  canReload = true;
        protected bool  triggerPulled;
        protected bool  triggerHeld;

        /// <summary>
        /// Multiplied by weaponItem.baseSpread to give each projectile's spread; for example, 0.5
        /// with a baseSpread of 4 gives 2.
        /// </summary>
        protected float currentAccuracy = 0.5f;
        protected float currentDamageModifier = 1f;

        [System.NonSerialized]
        protected float hapticShotStrength = 0.5f;
        [System.NonSerialized]
        protected float hapticShotRumble = 0.5f;

        /// <summary>
        /// Used as the tracer velocity when mainRB is not set.
        /// </summary>
        protected Vector3 currentVelocity = Vector3.zero;
        [System.NonSerialized]
        public  Vector3 gunVelocity = Vector3.zero;

        [System.NonSerialized]
        public bool disabled;
        [System.NonSerialized]
        public bool onlineFiringStatus;
        /// <summary>
        /// usedByRemotePlayer selects the remote branch in Update and Fire_Projectile;
        /// needToSpawnShell is a one-frame flag that LateUpdate consumes.
        /// </summary>
        [System.NonSerialized]
        public bool usedByRemotePlayer, needToSpawnShell;
        [System.NonSerialized]
        public bool fireTracer, isSidearm;
        /// <summary>
        /// The input component sets this on each frame the trigger is down; Update reads and clears
        /// it, so it must be set again every frame to keep firing.
        /// </summary>
        [System.NonSerialized]
        public bool localPlayerTriggerPressReceived;
        /// <summary>
        /// A queued reload request, consumed by the next local Update.
        /// </summary>
        [System.NonSerialized]
        public bool localPlayerReloadReceived;
        [System.NonSerialized]
        public bool heldInSecondaryHand;
        [System.NonSerialized]
        public byte playerTeamID;
        /// <summary>
        /// A tracer fires once currentRounds has already reached this value, so 3 gives a tracer on
        /// every fourth shot.
        /// </summary>
        [System.NonSerialized]
        public byte roundsBeforeTracer;
        [System.NonSerialized]
        public byte numMuzzleFlashParticles;
        [System.NonSerialized]
        public byte numAttachedWeapons;
        [System.NonSerialized]
        public byte ejectedShellPrefabId;
        [System.NonSerialized]
        public byte ejectedShellReloadPrefabId;
        [System.NonSerialized]
        public byte weaponID;
        [System.NonSerialized]
        public byte weaponIdent;

        [System.NonSerialized]
        public int ammoCount;
        /// <summary>
        /// Counts shots since the last tracer; it is reset after a tracer, after a finished reload
        /// and on remote respawn.
        /// </summary>
        [System.NonSerialized]
        public int currentRounds;

        /// <summary>
        /// A value above zero means a reload is in progress; it only counts down once
        /// showReloadTimer has run out.
        /// </summary>
        [System.NonSerialized]
        public float currentReloadTime;
        /// <summary>
        /// Delay before the reload animation and countdown begin.
        /// </summary>
        [System.NonSerialized]
        public float showReloadTimer;
        [System.NonSerialized]
        public float genericTimer;
        [System.NonSerialized]
        public float accuracyDegradationTimer;
        [System.NonSerialized]
        public float accuracyDegradationTimerInverse;
        [System.NonSerialized]
        public float accuracyDegradationAmount;
        /// <summary>
        /// Time left before the next shot; each shot sets it to secPerRound, Update counts it down,
        /// and it is parked at -1 once expired.
        /// </summary>
        [System.NonSerialized]
        public float lastShotFiredTime;
        [System.NonSerialized]
        public float lastTime, deltaTime;
        /// <summary>
        /// Squared hearing range for remote shots, compared with distanceToCameraSqr so no square
        /// root is needed.
        /// </summary>
        [System.NonSerialized]
        public float weaponSoundmaxDistanceSqr;
        [System.NonSerialized]
        public float currentShellRandomVelocity, currentShellRandomAngularMin, currentShellRandomAngularMax;
        [System.NonSerialized]
        public float distanceToCameraSqr;
        [System.NonSerialized]
        protected float hapticDuration;

        [System.NonSerialized]
        public GameObject lastProjectilePrefab, tracerPrefab, muzzleFlash;
        [System.NonSerialized]
        public Vector3 lastShellPosition, currentShellPosition;
        [System.NonSerialized]
        public ParticleSystem[] muzzleFlashParticles;

        [System.NonSerialized]
        public pelsara_Weapon_MuzzleFlash muzzleFlashScript;
        [System.NonSerialized]
        public pelsara_Weapon_Tracer tracer;
        [System.NonSerialized]
        public pelsara_Projectile projScript;
        [System.NonSerialized]
        public pelsara_Ejected_Shell ejectedShellScript;

        protected bool weaponIsFiring;
        protected bool weaponWasFiring;
        /// <summary>
        /// Rounds available to reload from; set through Set_Inventory_Ammo_Count and reduced as
        /// clips are loaded.
        /// </summary>
        protected int currentAmmoQuantityInInventory;
        /// <summary>
        /// Index of the last fire clip played, advanced on every local shot.
        /// </summary>
        protected int currentSoundID;

        /// <summary>
        /// Shared by all weapons; it scales the volume of every shot and dry fire.
        /// </summary>
        static public float masterVolume = 1f;

        public virtual void Awake() {
            // ammoClip and weaponItem must both be assigned, since they are read here without
            // checks.
            ammoItem            = ammoClip.ammoItem;
            ammoCount           = 0;
            readyToFire         = true;
            lastShotFiredTime   = 0f;
            triggerPulled       = triggerHeld = false;
            canUseIronSights    = weaponItem.hasIronSights;
            tracerPrefab        = weaponItem.tracer;
            roundsBeforeTracer  = weaponItem.roundsPerTracer;
            currentShellRandomVelocity       = weaponItem.shellEjectVelocityRandom;
            currentShellRandomAngularMin     = weaponItem.shellEjectAgularRotationRandom;
            // The upper bound is 25% above the lower one; for example, 40 gives a range of 40 to
            // 50.
            currentShellRandomAngularMax     = currentShellRandomAngularMin + (currentShellRandomAngularMin * 0.25f);
            // Stays zero when the degradation time is not positive, which avoids a division by
            // zero.
            accuracyDegradationTimerInverse  = weaponItem.accuracyDegradationTime > 0f ? 1f / weaponItem.accuracyDegradationTime : 0f;
            // Falls back to 0.01 seconds for a weapon with no fire interval.
            hapticDuration                   = weaponItem.secPerRound > 0f ? weaponItem.secPerRound : 0.01f;
            if (weaponItem.muzzleFlash != null && transformMuzzleFlash != null) {
                // The flash is spawned once and parented to its mount, so it follows the weapon
                // and shares its layer.
                muzzleFlash = Instantiate(weaponItem.muzzleFlash, transformMuzzleFlash.position, transformMuzzleFlash.rotation);
                muzzleFlash.transform.parent    = transformMuzzleFlash;
                muzzleFlash.layer               = gameObject.layer;

                muzzleFlashParticles = muzzleFlash.GetComponentsInChildren<ParticleSystem>();
                if (muzzleFlashParticles != null) {
                    numMuzzleFlashParticles = (byte)muzzleFlashParticles.Length;
                    // Every particle system is stopped at once, so nothing shows when the flash is
                    // spawned.
                    for (byte a = 0; a < numMuzzleFlashParticles; a++) muzzleFlashParticles[a].Stop();
                }

                muzzleFlashScript = muzzleFlash.GetComponent<pelsara_Weapon_MuzzleFlash>();
            }

            // Tracers come from the projectile spawn point when no dedicated tracer point is set.
            transformTracerSpawn  = transformTracerSpawn != null ? transformTracerSpawn : transformProjectileSpawn;
            if (transformShellEject != null) {
                lastShellPosition     = currentShellPosition = transformShellEject.position;
                deltaTime             = 0.0001f;
            }

            // A weapon with unlimited ammo keeps one round loaded; this passes the ammoCount > 0
            // checks in Update and is never spent.
            if (weaponItem.unlimitedAmmo) ammoCount = 1;

            // Stored as a byte, so more than 255 entries would wrap.
            numAttachedWeapons = (byte) attachedWeapons.Length;
        }

        public virtual void Start() {
            if (mainAudio != null) mainAudio.priority = pelsara_Weapons.audioPriority_Weapon;
            // Needs pelsara_Weapon_Manager.instance to be set by now; LateUpdate and
            // Eject_Shell_On_Reload pass the returned IDs back to the manager.
            if (weaponItem.shellCasing != null) ejectedShellPrefabId = pelsara_Weapon_Manager.instance.Get_Ejected_Shell(weaponItem.shellCasing);
            if (weaponItem.shellCasingOnReload != null) ejectedShellReloadPrefabId = pelsara_Weapon_Manager.instance.Get_Ejected_Shell(weaponItem.shellCasingOnReload);
        }

        public virtual void Update () {
            // Counts the cooldown down and pins it at -1 once it passes zero; for example, 0.1
            // with 0.016-second frames allows the next shot on the seventh frame.
            lastShotFiredTime = lastShotFiredTime > 0f ? lastShotFiredTime - pelsara_Time.deltaTimeGamePlay : -1f;

            if (!usedByRemotePlayer) {
                if (accuracyDegradationTimer > 0f) accuracyDegradationTimer -= pelsara_Time.deltaTimeGamePlay;

                // The request flag is read here and cleared just below, so the input component
                // must set it on every frame the trigger stays down; a disabled gun ignores it.
                triggerPulled = localPlayerTriggerPressReceived && !disabled;
                weaponIsFiring = triggerPulled && ammoCount > 0;

                localPlayerTriggerPressReceived = false;
                // triggerHeld still holds last frame's value at this point, so a semi-automatic
                // weapon needs a frame without the trigger before it can fire again.
                readyToFire = (lastShotFiredTime <= 0f) && ammoCount > 0 && (weaponItem.automatic || !triggerHeld);

                if (triggerPulled) {
                    Trigger_Pulled_Main_Player();
                } else if (triggerHeld) {
                    if (event_Firing_Stopped != null) event_Firing_Stopped();
                }

                // While showReloadTimer is positive, only the delay runs; when it ends, the reload
                // animation starts and the countdown proceeds on later frames.
                if (currentReloadTime > 0f) {
                    if (showReloadTimer > 0f) {
                        showReloadTimer -= pelsara_Time.deltaTimeGamePlay;
                        if (showReloadTimer <= 0f) {
                            if (weaponAnimator != null) weaponAnimator.SetTrigger(pelsara_Weapons.weaponAnimationID_Reload);
                        }
                    } else {
                        currentReloadTime -= pelsara_Time.deltaTimeGamePlay;

                        if (currentReloadTime <= 0f) {
                            // Ammo is loaded before Stop_Reloading raises the finished event, so
                            // that event's listeners see the refilled count.
                            Load_Full_Ammo_Clip_Into_Weapon();
                            currentRounds = 0;
                            Stop_Reloading();
                        }
                    }
                }

                if (localPlayerReloadReceived) {
                    localPlayerReloadReceived = false;
                    // A queued reload starts with no delay, so its animation begins at once.
                    Start_Reloading(0);
                }
            } else {
                // A remote weapon ignores ammo; only the cooldown and fire mode gate the shots
                // requested through Receive_Player_Firing_Status.
                readyToFire = (lastShotFiredTime <= 0f) && (weaponItem.automatic || !triggerHeld);
                weaponIsFiring = triggerPulled;

                if (triggerPulled && readyToFire) Fire_Projectile();
            }

            // Saved after processing, so the next frame compares against this frame's trigger
            // state.
            triggerHeld = triggerPulled;

            weaponWasFiring = weaponIsFiring;
        }

        public virtual void LateUpdate() {
            // Fire_Projectile flags shells and tracers during Update, and they are spawned here
            // later in the same frame, at most one of each per frame.
            if (needToSpawnShell) {
                needToSpawnShell = false;
                // The velocity is shellEjectSpeed along the eject point's right axis, plus a
                // random amount of up to ±currentShellRandomVelocity along forward and up; the
                // spin is about world up, within the angular range set in Awake.
                pelsara_Weapon_Manager.instance.Create_Ejected_Shell(
                    ejectedShellPrefabId,
                    ((transformShellEject.right * weaponItem.shellEjectSpeed) +
                    (transformShellEject.forward * Random.Range(-currentShellRandomVelocity, currentShellRandomVelocity)) +
                    (transformShellEject.up * Random.Range(-currentShellRandomVelocity, currentShellRandomVelocity))),
                    pelsara_Weapons.layerBallistics,
                    transformShellEject,
                    (Vector3.up * Random.Range(currentShellRandomAngularMin, currentShellRandomAngularMax)));
            }

            if (fireTracer) {
                fireTracer = false;
                // A remote weapon's tracer gets only a range; a local one also inherits the
                // weapon's velocity and ignores layermask_Projectiles_Ignore.
                tracer = pelsara_Weapon_Manager.instance.Create_Tracer(pelsara_Weapons.layerBallistics, transformTracerSpawn);
                tracer.Set_Range(ammoItem.range);
                if (!usedByRemotePlayer) {
                    tracer.Set_Velocity(mainRB != null ? mainRB.velocity : currentVelocity);
                    tracer.Ignore_LayerMask(layermask_Projectiles_Ignore);
                }
            }
        }

        public virtual void OnDisable() {
            // A reload still in progress is cancelled without loading ammo, and the finished event
            // still fires.
            if (currentReloadTime > 0f) Stop_Reloading();
        }

        /// <summary>
        /// Queues a reload only when ammo is limited, the clip is not full, reloading is allowed,
        /// no reload is running and the inventory holds rounds. Returns whether it was queued; the
        /// reload itself starts in the next Update.
        /// </summary>
        public virtual bool Player_Pressed_Reload() {
            if (!weaponItem.unlimitedAmmo && (ammoCount < ammoClip.capacity) && canReload && (currentReloadTime <= 0f) && (currentAmmoQuantityInInventory > 0)) {
                localPlayerReloadReceived = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called on each local frame the trigger is down; a ready weapon fires and spends one
        /// round unless its ammo is unlimited.
        /// </summary>
        protected virtual void Trigger_Pulled_Main_Player() {
            if (readyToFire) {
                Fire_Projectile();
                if (!weaponItem.unlimitedAmmo) ammoCount -= 1;
            }

            // An empty clip clicks only on the first frame of a press and starts an automatic
            // reload delayed by the remaining cooldown; for example, emptying the clip with a
            // secPerRound of 0.1 delays the reload animation by 0.1 seconds. This path needs
            // mainAudio and at least one dry-fire clip.
            if (ammoCount <= 0) {
                if (!triggerHeld) mainAudio.PlayOneShot(weaponItem.soundDryFire.mainClips[0], (weaponItem.soundDryFire.mainClipsVolumes[0] * masterVolume));
                if (currentReloadTime <= 0f && canReload) Start_Reloading(lastShotFiredTime > 0f ? lastShotFiredTime : 0);
            }
        }

        public virtual void Fire_Projectile() {
            // Restarts the cooldown for both local and remote shots.
            lastShotFiredTime = weaponItem.secPerRound;
            if (!usedByRemotePlayer) {
                // Each local shot restarts accuracy degradation with the weapon's per-shot amount
                // and duration.
                accuracyDegradationAmount    = weaponItem.accuracyDegradationPerShot;
                accuracyDegradationTimer     = weaponItem.accuracyDegradationTime;

                if (mainAudio != null && weaponItem.soundFire != null) {
                    int soundID;
                    // currentSoundID cycles through the clips even when they are picked at random;
                    // with three clips it goes 0, 1, 2, 0.
                    currentSoundID = (currentSoundID + 1) < weaponItem.soundFire.mainClips.Length ? currentSoundID + 1 : 0;
                    soundID = weaponItem.playInOrder ? currentSoundID : Random.Range(0, weaponItem.soundFire.mainClips.Length);
                    mainAudio.PlayOneShot(weaponItem.soundFire.mainClips[soundID], masterVolume);
                }

                if (event_Shot_Fired != null) event_Shot_Fired.Invoke();

                // Spawns one projectile per round in the shell, each with the same spread and
                // shooter data.
                for (int ammoIndex = 0; ammoIndex < ammoItem.roundsPerShell; ammoIndex++) {
                    projScript = pelsara_Weapon_Manager.instance.Create_Projectile(ammoItem.projectileID, currentAccuracy * weaponItem.baseSpread, transformProjectileSpawn);

                    if (projScript != null) {
                        // The damage modifier is the weapon's base modifier times the value from
                        // Set_Damage_Modifier; for example, 1.2 × 0.5 gives 0.6.
                        projScript.Set_Online_Shooter(playerOnlineIndex, -1, playerTeamID, weaponItem.rangeModifier, (weaponItem.baseDamageModifier * currentDamageModifier), ammoItem.range, ammoItem.damage, ammoItem.damageType, weaponID, mainRB);
                    
                        // Projectiles skip the weapon's own colliders.
                        if (weaponColliders != null) projScript.Ignore_Colliders(weaponColliders);

                        projScript.Fire();
                    }
                }

                // Compares before incrementing: with a roundsBeforeTracer of 1, the counter is 0
                // on the first shot and 1 on the second, so every second shot gets a tracer.
                if (tracerPrefab != null) { if (currentRounds++ >= roundsBeforeTracer) { fireTracer = true; currentRounds = 0; } }
                if (muzzleFlashScript != null) muzzleFlashScript.Flash();
                if (weaponItem.shellCasing != null) needToSpawnShell = true;
                if (weaponAnimator != null) weaponAnimator.SetTrigger(pelsara_Weapons.weaponAnimationID_Shoot);
            } else {
                // Remote shots spawn no projectiles; they play sound only within hearing range and
                // show the same tracer, flash, shell and animation effects.
                if (distanceToCameraSqr < weaponSoundmaxDistanceSqr && mainAudio != null && weaponItem.soundFire != null) {
                    int soundID = Random.Range(0, weaponItem.soundFire.mainClips.Length);
                    mainAudio.PlayOneShot(weaponItem.soundFire.mainClips[soundID], (weaponItem.soundFire.mainClipsVolumes[soundID] * masterVolume));
                }

                if (tracerPrefab != null) { if (currentRounds++ >= roundsBeforeTracer) { fireTracer = true; currentRounds = 0; } }
                if (muzzleFlashScript != null) muzzleFlashScript.Flash();
                if (weaponItem.shellCasing != null) needToSpawnShell = true;
                if (weaponAnimator != null) weaponAnimator.SetTrigger(pelsara_Weapons.weaponAnimationID_Shoot);
            }
        }

        /// <summary>
        /// Does nothing, not even the started event, when ammo is limited and the inventory is
        /// empty. A full reload takes reloadDelay plus weaponItem.reloadTime; for example, 0.1 + 2
        /// = 2.1 seconds.
        /// </summary>
        public void Start_Reloading(float reloadDelay) {
            if (currentAmmoQuantityInInventory > 0 || weaponItem.unlimitedAmmo) {
                if (event_Reload_Started != null) event_Reload_Started.Invoke();

                showReloadTimer = reloadDelay;
                // With no delay, the animation starts here; otherwise Update starts it when the
                // delay runs out.
                if (showReloadTimer <= 0f) if (weaponAnimator != null) weaponAnimator.SetTrigger(pelsara_Weapons.weaponAnimationID_Reload);
                currentReloadTime = weaponItem.reloadTime;
            }
        }

        /// <summary>
        /// Ends a reload without loading ammo; on completion Update loads the ammo first, while the
        /// cancellation paths call only this.
        /// </summary>
        public void Stop_Reloading() {
            if (event_Reload_Finished != null) event_Reload_Finished.Invoke();
            currentReloadTime = 0f;
        }

        /// <summary>
        /// Clears firing, input and cooldown state on this weapon and each attached weapon; ammo,
        /// inventory and any running reload are left as they are.
        /// </summary>
        public void Main_Player_Respawns() {
            accuracyDegradationTimer        = 0f;
            localPlayerReloadReceived       = false;
            localPlayerTriggerPressReceived = false;
            disabled                        = false;
            readyToFire                     = true;
            triggerPulled                   = false;
            triggerHeld                     = false;
            lastShotFiredTime               = 0f;
            onlineFiringStatus              = false;
            needToSpawnShell                = false;

            for (byte a = 0; a < numAttachedWeapons; a++) attachedWeapons[a].Main_Player_Respawns();
        }

        /// <summary>
        /// Clears firing state and the tracer counter on this weapon and each attached weapon.
        /// </summary>
        public void Remote_Player_Respawns() {
            readyToFire                     = true;
            triggerPulled                   = false;
            triggerHeld                     = false;
            lastShotFiredTime               = 0f;
            needToSpawnShell                = false;
            currentRounds                   = 0;

            for (byte a = 0; a < numAttachedWeapons; a++) attachedWeapons[a].Remote_Player_Respawns();
        }

        /// <summary>
        /// Assigns ownership, team and weapon index to this weapon and to each attached weapon.
        /// </summary>
        public virtual void Set_Remote_Player_Status(bool isRemotePlayer, int onlineIndex, byte teamID, byte weaponIndex) {
            triggerPulled = false;

            weaponID = weaponIndex;

            usedByRemotePlayer = isRemotePlayer;

            // The blocker is active only on a weapon the local player uses.
            if (vrWeaponBlocker != null) vrWeaponBlocker.SetActive(!isRemotePlayer);

            if (muzzleFlashScript != null) { 
                muzzleFlashScript.Set_Layer(pelsara_Weapons.layerBallistics);
                // The flash light stays on unless the weapon is remote, in VR mode and not on
                // high-end hardware; remote flashes are drawn at twice their base scale.
                muzzleFlashScript.Set_Light_Status(!isRemotePlayer || !pelsara_Weapons.vrMode || pelsara_Weapons.isHighEndHardware);
                muzzleFlashScript.scale = isRemotePlayer ? muzzleFlashScript.baseScale * 2.0f : muzzleFlashScript.baseScale;
            }

            playerOnlineIndex   = onlineIndex;
            playerTeamID        = teamID;
            // A remote automatic weapon uses 1, which gives a tracer on every second shot; in
            // every other case the current value is kept.
            roundsBeforeTracer  = (byte)(isRemotePlayer ? weaponItem.automatic ? 1 : roundsBeforeTracer : roundsBeforeTracer);

            for (byte a = 0; a < numAttachedWeapons; a++) attachedWeapons[a].Set_Remote_Player_Status(isRemotePlayer, onlineIndex, teamID, weaponIndex);

            if (usedByRemotePlayer) {
                // Squared once here; for example, a maxDistance of 50 gives 2500. A remote weapon
                // needs mainAudio assigned.
                weaponSoundmaxDistanceSqr  = mainAudio.maxDistance;
                weaponSoundmaxDistanceSqr *= weaponSoundmaxDistanceSqr;
            }
        }

        /// <summary>
        /// Switches the weapon to remote handling when its user leaves it, cancelling any reload
        /// and turning off the blocker and flash light on this weapon and its attached weapons.
        /// </summary>
        public virtual void Player_No_Longer_Using_Mounted_Weapon() {
            usedByRemotePlayer = true;
            triggerPulled      = false;
            if (currentReloadTime > 0f) Stop_Reloading();

            if (vrWeaponBlocker != null) vrWeaponBlocker.SetActive(false);

            if (muzzleFlashScript != null) muzzleFlashScript.Set_Light_Status(false);

            for (byte a = 0; a < numAttachedWeapons; a++) attachedWeapons[a].Player_No_Longer_Using_Mounted_Weapon();
        }

        /// <summary>
        /// Clears the trigger and the accuracy timer; unlike the hand and ownership setters, it
        /// does not forward to attachedWeapons.
        /// </summary>
        public virtual void Set_Main_Player_Script(bool isHeldWithPrimaryHand, bool isHeldWithSecondaryHand, byte weaponIndex) {
            triggerPulled          = false;
            weaponID               = weaponIndex;
            heldInPrimaryHand      = isHeldWithPrimaryHand;
            heldInSecondaryHand    = isHeldWithSecondaryHand;
            accuracyDegradationTimer = 0;
        }

        public void Set_Hands_Status(bool isHeldWithPrimaryHand, bool isHeldWithSecondaryHand) {
            heldInPrimaryHand       = isHeldWithPrimaryHand;
            heldInSecondaryHand     = isHeldWithSecondaryHand;

            for (byte a = 0; a < numAttachedWeapons; a++) attachedWeapons[a].Set_Hands_Status(isHeldWithPrimaryHand, isHeldWithSecondaryHand);
        }

        public void Receive_Player_Firing_Status(bool status) {
            // Remote firing state; Update fires whenever this is set and the weapon is ready.
            triggerPulled = status;
        }

        public void Receive_Player_Fired_One_Shot() {
            // Fires at once without checking readyToFire, and still restarts the cooldown.
            Fire_Projectile();
        }

        public void Set_Projectile_Spawn_To_New_Parent(Transform newTransform) {
            // This weapon's spawn point is replaced only when changeProjectileSpawnForFlatMode is
            // set, but the call is always forwarded, so each attached weapon applies its own flag.
            if (changeProjectileSpawnForFlatMode) transformProjectileSpawn = newTransform;

            for (byte a = 0; a < numAttachedWeapons; a++) attachedWeapons[a].Set_Projectile_Spawn_To_New_Parent(newTransform);
        }

        public void Disable_Gun(bool isDisabled) {
            // A disabled local weapon ignores trigger input in Update.
            disabled = isDisabled;

            for (byte a = 0; a < numAttachedWeapons; a++) attachedWeapons[a].Disable_Gun(isDisabled);
        }

        public void Set_Damage_Modifier(float newDamageModifier) {
            currentDamageModifier = newDamageModifier;
        }

        void Process_Weapon_Spread() {

        }

        public virtual void Set_Gun_Velocity(Vector3 velocity) {
            gunVelocity = velocity;
        }

        /// <summary>
        /// A weapon with unlimited ammo tops up to capacity without touching the inventory.
        /// Otherwise it loads the smaller of the clip's free space and the inventory; for example,
        /// a capacity of 30 with 12 loaded and 10 in the inventory loads 10, leaving 22 in the clip
        /// and 0 in the inventory.
        /// </summary>
        public virtual void Load_Full_Ammo_Clip_Into_Weapon() {
            int amountToLoad;
            if (weaponItem.unlimitedAmmo) {
                amountToLoad = weaponItem.ammoClip.capacity - ammoCount;
                if (amountToLoad > 0) ammoCount += amountToLoad;
                return;
            }

            int currentCount = currentAmmoQuantityInInventory;
            if (currentCount > 0) {
                amountToLoad = weaponItem.ammoClip.capacity - ammoCount;
                if (amountToLoad > currentCount) amountToLoad = currentCount;
                if (amountToLoad > 0) {
                    ammoCount += amountToLoad;
                    currentAmmoQuantityInInventory -= amountToLoad;
                }
            }
        }

        public int Get_Current_Weapon_Ammo_Clip_Capacity() {
            return weaponItem.ammoClip.capacity;
        }
        public void Set_Ammo_Count_In_Weapon(int amount) {
            ammoCount = amount;
        }

        public virtual void Hide_Muzzle_Flash() {
            if (muzzleFlashScript != null) muzzleFlashScript.Hide_Flash();
        }

        public void Eject_Shell_On_Reload() {
            // Uses the reload shell prefab with no random linear velocity, only shellEjectSpeed
            // along the right axis.
            pelsara_Weapon_Manager.instance.Create_Ejected_Shell(ejectedShellReloadPrefabId, (transformShellEject.right * weaponItem.shellEjectSpeed), pelsara_Weapons.Layer_Ballistics, transformShellEject, (Vector3.up * Random.Range(currentShellRandomAngularMin, currentShellRandomAngularMax)));
        }

        public virtual void Set_Starting_Ammo_For_Weapon_Mounted_Weapon(int startingAmmoCount) {
            ammoCount = startingAmmoCount;
        }

        public virtual void Player_Drops_Weapon_On_Death() {
        }

        /// <summary>
        /// This count gates Player_Pressed_Reload and Start_Reloading, and
        /// Load_Full_Ammo_Clip_Into_Weapon draws it down.
        /// </summary>
        public virtual void Set_Inventory_Ammo_Count(int amount) {
            currentAmmoQuantityInInventory = amount;
        }
        #endregion
    }
}
