/*
 * Two scene components live here: FlashObj pulses a mesh's _TintColor between black and a grey
 * cap, and GUIGameHook runs the in-game pause menu. FlashObj keeps its current tint in a cached
 * Color and steps it up or down at a fixed interval while flashing. StartFlashing and EndFlashing
 * both reset the tint to black. GUIGameHook needs SetListenerAndMenuType first, because its
 * handlers call the listener and its Update ignores input until one is set. The menu variant
 * chosen by menuType is restored whenever the menu opens or leaves settings, and the open and
 * resume paths pause or unpause logic through the listener and toggle the scene's menu icon.
 */
using UnityEngine;
using MyCustomize;
using DraroNor.Core;

namespace DraroNor
{
public class FlashObj : MonoBehaviour{

	/// <summary>
	/// Upper brightness limit in the 0..1 range, set in Start from cMaxInt / 255; for example,
	/// cMaxInt 128 gives about 0.502.
	/// </summary>
	private float cMax; 
	public int cMaxInt;
	/// <summary>
	/// Cached tint whose red channel Update reads back as the current brightness, so it has to
	/// match what was last written to the material.
	/// </summary>
	private Color c;
	/// <summary>
	/// Brightness added or removed on each step.
	/// </summary>
	public float increaseGap;
	private float timer;
	/// <summary>
	/// Seconds that must build up between two steps.
	/// </summary>
	public float increaseGapTimecount;
	private bool isFlashing = false;
	/// <summary>
	/// Direction of the pulse: true while brightening toward cMax, false while darkening toward 0.
	/// </summary>
	private bool gotoLighter =  false;

	// Use this for initialization
	void Start()
	{
        MeshRenderer mr = GetComponent<MeshRenderer>();
        // Assigning a new Material built from the shared one gives this renderer its own copy, so
        // the tint changes below do not reach other renderers using the same material.
        mr.material = new Material(mr.sharedMaterial);
        cMax = (float)cMaxInt / 255.0f;
        c = new Color(0.0f, 0.0f, 0.0f, 1.0f);
    }

    public void StartFlashing()
    {
        // A second call while already flashing is ignored, so the pulse is not restarted from
        // black.
        if (isFlashing)
        {
            return;
        }
        isFlashing = true;
        gotoLighter = true;
        timer = 0;
        // The pulse starts from black and moves upward, because gotoLighter was just set.
        RevertColor();
    }

    public void EndFlashing()
    {
        if (!isFlashing)
        {
            return;
        }
        // After flashing stops, the mesh is left black.
        isFlashing = false;
        gotoLighter = false;
        timer = 0;
        RevertColor();
    }

    void RevertColor()
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        c.a = 1.0f;
        c.r = 0.0f;
        c.b = 0.0f;
        c.g = 0.0f;
        // The material's shader property _TintColor receives the cached color.
        mr.material.SetColor("_TintColor", c);
    }

