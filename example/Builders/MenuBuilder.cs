/*
 * Registers a builder for the main-menu GUI prefab and one for the menu scene, under the names
 * World uses. BuildScene makes the scene's objects: MainScene with its discovery and audio
 * sources, a main camera carrying one outline effect, a network manager that links the game, menu
 * and tutorial scenes, and a Steam manager. BuildGui makes a tree of RectTransform objects under a
 * root with GUIMainHook, whose fields point at each menu and panel. Only MainMenu starts active:
 * sub-menus are switched off and every panel comes from BuildPanel, which hides it. The public
 * helpers build panels the same way for other menus.
 */
using UnityEngine;
using UnityEngine.UI;
using DraroNor.Shaders;

namespace DraroNor.Example
{
    /// <summary>
    /// The menu scene (MainScene with its discovery and sounds, the camera, the network manager,
    /// Steam) and the Locales/GUI_Main_enus prefab with its panels. The panels UIOptions,
    /// UIViewKb, UIViewJoysticks and UIHelps are built by BuildOptions, BuildPanel and AddMapLine,
    /// which the game menu may use too.
    /// </summary>
    public static class MenuBuilder
    {
        /// <summary>The MainScene of the last menu scene built.</summary>
        public static MainScene Scene { get; private set; }

        public static void Register()
        {
            // World.Start loads World.MenuScene after registration, so BuildScene is tied to that
            // name rather than called here.
            EngineHost.BuildPrefab("Locales/GUI_Main_enus", BuildGui);
            EngineHost.RegisterScene(World.MenuScene, BuildScene);
        }

        static void BuildScene()
        {
            GameObject main = new GameObject("MainScene");
            // Overwritten on each build, so Scene always refers to the most recent menu scene.
            Scene = main.AddComponent<MainScene>();
            Scene.discovery = main.AddComponent<MainNetworkDiscovery>();
            Scene.menuClickSound = main.AddComponent<AudioSource>();
            Scene.bgmSound = new GameObject("BGM").AddComponent<AudioSource>();

            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<ARKeep>();
            OutlineImageEffect outline = cam.AddComponent<OutlineImageEffect>();
            // OutlineCamera drives exactly this one effect, which starts with a blank material.
            outline.outlineMaterial = new Material();
            cam.AddComponent<OutlineCamera>().outlines = new OutlineImageEffect[] { outline };

            // Kept over scene loads; the copy of a later menu scene destroys itself.
            NetworkManagerWrapper manager = new GameObject("NetworkManager").AddComponent<NetworkManagerWrapper>();
            // Read when the scene is built; World.Register has already run FighterBuilder.Register
            // before this builder.
            manager.playerPrefab = FighterBuilder.GamePlayerPrefab;
            // These names must match the scenes registered with EngineHost, or switching scenes
            // finds nothing.
            manager.onlineScene = World.GameScene;
            manager.offlineScene = World.MenuScene;
            manager.tutorialScene = World.TutorialScene;

            new GameObject("SteamManager").AddComponent<SteamManager>();
        }

