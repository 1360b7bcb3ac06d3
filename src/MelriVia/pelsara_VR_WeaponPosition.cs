/*
 * An empty MonoBehaviour component that declares no fields or methods.
 */
using UnityEngine;

namespace MelriVia
{
	public class pelsara_VR_WeaponPosition : MonoBehaviour
	{
	}
}
