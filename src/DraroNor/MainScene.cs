/*
 * Runs the main menu. On Start it caps the frame rate, loads the locale's menu GUI and registers
 * as its listener, sets up LAN discovery, and applies the saved volumes before starting music.
 * Menu callbacks start tutorial, single, local multiplayer or LAN games through the network
 * manager wrapper, each doing nothing when the wrapper is absent. LAN search starts discovery as a
 * client and relays each broadcast to the GUI; hosting, joining or cancelling stops discovery
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
using DraroNor.Common;
using DraroNor.Core;
using DraroNor.Core.Other;

namespace DraroNor
{
    public class MainScene : MonoBehaviour, MainNetworkDiscoveryListener, GUIListenerMain
    {
        // 二进制构建时的版本
        public static readonly string BUILD_VER = "BUILD VERSION 2.0.023 BETA FOR STEAM.";


        /// <summary>
        /// Start sets its version numbers and makes this scene its listener.
        /// </summary>
        public MainNetworkDiscovery discovery;

        // 菜单点击
        public AudioSource menuClickSound;
        public AudioSource bgmSound;

        GUIMainHook guiMain;
        void Start()
        {
            // 限制60FPS
            Application.targetFrameRate = 60;

            Localization.Init();
            // Only zhcn tries its own GUI prefab, falling back to enus when it is missing.
            if (Localization.constLocaleFile == "zhcn")
            {
                GameObject gui = (GameObject)Resources.Load("Locales/GUI_Main_zhcn");
                if (gui == null)
                {
                    gui = (GameObject)Resources.Load("Locales/GUI_Main_enus");
                }
                gui = GameObject.Instantiate(gui);
                guiMain = gui.GetComponent<GUIMainHook>();
            }
            else
            {
                GameObject gui = (GameObject)Resources.Load("Locales/GUI_Main_enus");
                gui = GameObject.Instantiate(gui);
                guiMain = gui.GetComponent<GUIMainHook>();
            }
            guiMain.mainListener = this;

            // Set in Start, before OnMenuLANGame can start discovery.
            discovery.broadcastVersion = 2;
            discovery.broadcastSubVersion = 1;
            discovery.listener = this;

            PlayerSetting settings = PlayerSetting.GetSettings();
            menuClickSound.volume = settings.effectSound / 100.0f;
            bgmSound.volume = settings.musicSound / 100.0f;

            bgmSound.Play();
        }
        // Update is called once per frame
        void Update()
        {

        }

        void OnDestroy()
        {
            // Stops any running discovery when the menu scene is torn down.
            if (discovery != null)
            {
                discovery.StopBroadcast();
            }
        }
        #region 局域网
        // 菜单事件
        public void OnPlayMenuSound()
        {
            // Stopping first restarts the click sound on rapid presses.
            menuClickSound.Stop();
            menuClickSound.Play();
        }
        // 开始教程模式
        public void OnMenuStartTutorial()
        {
            NetworkManagerWrapper networkManager = NetworkManagerWrapper.GetWrapperSingleton();
            if (networkManager == null)
            {
                return;
            }
            networkManager.StartGameTutorials();
        }
        // 退出游戏
        public void OnMenuQuit()
        {
            Application.Quit();
        }

        // 选择
        public void OnMenuSinglePlayer()
        {
            NetworkManagerWrapper networkManager = NetworkManagerWrapper.GetWrapperSingleton();
            if (networkManager == null)
            {
                return;
            }
            networkManager.StartGameSingle();
        }

        public void OnMenuLocalMultiPlayers()
        {
            NetworkManagerWrapper networkManager = NetworkManagerWrapper.GetWrapperSingleton();
            if (networkManager == null)
            {
                return;
            }
            networkManager.StartGameLocalMultiPlayers();
        }

        // 搜索LAN游戏
        public void OnMenuLANGame()
        {
            if(discovery != null)
            {
                // Initialize comes before StartAsClient; broadcasts received after that reach the
                // GUI through OnNetReceivedBroadcast.
                discovery.Initialize();
                discovery.StartAsClient();
            }
        }

        public void OnNetReceivedBroadcast(string fromAddress, string data)
        {
            if (guiMain != null)
            {
                guiMain.OnNetReceivedBroadcast(fromAddress, data);
            }
        }

        // 作为服务器启动
        public void OnMenuLANServer_Host()
        {
            // Discovery is stopped before the host starts.
            if (discovery != null)
            {
                discovery.StopBroadcast();
            }
            NetworkManagerWrapper networkManager = NetworkManagerWrapper.GetWrapperSingleton();
            if (networkManager == null)
            {
                return;
            }
            networkManager.StartGameLANGame();
        }

        public void OnMenuLANServer_Cancel()
        {
            if (discovery != null)
            {
                discovery.StopBroadcast();
            }
        }

        public void OnMenuLANServer_Join(string ip)
        {
            if (discovery != null)
            {
                discovery.StopBroadcast();
            }
            NetworkManagerWrapper networkManager = NetworkManagerWrapper.GetWrapperSingleton();
            if (networkManager == null)
            {
                return;
            }
            // The address has to be set before StartClient so the client connects to the chosen
            // host.
            networkManager.networkAddress = ip;
            networkManager.StartClient();
        }
        #endregion

        #region Steam
        public void OnMenuInviteFriendsOnSteam()
        {

        }
        #endregion

        /// <summary>
        /// Unlike GameScene.ReloadOpts, only volumes, outlines and resolution are applied here;
        /// post-processing is left as it is. Camera.main must carry an OutlineCamera.
        /// </summary>
        public void OnMenuOptionsUpdate()
        {
            PlayerSetting settings = PlayerSetting.GetSettings();
            menuClickSound.volume = settings.effectSound / 100.0f;
            bgmSound.volume = settings.musicSound / 100.0f;

            OutlineCamera outlineCamera = Camera.main.GetComponent<OutlineCamera>();
            outlineCamera.EnableOutlines(settings.outline);

            Common.Util.SetScreenResolution(settings);
        }
    }
}
