/*
 * Base for weapon input components: points at the weapon it drives, clears that weapon's queued
 * trigger and reload requests whenever it raises its reset event, and on an editor reset fills
 * mainWeapon from child objects.
 */
using UnityEngine;

namespace MelriVia {
    public class pelsara_Weapon_Input : MonoBehaviour {

        public pelsara_Weapon mainWeapon;

        protected virtual void Start() {
            mainWeapon.event_Reset_Occured += On_Reset;
        }

        protected virtual void OnDestroy() {
            mainWeapon.event_Reset_Occured -= On_Reset;
        }

        public virtual void On_Reset() {
            mainWeapon.localPlayerTriggerPressReceived   = false;
            mainWeapon.localPlayerReloadReceived         = false;
        }

        void Reset() {
            if (mainWeapon == null) mainWeapon = gameObject.GetComponentInChildren<pelsara_Weapon>();
        }
    }
   
}
