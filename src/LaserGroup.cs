/*
 * Runs a networked laser hazard as a state machine in laserStatus. State 0 is idle and state 1 is
 * waiting with everything off. State 2 shows the shadows and lasers, and state 3 also turns on the
 * kill blocks and sound. State 9 is stopped, with everything off. Only the server advances the
 * states, from FixedUpdate timers. The SyncVar hook applies the visuals on clients. About three
 * seconds after a client starts, the group also attaches itself under the current scene's
 * CrashLaser.
 */
using UnityEngine;
using UnityEngine.Networking;
using DraroNor;
using DraroNor.Core;

public class LaserGroup : NetworkBehaviour
{
    /// <summary>
    /// This is the number of seconds state 3 lasts before the cycle returns to state 1.
    /// </summary>
    public static readonly float LASYER_KEEP_TIME = 1.25f;

    /// <summary>
    /// When the server changes this value, clients run OnLaserStatusChanged, and OnStartClient
    /// calls the hook once itself to apply the value present at spawn.
    /// </summary>
    [SyncVar(hook = "OnLaserStatusChanged")]
    int laserStatus;

    public UnityEngine.GameObject shadow1;
    public UnityEngine.GameObject shadow2;
    public UnityEngine.GameObject shadow3;
    public UnityEngine.GameObject shadow4;

    public UnityEngine.GameObject laser1;
    public UnityEngine.GameObject laser2;
    public UnityEngine.GameObject laser3;
    public UnityEngine.GameObject laser4;

    public UnityEngine.GameObject killBlock1;
    public UnityEngine.GameObject killBlock2;
    public UnityEngine.GameObject killBlock3;
    public UnityEngine.GameObject killBlock4;

    /// <summary>
    /// This is the number of seconds of total time before the first cycle begins, leaving state 0.
    /// </summary>
    public float startDelay;
    /// <summary>
    /// This is the number of seconds before GameManager.GAME_TURN_MAX_TIME at which the lasers
    /// switch to state 9.
    /// </summary>
    public float stopBeforeEnd;

    /// <summary>
    /// This is the number of seconds spent in state 1 before the shadows appear.
    /// </summary>
    public float activeLoopGap;
    /// <summary>
    /// timecountTotal counts from spawn and is capped at 600. timecount restarts at every state
    /// change.
    /// </summary>
    private float timecountTotal = 0;
    private float timecount = 0;


    public AudioSource sound;

    /// <summary>
    /// When called on the server, the new value is synced to clients and triggers their hook.
    /// </summary>
    public void SetStatus(int s)
    {
        this.laserStatus = s;
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        // Restarting this counter at 0 re-arms the delayed reparenting in FixedUpdate.
        delay_move_parent_tc=0f;
        OnLaserStatusChanged(this.laserStatus);

    }

    public override void OnStartServer()
    {
        base.OnStartServer();

        this.laserStatus = 0;
    }

    void OnLaserStatusChanged(int s)
    {
        // Stores the incoming value so the field matches the shown state, including when called
        // directly from OnStartClient.
        this.laserStatus = s;
        if (this.laserStatus == 1)
        {
            ToJustStart();
            return;
        }
        if (this.laserStatus == 2)
        {
            ToShowShadow();
            return;
        }
        if (this.laserStatus == 3)
        {
            ToStartHumDown();
            return;
        }

        // State 9 hides everything, the same as state 1, but the server never moves it on to
        // another state.
        if (this.laserStatus == 9)
        {
            ToJustStart();
            return;
        }

    }

    void ToStartHumDown()
    {
        PlayerSetting ps = PlayerSetting.GetSettings();
        // The effect volume setting is a percentage, e.g. 80 becomes 0.8.
        sound.volume = ps.effectSound / 100f;
        sound.Play();

        shadow1.SetActive(true);
        laser1.SetActive(true);

        shadow2.SetActive(true);
        laser2.SetActive(true);

        shadow3.SetActive(true);
        laser3.SetActive(true);

        shadow4.SetActive(true);
        laser4.SetActive(true);

        killBlock1.SetActive(true);
        killBlock2.SetActive(true);
        killBlock3.SetActive(true);
        killBlock4.SetActive(true);
    }

