/*
 * Physical bomb that sits on its parent until fired, then flies freely under the rigidbody. It
 * explodes on the first solid contact or when its timer ends. Awake records the parent and local
 * pose. Fire works only from the Ready state; it detaches the bomb, shows it and starts the timer.
 * Bomb_Explodes either destroys the object or puts it back on its parent, frozen and hidden, so it
 * can be reused.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace MelriVia
{
    public class pelsara_Projectile_Bomb : pelsara_Projectile
    {
        [System.NonSerialized]
        public pelsara_Projectile.Projectile_Status bombStatus;
        public bool destroyOnExplosion;
        public Rigidbody mainRigidbody;
        protected bool parentNullAtStart;
        protected float currentTime;
        protected Vector3 currentVelocity;
        protected Vector3 startingPosition;
        protected Quaternion startingRotation;
        protected Transform targetTransform;
        protected Transform originalParent;
        public Renderer[] mainRenders;
        public float rotationDegPerSec = 90;

        [SerializeField]
        protected float timeBeforeExplodes = 3f;

        public AudioSource mainSound;

        [System.Serializable]
        public class Event_Explodes_Without_Contact : UnityEvent<Vector3> { };

        protected override void Awake()
        {
            base.Awake();
            originalParent = mainTransform.parent;
            startingPosition = mainTransform.localPosition;
            startingRotation = mainTransform.localRotation;
            mainRigidbody.isKinematic = true;
            // Lets Bomb_Explodes tell a bomb that never had a parent from one whose parent has
            // since been destroyed.
            parentNullAtStart = originalParent == null;

            // Taken from the ammo item at wake; a later Set_Online_Shooter call replaces these
            // values.
            damage = mainAmmo.damage;
            damageType = mainAmmo.damageType;
        }

        protected override void Update()
        {
            // Counts down in gameplay time; at zero or below the bomb explodes without reporting
            // any damage.
            currentTime -= pelsara_Time.deltaTimeGamePlay;
            if (currentTime <= 0)
            {
                Bomb_Explodes();
            }
            
        }

        /// <summary>
        /// The turn per step is capped at rotationDegPerSec times the step, e.g. 90 with a 0.02
        /// step gives 1.8 degrees, so the nose follows the arc gradually.
        /// </summary>
        private void FixedUpdate()
        {
            // Slowly turn the bomb towards the direction it is moving
            mainRigidbody.MoveRotation(Quaternion.RotateTowards(mainTransform.rotation, Quaternion.LookRotation(mainRigidbody.velocity), rotationDegPerSec * pelsara_Time.deltaTimeGamePlay));
        }

        private void OnDisable()
        {
            // Any disable drops the bomb to Inactive, so its status must be set to Ready again
            // before Fire will work.
            bombStatus = pelsara_Projectile.Projectile_Status.Inactive;
        }

        //callback when something enters the attached collider
        private void OnTriggerEnter(Collider other)
        { 
            if (other.isTrigger)
                return;

            // Damage is reported for the touched object before the bomb is reset or destroyed.
            Hit(other.gameObject);
            Bomb_Explodes();
        }

        public override void Fire()
        {
            // A bomb that is already fired or inactive ignores the call.
            if (bombStatus != pelsara_Projectile.Projectile_Status.Ready)
                return;

            base.Fire();

            // Detaching lets the bomb fly in world space; Bomb_Explodes reattaches it to
            // originalParent.
            mainTransform.parent = null;
            mainRigidbody.isKinematic = false;
            mainRigidbody.constraints = RigidbodyConstraints.None;
            bombStatus = pelsara_Projectile.Projectile_Status.Fired;
            currentTime = timeBeforeExplodes;
            if (mainRenders != null)
                for (int x = 0; x < mainRenders.Length; x++)
                    mainRenders[x].enabled = true;

            if (mainSound != null) mainSound.Play();

            mainCollider.enabled = true;
        }
        public void Set_Starting_Speed(Vector3 velocity)
        {
            mainRigidbody.velocity = velocity;
        }
        public void Setup_From_Velocity_And_Position(Vector3 position, Vector3 velocity)
        {
            mainTransform.position = position;
            mainTransform.rotation = Quaternion.LookRotation(velocity);
            mainRigidbody.velocity = velocity;
        }

        private void Bomb_Explodes()
        {
            bombStatus = pelsara_Projectile.Projectile_Status.Inactive;

            // Destroys when asked to, or when the bomb started with a parent that no longer
            // exists, since there is nothing to reattach to.
            if (destroyOnExplosion || (!parentNullAtStart && originalParent == null))
            {
                Destroy(gameObject);
            }
            else
            {
                // Restores the pose stored in Awake and freezes the body, so the bomb can be fired
                // again from the same place.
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
                if (mainSound != null) mainSound.Stop();
            }

        }

    }
}
