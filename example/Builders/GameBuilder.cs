/*
 * Builds the game scene and the GUI prefabs that the game loads by locale path. Register hands
 * EngineHost two GUI factories under their paths and a scene factory for World.GameScene.
 * BuildScene is public and generic so the tutorial can reuse the same wiring with its own
 * controller. BuildScene reads FighterBuilder's prefabs, so FighterBuilder.Register must have run
 * before the scene is built. The shared Outline helper adds a Camera to any object that lacks one
 * before putting the outline effect on it.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using DraroNor.Core;
using DraroNor.Shaders;
using DraroNor.Widgets;

namespace DraroNor.Example
{
    /// <summary>
    /// The game scene: scene controller, game manager, camera, loading screen, menus, scoreboard.
    /// </summary>
    public static class GameBuilder
    {
        public static void Register()
        {
            EngineHost.BuildPrefab("Locales/GUI_Game_enus", BuildGui);
            EngineHost.BuildPrefab("Locales/GUI_Loading_enus", BuildLoading);
            // The lambda fixes T to GameScene; TutorialBuilder calls BuildScene with
            // TutorialsScene instead.
            EngineHost.RegisterScene(World.GameScene, () => BuildScene<GameScene>());
        }

        /// <summary>Builds the game scene's objects with T as the scene controller.</summary>
        public static T BuildScene<T>() where T : GameScene
        {
            GameObject go = new GameObject("GameScene");
            T scene = go.AddComponent<T>();
            scene.characterPrefab = FighterBuilder.CharacterPrefab;
            scene.characterPrefabScore = FighterBuilder.CharacterPrefabScore;
            // Four AudioSources on one object, so the menu click, slide, music and alarm sounds
            // can play at the same time.
            scene.menuClickSound = go.AddComponent<AudioSource>();
            scene.slideSound = go.AddComponent<AudioSource>();
            scene.bgmSound = go.AddComponent<AudioSource>();
            scene.alarmSound = go.AddComponent<AudioSource>();

            GameObject managerObject = new GameObject("GameManager");
            // The manager gets a NetworkIdentity before its GameManager, the same order Player
            // uses for the player prefabs.
            managerObject.AddComponent<NetworkIdentity>();
            scene.gameManager = managerObject.AddComponent<GameManager>();
            scene.gameManager.discovery = managerObject.AddComponent<NetworkDiscovery>();
            // Only the AI and sub player prefabs go to the manager; the game player prefab is not
            // wired here.
            scene.gameManager.aiPlayerPrefab = FighterBuilder.AiPlayerPrefab;
            scene.gameManager.subPlayerPrefab = FighterBuilder.SubPlayerPrefab;

            // The main camera; child 0 carries the crowd, children 1 and 2 the outline layers 2 and 3.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            scene.mainCamera = cam.AddComponent<Camera>();
            cam.AddComponent<RPGCamera>();
            cam.AddComponent<ARKeep>();
            // The profile is new and empty.
            cam.AddComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile();
            GameObject crowd = World.Child(cam.transform, "Crowd", Vector3.zero);
            scene.bgmYeah = crowd.AddComponent<BGMCrowdYeah>();
            scene.bgmYeah.yeahSound = crowd.AddComponent<AudioSource>();
            // The outlines are ordered main camera, then OutlineLayer2, then OutlineLayer3.
            // Outline(cam) adds no Camera to the main camera because it already has one, while
            // each layer child gets a Camera of its own.
            cam.AddComponent<OutlineCamera>().outlines = new OutlineImageEffect[]
            {
                Outline(cam), Outline(World.Child(cam.transform, "OutlineLayer2", Vector3.zero)), Outline(World.Child(cam.transform, "OutlineLayer3", Vector3.zero))
            };

            // The same object hosts loadingBar and is also loadingPanel.
            GameObject loading = MenuBuilder.UiObject("LoadingScreen", null);
            scene.loadingBar = loading.AddComponent<LoadingScreen>();
            scene.loadingPanel = loading;

            scene.menuIcon = MenuBuilder.UiObject("MenuIcon", null);
            // The menu icon starts hidden.
            scene.menuIcon.SetActive(false);
            scene.scorePanel = BuildScorePanel();
            return scene;
        }

        /// <summary>The scoreboard, hidden: a camera on four stands, a label over each.</summary>
        static ScorePanel BuildScorePanel()
        {
            GameObject go = new GameObject("ScorePanel");
            ScorePanel panel = go.AddComponent<ScorePanel>();
            GameObject cam = World.Child(go.transform, "ScoreCamera", Vector3.zero);
            // The score camera sits 1.5 up and 6 back from the panel. Its rotation is left at
            // zero, so it looks along the row of stands placed at the panel's depth.
            cam.transform.localPosition = new Vector3(0f, 1.5f, -6f);
            panel.scoreCamera = cam.AddComponent<Camera>();
            panel.outline = Outline(cam);
            GameObject canvas = MenuBuilder.UiObject("ScoreCanvas", go.transform);
            panel.canvas = canvas.AddComponent<Canvas>();
            panel.scaler = canvas.AddComponent<CanvasScaler>();
            panel.stands = new Transform[4];
            panel.labels = new GUIScoreLabel[4];
            for (int i = 0; i < 4; i++)
            {
                panel.stands[i] = World.Child(go.transform, "Stand" + (i + 1), Vector3.zero).transform;
                // Stands sit at x = -3 + 2i, giving -3, -1, 1 and 3: 2 apart and centred on the
                // panel. Seat i uses stand i and label i.
                panel.stands[i].localPosition = new Vector3(-3f + 2f * i, 0f, 0f);
                GameObject label = MenuBuilder.UiObject("ScoreLabel" + (i + 1), canvas.transform);
                GUIScoreLabel l = label.AddComponent<GUIScoreLabel>();
                l.rt = (RectTransform)label.transform;
                l.numKill = MenuBuilder.UiObject("Kill", label.transform).AddComponent<Text>();
                l.numWin = MenuBuilder.UiObject("Win", label.transform).AddComponent<Text>();
                // Labels start hidden; ScorePanel shows only the seats that have a score.
                label.SetActive(false);
                panel.labels[i] = l;
            }
            // The whole panel starts inactive.
            go.SetActive(false);
            return panel;
        }

        static GameObject BuildGui()
        {
            GameObject root = MenuBuilder.UiObject("GUI_Game_enus", null);
            GUIGameHook hook = root.AddComponent<GUIGameHook>();
            hook.mainCanvas = MenuBuilder.UiObject("MainCanvas", root.transform);
            // The main canvas starts hidden. The game menus are its children and are hidden with
            // it; the settings menu is also hidden on its own.
            hook.mainCanvas.SetActive(false);
            hook.gameMenu = MenuBuilder.UiObject("GameMenu", hook.mainCanvas.transform);
            hook.gameMenuNotHost = MenuBuilder.UiObject("GameMenuNotHost", hook.mainCanvas.transform);
            hook.gameMenuTutorials = MenuBuilder.UiObject("GameMenuTutorials", hook.mainCanvas.transform);
            hook.settingsMenu = MenuBuilder.UiObject("SettingsMenu", hook.mainCanvas.transform);
            hook.settingsMenu.SetActive(false);

            hook.uiOptions = MenuBuilder.BuildOptions(root.transform);
            hook.uiMappingJoys = MenuBuilder.BuildPanel<UIViewJoysticks>("ControlsJoystick", root.transform);
            hook.uiMappingKB = MenuBuilder.BuildPanel<UIViewKb>("ControlsKb", root.transform);
            // Each mapping view gets its map line only after its panel exists.
            MenuBuilder.AddMapLine(hook.uiMappingJoys);
            MenuBuilder.AddMapLine(hook.uiMappingKB);
            hook.uiHelps = MenuBuilder.BuildPanel<UIHelps>("Helps", root.transform);
            return root;
        }

        static GameObject BuildLoading()
        {
            GameObject root = MenuBuilder.UiObject("GUI_Loading_enus", null);
            GameTip tip = root.AddComponent<GameTip>();
            tip.tip = MenuBuilder.UiObject("Tip", root.transform).AddComponent<Text>();
            return root;
        }

        static OutlineImageEffect Outline(GameObject cam)
        {
            // The null check means a Camera is added only to objects without one, such as the
            // score camera's or the outline layer children's.
            if (cam.GetComponent<Camera>() == null)
            {
                cam.AddComponent<Camera>();
            }
            OutlineImageEffect outline = cam.AddComponent<OutlineImageEffect>();
            // Each outline gets its own new material.
            outline.outlineMaterial = new Material();
            return outline;
        }
    }
}
