/*
 * Mounts a two-handed polearm. Both arms are posed with fixed local angles and the weapon is
 * parented to the right lower arm; ResetDragFix then places it at its setup offset and pins its
 * dragging point to both lower arms with FixedJoints. RemoveDragFix destroys every FixedJoint on
 * the dragging point, so the two methods together release and re-pin the weapon. Removal from the
 * character is inherited from MeleeWeapon.
 */
using UnityEngine;
using DraroNor.Core.Character;

namespace DraroNor.Core.Weapon
{
        /// <summary>
    /// 长cbox类
    ///     ____:cc=====: 
    ///     |   |   ｜  ｜
    ///     |###|      cbox
    ///     |   |   ｜  ｜
    /// ____| c |:===========:
    ///     
    ///     c:chest 武器正中心，位于人物胸口
    /// </summary>
    public class PolearmWeapon : MeleeWeapon
    {
        /// <summary>
        /// Private, so it is separate from MeleeWeapon's right-arm version; this one poses both
        /// arms.
        /// </summary>
        private void AdjustArms(MixedCharacterUpperPart upperPart)
        {
            upperPart.shoulderLeft.transform.localEulerAngles = new Vector3(-68.288f, 0, 0);
            upperPart.upperArmLeft.transform.localEulerAngles = new Vector3(-68.288f, 0, 14.111f);
            upperPart.elbowLeft.transform.localEulerAngles = new Vector3(-36.332f, 99.257f, -12.379f);
            upperPart.lowerArmLeft.transform.localEulerAngles = new Vector3(-58.299f, 108.34f, -19.187f);

            upperPart.shoulderRight.transform.localEulerAngles = new Vector3(-78.25201f, 0, 0);
            upperPart.upperArmRight.transform.localEulerAngles = new Vector3(-78.25201f, 0, -21.983f);
            upperPart.elbowRight.transform.localEulerAngles = new Vector3(14.141f, 66.87901f, -0.54f);
            upperPart.lowerArmRight.transform.localEulerAngles = new Vector3(14.141f, 66.87901f, -25.368f);
        }

        /// <summary>
        /// Unlike the base, the player code is set before parenting, and position, rotation and
        /// joints are left to ResetDragFix.
        /// </summary>
        public override void SetupOnCharacter(MixedCharacterUpperPart upperPart)
        {
            AdjustArms(upperPart);
            this.cbox.playerCode = upperPart.playerCode;
            this.transform.parent = upperPart.lowerArmRight.transform;
            this.transform.localScale = new Vector3(this.scaleSupport, this.scaleSupport, this.scaleSupport);
            ToBeWeared(upperPart.mixedCharacterLayer);
            ResetDragFix(upperPart);
        }

        /// <summary>
        /// Resets position and rotation relative to the current parent and adds two joints, one per
        /// lower arm; it adds new joints on every call without touching existing ones, and
        /// RemoveDragFix is the counterpart that clears them.
        /// </summary>
        public void ResetDragFix(MixedCharacterUpperPart upperPart)
        {
            this.transform.localPosition = this.setupPosition;
            this.transform.localEulerAngles = this.setupRotation;
            Joint j = draggingPoint.gameObject.AddComponent<FixedJoint>();
            if (j != null)
            {
                j.connectedBody = upperPart.lowerArmRight;
            }
            j = draggingPoint.gameObject.AddComponent<FixedJoint>();
            if (j != null)
            {
                j.connectedBody = upperPart.lowerArmLeft;
            }
        }
        public void RemoveDragFix()
        {
            // Collects all FixedJoints on the dragging point, including both added by
            // ResetDragFix; Unity's Destroy removes them at the end of the frame.
            FixedJoint[] js = draggingPoint.gameObject.GetComponents<FixedJoint>();
            if (js != null)
            {
                for (int i = 0; i < js.Length; i++)
                {
                    FixedJoint j = js[i];
                    if (j != null)
                    {
                        Destroy(j);
                    }
                }
            }
        }
    }
}
