using UnityEngine;

namespace DraroNor.Shaders
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class OutlineImageEffect : MonoBehaviour
    {
        public Color edgeColor;
        public float minDepthThreshold;
        public float maxDepthThreshold;
    }
}
