/*
 * Singleton that writes the reward points as "points/max" and the token count into either or both
 * of a UI Text pair and a TextMeshPro pair.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class pelsara_RewardTokens : MonoBehaviour
{
    public static pelsara_RewardTokens instance;
    public Text pointsText;
    public Text tokensText;
    public TextMeshPro pointsT;
    public TextMeshPro tokensT;
    void Awake()
    {
        instance = this;
    }

    public void Update_Points()
    {
        // Points still at or above the max are converted first, so the text never shows a full bar
        // that has not been turned into a token.
        if (pelsara_GlobalVariables.rewardPoints >= pelsara_GlobalVariables.MAX_REWARD_POINTS)
        { pelsara_RCAC_Specific.instance.AwardPoints(0); }
        // Only the points field of each pair is checked, so the tokens field of the same pair must
        // also be assigned.
        if (pointsText != null)
        {
            pointsText.text = pelsara_GlobalVariables.rewardPoints.ToString() + pelsara_Strings.slash + pelsara_GlobalVariables.MAX_REWARD_POINTS.ToString();
            tokensText.text = pelsara_GlobalVariables.tokens.ToString();
        }
        if (pointsT != null)
        {
            pointsT.text = pelsara_GlobalVariables.rewardPoints.ToString() + pelsara_Strings.slash + pelsara_GlobalVariables.MAX_REWARD_POINTS.ToString();
            tokensT.text = pelsara_GlobalVariables.tokens.ToString();
        }
    }
}
