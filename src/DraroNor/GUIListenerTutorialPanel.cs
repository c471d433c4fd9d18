namespace DraroNor
{
    /// <summary>
    /// The tutorial panel's confirm buttons.
    /// </summary>
    public interface GUIListenerTutorialPanel
    {
        void OnPlayMenuSound_Confirm();
        void OnStepMoveConfirm();
        void OnStepThrowBoxConfirm();
        void OnStepTakeAxeConfirm();
        void OnCloseTutorials();
    }
}
