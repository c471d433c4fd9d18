/*
 * Represents one networked player in a Unity UNet match and drives its character through
 * comma-separated SyncVar strings. On the server, OnStartServer limits the player count, claims a
 * site code, draws four character codes and writes a starting state string. Clients then decode
 * those codes and build a SubCharacterShell for that site. Local input goes through Command
 * methods to the server, which applies it to its shell and republishes three state strings whose
 * hooks replay the state on every client. Kill and win counters sync the same way, and their hooks
 * update this machine's saved achievement counts; respawn is DeleteCharacter followed by
 * ReInitCharacter, which signals clients through a fourth string.
 */
using DraroNor.Core.Character;
using DraroNor.Core.Weapon;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

namespace DraroNor.Core
{
    /// <summary>
    /// 玩家类，出生到死亡对应一个CharacterGameObject
    /// </summary>
    public class GamePlayer : NetworkBehaviour, GamePlayerDelegator, DraroNor.Core.Other.ScoreHostPerson
    {

        #region Sync Variables
        /// <summary>
        /// 玩家占位方块数据
        /// </summary>
        [SyncVar]
        private byte siteCode;
        /// <summary>
        /// Four character codes joined by commas, filled by AssignSubCharacterCodes; this player's
        /// own character is the entry at index siteCode - 1.
        /// </summary>
        [SyncVar]
        private string subCharacterCodes;
        /// <summary>
        /// Set by AssignSiteCode: false only for gameType 2, true for every other type; this class
        /// writes it but never reads it.
        /// </summary>
        [SyncVar]
        protected bool isSingleSubCharacter;
        /// <summary>
        /// 主角色同步字符串1
        /// </summary>
        [SyncVar(hook = "OnMainCharacterSyncStr1Changed")]
        public string mainCharacterSyncString1;
        /// <summary>
        /// 主角色同步字符串2
        /// </summary>
        [SyncVar(hook = "OnMainCharacterSyncStr2Changed")]
        public string mainCharacterSyncString2;
        /// <summary>
        /// 主角色同步字符串3
        /// </summary>
        [SyncVar(hook = "OnMainCharacterSyncStr3Changed")]
        public string mainCharacterSyncString3;
        /// <summary>
        /// 主角色
        /// </summary>
        protected SubCharacterShell mainCharacter;
        /// <summary>
        /// These are string data, no additional space needed
        /// </summary>
        [SyncVar(hook = "OnMainCharacterSyncStr99Changed")]
        public string mainCharacterSyncString99;
        /// <summary>
        /// A timer to save my own sync1 to avoid losing sync to new client
        /// </summary>
        float timeCount;
        /// <summary>
        /// The kill and win hooks below store the incoming value themselves, because a hooked UNet
        /// SyncVar is not assigned automatically on clients.
        /// </summary>
        [SyncVar (hook = "OnScoreKilledChange")]
        protected int scoreKilled;
        [SyncVar (hook = "OnScoreWinChange")]
        protected int scoreWin;
        #endregion

        #region Score Management
        /// <summary>
        /// 本玩家被杀的次数
        /// </summary>
        /// <returns></returns>
        public int GetKilled()
        {
            return scoreKilled;
        }
        /// <summary>
        /// 本玩家亲手杀死其他玩家的次数
        /// </summary>
        /// <returns></returns>
        public int GetWin()
        {
            return scoreWin;
        }
        /// <summary>
        /// 调用这个方法可以给我方计算器加分
        /// </summary>
        public void AddKilledScoreOne()
        {
            // Only a change made on the server reaches clients; their OnScoreKilledChange then
            // sees a new value and records the achievement.
            scoreKilled = scoreKilled + 1;
        }
        public void AddWinScoreOne()
        {
            scoreWin = scoreWin + 1;
        }
        void OnScoreKilledChange(int s)
        {
            // The comparison runs before the assignment, so the same count delivered again does
            // not record a second achievement.
            if (scoreKilled != s)
            {
                OnScoreKilledChange_sub();
            }
            scoreKilled = s;
        }

        /// <summary>
        /// Runs only on the machine that owns this player; every other copy returns. It loads the
        /// stored data, adds one kill, caps at 9999 (42 becomes 43, 9999 stays 9999) and saves.
        /// </summary>
        protected virtual void OnScoreKilledChange_sub()
        {
            if (!isLocalPlayer)
            {
                return;
            }
            UserData userData = new UserData();
            int killCount = userData.achAllKilled + 1;
            if (killCount > 9999)
            {
                killCount = 9999;
            }
            userData.achAllKilled = killCount;
            userData.Save();
        }

