using UnityEngine;

namespace DraroNor
{
    /// <summary>
    /// Help view. Open shows it, Close hides it (also when already hidden).
    /// </summary>
    public class UIHelps : MonoBehaviour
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
