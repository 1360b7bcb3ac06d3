/*
 * Registers the most recently awakened spawn point as the shared instance and stores its starting
 * height in a static field.
 */
using UnityEngine;

public class pelsara_Spawn_Point : MonoBehaviour
{
    public static pelsara_Spawn_Point instance;

    public static float height;

    public byte spawnType;

    private void Awake()
    {
        instance = this;
        height = transform.position.y;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
