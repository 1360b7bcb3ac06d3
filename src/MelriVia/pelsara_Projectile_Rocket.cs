/*
 * Rocket that rides on its parent until fired, then flies at a fixed speed, optionally turning
 * toward a target. It explodes on the first solid contact or when its timer runs out. Fire works
 * only from the Ready state and sets the starting velocity along the forward axis. Every fixed
 * step writes that velocity into the rigidbody, and guidance bends it. Rocket_Explodes either
 * destroys the object or returns it to its parent, frozen and hidden, while Gameplay_Ended just
 * freezes it where it is.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace MelriVia
{
    public class pelsara_Projectile_Rocket : pelsara_Projectile
    {
        [System.NonSerialized] public pelsara_Projectile.Projectile_Status rocketStatus;
        public bool destroyOnExplosion;
        public Renderer[] mainRenders;

        public Rigidbody mainRigidbody;
        protected bool parentNullAtStart;
        [SerializeField]
        protected bool isGuided = false;
        protected float currentTime;
        protected Vector3 currentVelocity;
        protected Vector3 startingPosition;
        protected Quaternion startingRotation;
        protected Transform targetTransform;
        protected Transform originalParent;

        [System.NonSerialized]
        public float maxDistance;

        public float rocketSpeed = 20;
        public float guidanceSpeedDegPerSec = 90;

        [SerializeField]
        protected float timeBeforeExplodes = 3f;

        public AudioSource mainSound;
        public ParticleSystem mainParticles;

        protected override void Awake()
        {
            base.Awake();
            originalParent = mainTransform.parent;
            startingPosition = mainTransform.localPosition;
            startingRotation = mainTransform.localRotation;
            mainRigidbody.isKinematic = true;
            // Rocket_Explodes uses this to tell a rocket that started without a parent from one
            // whose parent was destroyed during flight.
            parentNullAtStart = originalParent == null;

            damage = mainAmmo.damage;
            damageType = mainAmmo.damageType;

            // Straight-line reach before the timer ends, e.g. 20 units per second for 3 seconds
            // gives 60.
            maxDistance = rocketSpeed * timeBeforeExplodes;

            // Paused here and restarted in Fire, so the trail plays only in flight.
            if (mainParticles != null) mainParticles.Pause();
        }

        [System.Serializable]
        public class Event_Explodes_Without_Contact : UnityEvent<Vector3> { };

        public Event_Explodes_Without_Contact onExplodesWithoutContact;        

        protected override void Update()
        {
            currentTime -= pelsara_Time.deltaTimeGamePlay;
            if (currentTime <= 0)
            {
                // The position is read before Rocket_Explodes, which may move the rocket back onto
                // its parent.
                if (onExplodesWithoutContact != null)
                    onExplodesWithoutContact.Invoke(mainTransform.position);

                Rocket_Explodes();

                return;
            }
        }

        /// <summary>
        /// A guided rocket turns at most guidanceSpeedDegPerSec times the step toward the target,
        /// e.g. 90 with a 0.02 step gives 1.8 degrees, and keeps rocketSpeed along its new forward
        /// axis. The velocity is rewritten from currentVelocity every step, so a change made to the
        /// rigidbody velocity elsewhere lasts one step at most.
        /// </summary>
        private void FixedUpdate()
        {
            if (isGuided && targetTransform != null)
            {
                mainTransform.rotation = Quaternion.RotateTowards(mainTransform.rotation, Quaternion.LookRotation(targetTransform.position - mainTransform.position), guidanceSpeedDegPerSec * pelsara_Time.deltaTimeGamePlay);
                currentVelocity = mainTransform.forward * rocketSpeed;
            }

            mainRigidbody.velocity = currentVelocity;
        }

        private void OnDisable()
        {
            // A disabled rocket needs its status set to Ready again before Fire works.
            rocketStatus = pelsara_Projectile.Projectile_Status.Inactive;
        }

        //callback when something enters the attached collider
        private void OnTriggerEnter(Collider other)
        {
            if (other.isTrigger)
                return;

            Hit(other.gameObject);
            Rocket_Explodes();
        }

        public override void Fire()
        {
            // Only a Ready rocket fires; repeated calls during flight do nothing.
            if (rocketStatus != pelsara_Projectile.Projectile_Status.Ready)
                return;

            base.Fire();

            mainTransform.parent = null;
            mainRigidbody.isKinematic = false;
            rocketStatus = pelsara_Projectile.Projectile_Status.Fired;
            currentTime = timeBeforeExplodes;
            // Fixed from the facing at fire time; without guidance it never changes during flight.
            currentVelocity = mainTransform.forward * rocketSpeed;
            mainRigidbody.constraints = RigidbodyConstraints.None;
            if (mainSound != null) mainSound.Play();

            if (mainParticles != null)
            {
                // Stop and then Clear remove any particles left from the last flight before
                // playing again.
                mainParticles.Stop();
                mainParticles.Clear();
                mainParticles.Play();
            }

            mainCollider.enabled = true;

            if (mainRenders != null)
                for (int x = 0; x < mainRenders.Length; x++)
                    mainRenders[x].enabled = true;
        }

        private void Rocket_Explodes()
        {
            rocketStatus = pelsara_Projectile.Projectile_Status.Inactive;

            if (mainParticles != null) mainParticles.Stop();
            if (mainSound != null) mainSound.Stop();

            // Destroys when asked to, or when the rocket started with a parent that no longer
            // exists, since there is nothing to reattach to.
            if (destroyOnExplosion || (!parentNullAtStart && originalParent == null))
            {
                Destroy(gameObject);
            }
            else
            {
                mainTransform.parent = originalParent;
                mainTransform.localPosition = startingPosition;
                mainTransform.localRotation = startingRotation;
                mainRigidbody.isKinematic = true;
                mainRigidbody.velocity = Vector3.zero;
                mainRigidbody.angularVelocity = Vector3.zero;
                mainRigidbody.constraints = RigidbodyConstraints.FreezeAll;
                mainRigidbody.Sleep();
                mainProjectileScript.enabled = false;
                mainCollider.enabled = false;
                if (mainRenders != null)
                    for (int x = 0; x < mainRenders.Length; x++)
                        mainRenders[x].enabled = false;
            }
            
        }

        /// <summary>
        /// The value lasts only until the next FixedUpdate, which writes currentVelocity back.
        /// </summary>
        public void Set_Starting_Speed(Vector3 velocity)
        {
            mainRigidbody.velocity = velocity;
        }
        /// <summary>
        /// If called before Fire, Fire takes its heading from this new facing but uses rocketSpeed
        /// for the speed.
        /// </summary>
        public void Setup_From_Velocity_And_Position(Vector3 position, Vector3 velocity)
        {
            mainTransform.position = position;                        
            mainTransform.rotation = Quaternion.LookRotation(velocity);
            mainRigidbody.velocity = velocity;
        }
        public void Set_Target_For_Guidance(Transform transformToTarget)
        {
            // A null target turns guidance off.
            isGuided = transformToTarget != null;
            targetTransform = transformToTarget;
        }
        /// <summary>
        /// Freezes and silences the rocket where it is, without reattaching it or hiding its
        /// renderers.
        /// </summary>
        public void Gameplay_Ended()
        {
            rocketStatus = pelsara_Projectile.Projectile_Status.Inactive;

            if (mainParticles != null) mainParticles.Stop();
            if (mainSound != null) mainSound.Stop();

            mainRigidbody.isKinematic = true;
            mainRigidbody.velocity = Vector3.zero;
            mainRigidbody.angularVelocity = Vector3.zero;
            mainRigidbody.constraints = RigidbodyConstraints.FreezeAll;
            mainRigidbody.Sleep();
            mainProjectileScript.enabled = false;
            mainCollider.enabled = false;

        }
    }
}
