/*
 * Wraps one MixedCharacter body as a network-driven avatar. It builds the body at a pose parsed
 * from a sync string, applies remote snapshots through ParseSync1, ParseSync4 and the
 * PerformStateKeyChanged overloads, and writes its own state back out with GetSyncString1 and
 * GetSyncString3. When CreateController attaches a KeyProcessor, local input arrives through the
 * listener callbacks and is passed to the GamePlayerDelegator tagged with siteCode, but only once
 * firstSync1 is set. Hurtable hp changes are reported the same way. Release detaches the listeners
 * it set and destroys the body.
 */
using System;
using System.Globalization;
using UnityEngine;
using DraroNor.Core.Character;
using DraroNor.Core.Weapon;

namespace DraroNor.Core
{
    //a bare environment without game logic & key-reactant
    //can only move around, and be influenced by state setter
    //thus it can simulate a client and be manipulated by network data
    public class SubCharacterShell : KeyProcessorListener, MCharacterListener, HurtableListener
    {
        /// <summary>
        /// Indexed by siteCode - 1, so site codes 1 to 4 pick entries 0 to 3; a site code of 0 or
        /// above 4 throws in the constructor.
        /// </summary>
        public static readonly Color[] PlayerColors =
        {
            new Color(9f / 255f, 95f / 255f, 167f / 255f),
            new Color(120f / 255f, 33f / 255f, 33f / 255f),
            new Color(80f / 255f, 167f / 255f, 9f / 255f),
            new Color(203f / 255f, 119f / 255f, 30f / 255f)
        };

        private MixedCharacter character;
        private GamePlayerDelegator gpDelegator;

        /// <summary>
        /// Player slot; it is given to the body and its Hurtable and tags every callback sent to
        /// gpDelegator.
        /// </summary>
        private byte siteCode;

        /// <summary>
        /// Id of the held weapon as this shell last set it, 0 for none; ParseSync1 compares each
        /// incoming id against it to decide whether to change weapons.
        /// </summary>
        private int weaponId;
        /// <summary>
        /// Written as the last field of GetSyncString1; nothing in this class assigns it.
        /// </summary>
        protected int throwThingId;
        /// <summary>
        /// Cached hp, refreshed by ParseSync1 and OnHpChanged and written by GetSyncString1;
        /// GetHealth reads the Hurtable instead.
        /// </summary>
        private int hp;

        /// <summary>
        /// Stays false until the first ParseSync1 or ForceSetFirstSync1, and while false local key
        /// input is not passed to gpDelegator.
        /// </summary>
        private bool firstSync1;
        /// <summary>
        /// Copied from PlayerSetting at construction; when true, a pose stored by ParseSync1 is
        /// never snapped onto the body.
        /// </summary>
        private bool ignoreForceSync;
        /// <summary>
        /// Set by ParseSync1 together with Sync1Pos and Syuc1Rot; the next Move that returns true
        /// in PerformStateKeyChanged consumes it.
        /// </summary>
        private bool PreSync1;
        private Vector3 Sync1Pos;
        private Vector3 Syuc1Rot;

