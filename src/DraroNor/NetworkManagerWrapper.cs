using UnityEngine.Networking;

namespace DraroNor
{
    /// <summary>
    /// The game's NetworkManager: each start sets the game type (1 single player, 2 local
    /// multiplayer, 3 LAN host) and hosts the game scene (onlineScene), or the tutorial scene.
    /// </summary>
    public class NetworkManagerWrapper : NetworkManager
    {
        // Game scene of the tutorials, set by editor
        public string tutorialScene;

        public byte gameType;

        public static NetworkManagerWrapper GetWrapperSingleton()
        {
            return singleton as NetworkManagerWrapper;
        }

        /// <summary>
        /// A single player session on the tutorial scene; onlineScene stays the match scene.
        /// </summary>
        public void StartGameTutorials()
        {
            string matchScene = onlineScene;
            onlineScene = tutorialScene;
            StartGame(1);
            onlineScene = matchScene;
        }

        public void StartGameSingle()
        {
            StartGame(1);
        }

        public void StartGameLocalMultiPlayers()
        {
            StartGame(2);
        }

        public void StartGameLANGame()
        {
            StartGame(3);
        }

        private void StartGame(byte type)
        {
            gameType = type;
            StartHost();
        }
    }
}
