/*
 * A hand-held or mounted firearm component that turns trigger input into shots, for either the
 * local player or a networked remote player. Awake copies tuning values from the weapon and ammo
 * data and builds the muzzle flash. Each Update runs a countdown cooldown, fire-sound edge
 * detection and the reload timers. Fire_Projectile raises flags that LateUpdate turns into ejected
 * shells and tracers. Local firing is mirrored to other clients through Photon RPCs, and remote
 * copies take their trigger state from those RPCs. Most setters also forward their call to every
 * entry of attachedWeapons, so nested weapons stay in the same state.
 */
using System;
using Photon.Pun;
using MelriVia;
using UnityEngine;

public class pelsara_Weapon : MonoBehaviour
{
    /// <summary>
    /// When false, Set_Projectile_Spawn_To_New_Parent leaves this weapon's spawn point unchanged
    /// but still forwards the call to attached weapons.
    /// </summary>
    public bool changeProjectileSpawnForFlatMode = true;
    public Transform transformShellEject;
    public Transform transformProjectileSpawn;
    public Transform transformMuzzleFlash;
    public pelsara_Data_Ammo_Clip ammoClip;
    public pelsara_Data_Ammo_Item ammoItem;
    public pelsara_Data_Weapon weaponItem;
    /// <summary>
    /// Child weapons that receive every forwarded setter and respawn call. Awake reads its length,
    /// so it must be a non-null array, possibly empty.
    /// </summary>
    public pelsara_Weapon[] attachedWeapons;
    public AudioSource mainAudio;
    public pelsara_VR_Laser_Pointer laserPointer;
    public GameObject vrWeaponBlocker;
    public Animator weaponAnimator;
    public pelsara_Sound_Composite weaponSoundWhenFiring;
    public float shellSpeed = 10f;
    [NonSerialized]
    public bool canUseIronSights = true;
    [NonSerialized]
    public bool readyToFire = true;
    [NonSerialized]
    public bool automatic = true;
    [NonSerialized]
    public bool heldInPrimaryHand = true;
    [NonSerialized]
    public bool disabled;
    [NonSerialized]
    public bool triggerPulled;
    [NonSerialized]
    public bool onlineFiringStatus;
    [NonSerialized]
    public bool usedByRemotePlayer;
    [NonSerialized]
    public byte projectilesPerShot = 1;
    [NonSerialized]
    public byte playerTeamID;
    [NonSerialized]
    public byte roundsBeforeTracer;
    [NonSerialized]
    public byte numMuzzleFlashParticles;
    [NonSerialized]
    public byte numAttachedWeapons;
    [NonSerialized]
    public byte ejectedShellPrefabId;
    [NonSerialized]
    public byte ejectedShellReloadPrefabId;
    [NonSerialized]
    public byte weaponID;
    [NonSerialized]
    public byte weaponIdent;
    [NonSerialized]
    public int playerOnlineIndex = -1;
    [NonSerialized]
    public int ammoCount;
    [NonSerialized]
    public int ammoCapacity;
    [NonSerialized]
    public int ammoItemIndexInInventory;
    [NonSerialized]
    public int lastAmmoCountInInventory = -1;
    [NonSerialized]
    public int currentRounds;
    [NonSerialized]
    public int lastAmmoCount;
    [NonSerialized]
    public int defaultBallisticsLayer;
    [NonSerialized]
    public float currentReloadTime;
    [NonSerialized]
    public float reloadTime;
    [NonSerialized]
    public float showReloadTimer;
    [NonSerialized]
    public float recoilForce = -0.5f;
    [NonSerialized]
    public float genericTimer;
    [NonSerialized]
    public float accuracyDegradationTimer;
    [NonSerialized]
    public float accuracyDegradationTimerInverse;
    [NonSerialized]
    public float accuracyDegradationAmount;
    [NonSerialized]
    public float lastShotFiredTime;
    [NonSerialized]
    public float secPerRound;
    [NonSerialized]
    public float lastTime;
    [NonSerialized]
    public float deltaTime;
    [NonSerialized]
    public float weaponSoundmaxDistanceSqr;
    [NonSerialized]
    public float currentShellRandomVelocity;
    [NonSerialized]
    public float currentShellRandomAngularMin;
    [NonSerialized]
    public float currentShellRandomAngularMax;
    [NonSerialized]
    protected float hapticDuration;
    [NonSerialized]
    protected float hapticShotStrength = 0.5f;
    [NonSerialized]
    protected float hapticShotRumble = 0.5f;
    [NonSerialized]
    public GameObject lastProjectilePrefab;
    [NonSerialized]
    public GameObject tracerPrefab;
    [NonSerialized]
    public GameObject muzzleFlash;
    [NonSerialized]
    public PhotonView pView;
    [NonSerialized]
    public Vector3 lastShellPosition;
    [NonSerialized]
    public Vector3 currentShellPosition;
    [NonSerialized]
    public Vector3 gunVelocity = Vector3.zero;
    [NonSerialized]
    public GameManager sceneManager;
    [NonSerialized]
    public pelsara_MainPlayer_Player mainPlayer;
    [NonSerialized]
    public pelsara_Player_Remote remotePlayer;
    [NonSerialized]
    public ParticleSystem[] muzzleFlashParticles;
    [NonSerialized]
    public pelsara_MP_Gameplay mainNetworkGame;
    [NonSerialized]
    public Transform transformTracerSpawn;
    [NonSerialized]
    public pelsara_Weapon_MuzzleFlash muzzleFlashScript;
    [NonSerialized]
    public pelsara_Weapon_Manager mainWeaponManager;
    [NonSerialized]
    public pelsara_Weapon_Tracer tracer;
    [NonSerialized]
    public pelsara_Projectile projScript;
    [NonSerialized]
    public bool localPlayerTriggerPressReceived;
    [NonSerialized]
    public bool triggerHeld;
    [NonSerialized]
    public bool needToSpawnShell;
    [NonSerialized]
    public bool unlimitedAmmo;
    [NonSerialized]
    public bool fireTracer;
    [NonSerialized]
    public bool isSidearm;
    [NonSerialized]
    public bool localPlayerReloadReceived;
    [NonSerialized]
    public bool heldInSecondaryHand;
    /// <summary>
    /// weaponIsFiring and weaponWasFiring are this frame's and last frame's firing state. Comparing
    /// them finds the start and end of firing for the looping fire sound.
    /// </summary>
    protected bool weaponIsFiring;
    protected bool weaponWasFiring;

