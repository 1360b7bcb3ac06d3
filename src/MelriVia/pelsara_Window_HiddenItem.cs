/*
 * Displays one of four fixed messages on a shared timed panel. Each static entry point writes its
 * message into mainText and shows the panel, and three of them play a sound first. Window_Opens
 * then starts a 2.75 second countdown with particles. When the countdown runs out, Update clears
 * the particles, hides the panel and disables itself. A call made while the panel is up replaces
 * the text.
 */
using Photon.Pun;
using UnityEngine;

namespace MelriVia {
  public class pelsara_Window_HiddenItem : pelsara_Window {
    public static pelsara_Window_HiddenItem instance;
    public TMPro.TextMeshProUGUI mainText;
    public ParticleSystem mainSystem;
    public AudioSource mainAudio;
    public AudioClip mainAudioClip;
    public float audioVolumeAdjustment = 1;

    private float timeToShow = 2.75f;
    private float timer = 3;

    private string strHiddenItem = "Hidden Item Found!";
    private string strLanding = "Successful Landing!";
    private string strCrownTaken = "You Took The Crown!";
    private string strCrownHeld = "You Held The Crown!";

    private void Awake() {
      instance = this;
    }

    private void Update() {
      // Update runs only while the component is enabled, and the countdown is reset in
      // Window_Opens, not in the static entry points.
      if ((timer -= pelsara_Time.deltaTimeGamePlay) <= 0) {
        if (mainSystem != null) {
          mainSystem.Stop();
          mainSystem.Clear();
        }
        mainPanelScript.Panel_Hide();
        enabled = false;
      }
    }

    private void OnDestroy() { instance = null; }

    public override void Window_Opens() {
      timer = timeToShow;
      enabled = true;
      if (mainSystem != null) {
        mainSystem.Play();
      }
    }

    public static void Hidden_Item_Found() {
      // Unlike the other entry points, this one plays no sound.
      if (instance != null) {
        instance.mainText.text = instance.strHiddenItem;
        instance.mainPanelScript.Panel_Show();
      }
    }

    public static void Successful_Landing() {
      if (instance != null) {
        // The sound is skipped while the source is still playing, so back-to-back events play one
        // clip instead of overlapping ones. Crown_Taken and Crown_Held use the same check.
        if (instance.mainAudio != null && !instance.mainAudio.isPlaying && instance.mainAudioClip != null) {
          instance.mainAudio.PlayOneShot(instance.mainAudioClip,
                                         pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment);
        }
        instance.mainText.text = instance.strLanding;
        instance.mainPanelScript.Panel_Show();
      }
    }

    public static void Crown_Taken() {
      if (instance != null) {
        if (instance.mainAudio != null && !instance.mainAudio.isPlaying && instance.mainAudioClip != null) {
          instance.mainAudio.PlayOneShot(instance.mainAudioClip,
                                         pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment);
        }
        instance.mainText.text = instance.strCrownTaken;
        instance.mainPanelScript.Panel_Show();
      }
    }

    public static void Crown_Held() {
      if (instance != null) {
        if (instance.mainAudio != null && !instance.mainAudio.isPlaying && instance.mainAudioClip != null) {
          instance.mainAudio.PlayOneShot(instance.mainAudioClip,
                                         pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment);
        }
        instance.mainText.text = instance.strCrownHeld;
        instance.mainPanelScript.Panel_Show();
      }
    }
  }
}
