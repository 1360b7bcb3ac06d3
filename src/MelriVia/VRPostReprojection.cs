/*
 * Empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace MelriVia
{
    public class VRPostReprojection : MonoBehaviour
    {
    }
}