    /// <summary>
    /// Requires ammoClip, weaponItem and attachedWeapons to be assigned. Ammo starts at 0, or at 1
    /// when ammo is unlimited; that value is never decremented, so the weapon always counts as
    /// loaded.
    /// </summary>
    public virtual void Awake()
    {
        this.ammoItem = this.ammoClip.ammoItem;
        this.ammoCount = 0;
        this.ammoCapacity = this.ammoClip.capacity;
        this.defaultBallisticsLayer = pelsara_Main_Game.layerWeapon;
        this.ammoItemIndexInInventory = this.ammoItem.uniqueInventoryID;
        this.projectilesPerShot = this.ammoItem.roundsPerShell;
        this.readyToFire = true;
        this.lastShotFiredTime = 0f;
        this.triggerPulled = this.triggerHeld = false;
        this.canUseIronSights = this.weaponItem.hasIronSights;
        this.automatic = this.weaponItem.automatic;
        this.recoilForce = this.weaponItem.recoilForce;
        this.secPerRound = this.weaponItem.secPerRound;
        this.reloadTime = this.weaponItem.reloadTime;
        this.shellSpeed = this.weaponItem.shellEjectSpeed;
        this.unlimitedAmmo = this.weaponItem.unlimitedAmmo;
        this.tracerPrefab = this.weaponItem.tracer;
        this.roundsBeforeTracer = this.weaponItem.roundsPerTracer;
        this.currentShellRandomVelocity = this.weaponItem.shellEjectVelocityRandom;
        this.currentShellRandomAngularMin = this.weaponItem.shellEjectAgularRotationRandom;
        // The angular spin range runs from the data value to 25% above it. For example, 40 gives a
        // range of 40 to 50.
        this.currentShellRandomAngularMax = this.currentShellRandomAngularMin + this.currentShellRandomAngularMin * 0.25f;
        this.accuracyDegradationTimerInverse = this.weaponItem.accuracyDegradationTime > 0f ? 1f / this.weaponItem.accuracyDegradationTime : 0f;
        // Haptic duration follows the fire rate and falls back to 0.01 s when secPerRound is 0 or
        // less.
        this.hapticDuration = this.secPerRound > 0f ? this.secPerRound : 0.01f;
        if (this.weaponItem.muzzleFlash != null && this.transformMuzzleFlash != null)
        {
            // The flash is instantiated at the muzzle, parented to it and given this object's
            // layer. All of its child particle systems are stopped so it starts hidden.
            this.muzzleFlash = UnityEngine.Object.Instantiate<GameObject>(this.weaponItem.muzzleFlash, this.transformMuzzleFlash.position, this.transformMuzzleFlash.rotation);
            this.muzzleFlash.transform.parent = this.transformMuzzleFlash;
            this.muzzleFlash.layer = this.gameObject.layer;
            this.muzzleFlashParticles = this.muzzleFlash.GetComponentsInChildren<ParticleSystem>();
            if (this.muzzleFlashParticles != null)
            {
                this.numMuzzleFlashParticles = (byte)this.muzzleFlashParticles.Length;
                for (byte b = 0; b < this.numMuzzleFlashParticles; b += 1)
                {
                    this.muzzleFlashParticles[(int)b].Stop();
                }
            }
            this.muzzleFlashScript = this.muzzleFlash.GetComponent<pelsara_Weapon_MuzzleFlash>();
        }
        // Tracers use the projectile spawn transform captured here. Later changes to
        // transformProjectileSpawn do not move this reference.
        this.transformTracerSpawn = this.transformProjectileSpawn;
        if (this.transformShellEject != null)
        {
            this.lastShellPosition = (this.currentShellPosition = this.transformShellEject.position);
            this.deltaTime = 0.0001f;
        }
        if (this.unlimitedAmmo)
        {
            this.ammoCount = 1;
        }
        this.numAttachedWeapons = (byte)this.attachedWeapons.Length;
    }

