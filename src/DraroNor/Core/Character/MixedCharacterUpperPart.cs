/*
 * Drives a character's two jointed arms and what they hold, in one of two modes per arm: pulling
 * the item's dragging point toward a target ball position kept in character space, or playing a
 * scripted swing pose that makes the arm kinematic and slerps its joint rotations over time.
 * BrandishWeapons turns mouse deltas and buttons into a new drag target or, when the larger axis
 * reaches 0.95, a swing direction and pose; ForceSetDraggingStuff and ForceSetDraggingAnimPose
 * apply the same state from outside. FixedUpdate advances whichever mode each arm is in. Init must
 * run first, because FixedUpdate stops after the flash timer while mc is null.
 */
using UnityEngine;
using DraroNor.Core.Weapon;
using DraroNor.Common;

namespace DraroNor.Core.Character
{
    /// <summary>
    /// Holds both arms' rigidbodies, the fists used when no weapon is set, and per-arm drag and
    /// pose state. The left arm is handled as the mirror of the right throughout: the weapon sits
    /// on the right, and its offhand part or the left fist on the left.
    /// </summary>
    public class MixedCharacterUpperPart : MonoBehaviour
	{
		/// <summary>
		/// Seconds of accumulated FixedUpdate time after Init before the animator is switched off.
		/// The count must exceed this value, so with a 0.02 s fixed step the animator stops on the
		/// 17th step (0.34 &gt; 0.326, while 0.32 is not).
		/// </summary>
		const float DISABLE_ANIMATOR_WHEN_START_DELAY = 0.326f; 

		/// <summary>
		/// Scales the unnormalised (±1, 1, 0) pushes in ShakeArmsWhenJump, so each lower arm
		/// receives about 68 × 1.414 ≈ 96.2 force units.
		/// </summary>
		const int SHAKE_ARMS_FORCE = 68;
		/// <summary>
		/// Base spring factor in DraggingArmWithWeapon. It is added to the held item's
		/// draggingPowerAdjust, and the sum multiplies the world-space gap between ball and
		/// dragging point.
		/// </summary>
		const int DRAGGING_ARM_FORCE = 280;
		/// <summary>
		/// Turns a mouse delta into a world offset of the drag target along the character's right
		/// axis, with the Y rate using its up axis. A mouseX of 0.4 moves the target 0.4 × 0.325 =
		/// 0.13 units.
		/// </summary>
		const float DRAGGING_MOUSE_DELTA_RATE_X = 0.325f;
		const float DRAGGING_MOUSE_DELTA_RATE_Y = 0.325f;
		const int DRAGGING_CHARACTER_ON_SIDE_ANGLE_SPAN = 20;
		/// <summary>
		/// Character-local height used as the pivot for turning a target's height into a reach
		/// angle, and as the base of the upper Y bound.
		/// </summary>
		const float DRAGGING_CHARACTER_CLAVICLE_CENTER_Y = 1.64f;
		/// <summary>
		/// Height-to-angle divisor: every 0.015 of height away from the pivot becomes one unit of
		/// the Euler X angle passed to Util.RotatePointAroundPivot.
		/// </summary>
		const float DRAGGING_CHARACTER_CLAVICLE_CENTER_Y_TO_ANGLE = 0.015f;
		/// <summary>
		/// Sideways offset of each shoulder from the body centre. Side bounds are centred on +0.51
		/// for the right arm and −0.51 for the left, and |x| ≤ 0.51 is treated as in front of the
		/// torso.
		/// </summary>
		const float DRAGGING_CHARACTER_SHOULDER_X = 0.51f;
		const float DRAGGING_CHARACTER_ARM_LENGTH = 1.01f;
		const float DRAGGING_CHARACTER_BOUNDS_MULTI = 1.5f;

		/// <summary>
		/// Smallest forward z a drag target may have once it lies outside the shoulder width.
		/// </summary>
		const float DRAGGING_CHARACTER_BOUNDS_Z_FRONT_MIN = 0.55f;
		/// <summary>
		/// Used negated: the farthest a target may sit behind the character, z −0.26, while it
		/// stays within the shoulder width.
		/// </summary>
		const float DRAGGING_CHARACTER_BOUNDS_Z_MIN = 0.26f;
		/// <summary>
		/// Lowest local height for a drag target that is not a polearm; polearms use their own
		/// floor of 0.618.
		/// </summary>
		const float DRAGGING_CHARACTER_BOUNDS_Y_MIN = 0.08f;

        /// <summary>
        /// Physics layer that Init gives to the root and to the upper and lower arm bodies;
        /// shoulders and elbows keep whatever layer they already had.
        /// </summary>
        public int mixedCharacterLayer { get; private set; }

        /// <summary>
        /// Segments of the two arm chains. The pose end methods link each CharacterJoint from lower
        /// arm to elbow, elbow to upper arm and upper arm to shoulder, and the pose start methods
        /// clear those links.
        /// </summary>
        public Rigidbody upperRoot;
		public Rigidbody shoulderLeft;
		public Rigidbody shoulderRight;
        public Rigidbody upperArmLeft;
		public Rigidbody upperArmRight;
		public Rigidbody elbowLeft;
		public Rigidbody elbowRight;
		public Rigidbody lowerArmLeft;
		public Rigidbody lowerArmRight;

		/// <summary>
		/// Hand objects whose world position, taken into character space, picks the prepare pose
		/// when a drag starts and the swing pose when a swing starts.
		/// </summary>
		public GameObject handLeft;
		public GameObject handRight;

		/// <summary>
		/// Drag items used when no weapon is set: the right fist serves as the main item and the
		/// left fist as the offhand. SetupWeapon hides both while a weapon is held.
		/// </summary>
		public MixedCharacterFist fistLeft;
		public MixedCharacterFist fistRight;

        /// <summary>
        /// Left running after Init, then disabled by FixedUpdate once
        /// DISABLE_ANIMATOR_WHEN_START_DELAY has passed.
        /// </summary>
        public Animator animator;

        /// <summary>
        /// Equipped weapon, or null for bare fists. It decides what GetMainDragStuff and
        /// GetOffhandDragStuff return, and only SetupWeapon and RemoveWeapon change it.
        /// </summary>
        BaseWeapon weapon;

        /// <summary>
        /// Countdown state for switching the animator off. Init sets it, and FixedUpdate clears it
        /// once the delay passes.
        /// </summary>
        bool disableAnimatorWhenStart = false;
        float disableAnimatorWhenStartTimeCount = 0;

		/// <summary>
		/// True while an arm is steered by dragging. FixedUpdate pulls that arm's item only when
		/// this is set and no swing pose is running on the same arm.
		/// </summary>
		public bool isDraggingArmLeft;
		public bool isDraggingArmRight;

		public bool isAnimatingArmLeft;
		public bool isAnimatingArmRight;


		/// <summary>
		/// Drag targets in the character's local space. Each physics step writes them as the ball's
		/// localPosition, which works because the ball is parented to the character while dragging.
		/// </summary>
		public Vector3 draggingBallPositionLeft;
		public Vector3 draggingBallPositionRight;

		/// <summary>
		/// Swing poses being played, or null when idle. The left arm also uses
		/// SingleRightArmPoseSet, looked up with the second argument true.
		/// </summary>
		public SingleRightArmPoseSet currentRightAnimPose;
		public SingleRightArmPoseSet currentLeftAnimPose;
        /// <summary>
        /// Per-arm cooldowns. They are set when a swing reaches its end and counted down in
        /// FixedUpdate; while above zero, BrandishWeapon starts no new swing on that arm.
        /// </summary>
        private float DleftPose_GapRest;
        private float DRightPose_GapRest;
        /// <summary>
        /// Cooldown in seconds given to an arm when its swing finishes by reaching rate 1.
        /// </summary>
        public const float DGAP_RESET_MAX = 0.25f;


        /// <summary>
        /// Owning character, set by Init. Its status gates input and pose codes, and its transform
        /// defines the character space used when a pose ends.
        /// </summary>
        MixedCharacter mc;

        /// <summary>
        /// Copied onto both fists' cbox by Init.
        /// </summary>
        public byte playerCode;

        /// <summary>
        /// Body colour read in Init and written back when a flash ends.
        /// </summary>
        Color orginColorM;
        public SkinnedMeshRenderer smr;

        /// <summary>
        /// Seconds left of the white flash; any value above zero blocks a new flash.
        /// </summary>
        float timeCountFlashing = 0;

        /// <summary>
        /// Must be called before FixedUpdate can do more than the flash countdown, since
        /// FixedUpdate returns early while mc is null. Moves five bodies to the given layer,
        /// restarts the animator-off countdown, and hands playerCode to both fists.
        /// </summary>
        public void Init(int layer, MixedCharacter mc, byte playerCode)
		{
            mixedCharacterLayer = layer;
            MoveRigidbodyOnLayer(upperRoot);
            MoveRigidbodyOnLayer(upperArmLeft);
            MoveRigidbodyOnLayer(upperArmRight);
            MoveRigidbodyOnLayer(lowerArmLeft);
            MoveRigidbodyOnLayer(lowerArmRight);

            // Restarting the count means a second Init re-enables nothing but delays the shutdown
            // again, counted from zero.
            disableAnimatorWhenStart = true;
            disableAnimatorWhenStartTimeCount = 0;

            this.mc = mc;
            // Both fists get the code even if a weapon is set later, because SetupWeapon only
            // deactivates them.
            fistLeft.cbox.playerCode = playerCode;
            fistRight.cbox.playerCode = playerCode;
            this.playerCode = playerCode;

            // Reading material rather than sharedMaterial gives this renderer its own material
            // instance, so the later sharedMaterial writes in the flash methods act on that
            // instance.
            if (smr != null)
            {
                orginColorM = smr.material.GetColor("_Color");
            }

        }

