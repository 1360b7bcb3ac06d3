/*
 * Data-only component that holds a hit-zone type, a receiver reference, an object ID (default -1)
 * and a damage multiplier (default 1).
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_Damage_Forwarder : MonoBehaviour
	{
		public bool isDamageObject = false;
		public pelsara_Damage.damgeColliderType typeOfHit = pelsara_Damage.damgeColliderType.normal;
		public pelsara_Damage_Receiver mainDamageHandler = null;
		public int objectID = -1;
		public float damageMultiplier = 1;
	}
}
