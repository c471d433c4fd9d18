using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using DraroNor.Core.Other;
using DraroNor.Core.Weapon;

namespace DraroNor.Core
{
    /// <summary>
    /// One arena: start positions, camera pose and limits, the three outline layers, lights, the
    /// crash sequence, and its prop groups and weapons. The server turns their state into sync
    /// strings; clients apply them.
    /// </summary>
    public class SceneModuleManager : MonoBehaviour, WeaponCallback
    {
        public Vector3 cameraPoistion;
        public Vector3 cameraRotation;
        // The camera's x stays within these while it follows the local fighter.
        public float cameraHorizontalMin;
        public float cameraHorizontalMax;
        // Outline layers: the main camera, then its children 1 and 2.
        public Color outlineColor, outlineColor2, outlineColor3;
        public float outlineMin, outlineMax, outlineMin2, outlineMax2, outlineMin3, outlineMax3;
        public GameObject lightsGroup;
        public CrashDealer crashDealer;
        // Seat N starts at startPosition[N - 1].
        public Transform[] startPosition;
        public DynamicPropGroup[] propGroups;
        public BaseWeapon[] weapons;

        private SceneModuleManagerCallback callback;
        private bool isServer;

        /// <summary>
        /// The nearest free (loose or placed) weapon within its own pick range, or null.
        /// </summary>
        public BaseWeapon GetNearestWeapon(Vector3 pos)
        {
            BaseWeapon nearest = null;
            float nearestDistance = 0;
            foreach (BaseWeapon w in weapons)
            {
                if (w == null || (w.status != 1 && w.status != 2))
                {
                    continue;
                }
                float d = Vector3.Distance(w.transform.position, pos);
                if (d <= w.pickRange && (nearest == null || d < nearestDistance))
                {
                    nearest = w;
                    nearestDistance = d;
                }
            }
            return nearest;
        }

        public BaseWeapon GetWeaponById(int id)
        {
            foreach (BaseWeapon w in weapons)
            {
                if (w != null && w.identifier == id)
                {
                    return w;
                }
            }
            return null;
        }

        /// <summary>
        /// One record a weapon: "W;posx;posy;posz;weaponId;status;".
        /// </summary>
        public string GetWeaponSyncStr()
        {
            string s = string.Empty;
            foreach (BaseWeapon w in weapons)
            {
                if (w == null)
                {
                    continue;
                }
                Vector3 p = w.transform.position;
                s += "W;" + p.x.ToString(CultureInfo.InvariantCulture) + ";" + p.y.ToString(CultureInfo.InvariantCulture) + ";" + p.z.ToString(CultureInfo.InvariantCulture) + ";" + w.identifier + ";" + w.status + ";";
            }
            return s;
        }

        /// <summary>
        /// Clients only: the server's weapons are where the string came from. A held or raised
        /// weapon follows its holder (sync string 1); the others take the server's status and place.
        /// </summary>
        public void ParseWeaponStr(string s)
        {
            if (isServer || s == null)
            {
                return;
            }
            string[] f = s.Split(';');
            for (int i = 0; i + 5 < f.Length; i += 6)
            {
                BaseWeapon w = GetWeaponById(int.Parse(f[i + 4]));
                byte status = byte.Parse(f[i + 5]);
                if (w == null || status == 3 || status == 4)
                {
                    continue;
                }
                if (w.status != status)
                {
                    w.status = status;
                    w.ReflectStatus(true, 0);
                }
                w.transform.position = new Vector3(float.Parse(f[i + 1], CultureInfo.InvariantCulture), float.Parse(f[i + 2], CultureInfo.InvariantCulture), float.Parse(f[i + 3], CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Wires the weapons and prop groups to the game manager and applies the groups' current
        /// sync strings (1 to 6), so a late joiner starts from the live state.
        /// </summary>
        public void InitDynamicStuff(SceneModuleManagerCallback cb, bool isServer, string g1, string g2, string g3, string g4, string g5, string g6)
        {
            this.callback = cb;
            this.isServer = isServer;
            foreach (BaseWeapon w in weapons)
            {
                if (w != null)
                {
                    w.callback = this;
                }
            }
            foreach (DynamicPropGroup g in propGroups)
            {
                g.Init(cb, isServer);
            }
            string[] syncs = { g1, g2, g3, g4, g5, g6 };
            for (int i = 0; i < syncs.Length; i++)
            {
                ParsePropGroupSync(syncs[i], i + 1);
            }
            if (isServer)
            {
                // The arena's network objects (the hazard groups) run their timelines once spawned.
                foreach (NetworkIdentity id in gameObject.GetComponentsInChildren<NetworkIdentity>(false))
                {
                    NetworkServer.Spawn(id.gameObject);
                }
            }
        }

        public void ParsePropGroupSync(string s, int groupId)
        {
            foreach (DynamicPropGroup g in propGroups)
            {
                if (g.identifier == groupId)
                {
                    g.ParseSyncString(s);
                }
            }
        }

        /// <summary>
        /// A weapon applied a new status: its group (if any) learns it, then the game manager.
        /// </summary>
        public void OnWeaponStatusChanged(BaseWeapon weapon)
        {
            if (callback == null)
            {
                return;
            }
            foreach (DynamicPropGroup g in propGroups)
            {
                g.OnPropStatusChanged(weapon);
            }
            callback.OnWeaponStatusChanged();
        }

        /// <summary>
        /// Before the arena goes: nothing of it reports to the game manager any more.
        /// </summary>
        public void Release()
        {
            callback = null;
            if (weapons != null)
            {
                foreach (BaseWeapon w in weapons)
                {
                    if (w != null)
                    {
                        w.callback = null;
                    }
                }
            }
        }
    }
}
