// The multiplayer HUD of a multiplayer level: scoreboard, results, awards, rank, kill feed and the notices.
using MelriVia;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds every multiplayer window as a child of hud and hands each component its labels,
        /// images, sounds and particle systems. The scoreboard's boards share one row prefab and
        /// one set of prompts, so no board owns them alone. The local panel variable is pointed at
        /// each window's panel in turn, so each group of lines relies on the reassignment just
        /// before it.
        /// </summary>
        private static void Build_MP_HUD(Transform hud)
        {
            // the scoreboard (H or the touch pad): a board of 16 rows for each team, two for the free-for-all's 32 players, in one column;
            // under them the prompts (mute, report, disable chat) for the selected row, and the rank bar that shows on the results screen
            GameObject scoreboardObject = Obj("Scoreboard Window", hud);
            pelsara_Window_Scoreboard_Ingame scoreboard = scoreboardObject.AddComponent<pelsara_Window_Scoreboard_Ingame>();
            scoreboard.mainUIPanel = Panel("Scoreboard Panel", scoreboardObject.transform, false);
            Transform panel = scoreboard.mainUIPanel.transform;
            // One row prefab serves every board created below.
            GameObject rowPrefab = Scoreboard_Row_Prefab();
            System.Collections.Generic.List<pelsara_Window_Scoreboard> boards = new System.Collections.Generic.List<pelsara_Window_Scoreboard>();
            // The teams are read from the team manager at build time, so its availableTeams must
            // already be filled when this runs; a team added later gets no board.
            foreach (pelsara_Data_Team team in pelsara_Team_Manager.instance.availableTeams)
            {
                // One board is made per 16 player slots, that is maxPlayers divided by 16 and
                // rounded up: for maxPlayers 16 the loop runs with rows 0 only, giving one board;
                // for 32 it runs with 0 and 16, giving two boards that both carry the same team;
                // for 17 it also gives two; for 0 it gives none.
                for (int rows = 0; rows < team.maxPlayers; rows += 16)
                {
                    pelsara_Window_Scoreboard board = Obj(team.teamName + " Board", panel).AddComponent<pelsara_Window_Scoreboard>();
                    board.thisScript = board;
                    board.boardTeam = team;
                    board.rowPrefab = rowPrefab;
                    board.teamName = LabelUGUI("Team Name", board.transform, "");
                    board.timeRemaining = LabelUGUI("Time Remaining", board.transform, "");
                    boards.Add(board);
                }
            }
            // The array keeps the order of creation, team by team and then board by board within a
            // team, and that order is the column the navigation links below follow.
            scoreboard.scorePanels = boards.ToArray();
            Transform prompts = Obj("Scoreboard Prompts", panel).transform;
            // These four prompt labels and the four icons under them exist once, and every board
            // gets the same objects, so the prompts show wherever the selected row is.
            Text mute = Label("Mute", prompts, "Mute"), report = Label("Report", prompts, "Report"), disable = Label("Disable Chat", prompts, "Disable Chat"), acolade = Label("Give Acolade", prompts, "Give Acolade");
            // The icons are paired by index with the labels above: 0 mute, 1 report, 2 disable
            // chat, 3 give acolade.
            Image[] icons = Images("Prompt Icon", prompts, 4);
            for (int i = 0; i < boards.Count; i++)
            {
                pelsara_Window_Scoreboard board = boards[i];
                board.muteIndicatorText = mute;
                board.muteIndicatorImage = icons[0];
                board.reportIndicatorText = report;
                board.reportIndicatorImage = icons[1];
                board.disableIndicatorText = disable;
                board.disableIndicatorImage = icons[2];
                board.giveAcoladeIndicatorText = acolade;
                board.giveAcoladeIndicatorImage = icons[3];
                // the D-pad moves down the column and round to its top; left and right stay on the board
                board.scoreboardAbove = i > 0 ? boards[i - 1] : null;
                board.scoreboardBelow = i + 1 < boards.Count ? boards[i + 1] : null;
                board.scoreboardTopOfColumn = boards[0];
                board.scoreboardBottomOfColumn = boards[boards.Count - 1];
                // With one column, the far left and the far right board of each board is the board
                // itself.
                board.scoreboardOnFarLeft = board.scoreboardOnFarRight = board;
            }
            // The same rank bar component is stored twice, as the script and as its GameObject, so
            // both refer to one object.
            scoreboard.rankScript = Rank_Bar("Scoreboard Rank", panel);
            scoreboard.rankProgressionBar = scoreboard.rankScript.gameObject;

            // the results at round over: who won, the rank bar, and the free-for-all champion with the plane he flew; closing shows the awards
            GameObject resultsObject = Obj("Results Window", hud);
            pelsara_Window_MP_Results results = resultsObject.AddComponent<pelsara_Window_MP_Results>();
            results.mainUIPanel = Panel("Results Panel", resultsObject.transform, false);
            // From here on, panel is the results panel.
            panel = results.mainUIPanel.transform;
            results.mainSound = resultsObject.AddComponent<AudioSource>();
            results.mainSound.clip = Clip("Results", 3f);
            results.textVictory = Label("Victory", panel, "");
            results.textWin = Label("Winner", panel, "");
            // The listener is bound to this results component through the method group, unlike the
            // lambdas elsewhere that go through a static instance.
            results.closeButton = Button("Close Results", panel, results.Button_Close).gameObject;
            results.rankScript = Rank_Bar("Results Rank", panel);
            results.championPanel = Obj("Champion", panel);
            Transform champion = results.championPanel.transform;
            results.username = Label("Champion Name", champion, "");
            results.kills = Label("Champion Kills", champion, "");
            results.wins = Label("Champion Wins", champion, "");
            results.awardImages = Images("Champion Award", champion, 4);
            // Four award sprites, one for each of the four award images made just above, matched
            // by index.
            results.awardIcons = new[] { Sprite(), Sprite(), Sprite(), Sprite() };
            results.blankSprite = Sprite();
            results.planeLocation = Obj("Champion Plane", champion).transform;

            // the awards earned this round one after the other, then the combat tokens (Esc closes it, and the scoreboard shows again)
            pelsara_Window_MP_Awards awards = Window<pelsara_Window_MP_Awards>("Awards", hud);
            panel = awards.mainPanelScript.transform;
            awards.mainAudio = awards.gameObject.AddComponent<AudioSource>();
            awards.mainAudio.clip = Clip("Award", 1f);
            awards.headerText = Label("Award Header", panel, "Award Earned");
            awards.mainText = Label("Award", panel, "");
            awards.awardImage = Images("Award Image", panel, 1)[0];
            awards.ctHeader = Label("Combat Tokens Header", panel, "Combat Tokens");
            awards.ctEarnedThisRound = Label("Combat Tokens Earned", panel, "");
            awards.ctPointsToNextToken = Label("Points To Next Token", panel, "");
            awards.ctCurrentAmount = Label("Combat Tokens", panel, "");
            awards.ctLogo = Images("Combat Token Logo", panel, 1)[0];
            awards.closeButton = Button("Close Awards", panel, awards.Button_Close).gameObject;

            // the kill feed: who shot down whom, the newest last, fading out
            pelsara_Window_KillFeed killFeed = Obj("Kill Feed", hud).AddComponent<pelsara_Window_KillFeed>();
            // The feed holds four entries, so it shows at most four kills at once.
            killFeed.killFeedItems = new pelsara_KillFeed_Item[4];
            for (int i = 0; i < killFeed.killFeedItems.Length; i++)
            {
                pelsara_KillFeed_Item item = Obj("Kill " + (i + 1), killFeed.transform).AddComponent<pelsara_KillFeed_Item>();
                // Each field is named by a string, so renaming a field in the kill feed item is
                // not caught by the compiler and must be matched here.
                Set(item, "shooterText", LabelUGUI("Shooter", item.transform, ""));
                Set(item, "weaponImage", Images("Weapon", item.transform, 1)[0]);
                Set(item, "headShotImage", Images("Head Shot", item.transform, 1)[0]);
                Set(item, "victimText", LabelUGUI("Victim", item.transform, ""));
                Set(item, "defaultWeaponIcon", Sprite());
                killFeed.killFeedItems[i] = item;
            }

            // the notices: killstreak, promotion, combat token, the crown ("Ace") and keeping it, and the special ability earned
            pelsara_Window_Killstreak killstreak = Window<pelsara_Window_Killstreak>("Killstreak", hud);
            // This label is not kept in any field; it only shows its fixed heading text.
            LabelUGUI("Killstreak", killstreak.mainPanelScript.transform, "Killstreak");
            killstreak.mainText = LabelUGUI("Killstreak Count", killstreak.mainPanelScript.transform, "");
            killstreak.mainSystem = killstreak.gameObject.AddComponent<ParticleSystem>();
            killstreak.mainAudio = killstreak.gameObject.AddComponent<AudioSource>();
            // The clip is stored in its own field rather than on the AudioSource, so it is the
            // window that plays it through mainAudio. The promotion, combat token, Ace and special
            // ability windows are wired the same way.
            killstreak.mainAudioClip = Clip("Killstreak", 1f);

            pelsara_Window_Promotion promotion = Window<pelsara_Window_Promotion>("Promotion", hud);
            LabelUGUI("Promotion", promotion.mainPanelScript.transform, "Promoted!");
            promotion.mainImage = Images("New Rank", promotion.mainPanelScript.transform, 1)[0];
            promotion.mainSystem = promotion.gameObject.AddComponent<ParticleSystem>();
            promotion.mainAudio = promotion.gameObject.AddComponent<AudioSource>();
            promotion.mainAudioClip = Clip("Promotion", 1f);

            pelsara_Window_Combat_Token combatToken = Window<pelsara_Window_Combat_Token>("Combat Token", hud);
            LabelUGUI("Combat Token", combatToken.mainPanelScript.transform, "Combat Token Earned!");
            combatToken.mainSystem = combatToken.gameObject.AddComponent<ParticleSystem>();
            combatToken.mainAudio = combatToken.gameObject.AddComponent<AudioSource>();
            combatToken.mainAudioClip = Clip("Combat Token", 1f);

            pelsara_Window_Ace ace = Window<pelsara_Window_Ace>("Ace", hud);
            panel = ace.mainPanelScript.transform;
            // the notice fades in and out (the window sets the fade back to hidden each time it shows)
            pelsara_Panel_Transition_fade fade = ace.gameObject.AddComponent<pelsara_Panel_Transition_fade>();
            fade.mainTransform = panel;
            fade.mainGroup = panel.gameObject.AddComponent<CanvasGroup>();
            fade.mainUiPanel = ace.mainPanelScript;
            ace.mainPanelScript.panelTransition = fade;
            // There are two label pairs: this first pair is for when another player holds the
            // crown, and the next pair is for when the local player does.
            ace.labelFirstOther = LabelUGUI("Ace Other", panel, "A new Squadron Ace");
            ace.labelSecondOther = LabelUGUI("Ace Other Hunt", panel, "Shoot down the Ace to take the crown");
            ace.labelFirstUs = LabelUGUI("Ace Us", panel, "You are the Squadron Ace");
            ace.labelSecondUs = LabelUGUI("Ace Us Keep", panel, "Keep the crown");
            ace.playerName = LabelUGUI("Ace Name", panel, "");
            ace.mainImage = Images("Ace Rank", panel, 1)[0];
            ace.mainAudio = ace.gameObject.AddComponent<AudioSource>();
            ace.mainAudioClip = Clip("Ace", 1f);

            GameObject crownObject = Obj("Keep The Crown Window", hud);
            pelsara_Window_KeepTheCrown crown = crownObject.AddComponent<pelsara_Window_KeepTheCrown>();
            crown.mainPanel = Panel("Keep The Crown Panel", crownObject.transform, false);
            LabelUGUI("Keep The Crown", crown.mainPanel.transform, "Keep the crown");
            crown.mainImage = Images("Crown Timer Bar", crown.mainPanel.transform, 1)[0];
            // The bar's range of 100 to -100 is the same as the pop bonus bar built in
            // Build_Balloon_Pop.
            crown.startX = 100f;
            crown.endX = -100f;
            crown.mainAudio = crownObject.AddComponent<AudioSource>();
            // Only the clip for losing the crown is given; the AudioSource above starts with no
            // clip.
            crown.failedToKeep = Clip("Crown Lost", 1f);

            pelsara_Window_MP_Scan scan = Window<pelsara_Window_MP_Scan>("Special Ability", hud);
            scan.mainText = LabelUGUI("Special Ability Uses", scan.mainPanelScript.transform, "");
            scan.abilitySprite = Images("Special Ability", scan.mainPanelScript.transform, 1)[0];
            scan.mainSystem = scan.gameObject.AddComponent<ParticleSystem>();
            scan.mainAudio = scan.gameObject.AddComponent<AudioSource>();
            scan.mainAudioClip = Clip("Special Ability Earned", 1f);

            // reporting the player selected on the scoreboard (Y): A or Return sends, B or Esc cancels
            GameObject reportObject = Obj("Report Player Window", hud);
            pelsara_Window_InGame_Report_Player reportPlayer = reportObject.AddComponent<pelsara_Window_InGame_Report_Player>();
            reportPlayer.mainPanel = Obj("Report Player Panel", reportObject.transform);
            LabelUGUI("Report Question", reportPlayer.mainPanel.transform, "Report this player for griefing?");
            reportPlayer.textPlayerName = LabelUGUI("Reported Player", reportPlayer.mainPanel.transform, "");
            reportPlayer.textComments = LabelUGUI("Report Comments", reportPlayer.mainPanel.transform, "");
            // The report panel reads its confirm and cancel input through this actuator on the
            // panel itself.
            reportPlayer.mainInput = reportPlayer.mainPanel.AddComponent<pelsara_Actuator>();

            // who is talking, one under the other on the left: the name and the platform of each talking player
            GameObject chatObject = Obj("Chat Indicator Window", hud);
            pelsara_Window_Chat_Indicator chat = chatObject.AddComponent<pelsara_Window_Chat_Indicator>();
            // Like the boards' thisScript fields, the chat window keeps a reference to itself.
            chat.mainScript = chat;
            chat.spacing = 30f;
            // The indicator is built as a prefab, so the window makes one copy for each talking
            // player, spaced 30 apart.
            chat.chatIndicatorPrefab = Prefab("Chat Indicator");
            pelsara_Chat_Indicator indicator = chat.chatIndicatorPrefab.AddComponent<pelsara_Chat_Indicator>();
            // The cast throws InvalidCastException unless the prefab's transform is a
            // RectTransform. The same holds for the scoreboard row.
            indicator.rectTransform = (RectTransform)indicator.transform;
            indicator.nameObject = Label("Talking Player", indicator.transform, "");
            indicator.platformIndicator = Images("Talking Player Platform", indicator.transform, 1)[0];
        }

        // A player's row of the scoreboard: name, score, kills and deaths, rank, platform and voice icons.
        private static GameObject Scoreboard_Row_Prefab()
        {
            // The row prefab is built once and shared by all boards.
            GameObject rowObject = Prefab("Scoreboard Row");
            pelsara_Scoreboard_Row row = rowObject.AddComponent<pelsara_Scoreboard_Row>();
            row.thisScript = row;
            row.rectTransform = (RectTransform)rowObject.transform;
            // Each row is 600 by 30, so a full board of 16 rows is 480 tall.
            row.rectTransform.sizeDelta = new Vector2(600f, 30f);
            row.image = rowObject.AddComponent<Image>();
            // The selected row is tinted white at 30% opacity, and the local player's own row is
            // green at 80% opacity.
            row.selectedColor = new Color(1f, 1f, 1f, 0.3f);
            row.mainPlayerSelectedColor = new Color(0f, 0.725f, 0f, 0.8f);
            // The selected row grows by 10% in width and height; z stays at 1.
            row.selectedScale = new Vector3(1.1f, 1.1f, 1f);
            row.playerName = Label("Player Name", rowObject.transform, "");
            row.playerScore = Label("Player Score", rowObject.transform, "");
            row.playerKills = Label("Player Kills", rowObject.transform, "");
            row.playerDeaths = Label("Player Deaths", rowObject.transform, "");
            row.playerRank = Images("Player Rank", rowObject.transform, 1)[0];
            row.iconPlatform = Images("Player Platform", rowObject.transform, 1)[0];
            row.audioIcon = Images("Player Voice", rowObject.transform, 1)[0];
            // These three sprites are the states of the voice icon at 428: idle, talking and
            // muted.
            row.normal = Sprite();
            row.speaking = Sprite();
            row.muted = Sprite();
            return rowObject;
        }

        // The rank bar: the points between this rank and the next, their badges, or the top rank's notice.
        private static pelsara_Rank_Progression_UI Rank_Bar(string name, Transform parent)
        {
            // The rank bar's parts are built under one object, so the scoreboard and the results
            // each get their own bar from this helper.
            pelsara_Rank_Progression_UI rank = Obj(name, parent).AddComponent<pelsara_Rank_Progression_UI>();
            rank.progressionBar = Obj("Rank Bar", rank.transform).AddComponent<EnergyBar>();
            rank.currentRankImage = Images("Current Rank", rank.transform, 1)[0];
            rank.nextRankImage = Images("Next Rank", rank.transform, 1)[0];
            rank.maxRankUI = Label("Top Rank", rank.transform, "Top Rank Reached").gameObject;
            // The top rank notice starts hidden, so only the rank bar and its badges show until
            // something turns the notice on.
            rank.maxRankUI.SetActive(false);
            return rank;
        }
    }
}
