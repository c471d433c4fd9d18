/*
 * Drives a block that cycles through waiting, a shadow warning, a descent, a pause at the bottom
 * and a rise, and hits characters inside its box collider when the descent ends. On the server,
 * FixedUpdate times each phase and asks fGroup for the next status. The group syncs the status and
 * calls SetStatus back, which sets the shadow, snaps the height and starts the Update animation.
 * The status runs 0, 1, 2, 3, 4, 5 and back to 1, and 9 stops it near the turn's end. Without
 * fGroup, or off the server, no status is requested.
 */
using UnityEngine;
using UnityEngine.Networking;
using DraroNor;
using DraroNor.Core;

public class FactoryHum : MonoBehaviour {

    /// <summary>
    /// Descent length in seconds, used by both the Update animation and the server's status 3 timer
    /// so both measure the same span.
    /// </summary>
    public static readonly float HUMDOWN_TIME = 0.68f;

    /// <summary>
    /// Rise length in seconds, shared in the same way by the Update animation and the status 5
    /// timer.
    /// </summary>
    public static readonly float HUMUP_TIME = 2.8f;

    public float startDelay;

    public float stopBeforeEnd;

    public float activeLoopGap;

    public GameObject shadow;

    public float targetYSpeed;

    public float targetYSpeedUp;

    public float targetY;

    public AudioSource sound;

    public BoxCollider bCollider;

    private byte humStatus = 0;

    //0-init
	//1-start loop
	//2-show shadow
	//3-startdown
	//4-stay down ONLY SERVER
	//5-startup

    private float timecountTotal = 0;

    /// <summary>
    /// Time spent in the current phase, reset to 0 whenever a status change is requested.
    /// </summary>
    private float timecount = 0;

    /// <summary>
    /// Resting height captured in Awake; statuses 1, 2, 3 and 9 snap back to it.
    /// </summary>
    private float orgY;

    private bool isHumDowning = false;

    private bool isHumUping = false;

    /// <summary>
    /// One timer serves both descent and rise, and each To* method that starts or ends a motion
    /// zeroes it.
    /// </summary>
    private float HumDowningTimecount = 0;

    // Use this for initialization
    void Awake()
    {
        orgY = this.transform.position.y;
    }

    void Start () {
        
	}
	// Update is called once per frame
	void Update () {
        if (isHumDowning)
        {
            // Example: with targetYSpeed 10, the block moves about 10 × 0.68 = 6.8 units along its
            // local back axis, and the Translate still runs on the frame the descent ends.
            // Entering status 4 then snaps Y to targetY.
            HumDowningTimecount += Time.deltaTime;
            if (HumDowningTimecount >= HUMDOWN_TIME)
            {
                isHumDowning = false;
                PlayerSetting settings = PlayerSetting.GetSettings();
                sound.volume = (float)settings.effectSound / 100.0F;
                sound.Play();
                // Sound plays wherever the descent animation ends, but KillThem returns at once
                // unless fGroup is the server.
                KillThem();
            }
            this.transform.Translate(Vector3.back * targetYSpeed * Time.deltaTime);
        }

        if (isHumUping)
        {
            // The rise moves along the local forward axis at targetYSpeedUp for HUMUP_TIME; status
            // 1 later snaps the height to orgY.
            HumDowningTimecount += Time.deltaTime;
            if(HumDowningTimecount >= HUMUP_TIME)
            {
                isHumUping = false;
            }
            this.transform.Translate(-Vector3.back * targetYSpeedUp * Time.deltaTime);
        }
    }

