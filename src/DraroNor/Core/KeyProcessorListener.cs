namespace DraroNor.Core
{
    /// <summary>
    /// Receives the state of one local controller.
    /// </summary>
    public interface KeyProcessorListener
    {
        void OnStateKeyChanged(float mouseX, float mouseY, bool leftMouse, bool rightMouse, float vertical, float horizontal, bool jump);
        void OnWeaponKeyPressed();
    }
}
