/*
 * Applies a rocket's hit to whatever it struck, or spawns an explosion effect when there is
 * nothing to damage. Rocket_Explodes tries a damage receiver on the hit object first, then a
 * forwarder, and falls back to the explosion only when neither exists.
 * Rocket_Explodes_Without_Contact goes straight to the explosion at a position the caller gives.
 */
using UnityEngine;

namespace MelriVia {
  public class pelsara_Rocket_Hit : MonoBehaviour {
    public Transform mainTransform;

    private pelsara_Damage_Receiver curTargetScript;
    private pelsara_Damage_Forwarder curTargetScriptForwarder;

    public void Rocket_Explodes(pelsara_Variables.Damage_Info damageRec) {
      if ((curTargetScript = damageRec.objectHit.GetComponent<pelsara_Damage_Receiver>()) != null) {
        // Direct hits pass the normal collider type and -1 as object ID, because no forwarder is
        // there to supply them.
        curTargetScript.Receive_Damage_Locally(damageRec.amount, damageRec.typeOfDamage, damageRec.onlinePlayerIndex,
                                               damageRec.team, damageRec.weaponID, pelsara_Damage.damgeColliderType.normal,
                                               -1);
        return;
      }

      if ((curTargetScriptForwarder = damageRec.objectHit.GetComponent<pelsara_Damage_Forwarder>()) != null) {
        curTargetScriptForwarder.mainDamageHandler.Receive_Damage_Locally(damageRec.amount, damageRec.typeOfDamage, 
          damageRec.onlinePlayerIndex, damageRec.team, damageRec.weaponID, curTargetScriptForwarder.typeOfHit,
                                                  curTargetScriptForwarder.objectID);
        return;
      }

      if (pelsara_RCAC_MP.instance != null) {
        // The fallback explosion is placed at this rocket's own transform, not at the hit object.
        pelsara_RCAC_MP.instance.Add_New_Explosion(mainTransform.position);
      }
    }

    public void Rocket_Explodes_Without_Contact(Vector3 position) {
      if (pelsara_RCAC_MP.instance != null) {
        pelsara_RCAC_MP.instance.Add_New_Explosion(position);
      }
    }
  }
}
