/*
 * Holds editor-assigned references to the tutorial's flashing objects, weapons and target health.
 * It has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Networking;
using DraroNor.Core.Weapon;

namespace DraroNor
{
    public class TutorialsMode : MonoBehaviour
    {
        public FlashObj center;
        public TutorialCenterArea centerArea;
        public FlashObj box;
        public FlashObj axe;
        public TFlashMan man;

        public ThrowWeapon boxWeapon;
        public MeleeWeapon axeWeapon;
        public DraroNor.Core.Hurtable manHp;
    }
}
