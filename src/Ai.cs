/*
 * Drives one server-side bot from FixedUpdate. After a two-second warm-up it runs deside, which
 * ticks shared cooldown timers on every fixed step and makes a decision about every 0.1 s. Without
 * a weapon, the bot weighs walking to the nearest pickable weapon against fighting anyway. With
 * one, or when no weapon is close, Decide_AshasWeapon scans the tagged players and picks someone
 * to chase and attack. Every action goes out through aicallback: MoveTo sends navigation targets,
 * Attack sends randomized key states and decide_pick presses the weapon key, each held back by its
 * own timer.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

using DraroNor;
using DraroNor.Core;
using DraroNor.Core.Other;
using DraroNor.Core.Weapon;

public class Ai : MonoBehaviour {
    /// <summary>
    /// Fixed-step seconds added up before the bot starts deciding; FixedUpdate counts it up until
    /// it passes 2.
    /// </summary>
    private float timecountAutoStart = 0;

    private bool autoInited = false;

    /// <summary>
    /// Link to the controlled character and to the network; deside does nothing while it is null or
    /// while OnIsServer reports false.
    /// </summary>
    public AiCallback aicallback = null;

    /// <summary>
    /// Last navigation target sent through OnAiMoveUpdate; MoveTo compares each new target with it
    /// to decide whether to send again.
    /// </summary>
    public Vector3 navTarget;

    /// <summary>
    /// Moving flag sent together with navTarget; it is false when MoveTo got a null target, meaning
    /// stay at the bot's own position.
    /// </summary>
    public bool isMoving = false;

    /// <summary>
    /// Distance bands in world units, compared against Vector3.Distance between main character
    /// transforms: the PEOPLE_ values choose how to engage a target, the WEAPON_ values choose
    /// whether to go for a weapon.
    /// </summary>
    public const float PEOPLE_VERY_NEAR = 4f;

    public const float PEOPLE_NORM_NEAR = 8f;

    public const float WEAPON_VERY_NEAR = 1.68f;

    public const float WEAPON_NORM_NEAR = 6f;

    public const float WEAPON_ALITTLE_FAR = 9f;

    public const float WEAPON_TOO_FAR = 13f;

    /// <summary>
    /// Global decision gate: deside acts only when this reaches zero, and then resets it to 0.1 s.
    /// </summary>
    private float decide_gap_timecount = 0f;

    /// <summary>
    /// Cooldown that MoveTo sets to 1.58 s; while it is positive every MoveTo call is ignored,
    /// whatever the target.
    /// </summary>
    private float decide_gap_timecount_sameTarget = 0;

    /// <summary>
    /// Seconds since the last move sync; it counts up in deside, stopping near 100, and makes
    /// MoveTo resend once it reaches 1.
    /// </summary>
    private float timeCountSync_Move = 0f;

    /// <summary>
    /// Attack cooldown; Attack sets it to its argument and refuses to fire while it is positive.
    /// </summary>
    private float timeCountSync_AttackGap = 0f;

    /// <summary>
    /// Pick cooldown, set to 0.5 s after each decide_pick that reaches the callback.
    /// </summary>
    private float timeCountSync_Pick = 0f;

    /// <summary>
    /// Scratch lists refilled by every Decide_AshasWeapon scan and read afterwards by
    /// RandomAPeopoleInAll_move; they are created once in Start and reused across decisions.
    /// </summary>
    private List<GamePlayer> allGpList = null;

    private List<AiPlayer> allAiList = null;

    // Use this for initialization
    void Start () {
        timecountAutoStart = 0;
        // With the start position stored and isMoving false, the first MoveTo toward a real target
        // always differs from the stored state and is sent.
        this.navTarget = this.gameObject.transform.position;
        allGpList = new List<GamePlayer> ();
        allAiList = new List<AiPlayer> ();
        isMoving = false;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void AutoInit(){
        autoInited = true;
    }

    void deside(){
        GameManager gm = GameScene.GetGameSceneSingleton ().gameManager;
        SceneModuleManager scenemm = gm == null ? null : gm.GetCurrentSceneModuleManager ();
        // Return early unless a game manager, its current scene module and a running game all
        // exist; scenemm.weapons is read below.
        if (gm == null || scenemm == null || gm.GetGameStatus() != GameManager.GAME_STATUS_RUNNING) {
            return;
        }
        // Decisions are made only where OnIsServer is true.
        if (this.aicallback == null || !this.aicallback.OnIsServer ()) {
            return;
        }

        Transform selfTransform = aicallback.GetMainCharacterTransform ();
        if (selfTransform == null) {
            return;
        }

        // Timers tick on every fixed step, before the 0.1 s gate, so cooldowns run in fixed time
        // rather than in decision ticks. The move sync timer counts up; the others count down and
        // may end slightly below zero.
        if (this.timeCountSync_Move < 100) {
            this.timeCountSync_Move += Time.fixedDeltaTime;
        }

        if (this.timeCountSync_AttackGap > 0) {
            this.timeCountSync_AttackGap -= Time.fixedDeltaTime;
        }

        if (this.timeCountSync_Pick > 0) {
            this.timeCountSync_Pick -= Time.fixedDeltaTime;
        }

        if (decide_gap_timecount > 0) {
            decide_gap_timecount -= Time.fixedDeltaTime;
        }

        if (decide_gap_timecount_sameTarget > 0) {
            decide_gap_timecount_sameTarget -= Time.fixedDeltaTime;
        }

        // With fixedDeltaTime 0.02 the gate goes 0.08, 0.06, 0.04, 0.02 and then about zero, so a
        // decision comes every fifth or sixth step depending on float rounding.
        if (decide_gap_timecount > 0) {
            return;
        }

        decide_gap_timecount = 0.1f;

        if (this.aicallback.HasWeapon_AI ()) {
            Decide_AshasWeapon (selfTransform);
        } else {
            //已经没有武器了
            BaseWeapon target_w = null;
            float target_w_distance = 0;
            // Find the nearest candidate weapon; on a tie the earlier array entry is kept because
            // the comparison is strict. Throw and polearm weapons are never considered, and only
            // status 1 or 2 qualifies.
            for (int i = 0; i < scenemm.weapons.Length; i++) {
                BaseWeapon w = scenemm.weapons [i];
                if (w == null || w is ThrowWeapon || w is PolearmWeapon) {
                    continue;
                }
                if (w.status != 2 && w.status != 1) {
                    continue;
                }

                float dis = Mathf.Abs (Vector3.Distance (w.transform.position, selfTransform.position));

                if (target_w == null || dis < target_w_distance) {
                    target_w = w;
                    target_w_distance = dis;
                }
            }

            // No candidate, or one at 13 or more, means fighting with what the bot has. Example: a
            // weapon at 7 is past 6 but within 9, so the bot walks to it on 75 of 99 rolls and
            // otherwise fights; at 10 it always fights.
            if (target_w == null || target_w_distance >= Ai.WEAPON_TOO_FAR) {
                Decide_AshasWeapon (selfTransform);
            } else {
                if (target_w_distance <= Ai.WEAPON_VERY_NEAR) {
                    // Within 1.68 the bot only presses the pick key and sends no move.
                    decide_pick ();
                }else if(target_w_distance <= Ai.WEAPON_NORM_NEAR) {
                    // Random.Range(1, 100) gives 1–99, so r >= 10 is 90 of 99 outcomes (about
                    // 91%). In the next band, r >= 25 is 75 of 99 (about 76%).
                    int r = UnityEngine.Random.Range (1, 100);
                    if (r >= 10) {
                        MoveTo(target_w.transform);
                    } else {
                        Decide_AshasWeapon (selfTransform);
                    }
                }else if(target_w_distance <= Ai.WEAPON_ALITTLE_FAR) {
                    int r = UnityEngine.Random.Range (1, 100);
                    if (r >= 25) {
                        MoveTo(target_w.transform);
                    } else {
                        Decide_AshasWeapon (selfTransform);
                    }
                } else {
                    Decide_AshasWeapon (selfTransform);
                }
            }
        }
    }

    // 已经有武器了
    private void Decide_AshasWeapon(Transform selfTransform){

        // Chooses a target among living characters tagged Player: the nearest GamePlayer and the
        // nearest AiPlayer from another site, then the closer of those two. The scan also refills
        // allGpList and allAiList for RandomAPeopoleInAll_move.
        AiPlayer nearestAi = null;

        GamePlayer nearestGamePlayer = null;

        float nearestGamePlayer_distance = 0;

        float nearestAi_distance = 0;

        allGpList.Clear ();
        allAiList.Clear ();
        GameObject[] players;
        // FindGameObjectsWithTag scans the whole scene on every decision that reaches this method.
        players = GameObject.FindGameObjectsWithTag ("Player"); 
        foreach(GameObject p in players){
            GamePlayer gp = p.GetComponent<GamePlayer>();
            AiPlayer ai = p.GetComponent<AiPlayer> ();
            // An object carrying both components is handled as a GamePlayer, yet it is skipped if
            // either component is invalid or at zero HP.
            if (gp == null && ai == null) {
                continue;
            }
            if (gp != null && (!gp.ValidCharacter () || gp.GetHp () <= 0)) {
                continue;
            }
            if (ai != null && (!ai.ValidCharacter () || ai.GetHp () <= 0)) {
                continue;
            }

            if (gp != null) {
                Transform otherTransform = gp.GetMainCharacterTransform ();
                if (otherTransform == null) {
                    continue;
                }
                float disnce = Mathf.Abs (Vector3.Distance (otherTransform.position, selfTransform.position));
                allGpList.Add (gp);
                if (nearestGamePlayer == null) {
                    nearestGamePlayer = gp;
                    nearestGamePlayer_distance = disnce;
                } else if (disnce < nearestGamePlayer_distance) {
                    nearestGamePlayer = gp;
                    nearestGamePlayer_distance = disnce;
                }
            } else if (ai != null) {
                Transform otherTransform = ai.GetMainCharacterTransform ();
                if (otherTransform == null) {
                    continue;
                }
                // AiPlayers sharing this bot's site code are skipped, so allAiList holds only
                // other sites; GamePlayers are not filtered by site.
                if (ai.GetSiteCode () == this.aicallback.GetSiteCode ()) {
                    continue;
                }
                allAiList.Add (ai);
                float disnce = Mathf.Abs (Vector3.Distance (otherTransform.position, selfTransform.position));
                if (nearestAi == null) {
                    nearestAi = ai;
                    nearestAi_distance = disnce;
                } else if (disnce < nearestAi_distance) {
                    nearestAi = ai;
                    nearestAi_distance = disnce;
                }
            }
        }

        if (nearestAi == null && nearestGamePlayer == null) {
            return;
        }

        // Distances are measured again from the stored transforms; only aiDis < gpDis picks the
        // AI, so an exact tie goes to the GamePlayer.
        bool use_game_player = false;
        if (nearestGamePlayer == null) {
            use_game_player = false;
        } else if (nearestAi == null) {
            use_game_player = true;
        }else{
            Transform aiT = nearestAi.GetMainCharacterTransform ();
            Transform gpT = nearestGamePlayer.GetMainCharacterTransform ();
            float aiDis = Mathf.Abs (Vector3.Distance (aiT.position, selfTransform.position));
            float gpDis = Mathf.Abs (Vector3.Distance (gpT.position, selfTransform.position));
            if (aiDis < gpDis) {
                use_game_player = false;
            } else {
                use_game_player = true;
            }
        }

        if (use_game_player) {
            Transform gpT = nearestGamePlayer.GetMainCharacterTransform ();
            float gpDis = Mathf.Abs (Vector3.Distance (gpT.position, selfTransform.position));
            // Against a GamePlayer: within 4 the bot always moves and attacks with a 0.25–0.8 s
            // cooldown; within 8 it moves and attacks on 75 of 99 rolls. Farther away it chases a
            // random GamePlayer (when more than one was found) and attacks on 50 of 99, or chases
            // the nearest and attacks on 60 of 99.
            if (gpDis <= PEOPLE_VERY_NEAR) {
                //非常近
                float gap_depend_myself = UnityEngine.Random.Range (0.25f, 0.8f);
                MoveTo (gpT);
                Attack (gap_depend_myself);
            } else if(gpDis <= PEOPLE_NORM_NEAR){
                //有点近
                MoveTo (gpT);
                int r = UnityEngine.Random.Range (1, 100);
                if (r >= 25) {
                    float gap_depend_myself = UnityEngine.Random.Range (0.25f, 1.25f);
                    Attack (gap_depend_myself);
                }
            } else {
                //太远
                if (allGpList != null && allGpList.Count > 1) {
                    //除了自己至少还有两玩家
                    int rnd_choose_gpid_index = UnityEngine.Random.Range(0, allGpList.Count);
                    // The random pick can land on the nearest player itself; Random.Range with int
                    // bounds excludes the upper bound, so the index stays in range.
                    GamePlayer gp = allGpList [rnd_choose_gpid_index];
                    Transform target_trans = gp.GetMainCharacterTransform();
                    MoveTo (target_trans);
                    int r = UnityEngine.Random.Range (1, 100);
                    if (r >= 50) {
                        float gap_depend_myself = UnityEngine.Random.Range (0.5f, 1.5f);
                        Attack (gap_depend_myself);
                    }
                } else {
                    MoveTo (gpT);
                    int r = UnityEngine.Random.Range (1, 100);
                    if (r >= 40) {
                        float gap_depend_myself = UnityEngine.Random.Range (0.5f, 1.5f);
                        Attack (gap_depend_myself);
                    }
                }
            }
        } else {
            //是ai
            Transform aiT = nearestAi.GetMainCharacterTransform ();
            float aiDis = Mathf.Abs (Vector3.Distance (aiT.position, selfTransform.position));
            // Against the nearest enemy AI, if any GamePlayer was found, the bot may head for a
            // random GamePlayer instead and attack on 50 of 99: on 75 of 99 rolls within 4, on 85
            // of 99 within 8. Otherwise it charges the AI, always attacking within 4 and on 50 of
            // 99 within 8.
            if (aiDis <= PEOPLE_VERY_NEAR) {
                //非常近
                int r = UnityEngine.Random.Range (1, 100);
                if (r >= 25 && allGpList.Count > 0) {
                    //进行移动并攻击(1-100根据加到50出发攻击)
                    RandomAPeopoleInAll_move ();
                    int r2 = UnityEngine.Random.Range (1, 100);
                    if (r2 >= 50) {
                        float gap_depend_myself = UnityEngine.Random.Range (0.5f, 1.5f);
                        Attack (gap_depend_myself);
                    }
                } else {
                    //直接白痴式攻击对方ai
                    float gap_depend_myself = UnityEngine.Random.Range (0.25f, 0.8f);
                    MoveTo (aiT);
                    Attack (gap_depend_myself);
                }
            } else if (aiDis <= PEOPLE_NORM_NEAR) {
                //有点近
                int r = UnityEngine.Random.Range (1, 100);
                if (r >= 15 && allGpList.Count > 0) {
                    //进行移动并攻击(1-100根据加到50出发攻击)
                    RandomAPeopoleInAll_move ();
                    int r2 = UnityEngine.Random.Range (1, 100);
                    if (r2 >= 50) {
                        float gap_depend_myself = UnityEngine.Random.Range (0.5f, 1.5f);
                        Attack (gap_depend_myself);
                    }
                } else {
                    //直接白痴式攻击对方ai
                    MoveTo (aiT);
                    int r2 = UnityEngine.Random.Range (1, 100);
                    if (r2 >= 50) {
                        float gap_depend_myself = UnityEngine.Random.Range (0.25f, 1.25f);
                        Attack (gap_depend_myself);
                    }
                }
            } else {
                //太远
                if(allGpList == null || allGpList.Count == 0){
                    //场上只有自己跟对方ai
                    MoveTo (aiT);
                    int r = UnityEngine.Random.Range (1, 100);
                    if (r >= 50) {
                        float gap_depend_myself = UnityEngine.Random.Range (0.5f, 1.5f);
                        Attack (gap_depend_myself);
                    }
                }else{
                    //场上算上自己至少还有两玩家
                    RandomAPeopoleInAll_move();
                    int r = UnityEngine.Random.Range (1, 100);
                    if (r >= 50) {
                        float gap_depend_myself = UnityEngine.Random.Range (0.5f, 1.5f);
                        Attack (gap_depend_myself);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves toward a random GamePlayer from the last scan, or toward a random other-site AI when
    /// no GamePlayer was found. With an empty list Random.Range(0, 0) returns 0, the index check
    /// fails and nothing is sent.
    /// </summary>
    private void RandomAPeopoleInAll_move(){
        if (allGpList.Count > 0) {
            int rnd_choose_gpid_index = UnityEngine.Random.Range (0, allGpList.Count);
            Transform moveTranform = null;
            if (rnd_choose_gpid_index < allGpList.Count) {
                GamePlayer gp = allGpList [rnd_choose_gpid_index];
                moveTranform = gp.GetMainCharacterTransform ();
                MoveTo (moveTranform);
            }
        } else {
            int rnd_choose_gpid_index = UnityEngine.Random.Range (0, allAiList.Count);
            Transform moveTranform = null;
            if (rnd_choose_gpid_index < allAiList.Count) {
                AiPlayer ai = allAiList [rnd_choose_gpid_index];
                moveTranform = ai.GetMainCharacterTransform ();
                MoveTo (moveTranform);
            }
        }
    }

    //执行移动指令
    private void MoveTo(Transform target){
        // While the 1.58 s cooldown runs, new targets are dropped as well. The target position is
        // copied as a Vector3 value, so the bot keeps that destination for at least this long even
        // if the target walks away.
        if (decide_gap_timecount_sameTarget > 0) {
            return;
        }
        decide_gap_timecount_sameTarget = 1.58f;

        // A null target means stand still: send the bot's own position with isMoving false.
        Vector3 target_nav = this.gameObject.transform.position;
        bool target_isMoving = false;
        if (target != null) {
            target_isMoving = true;
            target_nav = target.position;
        }

        bool needNetUpdate = false;
        // Unity's Vector3 inequality is approximate, so tiny position changes don't count as a new
        // target. An unchanged target is still resent once at least 1 s has passed since the last
        // send.
        if(target_nav != this.navTarget || target_isMoving != this.isMoving){
            this.navTarget = target_nav;
            this.isMoving = target_isMoving;
            needNetUpdate = true;
        }else if(timeCountSync_Move >= 1){
            //超过了1秒的同步需求
            needNetUpdate = true;
        }

        if(needNetUpdate){
            timeCountSync_Move = 0;
            aicallback.OnAiMoveUpdate(this.navTarget, this.isMoving);
        }

    }

    /// <summary>
    /// r_gap_max is used as the cooldown exactly as given; the callers pass values they already
    /// drew at random.
    /// </summary>
    private void Attack(float r_gap_max){
        if(timeCountSync_AttackGap > 0){
            return;
        }

        // The roll from 1–99 picks the (in_h, in_v) pair: 85–99 gives (2, 0.4), 65–84 (2, -0.4),
        // 50–64 (-2, -0.4), 45–49 (0.5, 2), 40–44 (-0.5, 2), 20–39 (-0.5, -2), 1–19 (0.5, -2).
        int value = UnityEngine.Random.Range (1, 100);
        float in_h = 0;
        float in_v = 0;
        if(value >= 85){
            in_h = 2;
            in_v = 0.4f;
        }else if(value >= 65){
            in_h = 2;
            in_v = -0.4f;
        }else if(value >= 50){
            in_h = -2;
            in_v = -0.4f;
        }else if(value >= 50){
            in_h = -2;
            in_v = 0.4f;
        }else if(value >= 45){
            in_h = 0.5f;
            in_v = 2;
        }else if(value >= 40){
            in_h = -0.5f;
            in_v = 2;
        }else if(value >= 20){
            in_h = -0.5f;
            in_v = -2;
        }else if(value >= 0){
            in_h = 0.5f;
            in_v = -2;
        }

        // Modifier keys: a roll of 85–99 sets neither, 65–84 both, 38–64 ctrl only, 1–37 shift
        // only.
        int value2 = UnityEngine.Random.Range (1, 100);
        bool ctrl = false;
        bool shift = false;
        if(value2 >= 85){
            ctrl = false;
            shift = false;
        }else if(value2 >= 65){
            ctrl = shift = true;
        }else if(value2 >= 38){
            ctrl  = true;
            shift = false;
        }else{
            ctrl  = false;
            shift = true;
        }

        if (this.aicallback != null) {
            this.aicallback.OnStateKeyChanged_AI (in_h, in_v, ctrl, shift, 0, 0, false, 0);
        }

        // The cooldown is set even when aicallback is null, so attempts stay spaced out.
        timeCountSync_AttackGap = r_gap_max;
    }

    /// <summary>
    /// Presses the weapon key with argument 0 only while the bot still has no weapon. It then waits
    /// 0.5 s before it may try again, even when no key was pressed.
    /// </summary>
    private void decide_pick(){
        if (this.timeCountSync_Pick > 0 || this.aicallback == null) {
            return;
        }

        if (!this.aicallback.HasWeapon_AI ()) {
            this.aicallback.OnWeaponKeyPressed_AI (0);
        }

        timeCountSync_Pick = 0.5f;
    }

    void FixedUpdate () {
        // Warm-up: the first fixed steps only add time until more than 2 s has passed; after that
        // AutoInit runs once, and deside runs on every following step.
        if (this.timecountAutoStart <= 2) {
            this.timecountAutoStart += Time.fixedDeltaTime;
            return;
        }
        if (!autoInited) {
            AutoInit ();
        } 

        deside ();
    }
}
