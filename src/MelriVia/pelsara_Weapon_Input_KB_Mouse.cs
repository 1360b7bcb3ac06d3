using UnityEngine;

namespace MelriVia {
    public class pelsara_Weapon_Input_KB_Mouse : pelsara_Weapon_Input {
        private void Update() {
            mainWeapon.localPlayerTriggerPressReceived           = Input.GetMouseButton(0);

            if (Input.GetKeyDown(KeyCode.KeypadPlus)) mainWeapon.Set_Inventory_Ammo_Count(100); //Testing purposes - Automatically gives the player ammo no matter if they are out or not

            if (Input.GetKeyDown(KeyCode.R)) mainWeapon.localPlayerReloadReceived = true;
        }
    }
}
