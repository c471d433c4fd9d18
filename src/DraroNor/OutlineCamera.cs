/*
 * Switches a set of outline image effects on or off together; the settings code reaches it through
 * Camera.main.
 */
using UnityEngine;
using DraroNor.Shaders;

namespace DraroNor
{
    public class OutlineCamera : MonoBehaviour
    {
        public OutlineImageEffect[] outlines;

        public void EnableOutlines(bool enable)
        {
            // A null or empty array does nothing, and null entries are skipped.
            if(outlines == null || outlines.Length <= 0)
            {
                return;
            }
            for (int i = 0; i < outlines.Length; i++)
            {
                OutlineImageEffect outline = outlines[i];
                if (outline == null)
                {
                    continue;
                }
                outline.enabled = enable;
            }
        }
    }
}
