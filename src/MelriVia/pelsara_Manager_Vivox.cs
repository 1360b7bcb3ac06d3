/*
 * Drives voice chat for a multiplayer room through the VivoxVoiceManager singleton: joining a room
 * logs the local player in, and once the scene manager is ready one audio-only channel is joined,
 * chosen from lobby, team or squad. Game callbacks inherited from pelsara_Manager_MP_Chat feed
 * into login, logout and channel switching. Vivox events feed back into the login flags and into a
 * per-channel roster of instantiated member objects. The flags isLoggedIn, loginInProcess and
 * logoutInProcess let overlapping requests settle, so a logout asked for during a login is
 * finished when the login callback arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VivoxUnity;

namespace MelriVia
{
    /// <summary>
    /// Vivox_Manager - controls the Vivox Voice Chat
    /// </summary>
    public class pelsara_Manager_Vivox : pelsara_Manager_MP_Chat
    {
        #region Variables

        /// <summary>
        /// Instantiated under this object for each participant added; it must carry a
        /// pelsara_Vivox_Chat_Member component, which UpdateParticipantRoster fetches and sets up.
        /// </summary>
        public GameObject rosterItemPrefab;
        public const string eventPropertySpeech = "SpeechDetected";
        /// <summary>
        /// Name of the channel last requested by a Join method, used to skip reconnecting to the
        /// same channel; Logout_Player empties it so the next join request reconnects.
        /// </summary>
        string currentJoinedChannel = "";

        /// <summary>
        /// Roster per Vivox channel: a list is created when the channel's first participant is
        /// added, and the list and its member objects are destroyed by Clear_Channel or
        /// Clear_All_Channels.
        /// </summary>
        private Dictionary<ChannelId, List<pelsara_Vivox_Chat_Member>> channelList = new Dictionary<ChannelId, List<pelsara_Vivox_Chat_Member>>();
        private bool isLoggedIn = false;

        /// <summary>
        /// True from the Login call until OnUserLoggedIn; Scene_Manager_Ready treats it as not
        /// ready yet.
        /// </summary>
        private bool loginInProcess = false;
        /// <summary>
        /// True from Logout_Player until OnUserLoggedOut; while set, a login that completes is
        /// immediately logged back out.
        /// </summary>
        private bool logoutInProcess = false;
        private string teamChannelname;
        private string squadChannelName;
        private string lobbyChannelName;

        private pelsara_Vivox_Chat_Member newRosterItem;
        private GameObject newRosterObject;

        /// <summary>
        /// Shared scratch reference that points at whichever channel list was last touched, not a
        /// separate copy.
        /// </summary>
        List<pelsara_Vivox_Chat_Member> localChatMemberListVar = new List<pelsara_Vivox_Chat_Member>();
        #endregion

        /// <summary>
        /// Set to the channel in which the local participant was reported as added.
        /// </summary>
        ChannelId currentChannel;




        protected override void Start()
        {

          


            base.Start();

            // These subscriptions are undone in OnDestroy so the singleton does not call back into
            // a destroyed object.
            VivoxVoiceManager.instance.OnParticipantAddedEvent += OnParticipantAdded;
            VivoxVoiceManager.instance.OnParticipantRemovedEvent += OnParticipantRemoved;
            VivoxVoiceManager.instance.OnChannelDisconnectedEvent += OnChannelDisconnected;
            VivoxVoiceManager.instance.OnUserLoggedOutEvent += OnUserLoggedOut;
            VivoxVoiceManager.instance.OnUserLoggedInEvent += OnUserLoggedIn;
        }


        /// <summary>
        /// Shuts down the Voice Chat System
        /// </summary>
        protected void OnDestroy()
        {

            // The singleton may already be gone during teardown, so handlers are removed only
            // while it still exists.
            if (VivoxVoiceManager.instance != null)
            {
                VivoxVoiceManager.instance.OnParticipantAddedEvent -= OnParticipantAdded;
                VivoxVoiceManager.instance.OnParticipantRemovedEvent -= OnParticipantRemoved;
                VivoxVoiceManager.instance.OnChannelDisconnectedEvent -= OnChannelDisconnected;
                VivoxVoiceManager.instance.OnUserLoggedOutEvent -= OnUserLoggedOut;
                VivoxVoiceManager.instance.OnUserLoggedInEvent -= OnUserLoggedIn;
            }



        }
       
        #region Callbacks

        public override void Room_Joined()
        {
            
            base.Room_Joined();

            // The room name becomes the lobby channel name, which Login_Player puts into the login
            // identifier and team and squad names build on, so it is set before logging in.
            lobbyChannelName = pelsara_MP.currentRoomName;
            Login_Player();
            pelsara_MP_Networked_Player.Reset_Player_Talking_Status();


        }
        public override void Scene_Manager_Ready(bool waitForTeam)
        {
            base.Scene_Manager_Ready(waitForTeam);
            // If not logged in, a login is still pending, or a team is required but not yet
            // assigned, channel setup is deferred to a coroutine that polls every quarter second.
            if (!isLoggedIn || loginInProcess || (waitForTeam && !haveTeam))
            {
                if (!isLoggedIn)
                {
                    Login_Player();
                }
                StartCoroutine(Wait_For_Login_To_Complete(waitForTeam));
            }
            else
            {
                Setup_And_Join_Channel();
            }
        }
        public override void Player_Set_Mute(int onlinePlayerIndex, bool isMuted)
        {
            base.Player_Set_Mute(onlinePlayerIndex, isMuted);

            // Muting the local player switches all voice input and output instead of a single
            // roster entry.
            if (onlinePlayerIndex == pelsara_MP_Networked_Player.localPlayerOnlineIndex)
            {
                SetGlobalMute(isMuted);
                return;
            }
            // A player can appear in more than one channel list, so every list is scanned.
            foreach (List<pelsara_Vivox_Chat_Member> chatMemberList in channelList.Values)
            {
                for (int x = 0; x < chatMemberList.Count; x++)
                {
                    if (chatMemberList[x].onlineIndex == onlinePlayerIndex)
                    {
                        chatMemberList[x].Set_Mute_Status(isMuted);
                    }
                }
            }
            // Clearing isTalking on mute stops a talking indicator from staying on for a silenced
            // player.
            if (isMuted == true)
            {
                pelsara_MP_Networked_Player.onlinePlayers[onlinePlayerIndex].isTalking = false;
            }
        }
        public override void Room_Exited()
        {
            
            base.Room_Exited();
            Logout_Player();
           


        }
        public override void Close_Chat_Down()
        {
           
            base.Close_Chat_Down();
            Logout_Player();
            
        }
        public override void SetGlobalMute(bool isMuted)
        {
            base.SetGlobalMute(isMuted);
            if (isMuted == true)
            {
                pelsara_MP_Networked_Player.Reset_Player_Talking_Status();
            }
            // Remembered so OnUserLoggedIn can apply it later, because the devices are only
            // changed while logged in.
            chatIsMuted = isMuted;

            if (isLoggedIn)
            {

                VivoxVoiceManager.instance.AudioInputDevices.Muted = isMuted;
                VivoxVoiceManager.instance.AudioOutputDevices.Muted = isMuted;
            }
        }
        /// <summary>
        /// Moves voice back to the lobby channel without logging out.
        /// </summary>
        public override void Round_Over()
        {
            Join_Lobby_Channel();
        }
        public override void Squad_Changed()
        {
            base.Squad_Changed();
            Setup_And_Join_Channel();
        }
        public override void Team_Changed()
        {
            base.Team_Changed();
            Setup_And_Join_Channel();
        }

        #endregion

        #region Vivox Callbacks

        private void OnChannelDisconnected(ChannelId channel)
        {


            // Disconnects for channels with no roster are ignored, since Clear_Channel indexes the
            // dictionary directly.
            if (channelList.ContainsKey(channel))
            {
                Clear_Channel(channel);
            }
            
        }
        private void OnUserLoggedIn()
        {

            loginInProcess = false;
            isLoggedIn = true;
            // A logout requested while the login was in flight is completed here, because
            // Logout_Player calls Logout only when already logged in.
            if (logoutInProcess)
            {
                VivoxVoiceManager.instance.Logout();
                return;
            }
            // Applies the mute state that SetGlobalMute stored while logged out.
            VivoxVoiceManager.instance.AudioInputDevices.Muted = chatIsMuted;
            VivoxVoiceManager.instance.AudioOutputDevices.Muted = chatIsMuted;

        }
        private void OnUserLoggedOut()
        {
            logoutInProcess = false;
            isLoggedIn = false;

        }
        private void OnParticipantAdded(string userName, ChannelId channel, IParticipant participant)
        {
            UpdateParticipantRoster(participant, channel, true);
        }

        private void OnParticipantRemoved(string userName, ChannelId channel, IParticipant participant)
        {
            UpdateParticipantRoster(participant, channel, false);
        }


        #endregion


        #region Coroutines
        IEnumerator Wait_For_Login_To_Complete(bool waitForTeam)
        {
            // Loops with no timeout until logged in and, when required, a team is assigned.
            while (!isLoggedIn || (waitForTeam && !haveTeam))
            {
                yield return pelsara_Main_Game.waitForQuarterSecond;;
            }
            Setup_And_Join_Channel();


        }
        #endregion
        
        #region Vivox Login Methods

        /// <summary>
        /// Logs the player into the voice chat
        /// </summary>
        protected void Login_Player()
        {
            

            // A negative index means the local player has no onlinePlayers entry; one is added,
            // and if that also fails the login is abandoned.
            if (pelsara_MP_Networked_Player.localPlayerOnlineIndex < 0)
            {
                pelsara_MP_Networked_Player.localPlayerOnlineIndex = pelsara_MP_Networked_Player.Add_Local_Player();
                if (pelsara_MP_Networked_Player.localPlayerOnlineIndex < 0)
                {
                    return;
                }
            }

            // Repeated requests are ignored while a session exists or is being opened.
            if (isLoggedIn || loginInProcess)
            {
                return;

            }
            loginInProcess = true;
            logoutInProcess = false;


            // Roster objects left from an earlier session are destroyed before the new one starts.
            Clear_All_Channels();

            if (pelsara_MP_Gameplay.instance != null)
            {
                // Removing before adding keeps New_Level_Starting subscribed once across repeated
                // logins.
                pelsara_MP.event_Level_Load_Starting -= New_Level_Starting;
                pelsara_MP.event_Level_Load_Starting += New_Level_Starting;
            }

            
            // The second argument joins the network ID and lobby name, e.g. network ID 42 in room
            // "Arena" gives "42_Arena".
            VivoxVoiceManager.instance.Login(pelsara_MP.currentPlayerName, pelsara_MP_Networked_Player.onlinePlayers[pelsara_MP_Networked_Player.localPlayerOnlineIndex].networkID.ToString() + "_" + lobbyChannelName);
        }

        /// <summary>
        /// Logs the player of the voice chat
        /// </summary>
        void Logout_Player()
        {
            // Repeated logout requests are ignored until OnUserLoggedOut clears the flag or
            // Login_Player resets it.
            if (logoutInProcess)
            {
                return;
            }
            logoutInProcess = true;
            loginInProcess = false;
            // Cleared so the next Scene_Manager_Ready with waitForTeam waits for a team again.
            haveTeam = false;
            
            currentJoinedChannel = "";
            if (pelsara_MP_Gameplay.instance != null)
            {
                pelsara_MP.event_Level_Load_Starting -= New_Level_Starting;
            }

            Clear_All_Channels();
            VivoxVoiceManager.instance.DisconnectAllChannels();
            
            pelsara_MP_Networked_Player.Reset_Player_Talking_Status();

            chatActive = false;
            // If a login is still pending, OnUserLoggedIn sees logoutInProcess and performs the
            // Logout instead.
            if (isLoggedIn == true)
            {
                VivoxVoiceManager.instance.Logout();
            }



        }

        public void Clear_Channel(ChannelId channel)
        {
            // Requires the channel to be present; the indexer throws KeyNotFoundException
            // otherwise.
            localChatMemberListVar = channelList[channel];
            for (int x = 0; x < localChatMemberListVar.Count; x++)
            {
                Destroy(localChatMemberListVar[x].gameObject);
            }
            localChatMemberListVar.Clear();
            channelList.Remove(channel);
        }

        public void Clear_All_Channels()
        {

            // Member GameObjects of every channel are destroyed before the dictionary itself is
            // emptied.
            foreach (List<pelsara_Vivox_Chat_Member> chatMemberList in channelList.Values)
            {

                for (int x = 0; x < chatMemberList.Count; x++)
                {
                    Destroy(chatMemberList[x].gameObject);
                }

                chatMemberList.Clear();
            }
            channelList.Clear();
        }


        #endregion

        #region Vivox Channel Methods


        void Setup_And_Join_Channel()
        {
            // Without a session nothing is joined; Wait_For_Login_To_Complete calls this again
            // after login.
            if (!isLoggedIn)
            {
                return;
            }
            chatActive = true;
            // Names grow by appending short names, e.g. lobby "Arena", team "Red" and squad "A"
            // give "Arena_Red" and "Arena_Red_A"; the local team and squad IDs must be valid
            // indexes into pelsara_Variables.teams.
            teamChannelname = lobbyChannelName + "_" + pelsara_Variables.teams[pelsara_MP_Networked_Player.localPlayerTeamID].teamNameShort;
            squadChannelName = teamChannelname + "_" + pelsara_Variables.teams[pelsara_MP_Networked_Player.localPlayerTeamID].squads[pelsara_MP_Networked_Player.localPlayerSquadID].squadNameShort;


            // During a match the four listed modes use squad channels and every other match type
            // uses the team channel; outside play the lobby channel is used.
            if (pelsara_MP_Gameplay.currentGameplayState == pelsara_MP_Gameplay.Gameplay_State.Game_Playing)
            {

                switch (pelsara_MP_Gameplay.currentGameType.typeOfMatch)
                {
                    case pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch:
                    case pelsara_Data_Online_Game.Online_Game_Type.CaptureTheFlag:
                    case pelsara_Data_Online_Game.Online_Game_Type.AttackAndDefend:
                    case pelsara_Data_Online_Game.Online_Game_Type.Defenders:

                        Join_Squad_Channel();

                        break;
                    default:

                        Join_Team_Channel();

                        break;

                }
            }
            else
            {

                Join_Lobby_Channel();
            }



        }

        void Join_Lobby_Channel()
        {

            // Every channel is disconnected before joining, so only one voice channel is joined at
            // a time.
            if (currentJoinedChannel != lobbyChannelName)
            {
                currentJoinedChannel = lobbyChannelName;
                VivoxVoiceManager.instance.DisconnectAllChannels();
                VivoxVoiceManager.instance.JoinChannel(lobbyChannelName, ChannelType.NonPositional, VivoxVoiceManager.ChatCapability.AudioOnly, null);
                
            }


        }

        void Join_Team_Channel()
        {
            // Same single-channel switch as the lobby join, keyed on the team channel name.
            if (currentJoinedChannel != teamChannelname)
            {
                currentJoinedChannel = teamChannelname;
                VivoxVoiceManager.instance.DisconnectAllChannels();
                VivoxVoiceManager.instance.JoinChannel(teamChannelname, ChannelType.NonPositional, VivoxVoiceManager.ChatCapability.AudioOnly, null);
                
            }


        }

        void Join_Squad_Channel()
        {
            // Same single-channel switch as the lobby join, keyed on the squad channel name.
            if (currentJoinedChannel != squadChannelName)
            {
                currentJoinedChannel = squadChannelName;
                VivoxVoiceManager.instance.DisconnectAllChannels();
                VivoxVoiceManager.instance.JoinChannel(squadChannelName, ChannelType.NonPositional, VivoxVoiceManager.ChatCapability.AudioOnly, null);
                
            }

        }


        private void UpdateParticipantRoster(IParticipant participant, ChannelId channel, bool isAddParticipant)
        {

            if (isAddParticipant == true)
            {
                // The local participant's own arrival records which channel this client is now in.
                if (participant.IsSelf == true)
                {

                    currentChannel = channel;
                }
                newRosterObject = Instantiate(rosterItemPrefab, gameObject.transform);
                newRosterItem = newRosterObject.GetComponent<pelsara_Vivox_Chat_Member>();
                // An existing channel gets the member appended; a new channel gets a fresh list
                // holding just this member.
                if (channelList.ContainsKey(channel))
                {
                   
                    channelList.TryGetValue(channel, out localChatMemberListVar);
                    newRosterItem.Setup_Member(participant);
                    localChatMemberListVar.Add(newRosterItem);
                    channelList[channel] = localChatMemberListVar;
                }
                else
                {
                   
                    localChatMemberListVar = new List<pelsara_Vivox_Chat_Member>();
                    newRosterItem.Setup_Member(participant);
                    localChatMemberListVar.Add(newRosterItem);
                    channelList.Add(channel, localChatMemberListVar);
                }
                // An onlineIndex of -1 means the participant matched no online player; a matched
                // player already muted or blocked locally has the roster item muted and is
                // cross-muted through Vivox.
                if (newRosterItem.onlineIndex > -1 && (pelsara_MP_Networked_Player.onlinePlayers[newRosterItem.onlineIndex].isMuted || pelsara_MP_Networked_Player.onlinePlayers[newRosterItem.onlineIndex].isBlocked))
                {
                    newRosterItem.Set_Mute_Status(true);
                    VivoxVoiceManager.instance.Cross_Mute(participant.Account);
                }

            }
            else
            {

                

               if(channelList.ContainsKey(channel))
                {
                    // Removal matches by account name; if no entry matches nothing happens, and an
                    // emptied list stays in the dictionary.
                    pelsara_Vivox_Chat_Member rosterItemToRemove = channelList[channel].Find(p => p.Participant.Account.Name == participant.Account.Name);
                    if (rosterItemToRemove != null)
                    {
                        channelList[channel].Remove(rosterItemToRemove);
                        Destroy(rosterItemToRemove.gameObject);
                    }
                }
               
            }
        }

        #endregion

    }
}
