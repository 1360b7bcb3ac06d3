/*
 * Each balloon adds itself to a static list and count in Awake and removes itself in OnDestroy, so
 * both follow the live balloons. It bobs up and down around its starting position on a sine wave
 * that runs on gameplay time. A trigger or a solid contact with any collider under a
 * pelsara_Vehicle_Airplane pops it. Popping adds its points and a pop to the mode controller's
 * totals, leaves the effect for three seconds and destroys the balloon.
 */
using System.Collections.Generic;
using UnityEngine;

// A balloon of the balloon pop mode: it bobs in the air and pops when the player's plane flies into it
public class pelsara_BallonPhysics : MonoBehaviour
{
    public static List<pelsara_BallonPhysics> instances = new List<pelsara_BallonPhysics>();
    public static int ballonCount;

    public int points = 10;
    public float bobHeight = 0.5f;
    public float bobSpeed = 1.5f;
    public GameObject popEffectPrefab;  // particles and pop sound, left behind when the balloon pops

    private Transform mainTransform;
    private Vector3 startPosition;
    private float bobTimer;
    private bool popped;

    private void Awake()
    {
        mainTransform = transform;
        instances.Add(this);
        ballonCount++;
    }

    private void Start()
    {
        startPosition = mainTransform.position;
        // A random phase of about one full sine period keeps nearby balloons from bobbing in step.
        bobTimer = Random.Range(0f, 6.28f);
    }

    private void Update()
    {
        bobTimer += pelsara_Main_Game.deltaTimeGamePlay * bobSpeed;
        // The offset is added to the fixed start, not summed up over frames, so with bobHeight 0.5
        // the balloon never goes more than 0.5 above or below its start.
        mainTransform.position = startPosition + Vector3.up * (Mathf.Sin(bobTimer) * bobHeight);
    }

    private void OnDestroy()
    {
        instances.Remove(this);
        ballonCount--;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<pelsara_Vehicle_Airplane>() != null)
            Pop();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.GetComponentInParent<pelsara_Vehicle_Airplane>() != null)
            Pop();
    }

    public void Pop()
    {
        // Trigger and collision callbacks can both report one impact, and Destroy only acts at the
        // end of the frame; the flag keeps the points from counting twice.
        if (popped)
            return;
        popped = true;

        pelsara_BallonModeController.points += points;
        pelsara_BallonModeController.ballonPops++;

        // chained pops raise the bonus
        MelriVia.pelsara_Window_Pop_Bonus.Balloon_Popped();

        if (popEffectPrefab != null)
            Destroy(Instantiate(popEffectPrefab, mainTransform.position, Quaternion.identity), 3f);

        Destroy(gameObject);
    }
}
