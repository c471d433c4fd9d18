using UnityEngine;

namespace DraroNor
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class UIOptions : MonoBehaviour
    {
        public void Open() { }
        public void Close() { }
        public void Save() { }
    }
}
