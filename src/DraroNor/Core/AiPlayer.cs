/*
 * Runs one computer-controlled player over Unity's UNET networking, with the server holding the
 * real character state. On server start it takes a site code from the game manager, picks four
 * character codes and writes an initial state string. When the object starts on a client it
 * decodes those codes, builds a SubCharacterShell for its site and attaches an Ai component whose
 * callbacks come back into this class. Ai input goes through Command methods to the server, which
 * applies it and publishes the results in comma-separated SyncVar strings whose hooks parse them
 * back into the shell. DeleteCharacter, ReInitCharacter and string 99 rebuild the character for a
 * new round.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using DraroNor.Core.Character;
using DraroNor.Core.Other;
using DraroNor.Core.Weapon;
namespace DraroNor.Core
{
	public class AiPlayer : NetworkBehaviour,GamePlayerDelegator,AiCallback,ScoreHostPerson
    {
        /// <summary>
        /// Site number from the game manager's pool; 0 or less means no site was given. A usable
        /// value is 1 to 4, because siteCode - 1 indexes the four decoded character codes.
        /// </summary>
        [SyncVar]
        private byte siteCode;
        /// <summary>
        /// Four character codes joined by commas, e.g. "3,1,4,2". Only the entry at siteCode - 1
        /// becomes this player's character, so with siteCode 2 that is code 1.
        /// </summary>
        [SyncVar]
        private string subCharacterCodes;
        [SyncVar]
        protected bool isSingleSubCharacter;
        /// <summary>
        /// Nine fields: hp, position x,y,z, Euler rotation x,y,z, weapon id and throw item id. Null
        /// tells OnStartClient and ReInitCharacter that there is no character to build or keep.
        /// </summary>
        [SyncVar(hook = "OnMainCharacterSyncStr1Changed")]
        public string mainCharacterSyncString1;
        /// <summary>
        /// Format "vertical,horizontal,jump", e.g. "1,0,False", built in CmdC2SCharacterOpt and
        /// read by SyncShell2_opt_movejump.
        /// </summary>
        [SyncVar(hook = "OnMainCharacterSyncStr2Changed")]
        public string mainCharacterSyncString2;
        /// <summary>
        /// Thirty-six fields taken from GetSyncString3 on the server; SyncShell3_opt_dragging gives
        /// their order.
        /// </summary>
        [SyncVar(hook = "OnMainCharacterSyncStr3Changed")]
        public string mainCharacterSyncString3;
        [SyncVar(hook = "OnMainCharacterSyncStr4Changed")]
        public string mainCharacterSyncString4;
        /// <summary>
        /// Its content is never parsed; only a change of value matters, because that change fires
        /// the hook that rebuilds the character on clients.
        /// </summary>
        [SyncVar(hook = "OnMainCharacterSyncStr99Changed")]
        public string mainCharacterSyncString99;
        /// <summary>
        /// Null until InitGamePlayer runs and again after DeleteCharacter or OnNetworkDestroy, so
        /// nearly every method checks it first.
        /// </summary>
        private  SubCharacterShell mainCharacter;
        /// <summary>
        /// Seconds counted by FixedUpdate for its single delayed reapply of string 1; any value of
        /// 10 or more stops the counting.
        /// </summary>
        private float timeCount = 0;

        /// <summary>
        /// Kill and win counts are SyncVars, so clients receive them when the server changes them.
        /// </summary>
        [SyncVar]
        protected int scoreKilled = 0;
        [SyncVar]
        protected int scoreWin = 0;
        public int GetKilled()
        {
            return scoreKilled;
        }
        public int GetWin()
        {
            return scoreWin;
        }

        public void AddKilledScoreOne()
        {
            this.scoreKilled++;
        }

        public void AddWinScoreOne()
        {
            this.scoreWin++;
        }

        public SubCharacterShell GetMainCharacter()
        {
            return mainCharacter;
        }
        public Transform GetMainCharacterTransform()
        {
            // Returns null instead of failing when no character exists yet or it has been deleted.
            if (mainCharacter == null)
            {
                return null;
            }
            return mainCharacter.GetCharacterTransform();
        }
        public void CloseNavWhenForFalling()
        {
            if (mainCharacter == null)
            {
                return;
            }
            // Turning off nav-mesh movement lets the character fall freely; without a shell or
            // character nothing is changed.
            MixedCharacter character = mainCharacter.GetCharacter();
            if (character == null)
            {
                return;
            }
            character.SetUseNavMesh(false);
        }
        public bool IsYourCharacterInBounds(Bounds b)
        {
            // Any missing shell or transform counts as outside the bounds.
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

        public int GetHp()
        {
            // With no character the reported hp is 0, the same as a dead one.
            if (mainCharacter != null)
            {
                return mainCharacter.GetHealth();
            }
            return 0;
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

        public void ForceStop()
        {
            if (mainCharacter != null)
            {
                mainCharacter.ForceStop();
            }
        }

        public void OnAiMoveUpdate(Vector3 target,bool isMoving)
        {
            if (mainCharacter == null)
            {
                return;
            }
            // A target closer than 2.88 units counts as reached. With the character at (0,0,0) and
            // a target at (2,0,0) the distance is 2, so isMoving becomes false and the character
            // stands still.
            if (Vector3.Distance(mainCharacter.GetCharacterTransform().position, target) < 2.88f)
            {
                isMoving = false;
            }
            // Format "isMoving,x,y,z", e.g. "True,1.5,0,3". SyncShell4_opt_Nav parses it back and needs
            // at least 4 fields.
            this.mainCharacterSyncString4 = isMoving + "," + target.x.ToString(CultureInfo.InvariantCulture) + "," + target.y.ToString(CultureInfo.InvariantCulture) + "," + target.z.ToString(CultureInfo.InvariantCulture);
        }
        public byte GetMainCharacterCode_ForScore()
        {
            // If decoding fails (null string or not exactly four fields) the array stays all zero
            // and code 0 is returned. A siteCode outside 1 to 4 makes the index throw.
            byte[] sscArr = new byte[4];
            DecodeStringToCharacterCodes(sscArr, this.subCharacterCodes);
            return sscArr[this.siteCode-1];
        }

        public bool OnIsServer()
        {
            return isServer;
        }

        /// <summary>
        /// Runs only on the server and fills the SyncVars before the object is spawned to clients,
        /// so they arrive with its first state.
        /// </summary>
        public override void OnStartServer()
        {
            base.OnStartServer();

            this.AssignSiteCode();
            this.AssignSubCharacterCodes();
            // No free site: a null string 1 makes OnStartClient destroy this object on the server.
            if (this.siteCode <= 0)
            {
                this.mainCharacterSyncString1 = null;
                return;
            }

            GameScene gs = GameScene.GetGameSceneSingleton();
            if (gs == null || gs.gameManager == null)
            {
                this.mainCharacterSyncString1 = null;
                return;
            }

            // The start transform for the site gives the spawn position and rotation; weapon and
            // throw item ids 0 mean nothing is held.
            this.mainCharacterSyncString1 = this.GetSyncString1_ForInit(gs.gameManager.GetStartPositionForSiteCode(this.siteCode), 0, 0);
        }

        /// <summary>
        /// Builds the nine-field string that SyncShell1_hp_transform_w_t reads, with 1000 in the hp
        /// field. Floats use the invariant culture so a decimal comma from the local culture cannot
        /// add extra fields.
        /// </summary>
        public string GetSyncString1_ForInit(Transform t, int weaponId, int throwThingId)
        {
            Vector3 v = t.position;
            Vector3 rot = t.rotation.eulerAngles;
            string syncStr = 1000 + "," + v.x.ToString(CultureInfo.InvariantCulture) + "," + v.y.ToString(CultureInfo.InvariantCulture) + "," + v.z.ToString(CultureInfo.InvariantCulture)
                    + "," + rot.x.ToString(CultureInfo.InvariantCulture) + "," + rot.y.ToString(CultureInfo.InvariantCulture) + "," + rot.z.ToString(CultureInfo.InvariantCulture);
            syncStr = syncStr + "," + (weaponId) + "," + throwThingId;
            return syncStr;
        }

        private void AssignSiteCode()
        {
            GameScene gs = GameScene.GetGameSceneSingleton();
            // Takes a site from the game manager's pool; OnNetworkDestroy gives it back on the
            // server.
            this.siteCode = gs.gameManager.RetrieveAndOwnPlayerSite();
            this.isSingleSubCharacter = true;
        }

        /// <summary>
        /// Chooses four character codes from the config. With four or fewer configs, each is used
        /// once in order and the rest are random repeats: configs A, B, C give [A, B, C, random one
        /// of the three]. With more than four, four different ones are drawn at random. At least
        /// one config is needed, or the list indexing throws.
        /// </summary>
        private void AssignSubCharacterCodes()
        {
            byte[] characterCodes = new byte[4];
            Config config = Config.GetConfigSingleton();
            List<CharacterConfig> lscc = config.GetCharacterConfigsAsCopy();
            int configIndex;

            if (lscc.Count <= characterCodes.Length)
            {
                for (configIndex = 0; configIndex < lscc.Count; configIndex++)
                {
                    characterCodes[configIndex] = lscc[configIndex].code;
                }
                int remain = characterCodes.Length - lscc.Count;
                if (remain > 0)
                {
                    for (int i = 0; i < remain; i++)
                    {
                        int randomIndex = UnityEngine.Random.Range(0, lscc.Count);
                        characterCodes[lscc.Count + i] = lscc[randomIndex].code;
                    }
                }
            }
            else
            {
                for (int i = 0; i < characterCodes.Length; i++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, lscc.Count);
                    characterCodes[i] = lscc[randomIndex].code;
                    // Removing the drawn entry from the returned list keeps the four picks
                    // distinct in this branch.
                    lscc.RemoveAt(randomIndex);
                }
            }
            this.subCharacterCodes = EncodeCharacterCodesToString(characterCodes);
        }
        /// <summary>
        /// Joins codes with commas, e.g. {3,1,4,2} becomes "3,1,4,2". A null or empty array gives
        /// null.
        /// </summary>
        private static string EncodeCharacterCodesToString(byte[] characterCodes)
        {
            if (characterCodes == null || characterCodes.Length == 0)
            {
                return null;
            }
            string r = null;
            for (int i = 0; i < characterCodes.Length; i++)
            {
                if (r == null)
                {
                    r = string.Empty + characterCodes[i];
                }
                else
                {
                    r = r + "," + characterCodes[i];
                }
            }
            return r;
        }
        /// <summary>
        /// Fills the given array in place and leaves it untouched when the string is null or empty
        /// or its field count differs from the array length. byte.Parse throws on a field that is
        /// not a number from 0 to 255.
        /// </summary>
        private static void DecodeStringToCharacterCodes(byte[] characterCodes, string encodeStr)
        {
            if (characterCodes == null || characterCodes.Length == 0)
            {
                return;
            }
            if (encodeStr == null || encodeStr.Length == 0)
            {
                return;
            }
            string[] strArr = encodeStr.Split(',');
            if (strArr.Length != characterCodes.Length)
            {
                return;
            }
            for (int i = 0; i < strArr.Length; i++)
            {
                characterCodes[i] = byte.Parse(strArr[i]);
            }
        }
        /// <summary>
        /// SyncVar values are already present here, so a client sees the site code and string 1 set
        /// by the server.
        /// </summary>
        public override void OnStartClient()
        {
            base.OnStartClient();
            // The server-side copy destroys itself, which removes it on all clients. Other clients
            // only return, so such a player never gets a character.
            if ( this.siteCode <= 0 || this.mainCharacterSyncString1 == null)
            {
                if (isServer)
                {
                    NetworkServer.Destroy(gameObject);
                }
                return;
            }

            this.InitGamePlayer();
        }

        /// <summary>
        /// Needs subCharacterCodes and a siteCode of 1 to 4. The shell starts from string 1, so it
        /// appears where the server put it. Every instance that runs this adds its own Ai
        /// component, and the Ai reports back through the AiCallback methods of this class.
        /// </summary>
        private void InitGamePlayer()
        {
            byte[] sscArr = new byte[4];
            DecodeStringToCharacterCodes(sscArr, this.subCharacterCodes);
            byte characterCode = sscArr[this.siteCode - 1];
            CharacterConfig cc = Config.GetConfigSingleton().GetCharacterConfigByCode(characterCode);
            this.mainCharacter = new SubCharacterShell(cc, this.siteCode, this, this.mainCharacterSyncString1);
            this.mainCharacter.SetUseNavMesh(true);
            Ai ai = this.mainCharacter.GetCharacterTransform().gameObject.AddComponent<Ai>();
            ai.aicallback = this;
        }
        public bool HasWeapon_AI()
        {
            if (this.mainCharacter == null)
            {
                return false;
            }
            return this.mainCharacter.HasWeapon();
        }
        /// <summary>
        /// The subSiteCode argument is not passed on; the player's own siteCode is sent instead.
        /// </summary>
        public void OnStateKeyChanged(float mouseX, float mouseY, bool leftMouse, bool rightMouse, float vertical, float horizontal, bool jump, byte subSiteCode)
        {
            this.CmdC2SCharacterOpt(mouseX, mouseY, leftMouse, rightMouse, vertical, horizontal, jump, this.siteCode);
        }
        public void OnStateKeyChanged_AI(float mouseX, float mouseY, bool leftMouse, bool rightMouse, float vertical, float horizontal, bool jump, byte subSiteCode)
        {
            this.CmdC2SCharacterOpt(mouseX, mouseY, leftMouse, rightMouse, vertical, horizontal, jump, this.siteCode);
        }
        public void OnWeaponKeyPressed_AI(byte subSiteCode)
        {
            this.CmdC2SCharacterWeaponKey(subSiteCode);
        }
        /// <summary>
        /// The subSiteCode argument is passed through, but the command body does not read it.
        /// </summary>
        public void OnWeaponKeyPressed(byte subSiteCode)
        {
            this.CmdC2SCharacterWeaponKey(subSiteCode);
        }

        /// <summary>
        /// Runs only on the server. Hp is the first field of string 1, so rebuilding that string
        /// sends the new hp to clients.
        /// </summary>
        public void OnHpChanged(byte subSiteCode,int hp)
        {
            if (!this.isServer)
            {
                return;
            }
            this.mainCharacterSyncString1 = this.mainCharacter.GetSyncString1();
        }
        /// <summary>
        /// Ignored unless the game status is running and a character exists.
        /// </summary>
        [Command]
        private void CmdC2SCharacterOpt(float mouseX, float mouseY, bool leftMouse, bool rightMouse, float vertical, float horizontal, bool jump, byte subSiteCode)
        {
            GameManager gameManager = GameScene.GetGameSceneSingleton().gameManager;
            if (gameManager == null || gameManager.GetGameStatus() != GameManager.GAME_STATUS_RUNNING)
            {
                return;
            }
            if (this.mainCharacter == null)
            {
                return;
            }
            this.mainCharacter.PerformStateKeyChanged(mouseX, mouseY, leftMouse, rightMouse);
            // The aim and attack input is applied on the server first. Then its resulting state
            // goes out in string 1, the move and jump input in string 2, and the arm and drag
            // state in string 3.
            this.mainCharacterSyncString1 = this.mainCharacter.GetSyncString1();

            // A SyncVar only sends, and its hook only fires, when the value really changes. A move
            // string equal to the last one is not sent again: the clients keep the move they have.
            this.mainCharacterSyncString2 = vertical.ToString(CultureInfo.InvariantCulture) + "," + horizontal.ToString(CultureInfo.InvariantCulture) + "," + jump;
            this.mainCharacterSyncString3 = this.mainCharacter.GetSyncString3();
        }

        /// <summary>
        /// With a hook, UNET passes the new value to it without storing it, so each hook assigns
        /// the field itself before parsing. Before InitGamePlayer the shell is null and parsing is
        /// skipped.
        /// </summary>
        private void OnMainCharacterSyncStr1Changed(string str)
        {
            this.mainCharacterSyncString1 = str;
            this.SyncShell1_hp_transform_w_t(this.mainCharacterSyncString1, this.mainCharacter);
        }

        private void OnMainCharacterSyncStr2Changed(string str)
        {
            this.mainCharacterSyncString2 = str;
            this.SyncShell2_opt_movejump(this.mainCharacterSyncString2, this.mainCharacter);
        }

        private void OnMainCharacterSyncStr3Changed(string str)
        {
            this.mainCharacterSyncString3 = str;
            this.SyncShell3_opt_dragging(this.mainCharacterSyncString3, this.mainCharacter);
        }
        /// <summary>
        /// A new value of string 99 means ReInitCharacter ran on the server. The rebuild also needs
        /// string 1 to be present.
        /// </summary>
        private void OnMainCharacterSyncStr99Changed(string str)
        {
            this.mainCharacterSyncString99 = str;
            this.ReInitCharacter_ScoreClient();
        }

        private void OnMainCharacterSyncStr4Changed(string str)
        {
            this.mainCharacterSyncString4 = str;
            this.SyncShell4_opt_Nav(this.mainCharacterSyncString4, this.mainCharacter);
        }

        /// <summary>
        /// Needs at least four fields; "True" or "False" comes from bool formatting in
        /// OnAiMoveUpdate and bool.Parse reads it back.
        /// </summary>
        private void SyncShell4_opt_Nav(string str, SubCharacterShell shell)
        {
            if (shell == null)
            {
                return;
            }
            if (str == null || str.Length <= 0)
            {
                return;
            }
            string[] strArr = str.Split(',');
            if (strArr.Length < 4)
            {
                return;
            }
            bool useNav = bool.Parse(strArr[0]);
            float pX = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            float pY = float.Parse(strArr[2], CultureInfo.InvariantCulture);
            float pZ = float.Parse(strArr[3], CultureInfo.InvariantCulture);
            Vector3 p = new Vector3(pX, pY, pZ);
            shell.ParseSync4(p, useNav);
        }

        /// <summary>
        /// Expects all nine fields from GetSyncString1_ForInit or GetSyncString1. A shorter string
        /// throws on indexing, and a malformed number throws from Parse.
        /// </summary>
        private void SyncShell1_hp_transform_w_t(string str, SubCharacterShell shell)
        {
            if (shell == null)
            {
                return;
            }
            if (str == null || str.Length <= 0)
            {
                return;
            }
            string[] strArr = str.Split(',');
            int hp = int.Parse(strArr[0]);
            float pX = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            float pY = float.Parse(strArr[2], CultureInfo.InvariantCulture);
            float pZ = float.Parse(strArr[3], CultureInfo.InvariantCulture);
            float rX = float.Parse(strArr[4], CultureInfo.InvariantCulture);
            float rY = float.Parse(strArr[5], CultureInfo.InvariantCulture);
            float rZ = float.Parse(strArr[6], CultureInfo.InvariantCulture);
            int wId = int.Parse(strArr[7]);
            int throwThingId = int.Parse(strArr[8]);
            Vector3 position = new Vector3(pX, pY, pZ);
            Vector3 rotation = new Vector3(rX, rY, rZ);
            shell.ParseSync1(hp, position, rotation,wId,throwThingId);
        }

        /// <summary>
        /// Applies only the move and jump part of input on this instance; aim and attack state come
        /// through strings 1 and 3.
        /// </summary>
        private void SyncShell2_opt_movejump(string str, SubCharacterShell shell)
        {
            if (shell == null)
            {
                return;
            }
            if (str == null || str.Length <= 0)
            {
                return;
            }


            string[] strArr = str.Split(',');

            float vertical = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            float horizontal = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            bool jump = bool.Parse(strArr[2]);
            shell.PerformStateKeyChanged(vertical, horizontal, jump);
        }

        /// <summary>
        /// Field order: 0 left button, 1-3 left ball, 4 right button, 5-7 right ball, 8-19 four
        /// left arm points, 20-31 four right arm points, 32-33 left pose code and time, 34-35 right
        /// pose code and time. Fewer than 36 fields throws.
        /// </summary>
        private void SyncShell3_opt_dragging(string str, SubCharacterShell shell)
        {
            if (shell == null)
            {
                return;
            }
            if (str == null || str.Length <= 0)
            {
                return;
            }

            string[] strArr = str.Split(',');

            bool leftMouse = bool.Parse(strArr[0]);
            float leftBallX = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            float leftBallY = float.Parse(strArr[2], CultureInfo.InvariantCulture);
            float leftBallZ = float.Parse(strArr[3], CultureInfo.InvariantCulture);
            bool rightMouse = bool.Parse(strArr[4]);
            float rightBallX = float.Parse(strArr[5], CultureInfo.InvariantCulture);
            float rightBallY = float.Parse(strArr[6], CultureInfo.InvariantCulture);
            float rightBallZ = float.Parse(strArr[7], CultureInfo.InvariantCulture);
            float leftArm1X = float.Parse(strArr[8], CultureInfo.InvariantCulture);
            float leftArm1Y = float.Parse(strArr[9], CultureInfo.InvariantCulture);
            float leftArm1Z = float.Parse(strArr[10], CultureInfo.InvariantCulture);
            float leftArm2X = float.Parse(strArr[11], CultureInfo.InvariantCulture);
            float leftArm2Y = float.Parse(strArr[12], CultureInfo.InvariantCulture);
            float leftArm2Z = float.Parse(strArr[13], CultureInfo.InvariantCulture);
            float leftArm3X = float.Parse(strArr[14], CultureInfo.InvariantCulture);
            float leftArm3Y = float.Parse(strArr[15], CultureInfo.InvariantCulture);
            float leftArm3Z = float.Parse(strArr[16], CultureInfo.InvariantCulture);
            float leftArm4X = float.Parse(strArr[17], CultureInfo.InvariantCulture);
            float leftArm4Y = float.Parse(strArr[18], CultureInfo.InvariantCulture);
            float leftArm4Z = float.Parse(strArr[19], CultureInfo.InvariantCulture);
            float rightArm1X = float.Parse(strArr[20], CultureInfo.InvariantCulture);
            float rightArm1Y = float.Parse(strArr[21], CultureInfo.InvariantCulture);
            float rightArm1Z = float.Parse(strArr[22], CultureInfo.InvariantCulture);
            float rightArm2X = float.Parse(strArr[23], CultureInfo.InvariantCulture);
            float rightArm2Y = float.Parse(strArr[24], CultureInfo.InvariantCulture);
            float rightArm2Z = float.Parse(strArr[25], CultureInfo.InvariantCulture);
            float rightArm3X = float.Parse(strArr[26], CultureInfo.InvariantCulture);
            float rightArm3Y = float.Parse(strArr[27], CultureInfo.InvariantCulture);
            float rightArm3Z = float.Parse(strArr[28], CultureInfo.InvariantCulture);
            float rightArm4X = float.Parse(strArr[29], CultureInfo.InvariantCulture);
            float rightArm4Y = float.Parse(strArr[30], CultureInfo.InvariantCulture);
            float rightArm4Z = float.Parse(strArr[31], CultureInfo.InvariantCulture);
            byte leftPoseCode = byte.Parse(strArr[32]);
            float leftPoseTime = float.Parse(strArr[33], CultureInfo.InvariantCulture);
            byte rightPoseCode = byte.Parse(strArr[34]);
            float rightPoseTime = float.Parse(strArr[35], CultureInfo.InvariantCulture);
            shell.PerformStateKeyChanged(leftMouse, rightMouse,
                new Vector3(leftBallX, leftBallY, leftBallZ),
                new Vector3(rightBallX, rightBallY, rightBallZ),
                new Vector3(leftArm1X, leftArm1Y, leftArm1Z),
                new Vector3(leftArm2X, leftArm2Y, leftArm2Z),
                new Vector3(leftArm3X, leftArm3Y, leftArm3Z),
                new Vector3(leftArm4X, leftArm4Y, leftArm4Z),
                new Vector3(rightArm1X, rightArm1Y, rightArm1Z),
                new Vector3(rightArm2X, rightArm2Y, rightArm2Z),
                new Vector3(rightArm3X, rightArm3Y, rightArm3Z),
                new Vector3(rightArm4X, rightArm4Y, rightArm4Z),
                leftPoseCode, leftPoseTime, rightPoseCode, rightPoseTime);
        }
        /// <summary>
        /// Reapplies string 1 once, a little over one second after start or after DeleteCharacter
        /// reset the count. With a fixed step of 0.02 that happens on the 51st step, at 1.02
        /// seconds. Setting 11 keeps the count at 10 or more, so it never runs again. If the shell
        /// is still null then, the call does nothing and is not retried.
        /// </summary>
        void FixedUpdate()
        {
            if (timeCount < 10)
            {
                timeCount = timeCount + Time.fixedDeltaTime;
                if (timeCount > 1)
                {
                    timeCount = 11;
                    this.SyncShell1_hp_transform_w_t(this.mainCharacterSyncString1, this.mainCharacter);
                }
            }
        }

        [Command]
        private void CmdC2SCharacterWeaponKey(byte subSiteCode)
        {
            GameManager gameManager = GameScene.GetGameSceneSingleton().gameManager;
            if (gameManager == null || gameManager.GetGameStatus() != GameManager.GAME_STATUS_RUNNING)
            {
                return;
            }
            if (this.mainCharacter == null)
            {
                return;
            }
            Transform t = this.mainCharacter.GetCharacterTransform();
            // A throwable weapon held: the key throws it and every client plays the throw sound.
            // Otherwise the key picks up the nearest weapon, or drops the held one if none is
            // near.
            if (this.mainCharacter.IsCurrentThrowWeaponOn())
            {
                this.mainCharacter.ThrowWeapon();
                NoticeAllClientPlayThrowSound();
            }
            else
            {
                GameScene gs = GameScene.GetGameSceneSingleton();
                BaseWeapon weapon = gs.gameManager.GetNearestWeapon(t.position);
                if (weapon != null)
                {
                    // The picked weapon gets status 3. SetupWeapon returns the id of a weapon it
                    // replaced, above 0 only when one was replaced.
                    weapon.status = 3;
                    int removedId = this.mainCharacter.SetupWeapon(weapon);
                    if (removedId > 0)
                    {
                        weapon = gs.gameManager.GetWeaponById(removedId);
                        // The replaced weapon gets status 5 if it is throwable, otherwise 1; the
                        // drop branch below uses the same rule.
                        if (weapon is ThrowWeapon)
                        {
                            weapon.status = 5;
                        }
                        else
                        {
                            weapon.status = 1;
                        }
                    }
                }
                else
                {
                    int removedId = this.mainCharacter.RemoveWeapon();
                    if (removedId > 0)
                    {
                        weapon = gs.gameManager.GetWeaponById(removedId);
                        if (weapon is ThrowWeapon)
                        {
                            weapon.status = 5;
                        }
                        else
                        {
                            weapon.status = 1;
                        }
                    }
                }
            }
            // The held weapon ids are part of string 1, so it is rebuilt after any change. Then
            // the game manager refreshes its own weapon sync data.
            this.mainCharacterSyncString1 = this.mainCharacter.GetSyncString1();
            GameScene.GetGameSceneSingleton().gameManager.RefreshWeaponSyncStr();
        }

        /// <summary>
        /// Releases the shell on every instance. Only the server returns the site to the pool, so
        /// it can be handed out again.
        /// </summary>
        public override void OnNetworkDestroy()
        {
            if (this.mainCharacter != null)
            {
                this.mainCharacter.Release();
                this.mainCharacter = null;
            }
            if (isServer && GameScene.GetGameSceneSingleton()!=null && GameScene.GetGameSceneSingleton().gameManager != null)
            {
                GameScene.GetGameSceneSingleton().gameManager.GiveBackPlayerSite(this.siteCode);
            }
            
            base.OnNetworkDestroy();
        }

        public override void OnStartAuthority()
        {
            base.OnStartAuthority();
        }

        public override void OnStopAuthority()
        {
            base.OnStopAuthority();
        }
        /// <summary>
        /// Only the server may call a ClientRpc, so clients leave here.
        /// </summary>
        private void NoticeAllClientPlayThrowSound()
        {
            if (!this.isServer)
            {
                return;
            }
            RpcServerToClientSyncThrowSoundFunc();
        }
        [ClientRpc]
        public void RpcServerToClientSyncThrowSoundFunc()
        {
            if (this.mainCharacter != null)
            {
                this.mainCharacter.PlayThrowSound();
            }
        }

        /// <summary>
        /// Destroys the character's GameObject and clears strings 1 to 3 and the shell, which
        /// ReInitCharacter needs first. Resetting timeCount arms the delayed reapply in FixedUpdate
        /// again. Strings 4 and 99 keep their values.
        /// </summary>
        public void DeleteCharacter()
        {
            if (this.mainCharacter == null)
            {
                return;
            }
            MixedCharacter mc = this.mainCharacter.GetCharacter();
            if (mc != null)
            {
                GameObject.DestroyObject(mc.gameObject);
            }
            this.mainCharacter = null;
            this.mainCharacterSyncString1 = null;
            this.mainCharacterSyncString2 = null;
            this.mainCharacterSyncString3 = null;
            this.timeCount = 0;
        }

        /// <summary>
        /// Server only, and only after DeleteCharacter: a non-null string 1 or a live shell means
        /// the character still exists. It draws new character codes and writes a fresh start string
        /// for the same site.
        /// </summary>
        public void ReInitCharacter()
        {
            if (!this.isServer)
            {
                return;
            }
            if (this.mainCharacterSyncString1 != null)
            {
                return;
            }
            if (this.mainCharacter != null)
            {
                return;
            }
            this.AssignSubCharacterCodes();
            GameScene gs = GameScene.GetGameSceneSingleton();

            this.mainCharacterSyncString1 = this.GetSyncString1_ForInit(gs.gameManager.GetStartPositionForSiteCode(this.siteCode), 0, 0);
            // Time plus a random number makes the value differ from the last one, so the SyncVar
            // sends again and its hook fires on clients.
            this.mainCharacterSyncString99 = System.DateTime.Now.ToString() + UnityEngine.Random.Range(1, 10000);
        }
        /// <summary>
        /// Builds the character only when string 1 is present and no shell exists, so a repeated
        /// hook call cannot create a second character.
        /// </summary>
        private void ReInitCharacter_ScoreClient()
        {
            if (this.mainCharacterSyncString1 == null)
            {
                return;
            }
            if (this.mainCharacter != null)
            {
                return;
            }
            this.InitGamePlayer();
        }
    }
}
