/*
 * Drives whole matches through the engine test host. Each test boots the world into a fresh data
 * folder and calls a menu handler on the menu scene. It then advances frames or seconds and
 * asserts on the game scene, its game manager and the current arena. The helpers all read shared
 * engine state, so Start or StartTwo must run before Seat, Kill or Menu can find anything, and
 * every scene test ends by checking that the host logged no errors. The later tests build a lone
 * arena from its prefab, or call the config and key-value parsers directly, to pin down sync
 * strings, weapon picking, scene numbering and line parsing without a running match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using DraroNor.Core;
using DraroNor.Core.Other;
using DraroNor.Core.Weapon;
using DraroNor.Widgets;
using DraroNor.Example;

namespace DraroNor.Tests
{
    /// <summary>A match: loading, arenas, round clock, crash,
    /// scoreboard, next round, pause menu, achievements; and the rules they rest on.</summary>
    public class MatchTests
    {
        /// <summary>The menu scene, then start (a MainScene handler) and some seconds of the game scene.</summary>
        static GameScene Start(Action<MainScene> start, float seconds = 2f, string dataDir = null)
        {
            // Uses a new data folder unless the caller passes one it has already seeded with saved
            // user data, as the achievement tests do.
            World.Start(dataDir ?? TestSetup.NewDataFolder());
            // One frame lets the menu scene start, so MenuBuilder.Scene exists before the handler
            // is called on it.
            EngineHost.RunFrame();
            start(MenuBuilder.Scene);
            EngineHost.RunSeconds(seconds);
            // Read only after the wait, so the scene returned is the one the handler loaded.
            return GameScene.GetGameSceneSingleton();
        }

        /// <summary>Local multiplayer with player 2 joined by Start2.</summary>
        static GameScene StartTwo()
        {
            GameScene gs = Start(m => m.OnMenuLocalMultiPlayers());
            // Player 2 joins only after the scene has loaded, and the extra frame lets the join
            // take effect before the scene is returned.
            Input.TapButton("Start2");
            EngineHost.RunFrame();
            return gs;
        }

        /// <summary>
        /// First throws if no Player-tagged object has that site code, so a test fails at once when
        /// a join or spawn did not happen.
        /// </summary>
        static GamePlayer Seat(byte seat) =>
            GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<GamePlayer>()).First(p => p.GetSiteCode() == seat);

        /// <summary>
        /// Uses the same hurt path as a hit, crediting attacker by, with 99999 damage, far above
        /// the 1000 hp a fighter starts a round with.
        /// </summary>
        static void Kill(byte seat, byte by) => Seat(seat).GetMainCharacterTransform().GetComponent<Hurtable>().BeAttack(by, true, 99999);

        /// <summary>
        /// Single throws unless exactly one live pause-menu hook is registered; the null filter
        /// skips destroyed behaviours the host still lists.
        /// </summary>
        static GUIGameHook Menu() => EngineHost.Behaviours().OfType<GUIGameHook>().Single(h => h != null);

        static void RunUntil(Func<bool> done)
        {
            // Caps the wait at 60 * 20 = 1200 frames, so a condition that never comes true ends
            // the loop and lets the next assertion fail instead of hanging.
            for (int i = 0; i < 60 * 20 && !done(); i++) EngineHost.RunFrame();
        }

        [Fact]
        public void LoadingReachesFullThenTheMatchOpens()
        {
            // Half a second in, loading is still shown; one more second is enough for the panel to
            // fill and be removed.
            GameScene gs = Start(m => m.OnMenuSinglePlayer(), 0.5f);
            Assert.NotNull(gs.loadingPanel);
            EngineHost.RunSeconds(1f);

            Assert.Null(gs.loadingPanel);
            SceneModuleManager arena = gs.gameManager.GetCurrentSceneModuleManager();
            // In single player the hook shows its host menu, gameMenu, and keeps gameMenuNotHost
            // hidden.
            Assert.True(Menu().gameMenu.activeSelf && !Menu().gameMenuNotHost.activeSelf);
            Assert.True(arena.lightsGroup.activeSelf && gs.menuIcon.activeSelf);
            Assert.True(gs.bgmSound.isPlaying && gs.bgmYeah.yeahSound.isPlaying);
            Transform fighter = Seat(1).GetMainCharacterTransform();
            // The camera follows seat 1's fighter; moving it to x = 100 shows the camera clamped
            // at the arena's cameraHorizontalMax while its height stays at the arena's camera
            // position.
            Assert.Same(fighter, gs.mainCamera.GetComponent<RPGCamera>().target);
            fighter.position = new Vector3(100f, 0f, 0f);
            EngineHost.RunFrame();
            Assert.Equal(arena.cameraHorizontalMax, gs.mainCamera.transform.position.x);
            Assert.Equal(arena.cameraPoistion.y, gs.mainCamera.transform.position.y);
            // Any error the host logged during the run fails the test.
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ArenasRotateWithoutRepeats()
        {
            GameManager gm = Start(m => m.OnMenuSinglePlayer()).gameManager;
            List<byte> codes = new List<byte> { gm.GetCurrentSceneModuleCode() };
            // Eight rebuilds give nine codes: the first eight must be 1 to 8 once each, and the
            // ninth, which starts a new cycle, must differ from the eighth so no arena plays twice
            // in a row.
            for (int i = 0; i < 8; i++)
            {
                gm.ReCreateScene();
                EngineHost.RunFrame();
                codes.Add(gm.GetCurrentSceneModuleCode());
            }

            Assert.Equal(Enumerable.Range(1, 8).Select(c => (byte)c), codes.Take(8).OrderBy(c => c));
            Assert.NotEqual(codes[7], codes[8]);
            // Each rebuild removes the old arena, so only one live SceneModuleManager remains.
            Assert.Single(EngineHost.Behaviours().OfType<SceneModuleManager>(), m => m != null);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TwoPlayersHearTheAlarmAt170ThenTheArenaCrashesAt180()
        {
            GameScene gs = StartTwo();
            // The waits bracket each event: the alarm starts within the 1.7 s after 169 s, and the
            // status changes from 1 to 2 inside the 2 s window that follows another 8 s.
            EngineHost.RunSeconds(169f);
            Assert.False(gs.alarmSound.isPlaying);
            EngineHost.RunSeconds(1.7f);
            Assert.True(gs.alarmSound.isPlaying);
            EngineHost.RunSeconds(8f);
            Assert.Equal(1, gs.gameManager.GetGameStatus());
            EngineHost.RunSeconds(2f);
            Assert.Equal(2, gs.gameManager.GetGameStatus());

            // Once the crash is over the scoreboard comes up with status 3, and seat 1, never
            // attacked, has lost all its hp.
            RunUntil(() => gs.scorePanel.gameObject.activeSelf);
            Assert.Equal(3, gs.gameManager.GetGameStatus());
            Assert.Equal(0, Seat(1).GetHp());
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void OneSurvivorWinsAndTheNextRoundIsRebuiltAt15And5And6Seconds()
        {
            GameScene gs = StartTwo();
            // Seat 1 kills seat 2, leaving one fighter alive, which ends the round.
            Kill(2, 1);
            RunUntil(() => gs.scorePanel.gameObject.activeSelf);

            // Seat 1 scores one kill and one win, seat 2 neither.
            Assert.Equal(new[] { 1, 1, 0, 0 }, new[] { Seat(1).GetKilled(), Seat(1).GetWin(), Seat(2).GetKilled(), Seat(2).GetWin() });
            ScorePanel panel = gs.scorePanel;
            // Only the two occupied seats get a label and a figure on their stand; each label
            // reads kills/wins, so seat 1 shows 1/1 and seat 2 shows 0/0.
            Assert.Equal(new[] { true, true, false, false }, panel.labels.Select(l => l.gameObject.activeSelf));
            Assert.Equal("1/1 0/0", panel.labels[0].numKill.text + "/" + panel.labels[0].numWin.text + " " + panel.labels[1].numKill.text + "/" + panel.labels[1].numWin.text);
            Assert.Equal(new[] { 1, 1, 0, 0 }, panel.stands.Select(s => s.childCount));
            // The arena is removed while the scoreboard shows.
            Assert.Null(gs.gameManager.GetCurrentSceneModuleManager());

            // Counting from the scoreboard: the arena returns between 1.4 and 1.6 s, the fighters
            // between 4.9 and 5.1 s, and status goes from 3 to 1 between 5.9 and 6.1 s.
            EngineHost.RunSeconds(1.4f);
            Assert.Null(gs.gameManager.GetCurrentSceneModuleManager());
            EngineHost.RunSeconds(0.2f);
            Assert.NotNull(gs.gameManager.GetCurrentSceneModuleManager());
            EngineHost.RunSeconds(3.3f);
            Assert.False(Seat(1).ValidCharacter());
            EngineHost.RunSeconds(0.2f);
            Assert.True(Seat(1).ValidCharacter() && Seat(2).ValidCharacter());
            EngineHost.RunSeconds(0.8f);
            Assert.Equal(3, gs.gameManager.GetGameStatus());
            EngineHost.RunSeconds(0.2f);

            // The new round opens with the panel hidden, its stands emptied, the lights on and
            // seat 2 back at 1000 hp.
            Assert.Equal(1, gs.gameManager.GetGameStatus());
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal(new[] { 0, 0, 0, 0 }, panel.stands.Select(s => s.childCount));
            Assert.True(gs.gameManager.GetCurrentSceneModuleManager().lightsGroup.activeSelf);
            Assert.Equal(1000, Seat(2).GetHp());

            // A fighter of the new round moves on from its start.
            Vector3 start = gs.gameManager.GetStartPositionForSiteCode(1).position;
            // Holding the horizontal axis at 1 must move seat 1 to larger x than its site's start,
            // while z stays on the start's z to three decimals.
            Input.SetAxis("Horizontal", 1);
            EngineHost.RunSeconds(0.5f);
            Assert.True(Seat(1).GetMainCharacterTransform().position.x > start.x);
            Assert.Equal(start.z, Seat(1).GetMainCharacterTransform().position.z, 3);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ThePauseMenuOpensOnlyWhileTheRoundRunsAndEscapeClosesIt()
        {
            GameScene gs = Start(m => m.OnMenuSinglePlayer(), 0.5f);
            // At 0.5 s the match is still loading, so the click leaves the menu shut.
            gs.OnMenuClick();
            Assert.False(Menu().isOpened());

            EngineHost.RunSeconds(1.5f);
            // After the load the click opens the menu and pauses game logic; Escape undoes both.
            gs.OnMenuClick();
            Assert.True(Menu().isOpened() && gs.logicPause);
            Input.TapKey(KeyCode.Escape);
            EngineHost.RunFrame();
            Assert.False(Menu().isOpened() || gs.logicPause);

            // Once the arena has crashed the menu refuses to open.
            gs.gameManager.InvokeCrashScene();
            EngineHost.RunFrame();
            gs.OnMenuClick();
            Assert.False(Menu().isOpened());
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AKillAndAWinRaiseTheCountersAndTheScoreboardUnlocksTheAchievements()
        {
            string dir = TestSetup.NewDataFolder();
            // UserData saves to and loads from persistentDataPath, and Start is given the same
            // folder, so the game reads these seeded counters.
            Application.persistentDataPath = dir;
            UserData before = new UserData();
            // One below the expected values: a single kill and a single win raise 99 and 9 to 100
            // and 10.
            before.achAllKilled = 99;
            before.achMultiWin = 9;
            before.Save();
            // Hosting a LAN game makes the win count in achMultiWin.
            GameScene gs = Start(m => m.OnMenuLANServer_Host(), 2f, dir);
            // A remote client's player object, as the host holds it.
            NetworkServer.Spawn(UnityEngine.Object.Instantiate(FighterBuilder.GamePlayerPrefab));
            EngineHost.RunFrame();

            // A second after the kill the counters are already saved, before the scoreboard shows;
            // the eight per-arena win counters were not seeded, so a sum of 1 means exactly one
            // went up.
            Kill(2, 1);
            EngineHost.RunSeconds(1f);
            UserData after = new UserData();
            Assert.Equal(100, after.achAllKilled);
            Assert.Equal(10, after.achMultiWin);
            Assert.Equal(1, after.achScene1Win + after.achScene2Win + after.achScene3Win + after.achScene4Win
                + after.achScene5Win + after.achScene6Win + after.achScene7Win + after.achScene8Win);
            // The Steam achievements are only checked once the scoreboard is up.
            RunUntil(() => gs.scorePanel.gameObject.activeSelf);

            Assert.True(SteamUserStats.GetAchievement("ACH_WIN_KILLED", out bool killed) && killed);
            Assert.True(SteamUserStats.GetAchievement("ACH_WIN_MULTI", out bool multi) && multi);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ATenthSoloWinUnlocksItsAchievement()
        {
            string dir = TestSetup.NewDataFolder();
            Application.persistentDataPath = dir;
            UserData before = new UserData();
            // Nine saved solo wins, so this win makes ten.
            before.achSingleWin = 9;
            before.Save();
            GameScene gs = Start(m => m.OnMenuSinglePlayer(), 2f, dir);
            // Adds an AI opponent; the Single call below needs exactly one AiPlayer among the
            // Player objects.
            gs.OnMenuAddRobot();
            EngineHost.RunFrame();

            // Player 1 kills the robot and is left as the sole survivor.
            GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<AiPlayer>()).Single(a => a != null)
                .GetMainCharacterTransform().GetComponent<Hurtable>().BeAttack(1, true, 99999);
            RunUntil(() => gs.scorePanel.gameObject.activeSelf);
            Assert.Equal(10, new UserData().achSingleWin);
            Assert.True(SteamUserStats.GetAchievement("ACH_WIN_SINGLE", out bool single) && single);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void SeatsAreTakenInOrderAndGivenBack()
        {
            GameScene gs = StartTwo();
            GameManager gm = gs.gameManager;
            // Destroying seat 2's player frees its site; RetrievePlayerSite_notOwn only peeks, as
            // the next call still owns site 2.
            NetworkServer.Destroy(Seat(2).gameObject);
            EngineHost.RunFrame();
            Assert.Equal(2, gm.RetrievePlayerSite_notOwn());

            // With seat 1 held, owning returns 2, 3 and 4, then 0 once all four sites are taken.
            Assert.Equal(new byte[] { 2, 3, 4, 0 }, new[] { gm.RetrieveAndOwnPlayerSite(), gm.RetrieveAndOwnPlayerSite(), gm.RetrieveAndOwnPlayerSite(), gm.RetrieveAndOwnPlayerSite() });
            // Giving back 0 and 5 leaves the lowest free site at 3, the one really given back.
            gm.GiveBackPlayerSite(0);
            gm.GiveBackPlayerSite(5);
            gm.GiveBackPlayerSite(3);
            Assert.Equal(3, gm.RetrievePlayerSite_notOwn());
            // Site code 0 has no start position and code 4 maps to startPosition[3], so codes are
            // one-based indexes into the arena's array.
            Assert.Null(gm.GetStartPositionForSiteCode(0));
            Assert.Same(gm.GetCurrentSceneModuleManager().startPosition[3], gm.GetStartPositionForSiteCode(4));
        }

        /// <summary>
        /// Counts the arena's callbacks: how often weapon status changes and which prop groups
        /// asked to be synced.
        /// </summary>
        class Recorder : SceneModuleManagerCallback
        {
            public int weaponChanges;
            public List<DynamicPropGroup> groups = new List<DynamicPropGroup>();
            public void OnWeaponStatusChanged() { weaponChanges++; }
            public void OnDynamicPropSyncChanged(DynamicPropGroup group) { groups.Add(group); }
        }

        /// <summary>
        /// Builds an arena outside any match: loads the Scene01 prefab, instantiates its scene
        /// object and initialises it as server or client with the callback, passing null for the
        /// other six arguments.
        /// </summary>
        static SceneModuleManager Arena(SceneModuleManagerCallback cb, bool isServer)
        {
            ScenePrefab sp = ((GameObject)Resources.Load("Scenes/Scene01")).GetComponent<ScenePrefab>();
            SceneModuleManager m = ((GameObject)UnityEngine.Object.Instantiate(sp.scene)).GetComponent<SceneModuleManager>();
            m.InitDynamicStuff(cb, isServer, null, null, null, null, null, null);
            return m;
        }

        [Fact]
        public void WeaponAndPropSyncStringsReadBack()
        {
            World.Start(TestSetup.NewDataFolder());
            Recorder rec = new Recorder();
            SceneModuleManager server = Arena(rec, true), client = Arena(new Recorder(), false);
            // Gives weapon 1 a known position to check after the read-back.
            server.GetWeaponById(1).transform.position = new Vector3(1f, 0f, 2f);
            // Taking a weapon from the rack crashes it: the other one falls loose to its crash pose.
            server.GetWeaponById(3).ToBeWeared(9);
            BaseWeapon fallen = server.GetWeaponById(4);
            Assert.Equal(1, fallen.status);
            Assert.Equal(fallen.crashPosition, fallen.transform.position);
            // The first prop group's string now reads 3,1, and the server callback has heard of
            // weapon changes and only of that group.
            Assert.Equal("3,1", server.propGroups[0].GetSyncString());
            Assert.True(rec.weaponChanges > 0 && rec.groups.All(g => g == server.propGroups[0]) && rec.groups.Count > 0);

            // The client applies the group string and places weapon 4 at the same crash position,
            // then the weapon string gives it weapon 1's moved position; on the client all four
            // weapons report status 1.
            client.ParsePropGroupSync(server.propGroups[0].GetSyncString(), 1);
            Assert.Equal(fallen.crashPosition, client.GetWeaponById(4).transform.position);
            client.ParseWeaponStr(server.GetWeaponSyncStr());
            Assert.Equal(new Vector3(1f, 0f, 2f), client.GetWeaponById(1).transform.position);
            Assert.Equal(new byte[] { 1, 1, 1, 1 }, client.weapons.Select(w => w.status));
            // Parsing the client's string, where weapon 3 has status 1, leaves the server's weapon
            // 3 at status 3.
            server.ParseWeaponStr(client.GetWeaponSyncStr());
            Assert.Equal(3, server.GetWeaponById(3).status);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheNearestWeaponIsAFreeOneWithinItsPickRange()
        {
            World.Start(TestSetup.NewDataFolder());
            SceneModuleManager arena = Arena(new Recorder(), true);
            // From (-2, 0, 0) weapon 1 is picked, from (-3, 0, -3) nothing is in range and from
            // (-0.4, 1, 4) weapon 3 is nearest.
            Assert.Same(arena.GetWeaponById(1), arena.GetNearestWeapon(new Vector3(-2f, 0f, 0f)));
            Assert.Null(arena.GetNearestWeapon(new Vector3(-3f, 0f, -3f)));
            Assert.Same(arena.GetWeaponById(3), arena.GetNearestWeapon(new Vector3(-0.4f, 1f, 4f)));
            // With status 3 weapon 1 is no longer offered, and id 0 has no weapon, so ids start at
            // 1.
            arena.GetWeaponById(1).status = 3;
            Assert.Null(arena.GetNearestWeapon(new Vector3(-2f, 0f, 0f)));
            Assert.Null(arena.GetWeaponById(0));
        }

        [Fact]
        public void SceneNumberingStopsAtAGap()
        {
            // Swaps the shipped scene config for a test file and clears Config's private singleton
            // by reflection so GetConfigSingleton reads the file again; the finally block restores
            // both even when an assertion fails, so later tests see the shipped list.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Configs", "ConfigScenes.txt");
            string shipped = File.ReadAllText(file);
            FieldInfo singleton = typeof(Config).GetField("singleton", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                // Codes 1 and 2 are read and 3 is missing, so 4 is never read although its lines
                // are complete; code 2 has no path line and keeps a null path.
                File.WriteAllText(file, "01.scene.code=1\n01.scene.path=Scenes/Scene01\n02.scene.code=2\n04.scene.code=4\n04.scene.path=Scenes/Scene04\n");
                singleton.SetValue(null, null);
                Config cfg = Config.GetConfigSingleton();
                Assert.Equal(new byte[] { 1, 2 }, cfg.GetSceneConfigsAsCopy().Select(c => c.code));
                Assert.Null(cfg.GetSceneConfigByCode(2).path);
                Assert.Null(cfg.GetSceneConfigByCode(4));
                // Code 200 still resolves to the tutorial scene though the file does not list it.
                Assert.Equal("Scenes/SceneTutorials", cfg.GetSceneConfigByCode(200).path);
            }
            finally
            {
                File.WriteAllText(file, shipped);
                singleton.SetValue(null, null);
            }
        }

        [Fact]
        public void KeyValueLinesWithoutOneKeyAndOneValueAreSkipped()
        {
            // The key " a " is trimmed to a and the later a=5 replaces it; lines with two equals
            // signs, an empty key, an empty value or no equals sign are dropped, so only a=5
            // remains.
            System.Collections.Hashtable ht = Common.Util.KeyValueStringToHash(" a = 1 \r\nb=2=3\n=4\nc=\nnothing\na=5\n");
            Assert.Equal(new[] { "a=5" }, ht.Keys.Cast<string>().Select(k => k + "=" + ht[k]));
            // Empty input gives null, not an empty table.
            Assert.Null(Common.Util.KeyValueStringToHash(""));
        }
    }
}