        void OnScoreWinChange(int s)
        {
            // Same pattern as the kill hook: only a real change triggers the achievement update.
            if (scoreWin != s)
            {
                OnScoreWinChange_sub();
            }
            scoreWin = s;
        }

        /// <summary>
        /// Records one win in this machine's saved data, only for the local player and only inside
        /// a game level (scene code above zero).
        /// </summary>
        protected virtual void OnScoreWinChange_sub()
        {
            if (!isLocalPlayer)
            {
                return;
            }
            GameScene scene = GameScene.GetGameSceneSingleton();
            if (scene == null || scene.gameManager == null)
            {
                return;
            }
            byte sceneCode = scene.gameManager.GetCurrentSceneModuleCode();
            if (sceneCode <= 0)
            {
                // 非正常游戏关卡
                return;
            }
            UserData userData = new UserData();
            // The mode counter and the level counter are independent: without the network manager
            // wrapper no mode counter is added, but the level counter still is. The mode counters
            // are not capped; gameType 1 counts as single-player and every other type, including 3
            // and 4, as multiplayer.
            NetworkManagerWrapper manager = NetworkManagerWrapper.GetWrapperSingleton();
            if (manager != null)
            {
                // 加上合适的模式胜利
                if (manager.gameType == 1)
                {
                    // 单人模式计数器
                    userData.achSingleWin = userData.achSingleWin + 1;
                }
                else
                {
                    // 多人模式计数器
                    userData.achMultiWin = userData.achMultiWin + 1;
                }
            }
            // 加上胜利所在关卡的胜利
            if (sceneCode == 1)
            {
                // Scene codes map to counters with different numbers: 1→achScene5Win,
                // 2→achScene2Win, 3→achScene4Win, 4→achScene6Win, 5→achScene7Win, 6→achScene3Win,
                // 7→achScene1Win, 8→achScene8Win. Each level counter caps at 9999, and codes above
                // 8 add no level counter at all.
                int count = userData.achScene5Win + 1;
                if (count > 9999)
                {
                    count = 9999;
                }
                userData.achScene5Win = count;
            }
            else if (sceneCode == 2)
            {
                int count = userData.achScene2Win + 1;
                if (count > 9999)
                {
                    count = 9999;
                }
                userData.achScene2Win = count;
            }
            else if (sceneCode == 3)
            {
                int count = userData.achScene4Win + 1;
                if (count > 9999)
                {
                    count = 9999;
                }
                userData.achScene4Win = count;
            }
            else if (sceneCode == 4)
            {
                int count = userData.achScene6Win + 1;
                if (count > 9999)
                {
                    count = 9999;
                }
                userData.achScene6Win = count;
            }
            else if (sceneCode == 5)
            {
                int count = userData.achScene7Win + 1;
                if (count > 9999)
                {
                    count = 9999;
                }
                userData.achScene7Win = count;
            }
            else if (sceneCode == 6)
            {
                int count = userData.achScene3Win + 1;
                if (count > 9999)
                {
                    count = 9999;
                }
                userData.achScene3Win = count;
            }
            else if (sceneCode == 7)
            {
                int count = userData.achScene1Win + 1;
                if (count > 9999)
                {
                    count = 9999;
                }
                userData.achScene1Win = count;
            }
            else if (sceneCode == 8)
            {
                int count = userData.achScene8Win + 1;
                if (count > 9999)
                {
                    count = 9999;
                }
                userData.achScene8Win = count;
            }
            // Saved whether or not any counter changed, e.g. with no wrapper and scene code 9 the
            // unchanged data is still written.
            userData.Save();
        }
        #endregion

        #region Character Things
        public int GetHp()
        {
            // Reports 0 while no character exists, such as before initialization or between
            // DeleteCharacter and respawn.
            if (mainCharacter != null)
            {
                return mainCharacter.GetHealth();
            }
            return 0;
        }

        public SubCharacterShell GetMainCharacter()
        {
            return mainCharacter;
        }

        public bool IsYourCharacterInBounds(Bounds b)
        {
            // False both when no character exists and when its transform is missing, so callers
            // cannot tell those cases from "outside the bounds".
            if (mainCharacter == null)
            {
                return false;
            }
            Transform t = mainCharacter.GetCharacterTransform();
            if (t == null)
            {
                return false;
            }
            return b.Contains(t.position);
        }

        public Transform GetMainCharacterTransform()
        {
            if (mainCharacter == null)
            {
                return null;
            }
            return mainCharacter.GetCharacterTransform();
        }

        public bool ValidCharacter()
        {
            if (mainCharacter != null)
            {
                return true;
            }
            return false;
        }

        public byte GetSiteCode()
        {
            return siteCode;
        }

        /// <summary>
        /// Need to stop player when game ends.
        /// </summary>
        public void ForceStop()
        {
            if (mainCharacter != null)
            {
                mainCharacter.ForceStop();
            }
        }