    void KillThem()
    {
        if (fGroup == null || !fGroup.isServer)
        {
            return;
        }

        GameScene gameScene = GameScene.GetGameSceneSingleton();
        if (gameScene == null || gameScene.gameManager == null)
        {
            return;
        }

        Bounds testBound = this.bCollider.bounds;
        // Scans every object tagged Player. A valid, living GamePlayer is checked first, and the
        // AiPlayer branch is tried when that check fails.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < objs.Length; ++i)
        {
            GameObject obj = objs[i];
            GamePlayer player = obj.GetComponent<GamePlayer>();
            AiPlayer ai = obj.GetComponent<AiPlayer>();
            if (player == null && ai == null)
            {
                continue;
            }
            if (player != null && player.ValidCharacter() && player.GetHp() > 0)
            {
                if (player.IsYourCharacterInBounds(testBound))
                {
                    // The hit goes to the Hurtable on the main character's transform, with the
                    // same arguments ElecBlock uses.
                    Hurtable h = player.GetMainCharacter().GetCharacterTransform().gameObject.GetComponent<Hurtable>();
                    if (h != null)
                    {
                        h.BeAttack(0, false, 99999.0f);
                    }
                }
            }
            else if (ai != null && ai.ValidCharacter() && ai.GetHp() > 0)
            {
                if (ai.IsYourCharacterInBounds(testBound))
                {
                    Hurtable h = ai.GetMainCharacter().GetCharacterTransform().gameObject.GetComponent<Hurtable>();
                    if (h != null)
                    {
                        h.BeAttack(0, false, 99999.0f);
                    }
                }
            }
        }
    }

    // Update is called once per physic timer
    void FixedUpdate()
    {
        timecountTotal += Time.fixedDeltaTime;
        timecount += Time.fixedDeltaTime;
        // After 600 seconds of fixed time the counter is pinned and no further checks run, so the
        // cycle stays in its last status.
        if (timecountTotal >= 600.0f)
        {
            timecountTotal = 600.0f;
            return;
        }
        // The start/stop check runs before the phase timers; once the status becomes 9, none of
        // the branches below match.
        CheckStartOrStop();
        if (humStatus < 1)
        {
            return;
        }
        if (humStatus == 1)
        {
            CheckLoop();
        }
        else if (humStatus == 2)
        {
            CheckShadow();
        }
        else if (humStatus == 3)
        {
            CheckHumDown();
        }
        else if (humStatus == 4)
        {
            CheckHumDownWaiting();
        }
        else if (humStatus == 5)
        {
            CheckHumUp();
        }
    }

    /// <summary>
    /// After the rise time, the cycle loops back to status 1.
    /// </summary>
    private void CheckHumUp()
    {
        if (fGroup == null || !fGroup.isServer)
        {
            return;
        }
        if (humStatus != 5)
        {
            return;
        }
        if(timecount >= HUMUP_TIME)
        {
            fGroup.OnHumWantsChangeStatus(this, 1);
            timecount = 0;
        }
    }

    /// <summary>
    /// The block stays down for 1 second, then rises.
    /// </summary>
    private void CheckHumDownWaiting()
    {
        if (fGroup == null || !fGroup.isServer)
        {
            return;
        }
        if (humStatus != 4)
        {
            return;
        }
        if (timecount >= 1.0f)
        {
            fGroup.OnHumWantsChangeStatus(this, 5);
            timecount = 0;
        }
    }

    /// <summary>
    /// After the descent time, the block enters the down-waiting status.
    /// </summary>
    private void CheckHumDown()
    {
        if (fGroup == null || !fGroup.isServer)
        {
            return;
        }
        if (humStatus != 3)
        {
            return;
        }
        if (timecount >= HUMDOWN_TIME)
        {
            fGroup.OnHumWantsChangeStatus(this, 4);
            timecount = 0;
        }
    }

    /// <summary>
    /// The shadow warning lasts 1 second before the descent starts.
    /// </summary>
    private void CheckShadow()
    {
        if (fGroup == null || !fGroup.isServer)
        {
            return;
        }
        if (humStatus != 2)
        {
            return;
        }
        if (timecount >= 1.0f)
        {
            fGroup.OnHumWantsChangeStatus(this, 3);
            timecount = 0;
        }
    }

