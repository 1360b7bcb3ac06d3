/*
 * Base class for sending multiplayer damage. It exposes a static instance and two static lookups
 * into the networked player table. Its three Send methods are empty virtual methods, so calling
 * them on this base class does nothing. A networking subclass overrides them to transmit damage.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_g_Damage_MP : MonoBehaviour
    {
        /// <summary>
        /// Awake sets instance, so if several of these components exist, the last one to wake
        /// replaces the others.
        /// </summary>
        public static pelsara_g_Damage_MP instance;

        protected virtual void Awake()
        {
          instance = this;  
        }
        
        public static int Get_Remote_Player_Online_Index(int networkID)
        {
            return pelsara_MP_Networked_Player.Get_Player_Index(networkID);
        }

        /// <summary>
        /// This reads the team straight from the onlinePlayers entry at sourcePlayerIndex, with no
        /// range check done here.
        /// </summary>
        public static int Get_Player_Team(int sourcePlayerIndex)
        {
            return pelsara_MP_Networked_Player.onlinePlayers[sourcePlayerIndex].team;
        }
        
        /// <summary>
        /// These are empty bodies, so a subclass that leaves one unoverridden silently drops that
        /// kind of damage.
        /// </summary>
        public virtual void Send_Damage(pelsara_Variables.Damage_Type damageType, float damage, int damageInstrumentIndex){}
        public virtual void Send_Headshot_Damage(pelsara_Variables.Damage_Type damageType, float damage, int damageInstrumentIndex){}
        public virtual void Send_Object_Damage(pelsara_Variables.Damage_Type damageType, float damage, int damageInstrumentIndex, int objectID){}
    }
}
