/*
 * Mounts a weapon held in both hands. SetupOnCharacter poses both arms, parents the weapon to the
 * upper body root at its setup offset with unit scale, raises it through ToBeRised on the
 * character's layer, and pins its dragging point to both lower arms. RemoveFromCharacter calls
 * ToBeUnRised and applies a second fixed arm pose instead of the base removal.
 */
using UnityEngine;
using DraroNor.Core.Character;

namespace DraroNor.Core.Weapon
{
    public class ThrowWeapon : BaseWeapon
    {
        /// <summary>
        /// Left and right values mirror each other: the y and z angles flip sign between sides.
        /// </summary>
        private void AdjustArms(MixedCharacterUpperPart upperPart)
        {
            upperPart.shoulderLeft.transform.localEulerAngles = new Vector3(57.529f, -10.449f, -8.557f);
            upperPart.upperArmLeft.transform.localEulerAngles = new Vector3(56.753f, -10.885f, -11.322f);
            upperPart.elbowLeft.transform.localEulerAngles = new Vector3(-0.086f, 76.158f, 0.040f);
            upperPart.lowerArmLeft.transform.localEulerAngles = new Vector3(-0.069f, 76.170f, 58.851f);

            upperPart.shoulderRight.transform.localEulerAngles = new Vector3(57.529f, 10.449f, 8.557f);
            upperPart.upperArmRight.transform.localEulerAngles = new Vector3(56.753f, 10.885f, 11.322f);
            upperPart.elbowRight.transform.localEulerAngles = new Vector3(-0.086f, -76.158f, -0.040f);
            upperPart.lowerArmRight.transform.localEulerAngles = new Vector3(-0.069f, -76.17f, -58.851f);
        }

        /// <summary>
        /// Pose applied on removal, also mirrored left to right; its right-arm angles match
        /// MeleeWeapon's right-arm pose except for the upper arm z.
        /// </summary>
        private void AdjustArmsAfter(MixedCharacterUpperPart upperPart)
        {
            upperPart.shoulderLeft.transform.localEulerAngles = new Vector3(-65.208f, 0, 0);
            upperPart.upperArmLeft.transform.localEulerAngles = new Vector3(-65.208f, 0, 63.504f);
            upperPart.elbowLeft.transform.localEulerAngles = new Vector3(-12.121f, 27.982f, -6.366f);
            upperPart.lowerArmLeft.transform.localEulerAngles = new Vector3(-12.121f, 27.982f, 22.755f);

            upperPart.shoulderRight.transform.localEulerAngles = new Vector3(-65.208f, 0, 0);
            upperPart.upperArmRight.transform.localEulerAngles = new Vector3(-65.208f, 0, -63.504f);
            upperPart.elbowRight.transform.localEulerAngles = new Vector3(-12.121f, -27.982f, 6.366f);
            upperPart.lowerArmRight.transform.localEulerAngles = new Vector3(-12.121f, -27.982f, -22.755f);
        }

        public override void SetupOnCharacter(MixedCharacterUpperPart upperPart)
        {
            AdjustArms(upperPart);
            // Parented to the upper root rather than to an arm, and scale is reset to 1 instead of
            // scaleSupport.
            this.transform.parent = upperPart.upperRoot.transform;
            this.transform.localPosition = this.setupPosition;
            this.transform.localEulerAngles = this.setupRotation;
            this.transform.localScale = new Vector3(1, 1, 1);
            ToBeRised(upperPart.mixedCharacterLayer);
            // Two joints tie the dragging point to both lower arms at once.
            Joint j = draggingPoint.gameObject.AddComponent<FixedJoint>();
            if(j != null)
            {
                j.connectedBody = upperPart.lowerArmRight;
            }
            j = draggingPoint.gameObject.AddComponent<FixedJoint>();
            if(j != null)
            {
                j.connectedBody = upperPart.lowerArmLeft;
            }
            this.cbox.playerCode = upperPart.playerCode;
        }

        public override void RemoveFromCharacter(MixedCharacterUpperPart character)
        {
            ToBeUnRised();
            AdjustArmsAfter(character);
        }
    }
}
