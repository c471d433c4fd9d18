/*
 * Exercises the main menu scene through the engine test host: booting it, opening and closing its
 * panels, saving options and reading them after a restart, starting each game type, listing LAN
 * hosts and keeping the window shape. The menu's private guiMain and the game scene's private
 * guiGame are read by reflection, since the tests call their handlers directly. StartMenu must run
 * first in each test because it boots the world into the given data folder; passing the same
 * folder again, as the options test does, keeps saved settings across the restart.
 */
using System;
using System.IO;
using System.Reflection;
using DraroNor.Core;
using DraroNor.Example;
using DraroNor.Widgets;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using Xunit;

namespace DraroNor.Tests
{
    public class MenuTests
    {
        /// <summary>The menu as the game starts: scene loaded, MainScene.Start run.</summary>
        static GUIMainHook StartMenu(string dataFolder)
        {
            World.Start(dataFolder);
            EngineHost.RunFrame();
            return MenuGui();
        }

        /// <summary>
        /// Reads the hook from whatever MainScene is current, so it also works after returning from
        /// a match.
        /// </summary>
        static GUIMainHook MenuGui()
        {
            return (GUIMainHook)typeof(MainScene).GetField("guiMain", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(MenuBuilder.Scene);
        }

        static void Escape()
        {
            // Escape is read during a frame, so one frame runs after the tap.
            Input.TapKey(KeyCode.Escape);
            EngineHost.RunFrame();
        }

        [Fact]
        public void MenuBoots_PanelsOpenAndClose_EscapeClosesInnermost()
        {
            GUIMainHook g = StartMenu(TestSetup.NewDataFolder());
            Assert.True(MenuBuilder.Scene.bgmSound.isPlaying);
            Assert.True(SteamManager.Initialized);
            Assert.True(g.mainMenu.activeInHierarchy);

            // Each panel opens over the menu and hides mainCanvas, and its close handler shows the
            // canvas again.
            var panels = new (Action open, Action close, Component panel)[] {
                (g.OnMenuCredits, g.OnMenuCredits_Close, g.uiCredits),
                (g.OnMenuHelps, g.OnMenuHelps_Close, g.uiHelps),
                (g.OnMenuControlsKb, g.OnMenuControlsKb_Close, g.uikb),
                (g.OnMenuControls_Joystick, g.OnMenuControls_Joystick_close, g.uiJoy),
                (g.OnMenuVideoAndAudio, g.OnMenuVideoAndAudioClose, g.uiOptions),
            };
            foreach (var p in panels)
            {
                p.open();
                EngineHost.RunFrame();
                Assert.True(p.panel.gameObject.activeInHierarchy);
                Assert.False(g.mainCanvas.activeSelf);
                p.close();
                p.close(); // safe on a hidden panel
                Assert.False(p.panel.gameObject.activeSelf);
                Assert.True(g.mainCanvas.activeSelf);
            }

            // Escape closes only the innermost layer: first the keyboard panel inside settings,
            // then settings itself, back to the main menu.
            g.OnMenuGotoSettings();
            g.OnMenuControlsKb();
            Escape();
            Assert.False(g.uikb.gameObject.activeSelf);
            Assert.True(g.settingsMenu.activeInHierarchy);
            Escape();
            Assert.False(g.settingsMenu.activeSelf);
            Assert.True(g.mainMenu.activeInHierarchy);

            g.OnMenuQuit();
            Assert.True(Application.isQuitRequested);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void Options_SavedReadBackAfterRestartAndApplied()
        {
            string dir = TestSetup.NewDataFolder();
            GUIMainHook g = StartMenu(dir);
            g.OnMenuGotoSettings();
            g.OnMenuVideoAndAudio();
            UIOptions o = g.uiOptions;
            Assert.Equal(0.8f, o.effectSound.value, 3); // defaults without a file
            // Every option is changed from its default so each one can be checked after the
            // restart.
            o.effectSound.value = 0.3f;
            o.musicSound.value = 0.5f;
            o.resolutionRate.value = 0.5f;
            o.outline.isOn = false;
            o.ignoreForceSync.isOn = true;
            g.OnMenuVideoAndAudioSave();

            Assert.False(o.gameObject.activeSelf);
            // Saving applies at once: effect volume to the menu click sound, music volume to the
            // background music, and outline off to the camera's first outline.
            Assert.Equal(0.3f, MenuBuilder.Scene.menuClickSound.volume, 3);
            Assert.Equal(0.5f, MenuBuilder.Scene.bgmSound.volume, 3);
            Assert.False(Camera.main.GetComponent<OutlineCamera>().outlines[0].enabled);
            Assert.Equal((1024 + 1824) / 2, Screen.width); // display 1920, 95% = 1824
            // The 1424-wide window at 16:9 gives 1424 * 9 / 16 = 801.
            Assert.Equal(801, Screen.height);

            // Close without Save keeps what is stored.
            g.OnMenuVideoAndAudio();
            o.musicSound.value = 1f;
            g.OnMenuVideoAndAudioClose();

            // The same data folder after a restart gives the saved values, not the unsaved music
            // 1.0; antiAliasing was never touched and keeps its default on.
            g = StartMenu(dir);
            Assert.Equal(0.5f, MenuBuilder.Scene.bgmSound.volume, 3);
            g.OnMenuVideoAndAudio();
            Assert.Equal(0.3f, g.uiOptions.effectSound.value, 3);
            Assert.Equal(0.5f, g.uiOptions.resolutionRate.value, 3);
            Assert.False(g.uiOptions.outline.isOn);
            Assert.True(g.uiOptions.ignoreForceSync.isOn);
            Assert.True(g.uiOptions.antiAliasing.isOn);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void InGameOptions_AppliedToTheMatch_QuitKeepsOneManager()
        {
            StartMenu(TestSetup.NewDataFolder()).OnMenuSinglePlayer();
            EngineHost.RunSeconds(2);
            GameScene scene = GameScene.GetGameSceneSingleton();
            // The in-game hook is private to GameScene and read by reflection.
            GUIGameHook h = (GUIGameHook)typeof(GameScene).GetField("guiGame", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(scene);
            h.Open();
            h.OnGameMenuGotoSettings();
            h.OnGameMenuEditOptions();
            Assert.True(h.uiOptions.antiAliasing.isOn);
            h.uiOptions.antiAliasing.isOn = false;
            h.uiOptions.effectSound.value = 0.2f;
            // Saved through the in-game path, fullscreen makes the screen 1080 high and the effect
            // volume reaches the match's slide sound.
            h.uiOptions.fullscreen.isOn = true;
            h.OnGameMenuEditOptions_Save();
            Assert.False(Camera.main.GetComponent<PostProcessingBehaviour>().profile.antialiasing.enabled);
            Assert.Equal(0.2f, scene.slideSound.volume, 3);
            Assert.True(Screen.fullScreen);
            Assert.Equal(1080, Screen.height);

            // Back in the menu, the scene's second manager gives way to the running one.
            NetworkManagerWrapper m = NetworkManagerWrapper.GetWrapperSingleton();
            h.OnQuitGame();
            EngineHost.RunFrame();
            // Quitting stops the network but keeps the same wrapper instance, and the tutorial can
            // then be started from the menu.
            Assert.Same(m, NetworkManagerWrapper.GetWrapperSingleton());
            Assert.False(m.isNetworkActive);
            MenuGui().OnMenuStartTutorial();
            EngineHost.RunFrame();
            Assert.True(GameScene.GetGameSceneSingleton().isTutorials);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void Settings_MissingOrUnreadableKeysGiveDefaults()
        {
            Application.persistentDataPath = TestSetup.NewDataFolder();
            // Unreadable values fall back to defaults (effect 80, outline on), the valid 40 is
            // kept, and the missing resolution key gives 1.
            File.WriteAllText(Application.persistentDataPath + "/settings", "effect.sound=loud\nmusic.sound=40\noutline=no\n");
            PlayerSetting s = PlayerSetting.GetSettings();
            Assert.Equal(80, s.effectSound);
            Assert.Equal(40, s.musicSound);
            Assert.True(s.outline);
            Assert.Equal(1f, s.resolutionRate);
        }

        [Theory]
        [InlineData("OnMenuSinglePlayer", 1, false)]
        [InlineData("OnMenuLocalMultiPlayers", 2, false)]
        [InlineData("OnMenuLANServer_Host", 3, false)]
        [InlineData("OnMenuStartTutorial", 1, true)]
        public void StartGame_ReachesItsSceneWithItsGameType(string handler, int gameType, bool tutorial)
        {
            GUIMainHook g = StartMenu(TestSetup.NewDataFolder());
            g.OnMenuGotoStartGame();
            // The LAN host handler is used from the LAN screen, so that screen is opened first for
            // game type 3.
            if (gameType == 3)
            {
                g.OnMenuLANGame();
            }
            // Calls the handler by its name through reflection.
            typeof(GUIMainHook).GetMethod(handler).Invoke(g, null);
            EngineHost.RunSeconds(2);

            NetworkManagerWrapper m = NetworkManagerWrapper.GetWrapperSingleton();
            // Two seconds later the wrapper runs with the handler's game type and the game scene
            // as online scene, the menu scene is gone, and only the LAN host's discovery runs as
            // server.
            Assert.Equal(gameType, m.gameType);
            Assert.True(m.isNetworkActive);
            Assert.Equal(World.GameScene, m.onlineScene);
            Assert.True(MenuBuilder.Scene == null);
            GameScene scene = GameScene.GetGameSceneSingleton();
            Assert.NotNull(scene);
            Assert.Equal(tutorial, scene.isTutorials);
            Assert.Equal(gameType == 3, scene.gameManager.discovery.isServer);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void StartGame_SecondClickWhileStartingIsIgnored_TipShowsOnLoading()
        {
            GUIMainHook g = StartMenu(TestSetup.NewDataFolder());
            g.OnMenuGotoStartGame();
            g.OnMenuSinglePlayer();
            // The game scene already exists right after the first handler, before any frame runs.
            GameScene scene = GameScene.GetGameSceneSingleton();
            // While that start is in progress the other three handlers are ignored: the game type
            // stays 1 and the scene stays the same.
            g.OnMenuLocalMultiPlayers();
            g.OnMenuLANServer_Host();
            g.OnMenuStartTutorial();
            Assert.Equal(1, NetworkManagerWrapper.GetWrapperSingleton().gameType);
            Assert.Same(scene, GameScene.GetGameSceneSingleton());

            // The loading bar's tip must be a real text and not a bare tip. key, and the loop
            // checks that GetTip never returns its key for any number from 1 to tipCount.
            string tip = scene.loadingBar.GetComponentInChildren<GameTip>().tip.text;
            Assert.False(string.IsNullOrEmpty(tip));
            Assert.DoesNotContain("tip.", tip);
            // Every tip up to tip.count is in the locale file.
            for (int i = 1; i <= Config.GetConfigSingleton().tipCount; i++)
            {
                Assert.NotEqual("tip." + i, Localization.GetTip(i));
            }
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void Lan_HostingGameIsListed_JoinNeedsASelection()
        {
            GUIMainHook g = StartMenu(TestSetup.NewDataFolder());
            // A game hosting in this process, broadcasting as GameManager.StartBroadcast does.
            NetworkDiscovery host = new GameObject("Host").AddComponent<NetworkDiscovery>();
            // The host name from the data is listed upper-cased with its hyphen turned into a
            // space.
            host.broadcastVersion = 2;
            host.broadcastSubVersion = 1;
            host.broadcastData = "LAN,my-pc,Windows,";
            host.Initialize();
            host.StartAsServer();

            g.OnMenuGotoStartGame();
            g.OnMenuLANGame();
            EngineHost.RunFrame(); // the "no game" row, then the host's row
            EngineHost.RunFrame();
            NetworkManagerWrapper m = NetworkManagerWrapper.GetWrapperSingleton();
            Transform rows = g.lanServerList.layout.transform;
            // One row, for the host in this process at 127.0.0.1.
            Assert.Equal(1, rows.childCount);
            UIHostItem item = rows.GetChild(0).GetComponent<UIHostItem>();
            Assert.Equal("127.0.0.1", item.ipAddress);
            Assert.Equal("MY PC", item.label.text);

            g.OnMenuLANServer_Join(); // nothing selected
            Assert.False(m.isNetworkActive);

            // Selecting twice deselects; a host gone silent for 2 s drops out with its selection.
            item.OnServerSelect();
            item.OnServerSelect();
            Assert.Null(g.lanServerList.currentSelectedServerAddress);
            item.OnServerSelect();
            // After the broadcast stops, 2.2 s passes the 2 s limit, the list falls back to the
            // single no-game row with no address, and join still does nothing.
            host.StopBroadcast();
            EngineHost.RunSeconds(2.2f);
            Assert.Null(g.lanServerList.currentSelectedServerAddress);
            Assert.Null(rows.GetChild(0).GetComponent<UIHostItem>().ipAddress); // the "no game" row
            g.OnMenuLANServer_Join();
            Assert.False(m.isNetworkActive);

            // Broadcasting again brings the host back within two frames; with its row selected,
            // join connects to its address and the menu's discovery stops listening.
            host.StartAsServer();
            EngineHost.RunFrame();
            EngineHost.RunFrame();
            item = rows.GetChild(0).GetComponent<UIHostItem>();
            item.OnServerSelect();
            g.OnMenuLANServer_Join();
            Assert.Equal("127.0.0.1", m.networkAddress);
            Assert.True(m.isNetworkActive);
            Assert.False(MenuBuilder.Scene.discovery.isClient);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void WindowKeeps16To9_WidthWins()
        {
            StartMenu(TestSetup.NewDataFolder());
            // Windowed sizes grow the short side to reach 16:9: 1280 by 600 becomes 1280 * 9 / 16
            // = 720 high, and 1280 by 900 becomes 900 * 16 / 9 = 1600 wide.
            Screen.SetResolution(1280, 600, false);
            EngineHost.RunFrame();
            Assert.Equal(720, Screen.height);
            Screen.SetResolution(1280, 900, false);
            EngineHost.RunFrame();
            Assert.Equal(1600, Screen.width);
        }

        [Fact]
        public void Lan_CancelStopsListening()
        {
            GUIMainHook g = StartMenu(TestSetup.NewDataFolder());
            // Opening the LAN screen starts the menu's discovery listening as a client; Escape
            // stops it, hides the list and shows the main canvas again.
            g.OnMenuLANGame();
            Assert.True(MenuBuilder.Scene.discovery.isClient);
            Escape();
            Assert.False(MenuBuilder.Scene.discovery.isClient);
            Assert.False(g.lanServerList.gameObject.activeSelf);
            Assert.True(g.mainCanvas.activeSelf);
        }
    }
}
