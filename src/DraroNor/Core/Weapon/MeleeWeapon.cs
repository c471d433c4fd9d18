/*
 * Mounts a one-handed melee weapon. SetupOnCharacter poses the right arm with fixed local angles,
 * parents the weapon to the right lower arm at its setup offset and scale, pins its dragging point
 * to that arm with a FixedJoint, and gives its hit box the wearer's player code.
 * RemoveFromCharacter runs the base removal and then resets that code to 0.
 */
using UnityEngine;
using DraroNor.Core.Character;

namespace DraroNor.Core.Weapon
{
    public class MeleeWeapon : BaseWeapon
    {
        /// <summary>
        /// Sets only the right arm; the left arm keeps whatever pose it had.
        /// </summary>
        private void AdjustArms(MixedCharacterUpperPart upperPart)
        {
            upperPart.shoulderRight.transform.localEulerAngles = new Vector3(-65.208f, 0, 0);
            upperPart.upperArmRight.transform.localEulerAngles = new Vector3(-65.208f, 0, -26.209f);
            upperPart.elbowRight.transform.localEulerAngles = new Vector3(-12.121f, -27.982f, 6.366f);
            upperPart.lowerArmRight.transform.localEulerAngles = new Vector3(-12.121f, -27.982f, -22.755f);
        }

        public override void SetupOnCharacter(MixedCharacterUpperPart upperPart)
        {
            AdjustArms(upperPart);
            // Parenting comes before the local position, rotation and scale, so those values apply
            // relative to the lower arm.
            this.transform.parent = upperPart.lowerArmRight.transform;
            this.transform.localPosition = this.setupPosition;
            this.transform.localEulerAngles = this.setupRotation;
            this.transform.localScale = new Vector3(this.scaleSupport, this.scaleSupport, this.scaleSupport);
            ToBeWeared(upperPart.mixedCharacterLayer);
            Joint j = draggingPoint.gameObject.AddComponent<FixedJoint>();
            if (j != null)
            {
                j.connectedBody = upperPart.lowerArmRight;
            }
            this.cbox.playerCode = upperPart.playerCode;
        }

        // Update is called once per frame
        void Update()
        {

        }

        public override void RemoveFromCharacter(MixedCharacterUpperPart character)
        {
            base.RemoveFromCharacter(character);
            // Zero is the code for a hit box that belongs to no player.
            this.cbox.playerCode = 0;
        }
    }
}
