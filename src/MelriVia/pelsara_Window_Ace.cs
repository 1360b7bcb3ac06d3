/*
 * Shows a timed banner that names the current champion, with one label pair for when the champion
 * is the local player and another for when it is someone else. Show_Ace fills in the name, rank
 * icon and labels, plays the sound and shows the panel. Update then swaps the first label for the
 * second after timeToChangeText seconds and hides the panel after timeToShow seconds. Window_Opens
 * restarts both countdowns.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia {
  public class pelsara_Window_Ace : pelsara_Window {
    public static pelsara_Window_Ace instance;
    public float timeToShow = 2;
    private float timer = 3;
    public float timeToChangeText = 2;
    public AudioSource mainAudio;
    public AudioClip mainAudioClip;
    public float audioVolumeAdjustment = 1;
    public Image mainImage;

    public TMPro.TextMeshProUGUI labelFirstOther;
    public TMPro.TextMeshProUGUI labelSecondOther;

    public TMPro.TextMeshProUGUI labelFirstUs;
    public TMPro.TextMeshProUGUI labelSecondUs;

    public TMPro.TextMeshProUGUI playerName;

    public static int aceOnlineIndex;
    public float vrMultiplier = 1f;

    private float timerText;

    private void Awake() { instance = this;
      // This overrides any inspector value, so in VR mode the sound always plays at three times
      // its volume.
      vrMultiplier = 3f;
    }
    private void Update() {
      if (timerText > 0) {
        // The swap happens once per opening, because timerText crosses zero on only one frame and
        // the outer check is false after that.
        if ((timerText -= pelsara_Time.deltaTimeGamePlay) <= 0) {
          if (pelsara_RCAC.championOnlineIndex != pelsara_MP_Networked_Player.localPlayerOnlineIndex) {
            labelFirstOther.enabled = false;
            labelSecondOther.enabled = true;
          }else {
            labelFirstUs.enabled = false;
            labelSecondUs.enabled = true;
          }
        }
      }
      // The panel also closes at once whenever an airplane vehicle instance exists, however much
      // time is left.
      if ((timer -= pelsara_Time.deltaTimeGamePlay) <= 0 || pelsara_Vehicle_Airplane.instance !=null) {
        mainPanelScript.Panel_Hide();
        enabled = false;
      }
    }

    private void OnDestroy() { instance.playerName.text = null; instance.mainImage.sprite = null;   instance = null; }

    public override void Window_Opens() {
      timer = timeToShow;
      timerText = timeToChangeText;
      enabled = true;
    }

    public static void Show_Ace() {
      if(instance == null || pelsara_RCAC.championOnlineIndex<0) {return;}
      if (pelsara_RCAC.championOnlineIndex != pelsara_MP_Networked_Player.localPlayerOnlineIndex) {
        instance.labelFirstOther.enabled = true;
        instance.labelFirstUs.enabled = false;

      } else {

        instance.labelFirstOther.enabled = false;
        instance.labelFirstUs.enabled = true;
 // Only when the local player is the champion does it also start the keep-the-crown challenge.
 pelsara_Window_KeepTheCrown.Start_Challenge(pelsara_RCAC_MP.crownTime, pelsara_RCAC_MP.crownPoints);
      }

      instance.labelSecondOther.enabled = false;
      instance.labelSecondUs.enabled = false;
      instance.playerName.text = pelsara_MP_Networked_Player.onlinePlayers[pelsara_RCAC.championOnlineIndex].playerName;
      instance.mainImage.sprite = pelsara_UI.instance.rankSprites[pelsara_MP_Networked_Player.onlinePlayers[pelsara_RCAC.championOnlineIndex].rank];
      // The clip is skipped while the source is still playing, so rapid repeats don't stack. For
      // example, volumeSound 0.8 × adjustment 1 × VR multiplier 3 gives a volume scale of 2.4.
      if (instance.mainAudio != null && !instance.mainAudio.isPlaying && instance.mainAudioClip != null) { instance.mainAudio.PlayOneShot(instance.mainAudioClip, pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment * (pelsara_Variables.vrMode ? instance.vrMultiplier : 1)); }

      instance.mainPanelScript.panelTransition.Update_For_Status(pelsara_Panel_Transition.Transition_Status.Hidden);
      instance.mainPanelScript.Panel_Show();
    }
  }
}
