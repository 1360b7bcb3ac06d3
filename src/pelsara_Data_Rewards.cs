public class pelsara_Data_Rewards
{
    // Award ids (index into pelsara_GlobalVariables.playerScores[].awardEarned)
    public static class earned_Goal_Types
    {
        public const ushort Found5HiddenItems = 15;
        public const ushort GotAllHiddenItems = 16;
    }
}
