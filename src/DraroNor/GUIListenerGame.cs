namespace DraroNor
{
    /// <summary>
    /// What the in-game menu asks of the game scene.
    /// </summary>
    public interface GUIListenerGame
    {
        void OnPlayMenuSound();
        void OnSetLogicPause(bool paused);
        void OnMenuAddRobot();
        void OnMenuRemoveAllRobot();
        void OnMenuOptionsUpdate();
        void OnMenuQuitGame();
        bool OnShouldOpen();
    }
}
