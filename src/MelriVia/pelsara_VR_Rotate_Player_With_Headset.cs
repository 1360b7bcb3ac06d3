/*
 * An empty MonoBehaviour component that declares no fields or methods.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_VR_Rotate_Player_With_Headset : MonoBehaviour
	{

	}
}
