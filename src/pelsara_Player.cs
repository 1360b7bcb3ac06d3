/*
 * Holds a player's class, team, gender and dialogue references; pelsara_Start copies the assigned
 * team's id into curTeam, and subclasses can override both virtual methods.
 */
using UnityEngine;
using MelriVia;

public class pelsara_Player : MonoBehaviour
{
    public int playerClass;
    public pelsara_Data_Team playerTeam;
    public pelsara_Player_Dialogue mainDialogue;

    public Gender playerGender;
    public int curTeam = 1;

    [System.NonSerialized] public int indexInNetworkList = -1;

    [System.NonSerialized] public ushort indexInPlayerList;

    [System.NonSerialized] public Player_Type currentPlayerType;

    public enum Gender { Male, Female };

    public enum Player_Type { LocalPlayer, RemotePlayer, AiPlayer };

    public virtual void Remove_Player_From_Gameplay()
    {
    }

    public virtual void pelsara_Start(GameObject mainCharacter)
    {
        // Without a team asset, curTeam keeps its serialized value, which is 1 by default.
        if (playerTeam != null) { curTeam = playerTeam.id; }
    }
}
