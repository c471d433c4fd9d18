using UnityEngine;

namespace DraroNor.Shaders
{
    /// <summary>
    /// Cartoon outlines: an edge-detection pass over the camera's depth, drawn in edgeColor where
    /// the depth steps between the two thresholds.
    /// </summary>
    public class OutlineImageEffect : MonoBehaviour
    {
        // Holds the edge-detection shader.
        public Material outlineMaterial;
        public Color edgeColor;
        public float minDepthThreshold;
        public float maxDepthThreshold;

        void Start()
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            outlineMaterial.SetColor("_EdgeColor", edgeColor);
            outlineMaterial.SetFloat("_MinDepthThreshold", minDepthThreshold);
            outlineMaterial.SetFloat("_MaxDepthThreshold", maxDepthThreshold);
            Graphics.Blit(source, destination, outlineMaterial);
        }
    }
}
