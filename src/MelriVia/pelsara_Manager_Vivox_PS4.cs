/*
 * Keeps Vivox voice chat off while chatRestrictionsInEffect is true. Update closes active chat as
 * soon as restrictions apply, and each room, scene, round, squad and team hook forwards to the
 * base behaviour only when no restriction is set.
 */
using UnityEngine;
using VivoxUnity;

namespace MelriVia {
/// <summary>
/// PS4 Vivox Manager, checks for user related chat restritions in effect and
/// disables chat if necessary.
/// </summary>
public class pelsara_Manager_Vivox_PS4 : pelsara_Manager_Vivox
    {
        /// <summary>
        /// Polled every frame; nothing happens unless chat is active, so Close_Chat_Down is reached
        /// only for an active, restricted chat.
        /// </summary>
        private void Update()
        {
            if (!chatActive)
            {
                return;
            }
            if (chatRestrictionsInEffect == true)
            {
                Close_Chat_Down();
                return;
            }
        }
        /// <summary>
        /// Under restriction the base join handling is skipped entirely.
        /// </summary>
        public override void Room_Joined()
        {
            if(chatRestrictionsInEffect == false )
            {
                base.Room_Joined();
            }
        }
        public override void Scene_Manager_Ready(bool waitForTeam)
        {
            if (chatRestrictionsInEffect == false)
            {
                base.Scene_Manager_Ready(waitForTeam);
            }
        }
        public override void Round_Over()
        {
            if (chatRestrictionsInEffect == false)
            {
                base.Round_Over();
            }
        }
        public override void Squad_Changed()
        {
            if (chatRestrictionsInEffect == false)
            {
                base.Squad_Changed();
            }
        }
        public override void Team_Changed()
        {
            if (chatRestrictionsInEffect == false)
            {
                base.Team_Changed();
            }
        }
    }

}