        static GameObject BuildGui()
        {
            GameObject root = UiObject("GUI_Main_enus", null);
            GUIMainHook hook = root.AddComponent<GUIMainHook>();
            hook.mainCanvas = UiObject("MainCanvas", root.transform);
            hook.mainMenu = UiObject("MainMenu", hook.mainCanvas.transform);
            hook.startGameMenu = UiObject("StartGameMenu", hook.mainCanvas.transform);
            // Only MainMenu stays visible on the canvas; the other two menus wait to be switched
            // on.
            hook.startGameMenu.SetActive(false);
            hook.settingsMenu = UiObject("SettingsMenu", hook.mainCanvas.transform);
            hook.settingsMenu.SetActive(false);

            // The panels sit beside the canvas, which hides while one is open.
            hook.lanServerList = BuildPanel<UIHostList>("LANServerList", root.transform);
            // The nesting is list panel, then Border, then Layout, which holds the
            // VerticalLayoutGroup for the rows.
            GameObject border = UiObject("Border", hook.lanServerList.transform);
            hook.lanServerList.containerBorder = (RectTransform)border.transform;
            hook.lanServerList.layout = UiObject("Layout", border.transform).AddComponent<VerticalLayoutGroup>();
            // The two row prefabs are built the same way and differ only in their names.
            hook.lanServerList.gameEntryServerPrefab = BuildHostItem("HostItem");
            hook.lanServerList.gameEntryServerPrefab_holder = BuildHostItem("HostItemNoGame");

            hook.uiOptions = BuildOptions(root.transform);
            hook.uiJoy = BuildPanel<UIViewJoysticks>("ControlsJoystick", root.transform);
            hook.uikb = BuildPanel<UIViewKb>("ControlsKb", root.transform);
            // Each controls view gets a single map line.
            AddMapLine(hook.uiJoy);
            AddMapLine(hook.uikb);
            hook.uiHelps = BuildPanel<UIHelps>("Helps", root.transform);
            hook.uiCredits = BuildPanel<UICredits>("Credits", root.transform);
            return root;
        }

        /// <summary>A row of the LAN list (a separate prefab).</summary>
        static GameObject BuildHostItem(string name)
        {
            // Left without a parent, so each row is a standalone prefab root.
            GameObject row = UiObject(name, null);
            UIHostItem item = row.AddComponent<UIHostItem>();
            item.label = UiObject("Name", row.transform).AddComponent<Text>();
            item.ipLabel = UiObject("Ip", row.transform).AddComponent<Text>();
            item.osLabel = UiObject("Os", row.transform).AddComponent<Text>();
            return row;
        }

        /// <summary>The options panel with its controls, hidden.</summary>
        public static UIOptions BuildOptions(Transform parent)
        {
            UIOptions options = BuildPanel<UIOptions>("Options", parent);
            Transform t = options.transform;
            options.effectSound = UiObject("EffectSound", t).AddComponent<Slider>();
            options.musicSound = UiObject("MusicSound", t).AddComponent<Slider>();
            options.resolutionRate = UiObject("Resolution", t).AddComponent<Slider>();
            options.outline = UiObject("Outline", t).AddComponent<Toggle>();
            options.fullscreen = UiObject("Fullscreen", t).AddComponent<Toggle>();
            options.antiAliasing = UiObject("AntiAliasing", t).AddComponent<Toggle>();
            options.colorGranding = UiObject("ColorGrading", t).AddComponent<Toggle>();
            options.ignoreForceSync = UiObject("IgnoreForceSync", t).AddComponent<Toggle>();
            return options;
        }

        /// <summary>A hidden full-screen panel.</summary>
        public static T BuildPanel<T>(string name, Transform parent) where T : Component
        {
            GameObject panel = UiObject(name, parent);
            ((RectTransform)panel.transform).sizeDelta = new Vector2(1024, 576);
            // The panel is switched off before T is added, so the component starts out on a hidden
            // object.
            panel.SetActive(false);
            return panel.AddComponent<T>();
        }

        /// <summary>A line of a controls view, from its description to the picture.</summary>
        public static void AddMapLine(Component view)
        {
            UIMapLine line = UiObject("MapLine", view.transform).AddComponent<UIMapLine>();
            // The line spans the whole view, and its Description text sits beside it under the
            // view.
            line.fullscreen = (RectTransform)view.transform;
            line.targetDesp = UiObject("Description", view.transform).AddComponent<Text>();
            line.targetDesp.text = "Move";
        }

        /// <summary>A UI object (RectTransform) under parent.</summary>
        public static GameObject UiObject(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            // Added first so the RectTransform casts in BuildGui, BuildPanel and AddMapLine
            // succeed.
            go.AddComponent<RectTransform>();
            if (parent != null)
            {
                // A null parent leaves the object at the root, as the GUI root and the host rows
                // need.
                go.transform.parent = parent;
            }
            return go;
        }
    }
}
