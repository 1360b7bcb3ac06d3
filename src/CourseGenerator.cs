/*
 * Generates a random ring race course and manages which rings show during play. Awake fixes the
 * curve's start and end points from firstRing and lastRing and caches each ring's controller.
 * BuildCourse then picks random key points, joins them with the fixed ends through
 * CurveGenerator.CreateCurve, spreads the ring objects along the resulting Bezier curve, and
 * rejects layouts that have sharp turns or touch terrain. Reset_Rings, Show_First_Ring and
 * Show_Next_Ring share currentRing as a cursor into ringScripts, and GetTimeToBeat derives a time
 * limit from the spacing of the rings.
 */
using UnityEngine;
using Oculus.Platform.Models;
using System;

/// <summary>
/// Awake also runs in the editor, so the arrays and fixed end points already exist before play
/// mode.
/// </summary>
[ExecuteInEditMode()]
public class CourseGenerator : MonoBehaviour
{
    public static CourseGenerator instance;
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

    [Space]
    [Header("Generation")]
    public BoxCollider generationBounds;
    public float handleLength = 0.5f;
    public float minCoursePointDistance = 45;
    public float maxCoursePointDistance = 65;
    public float maxCoursePointHeight = 25;
    public int keyRingCount;
    public int ringCount;

    [Space]
    [Header("Course Quality")]
    [Range(-1, 1)]
    public float minDotBetweenConsecutiveRings;
    public int maxQualityIterations = 100;
    private int currentQualityIterations;

    [Space]
    [Header("Testing")]
    [Range(0, 1)]
    public float evalPercent;
    public bool showPoints = true;
    public bool showCurve = true; 
    public bool showForwardVectors = true;

    [NonSerialized]
    public pelsara_RingController[] ringScripts;
    [NonSerialized]
    public int currentRing;

    Curve courseCurve;
    Curve.CurvePoint firstPont;
    Curve.CurvePoint lastPoint;

    Vector3[] nodePositions;
    Vector3[] curvePositions;

    Collider[] ringColldiers;

