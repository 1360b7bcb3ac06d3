/*
 * Icon asset that adds a platformType value to the inherited sprite.
 */
using UnityEngine;
using static pelsara_Data_Hardware_Platform;

namespace MelriVia
{
    public class pelsara_Data_Icon_UI : pelsara_Data_Icon
    {
        public platformType platform;
    }
}
