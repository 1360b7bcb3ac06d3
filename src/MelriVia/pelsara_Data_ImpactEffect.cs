/*
 * Asset type that pairs one damage type with an effect prefab, a sound asset and a decal object.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Data_ImpactEffect : ScriptableObject
    {
        public pelsara_Variables.Damage_Type damageType;
        public GameObject effectPrefab;
        public pelsara_Data_Sound soundEffect;
        public GameObject decal;
        
    }
}
