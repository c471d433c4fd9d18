// Stand-in for the SteamManager script of Steamworks.NET (global namespace), written for this project; not Steamworks.NET's code.
using UnityEngine;

/// <summary>Initialized becomes true once any SteamManager component has woken in this process.</summary>
public class SteamManager : MonoBehaviour
{
    internal static bool woken;

    public static bool Initialized => woken;

    void Awake()
    {
        woken = true;
    }
}
