// Stand-in for part of the Unity engine (time, input, resources, application, screen, camera,
// scene loading), written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    /// <summary>The host sets the input of the next frame with SetAxis, SetButton, TapButton and
    /// TapKey, which are not Unity API.</summary>
    public sealed class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> wasHeld = new HashSet<string>();
        static readonly HashSet<string> tapped = new HashSet<string>();
        static readonly HashSet<string> tappedNow = new HashSet<string>();
        static readonly HashSet<KeyCode> keysTapped = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>();

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>Holds or releases a button from the next frame on.</summary>
        public static void SetButton(string buttonName, bool down)
        {
            if (down)
            {
                held.Add(buttonName);
            }
            else
            {
                held.Remove(buttonName);
            }
        }

        /// <summary>Presses and releases a button within the next frame.</summary>
        public static void TapButton(string buttonName)
        {
            tapped.Add(buttonName);
        }

        /// <summary>Presses and releases a key within the next frame.</summary>
        public static void TapKey(KeyCode key)
        {
            keysTapped.Add(key);
        }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis that was never set gives 0 here, where Unity throws for an axis its input
            // settings do not define. A set value comes back at once, without the smoothing Unity
            // may apply.
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetButton(string buttonName)
        {
            // A button that was never held gives false here; Unity throws for a button its input
            // settings do not define.
            return held.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return tappedNow.Contains(buttonName) || (held.Contains(buttonName) && !wasHeld.Contains(buttonName));
        }

        public static bool GetButtonUp(string buttonName)
        {
            return tappedNow.Contains(buttonName) || (!held.Contains(buttonName) && wasHeld.Contains(buttonName));
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysNow.Contains(key);
        }

        internal static void BeginFrame()
        {
            tappedNow.UnionWith(tapped);
            tapped.Clear();
            keysNow.UnionWith(keysTapped);
            keysTapped.Clear();
        }

        internal static void EndFrame()
        {
            tappedNow.Clear();
            keysNow.Clear();
            wasHeld.Clear();
            wasHeld.UnionWith(held);
        }

        internal static void Clear()
        {
            axes.Clear();
            held.Clear();
            wasHeld.Clear();
            tapped.Clear();
            tappedNow.Clear();
            keysTapped.Clear();
            keysNow.Clear();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        /// <summary>A prefab the host registered, else the text file Resources/&lt;path&gt;.txt
        /// beside the program, else null.</summary>
        public static Object Load(string path)
        {
            Object o;
            if (prefabs.TryGetValue(path, out o))
            {
                return o;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
            {
                return null;
            }
            TextAsset t = new TextAsset();
            t.name = Path.GetFileName(path);
            t.text = File.ReadAllText(file);
            return t;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
    }

    public class Application
    {
        internal static bool quitRequested;

        static string dataPath = Path.Combine(AppContext.BaseDirectory, "persistent");

        /// <summary>Settable by the host; by default a folder beside the program. It exists, as in Unity.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; }
        public static bool isQuitRequested { get { return quitRequested; } }

        public static void Quit()
        {
            // Only records the request, which the host reads through isQuitRequested; a built
            // Unity player closes instead.
            quitRequested = true;
        }
    }

    public sealed class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 576;
        public static bool fullScreen { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size applies at once here; Unity performs a resolution switch only when the
            // current frame has finished.
            Screen.width = width;
            Screen.height = height;
            Screen.fullScreen = fullscreen;
        }
    }

    public class Display
    {
        public static Display main { get; } = new Display();
        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the real native resolution of the display.
        /// </summary>
        public int systemWidth { get { return 1920; } }
        public int systemHeight { get { return 1080; } }
    }

    public enum OperatingSystemFamily
    {
        Other,
        MacOSX,
        Windows,
        Linux,
    }

    public sealed class SystemInfo
    {
        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (OperatingSystem.IsWindows()) return OperatingSystemFamily.Windows;
                if (OperatingSystem.IsMacOS()) return OperatingSystemFamily.MacOSX;
                if (OperatingSystem.IsLinux()) return OperatingSystemFamily.Linux;
                return OperatingSystemFamily.Other;
            }
        }
    }

    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public DepthTextureMode depthTextureMode;

        /// <summary>The first enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.live)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }

    public sealed class RectTransformUtility
    {
        /// <summary>A pinhole projection of the camera onto the screen; (0,0) is the bottom left.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 p = Quaternion.Inverse(cam.transform.rotation) * (worldPoint - cam.transform.position);
            float f = Screen.height / 2f / (float)Math.Tan(cam.fieldOfView * Math.PI / 360.0);
            float z = p.z == 0 ? 1e-4f : p.z;
            return new Vector2(Screen.width / 2f + p.x * f / z, Screen.height / 2f + p.y * f / z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        /// <summary>At the end of the frame: destroys the scene's objects (not those kept with
        /// DontDestroyOnLoad) and runs the builder the host registered under that name.</summary>
        public static void LoadScene(string sceneName)
        {
            EngineHost.LoadScene(sceneName);
        }
    }
}
