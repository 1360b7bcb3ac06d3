/*
 * Moves a pooled line tracer forward in fixed steps and hides it when its lifetime runs out or a
 * ray finds an obstacle. The weapon manager calls Init_Tracer once after spawning it. For each
 * shot, the manager calls Set_Position to aim and reset it, may call Set_Velocity and
 * Ignore_LayerMask, and calls Set_Range to start it. PELSARA_Fixed_Update is called from the
 * manager's FixedUpdate, not by Unity. A lifetime of zero or less marks the tracer as idle, and
 * the step then does nothing.
 */
using UnityEngine;
using MelriVia;


namespace MelriVia
{
    /// <summary>
    /// Tracer control script (line tracer)
    /// </summary>
    public class pelsara_Weapon_Tracer : MonoBehaviour
    {
        //Variables:

        public float lifeTime = 1f; //The maximum lifetime of the tracer.
        public float baseVelocity = 150f; //The base speed of the tracer
        public Transform mainTransform; //The current transform
        public LineRenderer mainLine; //The line renderer.
        public Collider mainCollider; //reference to the hitscan collider, if used

        public float startDistanceOffset = -1.5f;
        public float length = 3f;

        /// <summary>
        /// Cached so that Set_Range can multiply instead of divide.
        /// </summary>
        private float inverseBaseVelocity;

        
        private float currentVelocity;
        private Vector3 currentPosition;
        private Vector3 velocityVector = Vector3.zero;
        private Vector3 direction;
        private Vector3 lengthVector;
        private RaycastHit rayHit;

        /// <summary>
        /// Mask for the current shot: Set_Position resets it to startMask, and Ignore_LayerMask can
        /// then narrow it.
        /// </summary>
        private LayerMask mainMask;
        private LayerMask startMask;


        public void PELSARA_Fixed_Update()
        {
            if (lifeTime > 0f)
            {
                lifeTime -= pelsara_Time.fixedDeltaTimeGamePlay;
                if (lifeTime <= 0f)
                {
                    Set_Tracer_Status(false);
                    return;
                }
                else
                {

                    //Cast ray:
                    if (Physics.Raycast(currentPosition, direction, out rayHit, currentVelocity * pelsara_Time.fixedDeltaTimeGamePlay, mainMask, QueryTriggerInteraction.Collide))
                    {
                        // Trigger colliders are reported too; a hit on the bullet-whiz layer is
                        // passed through, while any other hit ends the tracer.
                        if (rayHit.collider.gameObject.layer != pelsara_Weapons.layerBulletWhiz)
                        {
                            //Obstacle in the way...
                            Set_Tracer_Status(false);
                            lifeTime = 0f;
                            return;
                        }
                    }

                    currentPosition += velocityVector * pelsara_Time.fixedDeltaTimeGamePlay;
                    mainLine.SetPosition(0, currentPosition);
                    mainLine.SetPosition(1, currentPosition + lengthVector);

                }
            }           
        }

        public void Init_Tracer()
        {
            Set_Tracer_Status(false);

            inverseBaseVelocity = 1f / baseVelocity;
            lifeTime = 0f;

            // Reads the manager's instance, so this has to run after the manager's Awake has set
            // it, as Init_Pools does.
            startMask = pelsara_Weapon_Manager.instance.layerMask_Main | pelsara_Weapon_Manager.instance.layerMask_BulletWhiz | pelsara_Weapon_Manager.instance.layerMask_Ballistics;
        }

        public void Set_Position(Transform newPosition)
        {
            currentPosition = newPosition.position;
            direction = newPosition.forward;
            lengthVector = direction * length;
            velocityVector = direction * baseVelocity;

            currentVelocity = baseVelocity;
            mainMask = startMask;

            mainLine.SetPosition(0, currentPosition);
            mainLine.SetPosition(1, currentPosition + lengthVector);
        }

        public void Set_Range(float distance)
        {
            // For example, with baseVelocity 150 and distance 300, lifeTime becomes 2 seconds.
            lifeTime = distance * inverseBaseVelocity;
            Set_Tracer_Status(true);
        }

        public void Set_Velocity(Vector3 velocity)
        {
            // The speed only lengthens the per-step ray, while the added vector changes both the
            // speed and the direction of each position step.
            currentVelocity = baseVelocity + velocity.magnitude;
            velocityVector += velocity;
        }

        public void Ignore_LayerMask(LayerMask maskToIgnore)
        {
            // Clears the given bits; for example, mainMask 0b111 with maskToIgnore 0b010 gives
            // 0b101, which lasts until the next Set_Position.
            mainMask = mainMask & ~maskToIgnore;
        }

        private void Set_Tracer_Status(bool isActive)
        {
            mainLine.enabled = isActive;

            if (mainCollider != null)
                mainCollider.enabled = isActive;
        }
    }
}
