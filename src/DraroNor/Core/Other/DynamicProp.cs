using UnityEngine;

namespace DraroNor.Core.Other
{
    /// <summary>
    /// A networked prop of an arena. Status: 0 none, 1 loose in the world, 2 placed in its group,
    /// 3 held, 4 raised, 5 thrown.
    /// </summary>
    public class DynamicProp : MonoBehaviour
    {
        // Its id in the sync strings; 0 means none.
        public int identifier;
        public byte status;
        // The pose the prop falls to when its group crashes.
        public Vector3 crashPosition;
        public Vector3 crashRotation;

        /// <summary>
        /// Called on each prop still placed when its group crashes: it lies loose at its crash
        /// pose. Returns whether its status changed.
        /// </summary>
        public virtual bool StatusChangedWhenGroupCrashed()
        {
            status = 1;
            transform.position = crashPosition;
            transform.eulerAngles = crashRotation;
            return true;
        }
    }
}
