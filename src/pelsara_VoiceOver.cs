using UnityEngine;

// Plays the narrator clips of the game modes and the tutorial, one at a time
public class pelsara_VoiceOver : MonoBehaviour
{
    public static pelsara_VoiceOver instance;

    public AudioSource mainAudio;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    // volume is a multiplier of the sound volume setting (callers use 4)
    public static void Play_Clip(AudioClip clip, float volume)
    {
        if (instance == null || instance.mainAudio == null || clip == null)
            return;

        // a new clip replaces the one still talking
        instance.mainAudio.Stop();
        instance.mainAudio.clip = clip;
        instance.mainAudio.volume = pelsara_GlobalVariables.volumeSound * volume;
        instance.mainAudio.Play();
    }

    public static void Stop_Playing()
    {
        if (instance != null && instance.mainAudio != null)
            instance.mainAudio.Stop();
    }
}
