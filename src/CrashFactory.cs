using UnityEngine;

/// <summary>
/// SHELL: to be written.
/// </summary>
public class CrashFactory : CrashDealer
{
    public FactoryHumGroup fgroup;
}
