/*
 * On Awake, sets or clears the global FOV_SCALING_OFF shader keyword from a serialized flag, for
 * every shader using it.
 */
using UnityEngine;

public class VolumetricLineSettings : MonoBehaviour
{
    [SerializeField]
    private bool m_disableFieldOfViewScaling = false;

    private void Awake()
    {
        if (m_disableFieldOfViewScaling)
            Shader.EnableKeyword("FOV_SCALING_OFF");
        else
            Shader.DisableKeyword("FOV_SCALING_OFF");
    }
}
