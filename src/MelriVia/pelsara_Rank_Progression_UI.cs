/*
 * Shows the player's progress from their current multiplayer rank to the next one. The score is
 * clamped into the band between the two ranks' point thresholds, and the bar and the two rank
 * icons are filled in from that. At rank 22 or above, it hides all of these and shows only the
 * max-rank UI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelriVia
{
    public class pelsara_Rank_Progression_UI : MonoBehaviour
    {
        [Space]
        public int barDivisions = 1000;

        public EnergyBar progressionBar;
        public Image currentRankImage;
        public Image nextRankImage;

        [Space]
        public GameObject maxRankUI;

        public void Update_Rank_Bar()
        {
            if (pelsara_MP.mpRank >= 22)
            {
                progressionBar.gameObject.SetActive(false);
                currentRankImage.gameObject.SetActive(false);
                nextRankImage.gameObject.SetActive(false);
                maxRankUI.SetActive(true);
                return;
            }

            // Higher ranks returned early, so this is always the current rank plus 1, at most 22.
            int nextRank = (pelsara_MP.mpRank + 1) < 23 ? (pelsara_MP.mpRank + 1) : 22;

            int minScore = pelsara_RCAC_Specific.instance.Get_Points_Required_For_Rank(pelsara_MP.mpRank);
            int maxScore = pelsara_RCAC_Specific.instance.Get_Points_Required_For_Rank(nextRank);

            int mpScore;

            // Clamps the score into the band. For example, if rank 5 needs 1000 points and rank 6
            // needs 1500, a score of 1700 shows as 1500 (full bar) and a score of 800 shows as
            // 1000 (empty bar).
            mpScore = pelsara_GlobalVariables.mpScore >= minScore ? pelsara_GlobalVariables.mpScore : minScore;
            mpScore = mpScore <= maxScore ? mpScore : maxScore;

            progressionBar.SetValueMax(maxScore);
            // for existing scores:
            progressionBar.SetValueMin(minScore);

            progressionBar.SetValueCurrent(mpScore);
            // Sprites are indexed directly by rank, and nextRank can reach 22, so rankSprites
            // needs at least 23 entries.
            currentRankImage.sprite = pelsara_UI.instance.rankSprites[pelsara_MP.mpRank];
            nextRankImage.sprite = pelsara_UI.instance.rankSprites[nextRank];

            progressionBar.gameObject.SetActive(true);
            currentRankImage.gameObject.SetActive(true);
            nextRankImage.gameObject.SetActive(true);
            maxRankUI.SetActive(false);
        }
    }
}
