using UnityEngine.Networking;

namespace DraroNor
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class NetworkManagerWrapper : NetworkManager
    {
        public byte gameType;

        public static NetworkManagerWrapper GetWrapperSingleton()
        {
            return singleton as NetworkManagerWrapper;
        }

        public void StartGameTutorials() { }
        public void StartGameSingle() { }
        public void StartGameLocalMultiPlayers() { }
        public void StartGameLANGame() { }
    }
}
