/*
 * Holds game-wide reward and rank rules as a singleton. It resolves the debris layer from a layer
 * mask and computes cumulative points per rank. It keeps a fixed-length history of multiplayer
 * rank averages that sets pelsara_MP.mpRank, and it round-trips that history through a
 * comma-separated invariant-culture string. AwardPoints turns reward points into tokens up to 99,
 * and AwardCombatPoints turns each 2500 combat points into a combat token; both request a settings
 * save.
 */
using UnityEngine;
using Photon.Pun;
using MelriVia;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using TMPro;

public class pelsara_RCAC_Specific : MonoBehaviour
{
    public static pelsara_RCAC_Specific instance;
    public AnimationCurve planeDuckingCurve;
    public float duckingDistance = 10f;
    public LayerMask layerMaskDebris;
    public static int layerDebris;
    public static float[] rankAverages;
    public static int numRankAverages = 20;
    public static float currentMpRankAverage = 0f;
    public const float numOfficerRanks = 11f;//There are 11 more ranks after 2nd Lt for Officers

    private void Awake()
    {
        instance = this;
        // When the mask has exactly one bit set, layerDebris becomes that bit's layer index, so a
        // mask of 256 gives 8; otherwise it keeps the raw mask value.
        layerDebris = (int)layerMaskDebris;
        for (int i = 0; i < 32; i++)
        {
            if (1 << i == layerMaskDebris)
            {
                layerDebris = i;
            }
        }
        rankAverages = new float[numRankAverages];
        for (int i = 0; i < numRankAverages; i++)
        {
            rankAverages[i] = 0;
        }
        currentMpRankAverage = 0;
    }

    public virtual int Get_Points_Required_For_Rank(int rankToGet)
    {
        int i;
        int result = 0;
        float additionalRewardToAdd = 0f;
        // Each step adds pointsPerKill*7 more than the one before, so totals grow triangularly;
        // with pointsPerKill*7 = 70, rank 3 needs 70+140+210 = 420, and rank 0 needs 0.
        for (i = 0; i < rankToGet; i++)
        {
            additionalRewardToAdd += pelsara_MP_Networked_Player.pointsPerKill * 7; //7 kills is about how fast you can get a ground unit, plus award
            result += (int)(additionalRewardToAdd);
        }
        return result;
    }

    public static void Set_Rank_Averages(string rankString)
    {
        // An empty string leaves the stored history untouched.
        if (rankString != "")
        {
            try
            {
                currentMpRankAverage = 0f;
                // A malformed entry makes the conversion throw before rankAverages is assigned, so
                // the old array stays, and the exception is swallowed.
                rankAverages = System.Array.ConvertAll<string, float>(rankString.Split(','), s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
                byte i;
                byte weight = (byte)rankAverages.Length;
                if (weight > 0)
                {
                    for (i = 0; i < weight; i++)
                    {
                        currentMpRankAverage += rankAverages[i];
                    }
                    currentMpRankAverage /= weight;
                }
            }
            catch {}
        }
    }

    public static string Get_Rank_Averages()
    {
        byte i, l;
        string stringToReturn = "";
        string prevSeperator = "";
        l = (byte)rankAverages.Length;
        for (i = 0; i < l; i++)
        {
            // Writes two decimals per entry, so {0.5, 0.25} becomes "0.50,0.25".
            stringToReturn += prevSeperator + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F2}", rankAverages[i]);
            prevSeperator = ",";
        }
        return stringToReturn;
    }

