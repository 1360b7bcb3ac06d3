/*
 * Passes a projectile hit's damage to the object that was hit. If the object has a damage
 * receiver, the receiver takes the damage directly as the normal collider type with object ID -1.
 * Otherwise a damage forwarder sends it to its main handler with the forwarder's own hit type and
 * object ID. An object with neither component takes no damage.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_g_Projectile_Damage : MonoBehaviour
	{
		//Private variables used to store damage script if it extists on collider - often used with nested colliders
		private pelsara_Damage_Receiver curTargetScript;
		private pelsara_Damage_Forwarder curTargetScriptForwarder;

		public virtual void Receive_Damage_From_Projectile(pelsara_Variables.Damage_Info damageRec)
		{
			if ((curTargetScript = damageRec.objectHit.GetComponent<pelsara_Damage_Receiver>()) != null)
			{
				curTargetScript.Receive_Damage_Locally(damageRec.amount, damageRec.typeOfDamage, damageRec.onlinePlayerIndex, damageRec.team, damageRec.weaponID, pelsara_Damage.damgeColliderType.normal, -1);
			}
			else if ((curTargetScriptForwarder = damageRec.objectHit.GetComponent<pelsara_Damage_Forwarder>()) != null)
			{
				curTargetScriptForwarder.mainDamageHandler.Receive_Damage_Locally(damageRec.amount, damageRec.typeOfDamage, damageRec.onlinePlayerIndex, damageRec.team, damageRec.weaponID, curTargetScriptForwarder.typeOfHit, curTargetScriptForwarder.objectID);
			}
		}
	}
}
