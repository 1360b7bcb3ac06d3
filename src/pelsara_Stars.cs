/*
 * Works out how many stars a finished run earns on the current map in time trial, rings, bomb and
 * balloon modes by comparing the score with each mode's requirement list. Each check loads the
 * stars already saved for the map from pelsara_GlobalVariables and looks only for a higher count.
 * It then sets scoreToNextStar. When the count rose, it saves the new count and awards points
 * through pelsara_RCAC_Specific. The map is read in Start, so the checks must run after Start, and
 * saved counts only go up.
 */
using System.Collections.Generic;
using UnityEngine;

public class pelsara_Stars : MonoBehaviour
{
    public static pelsara_Stars instance;

    /// <summary>
    /// The star count fields are overwritten from the saved values on each check, so their
    /// inspector values are not used by these methods.
    /// </summary>
    [Header("Time Trial")]
    public int trialStars;
    public List<float> trialRequirements;

    [Header("Rings")]
    public int ringsStars;
    public List<float> ringsRequirements;

    [Header("Balloon")]
    public int balloonStars;
    public List<float> balloonRequirements;

    [Header("Bombs")]
    public int bombsStars;
    public List<float> bombRequirements;

    /// <summary>
    /// Threshold for the next star, or 0 when the list is empty or the best count is already held.
    /// </summary>
    public float scoreToNextStar;

