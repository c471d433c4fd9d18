using UnityEngine;

namespace DraroNor.Core.Weapon
{
    /// <summary>
    /// Its joint-break handler does nothing, so a broken joint triggers no reaction.
    /// </summary>
    public class WeaponPlacingJoint : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnJointBreak(float breakForce)
        {
        }
    }
}