    void ToJustStart()
    {
        shadow1.SetActive(false);
        laser1.SetActive(false);

        shadow2.SetActive(false);
        laser2.SetActive(false);

        shadow3.SetActive(false);
        laser3.SetActive(false);

        shadow4.SetActive(false);
        laser4.SetActive(false);

        killBlock1.SetActive(false);
        killBlock2.SetActive(false);
        killBlock3.SetActive(false);
        killBlock4.SetActive(false);
    }

    void ToShowShadow()
    {
        shadow1.SetActive(true);
        laser1.SetActive(true);

        shadow2.SetActive(true);
        laser2.SetActive(true);

        shadow3.SetActive(true);
        laser3.SetActive(true);

        shadow4.SetActive(true);
        laser4.SetActive(true);

        killBlock1.SetActive(false);
        killBlock2.SetActive(false);
        killBlock3.SetActive(false);
        killBlock4.SetActive(false);
    }

    void Update()
    {
    }

    private float delay_move_parent_tc = 0f;

    void FixedUpdate()
    {
        // Once three seconds have passed, this runs a single time, whether or not a CrashLaser is
        // found. Setting the counter to -1 turns it off.
        if (delay_move_parent_tc >= 0f)
        {
            delay_move_parent_tc += Time.fixedDeltaTime;
            if (delay_move_parent_tc >= 3F)
            {
                GameScene scene = GameScene.GetGameSceneSingleton();
                if (scene != null && scene.gameManager != null)
                {
                    SceneModuleManager m = scene.gameManager.GetCurrentSceneModuleManager();
                    if (m != null && m.crashDealer != null && m.crashDealer is CrashLaser)
                    {
                        CrashLaser crashLaser = (CrashLaser)m.crashDealer;
                        crashLaser.fgroup = this;
						this.transform.parent = crashLaser.gameObject.transform;
                    }
                }
                delay_move_parent_tc = -1f;
            }
        }

        timecountTotal += Time.fixedDeltaTime;
        timecount += Time.fixedDeltaTime;
        // After 600 seconds in total, every later tick returns here, so no further state changes
        // happen.
        if (timecountTotal >= 600f)
        {
            timecountTotal = 600f;
            return;
        }

        // The stop check runs before the per-state checks, so it overrides them. Once in state 9,
        // this sets 9 again and resets timecount on every tick.
        CheckStartOrStop();

        if (this.laserStatus < 1)
        {
            return;
        }

        if (this.laserStatus == 1)
        {
            CheckLoop();
            return;
        }

        if (this.laserStatus == 2)
        {
            CheckShadow();
            return;
        }

        if (this.laserStatus == 3)
        {
            CheckHumDown();
            return;
        }
    }

    void CheckHumDown()
    {
        // Every Check method returns at once on clients. Clients follow the state only through the
        // SyncVar.
        if (!this.isServer) { return; }
        if (this.laserStatus != 3) { return; }
        // The full cycle is state 1 for activeLoopGap seconds, then state 2 for 1 second, then
        // state 3 for LASYER_KEEP_TIME seconds, then back to state 1.
        if (this.timecount >= LASYER_KEEP_TIME)
        {
            this.laserStatus = 1;
            this.timecount = 0;
        }
    }

    void CheckShadow()
    {
        if (!this.isServer) { return; }
        if (this.laserStatus != 2) { return; }
        if (this.timecount >= 1.00f)
        {
            this.laserStatus = 3;
            this.timecount = 0;
        }
    }

    void CheckLoop()
    {
        if (!this.isServer) { return; }
        if (this.laserStatus != 1) { return; }
        if (this.timecount >= this.activeLoopGap)
        {
            this.laserStatus = 2;
            this.timecount = 0;
        }
    }

    void CheckStartOrStop()
    {
        if (!this.isServer) { return; }
        // For example, with stopBeforeEnd 10, the lasers stop 10 seconds before
        // GameManager.GAME_TURN_MAX_TIME and stay off.
        if (this.timecountTotal >= (GameManager.GAME_TURN_MAX_TIME - stopBeforeEnd))
        {
            this.laserStatus = 9;
            this.timecount = 0;
            return;
        }
        // Starting is allowed only from state 0, so it happens once. timecount restarts here so
        // the first wait lasts the full activeLoopGap.
        if (this.timecountTotal >= this.startDelay && this.laserStatus == 0)
        {
            this.laserStatus = 1;
            this.timecount = 0;
            return;
        }
    }
}
