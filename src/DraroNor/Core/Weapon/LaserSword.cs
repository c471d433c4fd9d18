/*
 * Shows the swordpart object only while the weapon is on a character, switching it after the
 * MeleeWeapon setup or removal has run.
 */
using DraroNor.Core.Character;
using UnityEngine;

namespace DraroNor.Core.Weapon
{
    public class LaserSword : MeleeWeapon
    {
        public GameObject swordpart;

        public override void SetupOnCharacter(MixedCharacterUpperPart upperPart)
        {
            base.SetupOnCharacter(upperPart);
            swordpart.SetActive(true);
        }

        // Update is called once per frame
        private void Update()
        {

        }

        public override void RemoveFromCharacter(MixedCharacterUpperPart character)
        {
            base.RemoveFromCharacter(character);
            swordpart.SetActive(false);
        }
    }
}