    private void Awake()
    {
        instance = this;
        // curvePositions holds the random key points plus two fixed end slots; with keyRingCount
        // 3, index 0 is firstRing, indices 1 to 3 are random, and index 4 is lastRing.
        nodePositions = new Vector3[keyRingCount];
        curvePositions = new Vector3[keyRingCount + 2];

        curvePositions[0] = firstRing.transform.position;
        curvePositions[keyRingCount + 1] = lastRing.transform.position;

        // The end handles come from inspector offsets, because CreateCurve gives end points
        // zero-length handles; firstPont's outgoing handle and lastPoint's incoming handle set how
        // the curve leaves and arrives.
        firstPont = new Curve.CurvePoint(firstRing.transform.position, firstRing.transform.position + firstRingHandlePos, firstRing.transform.position);
        lastPoint = new Curve.CurvePoint(lastRing.transform.position, lastRing.transform.position, lastRing.transform.position + lastRingHandlePos);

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
    public bool temp = false;
    public Transform t1;
    public Transform t2;

    public bool BuildCourse()
    {
        mainGameObject.SetActive(true);
        // Up to five attempts; each one re-randomises the key points and moves the rings, so when
        // all five fail the rings keep the last rejected layout.
        for(byte i = 0; i < 5; ++i)
        {
            Generage_Course_Points();
            if (!CourseHasHairpinTurns() && !CourseCollidesWithGround())
            {
                return true;
            }
        }
        return false;
    }
    public float GetTimeToBeat(float maxSpeed)
    {
        if(rings.Length == 0)
        {
            return float.NegativeInfinity;
        }

        float distance = 0.0f;
        // The path runs firstRing to rings[0], through each ring in order, then to lastRing; a
        // total of 100 with maxSpeed 20 gives 100 / 20 * 1.25 = 6.25.
        distance += Vector3.Distance(firstRing.transform.position, rings[0].transform.position);
        distance += Vector3.Distance(lastRing.transform.position, rings[rings.Length-1].transform.position);

        for(int i = 0; i < rings.Length - 1; ++i)
        {
            distance += Vector3.Distance(rings[i].transform.position, rings[i + 1].transform.position);
        }
        return distance / maxSpeed * 1.25f;
    }
    void Generage_Course_Points()
    {
        Create_Key_Points();

        byte i = 0;
        byte j = 1;

        // Fills slots 1 to keyRingCount only, leaving the end slots that Awake set.
        while (i < nodePositions.Length)
        {
            curvePositions[j] = nodePositions[i];
            ++i;
            ++j;
        }

        courseCurve = CurveGenerator.CreateCurve(curvePositions, handleLength);
        // Replaces the generated end points with the fixed ones built in Awake.
        courseCurve.points[0] = firstPont;
        courseCurve.points[courseCurve.points.Count - 1] = lastPoint;

        GenerateRingsAlongCurve();
    }
    private bool CourseCollidesWithGround()
    {
        for(int i = 0; i < rings.Length; ++i)
        {
            // Any Terrain-layer collider within 2 units of a ring's centre counts as ground
            // contact.
            Collider[] groundInRadius = Physics.OverlapSphere(rings[i].transform.position, 2.0f, 1 << LayerMask.NameToLayer("Terrain"));
            if(groundInRadius != null && groundInRadius.Length > 0)
            {
                return true;
            }
        }
        return false;
    }
    private bool CourseHasHairpinTurns()
    {
        int e = rings.Length - 1;
        for(int i = 0; i < e; ++i)
        {
            // Rings are compared only in array order; a dot below the threshold means the heading
            // changes too much between neighbours.
            if (Vector3.Dot(rings[i].transform.forward, rings[i + 1].transform.forward) < minDotBetweenConsecutiveRings)
            {
                return true;
            }
        }
        return false;
    }
    public void Reset_Rings()
    {
        for (int i = 0; i < ringScripts.Length; ++i)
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
        // Setting the cursor to 1 makes the next Show_Next_Ring call use ring 1 rather than repeat
        // ring 0.
        ringScripts[0].Show_Ring();
        currentRing = 1;
    }
    public void Show_Next_Ring(Vector3 position, Quaternion rotation)
    {
        // The cursor wraps past the end; with 10 rings a cursor of 10 becomes 0, ring 0 is shown,
        // and the cursor ends at 1.
        currentRing = currentRing < ringScripts.Length ? currentRing : 0;
        ringScripts[currentRing].Show_Ring();
        ringScripts[currentRing].Set_Ring_To_Rotate();
        ringScripts[currentRing++].Set_Position(position, rotation);
    }

    void Create_Key_Points()
    {
        if (temp)
        {
            // This branch needs nodePositions to hold at least two entries.
            nodePositions[0] = t1.position;
            nodePositions[1] = t2.position;
            return;
        }

        if(keyRingCount < 1)
        {
            return;
        }

        // The first half of the key points sit near firstRing and the rest near lastRing;
        // keyRingCount 3 gives midpoint 1.5, so indices 0 and 1 go near the start and index 2 goes
        // near the end.
        float midpoint = keyRingCount * 0.5f;
        for(int i = 0; i < keyRingCount; ++i)
        {
            Vector3 p;

            if (i < midpoint)
            {
                // A coin flip picks the left or right side of the ring, and the distance lies
                // between the min and max settings.
                p = firstRing.transform.position + firstRing.transform.right * (UnityEngine.Random.Range(0f,1f) <= 0.5f? -1: 1) * UnityEngine.Random.Range(minCoursePointDistance, maxCoursePointDistance);
                p.y += UnityEngine.Random.Range(1, maxCoursePointHeight);
                nodePositions[i] = p;
            }
            else
            {
                p = lastRing.transform.position + lastRing.transform.right * (UnityEngine.Random.Range(0f, 1f) <= 0.5f ? -1 : 1) * UnityEngine.Random.Range(minCoursePointDistance, maxCoursePointDistance);
                p.y += UnityEngine.Random.Range(1, maxCoursePointHeight);
                nodePositions[i] = p;
            }
        }
    }
    void GenerateRingsAlongCurve()
    {
        int i = 1;
        int e = rings.Length - 1;
        // The first and last ring objects are not moved here; with 6 rings, e is 5, the step is
        // 0.2, and rings 1 to 4 sit at 0.2, 0.4, 0.6 and 0.8 of the whole curve.
        float timeAdvance = 1.0f / e;
        float timeTracker = timeAdvance;
        while (timeTracker < 1 && i < e)
        {
            newRing = rings[i++];
            newRing.transform.position = courseCurve.Evaluate(timeTracker);
            // The ring faces along the curve's tangent, with world up as its up hint.
            newRing.transform.rotation = Quaternion.LookRotation(courseCurve.GetForwardAtEvaluationTime(timeTracker), Vector3.up);
            newRing.transform.parent = transform;
            timeTracker += timeAdvance;
        }
    }
    bool CheckIfUnderGround(GameObject ring)
    {
        // Casts downward from this generator's position, with no distance limit.
        return Physics.Raycast(transform.position, Vector3.down, out RaycastHit rHit, Mathf.Infinity);
    }

    GameObject newRing;
    private void OnDrawGizmos()
    {
        // Nothing is drawn until a course has been generated.
        if (courseCurve != null)
        {
            if (showCurve)
            {
                courseCurve.DrawCurve();
            }
            if (showPoints)
            {
                courseCurve.DrawPoints();
            }
            if (showForwardVectors)
            {
                courseCurve.DrawForwardVectors();
            }

            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(courseCurve.Evaluate(evalPercent), 0.2f);
        }
    }
}
