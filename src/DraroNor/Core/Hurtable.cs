using UnityEngine;

namespace DraroNor.Core
{
    /// <summary>
    /// Takes the hits on a fighter body (or the tutorial dummy). Hits from its own seat and hits on
    /// the dead do not land; a killing hit credits the attacker's seat.
    /// </summary>
    public class Hurtable : MonoBehaviour
    {
        public float hp = 1000;
        public byte playerCode;
        public HurtableListener htListener;

        /// <summary>
        /// Returns whether the hit landed; callers play their effects only then. Seat 0 is a
        /// hazard.
        /// </summary>
        public bool BeAttack(byte attackerCode, bool melee, float damage)
        {
            if (hp <= 0 || attackerCode == playerCode)
            {
                return false;
            }

            hp -= damage;

            if (htListener != null)
            {
                htListener.OnHpChanged((int) hp);
            }

            if (hp <= 0)
            {
                GameScene scene = GameScene.GetGameSceneSingleton();
                if (scene != null && scene.gameManager != null)
                {
                    scene.gameManager.SomeOneKillMe(attackerCode);
                }
            }
            return true;
        }
    }
}
