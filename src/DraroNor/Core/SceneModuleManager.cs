using UnityEngine;
using DraroNor.Core.Other;
using DraroNor.Core.Weapon;

namespace DraroNor.Core
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class SceneModuleManager : MonoBehaviour
    {
        public Vector3 cameraPoistion;
        public Vector3 cameraRotation;
        public float cameraHorizontalMin;
        public float cameraHorizontalMax;
        public Color outlineColor, outlineColor2, outlineColor3;
        public float outlineMin, outlineMax, outlineMin2, outlineMax2, outlineMin3, outlineMax3;
        public GameObject lightsGroup;
        public CrashDealer crashDealer;
        public Transform[] startPosition;
        public DynamicPropGroup[] propGroups;
        public BaseWeapon[] weapons;

        public BaseWeapon GetNearestWeapon(Vector3 pos) { return null; }
        public BaseWeapon GetWeaponById(int id) { return null; }
        public string GetWeaponSyncStr() { return null; }
        public void ParseWeaponStr(string s) { }
        public void InitDynamicStuff(SceneModuleManagerCallback cb, bool isServer, string g1, string g2, string g3, string g4, string g5, string g6) { }
        public void ParsePropGroupSync(string s, int groupId) { }
        public void Release() { }
    }
}
