/*
 * Declares the shared damage vocabulary: what to do when something is destroyed, which kind of
 * collider was hit, and which kind of object took damage. It also holds static delegates for
 * damage notifications and an online flag.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_Damage : MonoBehaviour
	{
		public enum Destroyed_Action
		{
			DoNothing,
			Hide,
			Remove,
		}

		public enum damgeColliderType
		{
			normal,
			headshot,
			armor
		}

		public enum damgeObjectType
		{
			player,
			vehicle,
			structure,
		}

		public delegate void CB_Main_Player_Damaged_Event(int playerIndex, int teamID);
		/// <summary>
		/// Static delegate fields start out null, so invoking one before anything subscribes throws
		/// NullReferenceException.
		/// </summary>
		public static CB_Main_Player_Damaged_Event event_mainPlayerDamaged;
		
		public delegate void CB_Damage_Event();
		public static CB_Damage_Event event_mainPlayerHitEnemy;
		public static CB_Damage_Event event_mainPlayerHitTeammate;
		
		public delegate void CB_Damage_Occured_Event(float amount);
		public delegate void CB_Impact_Occured_Event(Vector3 position, Vector3 hitNormal);

		public static bool online = false;
	}
}
