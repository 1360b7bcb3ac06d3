/*
 * Averages per-frame rates over updateInterval and shows the result with the headset model; B
 * toggles the display.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using MelriVia;

public class pelsara_FPS : MonoBehaviour
{
    public bool showFPS = true;

    public float updateInterval = 0.35f;

    public Text mainText;

    private int count = 0;

    private float fps = 1;

    private float curTime;

    private float fps2;

    private float timeBeforeUpdate;

    void Awake()
    {
        curTime = Time.time;
        timeBeforeUpdate = updateInterval;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.B))
        {
            showFPS = !showFPS;
        }

        // Skips frames where Time.time has not advanced, which would otherwise divide by zero.
        if (Time.time != curTime)
        {
            fps2 += (1 / (Time.time - curTime));
            count++;
        }

        curTime = Time.time;

        timeBeforeUpdate -= Time.deltaTime;

        if (timeBeforeUpdate < 0)
        {
            // Averages the per-frame samples: frames of 0.01 s and 0.02 s give 100 and 50, so fps
            // is 75.
            fps = fps2 / count;
            fps2 = 0;
            count = 0;
            // Adds the interval instead of resetting, so overshoot past zero carries into the next
            // window.
            timeBeforeUpdate += updateInterval;
        }

        mainText.text = showFPS ? pelsara_Quest.questHeadsetModel.ToString() + " FPS: " + fps.ToString("F1") + " m/s" : pelsara_Strings.stringEmpty;
    }
}
