/*
 * Assembles a playable character from a base prefab plus cosmetic parts loaded from Resources. The
 * base prefab is instantiated, and the belt prefab is loaded and instantiated. CombineMesh merges
 * the belt with the prefab's lower-body mesh into one SkinnedMeshRenderer bound to the prefab's
 * armature. The temporary objects and the MixedCharacterPrefab helper are then destroyed. Finally
 * the upper part is tinted, optional hat and back items are attached, and the MixedCharacter is
 * returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DraroNor.Core.Character
{
    public class MixedCharacterFactory
    {

        /// <summary>
        /// Base prefabs for the normal and score builds, set through the two setters; a null prefab
        /// makes BuildMixedCharacter return null.
        /// </summary>
        static private UnityEngine.Object basicCharacterPrefab_org;
        static private UnityEngine.Object basicCharacterPrefab_score;

        static public void SetBasicCharacterPrefab(UnityEngine.Object prefab)
        {
            basicCharacterPrefab_org = prefab;
        }

        static public void SetBasicCharacterPrefab_score(UnityEngine.Object prefab)
        {
            basicCharacterPrefab_score = prefab;
        }

        static public MixedCharacter BuildMixedCharacter(string beltPrefabPath, Color riceCakerColor, Color shortsColor, string hatPrefabPath, string backPrefabPath)
        {
            return BuildMixedCharacter(beltPrefabPath, riceCakerColor, shortsColor, hatPrefabPath, backPrefabPath, basicCharacterPrefab_org);
        }

        /// <summary>
        /// The score build uses its own base prefab and appends "_score" to a non-null hat path;
        /// the belt and back paths are unchanged.
        /// </summary>
        static public MixedCharacter BuildMixedCharacter_Score(string beltPrefabPath, Color riceCakerColor, Color shortsColor, 
            string hatPrefabPath, string backPrefabPath)
        {
            return BuildMixedCharacter(
                beltPrefabPath,
                riceCakerColor,
                shortsColor,
                hatPrefabPath != null ? hatPrefabPath+"_score" : null,
                backPrefabPath,
                basicCharacterPrefab_score);
        }

        static public MixedCharacter BuildMixedCharacter(string beltPrefabPath, Color riceCakerColor, Color shortsColor,
            string hatPrefabPath, string backPrefabPath, UnityEngine.Object basicCharacterPrefab)
        {
            if (basicCharacterPrefab == null)
            {
                return null;
            }

            // The instance has to be a GameObject carrying both MixedCharacterPrefab and
            // MixedCharacter, since both are read from it below.
            GameObject mixedObject = UnityEngine.Object.Instantiate(basicCharacterPrefab) as GameObject;

            // The list holds one belt prefab, though the loop below handles any number of parts.
            List<UnityEngine.Object> beltMeshPrefabs = new List<UnityEngine.Object>();


            beltMeshPrefabs.Add(Resources.Load(beltPrefabPath));
            var cakeParts = new List<SkinnedMeshRenderer>();
            var cakeParts_org = new List<GameObject>();
            foreach (var cakePrefab in beltMeshPrefabs)
            {
                GameObject cake = UnityEngine.Object.Instantiate(cakePrefab) as GameObject;
                // Only the first SkinnedMeshRenderer under each part is merged.
                var cakeMR = cake.GetComponentInChildren<SkinnedMeshRenderer>();
                cakeParts.Add(cakeMR);
                cakeParts_org.Add(cake);
            }

            {
                MixedCharacterPrefab character = mixedObject.GetComponent<MixedCharacterPrefab>();

                // CombineMesh reads the part renderers and the lower-part mesh, so those objects
                // are destroyed only after it returns.
                CombineMesh(character, cakeParts, shortsColor, riceCakerColor);

                foreach (var cake in cakeParts_org)
                {
                    UnityEngine.Object.DestroyImmediate(cake);
                }

                // Removing the original lower mesh and the helper component leaves the combined
                // renderer on the skeleton as the lower body.
                UnityEngine.Object.DestroyImmediate(character.lowerPartMesh);

                UnityEngine.Object.DestroyImmediate(character);

                {
                    MixedCharacter mc = mixedObject.transform.GetComponent<MixedCharacter>();

                    {
                        SkinnedMeshRenderer upperPartRenderer = mc.upperPart.GetComponentInChildren<SkinnedMeshRenderer>();
                        {
                            // Reading material gives this renderer its own instance, so the tint
                            // changes only this character.
                            Material mat = upperPartRenderer.material;
                            mat.color = riceCakerColor;
                            upperPartRenderer.material = mat;

                            {
                                List<MixedCharacterCustomizeItem> customizes = new List<MixedCharacterCustomizeItem>();

                                // A null path skips that item.
                                if (hatPrefabPath != null)
                                {
                                    GameObject hat = UnityEngine.Object.Instantiate(Resources.Load(hatPrefabPath)) as GameObject;
                                    MixedCharacterCustomizeItem hatItem = hat.GetComponent<MixedCharacterCustomizeItem>();

                                    customizes.Add(hatItem);
                                }

                                if (backPrefabPath != null)
                                {
                                    GameObject back = UnityEngine.Object.Instantiate(Resources.Load(backPrefabPath)) as GameObject;
                                    MixedCharacterCustomizeItem backItem = back.GetComponent<MixedCharacterCustomizeItem>();

                                    customizes.Add(backItem);
                                }

                                // Items are parented and jointed here; Init reads this list, so it
                                // must be called afterwards.
                                mc.SetupCustomizesWhenCompose(customizes);

                                GC.Collect();

                                return mc;
                            }
                        }
                    }

                }
                



            }
        }

        /// <summary>
        /// Rebinds each part to the prefab's armature by bone name, then merges every submesh into
        /// one mesh on lowerPartSkeleton. The lower-part renderer is appended to parts, so the
        /// caller's list grows by one.
        /// </summary>
        static void CombineMesh(MixedCharacterPrefab characterPrefab, List<SkinnedMeshRenderer> parts, Color shortsColor, Color cakerColor)
        {
            GameObject lowerPart = characterPrefab.lowerPartMesh;
            GameObject lowerPartRoot = characterPrefab.lowerPartArmature;


            // The root is added ahead of the search results, and for each name the first match in
            // this list is used.
            List<Transform> sourceBones = new List<Transform>();
            sourceBones.Add(lowerPartRoot.transform);
            sourceBones.AddRange(lowerPartRoot.GetComponentsInChildren<Transform>(true));

            List<Material> canceMaterials = new List<Material>();
            List<CombineInstance> combineInstances = new List<CombineInstance>();
            SkinnedMeshRenderer lowerPartRenderer = lowerPart.GetComponent<SkinnedMeshRenderer>();

            parts.Add(lowerPartRenderer);

            List<Transform> targetBones = new List<Transform>();
            foreach (SkinnedMeshRenderer smr in parts)
            {
                List<Transform> currentMeshTargetBones = new List<Transform>();

                // For each mesh bone, in order, the first armature transform with the same name is
                // taken.
                for (int meshBonesIndex = 0; meshBonesIndex < smr.bones.Length; meshBonesIndex++)
                {
                    for (int sourceBonesIndex = 0; sourceBonesIndex < sourceBones.Count; sourceBonesIndex++)
                    {
                        if (sourceBones[sourceBonesIndex].name.Equals(smr.bones[meshBonesIndex].name))
                        {
                            currentMeshTargetBones.Add(sourceBones[sourceBonesIndex]);
                            break;
                        }
                    }
                }
                // One CombineInstance is made per submesh, and the part's bone list is appended
                // once for each, so targetBones grows in step with combineInstances.
                for (int subMeshIndex = 0; subMeshIndex < smr.sharedMesh.subMeshCount; subMeshIndex++)
                {
                    CombineInstance ci = new CombineInstance();
                    ci.mesh = smr.sharedMesh;
                    ci.subMeshIndex = subMeshIndex;
                    combineInstances.Add(ci);
                    targetBones.AddRange(currentMeshTargetBones);
                }
                // Materials follow part order, so the belt's materials come before the lower
                // part's.
                canceMaterials.AddRange(smr.materials);
            }

            SkinnedMeshRenderer r = characterPrefab.lowerPartSkeleton.AddComponent<SkinnedMeshRenderer>();

            Mesh m = new Mesh();

            // Submeshes stay separate so each keeps its own material, and no transform matrices
            // are applied.
            m.CombineMeshes(combineInstances.ToArray(), false, false);
            r.sharedMesh = m;
            r.bones = targetBones.ToArray();

            // Fixed positions in the combined material list: index 1 takes shortsColor and index 2
            // takes cakerColor, so the part prefabs have to supply materials in that layout.
            canceMaterials[2].color = cakerColor;
            canceMaterials[1].color = shortsColor;

            r.materials = canceMaterials.ToArray();
        }
    }
}
