using UnityEngine;

namespace DraroNor.Core.Other
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class DynamicPropGroup : MonoBehaviour
    {
        public int identifier;
        public DynamicProp[] props;

        public string GetSyncString()
        {
            return null;
        }
    }
}
