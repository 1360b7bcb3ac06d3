using UnityEngine;

public class pelsara_Data_Online_Game : ScriptableObject
{
    public enum Online_Game_Type
    {
        TeamDeathMatch,
        FreeForAll,
        CaptureTheFlag,
        BattleRoyale,
        AttackAndDefend,
        Lobby,
        Defenders,
        SinglePlayer,
        CoOp,
        OfflineCoOp,
        OnlineDuelCoOp,
        RaceAgainstTheClock
    }

    // ================
    // = Main Members =
    // ================
    public byte id;
    public Online_Game_Type typeOfMatch;
    public bool isActive = true;

    // Seconds for a round, and for the lobby before it starts
    public float timeLimit = 300f;
    public float lobbyTime = 30f;
}
