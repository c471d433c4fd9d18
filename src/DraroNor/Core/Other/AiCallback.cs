using UnityEngine;

namespace DraroNor.Core.Other
{
    /// <summary>
    /// What the Ai asks of the player it drives and sends back to it.
    /// </summary>
    public interface AiCallback
    {
        bool OnIsServer();
        Transform GetMainCharacterTransform();
        bool HasWeapon_AI();
        byte GetSiteCode();
        void OnAiMoveUpdate(Vector3 target, bool isMoving);
        void OnStateKeyChanged_AI(float mouseX, float mouseY, bool leftMouse, bool rightMouse, float vertical, float horizontal, bool jump, byte subSiteCode);
        void OnWeaponKeyPressed_AI(byte subSiteCode);
    }
}
