// Stand-in for part of Steamworks.NET (namespace Steamworks), written for this project; not Steamworks.NET's code. No Steam client is involved.
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>Records achievements; all calls fail (return false) until SteamManager.Initialized.</summary>
    public static class SteamUserStats
    {
        static readonly HashSet<string> set = new HashSet<string>();
        static readonly HashSet<string> stored = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            if (!SteamManager.Initialized) return false;
            set.Add(pchName);
            return true;
        }

        /// <summary>Stores every achievement set so far.</summary>
        public static bool StoreStats()
        {
            if (!SteamManager.Initialized) return false;
            stored.UnionWith(set);
            return true;
        }

        internal static void Clear()
        {
            set.Clear();
            stored.Clear();
        }

        /// <summary>achieved is true when the achievement was set and then stored.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = stored.Contains(pchName);
            return SteamManager.Initialized;
        }
    }
}
