/*
 * Tracks the health and armor of one game object and decides what happens to each hit it receives.
 * Hits enter through the Receive_ methods. These filter by death, invincibility and team, and by
 * source when pelsara_Damage.online is set. Online hits on non-neutral objects are sent out
 * through UnityEvents instead of being applied, while the rest reach Apply_Damage or a child
 * damage object. Apply_Direct_Damage is where armor and health actually drop and where the damage,
 * death and main-player callbacks fire, after which Handle_Object_Destroyed carries out
 * actionOnDeath. Team, online index and invincibility are mirrored into the child objects, and the
 * health setters keep currentHealth, healthPercent and isDamaged in step.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using MelriVia;


namespace MelriVia
{

	/// <summary>
	/// childDamageObjects must be filled in before Awake runs, because Awake reads its Length and
	/// indexes every entry.
	/// </summary>
	public class pelsara_Damage_Receiver : MonoBehaviour
	{
		
		public delegate void eventDamageReceived( int playerID, int teamID );
		public delegate void eventObjectDestroyed( int playerID, int teamID, pelsara_Variables.Damage_Type damageType, int damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType );
		/// <summary>
		/// Chosen by actionOnDeath: Hide deactivates the GameObject, Remove destroys it, and
		/// DoNothing leaves it in the scene.
		/// </summary>
		public enum Destroyed_Action {DoNothing, Hide, Remove}
		public bool spawnBlood = true;

		[System.Serializable]
		public class Online_Damage : UnityEvent<pelsara_Variables.Damage_Type, float, int>
		{}

		[System.Serializable]
		public class Online_Damage_Object : UnityEvent<pelsara_Variables.Damage_Type, float, int, int>
		{}




		/// <summary>
		/// Receives the damage left after armor from each Apply_Direct_Damage call.
		/// </summary>
		public pelsara_Damage.CB_Damage_Occured_Event event_Damage_Received;
		public Online_Damage sendOnlineDamage; //the UnityEvents should be set to DynamicCall mode
		public Online_Damage sendOnlineDamageHeadshot;
		public Online_Damage_Object sendOnlineDamageObject;
		/// <summary>
		/// When false, hits from the same team are dropped in Receive_Damage_Locally and
		/// Receive_Damage_Amount, unless the team is free-for-all. It is copied to the children
		/// only in Awake.
		/// </summary>
		public bool allowTeamDamage = false;
		/// <summary>
		/// Lets the local player damage itself despite the team rule, and enables
		/// event_mainPlayerDamaged in Apply_Direct_Damage.
		/// </summary>
		public bool isMainPlayer = false;
		/// <summary>
		/// Neutral objects skip the hit-feedback events and apply accepted hits locally instead of
		/// sending them online.
		/// </summary>
		public bool isNeutralObject = false;
		public bool isDamaged = false;
		/// <summary>
		/// Whitelist checked by Apply_Damage: a hit whose type is not listed is dropped there with
		/// no effect. The fatal path and Receive_Damage_From_Outside_Source skip this check.
		/// </summary>
		public pelsara_Variables.Damage_Type[] damageReceived = new pelsara_Variables.Damage_Type[] { pelsara_Variables.Damage_Type.Melee, pelsara_Variables.Damage_Type.Bullet, pelsara_Variables.Damage_Type.Rocket, pelsara_Variables.Damage_Type.EMP };
		/// <summary>
		/// Raised from Apply_Direct_Damage whenever a hit leaves currentHealth at zero or below.
		/// </summary>
		public eventObjectDestroyed event_Object_Destroyed = null;
		/// <summary>
		/// Raised only by Die_Immediately.
		/// </summary>
		public eventObjectDestroyed event_Player_Killed_Self = null;
		/// <summary>
		/// Called on every applied hit, after the last-damage fields have been written.
		/// </summary>
		public eventDamageReceived cb_ObjectDamaged;
		public Destroyed_Action actionOnDeath = Destroyed_Action.DoNothing;
		public float armorStartingAmount;

		[System.NonSerialized]
		public UnityEngine.Transform sourceOfDamage;

		public pelsara_Damage.damgeObjectType mainDamageType;
		public pelsara_Damage_Object[] childDamageObjects;

		public float maxHealth = 100f;
		public float maxArmor = 5f;

		public bool invincible = false;

		[System.NonSerialized]
		public int onlinePlayerIndex = -1;

		[System.NonSerialized]
		public int teamID = pelsara_Variables.teamFFA;

		[System.NonSerialized]
		public int weaponThatDealtFinalDamge = 0;

		[System.NonSerialized]
		public int damageHandlerIndex = 0;

		[System.NonSerialized]
		public int numChildObjects;

		[System.NonSerialized]
		public int numSounds;
		
		[System.NonSerialized]
		public int lastDamageInstrumentID;

		/// <summary>
		/// Applied only in Apply_Damage, so the fatal path and Receive_Damage_From_Outside_Source
		/// are not scaled by it.
		/// </summary>
		[System.NonSerialized]
		public float damageMultiplier = 1.0f;

		[System.NonSerialized]
		public float currentHealth;

		/// <summary>
		/// Equals currentHealth times maxHealthReciprocal. It goes below zero when a hit
		/// overshoots, since currentHealth is not floored.
		/// </summary>
		[System.NonSerialized]
		public float healthPercent;
		
		/// <summary>
		/// Caches 1/maxHealth so percent updates can multiply. It must be recomputed whenever
		/// maxHealth changes, as Set_Max_Health and Set_Max_Health_And_Give_Full_Health do.
		/// </summary>
		[System.NonSerialized]
		public float maxHealthReciprocal;

		[System.NonSerialized]
		public float lastDamageAmount;
		
		[System.NonSerialized]
		public float armorCurrentAmount;

		[System.NonSerialized]
		public pelsara_Variables.Damage_Type lastDamageType;
		
		private pelsara_Damage_Object currentDamageObject;
		
		/// <summary>
		/// Each child gets its array index as its ID, which is the objectID that
		/// Receive_Damage_Locally later uses to index childDamageObjects. The teamID copied here is
		/// whatever the field holds at Awake.
		/// </summary>
		public virtual void Awake()
		{
			currentHealth = maxHealth;
			armorCurrentAmount = armorStartingAmount;
			maxHealthReciprocal = 1.0f/maxHealth;
			healthPercent = 1.0f;
			numChildObjects = childDamageObjects.Length;
			for (int buttonLoop = 0; buttonLoop < numChildObjects; buttonLoop ++)
			{
				childDamageObjects[buttonLoop].Set_ID(buttonLoop);
				childDamageObjects[buttonLoop].teamID = teamID;
				childDamageObjects[buttonLoop].invincible = invincible;
				childDamageObjects[buttonLoop].allowTeamDamage = allowTeamDamage;
			}
		}
		
		/// <summary>
		/// Before Awake, numChildObjects is still zero, so calls made then update only this object.
		/// The children pick up the team when Awake copies it.
		/// </summary>
		public void Set_Team_ID( int newTeamID )
		{
			teamID = newTeamID;
			for (int buttonLoop = 0; buttonLoop < numChildObjects; buttonLoop ++)
			{
				childDamageObjects[buttonLoop].teamID = newTeamID;
			}
		}

		public void Set_Player_Online_Index( int playerIndex)
		{
			onlinePlayerIndex = playerIndex;
			for (int buttonLoop = 0; buttonLoop < numChildObjects; buttonLoop ++)
			{
				childDamageObjects[buttonLoop].onlinePlayerIndex = playerIndex;
			}
		}

		public void Set_Invincibility( bool newStatus)
		{
			invincible = newStatus;
			for (int buttonLoop = 0; buttonLoop < numChildObjects; buttonLoop ++)
			{
				childDamageObjects[buttonLoop].invincible = invincible;
			}
		}

		public void Set_Damage_Multiplier( float newValue)
		{
			damageMultiplier = newValue;
		}

		/// <summary>
		/// Returns true when the hit was accepted, whether it was then applied here or only sent
		/// online. True does not mean health dropped, since Apply_Damage may still filter out the
		/// type.
		/// </summary>
		public virtual bool Receive_Damage_Locally( float damage, pelsara_Variables.Damage_Type damageType, int sourcePlayerIndex, int sourceTeamID, int damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType, int objectID )
		{
			//only if are online and the source player is a different player than our own
			if (pelsara_Damage.online && !(sourcePlayerIndex == pelsara_Variables.localPlayerOnlineIndex))
			{
				return false;
			}
			
			// Dead or invincible objects reject the hit before any hit-feedback event fires.
			if (currentHealth <= 0 || invincible)
			{
				return false; //already destroyed
			}
			// Hit feedback for the local player: an enemy hit when teams differ or this object is
			// free-for-all, otherwise a teammate hit. It fires even if the team rule below then
			// rejects the damage.
			if (!isNeutralObject && sourcePlayerIndex == pelsara_Variables.localPlayerOnlineIndex)
			{
				if (teamID != sourceTeamID || teamID == pelsara_Variables.teamFFA)
				{
					if (pelsara_Damage.event_mainPlayerHitEnemy != null)
					{
						pelsara_Damage.event_mainPlayerHitEnemy();
					}
				}
				else
				{
					if (pelsara_Damage.event_mainPlayerHitTeammate != null)
					{
						pelsara_Damage.event_mainPlayerHitTeammate();
					}
				}
			}
			//couldn't be damaged by team mates unless it was us
			if (teamID == sourceTeamID && teamID != pelsara_Variables.teamFFA && !allowTeamDamage)
			{
				if (!(sourcePlayerIndex == pelsara_Variables.localPlayerOnlineIndex && isMainPlayer))// it was our own local player damaging us, not team atatck, just remote's attack
				{
					return false; //no team damage
				}
			}
			
			if (pelsara_Damage.online && !isNeutralObject)//if Online bypass local damage and send event
			{
				if (objectID < 0)//is main hull, not a child object
				{
					if (colliderType == pelsara_Damage.damgeColliderType.headshot)
					{
						if (sendOnlineDamageHeadshot != null)
						{
							sendOnlineDamageHeadshot.Invoke(damageType, damage, damageInstrumentIndex);
						}
					}
					else
					{
						if (sendOnlineDamage != null)
						{
							sendOnlineDamage.Invoke(damageType, damage, damageInstrumentIndex);
						}
					}
				}
				else//is a child object, not the main hull
				{
					if (sendOnlineDamageObject != null)
					{
						sendOnlineDamageObject.Invoke(damageType, damage, damageInstrumentIndex, objectID);
					}
				}
			}
			else //No online / is neutral, then procss locally
			{
				// An objectID below zero means the main hull. Any other value must be a valid
				// index into childDamageObjects, matching the ID given by Set_ID in Awake.
				if (objectID < 0)
				{
					Apply_Damage(damage, damageType, sourcePlayerIndex, sourceTeamID, damageInstrumentIndex, colliderType);
				}
				else
				{
					childDamageObjects[objectID].Apply_Damage(damage, damageType, sourcePlayerIndex, damageInstrumentIndex, colliderType, sourceTeamID);
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Same flow as Receive_Damage_Locally but without the online source gate and without the
		/// team-damage rule, so teammates' hits go through even when allowTeamDamage is false.
		/// </summary>
		public virtual bool Receive_Damage_Locally_Regardless_Of_Source( float damage, pelsara_Variables.Damage_Type damageType, int sourcePlayerIndex, int sourceTeamID, int damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType, int objectID )
		{
			if (currentHealth <= 0 || invincible)
			{
				return false; //already destroyed
			}
			
			if (!isNeutralObject && sourcePlayerIndex == pelsara_Variables.localPlayerOnlineIndex)
			{
				if (teamID != sourceTeamID || teamID == pelsara_Variables.teamFFA)
				{
					if (pelsara_Damage.event_mainPlayerHitEnemy != null)
					{
						pelsara_Damage.event_mainPlayerHitEnemy();
					}
				}
				else
				{
					if (pelsara_Damage.event_mainPlayerHitTeammate != null)
					{
						pelsara_Damage.event_mainPlayerHitTeammate();
					}
				}
			}
			
			if (pelsara_Damage.online && !isNeutralObject)//if Online bypass local damage and send event
			{
				if (objectID < 0)//is main hull, not a child object
				{
					if (colliderType == pelsara_Damage.damgeColliderType.headshot)
					{
						if (sendOnlineDamageHeadshot != null)
						{
							sendOnlineDamageHeadshot.Invoke(damageType, damage, damageInstrumentIndex);
						}
					}
					else
					{
						if (sendOnlineDamage != null)
						{
							sendOnlineDamage.Invoke(damageType, damage, damageInstrumentIndex);
						}
					}
				}
				else//is a child object, not the main hull
				{
					if (sendOnlineDamageObject != null)
					{
						sendOnlineDamageObject.Invoke(damageType, damage, damageInstrumentIndex, objectID);
					}
				}
			}
			else //No online / is neutral, then procss locally
			{
				if (objectID < 0)
				{
					Apply_Damage(damage, damageType, sourcePlayerIndex, sourceTeamID, damageInstrumentIndex, colliderType);
				}
				else
				{
					childDamageObjects[objectID].Apply_Damage(damage, damageType, sourcePlayerIndex, damageInstrumentIndex, colliderType, sourceTeamID);
				}
			}
			
			return true;
		}
				
		/// <summary>
		/// The -1 amount is the sentinel that Receive_Damage_Amount reads as fatal.
		/// </summary>
		public virtual void Receive_Fatal_Damage( int sourceNetworkID, pelsara_Variables.Damage_Type damageType, int damageInstrumentIndex )//called to force the death of the object, no checks require, so we can't just send in max damage
		{
			//call more elborte processing with the damage amount set to -1
			Receive_Damage_Amount( sourceNetworkID, damageType, damageInstrumentIndex, -1f);
		}
		
		public virtual void Receive_Damage_Amount( int sourceNetworkID, pelsara_Variables.Damage_Type damageType, int damageInstrumentIndex, float damageAmount )
		{
			//sourceNetworkID is the viewID of the damage source on the remote player
			int localSourceIndex = 0;
			int localTeamIndex = 0;
			
			// Invincibility is checked before the network lookup, so nothing is attributed or
			// applied.
			if (invincible)
			{
				return;
			}
			
			//get the local player we need to attrib the damage too
			localSourceIndex = pelsara_g_Damage_MP.Get_Remote_Player_Online_Index(sourceNetworkID);
			if (localSourceIndex > -1)//found a remote person match, so set the team
			{
				localTeamIndex = pelsara_g_Damage_MP.Get_Player_Team(localSourceIndex);
			}
			else//no find for some reason ( maybe a server projectile, etc ) so set team to FFA
			{
				localTeamIndex = pelsara_Variables.teamFFA;
			}
			
			//if we aren't allowing team damage and this is a new damage source that's on our team then return, dont' register damage
			if ((!allowTeamDamage && teamID == localTeamIndex && teamID != pelsara_Variables.teamFFA) || currentHealth <= 0)
			{
				return;
			}
			//apply damage locally
			//if it's a fatal damage the incoming damageAmount will be negative, so just change it to the max we can handle
			
			if (damageAmount < 0)
			{
				// Sends maxHealth + currentHealth + any positive armor straight to
				// Apply_Direct_Damage, bypassing the whitelist and multiplier. Armor absorbs its
				// share first. With maxHealth 100, health 40 and armor 5, the 145 becomes 140 on
				// health, leaving it at -100.
				Apply_Direct_Damage(maxHealth + currentHealth + (armorCurrentAmount > 0 ? armorCurrentAmount : 0), localSourceIndex, localTeamIndex, damageType, damageInstrumentIndex, pelsara_Damage.damgeColliderType.normal);
			}
			else
			{
				// Goes through Apply_Damage, so the type whitelist and damageMultiplier apply.
				Apply_Damage(damageAmount, damageType, localSourceIndex, localTeamIndex, damageInstrumentIndex, pelsara_Damage.damgeColliderType.normal);
			}
			
		}
		
		/// <summary>
		/// Scans damageReceived and, on the first entry matching the type, applies damage times
		/// damageMultiplier once. A type not in the array does nothing. For example, damage 20 with
		/// a multiplier of 1.5 sends 30 on.
		/// </summary>
		public void Apply_Damage( float damage, pelsara_Variables.Damage_Type damageType, int playerIndex, int teamID, int damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType )
		{
			for (byte damageTypeLoop = 0; damageTypeLoop < damageReceived.Length; damageTypeLoop ++)
			{
				if (damageReceived[damageTypeLoop] == damageType)
				{
					Apply_Direct_Damage( damage * damageMultiplier, playerIndex, teamID, damageType, damageInstrumentIndex, colliderType );
					break;
				}
			}
		}
		
		/// <summary>
		/// Skips the type whitelist, the multiplier, and all team and online checks; only
		/// invincibility and being already dead stop it.
		/// </summary>
		public void Receive_Damage_From_Outside_Source( float damage, int playerIndex, int teamID, pelsara_Variables.Damage_Type damageType, int damageInstrumentIndex )
		{
			if (!invincible && currentHealth > 0)
			{
				Apply_Direct_Damage(damage, playerIndex, teamID, damageType, damageInstrumentIndex, pelsara_Damage.damgeColliderType.normal);
			}
		}
		
		/// <summary>
		/// Makes no dead, invincible or team checks of its own, so callers must make them.
		/// </summary>
		public void Apply_Direct_Damage( float damage, int playerIndex, int teamID, pelsara_Variables.Damage_Type damageType, int damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType )
		{
			//apply armor first
			float armorDamage = (armorCurrentAmount) > 0 ? ((armorCurrentAmount) < damage ? (armorCurrentAmount) : damage) : 0;
			damage -= armorDamage;
			armorCurrentAmount -= armorDamage;

			//well, just apply the damage
			currentHealth -= damage;
			isDamaged = currentHealth < maxHealth;
			
			healthPercent = currentHealth * maxHealthReciprocal;

			//call callback to player manage for display healthbar above player head 
			if (cb_ObjectDamaged != null)
			{
				// The last-damage fields are written just before the callback so it can read them,
				// and only when a callback is set. lastDamageAmount is the amount after armor.
				lastDamageInstrumentID = damageInstrumentIndex;
				lastDamageType = damageType;
				lastDamageAmount = damage;
				cb_ObjectDamaged(playerIndex, teamID);
			}

			if (currentHealth <= 0)
			{	
				// The destroyed event fires before Handle_Object_Destroyed, so listeners run while
				// the object is still active.
				if (event_Object_Destroyed != null)
				{
					event_Object_Destroyed(playerIndex, teamID, damageType, damageInstrumentIndex, colliderType);
				}
				//perform destroyed action
				Handle_Object_Destroyed();
			}

			// These notifications still fire after death handling. Unity defers Destroy until the
			// end of the frame, so this code runs even with Remove.
			if (isMainPlayer && pelsara_Damage.event_mainPlayerDamaged != null)
			{
				
				pelsara_Damage.event_mainPlayerDamaged(playerIndex, teamID);
			}
		
			if( event_Damage_Received != null )
			{
				event_Damage_Received(damage);
			}
		}
		
		private void Handle_Object_Destroyed()
		{
			// DoNothing matches no case and leaves the object as it is.
			switch (actionOnDeath)
			{
			case Destroyed_Action.Hide:
				gameObject.SetActive(false);
				break;
			case Destroyed_Action.Remove:
				Destroy(gameObject);
				break;
			}
		}
		
		/// <summary>
		/// Kills without going through Apply_Direct_Damage: armor is untouched and
		/// event_Object_Destroyed does not fire. event_Player_Killed_Self reports the local player
		/// and team with Melee and instrument 0.
		/// </summary>
		public void Die_Immediately()
		{
			isDamaged = true;
			currentHealth = 0;
			healthPercent = 0;
			if (event_Player_Killed_Self != null)
			{
				event_Player_Killed_Self(pelsara_Variables.localPlayerOnlineIndex, pelsara_Variables.localPlayerTeamID, pelsara_Variables.Damage_Type.Melee, 0, pelsara_Damage.damgeColliderType.normal);
			}
			Handle_Object_Destroyed();
		}
		
		/// <summary>
		/// Armor returns to the starting amount, not to maxArmor. maxHealthReciprocal is updated
		/// before Set_Health because Set_Health uses it to compute healthPercent.
		/// </summary>
		public void Set_Max_Health_And_Give_Full_Health( float value )
		{
			armorCurrentAmount = armorStartingAmount;
			maxHealth = value;
			maxHealthReciprocal = 1.0f / maxHealth;
			Set_Health(value);
			for (int buttonLoop = 0; buttonLoop < numChildObjects; buttonLoop ++)
			{
				childDamageObjects[buttonLoop].Reset_Damage();
			}
		}
		
		/// <summary>
		/// Lowers currentHealth only when it exceeds the new cap. Going from max 100 to 80 with
		/// health 90 gives health 80 and percent 1. Raising the max keeps health and marks the
		/// object damaged.
		/// </summary>
		public void Set_Max_Health( float value )
		{
			maxHealth = value;
			maxHealthReciprocal = 1.0f / maxHealth;
			currentHealth = currentHealth < maxHealth ? currentHealth : maxHealth;
			healthPercent = currentHealth * maxHealthReciprocal;
			isDamaged = currentHealth < maxHealth;
		}
		
		/// <summary>
		/// Sets isDamaged to false directly, since the children are reset here as well.
		/// </summary>
		public void Reset_Damage()
		{
			armorCurrentAmount = armorStartingAmount;
			currentHealth = maxHealth;
			isDamaged = false;
			healthPercent = 1;
			for (int i = 0; i < numChildObjects; i++)
			{
				childDamageObjects[i].Reset_Damage();
			}
		}
		
		/// <summary>
		/// Called after a child is repaired. A hull below max stays damaged; otherwise the flag
		/// depends on whether any child is still damaged.
		/// </summary>
		public void Child_Object_Repaired()
		{
			if (currentHealth < maxHealth)
			{
				isDamaged = true;
			}
			else
			{
				Set_Status_To_Damaged_ONLY_If_Childs_Are_Damaged();
			}
		}
		
		/// <summary>
		/// isDamaged becomes true if at least one child reports damage and false otherwise,
		/// ignoring the hull's own health.
		/// </summary>
		public void Set_Status_To_Damaged_ONLY_If_Childs_Are_Damaged()
		{
			isDamaged = false;
			for (int childCounter = 0; childCounter < numChildObjects; childCounter ++)
			{
				if (childDamageObjects[childCounter].isDamaged)
				{
					isDamaged = true;
					break;
				}
			}
		}

		
		/// <summary>
		/// Clamps only the upper bound, so negative health is kept. At full health, an object with
		/// children that was damaged takes its flag from the children, so one damaged child keeps
		/// the whole object marked as damaged.
		/// </summary>
		public void Set_Health( float newHealth )
		{
			currentHealth = newHealth < maxHealth ? newHealth : maxHealth;
			healthPercent = currentHealth * maxHealthReciprocal;
			
			if (numChildObjects > 0 && isDamaged && currentHealth >= maxHealth )//<-----also need to check the children
			{
				Set_Status_To_Damaged_ONLY_If_Childs_Are_Damaged();
			}
			else
			{
				isDamaged = currentHealth < maxHealth;
			}
		}

		/// <summary>
		/// Caps at maxArmor with no lower bound.
		/// </summary>
		public void Set_Armor( float newArmor )
		{
			armorCurrentAmount = newArmor < maxArmor ? newArmor : maxArmor;
		}
		
		public void Set_Health_Percent( float newHealthPercent )
		{
			// Clamped to 0..1 before scaling. With maxHealth 100, an input of 0.5 sets health to
			// 50 and 1.4 sets it to 100.
			newHealthPercent = newHealthPercent < 0 ? 0 : ( newHealthPercent > 1 ? 1 : newHealthPercent );
			Set_Health(newHealthPercent * maxHealth);
		}
		
		public void Set_Health_To_Max()
		{
			Set_Health(maxHealth);
		}
		
		public void Set_To_Destroyed()
		{
			Set_Health(0);
		}
		
		/// <summary>
		/// Returns true only on the repair that brings health from below max up to max. With max
		/// 100, health 90 and amount 15, the sum of 105 is clamped to 100 and the call returns
		/// true. A further repair starting at 100 returns false.
		/// </summary>
		public bool Repair( float amount)
		{
			float completionPercentage = currentHealth;
			currentHealth = currentHealth + amount;
			Set_Health(currentHealth);
			
			return (completionPercentage < maxHealth && currentHealth >= maxHealth);
		}
		
		/// <summary>
		/// Same crossing test for armor against maxArmor, with Set_Armor capping the sum.
		/// </summary>
		public bool Repair_Armor( float amount)
		{
			float completionPercentage = armorCurrentAmount;
			armorCurrentAmount = armorCurrentAmount + amount;
			Set_Armor(armorCurrentAmount);
			
			return (completionPercentage < maxArmor && armorCurrentAmount >= maxArmor);
		}
	}
}
