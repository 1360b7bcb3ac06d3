/*
 * Passes every collider that enters this trigger, triggers included and with no filtering, to the
 * onDetectedPlayer listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace MelriVia
{
    public class pelsara_Projectile_Trigger : MonoBehaviour
    {
        [System.Serializable]
        public class Trigger_Detected : UnityEvent<Collider> { };

        public Trigger_Detected onDetectedPlayer;

        public Collider mainCollider;
        
        private void OnTriggerEnter(Collider other)
        {
            onDetectedPlayer.Invoke(other);
        }
    }
}
