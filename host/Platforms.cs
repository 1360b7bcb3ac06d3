// The hardware platforms the game runs on, and the devices the host attaches.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        private static void Setup_Platforms(pelsara_Manager_Hardware_Platforms platforms)
        {
            platforms.platforms = new[] { Platform(pelsara_Data_Hardware_Platform.platformType.Windows), Platform(pelsara_Data_Hardware_Platform.platformType.Oculus) };
        }

        private static pelsara_Data_Hardware_Platform Platform(pelsara_Data_Hardware_Platform.platformType type)
        {
            pelsara_Data_Hardware_Platform platform = Asset<pelsara_Data_Hardware_Platform>(type.ToString());
            platform.platform = type;
            platform.platformIconScoreboard = Sprite();
            platform.platformIconInGamePlayer = Sprite();
            return platform;
        }
    }
}