        /// <summary>
        /// str1 is a comma-separated pose string; fields 1 to 6 are position x,y,z and euler x,y,z,
        /// and field 0 is skipped. Fewer than seven fields throws. Floats are read in the invariant
        /// culture, as they are written.
        /// </summary>
        public SubCharacterShell(CharacterConfig characterCfg, byte siteCode, GamePlayerDelegator gpDelegator,
            string str1)
        {
            var settings = PlayerSetting.GetSettings();
            ignoreForceSync = settings.ignoreForceSync;

            this.siteCode = siteCode;

            this.gpDelegator = gpDelegator;

            //init physical info
            var strings = str1.Split(',');

            // Example: "7,1.5,0,-2,0,90,0" places the body at (1.5, 0, -2) turned 90 degrees about
            // y; the leading field, where GetSyncString1 puts hp, is ignored.
            float x = float.Parse(strings[1], CultureInfo.InvariantCulture);
            float y = float.Parse(strings[2], CultureInfo.InvariantCulture);
            float z = float.Parse(strings[3], CultureInfo.InvariantCulture);
            float rx = float.Parse(strings[4], CultureInfo.InvariantCulture);
            float ry = float.Parse(strings[5], CultureInfo.InvariantCulture);
            float rz = float.Parse(strings[6], CultureInfo.InvariantCulture);

            //init character body
            character = MixedCharacterFactory.BuildMixedCharacter(characterCfg.beltPath,
                characterCfg.color, PlayerColors[siteCode - 1], characterCfg.hatPath, characterCfg.backPath);

            character.transform.localPosition = new Vector3(x, y, z);
            character.transform.localEulerAngles = new Vector3(rx, ry, rz);
            // Init receives this shell as the body's listener, so the body's callbacks land here.
            character.Init(siteCode, this);

            // The shell registers as the Hurtable's listener so damage reaches OnHpChanged, and
            // seeds the cached hp from the Hurtable's starting value.
            Hurtable hurtable = character.gameObject.GetComponent<Hurtable>();
            hurtable.playerCode = siteCode;
            hurtable.htListener = this;
            hp = (int) hurtable.hp;
        }

        public void ForceSetFirstSync1(bool f)
        {
            firstSync1 = f;
        }

        public MixedCharacter GetCharacter()
        {
            return character;
        }

        public int GetHealth()
        {
            if (character == null) return 0;
            // Reads live hp from the Hurtable, which can differ from the cached hp field between
            // events; returns 0 once released.
            Hurtable ht = character.gameObject.GetComponent<Hurtable>();
            return (int) ht.hp;
        }

        //stop all move
        public void ForceStop()
        {
            // Lowers both arms and issues a zero move so the body stands still; does nothing after
            // Release.
            if (character != null)
            {
                character.NotBrandishWeapons();
                character.Move(0f, 0f, false);
            }
        }

        public void SetUseNavMesh(bool use)
        {
            if (character != null)
                character.SetUseNavMesh(use);
        }

        public void PlayThrowSound()
        {
            if (character != null)
                character.PlayThrowSound();
        }

        public int GetControllerCode()
        {
            // -1 means no controller: the body is gone or CreateController never attached a
            // KeyProcessor.
            if (character == null || character.gameObject == null)
                return -1;
            KeyProcessor keyProc = character.gameObject.GetComponent<KeyProcessor>();
            if (keyProc == null)
                return -1;
            return keyProc.GetControllerCode();
        }

        //create key processor to make it player controlled
        public void CreateController(int controllerCode)
        {
            // Only controller codes 1 to 4 are accepted; any other code leaves the shell with no
            // input source.
            if (controllerCode <= 0 || controllerCode > 4)
                return;
            var keyProc = character.gameObject.AddComponent<KeyProcessor>();
            // The processor reports input back to this shell through the KeyProcessorListener
            // callbacks.
            keyProc.Init(controllerCode, this);
        }

        public void ParseSync4(Vector3 p, bool navMoving)
        {
            character.SetNavMoveParam(p, navMoving);
        }

        public void ParseSync1(int hp, Vector3 p, Vector3 r, int wid, int tid)
        {
            // The remote hp overwrites both the cache and the Hurtable, so remote state wins over
            // local damage.
            this.hp = hp;

            Hurtable hurtable = character.gameObject.GetComponent<Hurtable>();
            hurtable.hp = hp;


            // The pose is only stored here; it is applied on the next Move that returns true in
            // PerformStateKeyChanged, not at once.
            Sync1Pos = p;
            Syuc1Rot = r;
            PreSync1 = true;

            // Example: holding a ThrowWeapon with id 12 and receiving wid 0 throws it; receiving
            // wid 0 while holding any other weapon, or any new nonzero id, equips the weapon found
            // for wid, or none if the lookup returns null, which also resets weaponId to 0.
            if (weaponId != wid)
            {
                var original =
                    GameScene.GetGameSceneSingleton().gameManager.GetWeaponById(weaponId);

                if (wid == 0 && original != null && original is DraroNor.Core.Weapon.ThrowWeapon)
                {
                    ThrowWeapon();
                }
                else
                {
                    var newOne = GameScene.GetGameSceneSingleton().gameManager.GetWeaponById(wid);
                    if (newOne != null) newOne.status = 1;
                    SetupWeapon(newOne);
                }
            }

            // Runs on every sync that carries hp at or below 0, not only on the change into that
            // range.
            if (this.hp <= 0)
            {
                character.ToBeDying();
            }

            if (!firstSync1)
            {
                // From here on, local key input is passed to gpDelegator.
                firstSync1 = true;
            }
        }

