// Stand-in for UnityEngine.LayerMask: a bit mask of layers, with Unity's built-in layer names and those the host names.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>Layer names of the project's settings (Unity's built-in ones; the host adds the game's).</summary>
        public static readonly List<string> layerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        private int mask;
        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        /// <summary>
        /// Unlike Unity's LayerMask, this has no GetMask or LayerToName.
        /// </summary>
        public static int NameToLayer(string layerName) { return layerNames.IndexOf(layerName); }
    }
}
