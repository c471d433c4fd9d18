/*
 * Calls listener.OnMoveIntoCenter whenever any collider enters this trigger. It does not check
 * which object entered.
 */
using UnityEngine;
using UnityEngine.Networking;
using DraroNor.Core;

namespace DraroNor
{
    public class TutorialCenterArea : MonoBehaviour
    {
        public ToturialPropsListener listener;

        void OnTriggerEnter(Collider collision)
        {
            if (this.listener != null)
            {
                this.listener.OnMoveIntoCenter();
            }
        }
    }
}