        public int SetupWeapon(BaseWeapon weapon)
        {
            if (character == null)
                return 0;

            if (weapon != null)
            {
                weaponId = weapon.identifier;
            }
            else
            {
                weaponId = 0;
            }

            // Returns whatever the body's SetupWeapon returns; 0 when there is no body.
            return character.SetupWeapon(weapon);
        }

        public int ThrowWeapon()
        {
            if (character == null)
                return 0;


            // A positive id means the body released a weapon; 0 or less leaves weaponId as it was
            // and adds no force.
            int throwId = character.ThrowWeapon();

            Transform pTrans = GetCharacterTransform();
            if (throwId > 0 && pTrans != null)
            {
                var w =
                    GameScene.GetGameSceneSingleton().gameManager.GetWeaponById(throwId);
                w.status = 5;
                // The throw direction is forward tilted upward, then scaled to 620. Example:
                // forward (0,0,1) gives (0,0.23,1), length about 1.026, so a force of about
                // (0,139,604).
                w.draggingPoint.AddForce(
                    (pTrans.forward + new Vector3(0, 0.23f, 0)).normalized * 620.0f);

                weaponId = 0;
            }

            return throwId;
        }

        public bool HasWeapon()
        {
            if (character == null)
                return false;
            return character.HasWeapon();
        }


        public bool IsCurrentThrowWeaponOn()
        {
            if (character == null || character.upperPart == null)
                return false;
            return character.upperPart.IsCurrentThrowWeaponOn();
        }

        public int RemoveWeapon()
        {
            if (character == null)
                return 0;
            // Cleared before detaching, so a later ParseSync1 with wid 0 sees no change and takes
            // no weapon action.
            weaponId = 0;
            return character.SetupWeapon(null);
        }

        public Transform GetCharacterTransform()
        {
            if (character == null)
                return null;
            return character.transform;
        }

        public void OnHpChanged(int hp)
        {
            // Caches hp, updates the emoji display if present, and reports the change to the
            // delegator tagged with siteCode.
            this.hp = hp;

            if (character != null && character.emojis != null)
            {
                character.emojis.OnHpChanged(hp);
            }

            if (gpDelegator != null)
            {
                gpDelegator.OnHpChanged(siteCode, hp);
            }
        }

        public void OnStateKeyChanged(float mouseX, float mouseY, bool leftMouse, bool rightMouse,
            float vertical, float horizontal, bool jump)
        {
            // Dropped until firstSync1, so no input is sent before the shell has taken its first
            // remote state.
            if (gpDelegator != null && firstSync1)
            {
                gpDelegator.OnStateKeyChanged(mouseX, mouseY, leftMouse, rightMouse, vertical, horizontal, jump,
                    siteCode);
            }
        }

        public void OnWeaponKeyPressed()
        {
            if (gpDelegator != null && firstSync1)
                gpDelegator.OnWeaponKeyPressed(siteCode);
        }

        public void PerformStateKeyChanged(float vertical, float horizontal, bool jump)
        {
            // The snap only happens when Move returns true; on false, PreSync1 stays set and the
            // stored pose waits for a later move.
            if (character.Move(vertical, horizontal, jump))
            {
                if (PreSync1 && !ignoreForceSync)
                {
                    character.transform.position = Sync1Pos;
                    character.transform.eulerAngles = Syuc1Rot;
                }

                // Cleared, so later moves don't snap back to this pose until a new one arrives.
                PreSync1 = false;
            }
        }


