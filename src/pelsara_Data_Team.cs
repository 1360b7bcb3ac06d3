using UnityEngine;

public class pelsara_Data_Team : ScriptableObject
{
    // ================
    // = Main Members =
    // ================
    public string teamName;
    public int id;
    public int playerCount;
    public int maxPlayers;
    public pelsara_Data_Team[] enemyTeams;
    public pelsara_Data_Team[] allyTeams;

    // Incase we want to disable in game usage
    public bool inUse = true;
}
