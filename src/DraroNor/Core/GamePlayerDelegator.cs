namespace DraroNor.Core
{
    /// <summary>
    /// The network player behind a character shell.
    /// </summary>
    public interface GamePlayerDelegator
    {
        void OnHpChanged(byte subSiteCode, int hp);
        void OnStateKeyChanged(float mouseX, float mouseY, bool leftMouse, bool rightMouse, float vertical, float horizontal, bool jump, byte subSiteCode);
        void OnWeaponKeyPressed(byte subSiteCode);
    }
}