    /// <summary>
    /// Runs after every Awake, so the manager singletons are read here. Shell prefabs are
    /// registered with the weapon manager, which returns a byte id later passed to
    /// Create_Ejected_Shell.
    /// </summary>
    public virtual void Start()
    {
        this.sceneManager = GameManager.instance;
        this.mainNetworkGame = pelsara_MP_Gameplay.instance;
        this.mainWeaponManager = pelsara_Weapon_Manager.instance;
        this.mainAudio.priority = pelsara_Main_Game.instance.audioPriority_Weapon;
        if (this.weaponItem.shellCasing != null)
        {
            this.ejectedShellPrefabId = pelsara_Weapon_Manager.instance.Get_Ejected_Shell(this.weaponItem.shellCasing);
        }
        if (this.weaponItem.shellCasingOnReload != null)
        {
            this.ejectedShellReloadPrefabId = pelsara_Weapon_Manager.instance.Get_Ejected_Shell(this.weaponItem.shellCasingOnReload);
        }
    }

    public virtual void Update()
    {
        // The cooldown runs down before the playing-status check below, so it keeps elapsing while
        // the local player is not playing. For example, with secPerRound 0.1 and 0.016 s frames,
        // firing is blocked for about seven frames.
        this.lastShotFiredTime = ((this.lastShotFiredTime > 0f) ? (this.lastShotFiredTime - pelsara_Main_Game.deltaTimeGamePlay) : -1f);
        if (!this.usedByRemotePlayer)
        {
            if (!this.sceneManager.Get_Player_Playing_Status())
            {
                return;
            }
            if (this.accuracyDegradationTimer > 0f)
            {
                this.accuracyDegradationTimer -= pelsara_Main_Game.deltaTimeGamePlay;
            }
            // A press only counts when the weapon is not disabled, the player is not reloading and
            // no window is open.
            this.triggerPulled = (this.localPlayerTriggerPressReceived && !this.disabled && !this.mainPlayer.isReloading && !pelsara_GlobalVariables.windowOpen);
            // Firing needs ammo as well as a counted press. This value drives only the looping
            // sound edges below.
            this.weaponIsFiring = (this.triggerPulled && this.ammoCount > 0);
            if (this.weaponSoundWhenFiring != null)
            {
                if (this.weaponIsFiring && !this.weaponWasFiring)
                {
                    this.weaponSoundWhenFiring.Play_Until_Stopped();
                }
                else if (this.weaponWasFiring && !this.weaponIsFiring)
                {
                    this.weaponSoundWhenFiring.End_Sound();
                }
            }
            this.localPlayerTriggerPressReceived = false;
            // This is computed before triggerHeld is updated, so triggerHeld still holds last
            // frame's state. A semi-automatic weapon is ready only on the first frame of a new
            // press.
            this.readyToFire = (this.lastShotFiredTime <= 0f && this.ammoCount > 0 && (this.automatic || !this.triggerHeld));
            if (this.triggerPulled)
            {
                this.Trigger_Pulled_Main_Player();
            }
            else if (this.triggerHeld && pelsara_MP.mpActive && this.automatic)
            {
                this.pView.RPC("rpc_Receive_Player_Firing_Status", RpcTarget.Others, new object[]
                {
                    false
                });
            }
            // A reload has two phases. showReloadTimer counts down first and starts the reload
            // animation when it expires. Only after that does currentReloadTime count down; when
            // it ends, the clip is refilled and the tracer counter reset.
            if (this.currentReloadTime > 0f)
            {
                if (this.showReloadTimer > 0f)
                {
                    this.showReloadTimer -= pelsara_Main_Game.deltaTimeGamePlay;
                    if (this.showReloadTimer <= 0f && this.weaponAnimator != null)
                    {
                        this.weaponAnimator.SetTrigger(pelsara_GlobalVariables.weaponAnimationID_Reload);
                    }
                }
                else
                {
                    this.currentReloadTime -= pelsara_Main_Game.deltaTimeGamePlay;
                    if (this.currentReloadTime <= 0f)
                    {
                        this.Load_Full_Ammo_Clip_Into_Weapon();
                        this.currentRounds = 0;
                        this.Stop_Reloading();
                    }
                }
            }
            // A reload request is consumed once and starts a reload with no delay.
            if (this.localPlayerReloadReceived)
            {
                this.localPlayerReloadReceived = false;
                this.Start_Reloading(0f);
            }
        }
        else
        {
            // Remote copies ignore ammo entirely. Their triggerPulled comes from
            // Receive_Player_Firing_Status, and the cooldown plus the semi-automatic rule limit
            // the shot rate.
            this.readyToFire = (this.lastShotFiredTime <= 0f && (this.automatic || !this.triggerHeld));
            this.weaponIsFiring = this.triggerPulled;
            if (this.triggerPulled && this.readyToFire)
            {
                this.Fire_Projectile();
            }
            if (this.weaponSoundWhenFiring != null)
            {
                if (this.weaponIsFiring && !this.weaponWasFiring)
                {
                    this.weaponSoundWhenFiring.Play_Until_Stopped();
                }
                else if (this.weaponWasFiring && !this.weaponIsFiring)
                {
                    this.weaponSoundWhenFiring.End_Sound();
                }
            }
        }
        // Both values are stored after all checks, so during the next Update they hold this
        // frame's state.
        this.triggerHeld = this.triggerPulled;
        this.weaponWasFiring = this.weaponIsFiring;
    }

