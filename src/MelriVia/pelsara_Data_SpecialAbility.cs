using UnityEngine;
//top-root namespace
namespace MelriVia
{
    public class pelsara_Data_SpecialAbility : ScriptableObject
    {
        //other
        public string abilityName;
        public string description;
        //icon
        public Sprite icon;
        //enum
        public Ability_ID id;
        //audio
        public AudioClip audioStart;
        public AudioClip audioEnd;
        //stuff
        public int maxCount = 5;
        public float duration = 10.0f;
        public float timeToEarn = 45.0f;
        //ability ids
        //IMPORTANT, If you add more abilities here, also add their images in pelsara_HUD->  buildResources  and    powerUpIcons
        public enum Ability_ID
        {
            Extra_MachineGuns = 0,
            EMP,
            Speed_Boost,
            Rockets,
            Trade_Off,
            Radar,
            Rear_Gunner,
            Explosive_Rounds,
            Bombs,
            Smoke_Canister,
        }
    }
    public class pelsara_EMP_Blast : MonoBehaviour
    {
        //animation curve
        public AnimationCurve mainCurve;
        public float duration;
        public float timeBeforeFade;
        public Renderer mainRenderer;
        public Transform mainTransform;
        public Vector3 scale;
        public Vector2 textureTilingStart = new Vector2(3, 2);
        public Vector2 textureTilingEnd = new Vector2(3, 4);
        public AudioSource mainAudio;
        //color
        private Color mainColor = Color.white;
        //private variables
        pelsara_EMP_Blast instance;
        bool isRemotePlayer;
        int remotePlayerOnlineIndex;
        //time
        float currentTime;
        float invDuration;
        float invFade;
        float scaleForParentTransformScale;
        Material mainMaterial;
        void Awake()
        {
            //get instance
            instance = this;
            invDuration = 1f / duration;
            invFade = 1f / (duration - timeBeforeFade);
            instance.enabled = false;
            mainMaterial = mainRenderer.sharedMaterial;
            scaleForParentTransformScale = mainTransform.localScale.x;
            mainColor = mainMaterial.color;
        }
        void Update()
        {
            //animation curve (dont multiply the scale or the curve by 2, because the collider is visual is only scaled in local y axis)
            Vector3 currentScale = mainCurve.Evaluate(currentTime * invDuration) * scale;
            mainTransform.localScale = scaleForParentTransformScale * currentScale;
            //if needed do special collider check for remote players, currentscale is local transform scale of emp blast, so it does NOT take parents scale into account
            if (isRemotePlayer && pelsara_Vehicle_Airplane.instance != null)
            {
                //(could use colliders here instead, and dont even use this for local player)
                float distanceSqr = (mainTransform.position - pelsara_Vehicle_Airplane.instance.mainTransform.position).sqrMagnitude;
                //also take scale into account when applying damage (must be entire mesh to give damage)
                float halfAmount = currentScale.x * 0.5f;
                if (distanceSqr < halfAmount * halfAmount)
                {
                    pelsara_Vehicle_Airplane.instance.Hit_By_Emp_Blast(remotePlayerOnlineIndex);
                }
            }
            //time
            if ((currentTime += pelsara_Time.deltaTimeGamePlay) >= duration)
            {
                //switch-off when done
                mainRenderer.enabled = false;
                instance.enabled = false;
                return;
            }
            //textureoffset
            mainMaterial.mainTextureScale = Vector2.Lerp(textureTilingStart, textureTilingEnd, currentTime * invDuration);
            //fade
            if (currentTime > timeBeforeFade)
            {
                mainColor.a = (duration - currentTime) * invFade;
                mainMaterial.color = mainColor;
            }
        }
        //called by ability class script
        public void EMP_Blast(bool activatedByRemotePlayer, int onlineIndex)
        {
            remotePlayerOnlineIndex = onlineIndex;
            isRemotePlayer = activatedByRemotePlayer;
            currentTime = 0.0f;
            mainRenderer.enabled = true;
            instance.enabled = true;
            mainColor.a = 1.0f;
            mainMaterial.color = mainColor;
            mainMaterial.mainTextureScale = textureTilingStart;
            //start scaleing curve
            mainTransform.localScale = mainCurve.Evaluate(0.0f) * scale * scaleForParentTransformScale;
            //play audio for remote players only
            if (activatedByRemotePlayer)
            {
                mainAudio.Play();
            }
        }
    }
    public class pelsara_Explosion_Pool_Item : MonoBehaviour
    {
        public ParticleSystem mainParticles;
        public Transform mainTransform;
        public AudioSource mainSound;
        void Awake()
        {
            mainTransform = transform;
            mainParticles.Stop();
        }
        //called by pelsara_RCAC_MP
        public void Explosion_Starts(Vector3 position)
        {
            //set position, cant be child of pelsara_Projectile_MissileRocket, because af async physiclmovement, which may clip missile into vehicles and thus expload while in still in vehicle which sucks
            mainTransform.position = position;
            //explosion
            mainParticles.Play();
            //if sound on bullets, play sound here too
            if (mainSound != null)
            {
                mainSound.Play();
            }
        }
    }
    public class pelsara_Hit_Exploding_Round : MonoBehaviour
    {
        public Transform mainTransform;
        pelsara_Damage_Receiver curTargetScript;
        pelsara_Damage_Forwarder curTargetScriptForwarder;
        public void Rocket_Explodes(pelsara_Variables.Damage_Info damageRec)
        {
            //same as in pelsara_Damage->Projectile_Bullet_Hit_Object, but no headshot scans
            curTargetScript = damageRec.objectHit.GetComponent<pelsara_Damage_Receiver>();
            if (curTargetScript != null)
            {
                curTargetScript.Receive_Damage_Locally(damageRec.amount, damageRec.typeOfDamage, damageRec.onlinePlayerIndex, damageRec.team, damageRec.weaponID, pelsara_Damage.damgeColliderType.normal, -1);
                //if normal damage receiver, spawn explosion only for authority and sent over data to other clients (not in a normal ExplodingRound)
                if (pelsara_RCAC_MP.instance != null)
                {
                    pelsara_RCAC_MP.instance.Add_New_Explosion(mainTransform.position);
                }
            }
            else
            {
                curTargetScriptForwarder = damageRec.objectHit.GetComponent<pelsara_Damage_Forwarder>();
                if (curTargetScriptForwarder != null)
                {
                    curTargetScriptForwarder.mainDamageHandler.Receive_Damage_Locally(damageRec.amount,
                    damageRec.typeOfDamage, damageRec.onlinePlayerIndex, damageRec.team, damageRec.weaponID, curTargetScriptForwarder.typeOfHit, curTargetScriptForwarder.objectID);
                }
                //if forwarded damage receiver, spawn explosion for every client
                if (pelsara_RCAC_MP.instance != null)
                {
                    pelsara_RCAC_MP.instance.Add_New_Explosion(mainTransform.position);
                }
            }
        }
        public void Rocket_Explodes_Without_Contact(Vector3 position)
        {
            //if forwarded damage receiver, spawn explosion for every client
            if (pelsara_RCAC_MP.instance != null)
            {
                pelsara_RCAC_MP.instance.Add_New_Explosion(position);
            }
        }
    }
    public class pelsara_KillFeed_Item : MonoBehaviour
    {
        //shooter
        [SerializeField]
        TMPro.TextMeshProUGUI shooterText;
        [SerializeField]
        UnityEngine.UI.Image weaponImage;
        //head shot
        [SerializeField]
        UnityEngine.UI.Image headShotImage;
        bool headShotActive;
        //victim
        [SerializeField]
        TMPro.TextMeshProUGUI victimText;
        //icon player gets killed with
        [SerializeField]
        Sprite defaultWeaponIcon;
        float duration;
        float fadeStartTime;
        float alphaMultiplier = 1;
        float timer;
        Color tempColor;
        float tempFloat;
        Color shooterStartColor;
        Color weaponStartColor;
        Color victimStartColor;
        Color headShotStartColor;
        Vector3 shooterTextPosition;
        Vector3 weaponImagePosition;
        void Awake()
        {
            Set_KillFeed_Status(false);
            //get starting colors
            shooterStartColor = shooterText.color;
            weaponStartColor = weaponImage.color;
            victimStartColor = victimText.color;
            headShotStartColor = headShotImage.color;
            shooterTextPosition = shooterText.rectTransform.localPosition;
            weaponImagePosition = weaponImage.rectTransform.localPosition;
        }
        void Update()
        {
            //Fade kill icons
            if (timer < duration)
            {
                if (timer >= fadeStartTime)
                {
                    tempFloat = 1.0f - (timer - fadeStartTime) * alphaMultiplier;
                    tempFloat *= shooterStartColor.a;
                    tempColor = shooterText.color;
                    tempColor.a = tempFloat;
                    shooterText.color = tempColor;
                    tempColor = weaponImage.color;
                    tempColor.a = tempFloat;
                    weaponImage.color = tempColor;
                    tempColor = headShotImage.color;
                    tempColor.a = tempFloat;
                    headShotImage.color = tempColor;
                    tempColor = victimText.color;
                    tempColor.a = tempFloat;
                    victimText.color = tempColor;
                }
                timer += pelsara_GlobalVariables.deltaTime;
            }
            else
            {
                Set_KillFeed_Status(false);
            }
        }
        void OnDestroy()
        {
            shooterText.text = "";
            victimText.text = "";
            headShotImage = null;
            weaponImage = null;
        }
        //called by pelsara_HUD
        public void SetValues(string shooter, Sprite weaponIcon, string victim, bool isHeadshot, float durationTime)
        {
            shooterText.text = shooter;
            weaponImage.sprite = weaponIcon != null ? weaponIcon : defaultWeaponIcon;
            headShotActive = isHeadshot;
            victimText.text = victim;
            //must do this, so that the textbox resizes when the text changes
            victimText.ForceMeshUpdate(true, false);
            weaponImagePosition.x = (110.7f - victimText.textBounds.extents.x) * 2;
            shooterTextPosition.x = weaponImagePosition.x - 64;
            shooterText.rectTransform.localPosition = shooterTextPosition;
            weaponImage.rectTransform.localPosition = weaponImagePosition;
            headShotImage.rectTransform.localPosition = weaponImagePosition;
            weaponImage.color = weaponStartColor;
            headShotImage.color = headShotStartColor;
            headShotImage.enabled = isHeadshot;
            transform.SetAsLastSibling();
            Set_KillFeed_Status(true);
            timer = 0;
            duration = durationTime;
            fadeStartTime = 0.8f * durationTime;
            alphaMultiplier = 1f / (duration - fadeStartTime);
            shooterText.color = shooterStartColor;
            victimText.color = victimStartColor;
        }
        public void Set_KillFeed_Status(bool active)
        {
            shooterText.enabled = active;
            weaponImage.enabled = active;
            victimText.enabled = active;
            headShotImage.enabled = active && headShotActive;
            enabled = active;
        }
    }
    public class pelsara_MP_Remote_Plane_BulletHit : MonoBehaviour
    {
        public AudioSource mainAudio;
        public AudioClip[] soundClips;
        public float[] clipVolumes;
        int lastHit;
        //a remote player has hit this player with a bullet -> play sound & anmation when object is active
        public void Play_Hit()
        {
            if (!mainAudio.isPlaying)
            {
                //play other hit sound
                int rand = Random.Range(0, soundClips.Length);
                //same hit twice -> +1 or 0 end of range
                rand = (rand != lastHit) ? rand : ((++rand < soundClips.Length) ? rand : 0);
                mainAudio.PlayOneShot(soundClips[rand], clipVolumes[rand] * pelsara_GlobalVariables.volumeSound);
                lastHit = rand;
            }
        }
    }
    public class pelsara_Projectile_ExplodingRound : pelsara_Projectile
    {
        [System.Serializable]
        public class Event_Explodes_Without_Contact : UnityEngine.Events.UnityEvent<Vector3> { };
        public Rigidbody mainRigidbody;
        public LineRenderer mainLine;
        public Event_Explodes_Without_Contact onExplodesWithoutContact;
        protected float currentTime;
        public float timeBeforeDetonations = 1.5f;
        public float length = 3.0f;
        public float speed = 30;
        protected Vector3 startingPosition;
        protected Vector3 lengthVector;
        protected Quaternion startingRotation;
        protected Transform originalParent;
        public pelsara_Projectile_Trigger mainTrigger;
        protected override void Awake()
        {
            base.Awake();
            originalParent = mainTransform.parent;
            startingPosition = mainTransform.localPosition;
            startingRotation = mainTransform.localRotation;
            mainRigidbody.isKinematic = true;
        }
        protected override void Update()
        {
            //time
            if ((currentTime -= pelsara_Time.deltaTimeGamePlay) <= 0.0f)
            {
                //event (for rcac multiplayer)
                if (onExplodesWithoutContact != null)
                {
                    onExplodesWithoutContact.Invoke(mainTransform.position);
                }
                Projectile_Explodes();
            }
            else
            {
                mainLine.SetPosition(0, mainTransform.position);
                mainLine.SetPosition(1, mainTransform.position + lengthVector);
            }
        }
        //called by pelsara_Gunnr
        public override void Fire()
        {
            base.Fire();
            currentTime = timeBeforeDetonations;
            mainRigidbody.constraints = RigidbodyConstraints.None;
            mainTransform.parent = null;
            mainRigidbody.isKinematic = false;
            mainLine.enabled = true;
            //enable collider to shoot other players
            mainCollider.enabled = true;
            if (mainTrigger != null)
            {
                mainTrigger.mainCollider.enabled = true;
            }
            lengthVector = mainTransform.forward * length;
            mainRigidbody.velocity = initialVelocity + mainTransform.forward * speed;
        }
        //called by gunner & collider script, detect shooting players, this script will be located somewhere inside a player where there has nothing it can hit (e.g. CemterMass) 
        void OnTriggerEnter(Collider other)
        {
            if (other.isTrigger)
            {
                return;
            }
            Hit(other.gameObject);
            Projectile_Explodes();
        }
        public void Detonate(Collider other)
        {
            OnTriggerEnter(other);
        }
        void Projectile_Explodes()
        {
            //return our trail to pool
            mainTransform.parent = originalParent;
            mainTransform.localPosition = startingPosition;
            mainTransform.localRotation = startingRotation;
            //reset physics
            mainRigidbody.isKinematic = true;
            mainRigidbody.velocity = Vector3.zero;
            mainRigidbody.angularVelocity = Vector3.zero;
            mainRigidbody.constraints = RigidbodyConstraints.FreezeAll;
            mainRigidbody.Sleep();
            mainProjectileScript.enabled = false;
            mainCollider.enabled = false;
            mainLine.enabled = false;
            if (mainTrigger != null)
            {
                mainTrigger.mainCollider.enabled = false;
            }
        }
    }
}
