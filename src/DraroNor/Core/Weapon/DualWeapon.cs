/*
 * Equips a melee weapon by posing both arms and cloning itself into the left hand as an offhand
 * copy. The clone is worn, jointed to the left lower arm and credited to the same player.
 * RemoveFromCharacter clears the main hit box's player code and destroys the clone.
 */
using DraroNor.Core.Character;
using UnityEngine;

namespace DraroNor.Core.Weapon
{
    public class DualWeapon : MeleeWeapon
    {
        public Vector3 offhandSetupPosition;
        public Vector3 offhandSetupRotation;

        private BaseWeapon offhandWeapon;

        /// <summary>
        /// Fixed local angles, with the left side mirroring the right by negating y and z:
        /// upperArmRight's z of -26.209 becomes +26.209 on the left.
        /// </summary>
        private void AdjustArms(MixedCharacterUpperPart upperPart)
        {
            upperPart.shoulderRight.transform.localEulerAngles = new Vector3(-65.208f, 0.0f, 0.0f);
            upperPart.upperArmRight.transform.localEulerAngles = new Vector3(-65.208f, 0.0f, -26.209f);
            upperPart.elbowRight.transform.localEulerAngles = new Vector3(-12.121f, -27.982f, 6.366f);
            upperPart.lowerArmRight.transform.localEulerAngles = new Vector3(-12.121f, -27.982f, -22.755f);

            upperPart.shoulderLeft.transform.localEulerAngles = new Vector3(-65.208f, 0.0f, 0.0f);
            upperPart.upperArmLeft.transform.localEulerAngles = new Vector3(-65.208f, 0.0f, 26.209f);
            upperPart.elbowLeft.transform.localEulerAngles = new Vector3(-12.121f, 27.982f, -6.366f);
            upperPart.lowerArmLeft.transform.localEulerAngles = new Vector3(-12.121f, 27.982f, 22.755f);
        }

        public override void SetupOnCharacter(MixedCharacterUpperPart upperPart)
        {
            AdjustArms(upperPart);

            // The whole game object is copied, so the clone carries the same component type and
            // its own cbox.
            GameObject weaponInstance = GameObject.Instantiate(base.gameObject);
            weaponInstance.transform.parent = upperPart.lowerArmLeft.transform;
            weaponInstance.transform.localPosition = offhandSetupPosition;
            weaponInstance.transform.localEulerAngles = offhandSetupRotation;
            weaponInstance.transform.localScale = new Vector3(scaleSupport, scaleSupport, scaleSupport);

            offhandWeapon = weaponInstance.GetComponent<BaseWeapon>();
            offhandWeapon.ToBeWeared(upperPart.mixedCharacterLayer);

            // The joint goes on the clone's draggingPoint and binds it to the left lower arm's
            // body.
            Joint joint = offhandWeapon.draggingPoint.gameObject.AddComponent<FixedJoint>();
            if (joint != null)
            {
                joint.connectedBody = upperPart.lowerArmLeft;
            }

            // The cast holds because the clone is a DualWeapon; the clone's cbox must be assigned,
            // or this line throws.
            MeleeWeapon mw = (MeleeWeapon)offhandWeapon;
            mw.cbox.playerCode = upperPart.playerCode;

            base.SetupOnCharacter(upperPart);
        }

        public override void RemoveFromCharacter(MixedCharacterUpperPart character)
        {
            base.RemoveFromCharacter(character);
            
            // Reset after the base removal; the clone needs no reset because it is destroyed just
            // below.
            cbox.playerCode = 0;

            if (offhandWeapon != null)
            {
                GameObject.Destroy(offhandWeapon.gameObject); // 销毁副手形态的武器
                offhandWeapon = null;
            }
        }

        public override BaseWeapon GetOffhandWeapon()
        {
            return offhandWeapon;
        }
    }
}
