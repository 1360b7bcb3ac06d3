/*
 * Tallies map votes on the multiplayer manager's level list and picks the winner. Callers clear
 * the counts, add one vote per entry, then ask for the level with the most votes.
 */
namespace MelriVia {
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class pelsara_MP_Map_Voting : MonoBehaviour {
        private void Awake () {
            Reset_Map_Vote_Counts();
        }
        
        public static void Reset_Map_Vote_Counts() {
            for (int i = 0; i < pelsara_Manager_MP.numMPLevels; ++i) {
                pelsara_Manager_MP.instance.gameLevelsMP[i].Reset_Vote_Count();
            }
        }

        public static void Increment_Map_Vote(int gameLevelIndex) {
            // Out-of-range indices, such as a vote of -1, are dropped without counting.
            if (gameLevelIndex < 0 || gameLevelIndex >= pelsara_Manager_MP.numMPLevels) return;
            pelsara_Manager_MP.instance.gameLevelsMP[gameLevelIndex].Increment_Vote_Count();
        }

        public static int Get_Map_With_Most_Votes(int defaultValue) {
            int i, mostVotedSceneLevelIndex = 0, mostVotes = 0;

            for (i = 0; i < pelsara_Manager_MP.numMPLevels; ++i) { // see what scene id has the most votes
                // Strict greater-than keeps the earlier level on ties: votes 1, 3, 3 pick level 1.
                if (pelsara_Manager_MP.instance.gameLevelsMP[i].Get_Votes() > mostVotes) {
                    mostVotes = pelsara_Manager_MP.instance.gameLevelsMP[i].Get_Votes();
                    mostVotedSceneLevelIndex = i;
                }
            }

            if (mostVotes < 1) return defaultValue; // no votes for this map
            // This returns the level's sceneIndex, not its position in the list.
            return pelsara_Manager_MP.instance.gameLevelsMP[mostVotedSceneLevelIndex].sceneIndex;
        }
    }
}
