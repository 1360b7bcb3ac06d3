/*
 * Holds a shared static layer mask for other code to read.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_Layers : MonoBehaviour
	{
        public static LayerMask layerMask_Default;
	}
}
