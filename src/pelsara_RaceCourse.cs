/*
 * Manages an already placed set of race rings. Awake registers the singleton and caches each
 * ring's controller and collider. Reset_Rings, Show_First_Ring and Show_Next_Ring move the shared
 * currentRing cursor through ringScripts. GetTimeToBeat turns the course's path length into a time
 * limit.
 */
using UnityEngine;

public class pelsara_RaceCourse : MonoBehaviour
{
    // --------------------------------------------------
    // Singleton /w time-cost multipler
    // --------------------------------------------------
    public static pelsara_RaceCourse instance;
    /// <summary>
    /// Scales the pure travel time in GetTimeToBeat; for example, a path of 128 at maxSpeed 32
    /// gives 4 * 1.28 = 5.12.
    /// </summary>
    public static float courseTimeMultiplier = 1.28f;

    // --------------------------------------------------
    // Inspector
    // --------------------------------------------------
    [Header("Metadata")]
    public GameObject ringPrefab;
    public GameObject[] rings;
    public GameObject mainGameObject;

    [Space]
    [Header("Constants")]
    public GameObject firstRing;
    public Vector3 firstRingHandlePos;
    public GameObject lastRing;
    public Vector3 lastRingHandlePos;

    // --------------------------------------------------
    // Not Inspector
    // --------------------------------------------------
    [System.NonSerialized]
    public pelsara_RingController[] ringScripts;
    [System.NonSerialized]
    public int currentRing;
    public int ringCount;

    Collider[] ringColldiers;
    private void Awake()
    {
        instance = this;

        // With an empty rings array ringScripts stays unassigned, so the ring methods below need
        // at least one ring.
        if (rings.Length != 0)
        {
            ringScripts = new pelsara_RingController[rings.Length];
            ringColldiers = new Collider[rings.Length];

            for (int i = 0; i < rings.Length; i++)
            {
                ringColldiers[i] = rings[i].GetComponent<Collider>();
                ringScripts[i] = rings[i].GetComponent<pelsara_RingController>();
                ringScripts[i].ringIndex = i;
            }
        }
    }
    public void Reset_Rings()
    {
        for(int i = 0; i < ringScripts.Length; ++i)
        {
            ringScripts[i].Show_Ring();
        }
        currentRing = 0;
    }
    public void Hide_Rings()
    {
        for (int i = 0; i < ringScripts.Length; ++i)
        {
            ringScripts[i].Deactivate_Ring();
        }
    }
    public void Show_First_Ring()
    {
        ringScripts[0].Show_Ring();
        // The cursor starts at 1 because ring 0 is already visible.
        currentRing = 1;
    }
    public void Show_Next_Ring(Vector3 position, Quaternion rotation)
    {
        // If the cursor has run past the last ring, it wraps back to ring 0.
        currentRing = currentRing < ringScripts.Length? currentRing : 0;
        ringScripts[currentRing].Show_Ring();
        ringScripts[currentRing].Set_Ring_To_Rotate();
        // Only the rings game mode places the ring and advances the cursor; in other modes
        // repeated calls keep showing the same ring.
        if(pelsara_GlobalVariables.gameMode == pelsara_GlobalVariables.RCAC_GameMode.gameModeRings)
        {
            ringScripts[currentRing++].Set_Position(position, rotation);
        }
    }
    public float GetTimeToBeat(float maxSpeed)
    {
        if(rings.Length == 0)
        {
            // Without rings there is no path, so the result is negative infinity.
            return float.NegativeInfinity;
        }

        float distance = 0.0f;
        distance += Vector3.Distance(firstRing.transform.position, rings[0].transform.position);
        distance += Vector3.Distance(lastRing.transform.position, rings[rings.Length-1].transform.position);

        for(int i = 0; i < rings.Length - 1; ++i)
        {
            distance += Vector3.Distance(rings[i].transform.position, rings[i + 1].transform.position);
        }
        return distance / maxSpeed * courseTimeMultiplier;
    }
}
