/*
 * Projectile thrown as a physical body instead of cast as a ray. Start hides it. Fire gives it the
 * weapon's captured motion plus a small forward push. The first collision reports a hit and hides
 * it again.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Projectile_Slow_Moving : pelsara_Projectile
    {
        public Renderer[] meshObjects;
        public Collider[] colliders;
        public Rigidbody mainRB;        

        public float initialForce = 0.1f;        

        private void Start()
        {
            Set_Projectile_Status(false);
        }

        /// <summary>
        /// Replaces the base ray cast; it only clears the flag and disables the script, so Update
        /// stops running.
        /// </summary>
        protected override void Activate_Projectile()
        {
            activateProjectile = false;
            mainProjectileScript.enabled = false;
        }

        public override void Fire()
        {            
            base.Fire();            
            // Uses the weapon motion recorded by Set_Online_Shooter; without that call the body
            // starts from rest apart from the push.
            mainRB.velocity = initialVelocity;
            mainRB.angularVelocity = initialAngularVelocity;
            mainRB.isKinematic = false;
            mainRB.AddForce(mainTransform.forward * initialForce);
            mainRB.MovePosition(mainTransform.position);
            Set_Projectile_Status(true);
        }

        private void OnCollisionEnter(Collision collision)
        {
            // The body stays where it collided, hidden and kinematic, until it is fired again.
            Hit(collision.collider.gameObject);
            Set_Projectile_Status(false);
            mainProjectileScript.enabled = false;
        }

        void Set_Projectile_Status(bool isActive)
        {
            int counter = 0;
            for (; counter < colliders.Length; counter++)
            {
                colliders[counter].enabled = isActive;
            }
            counter = 0;
            for (; counter < meshObjects.Length; counter++)
            {
                meshObjects[counter].enabled = isActive;
            }

            mainRB.isKinematic = !isActive;
        }
    }
}
