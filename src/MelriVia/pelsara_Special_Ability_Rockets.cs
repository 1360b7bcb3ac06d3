/*
 * Picks a rocket target from the active remote players within the squared distance. It keeps the
 * one whose direction from the airplane best matches the airplane's forward axis and stores that
 * index in currentPlayerIndex, or -1 if no player passes.
 */
using UnityEngine;

namespace MelriVia {
  public class pelsara_Special_Ability_Rockets : MonoBehaviour {
    public static int currentPlayerIndex = -1;
    /// <summary>
    /// A target needs a dot above this value; 0.5 keeps only players well ahead of the nose.
    /// </summary>
    public static float maxDot = 0.5f;

    public static void Pick_Closest_Plane(float maxDistanceSqr) {
      int i, newIndex = -1;
      float dot;
      float angle = maxDot;
      Vector3 planePosition = pelsara_Vehicle_Airplane.instance.mainTransform.position;
      Vector3 planeForward = pelsara_Vehicle_Airplane.instance.mainTransform.forward;
      currentPlayerIndex = -1;
      for (i = 0; i < pelsara_MP_Networked_Player.onlinePlayers.Length;
           i++)
      {
        if (pelsara_MP_Networked_Player.onlinePlayers[i].active &&
            i != pelsara_MP_Networked_Player.localPlayerOnlineIndex &&
            pelsara_MP_Networked_Player.onlinePlayers[i].playerGameObject != null) {
          Vector3 relativeEnemyPosition;
          Vector3 playerPosition = pelsara_MP_Networked_Player.onlinePlayers[i].playerGameObject.transform.position;
          if ((planePosition - playerPosition).sqrMagnitude < maxDistanceSqr) {
            // Unlike the rear gunner, this vector points from the airplane to the enemy, so
            // players in front score highest.
            relativeEnemyPosition = (playerPosition - planePosition).normalized;
            dot = Vector3.Dot(planeForward, relativeEnemyPosition);
            if (dot > angle) {
              angle = dot;
              newIndex = i;
            }
          }
        }
      }

      currentPlayerIndex = newIndex;
    }
  }
}