        /// <summary>
        /// Turns the body white for 0.15 s. FixedUpdate counts the time down and calls EndFlashing,
        /// so with a 0.02 s step the flash lasts eight steps (0.01 is left after seven). A call
        /// while a flash runs does nothing and does not restart the timer.
        /// </summary>
        public void FlashingBody()
        {
            if (timeCountFlashing > 0 || smr == null)
                return;

            timeCountFlashing = 0.15f;

            smr.sharedMaterial.SetColor("_Color", Color.white);
        }
          
        /// <summary>
        /// Restores the colour captured by Init and clears the timer, so the next FlashingBody
        /// takes effect at once. It can be called directly to cut a flash short.
        /// </summary>
        public void EndFlashing()
        {
            if (smr == null)
                return;

            timeCountFlashing = 0;
            smr.sharedMaterial.SetColor("_Color", orginColorM);
        }

        public bool HasWeapon()
        {
            return (weapon != null);
        }

        /// <summary>
        /// Returns false whenever no weapon is set, even though the left fist then serves as the
        /// offhand drag item.
        /// </summary>
        public bool HasOffHandsWeapon()
        {
            if (weapon == null)
                return false;

            BaseWeapon offHandWeapon = weapon.GetOffhandWeapon();

            return (offHandWeapon != null);
        }

        /// <summary>
        /// Applies swing pose codes from outside: a code of 0 means no pose on that arm, and a
        /// positive time lets a pose resume partway through (see the _Start methods). Ignored while
        /// the character is dying or dead.
        /// </summary>
        public void ForceSetDraggingAnimPose(byte leftPoseCode,float leftTime, byte rightPoseCode,float rightTime)
        {
            if (mc.GetCharacterStatus() == MixedCharacter.CHARACTER_STATUS_DYING || mc.GetCharacterStatus() == MixedCharacter.CHARACTER_STATUS_DEAD)
            {
                return;
            }

            // Left is handled before right. A polearm's right pose also positions the left arm, so
            // the right call can overwrite left joints set just before.
            ForceSetDraggingAnimPose_left(leftPoseCode, leftTime);
            ForceSetDraggingAnimPose_right(rightPoseCode, rightTime);
        }

        /// <summary>
        /// Four cases, by whether a pose is running and whether the code is positive. No pose and 0
        /// does nothing; a running pose with 0 ends it and restores physics; a positive code equal
        /// to the running one keeps it; any other positive code looks up the pose and starts it at
        /// rightTime.
        /// </summary>
        private void ForceSetDraggingAnimPose_right(byte rightPoseCode, float rightTime)
        {
            if(currentRightAnimPose == null && rightPoseCode <= 0)
            {
                return;
            }

            if (currentRightAnimPose != null && rightPoseCode <= 0)
            {
                Draggingable mainWeapon = GetMainDragStuff();

                DealWithRightAnimPose_End(mainWeapon);
                currentRightAnimPose = null;
            }
            else if (currentRightAnimPose != null && rightPoseCode > 0)
            {
                // A positive code always re-enables the fist's collider, even when the running
                // pose is kept.
                Draggingable mainWeapon = GetMainDragStuff();
                if (mainWeapon is MixedCharacterFist)
                {
                    MixedCharacterFist fist = (MixedCharacterFist)mainWeapon;
                    fist.cbox.GetComponent<Collider>().enabled = true;
                }

                // Same code: the pose keeps its own progress instead of restarting from rightTime.
                if (currentRightAnimPose.code == rightPoseCode)
                {
                    return;
                }

                // The new pose replaces the old one without calling the end method. The _Start
                // call disables the same colliders and joints again.
                currentRightAnimPose = SingleArmPoseWrapperGroup.GetSinglePoseByCode(rightPoseCode, false);
                DealWithRightAnimPose_Start(GetMainDragStuff(),rightTime);
            }
            else if (currentRightAnimPose == null && rightPoseCode > 0)
            {
                Draggingable mainWeapon = GetMainDragStuff();
                if (mainWeapon is MixedCharacterFist)
                {
                    MixedCharacterFist fist = (MixedCharacterFist)mainWeapon;
                    fist.cbox.GetComponent<Collider>().enabled = true;
                }

                currentRightAnimPose = SingleArmPoseWrapperGroup.GetSinglePoseByCode(rightPoseCode, false);
                DealWithRightAnimPose_Start(GetMainDragStuff(),rightTime);
            }
        }

        /// <summary>
        /// Same four-case logic as the right arm, using the offhand item and the pose lookup with
        /// the second argument true.
        /// </summary>
        private void ForceSetDraggingAnimPose_left(byte leftPoseCode, float leftTime)
        {
            if (currentLeftAnimPose == null && leftPoseCode <= 0)
            {
                return;
            }

            if (currentLeftAnimPose != null && leftPoseCode <= 0)
            {
                Draggingable offhandWeapon = GetOffhandDragStuff();

                DealWithLeftAnimPose_End(offhandWeapon);
                currentLeftAnimPose = null;
            }
            else if (currentLeftAnimPose != null && leftPoseCode > 0)
            {
                Draggingable offhandWeapon = GetOffhandDragStuff();
                if (offhandWeapon is MixedCharacterFist)
                {
                    MixedCharacterFist fist = (MixedCharacterFist)offhandWeapon;
                    fist.cbox.GetComponent<Collider>().enabled = true;
                }

                if (currentLeftAnimPose.code == leftPoseCode)
                {
                    return;
                }

                currentLeftAnimPose = SingleArmPoseWrapperGroup.GetSinglePoseByCode(leftPoseCode, true);
                DealWithLeftAnimPose_Start(GetOffhandDragStuff(),leftTime);
            }
            else if (currentLeftAnimPose == null && leftPoseCode > 0)
            {
                Draggingable offhandWeapon = GetOffhandDragStuff();
                if (offhandWeapon is MixedCharacterFist)
                {
                    MixedCharacterFist fist = (MixedCharacterFist)offhandWeapon;
                    fist.cbox.GetComponent<Collider>().enabled = true;
                }

                currentLeftAnimPose = SingleArmPoseWrapperGroup.GetSinglePoseByCode(leftPoseCode, true);
                DealWithLeftAnimPose_Start(GetOffhandDragStuff(),leftTime);
            }
        }

        /// <summary>
        /// Applies a full drag state from outside. For each arm it takes whether the arm drags, its
        /// target, and the local Euler angles of shoulder, upper arm, elbow and lower arm. Angles
        /// and target are applied only when the arm drags with no pose code, because a positive
        /// code means a swing owns the arm; this method does not start that swing.
        /// </summary>
        public void ForceSetDraggingStuff(bool leftD,Vector3 leftP,bool rightD,Vector3 rightP,
            Vector3 leftArm1,Vector3 leftArm2,Vector3 leftArm3,Vector3 leftArm4,Vector3 rightArm1,Vector3 rightArm2,Vector3 rightArm3,Vector3 rightArm4,
            MixedCharacter character,byte leftPoseCode,float leftTime,byte rightPoseCode,float rightTime)
        {
            if(mc.GetCharacterStatus() == MixedCharacter.CHARACTER_STATUS_DYING || mc.GetCharacterStatus() == MixedCharacter.CHARACTER_STATUS_DEAD)
            {
                return;
            }

            //left
            if (leftD == false)
            {
                // A non-dragging arm is released: its gravity comes back on and its item's drag
                // state is reset.
                NotBrandishWeapon(ref isDraggingArmLeft, shoulderLeft, upperArmLeft, elbowLeft, lowerArmLeft, GetOffhandDragStuff());
            }
            else
            {
                // Sets the supplied angles with gravity off on each segment, as BrandishWeapon
                // does when a local drag begins.
                if (leftPoseCode <= 0)
                {
                    shoulderLeft.transform.localEulerAngles = leftArm1;
                    shoulderLeft.useGravity = false;
                    upperArmLeft.transform.localEulerAngles = leftArm2;
                    upperArmLeft.useGravity = false;
                    elbowLeft.transform.localEulerAngles = leftArm3;
                    elbowLeft.useGravity = false;
                    lowerArmLeft.transform.localEulerAngles = leftArm4;
                    lowerArmLeft.useGravity = false;

                    Draggingable armWeapon = GetOffhandDragStuff();
                    if (armWeapon != null)
                    {
                        if (armWeapon is MixedCharacterFist)
                        {
                            MixedCharacterFist fist = (MixedCharacterFist)armWeapon;
                            fist.cbox.GetComponent<Collider>().enabled = true;
                        }

                        {
                            // Same setup as a local drag start: the dragging point gets gravity,
                            // and the ball is parented to the given character, so leftP, in that
                            // character's local space, becomes the ball's localPosition in
                            // FixedUpdate.
                            armWeapon.draggingPoint.useGravity = true;
                            armWeapon.draggingBall.transform.parent = character.transform;

                            draggingBallPositionLeft = leftP;
                        }
                    }
                }

                // The flag is set even when a pose code is given. When that pose ends, the end
                // method resumes the drag from the ball's position.
                isDraggingArmLeft = leftD;
            }

            //right
            if (rightD == false)
            {
                NotBrandishWeapon(ref isDraggingArmRight, shoulderRight, upperArmRight, elbowRight, lowerArmRight, GetMainDragStuff());
            }
            else
            {
                // Mirrors the left-arm block with the main item and the right-arm angles.
                if (rightPoseCode <= 0)
                {
                    shoulderRight.transform.localEulerAngles = rightArm1;
                    shoulderRight.useGravity = false;
                    upperArmRight.transform.localEulerAngles = rightArm2;
                    upperArmRight.useGravity = false;
                    elbowRight.transform.localEulerAngles = rightArm3;
                    elbowRight.useGravity = false;
                    lowerArmRight.transform.localEulerAngles = rightArm4;
                    lowerArmRight.useGravity = false;

                    Draggingable armWeapon = GetMainDragStuff();
                    if (armWeapon != null)
                    {
                        if (armWeapon is MixedCharacterFist)
                        {
                            MixedCharacterFist fist = (MixedCharacterFist)armWeapon;
                            fist.cbox.GetComponent<Collider>().enabled = true;
                        }

                        {
                            armWeapon.draggingPoint.useGravity = true;
                            armWeapon.draggingBall.transform.parent = character.transform;

                            draggingBallPositionRight = rightP;
                        }
                    }
                }

                isDraggingArmRight = rightD;
            }
        }

