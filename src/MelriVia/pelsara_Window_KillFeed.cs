/*
 * Keeps a rotating set of kill-feed rows. Each kill overwrites the next row in the array, wrapping
 * to the start, and shows the killer's and victim's player names. Network kills are looked up by
 * network ID, while local deaths use the shooter's index directly and the local player as victim.
 */
using Photon.Pun;
using UnityEngine;

namespace MelriVia {
  public class pelsara_Window_KillFeed : MonoBehaviour {
    public static pelsara_Window_KillFeed instance;

    public float killFeedDisplayDuration = 1.5f;

    public pelsara_KillFeed_Item[] killFeedItems;

    private int currentKillFeedIndex;

    private void Awake() { instance = this; }
    private void OnDestroy() { instance = null; }

    public static void Clear_Kill_Feed() {
      if (instance != null) {
        // Hides every row but leaves the rotation index as it is, so the next kill continues where
        // the feed left off.
        for (int i = 0; i < instance.killFeedItems.Length; i++) {
          instance.killFeedItems[i].Set_KillFeed_Status(false);
        }
      }
    }

    public void Received_Player_Killed_From_Network(int shooterNetworkID, int victimeNetworkID) {
      int killerIndex, victimIndex;
      // If either ID has no player index, the kill is dropped without using up a row. The victim
      // lookup runs only after the killer is found.
      if ((killerIndex = pelsara_MP_Networked_Player.Get_Player_Index(shooterNetworkID)) < 0 ||
          (victimIndex = pelsara_MP_Networked_Player.Get_Player_Index(victimeNetworkID)) < 0) {
        return;
      }

      // The index is incremented and then wrapped. With 4 rows, index 3 becomes 4, fails the check
      // and resets to 0. Because the index starts at 0, the first kill lands in row 1.
      currentKillFeedIndex = ++currentKillFeedIndex < killFeedItems.Length ? currentKillFeedIndex : 0;
      killFeedItems[currentKillFeedIndex].SetValues(pelsara_MP_Networked_Player.onlinePlayers[killerIndex].playerName, null,
                                                    pelsara_MP_Networked_Player.onlinePlayers[victimIndex].playerName,
                                                    false, killFeedDisplayDuration);
    }

    public void Player_Killed(int shooterPid) {
      currentKillFeedIndex = ++currentKillFeedIndex < killFeedItems.Length ? currentKillFeedIndex : 0;
      killFeedItems[currentKillFeedIndex].SetValues(pelsara_MP_Networked_Player.onlinePlayers[shooterPid].playerName, null,
                                                    pelsara_MP_Networked_Player
                                                        .onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex]
                                                        .playerName, false, killFeedDisplayDuration);
    }
  }
}
