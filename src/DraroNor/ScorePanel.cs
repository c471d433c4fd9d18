using UnityEngine;
using DraroNor.Core.Other;

namespace DraroNor
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class ScorePanel : MonoBehaviour
    {
        public void SetOutlineEnable(bool enable) { }
        public void OpenScorePanel(ScoreBean sb1, ScoreBean sb2, ScoreBean sb3, ScoreBean sb4) { }
        public void CloseScorePanel() { }
    }
}
