using UnityEngine;

namespace DraroNor.Core
{
    /// <summary>
    /// One record of Configs/Moves: the key sequence that triggers a move for a weapon and status.
    /// </summary>
    public class Move
    {
        public int code;
        public string keySequence;
        public Object prefab;
        public byte characterWeapon;
        public byte characterStatus;
    }
}