        public int GetControllerCode()
        {
            // -1 marks "no character"; otherwise the shell's own controller code is returned.
            if (mainCharacter != null)
            {
                return mainCharacter.GetControllerCode();
            }
            return -1;
        }
        #endregion

        #region Network Things
        public override void OnStartServer()
        {
            // Every rejection path below sets mainCharacterSyncString1 to null, which
            // OnStartClient treats as "do not build a character".
            base.OnStartServer();

            NetworkManagerWrapper manager;
            // SubPlayer objects are spawned by an existing GamePlayer, so they skip the head-count
            // check that would otherwise reject them.
            if (this is SubPlayer)
            {
                // for sure, because SubPlayers are created on GamePlayer
                // so need to allow creation for SubPlayer
            }
            else
            {
                // 这里要控制人数
                manager = NetworkManagerWrapper.GetWrapperSingleton();
                if (manager == null)
                {
                    GetComponent<NetworkIdentity>().connectionToClient.Disconnect();
                    mainCharacterSyncString1 = null;
                    return;
                }
                GameObject[] gs;
                gs = GameObject.FindGameObjectsWithTag("Player");
                byte gameType = manager.gameType;
                // Outside gameType 3 and 4 only one object tagged "Player" may exist; finding two
                // or more disconnects this connection, e.g. a second client joining a gameType 1
                // or 2 match.
                if (gameType != 3 && gameType != 4)
                {
                    if (gs != null && gs.Length > 1)
                    {
                        GetComponent<NetworkIdentity>().connectionToClient.Disconnect();
                        mainCharacterSyncString1 = null;
                        return;
                    }
                }
            }

            // The site is claimed before anything else because the character is picked from the
            // code list by site; a site of 0 (unknown gameType or none obtained) disconnects the
            // client.
            AssignSiteCode();
            AssignSubCharacterCodes();

            if (siteCode <= 0)
            {
                GetComponent<NetworkIdentity>().connectionToClient.Disconnect();
                mainCharacterSyncString1 = null;
                return;
            }
            // No disconnect on this path: the player stays connected but gets no starting state,
            // so no character is built for it.
            GameScene scene = GameScene.GetGameSceneSingleton();
            if (scene == null || scene.gameManager == null)
            {
                mainCharacterSyncString1 = null;
                return;
            }

            // Starting state: the spawn point of this site, no weapon (0) and no throwable (0).
            mainCharacterSyncString1 = GetSyncString1_ForInit(scene.gameManager.GetStartPositionForSiteCode(siteCode), 0, 0);
        }

        /// <summary>
        /// Builds a state string in the field order SyncShell1_hp_transform_w_t parses, with the
        /// leading 1000 landing in the health field. Position (1.5, 0, -2), rotation (0, 90, 0) and
        /// no weapons give "1000,1.5,0,-2,0,90,0,0,0"; a null transform gives null, which clients
        /// treat as no character.
        /// </summary>
        public string GetSyncString1_ForInit(Transform t, int weaponId, int throwThingId)
        {
            if (t == null)
            {
                return null;
            }
            Vector3 wp = t.position;
            Vector3 wr = t.rotation.eulerAngles;
            // The floats are written and read in the invariant culture, so every machine uses a
            // decimal point and the comma split gives nine fields.
            return 1000
                + ","
                + wp.x.ToString(CultureInfo.InvariantCulture)
                + ","
                + wp.y.ToString(CultureInfo.InvariantCulture)
                + ","
                + wp.z.ToString(CultureInfo.InvariantCulture)
                + ","
                + wr.x.ToString(CultureInfo.InvariantCulture)
                + ","
                + wr.y.ToString(CultureInfo.InvariantCulture)
                + ","
                + wr.z.ToString(CultureInfo.InvariantCulture)
                + "," + weaponId + "," + throwThingId;
        }

        private void AssignSiteCode()
        {
            // Each gameType from 1 to 4 claims a site from the game manager; any other type leaves
            // site 0, which OnStartServer rejects.
            GameScene scene = GameScene.GetGameSceneSingleton();
            byte gameType = NetworkManagerWrapper.GetWrapperSingleton().gameType;
            if (gameType == 1)
            {
                siteCode = scene.gameManager.RetrieveAndOwnPlayerSite();
                isSingleSubCharacter = true;
            }
            else if (gameType == 2)
            {
                siteCode = scene.gameManager.RetrieveAndOwnPlayerSite();
                isSingleSubCharacter = false;
            }
            else if (gameType == 3 || gameType == 4)
            {
                siteCode = scene.gameManager.RetrieveAndOwnPlayerSite();
                isSingleSubCharacter = true;
            }
            else
            {
                siteCode = 0;
                isSingleSubCharacter = true;
            }

        }

