/*
 * Fades a full-screen overlay between clear and opaque by animating the alpha of mainRenderer's
 * material, driven by real time so it also runs while the game is paused. Fade_In and Fade_Out set
 * the start and end alpha, reset the clock, and enable mainScript and mainCamera. Update then
 * steps the alpha each frame. On completion it switches off mainCamera, leaves blackOutCamera on
 * only after a fade out, fires event_Fade_Complete once and disables mainScript.
 */
using UnityEngine;


public class pelsara_Fade_To_Black : MonoBehaviour
{
    public delegate void CB_Fade_To_Black();

    public float fadeTime = 1f;

    /// <summary>
    /// Number of frames held fully opaque before a fade in begins.
    /// </summary>
    public byte framesToSkipOnFadingIn = 4;

    public static pelsara_Fade_To_Black instance;

    /// <summary>
    /// One-shot: cleared after each invocation, so listeners must subscribe again for every fade.
    /// </summary>
    public static CB_Fade_To_Black event_Fade_Complete;

    bool needToFadeIn;

    bool cameraEndStatus = true;

    byte numFramesBeforeFadingIn;

    float start;
    float final;
    float invFadeTime;
    float currentTime;
    float timeDelta;
    float lastFrameTime;

    Color currentColor;

    Material currentMaterial;

    public Camera mainCamera;
    public Camera blackOutCamera;

    public Renderer mainRenderer;

    public pelsara_Fade_To_Black mainScript;

    /// <summary>
    /// True from a Fade_In or Fade_Out call until that fade completes.
    /// </summary>
    public static bool running = false;


    void Awake()
    {
        instance = this;

        mainScript.enabled = false;

        mainCamera.enabled = false;
        blackOutCamera.enabled = false;

        // Reading .material gives this renderer its own material instance, so colour changes don't
        // alter the shared asset.
        currentMaterial = mainRenderer.material;

        currentColor = currentMaterial.color;

        // With fadeTime 0.5, invFadeTime is 2, so 0.25 s into a fade the lerp factor is 0.5.
        invFadeTime = 1 / fadeTime;

        // The scene starts opaque and clears after the skipped frames.
        Fade_In();
    }


    void Update()
    {
        if (needToFadeIn)
        {
            // Post-decrement: with a value of 4 it returns on four frames and starts on the fifth.
            // lastFrameTime is refreshed so the held frames don't count toward the fade.
            if (numFramesBeforeFadingIn-- > 0)
            {
                lastFrameTime = Time.realtimeSinceStartup;

                return;
            }

            needToFadeIn = false;
        }

        if (currentTime < fadeTime)
        {
            currentColor.a = Mathf.Lerp(start, final, currentTime * invFadeTime);
            currentMaterial.color = currentColor;

            // Time advances after the colour is written, so the first frame shows exactly the
            // start alpha.
            currentTime = currentTime + Time.realtimeSinceStartup - lastFrameTime;

            lastFrameTime = Time.realtimeSinceStartup;
        }
        else
        {
            currentColor.a = final;
            currentMaterial.color = currentColor;

            mainCamera.enabled = false;
            blackOutCamera.enabled = cameraEndStatus;

            running = false;

            if (event_Fade_Complete != null)
            {
                event_Fade_Complete();
            }

            event_Fade_Complete = null;

            mainScript.enabled = false;
        }
    }


    public void Fade_Out()
    {
        // If the overlay is already opaque with the blackout camera on, the fade completes
        // immediately instead of running again.
        if (currentColor.a == final && blackOutCamera.enabled == true)
        {

            if (event_Fade_Complete != null)
            {
                event_Fade_Complete();
            }

            event_Fade_Complete = null;

            return;
        }

        cameraEndStatus = true;

        running = true;
        currentTime = 0f;
        start = 0f;
        final = 1f;
        currentColor.a = start;

        mainScript.enabled = true;

        mainCamera.enabled = true;
        blackOutCamera.enabled = false;

        lastFrameTime = Time.realtimeSinceStartup;
    }


    public void Fade_In()
    {
        cameraEndStatus = false;

        running = true;
        needToFadeIn = true;
        numFramesBeforeFadingIn = framesToSkipOnFadingIn;
        currentTime = 0f;
        start = 1f;
        final = 0f;
        currentColor.a = start;

        // Applied at once so the screen is opaque during the skipped frames. Fade_Out instead
        // leaves the first write to Update.
        currentMaterial.color = currentColor;

        mainScript.enabled = true;

        mainCamera.enabled = true;
        blackOutCamera.enabled = false;

        lastFrameTime = Time.realtimeSinceStartup;
    }
}
