/*
 * Tracks health and armor for a player, vehicle or structure and turns incoming damage into health
 * changes. Network damage enters through Receive_Fatal_Damage or Receive_Damage_Amount: when
 * multiplayer is active the source's team is looked up, then invincible, same-team and
 * already-dead targets are filtered out. Apply_Damage then checks the damage type against
 * damageReceived and scales the amount by damageMultiplier before handing it to
 * Apply_Direct_Damage. The health setters clamp to maxHealth and keep healthPercent and isDamaged
 * in step, so healthPercent is right only while maxHealthReciprocal holds 1/maxHealth.
 * Die_Immediately zeroes health, fires reportObjectDestroyed, then hides or destroys the object
 * according to actionOnDeath.
 */
using UnityEngine;
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using MelriVia;
using UnityEngine.Events;
using Whinarn.UnityMeshSimplifier;
using static pelsara_Manager_Events;
using static GameManager;
using static pelsara_GlobalVariables;

public class pelsara_Damage_1 : MonoBehaviour
{
    /// <summary>
    /// Read by Handle_Object_Destroyed; DoNothing has no case there, so the object stays active and
    /// in the scene.
    /// </summary>
    public enum Destroyed_Action
    {
        DoNothing = 0,
        Hide = 1,
        Remove = 2
    }

    public enum damgeColliderType
    {
        normal = 0,
        headshot = 1,
        armor = 2,
    }

    public enum damgeObjectType
    {
        player = 0,
        vehicle = 1,
        structure = 2
    }

    /// <summary>
    /// Die_Immediately invokes this with the local player's online index and team, Melee as the
    /// damage type and the current melee weapon index.
    /// </summary>
    public delegate void eventObjectDestroyed(int playerID, int teamID, pelsara_GlobalVariables.Damage_Type damageType, int damageInstrumentIndex, damgeColliderType colliderType);
    public eventObjectDestroyed reportObjectDestroyed;

    public delegate void eventDamageReceived(int playerID, int teamID);
    public eventDamageReceived cb_ObjectDamaged;
	
	public bool online = true;
	public bool allowTeamDamage;
	
	public bool isMainPlayer;
	public bool isNeutralObject;
	public bool spawnBlood = true;
    public bool isDamaged = false;

    /// <summary>
    /// Damage types listed here are the only ones Apply_Damage lets through; with an empty array,
    /// damage arriving through Receive_Damage_Amount has no effect.
    /// </summary>
    public pelsara_GlobalVariables.Damage_Type[] damageReceived;

    public Destroyed_Action actionOnDeath;
    public float maxHealth;
    public float armorStartingAmount;
    public float maxArmor = 5f;

    public damgeObjectType mainDamageType;

    public bool invincible;

    /// <summary>
    /// Stays -1 until the Get_Local_Player_Online_Index coroutine reads a non-negative value.
    /// </summary>
    [System.NonSerialized]
    public int localPlayerOnlineIndex = -1;

    [System.NonSerialized]
    public int onlinePlayerIndex = -1;

    [System.NonSerialized]
    public Transform sourceOfDamage;

    /// <summary>
    /// Same-team damage is blocked only when this differs from ffaTeamID, so an object whose teamID
    /// equals ffaTeamID can be hurt by its own team.
    /// </summary>
    [System.NonSerialized]
    public int teamID;
    [System.NonSerialized]
    public int ffaTeamID;

    [System.NonSerialized]
    public int weaponThatDealtFinalDamge;

    [System.NonSerialized]
    public int damageHandlerIndex;

    [System.NonSerialized]
    public int numChildObjects;

    [System.NonSerialized]
    public int numSounds;

    [System.NonSerialized]
    public int lastDamageInstrumentID;

    [System.NonSerialized]
    public float currentHealth;

    [System.NonSerialized]
    public float healthPercent;

    /// <summary>
    /// Multiplied in place of dividing by maxHealth: with maxHealth 200 it should hold 0.005, so
    /// health 50 gives healthPercent 0.25.
    /// </summary>
    [System.NonSerialized]
    public float maxHealthReciprocal;

    [System.NonSerialized]
    public float lastDamageAmount;

    [System.NonSerialized]
    public float armorCurrentAmount;

