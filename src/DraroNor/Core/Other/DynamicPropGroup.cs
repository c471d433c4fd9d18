using UnityEngine;

namespace DraroNor.Core.Other
{
    /// <summary>
    /// Props placed together (status 2), synced as one string in the game manager's slot of the
    /// same identifier (1 to 6). The first prop to leave its place crashes the group: the others
    /// fall to their crash pose.
    /// </summary>
    public class DynamicPropGroup : MonoBehaviour
    {
        public int identifier;
        public DynamicProp[] props;

        private SceneModuleManagerCallback callback;
        private bool isServer;
        private bool crashed;

        public void Init(SceneModuleManagerCallback cb, bool isServer)
        {
            this.callback = cb;
            this.isServer = isServer;
        }

        /// <summary>
        /// The props' statuses in order, comma-joined, e.g. "2,3,1".
        /// </summary>
        public string GetSyncString()
        {
            string s = string.Empty;
            for (int i = 0; i < props.Length; i++)
            {
                if (i > 0) s += ",";
                s += props[i] != null ? props[i].status : 0;
            }
            return s;
        }

        /// <summary>
        /// A prop changed status; if it is one of this group, the server tells the game manager.
        /// </summary>
        public void OnPropStatusChanged(DynamicProp prop)
        {
            if (System.Array.IndexOf(props, prop) < 0) return;
            if (prop.status != 2) Crash();
            if (isServer && callback != null) callback.OnDynamicPropSyncChanged(this);
        }

        /// <summary>
        /// Clients: a prop off its place in the server's string means the group has crashed.
        /// </summary>
        public void ParseSyncString(string s)
        {
            if (string.IsNullOrEmpty(s)) return;
            foreach (string st in s.Split(','))
            {
                if (byte.Parse(st) != 2)
                {
                    Crash();
                    return;
                }
            }
        }

        private void Crash()
        {
            if (crashed) return;
            crashed = true;
            foreach (DynamicProp p in props)
            {
                if (p != null && p.status == 2) p.StatusChangedWhenGroupCrashed();
            }
        }
    }
}
