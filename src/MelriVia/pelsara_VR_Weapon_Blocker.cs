using UnityEngine;

namespace MelriVia
{
	public class pelsara_VR_Weapon_Blocker : MonoBehaviour
	{
		public int layerRemotePlayer;
		public int layerLocalPlayerBLocker;
		public Collider mainCollider;

		void OnTriggerStay(Collider other)
		{
			//Did we hit a vr collider? or something in a player, or one of our children/parents (we initial disabled these colliders in floor mode on the weapon).
			if ((other.isTrigger == true) || (other.transform.root.gameObject == this.transform.root.gameObject) ||
			   (other.gameObject.layer == layerRemotePlayer) ||
				(other.gameObject.layer == layerLocalPlayerBLocker))
				return;

			pelsara_Variables.vrGunInGeometry = true;
			pelsara_Variables.vrGunBlockingTimer = 0.100f;
		}
	}
}