    public static void Update_Rank_Averages(float avg, int weight)
    {
        if (numRankAverages < 1)
        { return; }
        int i, j;
        // A history of the wrong length is resized, keeping its leading entries and padding the
        // rest with zeros.
        if (rankAverages.Length != numRankAverages)
        {
            j = (rankAverages.Length < numRankAverages) ? rankAverages.Length : numRankAverages;
            float[] tempArr = new float[numRankAverages];
            for (i = 0; i < j; i++)
            {
                tempArr[i] = rankAverages[i];
            }
            for (; i < numRankAverages; i++)
            {
                tempArr[i] = 0f;
            }
            rankAverages = tempArr;
        }
        weight = (weight < numRankAverages) ? weight : numRankAverages;
        if (weight < numRankAverages)
        {
            // Copies from the end backwards so that no entry is overwritten before it moves; with
            // 20 slots and weight 3, slot 16 goes to 19 and so on down to slot 0 going to 3, and
            // the last three are dropped.
            i = numRankAverages - 1;
            j = i - weight;
            for (; j > -1; j--)
            {
                rankAverages[i] = rankAverages[j];
                i--;
            }
        }

        // The newest average fills the first weight slots, so it counts weight times in the mean.
        for (i = 0; i < weight; i++)
        {
            rankAverages[i] = avg;
        }
        i = 0;
        currentMpRankAverage = 0;
        for (; i < numRankAverages; i++)
        {
            currentMpRankAverage += rankAverages[i];
        }
        currentMpRankAverage /= numRankAverages;
        // The mean covers every slot, zeros included. An average of 0.5 gives 12 + floor(5.5) =
        // 17, while 1.0 gives 23, which is then clamped to 22.
        pelsara_MP.mpRank =   12 + (byte)Mathf.FloorToInt(currentMpRankAverage * numOfficerRanks);
        pelsara_MP.mpRank = (pelsara_MP.mpRank >= 23) ? 22 : pelsara_MP.mpRank;
        pelsara_Saved_Settings.instance.Need_To_Save_Settings();
    }

    public void AwardPoints(int points)
    {
        // Nothing accumulates once the token count is at 99.
        if (pelsara_GlobalVariables.tokens >= 99)
        {
            return;
        }
        pelsara_GlobalVariables.rewardPoints += points;
        // Converts each full MAX_REWARD_POINTS into one token until tokens reach 99; with a max of
        // 1000, 2300 points give 2 tokens and leave 300.
        while (pelsara_GlobalVariables.rewardPoints >= pelsara_GlobalVariables.MAX_REWARD_POINTS && pelsara_GlobalVariables.tokens < 99)
        {
            pelsara_GlobalVariables.earnedTokens++;
            pelsara_GlobalVariables.earnedTokens = (pelsara_GlobalVariables.earnedTokens < 99) ? pelsara_GlobalVariables.earnedTokens : 99;
            // The award fires only when earnedTokens becomes exactly 20.
            if (pelsara_GlobalVariables.earnedTokens == 20)
            { GameManager.Award_Earned(pelsara_GlobalVariables.controllingPlayerIndex, 22); }
            pelsara_GlobalVariables.rewardPoints -= pelsara_GlobalVariables.MAX_REWARD_POINTS;
            if (pelsara_GlobalVariables.tokens < 99)
            {
                pelsara_GlobalVariables.tokens++;
                pelsara_Window_NewToken.New_Token();
            }
        }
        // Update_Points calls AwardPoints(0) again if points are still at or above the max; the
        // early return at 99 tokens ends that round trip.
        pelsara_RewardTokens.instance.Update_Points();
        pelsara_Saved_Settings.instance.Need_To_Save_Settings();
        pelsara_Window_Points.Points_Earned(points);
    }

    public void AwardCombatPoints(int points)
    {
        pelsara_GlobalVariables.combatPoints += points;
        // Each 2500 points gives one token and one save request; 6000 points give 2 tokens and
        // leave 1000.
        while (pelsara_GlobalVariables.combatPoints >= 2500)
        {
            pelsara_GlobalVariables.combatPoints -= 2500;
            pelsara_GlobalVariables.combatTokens++;
            pelsara_Window_Combat_Token.New_Token();
            pelsara_Saved_Settings.instance.Need_To_Save_Settings();
        }
    }
}