    /// <summary>
    /// Applied only on the Apply_Damage path; Receive_Damage_From_Outside_Source passes damage
    /// through unscaled.
    /// </summary>
    [System.NonSerialized]
    public float damageMultiplier = 1;

    public PhotonView mainPhotonView;

    [System.NonSerialized]
    public pelsara_MP_Networking mainNetwork;

    [System.NonSerialized]
    public pelsara_MP_Gameplay mainNetworkGame;

    [System.NonSerialized]
    public GameManager sceneManager;

    [System.NonSerialized]
    public pelsara_GlobalVariables.Damage_Type lastDamageType;

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// Must run through StartCoroutine. The loop condition copies the static index on every check
    /// and polls every half second until it is non-negative.
    /// </summary>
    public IEnumerator Get_Local_Player_Online_Index()
    {
        while ((localPlayerOnlineIndex = pelsara_MP_Networked_Player.localPlayerOnlineIndex) < 0)
        {
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void Set_Team_ID(int newTeamID)
    {
    }

    public void Set_Online_Status(bool newStatus)
    {
    }

    public void Set_Player_Online_Index(int playerIndex)
    {
    }

    public void Set_Invincibility(bool newStatus)
    {
    }

    public void Set_Damage_Multiplier(float newValue)
    {
        damageMultiplier = newValue;
    }

    public virtual bool Receive_Damage_Locally(float damage, pelsara_GlobalVariables.Damage_Type damageType, int sourcePlayerIndex, int sourceTeamID, int damageInstrumentIndex, damgeColliderType colliderType, int objectID = 0)
    {
        return true;
    }

    public virtual bool Receive_Damage_Locally_Regardless_Of_Source(float damage, pelsara_GlobalVariables.Damage_Type damageType, int sourcePlayerIndex, int sourceTeamID, int damageInstrumentIndex, damgeColliderType colliderType, int objectID = 0)
    {
        return true;
    }

    /// <summary>
    /// Passes -1 as a sentinel, which Receive_Damage_Amount replaces with maxHealth.
    /// </summary>
    public virtual void Receive_Fatal_Damage(int sourceNetworkID, pelsara_GlobalVariables.Damage_Type damageType, int damageInstrumentIndex)
    {
        Receive_Damage_Amount(sourceNetworkID, damageType, damageInstrumentIndex, -1);
    }

    public virtual void Receive_Damage_Amount(int sourceNetworkID, pelsara_GlobalVariables.Damage_Type damageType, int damageInstrumentIndex, float damageAmount)
    {
        // Without multiplayer both stay 0, so the team filter compares teamID against 0.
        int sourcePlayerIndex = 0;
        int sourceTeamID = 0;
        if (invincible)
        {
            return;
        }
        if (pelsara_MP.mpActive)
        {
            sourcePlayerIndex = pelsara_MP_Networked_Player.Get_Player_Index(sourceNetworkID);
            // An unknown network ID gives a negative index, and sourceTeamID stays 0.
            if (sourcePlayerIndex > -1)
            {
                sourceTeamID = pelsara_MP_Networked_Player.onlinePlayers[sourcePlayerIndex].team;
            }
        }

        // && binds tighter than ||, so the team rule and the dead check are separate exits. With
        // allowTeamDamage false, teamID 2, source team 2 and ffaTeamID 0, the damage is dropped;
        // with ffaTeamID 2 it passes.
        if (!allowTeamDamage && teamID == sourceTeamID && teamID != ffaTeamID || currentHealth <= 0.0)
        {
            return;
        }

        // Any negative amount becomes maxHealth before scaling, so with maxHealth 100 and
        // damageMultiplier 2, Apply_Direct_Damage receives 200.
        Apply_Damage(damageAmount < 0 ? maxHealth : damageAmount, damageType, sourcePlayerIndex, sourceTeamID, damageInstrumentIndex, damgeColliderType.normal);
    }

    /// <summary>
    /// Returns at the first matching entry, so a type listed twice still applies damage only once.
    /// </summary>
    void Apply_Damage(float damage, pelsara_GlobalVariables.Damage_Type damageType, int playerIndex, int teamID, int damageInstrumentIndex, damgeColliderType colliderType)
	{
        for (int i = 0; i < damageReceived.Length; i++)
        {
            if (damageReceived[i] == damageType)
            {
                Apply_Direct_Damage(damage * damageMultiplier, playerIndex, teamID, damageType, damageInstrumentIndex, colliderType);
                return;
            }
        }
	}

	/// <summary>
	/// Checks only invincibility, skipping the team filter, the dead check, the damageReceived list
	/// and damageMultiplier.
	/// </summary>
	public void Receive_Damage_From_Outside_Source(float damage, int playerIndex, int teamID, pelsara_GlobalVariables.Damage_Type damageType, int damageInstrumentIndex)
	{
		if (!invincible)
            Apply_Direct_Damage(damage, playerIndex, teamID, damageType, damageInstrumentIndex, damgeColliderType.normal);
	}

    public void Apply_Direct_Damage(float damage, int playerIndex, int teamID, pelsara_GlobalVariables.Damage_Type damageType, int damageInstrumentIndex, damgeColliderType colliderType)
    {
    }

	void Handle_Object_Destroyed()
    {
        switch(actionOnDeath)
        {
			case Destroyed_Action.Hide:
				this.gameObject.SetActive(false);
				break;
			case Destroyed_Action.Remove:
				Destroy(this.gameObject);
				break;
		}
	}

	/// <summary>
	/// Credits the local player with a melee kill regardless of what caused it, and needs
	/// GameManager.instance to be set.
	/// </summary>
	public void Die_Immediately()
	{
		isDamaged = true;
        currentHealth = 0;
        healthPercent = 0;

        if (reportObjectDestroyed != null)
        {
            reportObjectDestroyed(pelsara_MP_Networked_Player.localPlayerOnlineIndex, GameManager.instance.localPlayerTeamID, pelsara_GlobalVariables.Damage_Type.Melee, pelsara_GlobalVariables.currentPlayerWeaponMelee, damgeColliderType.normal);
        }

        Handle_Object_Destroyed();
	}

    public void Set_Max_Health_And_Give_Full_Health(float value)
    {
    }

	public void Reset_Damage()
	{
	}

    /// <summary>
    /// While this object is below max health it stays damaged; at full health the status depends on
    /// its children.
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

    public void Set_Status_To_Damaged_ONLY_If_Childs_Are_Damaged()
    {
    }

    public void Set_Health(float newHealth)
    {
        // Caps only the upper end; a negative value is stored as is. With maxHealth 100, 150
        // becomes 100 and healthPercent becomes 1.
        currentHealth = newHealth < maxHealth ? newHealth : maxHealth;
        healthPercent = currentHealth * maxHealthReciprocal;

        // At full health an object with children that was marked damaged defers to the child check
        // in place of clearing isDamaged outright.
        if (numChildObjects > 0 && isDamaged && currentHealth >= maxHealth)
        {
            Set_Status_To_Damaged_ONLY_If_Childs_Are_Damaged();
        }
        else
        {
            isDamaged = currentHealth < maxHealth;
        }
    }

    public void Set_Armor(float newArmor)
    {
        armorCurrentAmount = newArmor < maxArmor ? newArmor : maxArmor;
    }

    public void Set_Health_Percent(float newHealthPercent)
    {
		// Clamps to 0..1 first, so 1.3 becomes 1 and -0.2 becomes 0 before scaling by maxHealth.
		newHealthPercent = newHealthPercent < 0 ? 0 : newHealthPercent > 1 ? 1 : newHealthPercent;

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
	/// Returns true only on the call that reaches full health: with maxHealth 100 and health 90,
	/// adding 20 is capped at 100 and returns true, and the next call returns false.
	/// </summary>
	public bool Repair(float amount)
	{
		float previousHealth = currentHealth;

        currentHealth += amount;

        Set_Health(currentHealth);

        return previousHealth < maxHealth && currentHealth >= maxHealth;
	}
	
	/// <summary>
	/// Same transition rule as Repair: with maxArmor 5 and armor 4, adding 3 is capped at 5 and
	/// returns true.
	/// </summary>
	public bool Repair_Armor(float amount)
	{
		float previousArmor = armorCurrentAmount;

        armorCurrentAmount += amount;

        Set_Armor(armorCurrentAmount);

        return previousArmor < maxArmor && armorCurrentAmount >= maxArmor;
	}
}
