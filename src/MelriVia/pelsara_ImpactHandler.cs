using UnityEngine;
using pelsara = MelriVia.pelsara_Variables;

namespace MelriVia
{
    /// <summary>
    /// Entry point for hits on a collider. It routes damage to a receiver and plays the impact
    /// effect and sound for the damage type.
    /// </summary>
    public class pelsara_ImpactHandler : MonoBehaviour
    {
        //all of this is to handle incoming damage to this object. it will determine type of mateiral impact effect, as well as how much damage has been sent
        
        
        
        public pelsara_Damage_Receiver damageHandler;
        
        public pelsara_Damage_Forwarder damageForwarder;
        
        public pelsara_Data_ImpactEffect[] impactEffects;
        
        public pelsara_Sound[] soundArray; //sound array for impact to play
        
        private byte nextSound;
        
        public pelsara_Damage.CB_Impact_Occured_Event event_Impact;
        
        public void TakeImpact(Vector3 hitPosition, Vector3 hitNormal, float damage, pelsara.Damage_Type damageType, int sourcePlayerIndex, byte sourceTeamID, byte damageInstrumentIndex, pelsara_Damage.damgeColliderType colliderType, int objectID) //this will pass into the damage handling of the object (damageHandler) that has been impacted
        {
            // A direct damageHandler takes priority. The forwarder is used only when there is
            // none.
            if (damageHandler != null)
            {
                damageHandler.Receive_Damage_Locally(damage, damageType, sourcePlayerIndex, sourceTeamID, damageInstrumentIndex, colliderType, objectID);
            }
            else 
            {
                if (damageForwarder != null)
                {
                    // The incoming objectID is replaced by the forwarder's. A non-damage-object
                    // forwarder hits the main hull.
                    objectID = damageForwarder.isDamageObject ? damageForwarder.objectID : -1;
                    
                    // The forwarder's multiplier and typeOfHit replace the incoming damage scale
                    // and colliderType.
                    damageForwarder.mainDamageHandler.Receive_Damage_Locally(damage * damageForwarder.damageMultiplier, damageType, sourcePlayerIndex, sourceTeamID, damageInstrumentIndex, damageForwarder.typeOfHit, objectID );
                }
            }
            
            // The effect plays whether or not the damage was accepted.
            ApplyEffectForDamageType(damageType, hitPosition, hitNormal);
        }
    
        private void ApplyEffectForDamageType(pelsara.Damage_Type type, Vector3 hitPosition, Vector3 hitNormal) //apply the effect from the array - that is the damage that has comeinto this spot - pass in sound effect index clip and impact effect index too
        {
            //impact handler should be constant: bullets, lasers, rockets, bombs, all things can use impacthandler. only the things using it will need to respond differently
            
            for (int counter = 0; counter < impactEffects.Length; counter ++)
            {
                // Only the first entry matching the type is used.
                if (impactEffects[counter].damageType == type)
                {
                    //if impact delegate is not null
                    if (event_Impact != null)
                    {
                        // Fires even when there are no sounds.
                        event_Impact(hitPosition, hitNormal);
                    }
                    
                    //if sound array null, leave early
                    if (soundArray == null || soundArray.Length == 0)
                        break;
                    
                    soundArray[nextSound].Play_New_Sound_At_Position(impactEffects[counter].soundEffect, hitPosition);
                    // Cycles through the sound sources round-robin. With 3 sources the order is 0,
                    // 1, 2, 0.
                    nextSound = (byte)(++nextSound >= soundArray.Length ? 0 : nextSound);
                    break; //leave, found impact locale and damage
                }
            }				
        }
    }
}