        private void AssignSubCharacterCodes()
        {
            // Always fills exactly four slots, one per possible site, so any site from 1 to 4
            // finds a code.
            byte[] codes = new byte[4];
            Config config = Config.GetConfigSingleton();
            List<CharacterConfig> list = config.GetCharacterConfigsAsCopy();
            // With at most four configs, each appears once in config order and the remaining slots
            // repeat random picks: configs A, B, C give A, B, C and then one of A, B or C.
            if (list.Count <= codes.Length)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    codes[i] = list[i].code;
                }
                int remain = codes.Length - list.Count;
                if (remain > 0)
                {
                    for (int i = 0; i < remain; i++)
                    {
                        int index = Random.Range(0, list.Count);
                        codes[list.Count + i] = list[index].code;
                    }
                }
            }
            else
            {
                // With more than four configs, each pick is removed from the list, so the four
                // codes are distinct: six configs yield four different ones in random order.
                for (int i = 0; i < codes.Length; i++)
                {
                    int index = Random.Range(0, list.Count);
                    codes[i] = list[index].code;
                    list.RemoveAt(index);
                }
            }
            subCharacterCodes = EncodeCharacterCodesToString(codes);
        }

        /// <summary>
        /// Joins codes with commas, e.g. {3,1,4,2} becomes "3,1,4,2"; a null or empty array gives
        /// null.
        /// </summary>
        private static string EncodeCharacterCodesToString(byte[] characterCodes)
        {
            if (characterCodes == null || characterCodes.Length == 0)
            {
                return null;
            }
            string res = null;
            for (int i = 0; i < characterCodes.Length; i++)
            {
                if (res == null)
                {
                    res = string.Empty + characterCodes[i];
                }
                else
                {
                    res = res + "," + characterCodes[i];
                }
            }
            return res;
        }

        /// <summary>
        /// Fills the caller's array in place. Empty input, or a field count different from the
        /// array length, returns without writing and leaves the array's zeros.
        /// </summary>
        private static void DecodeStringToCharacterCodes(byte[] characterCodes, string encodeStr)
        {
            if (characterCodes == null || characterCodes.Length == 0 || encodeStr == null || encodeStr.Length == 0)
            {
                return;
            }
            string[] strs = encodeStr.Split(',');
            if (strs.Length != characterCodes.Length)
            {
                return;
            }
            for (int i = 0; i < strs.Length; i++)
            {
                // byte.Parse throws on any field that is not a whole number from 0 to 255.
                characterCodes[i] = byte.Parse(strs[i]);
            }
        }

        /// <summary>
        /// 随着mainCharacterSyncString1产生的初始化
        /// </summary>
        public override void OnStartClient()
        {
            base.OnStartClient();

            // siteCode和mainCharacterSyncString1是同时仔SyncVar中爆发的，所以一个为空说明同步没有完成
            if (siteCode <= 0 || mainCharacterSyncString1 == null)
            {
                return;
            }

            // InitGamePlayer runs first so that a subclass's AutoCreateShell already finds
            // mainCharacter set.
            InitGamePlayer();
            AutoCreateShell();
        }

        /// <summary>
        /// 自动创建CharacterShell
        /// </summary>
        protected virtual void AutoCreateShell()
        {
            
        }

        public override void OnStartAuthority()
        {
            base.OnStartAuthority();
        }

        public override void OnStartLocalPlayer()
        {
            // In UNet this follows OnStartClient, so the controller and loading progress apply
            // only if a character was built there; otherwise ReInitCharacter_ScoreClient does the
            // same setup after respawn.
            base.OnStartLocalPlayer();
            AutoCreateKeyProcessor();
            if (mainCharacter != null)
            {
                GameScene.GetGameSceneSingleton().AddLoadingProgress(100, 50, mainCharacter.GetCharacterTransform());

            }
        }

        /// <summary>
        /// 自动创建CharacterShell控制器
        /// </summary>
        protected virtual void AutoCreateKeyProcessor()
        {
            if (mainCharacter != null)
            {
                mainCharacter.CreateController(1);
            }
        }

        /// <summary>
        /// 初始化角色数据
        /// </summary>
        private void InitGamePlayer()
        {
            // Site codes are 1-based: site 2 reads codes[1]. If subCharacterCodes did not decode,
            // the code read is 0.
            byte[] codes = new byte[4];
            DecodeStringToCharacterCodes(codes, subCharacterCodes);
            byte mainCharacterCode = codes[siteCode - 1];
            CharacterConfig config = Config.GetConfigSingleton().GetCharacterConfigByCode(mainCharacterCode);
            // 重生的话也可以看做新的角色
            mainCharacter = new SubCharacterShell(config, siteCode, this, mainCharacterSyncString1);
            mainCharacter.SetUseNavMesh(false);
        }

        /// <summary>
        /// 给计分器的代号
        /// </summary>
        /// <returns></returns>
        public byte GetMainCharacterCode_ForScore()
        {
            // Decodes on every call instead of caching; the result matches InitGamePlayer's choice
            // until ReInitCharacter draws new codes.
            byte[] codes = new byte[4];
            DecodeStringToCharacterCodes(codes, subCharacterCodes);
            return codes[siteCode - 1];
        }
        #endregion


        #region Key States From Client To Server To Client
        public void OnStateKeyChanged(float mouseX, float mouseY, bool leftMouse, bool rightMouse, float vertical, float horizontal, bool jump, byte subSiteCode)
        {
            // Entry point for the local controller: the input goes to the server, where
            // CmdC2SCharacterOpt applies it.
            CmdC2SCharacterOpt(mouseX, mouseY, leftMouse, rightMouse, vertical, horizontal, jump, siteCode);
        }


        public void OnWeaponKeyPressed(byte subSiteCode)
        {
            // The server acts on the key only if the site code matches this player's site.
            CmdC2SCharacterWeaponKey(subSiteCode);
        }

        /// <summary>
        /// Server-only reaction to a health change of this player's character. At zero or below the
        /// held weapon is dropped and the weapon strings are refreshed; either way the new state
        /// goes out in mainCharacterSyncString1.
        /// </summary>
        public void OnHpChanged(byte subSiteCode, int hp)
        {
            // 只由服务器处理
            if (!isServer)
            {
                return;
            }
            if (subSiteCode == siteCode && mainCharacter != null)
            {
                if (hp <= 0)
                {
                    int removedWeapon = mainCharacter.RemoveWeapon();
                    if (removedWeapon > 0)
                    {
                        BaseWeapon w = GameScene.GetGameSceneSingleton().gameManager.GetWeaponById(removedWeapon);
                        // A dropped throwable gets status 5 and any other weapon status 1, the
                        // same two values the weapon-key handler uses when it releases a weapon.
                        if (w is ThrowWeapon)
                        {
                            w.status = 5;
                        }
                        else
                        {
                            w.status = 1;
                        }
                    }
                    mainCharacterSyncString1 = mainCharacter.GetSyncString1();
                    GameScene.GetGameSceneSingleton().gameManager.RefreshWeaponSyncStr();
                }
                mainCharacterSyncString1 = mainCharacter.GetSyncString1();
            }
        }
        #endregion

        #region C2S
        /// <summary>
        /// 服务器端的角色控制方法
        /// </summary>
        /// <param name="mouseX"></param>
        /// <param name="mouseY"></param>
        /// <param name="leftMouse"></param>
        /// <param name="rightMouse"></param>
        /// <param name="vertical"></param>
        /// <param name="horizontal"></param>
        /// <param name="jump"></param>
        /// <param name="subSiteCode"></param>
        [Command]
        private void CmdC2SCharacterOpt(float mouseX, float mouseY, bool leftMouse, bool rightMouse, float vertical, float horizontal, bool jump, byte subSiteCode)
        {
            // Runs on the server for the client that owns this object; input arriving while the
            // game is not in the running state is dropped.
            GameManager gm = GameScene.GetGameSceneSingleton().gameManager;
            if (gm == null || gm.GetGameStatus() != GameManager.GAME_STATUS_RUNNING)
            {
                return;
            }

            if (subSiteCode == siteCode && mainCharacter != null)
            {
                mainCharacter.PerformStateKeyChanged(mouseX, mouseY, leftMouse, rightMouse);
                // Three strings are published: string 1 is the shell's state, string 2 the
                // movement built here and string 3 the shell's arm and drag state; their hooks
                // replay each part on clients.
                mainCharacterSyncString1 = mainCharacter.GetSyncString1();
                // bool.ToString gives "True" or "False", which bool.Parse reads back: vertical
                // 0.5, horizontal -1 and jump true give "0.5,-1,True".
                string s2 = vertical.ToString(CultureInfo.InvariantCulture) + "," + horizontal.ToString(CultureInfo.InvariantCulture) + "," + jump;
                // Reassigned only when different, so unchanged movement leaves the SyncVar
                // untouched.
                if (mainCharacterSyncString2 != s2)
                {
                    mainCharacterSyncString2 = s2;
                }
                mainCharacterSyncString3 = mainCharacter.GetSyncString3();
            }
        }
        #endregion

        #region S2C
        void OnMainCharacterSyncStr1Changed(string str)
        {
            // Each hook stores the received value before applying it; without a shell it only
            // stores, and string 1 is applied later by FixedUpdate or by shell construction.
            mainCharacterSyncString1 = str;
            SyncShell1_hp_transform_w_t(mainCharacterSyncString1, mainCharacter);
        }
        void OnMainCharacterSyncStr2Changed(string str)
        {
            mainCharacterSyncString2 = str;
            SyncShell2_opt_movejump(mainCharacterSyncString2, mainCharacter);
            
        }
        void OnMainCharacterSyncStr3Changed(string str)
        {
            mainCharacterSyncString3 = str;
            SyncShell3_opt_dragging(mainCharacterSyncString3, mainCharacter);
        }
        void OnMainCharacterSyncStr99Changed(string str)
        {
            // String 99's content is never parsed; any new value only triggers the respawn on
            // clients.
            mainCharacterSyncString99 = str;
            ReInitCharacter_ScoreClient();
        }

        /// <summary>
        /// 对主角色进行同步操作1
        /// </summary>
        /// <param name="str"></param>
        /// <param name="shell"></param>
        void SyncShell1_hp_transform_w_t(string str, SubCharacterShell shell)
        {
            if (shell == null)
            {
                return;
            }
            // Needs at least nine fields: 0 health, 1 to 3 position, 4 to 6 Euler rotation, 7
            // weapon id, 8 throwable id; a shorter string throws when indexing.
            string[] strs = str.Split(',');
            int hp = int.Parse(strs[0]);
            float px = float.Parse(strs[1], CultureInfo.InvariantCulture);
            float py = float.Parse(strs[2], CultureInfo.InvariantCulture);
            float pz = float.Parse(strs[3], CultureInfo.InvariantCulture);
            float rx = float.Parse(strs[4], CultureInfo.InvariantCulture);
            float ry = float.Parse(strs[5], CultureInfo.InvariantCulture);
            float rz = float.Parse(strs[6], CultureInfo.InvariantCulture);
            
            int w_id = int.Parse(strs[7]);
            int t_id = int.Parse(strs[8]);
            
            Vector3 p = new Vector3(px, py, pz);
            Vector3 r = new Vector3(rx, ry, rz);
            shell.ParseSync1(hp, p, r, w_id, t_id);
        }
        /// <summary>
        /// 对主角色进行操作同步2
        /// </summary>
        /// <param name="str"></param>
        /// <param name="shell"></param>
        void SyncShell2_opt_movejump(string str, SubCharacterShell shell)
        {
            if (shell == null)
            {
                return;
            }
            // Three fields: vertical axis, horizontal axis and the jump flag.
            string[] strs = str.Split(',');
            float vert = float.Parse(strs[0], CultureInfo.InvariantCulture);
            float hori = float.Parse(strs[1], CultureInfo.InvariantCulture);
            bool jump = bool.Parse(strs[2]);
            shell.PerformStateKeyChanged(vert, hori, jump);
        }

        /// <summary>
        /// 对主角色进行操作同步3
        /// </summary>
        /// <param name="str"></param>
        /// <param name="shell"></param>
        void SyncShell3_opt_dragging(string str, SubCharacterShell shell)
        {
            if (shell == null)
            {
                return;
            }
            // 36 fields: 0 left button, 1 to 3 left ball, 4 right button, 5 to 7 right ball, 8 to
            // 19 four left-arm vectors, 20 to 31 four right-arm vectors, and 32 to 35 the left
            // pose code and time followed by the right pose code and time.
            string[] strs = str.Split(',');
            bool leftMouse = bool.Parse(strs[0]);
            float leftBallX = float.Parse(strs[1], CultureInfo.InvariantCulture);
            float leftBallY = float.Parse(strs[2], CultureInfo.InvariantCulture);
            float leftBallZ = float.Parse(strs[3], CultureInfo.InvariantCulture);
            bool rightMouse = bool.Parse(strs[4]);
            float rightBallX = float.Parse(strs[5], CultureInfo.InvariantCulture);
            float rightBallY = float.Parse(strs[6], CultureInfo.InvariantCulture);
            float rightBallZ = float.Parse(strs[7], CultureInfo.InvariantCulture);
            Vector3 leftArm1 = new Vector3(float.Parse(strs[8], CultureInfo.InvariantCulture), float.Parse(strs[9], CultureInfo.InvariantCulture), float.Parse(strs[10], CultureInfo.InvariantCulture));
            Vector3 leftArm2 = new Vector3(float.Parse(strs[11], CultureInfo.InvariantCulture), float.Parse(strs[12], CultureInfo.InvariantCulture), float.Parse(strs[13], CultureInfo.InvariantCulture));
            Vector3 leftArm3 = new Vector3(float.Parse(strs[14], CultureInfo.InvariantCulture), float.Parse(strs[15], CultureInfo.InvariantCulture), float.Parse(strs[16], CultureInfo.InvariantCulture));
            Vector3 leftArm4 = new Vector3(float.Parse(strs[17], CultureInfo.InvariantCulture), float.Parse(strs[18], CultureInfo.InvariantCulture), float.Parse(strs[19], CultureInfo.InvariantCulture));
            Vector3 rightArm1 = new Vector3(float.Parse(strs[20], CultureInfo.InvariantCulture), float.Parse(strs[21], CultureInfo.InvariantCulture), float.Parse(strs[22], CultureInfo.InvariantCulture));
            Vector3 rightArm2 = new Vector3(float.Parse(strs[23], CultureInfo.InvariantCulture), float.Parse(strs[24], CultureInfo.InvariantCulture), float.Parse(strs[25], CultureInfo.InvariantCulture));
            Vector3 rightArm3 = new Vector3(float.Parse(strs[26], CultureInfo.InvariantCulture), float.Parse(strs[27], CultureInfo.InvariantCulture), float.Parse(strs[28], CultureInfo.InvariantCulture));
            Vector3 rightArm4 = new Vector3(float.Parse(strs[29], CultureInfo.InvariantCulture), float.Parse(strs[30], CultureInfo.InvariantCulture), float.Parse(strs[31], CultureInfo.InvariantCulture));
            byte leftPoseCode = byte.Parse(strs[32]);
            float leftPoseTime = float.Parse(strs[33], CultureInfo.InvariantCulture);
            byte rightPoseCode = byte.Parse(strs[34]);
            float rightPoseTime = float.Parse(strs[35], CultureInfo.InvariantCulture);
            shell.PerformStateKeyChanged(leftMouse, rightMouse, new Vector3(leftBallX, leftBallY, leftBallZ), new Vector3(rightBallX, rightBallY, rightBallZ), leftArm1, leftArm2, leftArm3, leftArm4, rightArm1, rightArm2, rightArm3, rightArm4, leftPoseCode, leftPoseTime, rightPoseCode, rightPoseTime);
        }
        #endregion


        private void FixedUpdate()
        {
            // One-shot reapplication of string 1 about a second after spawn, or after
            // DeleteCharacter resets the timer. With a fixedDeltaTime of 0.02 the sum passes 1 on
            // roughly the 51st step; timeCount then jumps to 11, so the outer check fails from
            // then on. If no shell exists at that moment the shot is spent without effect.
            if (timeCount < 10)
            {
                timeCount += Time.fixedDeltaTime;
                if (timeCount > 1)
                {
                    timeCount = 11;
                    SyncShell1_hp_transform_w_t(mainCharacterSyncString1, mainCharacter);
                }
            }
        }

        [Command]
        private void CmdC2SCharacterWeaponKey(byte subSiteCode)
        {
            // Server handler for the weapon key, with the same running-state gate as the movement
            // command.
            GameManager gm = GameScene.GetGameSceneSingleton().gameManager;
            if (gm == null || gm.GetGameStatus() != GameManager.GAME_STATUS_RUNNING)
            {
                return;
            }



            if (subSiteCode == siteCode && mainCharacter != null)
            {
                Transform t = mainCharacter.GetCharacterTransform();

                // check whether current weapon is a throwing weapon
                if (mainCharacter.IsCurrentThrowWeaponOn())
                {
                    // Throwing also makes every client play the throw sound through the ClientRpc.
                    mainCharacter.ThrowWeapon();
                    NoticeAllClientPlayThrowSound();
                }
                else
                {
                    // here need to get the weapon of some kind
                    BaseWeapon w = GameScene.GetGameSceneSingleton().gameManager.GetNearestWeapon(t.position);
                    // A nearby weapon is marked status 3 and equipped; SetupWeapon returns the id
                    // of any weapon it displaced (above 0), which goes back with status 5 or 1.
                    if (w != null)
                    {
                        w.status = 3;
                        if (subSiteCode == siteCode)
                        {
                            int droppedWeaponId = mainCharacter.SetupWeapon(w); // 如果这两个都是Character，在非主客服务器也应该这样做
                            if (droppedWeaponId > 0)
                            {
                                w = GameScene.GetGameSceneSingleton().gameManager.GetWeaponById(droppedWeaponId);
                                if (w is ThrowWeapon)
                                {
                                    w.status = 5;
                                }
                                else
                                {
                                    w.status = 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no weapon nearby the key acts as a drop of whatever is held.
                        if (subSiteCode == siteCode)
                        {
                            int removedWeapon = mainCharacter.RemoveWeapon();
                            if (removedWeapon > 0)
                            {
                                w = GameScene.GetGameSceneSingleton().gameManager.GetWeaponById(removedWeapon);
                                if (w is ThrowWeapon)
                                {
                                    w.status = 5;
                                }
                                else
                                {
                                    w.status = 1;
                                }
                            }
                        }
                    }
                }
            }
            // Runs after every accepted key press, whichever branch ran, so clients always get
            // fresh character and weapon strings.
            if (subSiteCode == siteCode && mainCharacter != null)
            {
                mainCharacterSyncString1 = mainCharacter.GetSyncString1();
            }
            GameScene.GetGameSceneSingleton().gameManager.RefreshWeaponSyncStr();
        }
        public override void OnNetworkDestroy()
        {
            // Releases the shell on every machine; the server also returns the site to the game
            // manager so a later player can claim it.
            if (mainCharacter != null)
            {
                mainCharacter.Release();
                mainCharacter = null;
            }
            if (isServer)
            {
                if (GameScene.GetGameSceneSingleton() != null && GameScene.GetGameSceneSingleton().gameManager != null)
                {
                    GameScene.GetGameSceneSingleton().gameManager.GiveBackPlayerSite(siteCode);
                }
            }
            base.OnNetworkDestroy();
        }
        public override void OnStopAuthority()
        {
            base.OnStopAuthority();
        }

        private void NoticeAllClientPlayThrowSound()
        {
            // only server calls this
            if (isServer)
            {
                RpcServerToClientSyncThrowSoundFunc();
            }
        }
        [ClientRpc]
        public void RpcServerToClientSyncThrowSoundFunc()
        {
            // Runs on every client's copy of this player; only copies with a built character play
            // the sound.
            if (mainCharacter != null)
            {
                mainCharacter.PlayThrowSound();
            }
        }
        #region Re-init a character
        /// <summary>
        /// Delete a character will trigger respawn
        /// </summary>
        public void DeleteCharacter()
        {
            // Destroys the character's game object and clears the shell and all three state
            // strings. The nulls are what ReInitCharacter's guard waits for, and timeCount 0
            // re-arms FixedUpdate's one-shot resync; the site code and scores stay.
            if (mainCharacter == null)
            {
                return;
            }
            MixedCharacter mc = mainCharacter.GetCharacter();
            if (mc != null)
            {
                DestroyObject(mc.gameObject);
            }
            mainCharacter = null;
            mainCharacterSyncString1 = null;
            mainCharacterSyncString2 = null;
            mainCharacterSyncString3 = null;
            timeCount = 0;
        }

        /// <summary>
        /// Server side, will make a MustSync signal, then another client's MainCharacters will follow this change.
        /// </summary>
        public void ReInitCharacter()
        {
            // Only on the server and only after DeleteCharacter: a live character or a pending
            // string 1 makes this a no-op.
            if (!isServer || mainCharacterSyncString1 != null || mainCharacter != null)
            {
                return;
            }
            
            // Fresh codes are drawn, so the respawned character can differ from the old one while
            // the site stays the same.
            AssignSubCharacterCodes();
            GameScene scene = GameScene.GetGameSceneSingleton();
            mainCharacterSyncString1 = GetSyncString1_ForInit(scene.gameManager.GetStartPositionForSiteCode(siteCode), 0, 0);
            // Time text plus a random number from 1 to 9999 only makes the value differ from the
            // previous one, so the hook fires on clients.
            mainCharacterSyncString99 = System.DateTime.Now.ToString() + Random.Range(1, 10000);
        }

        private void ReInitCharacter_ScoreClient()
        {
            // Skipped when string 1 has not arrived or a character still exists, so a repeated
            // trigger cannot build a second character.
            if (mainCharacterSyncString1 == null || mainCharacter != null)
            {
                return;
            }
            
            InitGamePlayer();
            AutoCreateShell();
            if (mainCharacter != null)
            {
                mainCharacter.ForceSetFirstSync1(true);

                // Local player only: repeats OnStartLocalPlayer's setup and also points the main
                // camera at the new character.
                if (isLocalPlayer)
                {
                    AutoCreateKeyProcessor();
                    GameScene.GetGameSceneSingleton().AddLoadingProgress(100, 50, mainCharacter.GetCharacterTransform());
                    GameScene.GetGameSceneSingleton().SetMainCameraFollowing(mainCharacter.GetCharacterTransform());

                }
            }
        }
        #endregion

        public void SaveToSteam()
        {
            // Only the local player's object syncs this machine's userdata to the partner platform.
            if (isLocalPlayer)
            {
                UserData ud = new UserData();
                ud.SyncToPartenerPlatform();
            }
        }
    }
}
