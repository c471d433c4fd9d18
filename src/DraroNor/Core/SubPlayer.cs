/*
 * Specializes GamePlayer so its main character gets a controller from a stored code:
 * CreateKeyProcessor only records the code, and AutoCreateShell later passes it to
 * mainCharacter.CreateController. The score hooks and the key-processor hook do nothing, and
 * serialization defers to the base class.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

using DraroNor.Core.Weapon;

namespace DraroNor.Core
{
    public class SubPlayer : GamePlayer
    {
        /// <summary>
        /// Stays 0 unless CreateKeyProcessor runs before AutoCreateShell.
        /// </summary>
        private int ctrlcode;

        public SubPlayer()
        {
        }

        public void CreateKeyProcessor(int ctrlCode)
        {
            ctrlcode = ctrlCode;
        }

        protected override void AutoCreateShell()
        {
            mainCharacter.CreateController(ctrlcode);
        }

        protected override void AutoCreateKeyProcessor()
        {
        }

        protected override void OnScoreKilledChange_sub()
        {
        }

        protected override void OnScoreWinChange_sub()
        {
        }

        void UNetVersion()
        {
        }

        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            return base.OnSerialize(writer, forceAll);
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }
    }
}
