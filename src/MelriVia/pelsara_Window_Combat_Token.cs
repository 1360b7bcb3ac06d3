/*
 * Pops up a short combat-token notice with particles and a sound. New_Token plays the clip and
 * shows the panel. Window_Opens starts a three-second countdown and the particles. When the time
 * runs out, Update stops and clears the particles, hides the panel and disables itself.
 */
using Photon.Pun;
using UnityEngine;

namespace MelriVia {
  public class pelsara_Window_Combat_Token : pelsara_Window {
    public static pelsara_Window_Combat_Token instance;
    public ParticleSystem mainSystem;
    public AudioSource mainAudio;
    public AudioClip mainAudioClip;
    public float audioVolumeAdjustment = 1;

    private float timeToShow = 3;
    private float timer = 3;

    private void Awake() { instance = this; }
    private void Update() {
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

    public static void New_Token() {
      if (instance == null) {
        return;
      }

      // The clip is not restarted while the source is still playing, so overlapping tokens produce
      // one sound.
      if (instance.mainAudio != null && !instance.mainAudio.isPlaying && instance.mainAudioClip != null) {
        instance.mainAudio.PlayOneShot(instance.mainAudioClip,
                                       pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment);
      }
      instance.mainPanelScript.Panel_Show();
    }
  }
}
