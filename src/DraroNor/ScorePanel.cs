/*
 * Shows and clears the scoreboard figures. OpenScorePanel builds a score-form fighter for each
 * non-null seat from that character's config and the seat's player colour, stands it on the seat's
 * stand and shows the seat's label. CloseScorePanel destroys those figures and hides all the
 * labels. figures holds what Open built so that Close can remove it.
 */
using UnityEngine;
using UnityEngine.UI;
using DraroNor.Core;
using DraroNor.Core.Character;
using DraroNor.Core.Other;
using DraroNor.Shaders;

namespace DraroNor
{
    /// <summary>
    /// The scoreboard between rounds: each seat's fighter stands on its stand with a label of its
    /// kills and wins.
    /// </summary>
    public class ScorePanel : MonoBehaviour
    {
        // One stand and one label per seat (1 to 4).
        public Transform[] stands;
        public GUIScoreLabel[] labels;
        public Camera scoreCamera;
        public Canvas canvas;
        public CanvasScaler scaler;
        public OutlineImageEffect outline;

        /// <summary>
        /// The index matches the seat; a slot is null where nothing was built.
        /// </summary>
        private GameObject[] figures = new GameObject[4];

        public void SetOutlineEnable(bool enable)
        {
            outline.enabled = enable;
        }

        /// <summary>
        /// A null bean is an empty seat.
        /// </summary>
        public void OpenScorePanel(ScoreBean sb1, ScoreBean sb2, ScoreBean sb3, ScoreBean sb4)
        {
            // Seat i always gets stand i, label i and PlayerColors[i], so an empty seat leaves a
            // gap rather than shifting the others along.
            ScoreBean[] beans = { sb1, sb2, sb3, sb4 };
            for (int i = 0; i < beans.Length; i++)
            {
                ScoreBean sb = beans[i];
                if (sb == null)
                {
                    continue;
                }
                CharacterConfig cfg = Config.GetConfigSingleton().GetCharacterConfigByCode(sb.characterCode);
                MixedCharacter mc = MixedCharacterFactory.BuildMixedCharacter_Score(cfg.beltPath, cfg.color,
                    SubCharacterShell.PlayerColors[i], cfg.hatPath, cfg.backPath);
                // Parented with zero local position and rotation, so the figure stands exactly on
                // its stand, facing the way the stand faces.
                mc.transform.parent = stands[i];
                mc.transform.localPosition = Vector3.zero;
                mc.transform.localEulerAngles = Vector3.zero;
                figures[i] = mc.gameObject;

                labels[i].gameObject.SetActive(true);
                labels[i].SetInfo(sb.kill, sb.win, mc.transform, scoreCamera, canvas, scaler);
            }
        }

        public void CloseScorePanel()
        {
            for (int i = 0; i < figures.Length; i++)
            {
                if (figures[i] != null)
                {
                    Destroy(figures[i]);
                    // The slot is cleared, so a second Close leaves it alone.
                    figures[i] = null;
                }
                // Every label is hidden, including those of seats that were empty.
                labels[i].gameObject.SetActive(false);
            }
        }
    }
}
