// Indices into the online player stats, as passed to pelsara_MP_Networked_Player.Increment_Local_Player_Stat
public static class STAT
{
    public const int SHOTS_FIRED = (int)MelriVia.pelsara_MP.Stats_Player.Shots;
}
