using UnityEngine;

public class pelsara_Window_Scoreboard_Generic_Player_List : MonoBehaviour
{
    // Index of the scoreboard panel (team) that has the input focus
    public static int scoreboardSelectedTeam;
}
