/*
 * Falls back to this GameObject's Camera component when none is assigned.
 */
using UnityEngine; 
using MelriVia;
 
public class pelsara_Player_Camera_Locator : MonoBehaviour
{
    public Camera camera;

    void Start()
    {
        if (camera == null) { camera = GetComponent<Camera>(); }
    }
}
