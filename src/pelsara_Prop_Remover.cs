/*
 * Declares an empty Unity component with no fields or per-frame behaviour.
 */
using UnityEngine;

public class pelsara_Prop_Remover : MonoBehaviour
{

}
