/*
 * ScriptableObject asset that holds a single sprite reference, mainSprite.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_Data_Icon : ScriptableObject
    {
        public Sprite mainSprite;
    }
}
