using UnityEngine;

namespace MelriVia
{
    // Base of the voice chat back-ends (pelsara_Manager_Vivox, pelsara_NetChat): keeps the chat state they share
    public class pelsara_Manager_MP_Chat : MonoBehaviour
    {
        public static pelsara_Manager_MP_Chat instance;

        protected bool chatActive;                  // a chat session is running
        protected bool chatIsMuted;                 // the local player muted the whole chat
        protected bool haveTeam;                    // the local player has a team, so the team channel is known
        protected bool chatRestrictionsInEffect;    // the platform does not allow chat for this user

        protected virtual void Awake()
        {
            instance = this;
        }

        protected virtual void Start()
        {
            pelsara_MP.event_Level_Load_Starting -= New_Level_Starting;
            pelsara_MP.event_Level_Load_Starting += New_Level_Starting;
        }

        public virtual void Start_Chat()
        {
            chatActive = !chatRestrictionsInEffect;
        }

        public virtual void Room_Joined()
        {
            // the team is known again once the new room assigns it
            haveTeam = false;
        }

        public virtual void Room_Exited()
        {
            chatActive = false;
            haveTeam = false;
            pelsara_MP_Networked_Player.Reset_Player_Talking_Status();
        }

        public virtual void Scene_Manager_Ready(bool waitForTeam)
        {
        }

        public virtual void Need_To_Check_Players()
        {
        }

        public virtual void Player_Remove(int onlinePlayerIndex)
        {
            pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].isTalking = false;
        }

        public virtual void Player_Set_Mute(int onlinePlayerIndex, bool isMuted)
        {
            if (isMuted)
            {
                pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].isTalking = false;
            }
        }

        public virtual void Close_Chat_Down()
        {
            chatActive = false;
            pelsara_MP_Networked_Player.Reset_Player_Talking_Status();
        }

        public virtual void New_Level_Starting()
        {
            pelsara_MP_Networked_Player.Reset_Player_Talking_Status();
        }

        public virtual void SetGlobalMute(bool isMuted)
        {
            chatIsMuted = isMuted;
        }

        public virtual void Round_Over()
        {
        }

        public virtual void Squad_Changed()
        {
            haveTeam = true;
        }

        public virtual void Team_Changed()
        {
            haveTeam = true;
        }
    }
}
