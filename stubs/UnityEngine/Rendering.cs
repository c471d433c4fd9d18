// Stand-in for part of the Unity engine (UnityEngine rendering, animation and audio components), written for this project; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds materials as plain values. As in Unity, the first read of material or materials
    /// gives this renderer its own copies of its materials (a copied renderer starts on the
    /// original's); sharedMaterial reads the first slot without copying.
    /// </summary>
    public class Renderer : Component
    {
        Material[] slots = Array.Empty<Material>();
        [NonSerialized] bool ownMaterials;

        public Material material
        {
            get { OwnMaterials(); return sharedMaterial; }
            set
            {
                // A new array each time, so a copied renderer never shares slots with its original.
                Material[] s = slots.Length == 0 ? new Material[1] : (Material[])slots.Clone();
                s[0] = value;
                slots = s;
            }
        }

        public Material sharedMaterial
        {
            get => slots.Length > 0 ? slots[0] : null;
            set => material = value;
        }

        /// <summary>A copy of the array, as in Unity; setting stores a copy.</summary>
        public Material[] materials
        {
            get { OwnMaterials(); return (Material[])slots.Clone(); }
            set => slots = value == null ? Array.Empty<Material>() : (Material[])value.Clone();
        }

        void OwnMaterials()
        {
            if (ownMaterials) return;
            ownMaterials = true;
            for (int i = 0; i < slots.Length; i++)
                if (slots[i] != null) slots[i] = new Material(slots[i]);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        /// <summary>Not Unity's (Unity has Material(Shader)): lets a host make an empty material.</summary>
        public Material() { }

        /// <summary>A new material with the source's colours.</summary>
        public Material(Material source)
        {
            if (source == null) return;
            foreach (KeyValuePair<string, Color> kv in source.colors)
                colors[kv.Key] = kv.Value;
        }

        /// <summary>The "_Color" property.</summary>
        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetColor(string name, Color value) { colors[name] = value; }

        /// <summary>Read by shaders only, and no shader runs.</summary>
        public void SetFloat(string name, float value) { }

        /// <summary>The colour last set under name; (0, 0, 0, 0) if none was.</summary>
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
    }

    public sealed class Mesh : Object
    {
        public Mesh() { }

        public int subMeshCount { get; set; } = 1;

        /// <summary>No geometry is kept: only the resulting sub-mesh count (one per instance unless merged).</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
    }

    /// <summary>No pixels: image effects receive these in OnRenderImage, which the stand-in never sends.</summary>
    public class RenderTexture : Object
    {
    }

    public static class Graphics
    {
        /// <summary>Draws nothing.</summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    /// <summary>No shader runs: keywords are accepted and have no effect.</summary>
    public sealed class Shader : Object
    {
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
    }

    /// <summary>No animation runs: parameters are accepted and have no effect.</summary>
    public class Animator : Behaviour
    {
        public void SetFloat(string name, float value) { }
        public void SetBool(string name, bool value) { }
    }

    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>Records playback state; no sound is made.</summary>
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class AudioClip : Object
    {
    }
}
