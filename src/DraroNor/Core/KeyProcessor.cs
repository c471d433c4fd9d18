using UnityEngine;

namespace DraroNor.Core
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class KeyProcessor : MonoBehaviour
    {
        public void Init(int controllerCode, KeyProcessorListener listener) { }
        public int GetControllerCode() { return 0; }
        public void SetKeyProcessListener(KeyProcessorListener listener) { }
    }
}
