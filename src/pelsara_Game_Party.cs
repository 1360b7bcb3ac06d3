/*
 * Extends GameManager with entry points for match countdown and game creation outcomes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MelriVia;
using static MelriVia.pelsara_CharacterType;
using static pelsara_Manager_Audio;
using static GameManager;
using static pelsara_Manager_Misc;
using static pelsara_Data_Event;

public class pelsara_Game_Party : GameManager
{
    public void Start_Match_Countdown()
    {
    }

    public void Pause_Countdown()
    {
    }

    public void New_Game_Created()
    {
    }

    public void Failed_To_Create_Game()
    {
    }
}