		/// <summary>
		/// Changes only this GameObject's own layer; child objects keep theirs.
		/// </summary>
		private void MoveRigidbodyOnLayer(Rigidbody part)
		{
			part.gameObject.layer = mixedCharacterLayer;
		}

        /// <summary>
        /// Returns 0 when no weapon is set, otherwise the weapon's code.
        /// </summary>
        public byte GetCharacterWeaponAsCode()
        {
            if (weapon == null)
                return 0;

            return weapon.code;
        }

		/// <summary>
		/// Releases both arms first, while weapon is still set, so the weapon's own drag state is
		/// reset along with them. It then detaches the weapon and returns its identifier, or 0 when
		/// there was none. Fists are not shown here.
		/// </summary>
		public int RemoveWeapon()
		{
			NotBrandishWeapons();

			if (weapon == null)
				return 0;
			
			weapon.RemoveFromCharacter(this);
			int deletedWeaponIdentifier = weapon.identifier;
			weapon = null;
			return deletedWeaponIdentifier;
		}

		/// <summary>
		/// Shows both fists before removing the weapon, so bare hands are ready at once. While a
		/// ThrowWeapon is held, NotBrandishWeapons returns early, so the arms keep their drag flags
		/// and gravity settings.
		/// </summary>
		public int ThrowWeapon()
		{
			//Keep fist active
			fistLeft.gameObject.SetActive(true);
			fistRight.gameObject.SetActive(true);
			return RemoveWeapon();
		}

		/// <summary>
		/// Checked by type, so subclasses of ThrowWeapon count too.
		/// </summary>
		public bool IsCurrentThrowWeaponOn()
		{
			if (weapon == null)
				return false;

			return weapon is DraroNor.Core.Weapon.ThrowWeapon;
		}

		/// <summary>
		/// Always removes the current weapon first and returns its identifier (0 if none), so a
		/// swap reports what was dropped. Passing null leaves bare fists; otherwise the fists are
		/// hidden before the weapon attaches itself.
		/// </summary>
		public int SetupWeapon(BaseWeapon newWeapon)
		{
			int deletedWeaponIdentifier = RemoveWeapon();

			//remove weapon
			if (newWeapon == null)
			{
				fistLeft.gameObject.SetActive(true);
				fistRight.gameObject.SetActive(true);
				return deletedWeaponIdentifier;
			}

			weapon = newWeapon;
			fistLeft.gameObject.SetActive(false);
			fistRight.gameObject.SetActive(false);


			// weapon is assigned before this call, so GetMainDragStuff already returns the new
			// weapon during it.
			weapon.SetupOnCharacter(this);
			return deletedWeaponIdentifier;
		}

        /// <summary>
        /// Right arm's drag item: the weapon when one is set, otherwise the right fist.
        /// </summary>
        private Draggingable GetMainDragStuff()
        {
            if(weapon != null)
            {
                return weapon;
            }
            else
            {
                return fistRight;
            }
        }

        /// <summary>
        /// Left arm's drag item: the weapon's offhand part when a weapon is set (null if it has
        /// none), otherwise the left fist. A null result makes BrandishWeapon and the FixedUpdate
        /// drag skip this arm.
        /// </summary>
        private Draggingable GetOffhandDragStuff()
        {
            if (weapon != null)
            {
                return weapon.GetOffhandWeapon();
            }
            else
            {
                return fistLeft;
            }
        }

        /// <summary>
        /// Pushes each lower arm outward and upward in character space. The direction vectors are
        /// not normalised, which gives the ≈96.2 magnitude.
        /// </summary>
        public void ShakeArmsWhenJump(MixedCharacter character)
        {
            lowerArmLeft.AddForce(character.transform.TransformDirection(new Vector3(-1, 1, 0))* SHAKE_ARMS_FORCE);
            lowerArmRight.AddForce(character.transform.TransformDirection(new Vector3(1, 1, 0))* SHAKE_ARMS_FORCE);
        }

        /// <summary>
        /// Runs once per physics step. It first handles the flash countdown; then, only with an
        /// owner that is neither dying nor dead, it runs the cooldowns, the animator shutdown, the
        /// drag pull for arms without a pose, and pose playback. Drag and pose never both run on
        /// one arm in the same step, because the drag requires that arm's pose to be null.
        /// </summary>
        private void FixedUpdate()
        {
            // The flash countdown runs even before Init and after death, so a flash always ends.
            if(timeCountFlashing > 0)
            {
                timeCountFlashing -= Time.fixedDeltaTime;
                if(timeCountFlashing <= 0)
                {
                    EndFlashing();
                }
            }

            if (mc == null)
                return;

            if(mc.GetCharacterStatus() == MixedCharacter.CHARACTER_STATUS_DYING || mc.GetCharacterStatus() == MixedCharacter.CHARACTER_STATUS_DEAD)
            {
                return;
            }

            // The cooldowns may dip slightly below zero; other code only tests for > 0.
            if(DleftPose_GapRest > 0)
            {
                DleftPose_GapRest -= Time.fixedDeltaTime;
            }

            if(DRightPose_GapRest > 0)
            {
                DRightPose_GapRest -= Time.fixedDeltaTime;
            }

            // Adds fixed steps, so the delay is measured in physics time.
            if(disableAnimatorWhenStart)
            {
                disableAnimatorWhenStartTimeCount += Time.fixedDeltaTime;
                if(disableAnimatorWhenStartTimeCount > DISABLE_ANIMATOR_WHEN_START_DELAY)
                {
                    animator.enabled = false;
                    disableAnimatorWhenStart = false;
                }
            }

			// Looked up once per step; pose playback below receives the same items.
			Draggingable mainWeapon = GetMainDragStuff();
			Draggingable offhandWeapon = GetOffhandDragStuff();

			if (isDraggingArmRight == true && mainWeapon != null && currentRightAnimPose == null)
			{
				DraggingArmWithWeapon(mainWeapon,draggingBallPositionRight);
			}

            if(isDraggingArmLeft == true && offhandWeapon != null && currentLeftAnimPose == null)
            {
                DraggingArmWithWeapon(offhandWeapon, draggingBallPositionLeft);
            }

			// Right runs before left. For a polearm the right pose also writes the left arm's
			// joints.
			if (currentRightAnimPose != null)
			{
				DealWithRightAnimPose(mainWeapon);
			}

			if (currentLeftAnimPose != null)
			{
				DealWithLeftAnimPose(offhandWeapon);
			}
        }

