/*
 * Enters online matches through Game.Enter_Match and checks voice chat, the bad-word filter and
 * player reporting. It goes by what the game logs and shows and, for native plug-ins, by what they
 * write to the process's standard output. Game.Logged returns what was logged while its commands
 * ran, and Native_Output does the same for file descriptor 1, which plug-in output reaches without
 * going through Console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using MelriVia;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Voice chat in a room the player created, the bad-word filter, and reporting a player from the scoreboard.
    public class VoiceAndReportTests
    {
        /// <summary>
        /// libc calls that duplicate and close file descriptors, used to point descriptor 1 at a
        /// file and back again.
        /// </summary>
        [DllImport("libc")] private static extern int dup(int fd);
        [DllImport("libc")] private static extern int dup2(int fd, int fd2);
        [DllImport("libc")] private static extern int close(int fd);

        // What the native plug-ins print on the process's standard output while the commands run.
        private static string Native_Output(params string[] commands)
        {
            string path = Path.GetTempFileName();
            // A copy of the current standard output, kept so it can be put back afterwards.
            int saved = dup(1);
            using (FileStream file = File.OpenWrite(path))
            {
                // Descriptor 1 now refers to the temp file, so native writes to standard output
                // land there; on Unix the handle value is the file descriptor.
                dup2((int)file.SafeFileHandle.DangerousGetHandle(), 1);
                // The restore is in finally so a failing command still gives standard output back,
                // and the saved copy is closed once restored.
                try { Game.Type(commands); }
                finally { dup2(saved, 1); close(saved); }
            }
            string output = File.ReadAllText(path);
            File.Delete(path);
            return output;
        }

        [Fact]
        public void Joining_logs_in_to_the_squad_channel_the_local_row_mutes_the_chat_round_over_moves_to_the_lobby_channel_and_leaving_logs_out()
        {
            // A team match with a 20 second limit; the returned log covers the join, when the
            // voice login and channel join happen.
            string log = Game.Enter_Match(pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch, 20f);
            string user = pelsara_MP_Networked_Player.localPlayerNetworkID + "_Pilot";
            // The squad channel name is built from the team and squad IDs the local player got in
            // this match.
            string squad = "Pilot_" + pelsara_MP_Networked_Player.localPlayerTeamID + "_" + pelsara_MP_Networked_Player.localPlayerSquadID;
            Assert.Contains("VivoxVoice: Logged in as " + user + " (Pilot)", log);
            Assert.Contains("VivoxVoice: Joined channel " + squad, log);

            // the local row is selected as the scoreboard opens: Return mutes the microphone and the speakers, A unmutes
            int local = pelsara_MP_Networked_Player.localPlayerOnlineIndex;
            Game.Type("key H", "frames 5", "key Return", "frames 5");
            // The local player's row is found by the name Pilot, the local name in these matches.
            pelsara_Scoreboard_Row row = Array.Find(UnityEngine.Object.FindObjectsOfType<pelsara_Scoreboard_Row>(), r => r.playerName.text == "Pilot");
            // Assert.Same checks identity: the icon must be the row's muted sprite object itself.
            Assert.Same(row.muted, row.audioIcon.sprite);
            Assert.True(VivoxVoiceManager.instance.AudioInputDevices.Muted && VivoxVoiceManager.instance.AudioOutputDevices.Muted);
            Assert.Contains("Disable Chat: Enable Chat", Game.Screen());
            // speech heard while muted (what the roster member passes on from Vivox) does not show; unmuted it does
            pelsara_MP_Networked_Player.Set_Player_Talking_Status(local, true);
            Game.Type("frames 2");
            Assert.DoesNotContain("Talking Player: Pilot", Game.Screen());
            Game.Type("hold Action1", "frames 1", "release Action1", "frames 5");
            Assert.False(VivoxVoiceManager.instance.AudioInputDevices.Muted || VivoxVoiceManager.instance.AudioOutputDevices.Muted);
            pelsara_MP_Networked_Player.Set_Player_Talking_Status(local, true);
            Game.Type("frames 2");
            Assert.Same(row.speaking, row.audioIcon.sprite);
            Assert.Contains("Talking Player: Pilot", Game.Screen());

            // round over: the room's lobby channel; the next round: the squad's again
            log = Game.Logged("key H", "frames " + (int)(pelsara_MP_Gameplay.timeLeftInMatch * 60f + 30f));
            // Carriage returns are stripped so the two-line match works with any line ending; the
            // squad channel must be left just before the lobby channel is joined.
            Assert.Contains("VivoxVoice: Left channel " + squad + "\nVivoxVoice: Joined channel Pilot\n", log.Replace("\r", ""));
            log = Game.Logged("frames 900");
            Assert.Contains("VivoxVoice: Joined channel " + squad, log);

            // quitting to the lobby leaves the room: out of the channel, logged out
            log = Game.Logged("hold Command", "frames 2", "release Command", "frames 30", "click Quit To Menu", "frames 30", "click Yes", "frames 400");
            Assert.Contains("VivoxVoice: Left channel " + squad, log);
            Assert.Contains("VivoxVoice: Logged out " + user, log);
        }

        [Fact]
        public void The_bad_word_filter_started_with_the_player_finds_a_clean_word_valid_and_a_listed_word_not_directly_and_asynchronously()
        {
            Game.Start();
            Game.Type("click Play", "frames 30", "key Return", "frames 300");
            // the first-person player that holds the filter among its interface scripts, spawned by the player manager
            GameObject prefabs = new GameObject("Prefabs"), prefab = new GameObject("Main Player");
            // The parent is made inactive before components are added, so Unity starts none of
            // them on the template; the spawned copy has no parent and comes up active.
            prefabs.SetActive(false);
            prefab.transform.SetParent(prefabs.transform);
            pelsara_MainPlayer_Player player = prefab.AddComponent<pelsara_MainPlayer_Player>();
            player.cameraMainPlayer = prefab.AddComponent<Camera>();
            player.mainCharacterController = prefab.AddComponent<CharacterController>();
            player.mainAudioListener = prefab.AddComponent<AudioListener>();
            player.photonView = prefab.AddComponent<Photon.Pun.PhotonView>();
            player.mainDamageReceiver = prefab.AddComponent<pelsara_Damage_1>();
            player.mainTransform = player.weaponRoot = player.mainVRPosition = prefab.transform;
            player.interfaceScripts = new pelsara_External_Interface[] { prefab.AddComponent<pelsara_int_BadWordFilter>() };
            // Spawned with no parent at the origin; the filter is then taken from the spawned
            // copy, the one Unity has started.
            GameObject spawned = new GameObject("Player Manager").AddComponent<pelsara_Manager_Player>().Instantiate_Player(prefab, null, Vector3.zero, Quaternion.identity);
            pelsara_External_Interface filter = spawned.GetComponent<pelsara_MainPlayer_Player>().interfaceScripts[0];

            Assert.True(filter.action_IsValid("Hello there"));
            Assert.False(filter.action_IsValid("Oh SHIT"));
            List<bool> answers = new List<bool>();
            // Each async answer is added to the list by the callback; a frame runs after each
            // call, and the expected order is the order of the calls.
            filter.action_IsValid_Async("Hello there", answers.Add);
            Game.Type("frames 1");
            filter.action_IsValid_Async("Oh SHIT", answers.Add);
            Game.Type("frames 1");
            Assert.Equal(new[] { true, false }, answers);
        }

        [Fact]
        public void Y_on_a_remote_row_opens_the_report_B_cancels_A_sends_it_through_Plugin_HTTP_and_a_reported_player_is_not_reported_again()
        {
            Game.Enter_Match(pelsara_Data_Online_Game.Online_Game_Type.FreeForAll);
            // a player on a console joins (the host's list holds Windows and Oculus only: the console is added to it)
            pelsara_Manager_Hardware_Platforms platforms = pelsara_Manager_Hardware_Platforms.instance;
            pelsara_Data_Hardware_Platform console = ScriptableObject.CreateInstance<pelsara_Data_Hardware_Platform>();
            console.platform = pelsara_Data_Hardware_Platform.platformType.Playstation4;
            // The platform list is copied with the console appended, so the new player's platform
            // index is the last one.
            platforms.platforms = new List<pelsara_Data_Hardware_Platform>(platforms.platforms) { console }.ToArray();
            // The join goes straight to the networking handler, as if Photon had reported a second
            // player with network ID 2.
            pelsara_MP_Networking.instance.On_Player_Joined_Room(new pelsara_MP_Networking.Network_Data_Player { ID = 2, NickName = "Griefer", hardwarePlatformIndex = platforms.platforms.Length - 1 }, 1);
            int griefer = pelsara_MP_Networked_Player.Get_Player_Index(2);
            GameObject panel = pelsara_Window_InGame_Report_Player.instance.mainPanel;

            // the player's own row comes first: Y does not report oneself
            Game.Type("frames 5", "key H", "frames 5", "hold Action4", "frames 1", "release Action4", "frames 5");
            Assert.False(panel.activeSelf);

            Game.Type("hold DPadDown", "frames 1", "release DPadDown", "frames 5", "hold Action4", "frames 1", "release Action4", "frames 5");
            Assert.Contains("Reported Player: Griefer", Game.Screen());
            Game.Type("hold Action2", "frames 1", "release Action2", "frames 5");
            Assert.False(panel.activeSelf);
            Assert.False(pelsara_MP_Networked_Player.onlinePlayers[griefer].hasBeenReported);
            Assert.True(pelsara_Window_Scoreboard_Ingame.isShowing);

            Game.Type("hold Action4", "frames 1", "release Action4", "frames 5");
            // Only A's send is captured, so the output must be exactly one plug-in line.
            string sent = Native_Output("hold Action1", "frames 1", "release Action1", "frames 5");
            Assert.Equal("Plugin_HTTP: Send_Report username=\"Griefer\" abuseType=\"griefing\" reportingPlayer=\"Pilot\"\n", sent);
            Assert.False(panel.activeSelf);
            Assert.True(pelsara_MP_Networked_Player.onlinePlayers[griefer].hasBeenReported);

            Game.Type("hold Action4", "frames 1", "release Action4", "frames 5");
            Assert.False(panel.activeSelf);
        }
    }
}
