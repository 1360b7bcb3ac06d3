// Award ids of the rings mode (index into pelsara_GlobalVariables.playerScores[].awardEarned)
public enum Achievements
{
    ringsMod = 4,    // beat the rings mode score
    ringTime1 = 5,   // 10 rings in one round
    ringTime2 = 7    // 20 rings in one round
}
