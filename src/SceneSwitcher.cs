/*
 * Fades the screen out before loading a scene by build index, and fades it back in two seconds
 * after each level other than the loading screen finishes loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MelriVia;

public class SceneSwitcher : MonoBehaviour {

    public static SceneSwitcher instance;
    Coroutine fadeIn = null;
    void Awake()
    {
        instance = this;
    }

    public void SwitchToScene(int sceneIndex)
    {
        StartCoroutine(SwitchToSceneRoutine(sceneIndex));
    }

    IEnumerator SwitchToSceneRoutine(int sceneIndex)
    {
        pelsara_Fade_To_Black.instance.Fade_Out();

        // Waits one frame at a time until the fade-out finishes, so the scene loads only once the
        // screen is black.
        while(pelsara_Fade_To_Black.running)
        {
            yield return null;
        }

        pelsara_Manager_Scene.instance.Load_Scene(sceneIndex, false, LoadSceneMode.Single);
    }

    void OnLevelWasLoaded(int level)
    {
        if (level == pelsara_Manager_Scene.sceneIndexLoadingScreen)
            return;

        // Cancels a pending fade-in so that only the timer for the newest load runs.
        if(fadeIn!= null)
            StopCoroutine(fadeIn);

        fadeIn = StartCoroutine(Wait_To_Fade_In());
    }

    IEnumerator Wait_To_Fade_In()
    {
        yield return new WaitForSeconds(2f);

        pelsara_Fade_To_Black.instance.Fade_In();

        fadeIn = null;

    }

}
