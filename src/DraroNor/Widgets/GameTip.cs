/*
 * When the object wakes, it loads localization and shows one tip picked at random from the
 * configured tips, if any exist.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DraroNor.Widgets
{
    public class GameTip : MonoBehaviour
    {

        public Text tip;

        // Use this for initialization
        void Awake()
        {
            Localization.Init(); Config c = Config.GetConfigSingleton();
            if (c.tipCount > 0)
            {
                // The integer Range excludes its upper bound, so this picks 1 to tipCount
                // inclusive, e.g. 1–5 for tipCount 5.
                int tipnum = UnityEngine.Random.Range(1, (c.tipCount + 1));

                tip.text = Localization.GetTip(tipnum);
            }
        }
    }
}