    /// <summary>
    /// Shells and tracers are created here from flags set during Update, one of each at most per
    /// frame, using the transforms' positions at this point in the frame.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (this.needToSpawnShell)
        {
            this.needToSpawnShell = false;
            // Shell velocity is shellSpeed along the eject point's right axis. Independent random
            // amounts in ±currentShellRandomVelocity are added along forward and up. Spin about
            // the up axis is drawn between the angular min and max.
            this.mainWeaponManager.Create_Ejected_Shell(this.ejectedShellPrefabId, this.transformShellEject.right * this.shellSpeed + this.transformShellEject.forward * UnityEngine.Random.Range(-this.currentShellRandomVelocity, this.currentShellRandomVelocity) + this.transformShellEject.up * UnityEngine.Random.Range(-this.currentShellRandomVelocity, this.currentShellRandomVelocity), this.defaultBallisticsLayer, this.transformShellEject, Vector3.up * UnityEngine.Random.Range(this.currentShellRandomAngularMin, this.currentShellRandomAngularMax));
        }
        if (this.fireTracer)
        {
            this.fireTracer = false;
            this.tracer = this.mainWeaponManager.Create_Tracer(this.defaultBallisticsLayer, this.transformTracerSpawn);
            this.tracer.Set_Range(this.ammoItem.range);
            // A local player's tracer inherits the player's velocity and ignores the local
            // player's layers. Remote tracers get only range and layer.
            if (!this.usedByRemotePlayer)
            {
                this.tracer.Set_Velocity(this.mainPlayer.mainPlayerVelocity);
                this.tracer.Ignore_LayerMask(pelsara_Main_Game.instance.layerMask_LocalPlayer);
            }
        }
    }

    /// <summary>
    /// Deactivation cancels a running reload and ends the looping fire sound if it was playing last
    /// frame.
    /// </summary>
    public virtual void OnDisable()
    {
        if (this.currentReloadTime > 0f)
        {
            this.Stop_Reloading();
        }
        if (this.weaponSoundWhenFiring != null && this.weaponWasFiring)
        {
            this.weaponSoundWhenFiring.End_Sound();
        }
    }

    /// <summary>
    /// Base version reports false; subclasses can override it.
    /// </summary>
    public virtual bool Player_Pressed_Reload()
    {
        return false;
    }

    /// <summary>
    /// Called only from the local branch of Update while triggerPulled is true. It fires if ready,
    /// then handles the empty-clip case in the same call, so the shot that empties the clip also
    /// reaches the dry-fire and reload step.
    /// </summary>
    public virtual void Trigger_Pulled_Main_Player()
    {
        if (this.readyToFire)
        {
            this.Fire_Projectile();
            if (!this.unlimitedAmmo)
            {
                this.ammoCount--;
            }
            // Automatic weapons send a single "firing" status when a hold starts, and the remote
            // copy then fires on its own cooldown. Semi-automatic weapons send one RPC per shot.
            if (pelsara_MP.mpActive)
            {
                if (this.automatic)
                {
                    if (!this.triggerHeld)
                    {
                        this.pView.RPC("rpc_Receive_Player_Firing_Status", RpcTarget.Others, new object[]
                        {
                            true
                        });
                    }
                }
                else
                {
                    this.pView.RPC("rpc_Receive_Player_Fired_One_Shot", RpcTarget.Others, Array.Empty<object>());
                }
            }
        }
        // Dry fire plays only on the first frame of a press. A reload starts only if none is
        // running and the player allows it; the delay is the remaining cooldown, or 0 once it has
        // expired.
        if (this.ammoCount < 1)
        {
            if (!this.triggerHeld)
            {
                this.mainAudio.PlayOneShot(this.weaponItem.soundDryFire);
            }
            if (this.currentReloadTime <= 0f && this.mainPlayer.Can_Reload())
            {
                this.Start_Reloading((this.lastShotFiredTime > 0f) ? this.lastShotFiredTime : 0f);
            }
            if (pelsara_MP.mpActive && this.automatic)
            {
                this.pView.RPC("rpc_Receive_Player_Firing_Status", RpcTarget.Others, new object[]
                {
                    false
                });
            }
        }
    }

    /// <summary>
    /// Restarts the cooldown, then follows one of two paths. The local path applies recoil,
    /// accuracy loss, stats, rumble and effects. The remote path plays only the effects that are
    /// audible or visible from the camera.
    /// </summary>
    public virtual void Fire_Projectile()
    {
        this.lastShotFiredTime = this.secPerRound;
        if (!this.usedByRemotePlayer)
        {
            this.accuracyDegradationAmount = this.weaponItem.accuracyDegradationPerShot;
            this.accuracyDegradationTimer = this.weaponItem.accuracyDegradationTime;
            // A random clip from soundFire is chosen; the array must be non-null but may be empty.
            if (this.weaponItem.soundFire.Length != 0)
            {
                this.mainAudio.PlayOneShot(this.weaponItem.soundFire[UnityEngine.Random.Range(0, this.weaponItem.soundFire.Length)]);
            }
            pelsara_MP_Networked_Player.Increment_Local_Player_Stat(STAT.SHOTS_FIRED, 1);
            // Sidearms report recoil through a separate player method.
            if (!this.isSidearm)
            {
                this.mainPlayer.Shot_Fired(this.recoilForce, this.accuracyDegradationAmount);
            }
            else
            {
                this.mainPlayer.Shot_Fired_Sidearm(this.recoilForce, this.accuracyDegradationAmount);
            }
            if (pelsara_GlobalVariables.shotVibration)
            {
                pelsara_Controller.instance.Controller_Rumble_Impulse(pelsara_GlobalVariables.controllingPlayerIndex, this.heldInPrimaryHand, this.heldInSecondaryHand, 0.6f, 1f, 0.15f);
            }
            // The post-increment means the counter is compared before it grows. With
            // roundsBeforeTracer 2, shots 1 and 2 test 0 and 1, and shot 3 tests 2, fires a tracer
            // and resets. When tracerPrefab is null, the counter does not advance.
            if (this.tracerPrefab != null && this.currentRounds++ >= (int)this.roundsBeforeTracer)
            {
                this.fireTracer = true;
                this.currentRounds = 0;
            }
            if (this.muzzleFlashScript != null)
            {
                this.muzzleFlashScript.Flash();
            }
            if (this.weaponItem.shellCasing != null)
            {
                this.needToSpawnShell = true;
            }
            if (this.weaponAnimator != null)
            {
                this.weaponAnimator.SetTrigger(pelsara_GlobalVariables.weaponAnimationID_Shoot);
                return;
            }
        }
        else
        {
            // Remote fire sound plays only within the audio source's max distance; both sides of
            // the test are squared.
            if (this.remotePlayer.distanceToCameraSqr < this.weaponSoundmaxDistanceSqr && this.weaponItem.soundFire.Length != 0)
            {
                this.mainAudio.PlayOneShot(this.weaponItem.soundFire[UnityEngine.Random.Range(0, this.weaponItem.soundFire.Length)]);
            }
            // The tracer counter advances even when the remote player is out of view, so tracer
            // spacing stays consistent.
            if (this.tracerPrefab != null && this.currentRounds++ >= (int)this.roundsBeforeTracer)
            {
                this.fireTracer = true;
                this.currentRounds = 0;
            }
            if (!this.remotePlayer.remotePlayerAliveAndInView)
            {
                return;
            }
            if (this.muzzleFlashScript != null)
            {
                this.muzzleFlashScript.Flash();
            }
            // Shells and the shoot animation are skipped beyond a squared camera distance of 150,
            // while the muzzle flash still shows.
            if (this.remotePlayer.distanceToCameraSqr > 150f)
            {
                return;
            }
            if (this.weaponItem.shellCasing != null)
            {
                this.needToSpawnShell = true;
            }
            if (this.weaponAnimator != null)
            {
                this.weaponAnimator.SetTrigger(pelsara_GlobalVariables.weaponAnimationID_Shoot);
            }
        }
    }

    public void Start_Reloading(float reloadDelay)
    {
    }

    /// <summary>
    /// Only the countdown is cleared; showReloadTimer is not touched.
    /// </summary>
    public void Stop_Reloading()
    {
        this.currentReloadTime = 0f;
    }

    /// <summary>
    /// Clears input, cooldown, accuracy and disabled state for the local player, then repeats the
    /// reset on each attached weapon.
    /// </summary>
    public void Main_Player_Respawns()
    {
        this.accuracyDegradationTimer = 0f;
        this.localPlayerReloadReceived = false;
        this.localPlayerTriggerPressReceived = false;
        this.disabled = false;
        this.readyToFire = true;
        this.triggerPulled = false;
        this.triggerHeld = false;
        this.lastShotFiredTime = 0f;
        this.onlineFiringStatus = false;
        this.needToSpawnShell = false;
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Main_Player_Respawns();
        }
    }

    /// <summary>
    /// The remote reset also clears the tracer counter but leaves input flags and disabled state
    /// alone.
    /// </summary>
    public void Remote_Player_Respawns()
    {
        this.readyToFire = true;
        this.triggerPulled = false;
        this.triggerHeld = false;
        this.lastShotFiredTime = 0f;
        this.needToSpawnShell = false;
        this.currentRounds = 0;
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Remote_Player_Respawns();
        }
    }

    /// <summary>
    /// Switches the weapon between local and remote use. This choice picks the ballistics layer,
    /// the branch taken in Update and Fire_Projectile, and how effects look, and it applies the
    /// same choice to attached weapons.
    /// </summary>
    public virtual void Set_Remote_Player_Status(bool isRemotePlayer, int onlineIndex, byte teamID, byte weaponIndex)
    {
        this.triggerPulled = false;
        this.weaponID = weaponIndex;
        this.usedByRemotePlayer = isRemotePlayer;
        this.defaultBallisticsLayer = (this.usedByRemotePlayer ? pelsara_GlobalVariables.Layer_Ballistics : pelsara_Main_Game.layerWeapon);
        if (this.laserPointer != null)
        {
            this.laserPointer.gameObject.SetActive(!isRemotePlayer);
        }
        if (this.vrWeaponBlocker != null)
        {
            this.vrWeaponBlocker.SetActive(!isRemotePlayer);
        }
        if (this.muzzleFlashScript != null)
        {
            this.muzzleFlashScript.Set_Layer(this.defaultBallisticsLayer);
            // The muzzle light stays on except for a remote weapon in VR mode on hardware not
            // flagged as high-end.
            this.muzzleFlashScript.Set_Light_Status(!isRemotePlayer || !pelsara_Variables.vrMode || pelsara_GlobalVariables.isHighEndHardware);
            this.muzzleFlashScript.scale = (isRemotePlayer ? (this.muzzleFlashScript.baseScale * 2f) : (this.muzzleFlashScript.baseScale));
        }
        this.playerOnlineIndex = onlineIndex;
        this.playerTeamID = teamID;
        // A remote automatic weapon gets a tracer on every second shot (value 1); otherwise the
        // data's spacing is kept.
        this.roundsBeforeTracer = (byte)(isRemotePlayer ? (this.automatic ? 1 : this.roundsBeforeTracer) : this.roundsBeforeTracer);
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Set_Remote_Player_Status(isRemotePlayer, onlineIndex, teamID, weaponIndex);
        }
        if (this.usedByRemotePlayer)
        {
            // For example, a max distance of 50 is stored as 2500.
            this.weaponSoundmaxDistanceSqr = this.mainAudio.maxDistance;
            this.weaponSoundmaxDistanceSqr *= this.weaponSoundmaxDistanceSqr;
        }
    }

    /// <summary>
    /// Hands the weapon over to remote-style control, so Update no longer reads local input. It
    /// also cancels any reload and hides the local-only visuals on this weapon and its attached
    /// weapons.
    /// </summary>
    public virtual void Player_No_Longer_Using_Mounted_Weapon()
    {
        this.usedByRemotePlayer = true;
        this.triggerPulled = false;
        if (this.currentReloadTime > 0f)
        {
            this.Stop_Reloading();
        }
        if (this.laserPointer != null)
        {
            this.laserPointer.gameObject.SetActive(false);
        }
        if (this.vrWeaponBlocker != null)
        {
            this.vrWeaponBlocker.SetActive(false);
        }
        if (this.muzzleFlashScript != null)
        {
            this.muzzleFlashScript.Set_Light_Status(false);
        }
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Player_No_Longer_Using_Mounted_Weapon();
        }
    }

    /// <summary>
    /// Binds the local player and hand flags, resets accuracy loss and releases the trigger, then
    /// repeats for attached weapons.
    /// </summary>
    public virtual void Set_Main_Player_Script(pelsara_MainPlayer_Player mp, bool isHeldWithPrimaryHand, bool isHeldWithSecondaryHand, byte weaponIndex)
    {
        this.triggerPulled = false;
        this.weaponID = weaponIndex;
        this.mainPlayer = mp;
        this.heldInPrimaryHand = isHeldWithPrimaryHand;
        this.heldInSecondaryHand = isHeldWithSecondaryHand;
        this.accuracyDegradationTimer = 0f;
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Set_Main_Player_Script(mp, isHeldWithPrimaryHand, isHeldWithSecondaryHand, weaponIndex);
        }
    }

    public void Set_Hands_Status(bool isHeldWithPrimaryHand, bool isHeldWithSecondaryHand)
    {
        this.heldInPrimaryHand = isHeldWithPrimaryHand;
        this.heldInSecondaryHand = isHeldWithSecondaryHand;
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Set_Hands_Status(isHeldWithPrimaryHand, isHeldWithSecondaryHand);
        }
    }

    public void Set_Remote_Player_Script(pelsara_Player_Remote rp)
    {
        this.remotePlayer = rp;
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Set_Remote_Player_Script(rp);
        }
    }

    public void Set_Photon_View(PhotonView mainView)
    {
        this.pView = mainView;
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Set_Photon_View(mainView);
        }
    }

    /// <summary>
    /// Receives the remote firing status; while true, the remote branch of Update keeps firing at
    /// the cooldown rate.
    /// </summary>
    public void Receive_Player_Firing_Status(bool status)
    {
        this.triggerPulled = status;
    }

    /// <summary>
    /// Semi-automatic remote shots bypass the cooldown and fire immediately.
    /// </summary>
    public void Receive_Player_Fired_One_Shot()
    {
        this.Fire_Projectile();
    }

    public void Set_Projectile_Spawn_To_New_Parent(Transform newTransform)
    {
        if (this.changeProjectileSpawnForFlatMode)
        {
            this.transformProjectileSpawn = newTransform;
        }
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Set_Projectile_Spawn_To_New_Parent(newTransform);
        }
    }

    public void Update_Scope_Position()
    {
    }

    public virtual bool Set_HUD_Ammo_String()
    {
        return true;
    }

    /// <summary>
    /// Disabling only blocks new local trigger presses through the check in Update.
    /// </summary>
    public void Disable_Gun(bool isDisabled)
    {
        this.disabled = isDisabled;
        for (byte b = 0; b < this.numAttachedWeapons; b += 1)
        {
            this.attachedWeapons[(int)b].Disable_Gun(isDisabled);
        }
    }

    private void Process_Weapon_Spread()
    {
    }

    public virtual void Set_Gun_Velocity(Vector3 velocity)
    {
        this.gunVelocity = velocity;
    }

    /// <summary>
    /// Plays the unwield sound when one is set.
    /// </summary>
    public virtual void Put_Weapon_Into_Inventory(int inventoryIndex)
    {
        if (this.weaponItem.soundUnwield != null)
        {
            this.mainAudio.PlayOneShot(this.weaponItem.soundUnwield);
        }
    }

    /// <summary>
    /// With unlimited ammo, the stored count is left unchanged.
    /// </summary>
    public virtual void Retrieve_Weapon_From_Inventory(int ammoCount)
    {
        if (this.weaponItem.soundWield != null)
        {
            this.mainAudio.PlayOneShot(this.weaponItem.soundWield);
        }
        if (this.unlimitedAmmo)
        {
            ammoCount = 1;
            return;
        }
        this.Set_Ammo_Count_In_Weapon(ammoCount);
    }

    /// <summary>
    /// Tops the clip up to the capacity in the weapon data. For example, a capacity of 30 with 7
    /// rounds left adds 23; a full or overfull clip is unchanged, as is an unlimited-ammo weapon.
    /// </summary>
    public virtual void Load_Full_Ammo_Clip_Into_Weapon()
    {
        if (!this.unlimitedAmmo)
        {
            int missingRounds = this.weaponItem.ammoClip.capacity - this.ammoCount;
            if (missingRounds > 0)
            {
                this.ammoCount += missingRounds;
                return;
            }
        }
    }

    public int Get_Current_Weapon_Ammo_Count_In_Inventory()
    {
        return 100;
    }

    public int Get_Current_Weapon_Ammo_Clip_Capacity()
    {
        return this.weaponItem.ammoClip.capacity;
    }

    /// <summary>
    /// Stores the amount as given, with no clamping to capacity.
    /// </summary>
    public void Set_Ammo_Count_In_Weapon(int amount)
    {
        this.ammoCount = amount;
    }

    public virtual void Hide_Muzzle_Flash()
    {
        if (this.muzzleFlashScript != null)
        {
            this.muzzleFlashScript.Hide_Flash();
        }
    }

    /// <summary>
    /// Reload shells get only the base sideways speed, with no random linear spread. Their layer
    /// uses the same local/remote rule as defaultBallisticsLayer.
    /// </summary>
    public void Eject_Shell_On_Reload()
    {
        this.mainWeaponManager.Create_Ejected_Shell(this.ejectedShellReloadPrefabId, this.transformShellEject.right * this.shellSpeed, this.usedByRemotePlayer ? pelsara_GlobalVariables.Layer_Ballistics : pelsara_Main_Game.layerWeapon, this.transformShellEject, Vector3.up * UnityEngine.Random.Range(this.currentShellRandomAngularMin, this.currentShellRandomAngularMax));
    }

    /// <summary>
    /// Sets the mounted weapon's starting ammo directly, with no limit to capacity.
    /// </summary>
    public virtual void Set_Starting_Ammo_For_Weapon_Mounted_Weapon(int startingAmmoCount)
    {
        this.ammoCount = startingAmmoCount;
    }

    public virtual void Player_Drops_Weapon_On_Death()
    {
    }
}
