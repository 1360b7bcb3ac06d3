/*
 * Places a world-space menu canvas in front of the player camera and shows a timed score popup on
 * it. Awake subscribes Camera_Position_Ready to pelsara_UI's camera callback and hands the flap
 * images to pelsara_UI. OnDestroy clears those references and unsubscribes, so pelsara_UI doesn't
 * keep pointers into a destroyed canvas.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;


public class pelsara_Canvas_Positioner : MonoBehaviour
{
    public Canvas m_Canvas;

    public Image imageFlap;
    public Image imageWing;
    public RectTransform flapRotationPoint;

    public Text scorePopup;

    public Text debug;


    void Awake()
    {
        // Removing before adding keeps this instance subscribed at most once.
        pelsara_UI.instance.cb_Camera_Position_Ready -= Camera_Position_Ready;
        pelsara_UI.instance.cb_Camera_Position_Ready += Camera_Position_Ready;

        // The three image references are registered together, and only when a rotation point is
        // assigned.
        if (flapRotationPoint != null)
        {
            pelsara_UI.instance.flapImage = flapRotationPoint;
            pelsara_UI.instance.imageFlap = imageFlap;
            pelsara_UI.instance.imageWing = imageWing;
        }

        // Hidden until Show_Notice runs.
        scorePopup.gameObject.SetActive(false);
    }


    void OnDisable()
    {
        pelsara_UI.instance.SetFlapsActive(false);
    }


    void OnDestroy()
    {
        pelsara_UI.instance.flapImage = null;
        pelsara_UI.instance.imageFlap = null;
        pelsara_UI.instance.imageWing = null;

        pelsara_UI.instance.cb_Camera_Position_Ready -= Camera_Position_Ready;
    }

    
    public void Camera_Position_Ready()
    {
        // Puts the canvas menuDistance units along the camera's forward axis, for example 2 units
        // ahead when menuDistance is 2. It is turned to the camera's forward direction, with
        // upDirection as up.
        m_Canvas.transform.position = pelsara_UI.instance.mainPlayerCameraStatic.position + pelsara_UI.instance.mainPlayerCameraStatic.forward * pelsara_UI.instance.menuDistance;
        m_Canvas.transform.rotation = Quaternion.LookRotation(pelsara_UI.instance.mainPlayerCameraStatic.forward, pelsara_UI.instance.upDirection);
    }


    /// <summary>
    /// Must be started with StartCoroutine. It uses real time, so it keeps animating when
    /// Time.timeScale is 0: a 0.25 s grow and fade in, a 2 s hold, then a 0.25 s shrink and fade
    /// out. At 0.125 s into the first phase, alpha and scale are both 0.5. The popup object stays
    /// active at zero scale afterwards.
    /// </summary>
    public IEnumerator Show_Notice(string text)
    {
        scorePopup.gameObject.SetActive(true);
        scorePopup.text = text;

        float time;
        float timer = Time.realtimeSinceStartup;

        Color newColor = new Color(218f / 255f, 165f / 255f, 32f / 255f, 1);

        while ((time = Time.realtimeSinceStartup - timer) < 0.25f)
        {
            time /= 0.25f;
            newColor.a = time;

            scorePopup.color = newColor;
            scorePopup.rectTransform.localScale = new Vector3(time, time, time);

            yield return null;
        }

        newColor.a = 1f;
        scorePopup.color = newColor;
        scorePopup.rectTransform.localScale = new Vector3(1f, 1f, 1f);

        timer = Time.realtimeSinceStartup;

        while ((time = Time.realtimeSinceStartup - timer) < 2f)
        {
            yield return null;
        }

        // Counts down the remaining time, so the factor falls from 1 to 0.
        timer = Time.realtimeSinceStartup + 0.25f;

        while ((time = (timer - Time.realtimeSinceStartup)) > 0f)
        {
            time /= 0.25f;

            newColor.a = time;

            scorePopup.color = newColor;
            scorePopup.rectTransform.localScale = new Vector3(time, time, time);

            yield return null;
        }

        newColor.a = 0f;

        scorePopup.color = newColor;

        scorePopup.rectTransform.localScale = new Vector3(0f, 0f, 0f);
    }
}
