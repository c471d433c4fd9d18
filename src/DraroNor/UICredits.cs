using UnityEngine;

namespace DraroNor
{
    /// <summary>
    /// Credits view. Open shows it, Close hides it (also when already hidden).
    /// </summary>
    public class UICredits : MonoBehaviour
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
