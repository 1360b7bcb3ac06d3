using UnityEngine;
using Photon.Pun;
using MelriVia;

namespace MelriVia
{
    /// <summary>
    /// Shared weapon settings and state.
    /// </summary>
    public class pelsara_Weapons : MonoBehaviour
    {
        public static bool isHighEndHardware = true;
        public static bool vrMode = false;

        //SETUP REFERENCES:
        public static int weaponAnimationID_Reload; //ID for the reloading animation key (cached).
        public static int weaponAnimationID_Shoot = 0; //ID for the shooting animation key (cached).

        public static int currentPlayerWeaponMelee = 0;
        public static int currentPlayerWeaponPrimary = 0;
        
        public static int layerBulletWhiz = 0;
        public static int layerBallistics = 0;

        public static int Layer_Ballistics = 0;

        public static float currentAccuracyMainPlayer = 1f; //The player's accuracy, used for NPCs (set to max accuracy by default)

        public static int audioPriority_Weapon = 128; //sounds associated with weapon effects, like ricochets and melee hits. 128 is the default.

        //Callbacks:
        public delegate void CB_Weapon_Event();

        public const string emptyString = ""; //Extremely common empty placeholder string.
    }
}
