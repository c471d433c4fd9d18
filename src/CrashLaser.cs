using UnityEngine;

/// <summary>
/// SHELL: to be written.
/// </summary>
public class CrashLaser : CrashDealer
{
    public LaserGroup fgroup;
}
