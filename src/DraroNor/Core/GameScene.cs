/*
 * Drives one game scene's lifecycle. On Awake it registers itself as the static instance, hands
 * the character prefabs to the factory, loads the locale's in-game GUI and listens to the loading
 * bar. When the bar reports 100% (OnProgressMax), it removes the loading panel, points the camera
 * at the stored character target, applies the player's settings, starts music and lights, and
 * calls the subclass start hook. The GUI calls back through the listener methods to pause, add or
 * remove robots, apply options or quit. After ShowScoreUI, Update runs a timer that rebuilds the
 * scene and characters and then restarts the round.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;
using DraroNor.Common;
using DraroNor.Core.Character;
using DraroNor.Core.Weapon;
using DraroNor.Core.Other;
using Object = UnityEngine.Object;

namespace DraroNor.Core
{
    public class GameScene : MonoBehaviour, ProgressBarCallback, GUIListenerGame
    {
        /// <summary>
        /// Static instance set in Awake and cleared in OnDestroy; it holds the most recently
        /// awakened scene.
        /// </summary>
        private static GameScene singleton;

        // 游戏管理器，用于管理游戏各种业务流程
        public GameManager gameManager;
        // 角色预制
        public GameObject characterPrefab;

        // 角色预制 For Score
        public GameObject characterPrefabScore;

        // 加载屏幕
        public LoadingScreen loadingBar;
        /// <summary>
        /// Destroyed and set to null in OnProgressMax; OnShouldOpen treats null as "loading
        /// finished".
        /// </summary>
        public GameObject loadingPanel;

        /// <summary>
        /// Last target passed to the three-argument AddLoadingProgress, followed by the camera once
        /// loading completes; it stays null if that overload is never called.
        /// </summary>
        private Transform characterTarget;

        // 各种音源
        public AudioSource menuClickSound, slideSound, bgmSound, alarmSound;
        public BGMCrowdYeah bgmYeah;

        // 主摄像头(镜头拼合)
        public Camera mainCamera;

        // 是否为教程关
        public bool isTutorials;

        /// <summary>
        /// Created in Awake from the locale's GUI prefab; its listener and menu type are set only
        /// in OnProgressMax.
        /// </summary>
        private GUIGameHook guiGame;

        // 菜单图表
        public bool alwaysHideMenuIcon = false;
        public GameObject menuIcon;
        public bool logicPause = false;
        public ScorePanel scorePanel;
        /// <summary>
        /// Seconds since ShowScoreUI while the score panel is visible; the two flags below make the
        /// scene and character rebuilds in Update fire once per score screen.
        /// </summary>
        private float scoreTimingCount = 0;
        private bool hostInvokeReScene = false;
        private bool hostInvokeReCharacters = false;
        // 菜单点击时
        public void OnMenuClick()
        {
            // Opens the menu only when it is closed and OnShouldOpen allows it, so clicks during
            // loading or outside the running state are ignored.
            if (guiGame != null && !guiGame.isOpened())
            {
                if (OnShouldOpen())
                {
                    guiGame.Open();
                }
            }
        }

        public void ForceSetMenuIcon(bool show)
        {
            if (menuIcon != null)
            {
                // alwaysHideMenuIcon wins over show: with it set, the icon is always deactivated.
                menuIcon.SetActive(!alwaysHideMenuIcon && show);
            }
        }

        public static GameScene GetGameSceneSingleton()
        {
            return GameScene.singleton;
        }

        void Awake()
        {
            // Set first so that subclass code in OnSubSceneAwake and any later caller can reach
            // this instance.
            singleton = this;

            MixedCharacterFactory.SetBasicCharacterPrefab(characterPrefab);
            MixedCharacterFactory.SetBasicCharacterPrefab_score(characterPrefabScore);
            // Registers for OnProgressMax; the reference is dropped again when loading completes
            // or the scene is destroyed.
            loadingBar.callback = this;

            Localization.Init();
            // Only the zhcn locale tries its own GUI prefab, falling back to enus when that
            // resource is missing; every other locale uses enus directly.
            if (Localization.constLocaleFile == "zhcn")
            {
                GameObject gui = (GameObject)Resources.Load("Locales/GUI_Game_zhcn");
                if (gui == null)
                {
                    gui = (GameObject)Resources.Load("Locales/GUI_Game_enus");
                }
                gui = GameObject.Instantiate(gui);
                guiGame = gui.GetComponent<GUIGameHook>();
            }
            else
            {
                GameObject gui = (GameObject)Resources.Load("Locales/GUI_Game_enus");
                gui = GameObject.Instantiate(gui);
                guiGame = gui.GetComponent<GUIGameHook>();
            }
            // Subclass hook, run after the GUI exists.
            OnSubSceneAwake();
        }

        void FixedUpdate()
        {
            OnGameFixedUpdate();
        }

        protected virtual void OnGameFixedUpdate()
        {
        }
        protected virtual void OnSubSceneAwake()
        {
        }

        public void AddLoadingProgress(int max, int current)
        {
            if (loadingBar != null)
            {
                loadingBar.AddProgress(max, current);
            }
        }

        /// <summary>
        /// Same as the two-argument overload, but it also remembers the transform the camera will
        /// follow when loading reaches 100%.
        /// </summary>
        public void AddLoadingProgress(int max, int current, Transform characterTarget)
        {
            if (loadingBar != null)
            {
                loadingBar.AddProgress(max, current);
            }

            this.characterTarget = characterTarget;
        }

        public void PlayAlarmSound()
        {
            if(alarmSound == null)
            {
                return;
            }
            PlayerSetting settings = PlayerSetting.GetSettings();
            // The setting is divided by 100 to give an AudioSource volume; for example, a setting
            // of 80 gives 0.8, applied again on each play.
            float effectVolumn = settings.effectSound / 100.0f;
            alarmSound.volume = effectVolumn;
            alarmSound.Play();
        }

        // 进度条达到100%
        public void OnProgressMax()
        {
            if (loadingBar != null)
            {
                // Dropping the bar turns later AddLoadingProgress calls into no-ops and stops
                // further callbacks.
                loadingBar.callback = null;
                loadingBar = null;
            }

            // Menu type: the host gets 2 in tutorials and 0 otherwise; clients always get 1.
            if (gameManager.isServer)
            {
                guiGame.SetListenerAndMenuType(this, (byte)(isTutorials ? 2 : 0));
            }
            else
            {
                guiGame.SetListenerAndMenuType(this, 1);
            }

            // Clearing the panel is what lets OnShouldOpen allow the menu from now on.
            Object.Destroy(loadingPanel);
            loadingPanel = null;

            SceneModuleManager sceneModule = gameManager.GetCurrentSceneModuleManager();

            // Uses the target stored by the three-argument AddLoadingProgress.
            SetMainCameraFollowing(characterTarget);
            // false keeps the current screen resolution; only an options change from the menu
            // re-applies it.
            ReloadOpts(false);
            bgmSound.Play();

            if(bgmYeah != null)
            {
                bgmYeah.StartPlayYeah();
            }
            sceneModule.lightsGroup.SetActive(true);
            ForceSetMenuIcon(true);

            // Subclass hook, called after the camera, audio, lights and menu icon are ready.
            OnGameFistStartBegan();
        }

        public void SetMainCameraFollowing(Transform target)
        {
            SceneModuleManager sceneModule = gameManager.GetCurrentSceneModuleManager();
            // 设置相机目标
            mainCamera.gameObject.SetActive(true);
            RPGCamera rpgCam = mainCamera.GetComponent<RPGCamera>();
            // Horizontal camera limits come from the current scene module.
            rpgCam.ReinitAsTargetFollowing(target, sceneModule.cameraHorizontalMin, sceneModule.cameraHorizontalMax);
        }

        protected virtual void OnGameFistStartBegan()
        {
        }

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Applies saved settings: effect and music volumes, outlines, anti-aliasing and color
        /// grading, plus the resolution when includeResolution is true. Camera.main must carry an
        /// OutlineCamera, because the GetComponent result is used without a null check.
        /// </summary>
        public void ReloadOpts(bool includeResolution)
        {
            PlayerSetting settings = PlayerSetting.GetSettings();
            float effectVolumn = settings.effectSound / 100.0f;
            menuClickSound.volume = effectVolumn;
            slideSound.volume = effectVolumn;
            float bgmVolumn = settings.musicSound / 100.0f;
            bgmSound.volume = bgmVolumn;

            if(bgmYeah != null)
            {
                bgmYeah.ReloadVolumn(bgmVolumn);
            }

            OutlineCamera outlineCamera = Camera.main.GetComponent<OutlineCamera>();
            outlineCamera.EnableOutlines(settings.outline);

            if(scorePanel != null)
            {
                scorePanel.SetOutlineEnable(settings.outline);
            }

            PostProcessingBehaviour behaviour = Camera.main.GetComponent<PostProcessingBehaviour>();
            // Post-processing is optional; without the component or a profile, the two toggles are
            // skipped.
            if (behaviour != null && behaviour.profile != null)
            {
                PostProcessingProfile profile = behaviour.profile;

                // 抗锯齿
                profile.antialiasing.enabled = settings.antiAliasing;
                // 颜色校准
                profile.colorGrading.enabled = settings.colorGranding;
            }
        
            if(includeResolution)
            {
                Common.Util.SetScreenResolution(settings);
            }
        }

        void OnDestroy()
        {
            // Also unsubscribes from the loading bar if the scene is destroyed before loading
            // finished.
            singleton = null;

            if (loadingBar != null)
            {
                loadingBar.callback = null;
                loadingBar = null;
            }
        }

        #region 菜单事件
        public void OnPlayMenuSound()
        {
            // Stopping first restarts the click from the beginning when presses come quickly.
            menuClickSound.Stop();
            menuClickSound.Play();
        }
        // 游戏暂停
        public void OnSetLogicPause(bool paused)
        {
            this.logicPause = paused;
        }
        // 请求增加一个机器人
        public void OnMenuAddRobot()
        {
            gameManager.TryToAddRobot();
        }
        // 请求增加移除机器人
        public void OnMenuRemoveAllRobot()
        {
            gameManager.TryToRemoveAllRobots();
        }
        // 游戏设置有更新
        public void OnMenuOptionsUpdate()
        {
            ReloadOpts(true);
        }
        public void OnMenuQuitGame()
        {
            // Stopping the host is how quitting leaves the game; nothing happens without the
            // wrapper.
            NetworkManagerWrapper networkManager = NetworkManagerWrapper.GetWrapperSingleton();
            if (networkManager != null)
            {
                networkManager.StopHost();
            }
        }
        #endregion

        #region 游戏测试

        #region 游戏菜单事件
        #endregion

        public void OnTestBtn()
        {
        }
        #endregion

        #region GUIListenerGame 接口方法
        /// <summary>
        /// Refuses while the menu is open, while loading is unfinished (panel not yet destroyed),
        /// when there is no instance or manager, when the game status is not running, or when the
        /// subclass hook declines.
        /// </summary>
        public bool OnShouldOpen()
        {
            if (guiGame.isOpened())
            {
                return false;
            }
            // 如果已经获得了玩家列表则允许该请求
            if (loadingPanel == null)
            {
                GameScene inst = GameScene.GetGameSceneSingleton();
                if (inst == null || inst.gameManager == null)
                {
                    return false;
                }
                if (inst.gameManager.GetGameStatus() != GameManager.GAME_STATUS_RUNNING)
                {
                    return false;
                }
                if (!OnShouldOpenForSub())
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Allows by default; subclasses can override it to veto opening the menu.
        /// </summary>
        protected virtual bool OnShouldOpenForSub()
        {
            return true;
        }
        #endregion
        // Update is called once per frame
        void Update()
        {
            // Tutorials skip both the score timer and extra player joins.
            if (!isTutorials)
            {
                if (scorePanel != null && scorePanel.gameObject.activeInHierarchy)
                {
                    // Timeline after ShowScoreUI resets the count: at 1.5 s the scene is rebuilt
                    // and logic unpaused, at 5 s the characters are rebuilt, and at 6 s the round
                    // restarts.
                    scoreTimingCount += Time.deltaTime;
                    if (scoreTimingCount >= 1.5f && !hostInvokeReScene)
                    {
                        hostInvokeReScene = true;
                        gameManager.ReCreateScene();
                        logicPause = false;
                    }

                    if (scoreTimingCount >= 5f && !hostInvokeReCharacters)
                    {
                        hostInvokeReCharacters = true;
                        gameManager.ReCreateCharacters();
                    }

                    // Deactivating the panel here stops the timer, since the activeInHierarchy
                    // check then fails; this block runs on the first frame at or past 6 s.
                    if (scoreTimingCount >= 6.0f)
                    {
                        gameManager.StartAgain();
                        scorePanel.CloseScorePanel();
                        scorePanel.gameObject.SetActive(false);
                        ForceSetMenuIcon(true);
                    }
                }
                // Releasing Start2, Start3 or Start4 asks the manager to add a local player in
                // that slot number.
                if (Input.GetButtonUp("Start2"))
                {
                    gameManager.TryToCreateSubPlayer(2);
                }
                if (Input.GetButtonUp("Start3"))
                {
                    gameManager.TryToCreateSubPlayer(3);
                }
                if (Input.GetButtonUp("Start4"))
                {
                    gameManager.TryToCreateSubPlayer(4);
                }
            }
        }

        /// <summary>
        /// Switches to the score screen: closes the game menu, shows the four scores, removes scene
        /// objects and characters, restarts the Update timer from zero, and pauses logic until the
        /// 1.5 s rebuild.
        /// </summary>
        public void ShowScoreUI(ScoreBean sb1, ScoreBean sb2, ScoreBean sb3, ScoreBean sb4)
        {
            guiGame.OnGameMenuReturnToGameQueit();
            scorePanel.gameObject.SetActive(true);
            scorePanel.OpenScorePanel(sb1, sb2, sb3, sb4);
            gameManager.DeleteSceneStuffsAndCharacter_ForScore();
            scoreTimingCount = 0;
            hostInvokeReScene = false;
            hostInvokeReCharacters = false;
            logicPause = true;
            ForceSetMenuIcon(false);
        }
    }
}
