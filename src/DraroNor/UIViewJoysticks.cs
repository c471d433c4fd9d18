using UnityEngine;

namespace DraroNor
{
    /// <summary>
    /// Joystick controls view. Open shows it, Close hides it (also when already hidden).
    /// </summary>
    public class UIViewJoysticks : MonoBehaviour
    {
        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
