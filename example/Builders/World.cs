using UnityEngine;

namespace DraroNor.Example
{
    /// <summary>
    /// What Unity's project holds: every scene and prefab, registered with the engine stand-in.
    /// </summary>
    public static class World
    {
        public const string MenuScene = "Menu";
        public const string GameScene = "Game";
        public const string TutorialScene = "Tutorials";

        /// <summary>Registers the prefabs, then the scenes that use them.</summary>
        public static void Register()
        {
            FighterBuilder.Register();
            ArenaBuilder.Register();
            GameBuilder.Register();
            TutorialBuilder.Register();
            MenuBuilder.Register();
        }

        /// <summary>A fresh engine with the menu scene loaded, as the game starts.</summary>
        public static void Start(string persistentDataPath)
        {
            EngineHost.Reset();
            Application.persistentDataPath = persistentDataPath;
            Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(MenuScene);
        }

        /// <summary>A blank object under parent, at a local position.</summary>
        public static GameObject Child(Transform parent, string name, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.localPosition = localPosition;
            return go;
        }
    }
}
