using UnityEngine;

namespace DraroNor
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class UIViewJoysticks : MonoBehaviour
    {
        public void Open() { }
        public void Close() { }
    }
}
