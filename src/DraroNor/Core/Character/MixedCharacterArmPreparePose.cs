/*
 * Stores fixed arm poses as Euler angles for shoulder, upper arm, elbow and lower arm, and returns
 * the one nearest to a query. The _PW class keeps both arms in each pose and keys each pose by a
 * single height y. The other class keeps one arm per pose, keyed by a hand position relative to
 * the character, and builds its left list by mirroring each right pose. Both classes fill their
 * static lists on the first lookup, then run a linear nearest-distance search that keeps the
 * earliest pose on ties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DraroNor.Core.Character
{
    public class MixedCharacterArmPreparePose_PW
    {
        public Vector3 leftShoulderAngles;
        public Vector3 leftUpperArmAngles;
        public Vector3 leftElbowAngles;
        public Vector3 leftLowerArmAngles;

        public Vector3 rightShoulderAngles;
        public Vector3 rightUpperArmAngles;
        public Vector3 rightElbowAngles;
        public Vector3 rightLowerArmAngles;

        /// <summary>
        /// Height key that GetPreparePoseNearest compares by absolute difference.
        /// </summary>
        public float y;

        /// <summary>
        /// Built on the first lookup and shared by every caller afterwards.
        /// </summary>
        private static List<MixedCharacterArmPreparePose_PW> posePrepares = null;

        /// <summary>
        /// Poses are added in a fixed order, and that order decides which pose wins when two are
        /// equally near.
        /// </summary>
        private static void InitPrepares()
        {
            posePrepares = new List<MixedCharacterArmPreparePose_PW>();


            MixedCharacterArmPreparePose_PW pr = new MixedCharacterArmPreparePose_PW();
            pr.y = 0.9676605f;

            pr.leftShoulderAngles = new Vector3(-68.288f, 0, 0);
            pr.leftUpperArmAngles = new Vector3(-68.288f, 0f, 14.111f);
            pr.leftElbowAngles = new Vector3(-36.332f, 99.257f, -12.379f);
            pr.leftLowerArmAngles = new Vector3(-58.299f, 108.34f, -19.187f);

            pr.rightShoulderAngles = new Vector3(-78.25201f, 0f, 0f);
            pr.rightUpperArmAngles = new Vector3(-78.25201f, 0, -21.983f);
            pr.rightElbowAngles = new Vector3(14.141f, 66.87901f, -0.54f);
            pr.rightLowerArmAngles = new Vector3(14.141f, 66.87901f, -25.368f);

            posePrepares.Add(pr);


            pr = new MixedCharacterArmPreparePose_PW();

            pr.y = 2.10621f;

            pr.leftShoulderAngles = new Vector3(-98.966f, -77.44699f, 71.92699f);
            pr.leftUpperArmAngles = new Vector3(-69.843f, 137.528f, -59.187f);
            pr.leftElbowAngles = new Vector3(-75.123f, 88.118f, -79.349f);
            pr.leftLowerArmAngles = new Vector3(-75.1f, 90.512f, -7.527f);

            pr.rightShoulderAngles = new Vector3(49.648f, -11.579f, -15.862f);
            pr.rightUpperArmAngles = new Vector3(39.155f, -10.995f, -61.35f);
            pr.rightElbowAngles = new Vector3(3.498f, -47.546f, 8.467f);
            pr.rightLowerArmAngles = new Vector3(3.297f, -47.77f, -31.698f);


            posePrepares.Add(pr);

            pr = new MixedCharacterArmPreparePose_PW();

            pr.y = 1.583849f;

            pr.leftShoulderAngles = new Vector3(-81.608f, 94.076f, -89.306f);
            pr.leftUpperArmAngles = new Vector3(-75.61f, 75.292f, -11.033f);
            pr.leftElbowAngles = new Vector3(-55.075f, 93.438f, -78.675f);
            pr.leftLowerArmAngles = new Vector3(-55.126f, 94.3f, -8.709f);

            pr.rightShoulderAngles = new Vector3(69.481f, 29.067f, 31.024f);
            pr.rightUpperArmAngles = new Vector3(63.836f, 57.86f, -33.406f);
            pr.rightElbowAngles = new Vector3(-0.599f, -84.343f, 21.508f);
            pr.rightLowerArmAngles = new Vector3(-0.972f, -84.923f, -29.28f);


            posePrepares.Add(pr);
        }

        // 用撤槍舉起的高度來尋找最近的準備姿勢
        public static MixedCharacterArmPreparePose_PW GetPreparePoseNearest(float _y)
        {
            if (posePrepares == null)
            {
                InitPrepares();
            }
            // A negative dist marks that nothing is chosen yet, so the first pose is always taken.
            // For example, a query of 1.3 gives distances of about 0.332, 0.806 and 0.284 to the
            // three keys, so the third pose is returned.
            float dist = -1f;
            MixedCharacterArmPreparePose_PW result = null;
            foreach (var pr in posePrepares)
            {
                var d = Mathf.Abs(pr.y - _y);
                if (dist < 0 || d < dist)
                {
                    dist = d;
                    result = pr;
                }
            }
            return result;
        }
    }

    public class MixedCharacterArmPreparePose
    {
        public Vector3 shoulderAngles;
        public Vector3 upperArmAngles;
        public Vector3 elbowAngles;
        public Vector3 lowerArmAngles;

        /// <summary>
        /// Hand position in the character's frame that this pose is matched against.
        /// </summary>
        public Vector3 handlerPositionRelatedToCharacter;

        /// <summary>
        /// Authored right-arm poses and their mirrored left-arm copies, index for index;
        /// InitPrepares builds both lists together.
        /// </summary>
        private static List<MixedCharacterArmPreparePose> rightPosePrepares = null;
        private static List<MixedCharacterArmPreparePose> leftPosePrepares = null;

        /// <summary>
        /// Only this class creates poses: GetMirrorPose uses the empty form and InitPrepares the
        /// full one.
        /// </summary>
        private MixedCharacterArmPreparePose()
        {

        }

        private MixedCharacterArmPreparePose(
            float shoulderX, float shoulderY, float shoulderZ,
            float uax, float uay, float uaz,
            float eX, float eY, float eZ,
            float lax, float lay, float laz,
            float hpx, float hpy, float hpz
            )
        {
            this.shoulderAngles = new Vector3(shoulderX, shoulderY, shoulderZ);
            this.upperArmAngles = new Vector3(uax, uay, uaz);
            this.elbowAngles = new Vector3(eX, eY, eZ);
            this.lowerArmAngles = new Vector3(lax, lay, laz);
            this.handlerPositionRelatedToCharacter = new Vector3(hpx, hpy, hpz);
        }

        /// <summary>
        /// mirror selects the left-arm list; the match is by Euclidean distance to each stored hand
        /// position. For example, a handler at (0.8, 1.0, 0.6) is about 0.04 from the first right
        /// pose and over 1 from the others, so the first is returned.
        /// </summary>
        public static MixedCharacterArmPreparePose GetPreparePoseNearest(Vector3 handler, bool mirror)
        {
            // If either list is missing, both are rebuilt.
            if (rightPosePrepares == null || leftPosePrepares == null)
            {
                InitPrepares();
            }
            float dist = -1f;
            MixedCharacterArmPreparePose result = null;
            List<MixedCharacterArmPreparePose> poseList = null;
            if (mirror)
            {
                poseList = leftPosePrepares;
            }
            else
            {
                poseList = rightPosePrepares;
            }
            foreach (var pr in poseList)
            {
                var d = Mathf.Abs(Vector3.Distance(handler, pr.handlerPositionRelatedToCharacter));
                if (dist < 0 || d < dist)
                {
                    dist = d;
                    result = pr;
                }
            }
            return result;
        }

        /// <summary>
        /// Reflects the pose across the character's left-right plane: the hand position negates x,
        /// and each rotation keeps x and negates y and z. Vector3 is a struct, so each assignment
        /// copies and the source pose stays unchanged.
        /// </summary>
        private MixedCharacterArmPreparePose GetMirrorPose()
        {
            var mirror = new MixedCharacterArmPreparePose();

            mirror.shoulderAngles = this.shoulderAngles;
            mirror.shoulderAngles.y = -mirror.shoulderAngles.y;
            mirror.shoulderAngles.z = -mirror.shoulderAngles.z;

            mirror.upperArmAngles = this.upperArmAngles;
            mirror.upperArmAngles.y = -mirror.upperArmAngles.y;
            mirror.upperArmAngles.z = -mirror.upperArmAngles.z;

            mirror.elbowAngles = this.elbowAngles;
            mirror.elbowAngles.y = -mirror.elbowAngles.y;
            mirror.elbowAngles.z = -mirror.elbowAngles.z;

            mirror.lowerArmAngles = this.lowerArmAngles;
            mirror.lowerArmAngles.y = -mirror.lowerArmAngles.y;
            mirror.lowerArmAngles.z = -mirror.lowerArmAngles.z;

            mirror.handlerPositionRelatedToCharacter = this.handlerPositionRelatedToCharacter;
            mirror.handlerPositionRelatedToCharacter.x = -mirror.handlerPositionRelatedToCharacter.x;
            return mirror;
        }

        /// <summary>
        /// Each authored right pose goes in at the same index as its mirror, so both lists end with
        /// three entries in matching order.
        /// </summary>
        private static void InitPrepares()
        {
            rightPosePrepares = new List<MixedCharacterArmPreparePose>();
            leftPosePrepares = new List<MixedCharacterArmPreparePose>();

            MixedCharacterArmPreparePose poseOrigin = new MixedCharacterArmPreparePose
                (
                -65.208f, 0f, 0f,
                -65.208f, 0f, -26.209f,
                -12.121f, -27.982f, 6.366f,
                -12.121f, -27.982f, -22.755f,
                0.8157955f, 1.026705f, 0.5728282f
                );
            rightPosePrepares.Add(poseOrigin);
            // For example, the first pose's hand x of 0.8157955 becomes -0.8157955 for the left
            // arm.
            leftPosePrepares.Add(poseOrigin.GetMirrorPose());

            poseOrigin = new MixedCharacterArmPreparePose
               (
               -75.739f, -6.875f, 4.801f,
               -74.304f, -26.118f, -64.742f,
               -11.539f, -29.156f, 6.611f,
               -11.539f, -29.156f, -38.215f,
               0.5870494f, 1.976141f, 0.7927871f
               );
            rightPosePrepares.Add(poseOrigin);
            leftPosePrepares.Add(poseOrigin.GetMirrorPose());

            poseOrigin = new MixedCharacterArmPreparePose
               (
               1.879f, -8.59f, -0.284f,
               1.806f, -18.132f, -0.591f,
               -0.741f, -66.05f, 0.134f,
               -14.445f, -66.083f, 0.139f,
               1.404472f, 1.687283f, 0.1200055f
               );
            rightPosePrepares.Add(poseOrigin);
            leftPosePrepares.Add(poseOrigin.GetMirrorPose());
        }
    }
}
