using UnityEngine;

public class pelsara_Spawn_Point_Manager : MonoBehaviour
{
    public static pelsara_Spawn_Point_Manager instance;

    public float mpSpawnRadius;

    public Transform mpSpawnHeight;

    private float height;

    private pelsara_Spawn_Point spawnPoints;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        height = mpSpawnHeight.position.y - pelsara_Spawn_Point.instance.transform.position.y + 20;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public Transform Get_Spawn_Point(byte spawnPointType)
    {
        return pelsara_Spawn_Point.instance.transform;
    }

    public Vector3 Get_Spawn_Position_Around_Spawn_Point()
    {
        //get random position in radius around point
        Vector3 loc = mpSpawnHeight.position;
        loc.x += Random.Range(-mpSpawnRadius, mpSpawnRadius);
        loc.z += Random.Range(-mpSpawnRadius, mpSpawnRadius);

        RaycastHit hit;

        //do a downward raycast from this location to see how far above the terrain it is
        if (Physics.Raycast(loc, Vector3.down, out hit, height))
        {
            return loc + Vector3.down * (0.5f * (loc.y - hit.point.y) * Random.Range(0.0f, 1.0f));
        }
        else // if there is now terrain there just spawn it between the spawn height and point
        {
            return loc + Vector3.down * (0.5f * height) * Random.Range(0.0f, 1.0f);
        }
    }

    public Vector3 Get_Rotation_Around_Spawn_Point(Vector3 startPosition)
    {
        Vector3 loc = pelsara_Spawn_Point.instance.transform.position - startPosition;
        loc.y = 0;

        return loc.normalized;
    }
}
