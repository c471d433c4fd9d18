/*
 * References to the lower body's skeleton, mesh and armature for the factory's mesh merge.
 */
using UnityEngine;

namespace DraroNor.Core.Character
{
    public class MixedCharacterPrefab : MonoBehaviour
    {
        public GameObject lowerPartSkeleton;
        public GameObject lowerPartMesh;
        public GameObject lowerPartArmature;
    }
}
