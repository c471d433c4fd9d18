using UnityEngine;

namespace DraroNor.Core.Other
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class DynamicProp : MonoBehaviour
    {
        public int identifier;
        public byte status;
        public Vector3 crashPosition;
        public Vector3 crashRotation;

        public virtual bool StatusChangedWhenGroupCrashed()
        {
            return false;
        }
    }
}
