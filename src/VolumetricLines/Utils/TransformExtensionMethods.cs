/*
 * Averages a transform's three world-scale axes into one width scale; e.g. (1,2,3) gives 2.
 */
using UnityEngine;

namespace VolumetricLines.Utils
{
    public static class TransformExtensionMethods
    {
        public static float GetGlobalUniformScaleForLineWidth(this Transform trans)
        {
            return (trans.lossyScale.x + trans.lossyScale.y + trans.lossyScale.z) / 3.0f;
        }
    }
}
