using UnityEngine;

/// <summary>
/// SHELL: to be written.
/// </summary>
public class BGMCrowdYeah : MonoBehaviour
{
    public void StartPlayYeah() { }
    public void ReloadVolumn(float volume) { }
}