        /// <summary>
        /// Applies remote arm state: with either button held, the dragging targets, joint angles
        /// and anim poses are all forced; otherwise the arms are lowered and only the anim poses
        /// are set.
        /// </summary>
        public void PerformStateKeyChanged(bool leftMouse, bool rightMouse, Vector3 leftBallP, Vector3 rightBallP,
            Vector3 leftArm1, Vector3 leftArm2, Vector3 leftArm3, Vector3 leftArm4, Vector3 rightArm1, Vector3 rightArm2,
            Vector3 rightArm3, Vector3 rightArm4, byte leftPoseCode, float leftPoseTime, byte rightPoseCode,
            float rightPoseTime)
        {
            if (rightMouse || leftMouse)
            {
                character.upperPart.ForceSetDraggingStuff(leftMouse, leftBallP, rightMouse, rightBallP, leftArm1,
                    leftArm2, leftArm3, leftArm4, rightArm1, rightArm2, rightArm3, rightArm4, character, leftPoseCode,
                    leftPoseTime, rightPoseCode, rightPoseTime);
                character.upperPart.ForceSetDraggingAnimPose(leftPoseCode, leftPoseTime, rightPoseCode, rightPoseTime);
            }
            else
            {
                character.NotBrandishWeapons();
                character.upperPart.ForceSetDraggingAnimPose(leftPoseCode, leftPoseTime, rightPoseCode, rightPoseTime);
            }
        }

        /// <summary>
        /// Drives the arms from mouse deltas and button flags rather than from forced joint angles.
        /// </summary>
        public void PerformStateKeyChanged(float mouseX, float mouseY, bool leftMouse, bool rightMouse)
        {
            if (rightMouse || leftMouse)
            {
                character.BrandishWeapons(mouseX, mouseY, leftMouse, rightMouse);
            }
            else
            {
                character.NotBrandishWeapons();
            }
        }

        /// <summary>
        /// Field order must match what ParseSync1's caller and the constructor read: hp, px,py,pz,
        /// rx,ry,rz, weaponId, throwThingId. Floats are written in the invariant culture, so a decimal
        /// comma never adds a field.
        /// </summary>
        public string GetSyncString1()
        {
            // World position and rotation are written, while the constructor applies parsed values
            // as local ones.
            var p = character.transform.position;
            var r = character.transform.rotation.eulerAngles;
            return hp + "," + p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture) + "," + p.z.ToString(CultureInfo.InvariantCulture)
                   + "," + r.x.ToString(CultureInfo.InvariantCulture) + "," + r.y.ToString(CultureInfo.InvariantCulture) + "," + r.z.ToString(CultureInfo.InvariantCulture)
                   + "," + weaponId + "," + throwThingId;
        }

