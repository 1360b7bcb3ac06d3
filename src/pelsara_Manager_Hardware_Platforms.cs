using UnityEngine;
using MelriVia;

// Knows the hardware platform this copy runs on, and the icons of every platform for the online players
public class pelsara_Manager_Hardware_Platforms : MonoBehaviour
{
    public enum platform_button { platformScoreboard, platformInGamePlayerTag }

    public static pelsara_Manager_Hardware_Platforms instance;
    public static pelsara_Data_Hardware_Platform currentPlatform;

    public pelsara_Data_Hardware_Platform[] platforms;
    public int currentPlatformIndex;

    void Awake()
    {
        instance = this;
        currentPlatform = platforms[currentPlatformIndex];
        pelsara_MP_Networked_Player.localPlayerHardwarePlatformIndex = currentPlatformIndex;
    }

    void Start()
    {
        // The Oculus store build signs in and checks the entitlement first
        if (currentPlatform.platform == pelsara_Data_Hardware_Platform.platformType.Oculus)
        {
            pelsara_Storefront.currentStore = pelsara_Storefront.storeType.OculusStore;
            pelsara_OculusPlatformInterface.pelsara_Start();
        }
    }

    public Sprite Set_Sprite_For_Platform(int hardwarePlatformIndex, platform_button whichButton)
    {
        pelsara_Data_Hardware_Platform platform = platforms[hardwarePlatformIndex];
        return whichButton == platform_button.platformScoreboard ? platform.platformIconScoreboard : platform.platformIconInGamePlayer;
    }
}
