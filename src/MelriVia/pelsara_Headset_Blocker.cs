/*
 * While a collider stays inside this trigger, flags the VR gun as being inside geometry.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Headset_Blocker : MonoBehaviour
    {
        public int layerToIgnore;
        public Collider mainCollider;

        private void Start()
        {

        }

        private void OnTriggerStay(Collider other)
        {
            // Layer is compared as a single layer index, not a mask; triggers and that one layer
            // are skipped.
            if (other.isTrigger == true || other.gameObject.layer == layerToIgnore)
                return;
            else
            {
                pelsara_Variables.vrGunInGeometry = true;
                // Restarted on every stay callback, so the timer keeps being reset to 0.1 s for as
                // long as contact lasts.
                pelsara_Variables.vrGunBlockingTimer = 0.1f;
            }
        }
    }
}
