/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

public class pelsara_Manager_Misc : MonoBehaviour
{
}