        public string GetSyncString3()
        {
            // Produces 36 fields: left drag flag, left target xyz, right drag flag, right target
            // xyz, twelve left-arm angles (shoulder, upper arm, elbow, lower arm, each x,y,z),
            // twelve right-arm angles, then left pose code and time and right pose code and time.
            // The drag flags come from bool.ToString as True or False.
            var leftDrag = character.upperPart.isDraggingArmLeft;
            var rightDrag = character.upperPart.isDraggingArmRight;

            var leftTarget = character.upperPart.draggingBallPositionLeft;
            var rightTarget = character.upperPart.draggingBallPositionRight;

            var eul = character.upperPart.shoulderLeft.transform.localEulerAngles;
            var eul2 = character.upperPart.upperArmLeft.transform.localEulerAngles;
            var eul3 = character.upperPart.elbowLeft.transform.localEulerAngles;
            var eul4 = character.upperPart.lowerArmLeft.transform.localEulerAngles;

            string str1 =
                eul.x.ToString(CultureInfo.InvariantCulture) + "," + eul.y.ToString(CultureInfo.InvariantCulture) + "," + eul.z.ToString(CultureInfo.InvariantCulture) + "," +
                eul2.x.ToString(CultureInfo.InvariantCulture) + "," + eul2.y.ToString(CultureInfo.InvariantCulture) + "," + eul2.z.ToString(CultureInfo.InvariantCulture) + "," +
                eul3.x.ToString(CultureInfo.InvariantCulture) + "," + eul3.y.ToString(CultureInfo.InvariantCulture) + "," + eul3.z.ToString(CultureInfo.InvariantCulture) + "," +
                eul4.x.ToString(CultureInfo.InvariantCulture) + "," + eul4.y.ToString(CultureInfo.InvariantCulture) + "," + eul4.z.ToString(CultureInfo.InvariantCulture);

            eul = character.upperPart.shoulderRight.transform.localEulerAngles;
            eul2 = character.upperPart.upperArmRight.transform.localEulerAngles;
            eul3 = character.upperPart.elbowRight.transform.localEulerAngles;
            eul4 = character.upperPart.lowerArmRight.transform.localEulerAngles;

            string str2 =
                eul.x.ToString(CultureInfo.InvariantCulture) + "," + eul.y.ToString(CultureInfo.InvariantCulture) + "," + eul.z.ToString(CultureInfo.InvariantCulture) + "," +
                eul2.x.ToString(CultureInfo.InvariantCulture) + "," + eul2.y.ToString(CultureInfo.InvariantCulture) + "," + eul2.z.ToString(CultureInfo.InvariantCulture) + "," +
                eul3.x.ToString(CultureInfo.InvariantCulture) + "," + eul3.y.ToString(CultureInfo.InvariantCulture) + "," + eul3.z.ToString(CultureInfo.InvariantCulture) + "," +
                eul4.x.ToString(CultureInfo.InvariantCulture) + "," + eul4.y.ToString(CultureInfo.InvariantCulture) + "," + eul4.z.ToString(CultureInfo.InvariantCulture);

            var re = leftDrag + "," + leftTarget.x.ToString(CultureInfo.InvariantCulture) + "," + leftTarget.y.ToString(CultureInfo.InvariantCulture) + "," +
                     leftTarget.z.ToString(CultureInfo.InvariantCulture) + "," + rightDrag + "," + rightTarget.x.ToString(CultureInfo.InvariantCulture) + "," +
                     rightTarget.y.ToString(CultureInfo.InvariantCulture) + "," + rightTarget.z.ToString(CultureInfo.InvariantCulture) + "," + str1 + "," + str2;


            SingleRightArmPoseSet leftPoseSet = character.upperPart.currentLeftAnimPose;
            SingleRightArmPoseSet rightPoseSet = character.upperPart.currentRightAnimPose;

            // A missing pose set is written as code 0 and time 0, so the field count stays fixed.
            var leftPoseStr = "0,0";
            if (leftPoseSet != null)
                leftPoseStr = leftPoseSet.code + "," + leftPoseSet.currentAnimTime.ToString(CultureInfo.InvariantCulture);
            var rightPoseStr = "0,0";
            if (rightPoseSet != null)
                rightPoseStr = rightPoseSet.code + "," + rightPoseSet.currentAnimTime.ToString(CultureInfo.InvariantCulture);


            re += "," + leftPoseStr + "," + rightPoseStr;

            return re;
        }

        public bool DoesHaveWeapon()
        {
            if (character == null)
                return false;
            return character.HasWeapon();
        }

        public bool DoesHaveOffHandWeapon()
        {
            if (character == null)
                return false;
            return character.HasOffHandWeapon();
        }

        public void Release()
        {
            if (character != null)
            {
                // Unity's Destroy takes effect at the end of the frame, so the listeners are
                // detached first to stop the still-live components from calling back into this
                // shell.
                KeyProcessor keyProc = character.gameObject.GetComponent<KeyProcessor>();
                if (keyProc != null)
                {
                    keyProc.SetKeyProcessListener(null);
                }

                character.listener = null;

                Hurtable hurtable = character.gameObject.GetComponent<Hurtable>();
                if (hurtable != null)
                {
                    hurtable.htListener = null;
                }

                UnityEngine.GameObject.Destroy(character.gameObject);

                // After this the null-checked methods return defaults; ParseSync1, ParseSync4, the
                // PerformStateKeyChanged overloads and the sync string getters do not check and
                // must not be called.
                character = null;
            }

            gpDelegator = null;
        }
    }
}