    /// <summary>
    /// Maps 0 to 3 select a saved slot; any other ID starts from 0 stars and saves nothing.
    /// </summary>
    private int mapID;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Read once; the scene info instance must already exist when this Start runs.
        mapID = pelsara_Scene_Info.instance.sceneInfo.ID;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Lower scores are better here: a score at or below trialRequirements[i] earns Count minus i
    /// stars, so the list is expected to run from the fastest time upwards.
    /// </summary>
    public void CheckTimeTrialReqs(float score)
    {
        // An empty list leaves the star counts and the saved values untouched.
        if (trialRequirements.Count < 1)
        {
            scoreToNextStar = 0;
            return;
        }

        switch (mapID)
        {
            case 0:
                trialStars = pelsara_GlobalVariables.trialStarsDesert;
                break;
            case 1:
                trialStars = pelsara_GlobalVariables.trialStarsIsland;
                break;
            case 2:
                trialStars = pelsara_GlobalVariables.trialStarsNeighbourhood;
                break;
            case 3:
                trialStars = pelsara_GlobalVariables.trialStarsTraining;
                break;
            default:
                trialStars = 0;
                break;
        }

        // Starts from the entry at the saved star count, or 0 once every star is held.
        scoreToNextStar = trialStars < trialRequirements.Count ? trialRequirements[trialStars] : 0;

        // Only thresholds that would beat the saved count are tried. With requirements 60, 90, 120
        // and 1 saved star, i runs 0 and 1, so a score of 75 fails 60, passes 90, and gives 2
        // stars with 60 as the next target.
        for (var i = 0; i < trialRequirements.Count - trialStars; i++)
        {
            if (score <= trialRequirements[i])
            {
                trialStars = trialRequirements.Count - i;

                // At i 0 every star is earned, so scoreToNextStar keeps the value set above.
                if (i > 0)
                {
                    scoreToNextStar = trialRequirements[i - 1];
                }

                break;
            }
        }

        // Saves and rewards only when the count beats the saved one for this map; with no default
        // case, unknown maps save nothing.
        switch (mapID)
        {
            case 0:
                if (trialStars > pelsara_GlobalVariables.trialStarsDesert)
                {
                    pelsara_GlobalVariables.trialStarsDesert = trialStars;

                    // Points go to each star in the new total, not only to new stars: going from 1
                    // to 2 stars makes two 1000-point awards.
                    for (var i = 0; i < trialStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 1:
                if (trialStars > pelsara_GlobalVariables.trialStarsIsland)
                {
                    pelsara_GlobalVariables.trialStarsIsland = trialStars;

                    for (var i = 0; i < trialStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 2:
                if (trialStars > pelsara_GlobalVariables.trialStarsNeighbourhood)
                {
                    pelsara_GlobalVariables.trialStarsNeighbourhood = trialStars;

                    for (var i = 0; i < trialStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 3:
                if (trialStars > pelsara_GlobalVariables.trialStarsTraining)
                {
                    pelsara_GlobalVariables.trialStarsTraining = trialStars;

                    for (var i = 0; i < trialStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000 * trialStars);
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Higher scores are better: requirements are expected in ascending order, and reaching entry i
    /// gives i plus one stars.
    /// </summary>
    public void CheckRingReqs(float score)
    {
        //early exit when no requirements are found
        if (ringsRequirements.Count < 1)
        {
            scoreToNextStar = 0;
            return;
        }

        //get previously reached stars score for current map
        switch (mapID)
        {
            // The saved count for the map is also the lowest index the search below looks at.
            case 0:
                ringsStars = pelsara_GlobalVariables.ringsStarsDesert;
                break;
            case 1:
                ringsStars = pelsara_GlobalVariables.ringsStarsIsland;
                break;
            case 2:
                ringsStars = pelsara_GlobalVariables.ringsStarsNeighbourhood;
                break;
            case 3:
                ringsStars = pelsara_GlobalVariables.ringsStarsTraining;
                break;
            default:
                ringsStars = 0;
                break;
        }

        //set score at max val if already at max stars
        scoreToNextStar = ringsStars < ringsRequirements.Count ? ringsRequirements[ringsStars] : 0;

        //check if we got more stars
        for (var i = ringsRequirements.Count - 1; i >= ringsStars; --i)
        {
            // Searches from the hardest threshold down to the saved count and stops at the first
            // one met. With 10, 20, 30 and 1 saved star, i tries 2 then 1, so a score of 25 gives
            // 2 stars and 30 as the next target.
            if (score >= ringsRequirements[i])
            {
                ringsStars = i + 1;

                // When the top threshold is met, scoreToNextStar keeps the value set before the
                // search.
                if (i < ringsRequirements.Count - 1)
                {
                    scoreToNextStar = ringsRequirements[i + 1];
                }

                break;
            }
        }

        switch (mapID)
        {
            case 0:
                if (ringsStars > pelsara_GlobalVariables.ringsStarsDesert)
                {
                    pelsara_GlobalVariables.ringsStarsDesert = ringsStars;

                    // Every star in the new total earns 1000 points, so rising from 1 to 3 stars
                    // awards 3000.
                    for (var i = 0; i < ringsStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 1:
                if (ringsStars > pelsara_GlobalVariables.ringsStarsIsland)
                {
                    pelsara_GlobalVariables.ringsStarsIsland = ringsStars;

                    for (var i = 0; i < ringsStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 2:
                if (ringsStars > pelsara_GlobalVariables.ringsStarsNeighbourhood)
                {
                    pelsara_GlobalVariables.ringsStarsNeighbourhood = ringsStars;

                    for (var i = 0; i < ringsStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 3:
                if (ringsStars > pelsara_GlobalVariables.ringsStarsTraining)
                {
                    pelsara_GlobalVariables.ringsStarsTraining = ringsStars;

                    for (var i = 0; i < ringsStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Same search and saving as CheckRingReqs, applied to bombRequirements and the saved bomb star
    /// counts.
    /// </summary>
    public void CheckBombReqs(float score)
    {
        //early exit when no requirements are found
        if (bombRequirements.Count < 1)
        {
            scoreToNextStar = 0;
            return;
        }

        //get previously reached stars score for current map
        switch (mapID)
        {
            case 0:
                bombsStars = pelsara_GlobalVariables.bombsStarsDesert;
                break;
            case 1:
                bombsStars = pelsara_GlobalVariables.bombsStarsIsland;
                break;
            case 2:
                bombsStars = pelsara_GlobalVariables.bombsStarsNeighbourhood;
                break;
            case 3:
                bombsStars = pelsara_GlobalVariables.bombsStarsTraining;
                break;
            default:
                bombsStars = 0;
                break;
        }

        scoreToNextStar = bombsStars < bombRequirements.Count ? bombRequirements[bombsStars] : 0;

        //check if we got more stars
        for (var i = bombRequirements.Count - 1; i >= bombsStars; --i)
        {
            if (score >= bombRequirements[i])
            {
                bombsStars = i + 1;

                if (i < bombRequirements.Count - 1)
                {
                    scoreToNextStar = bombRequirements[i + 1];
                }

                break;
            }
        }

        // Saved per map only when higher; each star in the new total earns 1000 points.
        switch (mapID)
        {
            case 0:
                if (bombsStars > pelsara_GlobalVariables.bombsStarsDesert)
                {
                    pelsara_GlobalVariables.bombsStarsDesert = bombsStars;

                    for (var i = 0; i < bombsStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 1:
                if (bombsStars > pelsara_GlobalVariables.bombsStarsIsland)
                {
                    pelsara_GlobalVariables.bombsStarsIsland = bombsStars;

                    for (var i = 0; i < bombsStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 2:
                if (bombsStars > pelsara_GlobalVariables.bombsStarsNeighbourhood)
                {
                    pelsara_GlobalVariables.bombsStarsNeighbourhood = bombsStars;

                    for (var i = 0; i < bombsStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 3:
                if (bombsStars > pelsara_GlobalVariables.bombsStarsTraining)
                {
                    pelsara_GlobalVariables.bombsStarsTraining = bombsStars;

                    for (var i = 0; i < bombsStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Same as CheckRingReqs, for balloonRequirements and the saved balloon star counts.
    /// </summary>
    public void CheckBalloonReqs(float score)
    {
        //early exit when no requirements are found
        if (balloonRequirements.Count < 1)
        {
            scoreToNextStar = 0;
            return;
        }

        //get previously reached stars score for current map
        switch (mapID)
        {
            case 0:
                balloonStars = pelsara_GlobalVariables.balloonStarsDesert;
                break;
            case 1:
                balloonStars = pelsara_GlobalVariables.balloonStarsIsland;
                break;
            case 2:
                balloonStars = pelsara_GlobalVariables.balloonStarsNeighbourhood;
                break;
            case 3:
                balloonStars = pelsara_GlobalVariables.balloonStarsTraining;
                break;
            default:
                balloonStars = 0;
                break;
        }

        scoreToNextStar = balloonStars < balloonRequirements.Count ? balloonRequirements[balloonStars] : 0;

        //check if we got more stars
        for (var i = balloonRequirements.Count - 1; i >= balloonStars; --i)
        {
            if (score >= balloonRequirements[i])
            {
                balloonStars = i + 1;

                if (i < balloonRequirements.Count - 1)
                {
                    scoreToNextStar = balloonRequirements[i + 1];
                }

                break;
            }
        }

        // Unknown map IDs match no case, so nothing is saved or awarded.
        switch (mapID)
        {
            case 0:
                if (balloonStars > pelsara_GlobalVariables.balloonStarsDesert)
                {
                    pelsara_GlobalVariables.balloonStarsDesert = balloonStars;

                    for (var i = 0; i < balloonStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 1:
                if (balloonStars > pelsara_GlobalVariables.balloonStarsIsland)
                {
                    pelsara_GlobalVariables.balloonStarsIsland = balloonStars;

                    for (var i = 0; i < balloonStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 2:
                if (balloonStars > pelsara_GlobalVariables.balloonStarsNeighbourhood)
                {
                    pelsara_GlobalVariables.balloonStarsNeighbourhood = balloonStars;

                    for (var i = 0; i < balloonStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
            case 3:
                if (balloonStars > pelsara_GlobalVariables.balloonStarsTraining)
                {
                    pelsara_GlobalVariables.balloonStarsTraining = balloonStars;

                    for (var i = 0; i < balloonStars; i++)
                    {
                        pelsara_RCAC_Specific.instance.AwardPoints(1000);
                    }
                }

                break;
        }
    }
}
