using UnityEngine;

namespace DraroNor
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class UIViewKb : MonoBehaviour
    {
        public void Open() { }
        public void Close() { }
    }
}
