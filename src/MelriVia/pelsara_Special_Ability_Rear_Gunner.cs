/*
 * Chooses and tracks a target for a rear gun. Pick_Closest_Plane looks at active remote players
 * within a given squared distance and keeps the one whose direction toward the airplane lines up
 * best with the airplane's forward axis, which is the one trailing behind it. Each candidate must
 * first pass the side and pitch limits that Get_Angle_To_Player applies in the airplane's local
 * space. The chosen index is kept in the shared static currentPlayerIndex, which
 * Enemy_Still_In_Range and Point_Gun_At_Player then read, so they expect a pick that found someone
 * first.
 */
using UnityEngine;

namespace MelriVia {
  public class pelsara_Special_Ability_Rear_Gunner {
    public static int currentPlayerIndex = -1;
    public static float lastAngle = 0;
    /// <summary>
    /// Minimum dot between the airplane's forward axis and the enemy-to-airplane direction; it is
    /// also the starting score a candidate must beat.
    /// </summary>
    public static float maxDot = 0.32f;

    public static float maxSideDot = 0.781f;
    public static float maxUpDot = 0.32f;
    /// <summary>
    /// Pitch limits: maxUpDot applies when the enemy is above the airplane and maxDownDot when it
    /// is below, so the allowed cone is far narrower underneath.
    /// </summary>
    public static float maxDownDot = 0.952f;

    public static void Pick_Closest_Plane(float maxDistanceSqr) {
      int i, newIndex = -1;
      float angleToPlayer;
      float angle = maxDot;
      Vector3 planePosition = pelsara_Vehicle_Airplane.instance.mainTransform.position;
      Vector3 planeForward = pelsara_Vehicle_Airplane.instance.mainTransform.forward;
      currentPlayerIndex = -1;
      for (i = 0; i < pelsara_MP_Networked_Player.onlinePlayers.Length; i++) {
        if (pelsara_MP_Networked_Player.onlinePlayers[i].active &&
            i != pelsara_MP_Networked_Player.localPlayerOnlineIndex &&
            pelsara_MP_Networked_Player.onlinePlayers[i].playerGameObject != null) {
          Vector3 playerPosition = pelsara_MP_Networked_Player.onlinePlayers[i].playerGameObject.transform.position;
          if ((planePosition - playerPosition).sqrMagnitude < maxDistanceSqr) {
            angleToPlayer = Get_Angle_To_Player(angle, planePosition, planeForward, playerPosition);
            if (angleToPlayer > angle) {
              angle = angleToPlayer;
              newIndex = i;
            }
          }
        }
      }

      // Because currentPlayerIndex was reset to -1 above, this sends the targeting message on
      // every call that finds a target and never when none is found.
      if (currentPlayerIndex != newIndex) {
        pelsara_RCAC.instance.Send_Message_Rear_Gunner_Is_Targeting_Player(
            pelsara_MP_Networked_Player.onlinePlayers[newIndex].networkID);
      }

      currentPlayerIndex = newIndex;
    }

    private static float Get_Angle_To_Player(float angleToBeat, Vector3 playerPosition, Vector3 planeForward,
                                             Vector3 enemyPosition) {
      // The vector points from the enemy to the airplane, so a high dot with forward means the
      // enemy sits behind.
      Vector3 relativeEnemyPosition = (playerPosition - enemyPosition).normalized;
      float dot = Vector3.Dot(planeForward, relativeEnemyPosition);
      float pitchDot;
      // A dot below the current best can't win, so it is returned as is and the local-space checks
      // are skipped.
      if (dot < angleToBeat) {
        return dot;
      }
      planeForward = Vector3.forward;
      Vector3 localPosition =
          pelsara_Vehicle_Airplane.instance.mainTransform.InverseTransformDirection(relativeEnemyPosition);
      Vector3 localPosition2 = localPosition;
      // Dropping y leaves the horizontal part; for example, local (1, 0, 1) normalizes to (0.707,
      // 0, 0.707), and its dot with forward, 0.707, is below maxSideDot, so the player is
      // rejected.
      localPosition2.y = 0;
      localPosition2 = localPosition2.normalized;
      if (Vector3.Dot(planeForward, localPosition2) < maxSideDot) {
        // -1 is below any dot the caller can accept, since the caller's threshold starts at
        // maxDot.
        return -1;
      }
      // check pitch
      localPosition2 = localPosition;
      localPosition2.x = 0;
      localPosition2 = localPosition2.normalized;
      pitchDot = Vector3.Dot(planeForward, localPosition2);
      // Negative local y means the airplane lies below the enemy, so the looser maxUpDot applies.
      if (pitchDot < (localPosition2.y < 0 ? maxUpDot : maxDownDot)) {
        return -1;
      }
      return dot;
    }

    public static bool Enemy_Still_In_Range() {
      // Repeats Get_Angle_To_Player's cone, side and pitch tests for the current target, without
      // any distance test; currentPlayerIndex must be a valid index.
      if (pelsara_MP_Networked_Player.onlinePlayers[currentPlayerIndex].playerGameObject == null) {
        return false;
      }
      Vector3 relativeEnemyPosition =
          (pelsara_Vehicle_Airplane.instance.mainTransform.position -
           pelsara_MP_Networked_Player.onlinePlayers[currentPlayerIndex].playerGameObject.transform.position).normalized;
      if (Vector3.Dot(pelsara_Vehicle_Airplane.instance.mainTransform.forward, relativeEnemyPosition) < maxDot) {
        return false;
      }
      Vector3 localPosition =
          pelsara_Vehicle_Airplane.instance.mainTransform.InverseTransformDirection(relativeEnemyPosition);
      Vector3 localPosition2 = localPosition;
      localPosition2.y = 0;
      localPosition2 = localPosition2.normalized;
      if (Vector3.Dot(Vector3.forward, localPosition2) < maxSideDot) {
        return false;
      }
      // check pitch
      localPosition2 = localPosition;
      localPosition2.x = 0;
      localPosition2 = localPosition2.normalized;
      return Vector3.Dot(Vector3.forward, localPosition2) >= (localPosition2.y < 0 ? maxUpDot : maxDownDot);
    }

    public static Quaternion Point_Gun_At_Player(Quaternion currentRotation) {
      if (pelsara_MP_Networked_Player.onlinePlayers[currentPlayerIndex].active &&
          pelsara_MP_Networked_Player.onlinePlayers[currentPlayerIndex].playerGameObject != null) {
        Quaternion newRotation = Quaternion.LookRotation(
            pelsara_MP_Networked_Player.onlinePlayers[currentPlayerIndex].playerGameObject.transform.position -
            pelsara_Vehicle_Airplane.instance.mainTransform.position, Vector3.up);
        // Turns toward the target by at most 90 degrees per second of gameplay time, so the gun
        // sweeps rather than snapping.
        return Quaternion.RotateTowards(currentRotation, newRotation, 90 * pelsara_Time.deltaTimeGamePlay);
      }
      // Leaves the gun where it is if the target went inactive or lost its game object.
      return currentRotation;
    }
  }
}
