/*
 * Drives one player's body. Init puts the body on a physics layer chosen from the player code and
 * wires up the upper part. Move and SetNavMoveParam only record input, and FixedUpdate turns that
 * recorded state into CharacterController motion with jump and gravity. FixedUpdate also steers a
 * NavMeshAgent when navigation is on and feeds the lower-body animator. A status byte goes from
 * normal to dying through ToBeDying, then to dead after half a second of fixed steps, when a
 * particle is spawned and the object deactivated. Weapon and flashing calls pass through to the
 * upper part, and sound calls scale volume by the effect setting out of 100.
 */
using DraroNor.Core.Weapon;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace DraroNor.Core.Character {

    public class MixedCharacter : MonoBehaviour
    {
        // movement config
        public CharacterController characterController;
        public Animator lowPartAnimator;
        public MixedEmojis emojis;
        public GameObject mixedRoot;

        public MixedCharacterUpperPart upperPart;

        /// <summary>
        /// x multiplies the input direction into horizontal speed; y is the starting upward speed
        /// of a jump, and a value of zero or less turns jumping off in Move.
        /// </summary>
        public Vector2 movementSpeed;
        public float gravity;
        /// <summary>
        /// x and z hold the latest input from Move and are zeroed under navigation; y carries
        /// vertical speed across fixed steps, raised by a jump and lowered by gravity in
        /// FixedUpdate.
        /// </summary>
        private Vector3 movementDirection;
        /// <summary>
        /// Set once by Init; Move, FixedUpdate and UpdateAnimator do nothing until then, and a
        /// second Init call returns before changing anything.
        /// </summary>
        private bool inited = false;

        /// <summary>
        /// Animator parameter names for the lower-body controller; they must match the parameters
        /// defined on that controller or the Set calls have no effect.
        /// </summary>
        static public readonly string ANIM_PARAM_IS_MOVING_AS_VAR = "is.moving.as.var";
        static public readonly string ANIM_PARAM_IS_ON_GROUND = "is.on.ground";
        static public readonly string ANIM_PARAM_JUMP_STYLE = "jump.style";

        /// <summary>
        /// Set by Init and passed on to the upper part; only codes 1 to 6 have their own layer.
        /// </summary>
        public byte playerCode { get; private set; }

        /// <summary>
        /// Physics layers for players 1 to 6; GetMixedCharacterLayerByPlayerCode maps code n to
        /// layer 8 + n.
        /// </summary>
        static public int LAYER_MIXED_CHARACTER_1 = 9;
        static public int LAYER_MIXED_CHARACTER_2 = 10;
        static public int LAYER_MIXED_CHARACTER_3 = 11;
        static public int LAYER_MIXED_CHARACTER_4 = 12;
        static public int LAYER_MIXED_CHARACTER_5 = 13;
        static public int LAYER_MIXED_CHARACTER_6 = 14;


        /// <summary>
        /// Status runs NORMAL (0) to DYING (1) through ToBeDying, then DEAD (2) from FixedUpdate
        /// after 0.5 s; SetCharacterStatus can write any value directly.
        /// </summary>
        static public byte CHARACTER_STATUS_DYING = 1;

        static public byte CHARACTER_STATUS_DEAD = 2;

        static public byte CHARACTER_STATUS_NORMAL = 0;

        private byte characterStatus = CHARACTER_STATUS_NORMAL;

        /// <summary>
        /// Seconds spent dying, summed from fixedDeltaTime; at a 0.02 s fixed step the 0.5 s
        /// threshold is reached on the 25th step.
        /// </summary>
        private float dyingTimeCount = 0;
        public AudioSource sound;
        public AudioClip deadSound;
        public AudioClip throwSound;

        public GameObject deadParticle;
        // 作文用體
        public AudioClip atkHeiSound;// 作文用體音效

        public AudioSource leftWeaponSuiSound;
        public AudioSource rightWeaponSuiSound;

        /// <summary>
        /// Hat and back items attached by SetupCustomizesWhenCompose; Init loops over this list, so
        /// it has to be set before Init runs.
        /// </summary>
        private List<MixedCharacterCustomizeItem> customizes;

        /// <summary>
        /// True only for the fixed step in which the body left the ground, which is when
        /// UpdateAnimator picks a new jump style.
        /// </summary>
        private bool needReStyleJumpPose;

        public void PlayLeftWeaponSuiSound()
        {
            // A clip that is already playing is left alone, so repeated calls during a swing do
            // not restart it; the left source sounds only when the upper part holds an off-hand
            // weapon.
            if (leftWeaponSuiSound != null && !leftWeaponSuiSound.isPlaying)
            {
                if (HasOffHandWeapon())
                {
                    var settings = PlayerSetting.GetSettings();
                    // effectSound is read as a percentage, so a setting of 80 gives a volume of
                    // 0.8.
                    var effectVolume = settings.effectSound/100f;
                    leftWeaponSuiSound.volume = effectVolume;
                    leftWeaponSuiSound.Play();
                }
            }
        }

        public void PlayRightWeaponSuiSound()
        {
            if (rightWeaponSuiSound != null && !rightWeaponSuiSound.isPlaying)
            {
                // The right source goes with the main weapon, tested through HasWeapon.
                if (HasWeapon())
                {
                    var settings = PlayerSetting.GetSettings();
                    var effectVolume = settings.effectSound / 100f;
                    rightWeaponSuiSound.volume = effectVolume;
                    rightWeaponSuiSound.Play();
                }
            }
        }

        public void PlayAtkHeiSound()
        {
            // 已經在播或為空直接回傳不重複
            if (sound == null || sound.isPlaying)
            {
                return;
            }
            sound.clip = atkHeiSound;
            var settings = PlayerSetting.GetSettings();
            var effectVolume = settings.effectSound / 100f;
            sound.volume = effectVolume;
            sound.Play();
        }

        public void ToBeDying()
        {
            // Only a normal character can start dying, so hits while dying or dead do not restart
            // the timer or the death sound.
            if (characterStatus != CHARACTER_STATUS_NORMAL) return;
            NotBrandishWeapons();
            characterStatus = CHARACTER_STATUS_DYING;
            SetupWeapon(null);
            dyingTimeCount = 0;
            // Unlike PlayAtkHeiSound, the death clip interrupts whatever is playing on the shared
            // source.
            sound.Stop();
            sound.clip = deadSound;
            var settings = PlayerSetting.GetSettings();
            var effectVolume = settings.effectSound / 100f;
            sound.volume = effectVolume;
            sound.Play();
        }

        public void PlayThrowSound()
        {
            // Once dying has begun, throw sounds are dropped so they cannot cut off the death
            // clip; otherwise any playing clip is stopped and replaced.
            if (characterStatus == CHARACTER_STATUS_DYING ||
                characterStatus == CHARACTER_STATUS_DEAD) return;
            sound.Stop();
            sound.clip = throwSound;
            var settings = PlayerSetting.GetSettings();
            var effectVolume = settings.effectSound / 100f;
            sound.volume = effectVolume;
            sound.Play();
        }

        public void FlashingBody()
        {
            if (upperPart != null)
            {
                upperPart.FlashingBody();
            }
        }

        /// <summary>
        /// Any other code, including 0 and anything above 6, falls through to layer 0. For example,
        /// code 3 returns LAYER_MIXED_CHARACTER_3, which is 11.
        /// </summary>
        public static int GetMixedCharacterLayerByPlayerCode(byte playerCode)
        {
            int layer = 0;
            if (playerCode == 1)
            {
                layer = LAYER_MIXED_CHARACTER_1;
            }
            if (playerCode == 2)
            {
                layer = LAYER_MIXED_CHARACTER_2;
            }
            if (playerCode == 3)
            {
                layer = LAYER_MIXED_CHARACTER_3;
            }
            if (playerCode == 4)
            {
                layer = LAYER_MIXED_CHARACTER_4;
            }
            if (playerCode == 5)
            {
                layer = LAYER_MIXED_CHARACTER_5;
            }
            if (playerCode == 6)
            {
                layer = LAYER_MIXED_CHARACTER_6;
            }
            return layer;
        }

        /// <summary>
        /// Each item is reparented under the upper part's root body at its stored local position
        /// and rotation. Any Joint on the item is connected to that body so the item follows the
        /// torso physics.
        /// </summary>
        public void SetupCustomizesWhenCompose(List<MixedCharacterCustomizeItem> customizes)
        {
            this.customizes = customizes;
            foreach(var item in customizes)
            {
                item.transform.parent = upperPart.upperRoot.transform;
                item.transform.localPosition = item.setupPosition;
                item.transform.localEulerAngles = item.setupRotation;

                var joint = item.GetComponent<Joint>();
                if (joint != null)
                {
                    joint.connectedBody = upperPart.upperRoot;
                }
            }
        }

        /// <summary>
        /// When true, Move ignores the input direction and FixedUpdate steers the NavMeshAgent
        /// toward navTarget instead.
        /// </summary>
        public bool useNavMesh;

        private NavMeshAgent navAgent;

        /// <summary>
        /// Toggles the agent; when turning navigation off the obstacle is enabled so other agents
        /// route around this body, and turning it on disables it so the agent does not avoid itself.
        /// </summary>
        public void SetUseNavMesh(bool use)
        {
            useNavMesh = use;
            // The agent is looked up again on every call; navMeshOb has to be assigned already,
            // because both branches toggle it.
            navAgent = GetComponent<NavMeshAgent>();
            navAgent.enabled = use;
            if (!use)
            {
                navMeshOb.enabled = true;
            }
            else
            {
                navMeshOb.enabled = false;
            }
        }

        /// <summary>
        /// Destination from SetNavMoveParam; FixedUpdate also turns the body to face it.
        /// </summary>
        public Vector3 navTarget;

        /// <summary>
        /// Whether the agent should be walking; it also counts as moving for the animator.
        /// </summary>
        public bool isNavMoving = false;

        public NavMeshObstacle navMeshOb;

        public bool HasWeapon()
        {
            // Without an upper part the character counts as unarmed.
            if (upperPart == null) return false;
            return upperPart.HasWeapon();
        }

        public bool HasOffHandWeapon()
        {
            if (upperPart == null) return false;
            return upperPart.HasOffHandsWeapon();
        }

        /// <summary>
        /// The layer is applied to mixedRoot and passed with this character to upperPart.Init. For
        /// example, playerCode 2 puts mixedRoot on layer 10.
        /// </summary>
        public void Init(byte playerCode, MCharacterListener listener)
        {
            if (inited)
            {
                return;
            }

            if (emojis != null)
            {
                emojis.InitFace();
            }

            int layer = GetMixedCharacterLayerByPlayerCode(playerCode);

            mixedRoot.layer = layer;

            foreach (var item in customizes) {
                if (item.mixedPhysicalPart != null)
                {
                    // doing this in prefab.
                }
            }

            this.playerCode = playerCode;

            inited = true;

            // Leftover direction is cleared so FixedUpdate starts from rest.
            movementDirection = Vector3.zero;

            upperPart.Init(layer, this, playerCode);



            this.listener = listener;
        }

        public MCharacterListener listener = null;

        /// <summary>
        /// Writes the status directly, skipping ToBeDying's weapon and sound handling; setting
        /// DYING this way does not reset dyingTimeCount.
        /// </summary>
        public void SetCharacterStatus(byte s)
        {
            characterStatus = s;
        }

        public byte GetCharacterStatus()
        {
            return characterStatus;
        }

        public int SetupWeapon(BaseWeapon weapon)
        {
            return upperPart.SetupWeapon(weapon);
        }

        public int ThrowWeapon()
        {
            return upperPart.ThrowWeapon();
        }

        public void BrandishWeapons(float mouseX, float mouseY, bool leftMouse, bool rightMouse)
        {
            upperPart.BrandishWeapons(this, mouseX, mouseY, leftMouse, rightMouse);
        }

        public void NotBrandishWeapons()
        {
            upperPart.NotBrandishWeapons();
        }

        /// <summary>
        /// Only records input; the motion itself happens in the next FixedUpdate. x and z are
        /// stored even while airborne, so input still steers in the air, and a false return means
        /// no jump could start.
        /// </summary>
        public bool Move(float vertical, float horizontal, bool jump)
        {
            if (!inited)
            {
                return false;
            }

            if (useNavMesh)
            {
                movementDirection.x = 0;
                movementDirection.z = 0;
            }
            else
            {
                movementDirection.x = horizontal;
                movementDirection.z = vertical;
            }

            // Jumps can start only from the ground.
            if (!characterController.isGrounded)
            {
                return false;
            }
            // A jump speed of zero or less disables jumping entirely.
            if (movementSpeed.y <= 0)
            {
                jump = false;
            }
            if (jump)
            {
                // The agent stays off while airborne; FixedUpdate turns it back on when the body
                // lands with navigation on.
                if (navAgent != null)
                {
                    navAgent.enabled = false;
                }
                // For example, with movementSpeed.y at 6 the body leaves at 6 units per second
                // upward, and each fixed step then subtracts gravity times fixedDeltaTime.
                movementDirection.y = movementSpeed.y;
            }
            else if (characterController.isGrounded)
            {
            }

            return true;
        }

        /// <summary>
        /// Ignored unless navigation is on, so the target and the moving flag keep their last
        /// values while input drives the body.
        /// </summary>
        public void SetNavMoveParam(UnityEngine.Vector3 p, bool m)
        {
            if (!useNavMesh)
            {
                return;
            }
            isNavMoving = m;
            navTarget = p;
        }
        

        void FixedUpdate()
        {
            if (!inited) return;

            if (characterStatus == CHARACTER_STATUS_DEAD) return;

            // While dying the body does not move. At 0.5 s it becomes dead, a particle is spawned
            // 1.234 units above it, and the object is deactivated, so Unity stops calling this
            // method.
            if (characterStatus == CHARACTER_STATUS_DYING)
            {
                dyingTimeCount += Time.fixedDeltaTime;
                if (dyingTimeCount >= 0.5f)
                {
                    characterStatus = CHARACTER_STATUS_DEAD;
                    Vector3 originPosition = transform.position;
                    Vector3 effectOuputPosition = new Vector3(originPosition.x, originPosition.y + 1.234f, originPosition.z);
                    Instantiate(deadParticle, effectOuputPosition, Quaternion.identity);
                    gameObject.SetActive(false);
                }
                return;
            }

            if (useNavMesh)
            {
                // Within 0.5 units of the target the body stops turning toward it; the target's
                // height is replaced by the body's own, so the body only yaws.
                if (Vector3.Distance(navTarget, transform.position) > 0.5f)
                {
                    transform.LookAt(new Vector3(navTarget.x, transform.position.y, navTarget.z));
                }
                if (isNavMoving)
                {
                    // Agent commands are issued only while the agent is enabled, and it is
                    // disabled during a jump.
                    if (navAgent.enabled)
                    {
                        navAgent.SetDestination(navTarget);
                        navAgent.isStopped = false;
                    }
                }
                else
                {
                    if (navAgent.enabled)
                    {
                        // Velocity is zeroed as well as stopping the agent, so the agent does not
                        // keep its current speed.
                        navAgent.velocity = Vector3.zero;
                        navAgent.isStopped = true;
                    }
                }
            }

            // We create a Vector3 with the direction of the joystick input
            Vector3 direction = new Vector3(movementDirection.x, 0, movementDirection.z) * movementSpeed.x;

            // In the air, gravity lowers y each step: gravity 20 at 0.02 s removes 0.4 per step. A
            // navigating body, whose x and z are zero, is pushed along its forward at
            // movementSpeed.x instead.
            if (!characterController.isGrounded)
            {
                if (useNavMesh)
                {
                    direction = gameObject.transform.forward * movementSpeed.x;
                }
                movementDirection.y = movementDirection.y - gravity * Time.fixedDeltaTime;
            }
            else if (movementDirection.y < 0)
            {
                // On the ground the fall speed is dropped; one step of gravity holds the body down.
                movementDirection.y = -gravity * Time.fixedDeltaTime;
            }

            // rotate the character.
            if(direction != Vector3.zero)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), 0.15f);

            // y is special, its for jump and gravity.
            direction.y = movementDirection.y;

            // Grounded state is read before and after the move to detect take-off and landing
            // within this one step.
            bool grounded_old = characterController.isGrounded;

            // Move the controller
            characterController.Move(direction * Time.fixedDeltaTime);

            bool grounded_new = characterController.isGrounded;

            // Reset every step so a jump style is chosen only in the step of take-off; a landing
            // instead turns back on an agent that a jump disabled.
            needReStyleJumpPose = false;

            // if leaving the ground.
            if (grounded_old != grounded_new && !grounded_new)
            {
                upperPart.ShakeArmsWhenJump(this);
                needReStyleJumpPose = true;
            }else if (grounded_old != grounded_new)
            {
                if (grounded_new && useNavMesh && navAgent != null)
                {
                    navAgent.enabled = true;
                }
            }
             
            UpdateAnimator();
        }

        private void UpdateAnimator()
        {
            // The movement float is 0 only with no input and no navigation move, otherwise 1; the
            // on-ground bool mirrors the controller after this step's move.
            if (!inited || lowPartAnimator == null) return;
            
            lowPartAnimator.SetFloat(ANIM_PARAM_IS_MOVING_AS_VAR,
                (movementDirection.x == 0f && movementDirection.z == 0f && !isNavMoving) ? 0 : 1);
            lowPartAnimator.SetBool(ANIM_PARAM_IS_ON_GROUND, characterController.isGrounded);

            if (!characterController.isGrounded && needReStyleJumpPose)
            {
                // The int overload of Random.Range excludes its upper bound, so the style is one
                // of 0 to 4.
                int style = UnityEngine.Random.Range(0, 5);
                lowPartAnimator.SetFloat(ANIM_PARAM_JUMP_STYLE, style);
            }
        }
    }
}
