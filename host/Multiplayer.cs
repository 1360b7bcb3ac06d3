// Multiplayer: the persistent services of the boot scene, the lobby scene and the multiplayer levels (the maps' level with the
// multiplayer HUD). The game's server is the Photon stand-in: one local client, rooms in memory.
using MelriVia;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The lobby is scene 7. Multiplayer levels follow from scene 8, one for each entry of
        /// mpLevelMaps, so with two entries the levels are scenes 8 and 9.
        /// </summary>
        public const int Lobby = 7, FirstMPLevel = 8;
        public static readonly int[] mpLevelMaps = { 0, 1 };
        public static pelsara_Data_Scene sceneLobby;

        /// <summary>
        /// Builds the five online modes, with ids 0 to 4 in array order. Build_MP_Services picks
        /// the default team mode, battle royale, co-op and party modes by positions 0, 2, 3 and 4,
        /// so reordering this array changes which mode fills each slot.
        /// </summary>
        private static pelsara_Data_Online_Game[] Game_Modes()
        {
            pelsara_Data_Online_Game[] modes =
            {
                Game_Mode("Team Deathmatch", 0, pelsara_Data_Online_Game.Online_Game_Type.TeamDeathMatch),
                Game_Mode("Free For All", 1, pelsara_Data_Online_Game.Online_Game_Type.FreeForAll),
                Game_Mode("Battle Royale", 2, pelsara_Data_Online_Game.Online_Game_Type.BattleRoyale),
                Game_Mode("Co-Op", 3, pelsara_Data_Online_Game.Online_Game_Type.CoOp),
                Game_Mode("Party Lobby", 4, pelsara_Data_Online_Game.Online_Game_Type.Lobby),
            };
            return modes;
        }

        /// <summary>
        /// Makes a mode asset named after the mode. Every mode gets the same time limit of 300 and
        /// lobby time of 10.
        /// </summary>
        private static pelsara_Data_Online_Game Game_Mode(string name, byte id, pelsara_Data_Online_Game.Online_Game_Type type)
        {
            pelsara_Data_Online_Game mode = Asset<pelsara_Data_Online_Game>(name);
            mode.id = id;
            mode.typeOfMatch = type;
            mode.timeLimit = 300f;
            mode.lobbyTime = 10f;
            return mode;
        }

        // ---- boot scene: the services the game reaches through statics, kept across scenes ----
        private static void Build_MP_Services(GameObject game)
        {
            GameObject mpObject = Obj("Multiplayer");
            pelsara_Manager_MP manager = mpObject.AddComponent<pelsara_Manager_MP>();
            manager.allGameModes = Game_Modes();
            // These slots depend on the order in Game_Modes. Free For All, at position 1, has no
            // slot of its own and is only offered through the level list below.
            manager.Default_Team_Based_Game_Mode = manager.allGameModes[0];
            manager.BattleRoyale_Game_Mode = manager.allGameModes[2];
            manager.CoOp_Game_Mode = manager.allGameModes[3];
            manager.Party_Level_Mode = manager.allGameModes[4];
            // Makes one info entry per mode, in the same order as allGameModes, and each entry
            // sends its players to the Lobby scene index.
            manager.gameModesInfo = new pelsara_Manager_MP.game_mode_info[manager.allGameModes.Length];
            for (int i = 0; i < manager.allGameModes.Length; i++)
                manager.gameModesInfo[i] = new pelsara_Manager_MP.game_mode_info { lobbySceneIndex = Lobby, gameMode = manager.allGameModes[i] };
            // Map i becomes scene FirstMPLevel + i, so the second map is scene 9. Each level
            // offers only Team Deathmatch and Free For All, whatever other modes exist.
            manager.gameLevelsMP = new pelsara_Manager_MP.game_level_info[mpLevelMaps.Length];
            for (int i = 0; i < mpLevelMaps.Length; i++)
                manager.gameLevelsMP[i] = new pelsara_Manager_MP.game_level_info { sceneIndex = FirstMPLevel + i, gameModes = new[] { manager.allGameModes[0], manager.allGameModes[1] } };

            // The network, gameplay, party, scene, team, damage and voice components go on the
            // game object passed in, not on the new Multiplayer object.
            game.AddComponent<pelsara_Photon>();
            game.AddComponent<pelsara_MP_Gameplay>();
            game.AddComponent<pelsara_Manager_MP_Party>();
            game.AddComponent<pelsara_g_SceneMgmt_MP>();
            game.AddComponent<pelsara_g_Teams_MP>();
            game.AddComponent<pelsara_g_Damage_MP_Photon>();
            game.AddComponent<VivoxVoiceManager>();
            // the voice roster's entry, kept aside as a prefab
            GameObject rosterItem = Obj("Roster Item", game.transform);
            rosterItem.SetActive(false);
            rosterItem.AddComponent<pelsara_Vivox_Chat_Member>();
            game.AddComponent<pelsara_Manager_Vivox>().rosterItemPrefab = rosterItem;

            // the teams: free for all, the two sides from multiplayerStartingTeam (1) on, as the results name them, and co-op
            GameObject teamObject = Obj("Team Manager");
            pelsara_Team_Manager teams = teamObject.AddComponent<pelsara_Team_Manager>();
            teams.photonView = teamObject.AddComponent<PhotonView>();
            // Gives the team manager's PhotonView a fixed view id here rather than one allocated
            // at run time.
            teams.photonView.ViewID = 2;
            teams.numPlayersPerSquad = 4;
            teams.numTeamSquads = 2;
            // ffaTeam and coOpTeam are taken by position, 0 and 3, so the order of this array
            // matters. Each team's player cap is the number given: 32, 16, 16 and 4.
            teams.availableTeams = new[] { Team("Free For All", 32), Team("Eagles", 16), Team("Falcons", 16), Team("Co-Op", 4) };
            teams.ffaTeam = teams.availableTeams[0];
            teams.coOpTeam = teams.availableTeams[3];
        }

        private static pelsara_Data_Team Team(string name, int maxPlayers)
        {
            // Makes a team asset whose teamName is the same name the asset is made with.
            pelsara_Data_Team team = Asset<pelsara_Data_Team>(name);
            team.teamName = name;
            team.maxPlayers = maxPlayers;
            return team;
        }

        // ---- the lobby: connect, create or join a room ----
        private static void Build_Lobby()
        {
            GameObject lobbyObject = Obj("Lobby");
            pelsara_MP_Lobby_Main lobby = lobbyObject.AddComponent<pelsara_MP_Lobby_Main>();
            lobby.mainUIPanel = Panel("Lobby Panel", lobbyObject.transform, false);
            Transform panel = lobby.mainUIPanel.transform;
            lobby.playerNameText = Label("Player Name", panel, "");
            lobby.textCrossPlay = Label("Cross Play", panel, "");
            lobby.textCrossPlayWarning = Label("Cross Play Warning", panel, "");
            lobby.showRoomList = true;
            // Only one room entry, Game 1, is made here, and its text sits at the same index in
            // gameListButtonText.
            lobby.gameListButtons = new[] { Obj("Game 1", panel) };
            lobby.gameListButtons[0].AddComponent<pelsara_Scrollable_List_Element>();
            lobby.gameListButtonText = new[] { LabelUGUI("Game 1 Name", lobby.gameListButtons[0].transform, "") };
            Transform buttons = Obj("Lobby Buttons", panel).transform;
            lobby.buttonJoinGame = Button("Join Game", buttons, lobby.Button_Join_Game);
            Button joinRandom = Button("Join Random Game", buttons, lobby.Button_Join_Random_Game);
            Button createPublic = Button("Create Public Game", buttons, lobby.Button_Create_Public_Game);
            Button createPrivate = Button("Create Private Game", buttons, lobby.Button_Create_Private_Game);
            Button leave = Button("Leave Room", buttons, lobby.Button_Leave_Room);
            Button crossPlay = Button("Cross Play Switch", buttons, lobby.Button_CrossPlay);
            lobby.buttonQuit = Button("Quit Lobby", buttons, lobby.Button_Quit_Main_Menu);
            lobby.buttonBottom = lobby.buttonQuit;
            // Only joining and creating are listed as needing a connection, so Leave Room, the
            // cross play switch and Quit stay out. allButtons holds all seven buttons, and Quit is
            // also the bottom button.
            lobby.buttonsRequiringOnlineConnection = new[] { lobby.buttonJoinGame, joinRandom, createPublic, createPrivate };
            lobby.allButtons = new[] { lobby.buttonJoinGame, joinRandom, createPublic, createPrivate, leave, crossPlay, lobby.buttonQuit };
            lobby.buttonHandler = Handler(lobbyObject, buttons);
            // layout 0 on most platforms, layout 1 on Xbox and PlayStation, where the cross play warning shows too
            lobby.buttonLayout = Button_Layout(lobbyObject, buttons, null, null);
        }

        // A remote player's plane, as the other players' planes appear: the model with its propeller, its collider and PhotonView.
        private static GameObject Remote_Plane_Prefab(string name)
        {
            // Keeps the remote model under prefabs, the same parent the projectiles use by
            // default.
            GameObject plane = Model(name + " Remote", prefabs);
            plane.AddComponent<PhotonView>();
            pelsara_MP_Remote_Plane remote = plane.AddComponent<pelsara_MP_Remote_Plane>();
            remote.mainTransform = plane.transform;
            remote.mainPlaneGameObject = plane;
            remote.mainCollider = plane.AddComponent<BoxCollider>();
            // Sets these propeller fields by name through Set, with three small 4x4 textures for
            // the blur.
            Set(remote, "m_PropellorModel", Model("Propeller", plane.transform).transform);
            Set(remote, "m_PropellorBlur", Model("Propeller Blur", plane.transform).transform);
            Set(remote, "m_PropellorBlurTextures", new[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) });
            return plane;
        }

        // ---- a multiplayer level: the map's level with the multiplayer HUD ----
        private static void Build_MP_Level(int mapIndex)
        {
            // Build_MP_HUD receives what Build_Level returns for this map, so the HUD is added to
            // the freshly built level. The targets are built after both.
            Build_MP_HUD(Build_Level(mapIndex));
            Build_MP_Targets();
        }
    }
}
