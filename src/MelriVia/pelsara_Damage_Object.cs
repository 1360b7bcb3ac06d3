/*
 * Tracks health for one damageable part, filtering each hit by invincibility, team and the damage
 * types it accepts before subtracting it. When health reaches zero it reports the kill through a
 * callback, then hides, removes or keeps the object according to its death action. It also shares
 * its damaged state with a parent handler reached through mainForwarder, which must be assigned
 * before any damage, reset or set call.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_Damage_Object : MonoBehaviour
	{
		[System.NonSerialized]
		public bool invincible = false;
		[System.NonSerialized]
		public bool allowTeamDamage = false;
		[System.NonSerialized]
		public bool isDamaged = false;
		public pelsara_Damage.Destroyed_Action actionOnDeath = pelsara_Damage.Destroyed_Action.DoNothing;
		public float maxHealth;
		[System.NonSerialized]
		public float currentHealth;
		public pelsara_Variables.Damage_Type[] damageReceived;
		[System.NonSerialized]
		public int teamID = 0;
		[System.NonSerialized]
		public int numDamageTypes = 0;
		[System.NonSerialized]
		public int onlinePlayerIndex = -1;

		public delegate void killed(int playerID, int teamID, pelsara_Variables.Damage_Type damageType, int damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType);
		public killed reportObjectDestroyed = null;
		
		public pelsara_Damage.CB_Damage_Occured_Event event_Damage_Received;
		public pelsara_Damage_Forwarder mainForwarder = null;

		private void Awake()
		{
			numDamageTypes = damageReceived.Length;
			currentHealth = maxHealth;
		}

		public void Apply_Damage(float damage, pelsara_Variables.Damage_Type damageType, int sourcePlayerIndex, int damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType, int sourceTeamID)
		{
			if (invincible || currentHealth <= 0)
			{
				return;
			}

			// A same-team hit is dropped unless the team is free-for-all, team damage is allowed,
			// or the local online player caused it.
			if (teamID == sourceTeamID && teamID != pelsara_Variables.teamFFA && !allowTeamDamage
			    && sourcePlayerIndex != pelsara_Variables.localPlayerOnlineIndex)
			{
				return;
			}

			// Only damage types listed in damageReceived are applied, so an unlisted type leaves
			// health unchanged.
			for (int a = 0; a < numDamageTypes; a++)
			{
				if (damageReceived[a] == damageType)
				{
					Apply_Direct_Damage(damage, sourcePlayerIndex, sourceTeamID, damageType, damageInstrumentIndex, colliderType);
					return;
				}
			}
		}

		public void Apply_Direct_Damage(float damage, int playerIndex, int teamID, pelsara_Variables.Damage_Type damageType, int damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType)
		{
			isDamaged = true;
			mainForwarder.mainDamageHandler.isDamaged = true;
			currentHealth -= damage;

			// Health can go below zero. For example, 10 minus 25 gives -15, and later Apply_Damage
			// calls then stop at the first check.
			if (currentHealth <= 0)
			{
				// The kill is reported before the death action runs, so listeners see the object
				// before it is hidden or removed.
				if (reportObjectDestroyed != null)
				{
					reportObjectDestroyed(playerIndex, teamID, damageType, damageInstrumentIndex, colliderType);
				}
				Handle_Object_Destroyed();
			}

			// This event also fires on a lethal hit, and it passes the raw damage rather than the
			// remaining health.
			if (event_Damage_Received != null)
			{
				event_Damage_Received(damage);
			}
		}

		private void Handle_Object_Destroyed()
		{
			switch (actionOnDeath)
			{
				case pelsara_Damage.Destroyed_Action.DoNothing:
					break;

				case pelsara_Damage.Destroyed_Action.Hide:
					gameObject.SetActive(false);
					break;

				case pelsara_Damage.Destroyed_Action.Remove:
					Destroy(gameObject);
					break;
			}
		}

		public void Reset_Damage()
		{
			isDamaged = false;
			currentHealth = maxHealth;
			mainForwarder.mainDamageHandler.Child_Object_Repaired();
		}
		
		public void Set_Destroyed()
		{
			isDamaged = true;
			currentHealth = 0;
			mainForwarder.mainDamageHandler.isDamaged = true;
		}

		public void Set_Damage(float damage)
		{
			// The argument becomes the new health rather than being subtracted. With maxHealth
			// 100, passing 40 sets health to 40 and marks the object damaged, while passing 100 or
			// more counts as repaired.
			isDamaged = damage < maxHealth
				? true
				: false;

			currentHealth = damage;

			if (isDamaged)
			{
				mainForwarder.mainDamageHandler.isDamaged = true;
			}
			else
			{
				mainForwarder.mainDamageHandler.Child_Object_Repaired();
			}
		}

		public void Set_ID(int id)
		{
			mainForwarder.objectID = id;
		}
	}
}
