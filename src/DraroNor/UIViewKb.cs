using UnityEngine;

namespace DraroNor
{
    /// <summary>
    /// Keyboard controls view. Open shows it, Close hides it (also when already hidden).
    /// </summary>
    public class UIViewKb : MonoBehaviour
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
