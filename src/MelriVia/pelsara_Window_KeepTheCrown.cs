/*
 * Runs a timed hold-the-crown challenge. Start_Challenge sets the hold time and reward and shows
 * the panel, and Window_Opens hooks the airplane's shot-down event, waiting in a coroutine if no
 * airplane exists yet. Update then counts the timer down while sliding a bar image from startX to
 * endX. Reaching zero awards the points through Challenge_Completed, while being shot down,
 * crashing or losing the airplane leads to Challenge_Failed. Both endings hide the panel, unhook
 * the event and send a crown-not-active notice, and the static instance lets these static methods
 * reach the window.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia {
  public class pelsara_Window_KeepTheCrown : pelsara_Window {
    public static pelsara_Window_KeepTheCrown instance;
    public Image mainImage;
    public float startX, endX;
    public AudioSource mainAudio;
    public AudioClip failedToKeep;
    public pelsara_UI_Panel mainPanel;
    public float audioVolumeAdjustment = 1;
    private float vrMultiplier = 1;

    private bool challengeActive;
    private int pointsForChallenge;
    private float timer;
    private float invTimeForPoints;
    private float barXRange;
    private Vector3 startPostion;


    private void Awake() {
      instance = this;
      startPostion = mainImage.rectTransform.localPosition;
      // Width of the bar's travel; Update scales it by the fraction of time left.
      barXRange = startX - endX;
      // Overrides the field's initial value; in VR mode the failure sound is louder by this
      // factor.
      vrMultiplier = 3f;
    }

    private void OnDestroy() {
      if (pelsara_Vehicle_Airplane.instance != null) {
        pelsara_Vehicle_Airplane.instance.event_ShotDown -= Plane_ShotDown;
      }
      instance = null;
    }

    private void Update() {
      if (challengeActive) {
        if (pelsara_Vehicle_Airplane.instance == null || pelsara_Vehicle_Airplane.instance.crashed) {
          // Disabling the component stops further Update calls, so the challenge ends only once.
          enabled = false;
          Challenge_Failed();
          return;
        }

        if ((timer -= pelsara_Time.deltaTimeGamePlay) <= 0) {
          enabled = false;
          Challenge_Completed();
          return;
        }

        // x runs from startX at full time to endX at zero; for example, startX 100, endX 0, a 10 s
        // hold and 5 s left give x = 50.
        startPostion.x = endX + barXRange * (timer * invTimeForPoints);
        mainImage.rectTransform.localPosition = startPostion;
      }
    }

    private void Plane_ShotDown(int playerOnlineIndex) {
      if (challengeActive) {
        enabled = false;
        Challenge_Failed();
        // Tells the player who shot this airplane down that they now hold the crown.
        pelsara_RCAC.instance.Send_Remote_Player_Notice_They_Took_The_Crown(
            pelsara_MP_Networked_Player.onlinePlayers[playerOnlineIndex].networkID);
      }
    }

    public override void Window_Opens() {
      enabled = true;
      challengeActive = true;
      if (pelsara_Vehicle_Airplane.instance == null) {
        challengeActive = false;
        StartCoroutine(Wait_For_Player_To_Spawn());
        return;
      }
      // Removing the handler before adding it keeps it from being subscribed twice when the window
      // opens again.
      pelsara_Vehicle_Airplane.instance.event_ShotDown -= instance.Plane_ShotDown;
      pelsara_Vehicle_Airplane.instance.event_ShotDown += instance.Plane_ShotDown;
    }

    private IEnumerator Wait_For_Player_To_Spawn() {
      while (pelsara_Vehicle_Airplane.instance == null) {
        yield return null;
      }
      pelsara_Vehicle_Airplane.instance.event_ShotDown -= instance.Plane_ShotDown;
      pelsara_Vehicle_Airplane.instance.event_ShotDown += instance.Plane_ShotDown;
      challengeActive = true;
    }

    public static void Challenge_Completed() {
      if (instance == null) {
        return;
      }
      pelsara_Window_Points.Points_Earned(instance.pointsForChallenge);
      // Adds the points to local player stat 0.
      pelsara_MP_Networked_Player.Increment_Local_Player_Stat(0, instance.pointsForChallenge);
      pelsara_Window_HiddenItem.Crown_Held();
      // Puts the bar back at its full-time position for the next challenge.
      instance.startPostion.x = instance.startX;
      instance.mainImage.rectTransform.localPosition = instance.startPostion;
      instance.mainPanel.Panel_Hide();
      if (pelsara_Vehicle_Airplane.instance != null) {
        pelsara_Vehicle_Airplane.instance.event_ShotDown -= instance.Plane_ShotDown;
      }
      pelsara_RCAC.instance.Send_Notice_Crown_Not_Active();
      pelsara_RCAC_Specific.instance.AwardCombatPoints(instance.pointsForChallenge);
    }

    public static void Start_Challenge(float timeToHold, int points) {
      instance.timer = timeToHold;
      // timeToHold must be non-zero, since its reciprocal drives the bar position.
      instance.invTimeForPoints = 1f / timeToHold;
      instance.pointsForChallenge = points;
      instance.mainImage.enabled = true;
      instance.mainPanel.Panel_Show();
    }

    public static void Challenge_Failed() {
      if (instance.failedToKeep != null && instance.mainAudio != null) {
        // The volume is the global sound volume times audioVolumeAdjustment, and also times
        // vrMultiplier in VR mode.
        instance.mainAudio.PlayOneShot(instance.failedToKeep, pelsara_GlobalVariables.volumeSound * instance.audioVolumeAdjustment * (pelsara_Variables.vrMode ? instance.vrMultiplier : 1));
      }
      instance.mainImage.enabled = false;
      instance.mainPanel.Panel_Hide();
      if (pelsara_Vehicle_Airplane.instance != null) {
        pelsara_Vehicle_Airplane.instance.event_ShotDown -= instance.Plane_ShotDown;
      }
      pelsara_RCAC.instance.Send_Notice_Crown_Not_Active();
    }
  }
}