        /// <summary>
        /// for reconnect use
        /// </summary>
        /// <param name="mainWeapon"></param>
        /// <param name="startTime"></param>
		private void DealWithRightAnimPose_Start(Draggingable mainWeapon,float startTime)
		{
			// Puts the right arm under script control. For lower arm, elbow and upper arm, it
			// switches the collider off, clears the joint link and makes the body kinematic; the
			// shoulder stays physical. A polearm gets the same for the left arm. The arm then
			// snaps to the pose start or, with startTime > 0, jumps to where the pose would be at
			// that time.
			if (currentRightAnimPose == null)
				return;

            //clear old
            Collider lowerArmParentCollider = lowerArmRight.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = false;
			}
			CharacterJoint lowerArmCharJoint = lowerArmRight.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = null;
			}
			Rigidbody lowerArmRigidbody = lowerArmRight.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = true;
			}

			lowerArmParentCollider = elbowRight.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = false;
			}
			lowerArmCharJoint = elbowRight.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = null;
			}
			lowerArmRigidbody = elbowRight.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = true;
			}

			lowerArmParentCollider = upperArmRight.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = false;
			}
			lowerArmCharJoint = upperArmRight.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = null;
			}
			lowerArmRigidbody = upperArmRight.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = true;
			}

			// Sounds play even when the pose resumes partway through via startTime.
			if(mc != null)
			{
				mc.PlayAtkHeiSound();
                if (mainWeapon != null)
                {
                    mc.PlayRightWeaponSuiSound();
                }
			}

            // A polearm takes both hands, so the left chain is frozen as well.
            if(mainWeapon is PolearmWeapon)
            {
                lowerArmParentCollider = lowerArmLeft.gameObject.GetComponent<Collider>();
                if (lowerArmParentCollider != null)
                {
                    lowerArmParentCollider.enabled = false;
                }
                lowerArmCharJoint = lowerArmLeft.gameObject.GetComponent<CharacterJoint>();
                if (lowerArmCharJoint != null)
                {
                    lowerArmCharJoint.connectedBody = null;
                }
                lowerArmRigidbody = lowerArmLeft.gameObject.GetComponent<Rigidbody>();
                if (lowerArmRigidbody != null)
                {
                    lowerArmRigidbody.isKinematic = true;
                }

                lowerArmParentCollider = elbowLeft.gameObject.GetComponent<Collider>();
                if (lowerArmParentCollider != null)
                {
                    lowerArmParentCollider.enabled = false;
                }
                lowerArmCharJoint = elbowLeft.gameObject.GetComponent<CharacterJoint>();
                if (lowerArmCharJoint != null)
                {
                    lowerArmCharJoint.connectedBody = null;
                }
                lowerArmRigidbody = elbowLeft.gameObject.GetComponent<Rigidbody>();
                if (lowerArmRigidbody != null)
                {
                    lowerArmRigidbody.isKinematic = true;
                }

                lowerArmParentCollider = upperArmLeft.gameObject.GetComponent<Collider>();
                if (lowerArmParentCollider != null)
                {
                    lowerArmParentCollider.enabled = false;
                }
                lowerArmCharJoint = upperArmLeft.gameObject.GetComponent<CharacterJoint>();
                if (lowerArmCharJoint != null)
                {
                    lowerArmCharJoint.connectedBody = null;
                }
                lowerArmRigidbody = upperArmLeft.gameObject.GetComponent<Rigidbody>();
                if (lowerArmRigidbody != null)
                {
                    lowerArmRigidbody.isKinematic = true;
                }
            }

            // startTime ≤ 0 is a fresh start from the pose's start angles; currentAnimTime is not
            // written on this path.
            if (startTime <= 0)
            {
                if(mainWeapon is PolearmWeapon)
                {
                    shoulderRight.transform.localEulerAngles = currentRightAnimPose.shoulderAnglesStart;
                    upperArmRight.transform.localEulerAngles = currentRightAnimPose.upperArmAnglesStart;
                    elbowRight.transform.localEulerAngles = currentRightAnimPose.elbowAnglesStart;
                    lowerArmRight.transform.localEulerAngles = currentRightAnimPose.lowerArmAnglesStart;

                    // Precondition: with a polearm held, the pose must be a
                    // SingleRightArmPoseSet_PW, or this cast throws.
                    SingleRightArmPoseSet_PW pp = (SingleRightArmPoseSet_PW)currentRightAnimPose;

                    shoulderLeft.transform.localEulerAngles = pp.shoulderAnglesStart_left;
                    upperArmLeft.transform.localEulerAngles = pp.upperArmAnglesStart_left;
                    elbowLeft.transform.localEulerAngles = pp.elbowAnglesStart_left;
                    lowerArmLeft.transform.localEulerAngles = pp.lowerArmAnglesStart_left ;
                }
                else
                {
                    shoulderRight.transform.localEulerAngles = currentRightAnimPose.shoulderAnglesStart;
                    upperArmRight.transform.localEulerAngles = currentRightAnimPose.upperArmAnglesStart;
                    elbowRight.transform.localEulerAngles = currentRightAnimPose.elbowAnglesStart;
                    lowerArmRight.transform.localEulerAngles = currentRightAnimPose.lowerArmAnglesStart;
                }

            }
            else
            {
                if(mainWeapon is PolearmWeapon)
                {

                    // The time is stored first because the two-phase rate below is read from the
                    // pose, with the same logic as DealWithRightAnimPose.
                    currentRightAnimPose.currentAnimTime = startTime;

                    SingleRightArmPoseSet_PW pp = (SingleRightArmPoseSet_PW)currentRightAnimPose;

                    bool prog_1 = pp.currentAnimTime < pp.animTime;

                    float rate = pp.currentAnimTime / pp.animTime;

                    if (prog_1 == false)
                    {
                        // Past the first phase. For example, animTime 0.2, animTime2 0.3 and
                        // startTime 0.35 give rate (0.35 − 0.2) / 0.3 = 0.5, halfway from the mid
                        // angles to the end angles.
                        rate = (pp.currentAnimTime - pp.animTime) / pp.animTime2;

                        //=========
                        Quaternion mStart = Quaternion.Euler(pp.shoulderAnglesMid);
                        Quaternion mTarget = Quaternion.Euler(pp.shoulderAnglesEnd);
                        shoulderRight.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                        mStart = Quaternion.Euler(pp.upperArmAnglesMid);
                        mTarget = Quaternion.Euler(pp.upperArmAnglesEnd);
                        upperArmRight.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                        mStart = Quaternion.Euler(pp.elbowAnglesMid);
                        mTarget = Quaternion.Euler(pp.elbowAnglesEnd);
                        elbowRight.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                        mStart = Quaternion.Euler(pp.lowerArmAnglesMid);
                        mTarget = Quaternion.Euler(pp.lowerArmAnglesEnd);
                        lowerArmRight.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                        mStart = Quaternion.Euler(pp.shoulderAnglesMid_left);
                        mTarget = Quaternion.Euler(pp.shoulderAnglesEnd_left);
                        shoulderLeft.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                        mStart = Quaternion.Euler(pp.upperArmAnglesMid_left);
                        mTarget = Quaternion.Euler(pp.upperArmAnglesEnd_left);
                        upperArmLeft.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                        mStart = Quaternion.Euler(pp.elbowAnglesMid_left);
                        mTarget = Quaternion.Euler(pp.elbowAnglesEnd_left);
                        elbowLeft.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                        mStart = Quaternion.Euler(pp.lowerArmAnglesMid_left);
                        mTarget = Quaternion.Euler(pp.lowerArmAnglesEnd_left);
                        lowerArmLeft.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                        // Returns here so the first-phase writes below are skipped.
                        return;
                    }

                    Quaternion start = Quaternion.Euler(pp.shoulderAnglesStart);
                    Quaternion target = Quaternion.Euler(pp.shoulderAnglesMid);
                    shoulderRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    start = Quaternion.Euler(pp.upperArmAnglesStart);
                    target = Quaternion.Euler(pp.upperArmAnglesMid);
                    upperArmRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    start = Quaternion.Euler(pp.elbowAnglesStart);
                    target = Quaternion.Euler(pp.elbowAnglesMid);
                    elbowRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    start = Quaternion.Euler(pp.lowerArmAnglesStart);
                    target = Quaternion.Euler(pp.lowerArmAnglesMid);
                    lowerArmRight.transform.localRotation = Quaternion.Slerp(start, target, rate);



                    start = Quaternion.Euler(pp.shoulderAnglesStart_left);
                    target = Quaternion.Euler(pp.shoulderAnglesMid_left);
                    shoulderLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    start = Quaternion.Euler(pp.upperArmAnglesStart_left);
                    target = Quaternion.Euler(pp.upperArmAnglesMid_left);
                    upperArmLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    start = Quaternion.Euler(pp.elbowAnglesStart_left);
                    target = Quaternion.Euler(pp.elbowAnglesMid_left);
                    elbowLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    start = Quaternion.Euler(pp.lowerArmAnglesStart_left);
                    target = Quaternion.Euler(pp.lowerArmAnglesMid_left);
                    lowerArmLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

                }
                else
                {
                    // Single phase from start to end angles: startTime 0.1 with animTime 0.25
                    // places the arm at 40%.
                    float rate = startTime / currentRightAnimPose.animTime;

                    Quaternion start = Quaternion.Euler(currentRightAnimPose.shoulderAnglesStart);
                    Quaternion target = Quaternion.Euler(currentRightAnimPose.shoulderAnglesEnd);
                    shoulderRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    start = Quaternion.Euler(currentRightAnimPose.upperArmAnglesStart);
                    target = Quaternion.Euler(currentRightAnimPose.upperArmAnglesEnd);
                    upperArmRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    start = Quaternion.Euler(currentRightAnimPose.elbowAnglesStart);
                    target = Quaternion.Euler(currentRightAnimPose.elbowAnglesEnd);
                    elbowRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    start = Quaternion.Euler(currentRightAnimPose.lowerArmAnglesStart);
                    target = Quaternion.Euler(currentRightAnimPose.lowerArmAnglesEnd);
                    lowerArmRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                    // Stored after positioning, so the next FixedUpdate continues from this time.
                    currentRightAnimPose.currentAnimTime = startTime;
                }
            }
		}

		/// <summary>
		/// Ends the right swing and gives the arm back to physics. It re-links the joints, sets the
		/// pose's end angles, re-enables colliders and clears kinematic on the three frozen bodies;
		/// a polearm pose does the same for the left chain with its _left end angles. It reads
		/// currentRightAnimPose, so callers clear that field only after this returns.
		/// </summary>
		private void DealWithRightAnimPose_End(Draggingable mainWeapon)
		{
            // Neutral angles are written before the joints are re-linked; the pose's end angles
            // overwrite them right after.
            shoulderRight.transform.localEulerAngles = new Vector3(-1.9f, 0, 0);
			upperArmRight.transform.localEulerAngles = new Vector3(-1.9f, 0, 0);
			elbowRight.transform.localEulerAngles = Vector3.zero;
			lowerArmRight.transform.localEulerAngles = Vector3.zero;

			//closeCharJoint
			CharacterJoint lowerArmCharJoint = lowerArmRight.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = elbowRight;
			}
			lowerArmCharJoint = elbowRight.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = upperArmRight;
			}
			lowerArmCharJoint = upperArmRight.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = shoulderRight;
			}

			shoulderRight.transform.localEulerAngles = currentRightAnimPose.shoulderAnglesEnd;
			upperArmRight.transform.localEulerAngles = currentRightAnimPose.upperArmAnglesEnd;
			elbowRight.transform.localEulerAngles = currentRightAnimPose.elbowAnglesEnd;
			lowerArmRight.transform.localEulerAngles = currentRightAnimPose.lowerArmAnglesEnd;

            Collider lowerArmParentCollider = lowerArmRight.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = true;
			}

			Rigidbody lowerArmRigidbody = lowerArmRight.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = false;
			}

			lowerArmParentCollider = elbowRight.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = true;
			}

			lowerArmRigidbody = elbowRight.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = false;
			}
            
			lowerArmParentCollider = upperArmRight.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = true;
			}

			lowerArmRigidbody = upperArmRight.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = false;
			}

            // Chosen by the pose type, not by the held item, so the left arm is still restored
            // when the item is null or has changed.
            if(currentRightAnimPose is SingleRightArmPoseSet_PW)
            {
                SingleRightArmPoseSet_PW pp = (SingleRightArmPoseSet_PW)currentRightAnimPose;

                shoulderLeft.transform.localEulerAngles = new Vector3(-1.9f, 0, 0);
                upperArmLeft.transform.localEulerAngles = new Vector3(-1.9f, 0, 0);
                elbowLeft.transform.localEulerAngles = Vector3.zero;
                lowerArmLeft.transform.localEulerAngles = Vector3.zero;

                //closeCharJoint
                lowerArmCharJoint = lowerArmLeft.GetComponent<CharacterJoint>();
                if (lowerArmCharJoint != null)
                {
                    lowerArmCharJoint.connectedBody = elbowLeft;
                }
                lowerArmCharJoint = elbowLeft.gameObject.GetComponent<CharacterJoint>();
                if (lowerArmCharJoint != null)
                {
                    lowerArmCharJoint.connectedBody = upperArmLeft;
                }
                lowerArmCharJoint = upperArmLeft.gameObject.GetComponent<CharacterJoint>();
                if (lowerArmCharJoint != null)
                {
                    lowerArmCharJoint.connectedBody = shoulderLeft;
                }

                shoulderLeft.transform.localEulerAngles = pp.shoulderAnglesEnd_left;
                upperArmLeft.transform.localEulerAngles = pp.upperArmAnglesEnd_left;
                elbowLeft.transform.localEulerAngles = pp.elbowAnglesEnd_left;
                lowerArmLeft.transform.localEulerAngles = pp.lowerArmAnglesEnd_left;

                lowerArmParentCollider = lowerArmLeft.GetComponent<Collider>();
                if (lowerArmParentCollider != null)
                {
                    lowerArmParentCollider.enabled = true;
                }

                lowerArmRigidbody = lowerArmLeft.GetComponent<Rigidbody>();
                if (lowerArmRigidbody != null)
                {
                    lowerArmRigidbody.isKinematic = false;
                }

                lowerArmParentCollider = elbowLeft.gameObject.GetComponent<Collider>();
                if (lowerArmParentCollider != null)
                {
                    lowerArmParentCollider.enabled = true;
                }

                lowerArmRigidbody = elbowLeft.gameObject.GetComponent<Rigidbody>();
                if (lowerArmRigidbody != null)
                {
                    lowerArmRigidbody.isKinematic = false;
                }

                lowerArmParentCollider = upperArmLeft.gameObject.GetComponent<Collider>();
                if (lowerArmParentCollider != null)
                {
                    lowerArmParentCollider.enabled = true;
                }

                lowerArmRigidbody = upperArmLeft.gameObject.GetComponent<Rigidbody>();
                if (lowerArmRigidbody != null)
                {
                    lowerArmRigidbody.isKinematic = false;
                }
            }

			// If the arm is still flagged as dragging, the drag resumes. The item's drag state is
			// reset, gravity stays off on the arm, the ball is parented to the character, and its
			// current local position becomes the target, so the pull starts from where the ball
			// is.
			if (isDraggingArmRight)
			{
                if (mainWeapon != null)
                {
                    mainWeapon.ResetDraggingStuff();
                    
                    Vector3 localPos = mc.transform.InverseTransformPoint(handRight.transform.position);

                    if (mainWeapon is PolearmWeapon)
                    {
                        shoulderRight.useGravity = false;
                        upperArmRight.useGravity = false;
                        elbowRight.useGravity = false;
                        lowerArmRight.useGravity = false;
                    }
                    else
                    {
                        shoulderRight.useGravity = false;
                        upperArmRight.useGravity = false;
                        elbowRight.useGravity = false;
                        lowerArmRight.useGravity = false;
                    }


                    mainWeapon.draggingPoint.useGravity = true;
                    mainWeapon.draggingBall.transform.parent = mc.transform;

                    localPos = mc.transform.InverseTransformPoint(mainWeapon.draggingBall.transform.position);
                    draggingBallPositionRight = localPos;
                }
			}
		}

		/// <summary>
		/// Plays one step of the right swing. A missing or throwing item ends the swing at once
		/// without a cooldown. A polearm runs two phases, start to mid over animTime and mid to end
		/// over animTime2; any other item goes from start to end over animTime. The step whose rate
		/// reaches 1 ends the pose and starts the DGAP_RESET_MAX cooldown.
		/// </summary>
		private void DealWithRightAnimPose(Draggingable mainWeapon)
		{
			if (mainWeapon == null || mainWeapon is ThrowWeapon)
			{
                DealWithRightAnimPose_End(mainWeapon);

                currentRightAnimPose = null;
				return;
			}

            if(mainWeapon is PolearmWeapon)
            {
                // With a polearm, only a SingleRightArmPoseSet_PW is played. Any other pose is
                // left as it is, and its time is not advanced this step.
                if((currentRightAnimPose is SingleRightArmPoseSet_PW) == false)
                {
                    return;
                }

                SingleRightArmPoseSet_PW pp = (SingleRightArmPoseSet_PW)currentRightAnimPose;

                // Phase one lasts while the time is below animTime.
                bool prog_1 = pp.currentAnimTime < pp.animTime;

                float rate = pp.currentAnimTime / pp.animTime;

                if (prog_1 == false)
                {
                    rate = (pp.currentAnimTime - pp.animTime) / pp.animTime2;

                    // Total length is animTime + animTime2: with 0.2 and 0.3, the swing ends once
                    // currentAnimTime reaches 0.5.
                    if (rate >= 1)
                    {
                        DealWithRightAnimPose_End(mainWeapon);
                        DRightPose_GapRest = DGAP_RESET_MAX;
                        currentRightAnimPose = null;
                        return;
                    }

                    //========
                    Quaternion mStart = Quaternion.Euler(pp.shoulderAnglesMid);
                    Quaternion mTarget = Quaternion.Euler(pp.shoulderAnglesEnd);
                    shoulderRight.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                    mStart = Quaternion.Euler(pp.upperArmAnglesMid);
                    mTarget = Quaternion.Euler(pp.upperArmAnglesEnd);
                    upperArmRight.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                    mStart = Quaternion.Euler(pp.elbowAnglesMid);
                    mTarget = Quaternion.Euler(pp.elbowAnglesEnd);
                    elbowRight.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                    mStart = Quaternion.Euler(pp.lowerArmAnglesMid);
                    mTarget = Quaternion.Euler(pp.lowerArmAnglesEnd);
                    lowerArmRight.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                    mStart = Quaternion.Euler(pp.shoulderAnglesMid_left);
                    mTarget = Quaternion.Euler(pp.shoulderAnglesEnd_left);
                    shoulderLeft.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                    mStart = Quaternion.Euler(pp.upperArmAnglesMid_left);
                    mTarget = Quaternion.Euler(pp.upperArmAnglesEnd_left);
                    upperArmLeft.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                    mStart = Quaternion.Euler(pp.elbowAnglesMid_left);
                    mTarget = Quaternion.Euler(pp.elbowAnglesEnd_left);
                    elbowLeft.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                    mStart = Quaternion.Euler(pp.lowerArmAnglesMid_left);
                    mTarget = Quaternion.Euler(pp.lowerArmAnglesEnd_left);
                    lowerArmLeft.transform.localRotation = Quaternion.Slerp(mStart, mTarget, rate);

                    // Phase two advances its own time and returns. Phase one falls through to the
                    // shared advance at the end of the method.
                    pp.currentAnimTime = pp.currentAnimTime + Time.fixedDeltaTime;
                    return;
                }


                Quaternion start = Quaternion.Euler(pp.shoulderAnglesStart);
                Quaternion target = Quaternion.Euler(pp.shoulderAnglesMid);
                shoulderRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                start = Quaternion.Euler(pp.upperArmAnglesStart);
                target = Quaternion.Euler(pp.upperArmAnglesMid);
                upperArmRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                start = Quaternion.Euler(pp.elbowAnglesStart);
                target = Quaternion.Euler(pp.elbowAnglesMid);
                elbowRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                start = Quaternion.Euler(pp.lowerArmAnglesStart);
                target = Quaternion.Euler(pp.lowerArmAnglesMid);
                lowerArmRight.transform.localRotation = Quaternion.Slerp(start, target, rate);


                start = Quaternion.Euler(pp.shoulderAnglesStart_left);
                target = Quaternion.Euler(pp.shoulderAnglesMid_left);
                shoulderLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

                start = Quaternion.Euler(pp.upperArmAnglesStart_left);
                target = Quaternion.Euler(pp.upperArmAnglesMid_left);
                upperArmLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

                start = Quaternion.Euler(pp.elbowAnglesStart_left);
                target = Quaternion.Euler(pp.elbowAnglesMid_left);
                elbowLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

                start = Quaternion.Euler(pp.lowerArmAnglesStart_left);
                target = Quaternion.Euler(pp.lowerArmAnglesMid_left);
                lowerArmLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);
            }
            else
            {
                // Starting from time 0 with animTime 0.25 and 0.02 s steps, rates 0, 0.08, … 0.96
                // are drawn over 13 steps, and the 14th step (rate 1.04) ends the swing.
                float rate = currentRightAnimPose.currentAnimTime / currentRightAnimPose.animTime;

                if (rate >= 1)
                {
                    DealWithRightAnimPose_End(mainWeapon);
                    DRightPose_GapRest = DGAP_RESET_MAX;
                    currentRightAnimPose = null;
                    return;
                }

                Quaternion start = Quaternion.Euler(currentRightAnimPose.shoulderAnglesStart);
                Quaternion target = Quaternion.Euler(currentRightAnimPose.shoulderAnglesEnd);
                shoulderRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                start = Quaternion.Euler(currentRightAnimPose.upperArmAnglesStart);
                target = Quaternion.Euler(currentRightAnimPose.upperArmAnglesEnd);
                upperArmRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                start = Quaternion.Euler(currentRightAnimPose.elbowAnglesStart);
                target = Quaternion.Euler(currentRightAnimPose.elbowAnglesEnd);
                elbowRight.transform.localRotation = Quaternion.Slerp(start, target, rate);

                start = Quaternion.Euler(currentRightAnimPose.lowerArmAnglesStart);
                target = Quaternion.Euler(currentRightAnimPose.lowerArmAnglesEnd);
                lowerArmRight.transform.localRotation = Quaternion.Slerp(start, target, rate);
            }
            // Advanced after drawing, so the next step's rate includes this step's time.
            currentRightAnimPose.currentAnimTime = currentRightAnimPose.currentAnimTime + Time.fixedDeltaTime;
            
		}

		/// <summary>
		/// for reconnect use
		/// </summary>
		/// <param name="offhandWeapon"></param>
		/// <param name="startTime"></param>
		private void DealWithLeftAnimPose_Start(Draggingable offhandWeapon, float startTime)
		{
			// Left counterpart of the right start method, with no polearm branch. It freezes the
			// left lower arm, elbow and upper arm and places the pose at startTime. Unlike the
			// right side, it plays the left swing sound whether or not an item is held.
			if (currentLeftAnimPose == null)
				return;

            //clear old
            Collider lowerArmParentCollider = lowerArmLeft.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = false;
			}
			CharacterJoint lowerArmCharJoint = lowerArmLeft.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = null;
			}
			Rigidbody lowerArmRigidbody = lowerArmLeft.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = true;
			}

			lowerArmParentCollider = elbowLeft.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = false;
			}
			lowerArmCharJoint = elbowLeft.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = null;
			}
			lowerArmRigidbody = elbowLeft.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = true;
			}

			lowerArmParentCollider = upperArmLeft.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = false;
			}
			lowerArmCharJoint = upperArmLeft.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = null;
			}
			lowerArmRigidbody = upperArmLeft.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = true;
			}

			if(mc != null)
			{	
				mc.PlayAtkHeiSound();
				mc.PlayLeftWeaponSuiSound();
			}

			// Fresh start: snaps to the start angles and leaves currentAnimTime as it is.
			if (startTime <= 0)
			{
				shoulderLeft.transform.localEulerAngles = currentLeftAnimPose.shoulderAnglesStart;
				upperArmLeft.transform.localEulerAngles = currentLeftAnimPose.upperArmAnglesStart;
				elbowLeft.transform.localEulerAngles = currentLeftAnimPose.elbowAnglesStart;
				lowerArmLeft.transform.localEulerAngles = currentLeftAnimPose.lowerArmAnglesStart;
			}
			else
			{
				// Single-phase resume, as in the right arm's non-polearm case.
				float rate = startTime / currentLeftAnimPose.animTime;

				Quaternion start = Quaternion.Euler(currentLeftAnimPose.shoulderAnglesStart);
				Quaternion target = Quaternion.Euler(currentLeftAnimPose.shoulderAnglesEnd);
				shoulderLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

				start = Quaternion.Euler(currentLeftAnimPose.upperArmAnglesStart);
				target = Quaternion.Euler(currentLeftAnimPose.upperArmAnglesEnd);
				upperArmLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

				start = Quaternion.Euler(currentLeftAnimPose.elbowAnglesStart);
				target = Quaternion.Euler(currentLeftAnimPose.elbowAnglesEnd);
				elbowLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

				start = Quaternion.Euler(currentLeftAnimPose.lowerArmAnglesStart);
				target = Quaternion.Euler(currentLeftAnimPose.lowerArmAnglesEnd);
				lowerArmLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

				currentLeftAnimPose.currentAnimTime = startTime;
			}
		}

		/// <summary>
		/// Left counterpart of DealWithRightAnimPose_End: the same neutral angles, joint links, end
		/// angles and physics restore, with the drag resumed from the ball if the left arm is still
		/// flagged as dragging. It reads currentLeftAnimPose, which must therefore still be set.
		/// </summary>
		private void DealWithLeftAnimPose_End(Draggingable offhandWeapon)
		{
			shoulderLeft.transform.localEulerAngles = new Vector3(-1.9f, 0, 0);
			upperArmLeft.transform.localEulerAngles = new Vector3(-1.9f, 0, 0);
			elbowLeft.transform.localEulerAngles = Vector3.zero;
			lowerArmLeft.transform.localEulerAngles = Vector3.zero;

			//closeCharJoint
			CharacterJoint lowerArmCharJoint = lowerArmLeft.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = elbowLeft;
			}
			lowerArmCharJoint = elbowLeft.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = upperArmLeft;
			}
			lowerArmCharJoint = upperArmLeft.gameObject.GetComponent<CharacterJoint>();
			if (lowerArmCharJoint != null)
			{
				lowerArmCharJoint.connectedBody = shoulderLeft;
			}

			shoulderLeft.transform.localEulerAngles = currentLeftAnimPose.shoulderAnglesEnd;
			upperArmLeft.transform.localEulerAngles = currentLeftAnimPose.upperArmAnglesEnd;
			elbowLeft.transform.localEulerAngles = currentLeftAnimPose.elbowAnglesEnd;
			lowerArmLeft.transform.localEulerAngles = currentLeftAnimPose.lowerArmAnglesEnd;

            Collider lowerArmParentCollider = lowerArmLeft.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = true;
			}

			Rigidbody lowerArmRigidbody = lowerArmLeft.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = false;
			}

			lowerArmParentCollider = elbowLeft.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = true;
			}

			lowerArmRigidbody = elbowLeft.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = false;
			}

			lowerArmParentCollider = upperArmLeft.gameObject.GetComponent<Collider>();
			if (lowerArmParentCollider != null)
			{
				lowerArmParentCollider.enabled = true;
			}

			lowerArmRigidbody = upperArmLeft.gameObject.GetComponent<Rigidbody>();
			if (lowerArmRigidbody != null)
			{
				lowerArmRigidbody.isKinematic = false;
			}

			if (isDraggingArmLeft)
			{
				if (offhandWeapon != null)
				{
                    offhandWeapon.ResetDraggingStuff();
                    
					Vector3 localPos = mc.transform.InverseTransformPoint(handLeft.transform.position);

                    if (offhandWeapon is PolearmWeapon)
                    {
                        shoulderLeft.useGravity = false;
                        upperArmLeft.useGravity = false;
                        elbowLeft.useGravity = false;
                        lowerArmLeft.useGravity = false;
                    }
                    else
                    {
                        shoulderLeft.useGravity = false;
                        upperArmLeft.useGravity = false;
                        elbowLeft.useGravity = false;
                        lowerArmLeft.useGravity = false;
                    }


                    offhandWeapon.draggingPoint.useGravity = true;
					offhandWeapon.draggingBall.transform.parent = mc.transform;

					localPos = mc.transform.InverseTransformPoint(offhandWeapon.draggingBall.transform.position);
					draggingBallPositionLeft = localPos;
				}
			}
		}

		/// <summary>
		/// Plays one step of the left swing. A null, polearm or throwing offhand item ends the pose
		/// at once without a cooldown. Otherwise it slerps from start to end over animTime and
		/// starts the DGAP_RESET_MAX cooldown once the rate reaches 1.
		/// </summary>
		private void DealWithLeftAnimPose(Draggingable offhandWeapon)
		{
			if (offhandWeapon == null || offhandWeapon is PolearmWeapon || offhandWeapon is ThrowWeapon)
			{
                DealWithLeftAnimPose_End(offhandWeapon);
                
                currentLeftAnimPose = null;
				return;
			}

			// The rate uses the time before this step's advance, as on the right arm.
			float rate = currentLeftAnimPose.currentAnimTime /currentLeftAnimPose.animTime;
			if (rate >= 1)
			{
                DealWithLeftAnimPose_End(offhandWeapon);
                
                currentLeftAnimPose = null;

                DleftPose_GapRest = DGAP_RESET_MAX;
				return;
			}

			Quaternion start = Quaternion.Euler(currentLeftAnimPose.shoulderAnglesStart);
			Quaternion target = Quaternion.Euler(currentLeftAnimPose.shoulderAnglesEnd);
			shoulderLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

			start = Quaternion.Euler(currentLeftAnimPose.upperArmAnglesStart);
			target = Quaternion.Euler(currentLeftAnimPose.upperArmAnglesEnd);
			upperArmLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

			start = Quaternion.Euler(currentLeftAnimPose.elbowAnglesStart);
			target = Quaternion.Euler(currentLeftAnimPose.elbowAnglesEnd);
			elbowLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);

			start = Quaternion.Euler(currentLeftAnimPose.lowerArmAnglesStart);
			target = Quaternion.Euler(currentLeftAnimPose.lowerArmAnglesEnd);
			lowerArmLeft.transform.localRotation = Quaternion.Slerp(start, target, rate);
            // Time advances after drawing, ready for the next physics step.
            currentLeftAnimPose.currentAnimTime = currentLeftAnimPose.currentAnimTime + Time.fixedDeltaTime; 
        }

		/// <summary>
		/// One physics step of the spring that pulls an arm's item toward its drag target.
		/// </summary>
		private void DraggingArmWithWeapon(Draggingable dragHandler, Vector3 draggingPosition)
		{
			GameObject draggingBall = dragHandler.draggingBall;

			// The ball is a child of the character, so the character-local target becomes a world
			// position that moves with the character.
			draggingBall.transform.localPosition = draggingPosition;
			// Gap from the dragging point to the ball, in world units.
			Vector3 delta = draggingBall.transform.position - dragHandler.draggingPoint.transform.position;
			// The force grows with distance: a 0.1-unit gap with no adjustment gives 0.1 × 280 =
			// 28.
			dragHandler.draggingPoint.AddForce(delta * (DRAGGING_ARM_FORCE + dragHandler.draggingPowerAdjust));
			// Velocity is zeroed after AddForce, which Unity applies during the coming physics
			// step. Each step the point therefore moves only by that step's force and carries no
			// speed over.
			dragHandler.draggingPoint.velocity = Vector3.zero;
		}

		/// <summary>
		/// Entry point for local input. mouseX and mouseY are deltas, used both to move the drag
		/// target and to detect swings. Does nothing while the character is dying or dead, or while
		/// a ThrowWeapon is held.
		/// </summary>
		public void BrandishWeapons(MixedCharacter character, float mouseX, float mouseY, bool leftMouse, bool rightMouse)
		{
            if (mc.GetCharacterStatus() == MixedCharacter.CHARACTER_STATUS_DYING || mc.GetCharacterStatus() == MixedCharacter.CHARACTER_STATUS_DEAD)
            {
                return;
            }

            if (weapon != null && weapon is ThrowWeapon)
				return;

			// The right arm is handled first, with the main item and the right button.
			BrandishWeapon(character, 
				mouseX, mouseY, 
				rightMouse, 
				shoulderRight, upperArmRight, elbowRight, lowerArmRight, handRight, 
				GetMainDragStuff(), 
				ref isDraggingArmRight, 
				ref draggingBallPositionRight, 
				false);

			// The left arm follows as the mirror, with the offhand item and the left button.
			BrandishWeapon(character, 
				mouseX, mouseY, 
				leftMouse, 
				shoulderLeft, upperArmLeft, elbowLeft, lowerArmLeft, handLeft, 
				GetOffhandDragStuff(), 
				ref isDraggingArmLeft, 
				ref draggingBallPositionLeft, 
				true);
		}

		/// <summary>
		/// Handles one arm in three states. Button up releases it. On the first held frame, a drag
		/// starts from the hand's position with a prepare pose. While held, it starts a swing when
		/// the larger mouse axis reaches 0.95, or otherwise nudges the drag target and clamps it to
		/// reach limits. mirror is true for the left arm and flips sides, bounds and swing
		/// directions.
		/// </summary>
		private void BrandishWeapon(
			MixedCharacter character, float mouseX, float mouseY, bool mouseDown, 
			Rigidbody shoulder, Rigidbody upperArm, Rigidbody elbow, Rigidbody lowerArm, GameObject hand, 
			Draggingable armWeapon, 
			ref bool dragging, ref Vector3 draggingPosition, 
			bool mirror)
		{
			// Reused for each case below; it always holds a character-local position.
			Vector3 draggingBallLocalPositionToCharacter = Vector3.zero;
			//No weapon, let hands alone
			if (armWeapon == null)
			{
				// No item on this arm (a weapon with no offhand part): the arm is marked not
				// dragging and left to physics.
				dragging = false;
				return;
			}

			//mouse Up
			if (mouseDown == false)
			{
				NotBrandishWeapon(ref dragging, shoulder, upperArm, elbow, lowerArm, armWeapon);
			}
			else if (dragging == false)
			{
				// First frame of a press.
				dragging = true;

				// The hand's position picks the prepare pose.
				draggingBallLocalPositionToCharacter = character.transform.InverseTransformPoint(hand.transform.position);

                // A polearm is held in both hands, so both arms lose gravity. The weapon's drag
                // fix is removed before any joints move and set up again afterwards.
                if(armWeapon is PolearmWeapon)
                {
                    shoulderLeft.useGravity = false;
                    upperArmLeft.useGravity = false;
                    elbowLeft.useGravity = false;
                    lowerArmLeft.useGravity = false;

                    shoulderRight.useGravity = false;
                    upperArmRight.useGravity = false;
                    elbowRight.useGravity = false;
                    lowerArmRight.useGravity = false;

                    PolearmWeapon pww = (PolearmWeapon)armWeapon;
                    pww.RemoveDragFix();

                    // The two-handed prepare pose is applied only when mirror is false.
                    if (mirror == false)
                    {
                        // Nearest prepare pose, chosen by the hand's height alone.
                        MixedCharacterArmPreparePose_PW pose = MixedCharacterArmPreparePose_PW.GetPreparePoseNearest(draggingBallLocalPositionToCharacter.y);

                        shoulderLeft.transform.localEulerAngles = pose.leftShoulderAngles;
                        upperArmLeft.transform.localEulerAngles = pose.leftUpperArmAngles;
                        elbowLeft.transform.localEulerAngles = pose.leftElbowAngles;
                        lowerArmLeft.transform.localEulerAngles = pose.leftLowerArmAngles;
                        //====

                        shoulderRight.transform.localEulerAngles = pose.rightShoulderAngles;
                        upperArmRight.transform.localEulerAngles = pose.rightUpperArmAngles;
                        elbowRight.transform.localEulerAngles = pose.rightElbowAngles;
                        lowerArmRight.transform.localEulerAngles = pose.rightLowerArmAngles;

                    }

                    pww.ResetDragFix(this);
                }
                else
                {
                    // Nearest prepare pose for this arm, chosen from the hand's full local
                    // position and mirrored for the left.
                    MixedCharacterArmPreparePose pose = MixedCharacterArmPreparePose.GetPreparePoseNearest(draggingBallLocalPositionToCharacter, mirror);

                    shoulder.transform.localEulerAngles = pose.shoulderAngles;
                    shoulder.useGravity = false;
                    upperArm.transform.localEulerAngles = pose.upperArmAngles;
                    upperArm.useGravity = false;
                    elbow.transform.localEulerAngles = pose.elbowAngles;
                    elbow.useGravity = false;
                    lowerArm.transform.localEulerAngles = pose.lowerArmAngles;
                    lowerArm.useGravity = false;

					// If weapon is fists, turn on the collider
					if (armWeapon is MixedCharacterFist)
					{
						// Fists are the only items whose hit collider is switched on here.
						MixedCharacterFist fist = (MixedCharacterFist)armWeapon;
						Collider fistCollider = fist.cbox.GetComponent<Collider>();
						fistCollider.enabled = true;
					}
				}

				//=========
				armWeapon.draggingPoint.useGravity = true;
				// Parenting to the character makes the ball's localPosition the character-space
				// target that FixedUpdate writes.
				armWeapon.draggingBall.transform.parent = character.transform;
				// The target starts at the ball's current local position, so the first pull does
				// not jump.
				draggingBallLocalPositionToCharacter = character.transform.InverseTransformPoint(armWeapon.draggingBall.transform.position);
				draggingPosition = draggingBallLocalPositionToCharacter;
			}
			//mouseDown == true;
			else
			{
				bool isMouseX_Main = false;
				float mouseValueMain = 0;
				//Dragging 

                //Extra mouse
                if (Mathf.Abs(mouseX) > Mathf.Abs(mouseY))
                {
                    // The larger axis decides between swing and drag. On a tie, Y counts as the
                    // main axis.
                    isMouseX_Main = true;
                    mouseValueMain = Mathf.Abs(mouseX);
                }
                else
                {
                    isMouseX_Main = false;
                    mouseValueMain = Mathf.Abs(mouseY);
                }

                // Swing threshold on the main axis; smaller movements fall through to dragging
                // below.
                if (Mathf.Abs(mouseValueMain) >= 0.95f)
                {
                    // No new swing while this arm is already playing one, or during its 0.25 s
                    // cooldown after a finished swing.
                    if (mirror && currentLeftAnimPose != null)
                        return;
					else if (mirror && DleftPose_GapRest > 0)
						return;
                    else if (mirror == false && currentRightAnimPose != null)
                        return;
					else if (mirror == false && DRightPose_GapRest > 0)
						return;

                    // A swing becomes diagonal when the minor axis is at least half of the main
                    // axis.
                    float DirAdjust_Min = 0.5f;

                    // Right-arm codes: 1 for negative X, 2 for positive X, 3 for positive Y, 4 for
                    // negative Y, and 5–8 for diagonals. The left arm swaps 1 and 2 and mirrors
                    // the diagonals, while 3 and 4 stay. Example, right arm: mouseX −1.2 and
                    // mouseY 0.7 give X as main and code 1; since 0.7 ≥ 0.6 and Y is positive, the
                    // code becomes 5. The left arm would get 7.
                    byte animDirType = 0;
                    if (isMouseX_Main && mouseX < 0)
                    {
                        animDirType = (byte)((!mirror) ? 1 : 2);
                        if (Mathf.Abs(mouseY) >= Mathf.Abs(mouseX) * DirAdjust_Min)
                        {
                            if (mouseY > 0)
                            {
                                animDirType = (byte)((!mirror) ? 5 : 7);
                            }
                            else if (mouseY < 0)
                            {
                                animDirType = (byte)((!mirror) ? 6 : 8);
                            }
                        }
                    }
                    else if (isMouseX_Main && mouseX > 0)
                    {
                        // Positive X: code 2 on the right arm, 1 on the left; diagonals give 7/5
                        // upward and 8/6 downward.
                        animDirType = (byte)((!mirror) ? 2 : 1);
                        if (Mathf.Abs(mouseY) >= Mathf.Abs(mouseX) * DirAdjust_Min)
                        {
                            if (mouseY > 0)
                            {
                                animDirType = (byte)((!mirror) ? 7 : 5);
                            }
                            else if (mouseY < 0)
                            {
                                animDirType = (byte)((!mirror) ? 8 : 6);
                            }
                        }
                    }
                    else if (isMouseX_Main == false && mouseY < 0)
                    {
                        // Downward main axis. If X is at least half of Y, positive X gives 8 on
                        // the right and 6 on the left; zero or negative X gives the opposite.
                        animDirType = 4;
                        if (Mathf.Abs(mouseX) >= Mathf.Abs(mouseY) * DirAdjust_Min)
                        {
                            if (mouseX > 0)
                            {
                                animDirType = (byte)((!mirror) ? 8 : 6);
                            }
							else
							{
								animDirType = (byte)((!mirror) ? 6 : 8);
							}
                        }
                    }
                    else if (isMouseX_Main == false && mouseY > 0)
                    {
                        // Upward main axis: positive X gives 7 on the right and 5 on the left,
                        // otherwise 5 on the right and 7 on the left.
                        animDirType = 3;
                        if (Mathf.Abs(mouseX) >= Mathf.Abs(mouseY) * DirAdjust_Min)
                        {
                            if (mouseX > 0)
                            {
                                animDirType = (byte)((!mirror) ? 7 : 5);
                            }
							else
							{
								animDirType = (byte)((!mirror) ? 5 : 7);
							}
                        }
                    }

                    if (animDirType == 0)
                    {
                        return;
                    }

                    // The swing pose lookup uses the hand's position, not the drag target.
                    draggingBallLocalPositionToCharacter = character.transform.InverseTransformPoint(hand.transform.position);

                    //Return coz the same
                    {
                        SingleRightArmPoseSet obj = null;
                        if (mirror)
                        {
                            obj = currentLeftAnimPose;
                        }
                        else
                        {
                            obj = currentRightAnimPose;
                        }

                        if (obj != null && obj.directionType == animDirType)
                        {
                            return;
                        }
                    }

                    // A ThrowWeapon gets no swing pose, so the null check below returns.
                    SingleArmPoseWrapper weaponArmPose = null;
                    if (armWeapon is ThrowWeapon)
                    {
                    }
                    else if (armWeapon is PolearmWeapon)
                    {
                        // The polearm lookup takes no mirror flag; the pose covers both arms.
                        weaponArmPose = SingleArmPoseWrapperGroup.GetSinglePoseWrapper_PW(draggingBallLocalPositionToCharacter, animDirType);
                    }
                    else
                    {
                        weaponArmPose = SingleArmPoseWrapperGroup.GetSinglePoseWrapper(draggingBallLocalPositionToCharacter, mirror, animDirType);
                    }

                    if (weaponArmPose == null)
                    {
                        return;
                    }

                    //====start ani
                    if (mirror)
                    {
                        // Left swings start at time 0 and are then stepped by FixedUpdate.
                        SingleRightArmPoseSet poseSet = weaponArmPose.GetSingleLeftArmPoseSet();
                        if (poseSet != null)
                        {
                            currentLeftAnimPose = poseSet;
                            DealWithLeftAnimPose_Start(armWeapon, 0);
                        }
                    }
                    else
                    {
                        // The flag tells the wrapper whether the item is a polearm. The polearm
                        // path in the pose methods needs a SingleRightArmPoseSet_PW back.
                        SingleRightArmPoseSet poseSet = weaponArmPose.GetSingleRightArmPoseSet(armWeapon is PolearmWeapon);
                        if (poseSet != null)
                        {
                            currentRightAnimPose = poseSet;
                            DealWithRightAnimPose_Start(armWeapon, 0);
                        }
                    }
                }
                else
                {
                    // Dragging is blocked while this arm plays a swing, because the pose owns the
                    // joints.
                    SingleRightArmPoseSet obj = null;
                    if (mirror)
                    {
                        obj = currentLeftAnimPose;
                    }
                    else
                    {
                        obj = currentRightAnimPose;
                    }

                    if (obj != null)
                    {
                        return;
                    }

                    //get offset direction

                    Vector3 CUp = character.transform.up;
                    Vector3 CRight = character.transform.right;

                    // New target: the ball's world position moved along the character's right and
                    // up axes by the scaled mouse delta, then taken into character space.
                    draggingBallLocalPositionToCharacter = armWeapon.draggingBall.transform.position
                        + CRight * mouseX * DRAGGING_MOUSE_DELTA_RATE_X
                        + CUp * mouseY * DRAGGING_MOUSE_DELTA_RATE_Y;

                    draggingBallLocalPositionToCharacter = character.transform.InverseTransformPoint(draggingBallLocalPositionToCharacter);

                    bool isPW = false;
                    if (armWeapon != null && armWeapon is PolearmWeapon)
                    {
                        isPW = true;
                    }

                    // Height becomes a reach angle: a target at y 2.0 gives (2.0 − 1.64) / 0.015 =
                    // 24, passed on as the Euler angle (−24, 0, 0).
                    float y = (draggingBallLocalPositionToCharacter.y - DRAGGING_CHARACTER_CLAVICLE_CENTER_Y);
                    y = y / DRAGGING_CHARACTER_CLAVICLE_CENTER_Y_TO_ANGLE;
                    // Reach is 1.515 plus the weapon's own extension. For a polearm it is replaced
                    // by a fixed 1.5, so draggingBoundsExtension has no effect on polearms.
                    float armLength = 1.515f + armWeapon.draggingBoundsExtension;
                    if (isPW)
                    {
                        armLength = 1.5f;
                    }
                    // The point armLength ahead of the pivot is rotated by that angle. Only the z
                    // of the result is kept and replaces the target's z, so forward reach follows
                    // from height rather than from the mouse.
                    Vector3 fixV3 = Util.RotatePointAroundPivot(new Vector3(0, DRAGGING_CHARACTER_CLAVICLE_CENTER_Y, armLength), new Vector3(0, DRAGGING_CHARACTER_CLAVICLE_CENTER_Y, 0), new Vector3(-y, 0, 0));
                    draggingBallLocalPositionToCharacter.z = fixV3.z;

                    //check bound on side

                    float boundMax = DRAGGING_CHARACTER_SHOULDER_X + armLength;
                    // Side bounds span armLength on each side of the shoulder. With no extension,
                    // the right arm allows x from −1.005 to 2.025 and the left arm from −2.025 to
                    // 1.005.
                    float boundMin = DRAGGING_CHARACTER_SHOULDER_X - armLength;
                    if (mirror == true)
                    {
                        boundMax = -(DRAGGING_CHARACTER_SHOULDER_X) + armLength;
                        boundMin = -(DRAGGING_CHARACTER_SHOULDER_X) - armLength;
                    }

                    // A polearm overrides the side range to ±0.55, whichever arm this is.
                    if (isPW)
                    {
                        boundMax = 0.55f;
                        boundMin = -0.55f;
                    }

                    // z is capped at armLength. A polearm is also kept at least 0.68 forward, a
                    // check made only when the cap did not apply.
                    if (draggingBallLocalPositionToCharacter.z > armLength)
                    {
                        draggingBallLocalPositionToCharacter.z = armLength;
                    }
                    else if (isPW && draggingBallLocalPositionToCharacter.z < 0.68f)
                    {
                        draggingBallLocalPositionToCharacter.z = 0.68f;
                    }
                    if (draggingBallLocalPositionToCharacter.x > boundMax)
                    {
                        draggingBallLocalPositionToCharacter.x = boundMax;
                    }
                    else if (draggingBallLocalPositionToCharacter.x < boundMin)
                    {
                        draggingBallLocalPositionToCharacter.x = boundMin;
                    }

                    // Inside the shoulder width (|x| ≤ 0.51) the target may reach back to z −0.26;
                    // outside it, the target must stay at least 0.55 in front.
                    if ((draggingBallLocalPositionToCharacter.x <= DRAGGING_CHARACTER_SHOULDER_X) && (draggingBallLocalPositionToCharacter.x >= -(DRAGGING_CHARACTER_SHOULDER_X)))
                    {
                        if (draggingBallLocalPositionToCharacter.z < -DRAGGING_CHARACTER_BOUNDS_Z_MIN)
                        {
                            draggingBallLocalPositionToCharacter.z = -DRAGGING_CHARACTER_BOUNDS_Z_MIN;
                        }
                    }
                    else
                    {
                        if (draggingBallLocalPositionToCharacter.z < DRAGGING_CHARACTER_BOUNDS_Z_FRONT_MIN)
                        {
                            draggingBallLocalPositionToCharacter.z = DRAGGING_CHARACTER_BOUNDS_Z_FRONT_MIN;
                        }
                    }

                    {
                        // Height range runs from 0.08 up to armLength + 1.64, which is 3.155 with
                        // no extension; a polearm uses 0.618 to 2.55.
                        float boundMaxY = armLength + DRAGGING_CHARACTER_CLAVICLE_CENTER_Y;
                        float boundMinY = DRAGGING_CHARACTER_BOUNDS_Y_MIN;
                        if (isPW)
                        {
                            boundMaxY = 2.55f;
                            boundMinY = 0.618f;
                        }
                        if (draggingBallLocalPositionToCharacter.y < boundMinY)
                        {
                            draggingBallLocalPositionToCharacter.y = boundMinY;
                        }
                        else if (draggingBallLocalPositionToCharacter.y > boundMaxY)
                        {
                            draggingBallLocalPositionToCharacter.y = boundMaxY;
                        }
                    }

                    // Only the stored target changes here; FixedUpdate moves the ball to it on the
                    // next physics step.
                    draggingPosition = draggingBallLocalPositionToCharacter;
                }
			}
		}

		/// <summary>
		/// Releases both arms, and RemoveWeapon calls it before detaching. Skipped entirely while a
		/// ThrowWeapon is held. With a polearm, both arms are released and the weapon's drag state
		/// is reset before the per-arm calls repeat the release for each arm's item. Running swing
		/// poses are not touched.
		/// </summary>
		public void NotBrandishWeapons()
		{
			if (weapon != null && weapon is ThrowWeapon)
				return;

            if (weapon != null && weapon is PolearmWeapon)
            {
                isDraggingArmRight = isDraggingArmLeft = false;

                shoulderLeft.useGravity = true;
                upperArmLeft.useGravity = true;
                elbowLeft.useGravity = true;
                lowerArmLeft.useGravity = true;

                shoulderRight.useGravity = true;
                upperArmRight.useGravity = true;
                elbowRight.useGravity = true;
                lowerArmRight.useGravity = true;

                weapon.ResetDraggingStuff();
            }

            NotBrandishWeapon(ref isDraggingArmLeft, shoulderLeft, upperArmLeft, elbowLeft, lowerArmLeft, GetOffhandDragStuff());
            NotBrandishWeapon(ref isDraggingArmRight, shoulderRight, upperArmRight, elbowRight, lowerArmRight, GetMainDragStuff());
		}

        /// <summary>
        /// Releases one arm: clears its drag flag, gives all four segments gravity again, and
        /// resets the item's drag state. A null item skips only the reset.
        /// </summary>
        private static void NotBrandishWeapon(ref bool dragging, Rigidbody shoulder, Rigidbody upperArm, Rigidbody elbow, Rigidbody lowerArm, Draggingable armWeapon)
        {
            dragging = false;
            shoulder.useGravity = true;
            upperArm.useGravity = true;
            elbow.useGravity = true;
            lowerArm.useGravity = true;

            if (armWeapon == null)
                return;
            
            armWeapon.ResetDraggingStuff();
        }
    }
}