    /// <summary>
    /// Waits activeLoopGap seconds between cycles.
    /// </summary>
    private void CheckLoop()
    {
        if (fGroup == null || !fGroup.isServer)
        {
            return;
        }
        if (humStatus != 1)
        {
            return;
        }
        if (timecount >= activeLoopGap)
        {
            fGroup.OnHumWantsChangeStatus(this, 2);
            timecount = 0;
        }
    }

    private void CheckStartOrStop()
    {
        if (fGroup == null || !fGroup.isServer)
        {
            return;
        }
        // Status 9 is requested every tick once the turn's remaining time drops to stopBeforeEnd.
        // Before that, status 1 is requested once startDelay has passed, and only from status 0.
        if(timecountTotal >= (GameManager.GAME_TURN_MAX_TIME - stopBeforeEnd))
        {
            fGroup.OnHumWantsChangeStatus(this, 9);
            timecount = 0;
        } else if (timecountTotal >= startDelay)
        {
            if (humStatus == 0)
            {
                fGroup.OnHumWantsChangeStatus(this, 1);
                timecount = 0;
            }
        }
    }

    private void OnHumStatusChanged(byte s)
    {
        // A repeated status is ignored, so a resynced string carrying the same value does not
        // restart an animation.
        if (humStatus == s)
        {
            return;
        }
        humStatus = s;
        if (humStatus == 1)
        {
            ToJustStart();
        } else if (humStatus == 2)
        {
            ToShowShadow();
        } else if (humStatus == 3)
        {
            ToStartHumDown();
        } else if (humStatus == 4)
        {
            ToHumWaiting();
        } else if (humStatus == 5)
        {
            ToStartHumUp();
        } else if (humStatus == 9)
        {
            // Status 9 stops both animations, hides the shadow and returns the block to orgY.
            shadow.SetActive(false);
            isHumDowning = false;
            isHumUping = false;
            this.transform.position = new Vector3(this.transform.position.x, orgY, this.transform.position.z);
        }
        
    }

    private void ToJustStart()
    {
        shadow.SetActive(false);
        this.transform.position = new Vector3(this.transform.position.x, orgY, this.transform.position.z);
    }

    private void ToShowShadow()
    {
        shadow.SetActive(true);
        this.transform.position = new Vector3(this.transform.position.x, orgY, this.transform.position.z);
    }

    private void ToStartHumDown()
    {
        shadow.SetActive(true);
        this.transform.position = new Vector3(this.transform.position.x, orgY, this.transform.position.z);
        HumDowningTimecount = 0;
        isHumDowning = true;
        isHumUping = false;
    }

    private void ToHumWaiting()
    {
        shadow.SetActive(true);
        this.transform.position = new Vector3(this.transform.position.x, targetY, this.transform.position.z);
        HumDowningTimecount = 0;
        isHumDowning = false;
        isHumUping = false;
    }

    private void ToStartHumUp()
    {
        shadow.SetActive(false);
        this.transform.position = new Vector3(this.transform.position.x, targetY, this.transform.position.z);
        HumDowningTimecount = 0;
        isHumDowning = false;
        isHumUping = true;
    }

    /// <summary>
    /// Called by FactoryHumGroup after it syncs a status.
    /// </summary>
    public void SetStatus(byte s)
    {
        OnHumStatusChanged(s);
    }

    public byte GetStatus()
    {
        return humStatus;
    }

    /// <summary>
    /// Starts the descent animation without changing humStatus or asking the group.
    /// </summary>
    public void ToStartHumDown_public()
    {
        shadow.SetActive(true);
        this.transform.position = new Vector3(this.transform.position.x, orgY, this.transform.position.z);
        HumDowningTimecount = 0;
        isHumDowning = true;
        isHumUping = false;
    }

    /// <summary>
    /// Every server-side check and KillThem return early while this is null.
    /// </summary>
    public FactoryHumGroup fGroup;
}
