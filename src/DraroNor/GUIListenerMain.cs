namespace DraroNor
{
    /// <summary>
    /// What the main menu GUI asks of the menu scene.
    /// </summary>
    public interface GUIListenerMain
    {
        void OnPlayMenuSound();
        void OnMenuStartTutorial();
        void OnMenuQuit();
        void OnMenuSinglePlayer();
        void OnMenuLocalMultiPlayers();
        void OnMenuLANGame();
        void OnMenuLANServer_Host();
        void OnMenuLANServer_Cancel();
        void OnMenuLANServer_Join(string ip);
        void OnMenuInviteFriendsOnSteam();
        void OnMenuOptionsUpdate();
    }
}