    /// <summary>
    /// Writes a grey level n to all three color channels with full alpha, and keeps c in step for
    /// the next Update.
    /// </summary>
    void SetColor(float n)
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();
        c.a = 1.0f;
        c.r = n;
        c.g = n;
        c.b = n;
        mr.material.SetColor("_TintColor", c);
    }

    // Update is called once per frame
    void Update()
    {
        if (isFlashing == false)
        {
            return;
        }
        timer += Time.deltaTime;
        // Waits until increaseGapTimecount seconds have built up. Resetting timer to zero drops
        // any time beyond the interval, and an interval of zero or less steps every frame.
        if (timer < increaseGapTimecount)
        {
            return;
        }
        timer = 0;

        if (gotoLighter)
        {
            // Example with cMax 0.5 and increaseGap 0.2: brightness goes 0.2, 0.4, then 0.6 is
            // clamped to 0.5 and the direction flips; on the way down it reaches 0.3, 0.1, then
            // -0.1 is clamped to 0 and it flips again. With cMaxInt 0, every step hits a clamp, so
            // the mesh stays black.
            float t = c.r + increaseGap;
            if (t >= cMax)
            {
                t = cMax;
                gotoLighter = false;
            }
            SetColor(t);
        }
        else
        {
            float t = c.r - increaseGap;
            if (t <= 0)
            {
                t = 0;
                gotoLighter = true;
            }
            SetColor(t);
        }
    }
}

    public class GUIGameHook : MonoBehaviour
    {
        public GameObject mainCanvas;
        

        public GameObject gameMenu;

        public GameObject gameMenuNotHost;

        public GameObject gameMenuTutorials;

        public GameObject settingsMenu;

        public UIOptions uiOptions;

        public UIViewJoysticks uiMappingJoys;

        public UIViewKb uiMappingKB;

        public UIHelps uiHelps;

        private GUIListenerGame gameListener = null;

        /// <summary>
        /// A value of 0 selects gameMenu, 1 selects gameMenuNotHost, and any other value selects
        /// gameMenuTutorials; the same three-way choice is repeated in OnMenuBackToMainMenu and
        /// Open.
        /// </summary>
        private byte menuType = 0;

        /// <summary>
        /// Must run before the other handlers, which dereference gameListener without a null check.
        /// </summary>
        public void SetListenerAndMenuType(GUIListenerGame listener, byte type)
        {
            this.gameListener = listener;
            this.menuType = type;
            if (menuType == 0)
            {
                gameMenu.SetActive(true);
                gameMenuNotHost.SetActive(false);
                gameMenuTutorials.SetActive(false);
            }
            else if (menuType == 1)
            {
                gameMenu.SetActive(false);
                gameMenuNotHost.SetActive(true);
                gameMenuTutorials.SetActive(false);
            }
            else
            {
                gameMenu.SetActive(false);
                gameMenuNotHost.SetActive(false);
                gameMenuTutorials.SetActive(true);
            }
        }

        /// <summary>
        /// Hides settings, each sub-panel and the canvas without sound, and leaves the logic pause
        /// alone; it never touches gameListener.
        /// </summary>
        public void OnGameMenuReturnToGameQueit()
        {
            settingsMenu.SetActive(false);
            this.uiOptions.Close();
            this.uiMappingJoys.Close();
            this.uiMappingKB.Close();
            this.uiHelps.Close();
            mainCanvas.SetActive(false);
        }

        /// <summary>
        /// Resumes play: unpauses logic, hides the canvas and shows the scene's menu icon again.
        /// The two robot handlers below do the same before their own listener call.
        /// </summary>
        public void OnGameMenuReturnToGame()
        {
            this.gameListener.OnPlayMenuSound();
            this.gameListener.OnSetLogicPause(false);
            mainCanvas.SetActive(false);


            GameScene gameScene = GameScene.GetGameSceneSingleton();
            if (gameScene != null)
            {
                gameScene.ForceSetMenuIcon(true);
            }
        }

        public void OnGameMenuAddRobot()
        {
            this.gameListener.OnPlayMenuSound();
            this.gameListener.OnSetLogicPause(false);
            mainCanvas.SetActive(false);

            this.gameListener.OnMenuAddRobot();

            GameScene gameScene = GameScene.GetGameSceneSingleton();
            if (gameScene != null)
            {
                gameScene.ForceSetMenuIcon(true);
            }
        }

        public void OnGameMenuRemoveAllRobots()
        {
            this.gameListener.OnPlayMenuSound();
            this.gameListener.OnSetLogicPause(false);
            mainCanvas.SetActive(false);

            this.gameListener.OnMenuRemoveAllRobot();

            GameScene gameScene = GameScene.GetGameSceneSingleton();
            if(gameScene != null)
            {
                gameScene.ForceSetMenuIcon(true);
            }
        }

        /// <summary>
        /// Swaps whichever menu variant is showing for the settings panel; OnMenuBackToMainMenu
        /// swaps back using menuType.
        /// </summary>
        public void OnGameMenuGotoSettings()
        {
            this.gameListener.OnPlayMenuSound();
            gameMenu.SetActive(false);
            gameMenuNotHost.SetActive(false);
            gameMenuTutorials.SetActive(false);
            settingsMenu.SetActive(true);
        }

        /// <summary>
        /// Each sub-panel opener hides mainCanvas, and its _Close partner shows the canvas again
        /// before closing the panel.
        /// </summary>
        public void OnGameMenuEditOptions()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(false);
            this.uiOptions.Open();
        }

        public void OnGameMenuEditOptions_Close()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(true);
            this.uiOptions.Close();
        }

        public void OnGameMenuEditOptions_Save()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(true);
            // Save runs before Close, and the listener hears of the update only after both.
            this.uiOptions.Save();
            this.uiOptions.Close();
            this.gameListener.OnMenuOptionsUpdate();
        }

        public void OnGameMenuViewMappingKB()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(false);
            this.uiMappingKB.Open();
        }

        public void OnGameMenuViewMappingKB_Close()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(true);
            this.uiMappingKB.Close();
        }

        public void OnGameMenuViewMappingJoy()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(false);
            this.uiMappingJoys.Open();
        }

        public void OnGameMenuViewMappingJoy_Close()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(true);
            this.uiMappingJoys.Close();
        }

        public void OnGameMenuHelps()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(false);
            this.uiHelps.Open();
        }

        public void OnGameMenuHelps_Close()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(true);
            this.uiHelps.Close();
        }

        public void OnMenuBackToMainMenu()
        {
            this.gameListener.OnPlayMenuSound();
            settingsMenu.SetActive(false);
            if (menuType == 0)
            {
                gameMenu.SetActive(true);
                gameMenuNotHost.SetActive(false);
                gameMenuTutorials.SetActive(false);
            } 
            else if (menuType == 1)
            {
                gameMenu.SetActive(false);
                gameMenuNotHost.SetActive(true);
                gameMenuTutorials.SetActive(false);
            }
            else
            {
                gameMenu.SetActive(false);
                gameMenuNotHost.SetActive(false);
                gameMenuTutorials.SetActive(true);
            }
        }

        public void OnQuitGame()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(false);
            this.gameListener.OnMenuQuitGame();
        }

        /// <summary>
        /// Shows the canvas with the variant for menuType, pauses logic, closes any sub-panel left
        /// open and hides the scene's menu icon; OnGameMenuReturnToGame undoes this.
        /// </summary>
        public void Open()
        {
            this.gameListener.OnPlayMenuSound();
            mainCanvas.SetActive(true);

            if (menuType == 0)
            {
                gameMenu.SetActive(true);
                gameMenuNotHost.SetActive(false);
                gameMenuTutorials.SetActive(false);
            } 
            else if (menuType == 1)
            {
                gameMenu.SetActive(false);
                gameMenuNotHost.SetActive(true);
                gameMenuTutorials.SetActive(false);
            }
            else
            {
                gameMenu.SetActive(false);
                gameMenuNotHost.SetActive(false);
                gameMenuTutorials.SetActive(true);
            }

            this.gameListener.OnSetLogicPause(true);

            this.uiMappingKB.Close();
            this.uiMappingJoys.Close();
            this.uiHelps.Close();
            this.uiOptions.Close();

            GameScene gameScene = GameScene.GetGameSceneSingleton();
            if (gameScene != null)
            {
                gameScene.ForceSetMenuIcon(false);
            }
        }

        public bool isOpened()
        {
            // activeInHierarchy is false when mainCanvas or any of its parents is inactive.
            return mainCanvas.activeInHierarchy;
        }

        // Update is called once per frame
        void Update()
        {
            if (this.gameListener == null)
            {
                return;
            }

            // Escape backs out one layer per release in a fixed priority: options, joystick
            // mapping, keyboard mapping, help, settings, then resuming from the open menu. Only
            // when none of these is showing does it open the menu, and only if the listener's
            // OnShouldOpen returns true.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                if (this.uiOptions.gameObject.activeInHierarchy)
                {
                    this.OnGameMenuEditOptions_Close();
                } else if (this.uiMappingJoys.gameObject.activeInHierarchy)
                {
                    this.OnGameMenuViewMappingJoy_Close();
                } else if (this.uiMappingKB.gameObject.activeInHierarchy)
                {
                    this.OnGameMenuViewMappingKB_Close();
                } else if (this.uiHelps.gameObject.activeInHierarchy)
                {
                    this.OnGameMenuHelps_Close();
                } else if (this.settingsMenu.gameObject.activeInHierarchy)
                {
                    this.OnMenuBackToMainMenu();
                } else if (mainCanvas.gameObject.activeInHierarchy)
                {
                    this.OnGameMenuReturnToGame();
                }
                else if (gameListener.OnShouldOpen() == true)
                {
                    this.Open();
                }
            }
        }
    }
}
