using UnityEngine;

namespace DraroNor.Core
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class Hurtable : MonoBehaviour
    {
        public float hp = 1000;
        public byte playerCode;
        public HurtableListener htListener;

        public bool BeAttack(byte attackerCode, bool melee, float damage) { return false; }
    }
}
