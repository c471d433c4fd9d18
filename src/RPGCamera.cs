using UnityEngine;

/// <summary>
/// SHELL: to be written.
/// </summary>
public class RPGCamera : MonoBehaviour
{
    public void ReinitAsTargetFollowing(Transform target, float min, float max) { }
}
