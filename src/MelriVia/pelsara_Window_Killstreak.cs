/*
 * Shows a timed banner with the current killstreak count and exposes isActive so other code can
 * tell whether the banner is up. Killstreak_Achieved sets the flag, writes the number and shows
 * the panel. The flag is cleared when the window closes, when Update's timeout disables the
 * component, or when the component is destroyed.
 */
using Photon.Pun;
using UnityEngine;

namespace MelriVia {
  public class pelsara_Window_Killstreak : pelsara_Window {
    public static pelsara_Window_Killstreak instance;
    public float timeToShow = 2;
    private float timer = 3;
    public ParticleSystem mainSystem;
    public AudioSource mainAudio;
    public AudioClip mainAudioClip;
    public float audioVolumeAdjustment = 1;
    public float vrMultiplier = 1;
    public TMPro.TextMeshProUGUI mainText;

    public static bool isActive;

    private void Awake() {
      // Setting vrMultiplier to 3 here overrides the inspector value.
      instance = this; vrMultiplier = 3f;
    }

    private void OnDisable() { isActive = false; }
    private void OnDestroy() { isActive = false; instance = null; }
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

    public override void Window_Closes() { isActive = false; }
    public override void Window_Opens() {
      timer = timeToShow;
      enabled = true;
      if (mainSystem != null) {
        mainSystem.Play();
      }
    }

    public static void Killstreak_Achieved(int killstreak) {
      if (instance == null) {
        return;
      }

      isActive = true;
      // The count is written through the main game's shared character array instead of as a
      // string, so the text is set with SetCharArray.
      pelsara_Main_Game.instance.Set_Character_Array_To_Int(killstreak);
      instance.mainText.SetCharArray(pelsara_Main_Game.instance.charArray);
      if (instance.mainAudio != null && !instance.mainAudio.isPlaying && instance.mainAudioClip != null) {
        instance.mainAudio.PlayOneShot(instance.mainAudioClip,
                                       pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment *
        (pelsara_Variables.vrMode ? instance.vrMultiplier : 1f));
      }
      instance.mainPanelScript.Panel_Show();
    }
  }
}
