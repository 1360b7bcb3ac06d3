/*
 * Links team changes to the multiplayer chat and checks team data received over the network. Start
 * hooks the chat manager's team and squad handlers to the team manager's local-player callbacks
 * and subscribes the validator, and OnDestroy removes all three.
 */
using UnityEngine;

namespace MelriVia
{
    public class pelsara_g_Teams_MP : MonoBehaviour
    {
        private void Start()
        {
            // Team change callbacks
            pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange      +=
                pelsara_Manager_MP_Chat.instance.Team_Changed;
            pelsara_Team_Manager.instance.cb_LocalPlayerSquadOnlyChange +=
                pelsara_Manager_MP_Chat.instance.Squad_Changed;

            // RPC validation
            pelsara_MP.event_Received_Player_Team_Info += event_Validate_Team_Info;
        }

        private void OnDestroy()
        {
            // Clean up to avoid leaks if this object is destroyed
            pelsara_Team_Manager.instance.cb_LocalPlayerTeamChange      -=
                pelsara_Manager_MP_Chat.instance.Team_Changed;
            pelsara_Team_Manager.instance.cb_LocalPlayerSquadOnlyChange -=
                pelsara_Manager_MP_Chat.instance.Squad_Changed;
            pelsara_MP.event_Received_Player_Team_Info                  -=
                event_Validate_Team_Info;
        }

        /// <summary>
        /// Team is clamped before squad because the squad bound is read from teams[newTeam]: with
        /// numTeams 2, team 3 becomes 0, and squad 6 becomes 0 if team 0 has 6 squads or fewer.
        /// </summary>
        public void event_Validate_Team_Info(int pid, int newTeam, int newSquad)
        {
            // Clamp team ID
            newTeam  = (byte)((newTeam  < pelsara_Team_Manager.instance.numTeams)      ? newTeam  : 0);
            // Clamp squad ID
            newSquad = (byte)((newSquad < pelsara_Team_Manager.instance.teams[newTeam].numSquads)
                       ? newSquad
                       : 0);

            // The clamped values are stored on the player at pid and then passed to the team
            // manager with that player's networkID.
            pelsara_MP_Networked_Player.onlinePlayers[pid].team  = newTeam;
            pelsara_MP_Networked_Player.onlinePlayers[pid].squad = newSquad;

            pelsara_Team_Manager.instance.Receive_Player_Team_From_Network(
                newTeam,
                pelsara_MP_Networked_Player.onlinePlayers[pid].networkID,
                newSquad
            );
        }
    }
}
