/*
 * Sends damage through Photon RPCs to the owner of mainPhotonView, choosing a compact or a full
 * encoding by amount. Amounts up to 25.5 travel as a byte holding damage × 10, which keeps one
 * decimal place. Larger amounts travel as a float under an RPC name ending in "High". The damage
 * type, the instrument index and any object ID are each cast to a byte.
 */
using Photon.Pun;

namespace MelriVia
{
	public class pelsara_g_Damage_MP_Photon : pelsara_g_Damage_MP
	{
		/// <summary>
		/// mainPhotonView must be assigned before any Send call, because every method uses it to
		/// send the RPC and to find the owner.
		/// </summary>
		public PhotonView mainPhotonView = null;

		public override void Send_Damage(pelsara_Variables.Damage_Type damageType, float damage, int damageInstrumentIndex)
		{
			// The threshold is 25.5 because 25.5 × 10 = 255, the largest value a byte holds. For
			// example, 12.34 becomes 123 because the cast drops the fraction.
			if (damage <= 25.5f)
			{
				mainPhotonView.RPC("rpc_Receive_Damage_From_Remote_Player", mainPhotonView.Owner,
					(byte) damageType, (byte) (damage * 10), (byte) damageInstrumentIndex);
			}
			else
			{
				// Above the threshold the float is sent unscaled, under a separate RPC name, so
				// the receiving side can tell the two encodings apart.
				mainPhotonView.RPC("rpc_Receive_Damage_High_From_Remote_Player", mainPhotonView.Owner,
					(byte) damageType, damage, (byte) damageInstrumentIndex);
			}
		}

		/// <summary>
		/// The headshot path uses the same byte-or-float split, with its own pair of RPC names.
		/// </summary>
		public override void Send_Headshot_Damage(pelsara_Variables.Damage_Type damageType, float damage, int damageInstrumentIndex)
		{
			if (damage <= 25.5f)
			{
				mainPhotonView.RPC("rpc_Receive_Headshot_From_Remote_Player", mainPhotonView.Owner,
					(byte) damageType, (byte) (damage * 10), (byte) damageInstrumentIndex);
			}
			else
			{
				mainPhotonView.RPC("rpc_Receive_Headshot_High_From_Remote_Player", mainPhotonView.Owner,
					(byte) damageType, damage, (byte) damageInstrumentIndex);
			}
		}

		/// <summary>
		/// Here objectID is also cast to a byte, so object IDs must fall within 0–255 to arrive
		/// unchanged.
		/// </summary>
		public override void Send_Object_Damage(pelsara_Variables.Damage_Type damageType, float damage, int damageInstrumentIndex, int objectID)
		{
			if (damage <= 25.5f)
			{
				mainPhotonView.RPC("rpc_Receive_Damage_From_Remote_Player_For_Object", mainPhotonView.Owner,
					(byte) damageType, (byte) (damage * 10), (byte) damageInstrumentIndex, (byte) objectID);
			}
			else
			{
				mainPhotonView.RPC("rpc_Receive_Damage_High_From_Remote_Player_For_Object", mainPhotonView.Owner,
					(byte) damageType, damage, (byte) damageInstrumentIndex, (byte) objectID);
			}
		}

	}
}
