using UnityEngine;
using DraroNor.Core;

namespace DraroNor
{
    /// <summary>
    /// The tutorial scene controller: it shows the step panels one by one and moves on as the
    /// arena's props report: move into the centre, throw the box, take the axe, knock the dummy
    /// down, close.
    /// </summary>
    public class TutorialsScene : GameScene, GUIListenerTutorialPanel, ToturialPropsListener
    {
        // The tutorial step panels (prefab)
        public GameObject tutorialsGui;

        private GUITutorialsHook tutorialsPanel;

        private TutorialsMode mode;

        // 0 not started, 1 move, 2 throw the box, 3 take the axe, 4 hit the dummy, 5 close
        private byte step = 0;

        protected override void OnSubSceneAwake()
        {
            tutorialsPanel = GameObject.Instantiate(tutorialsGui).GetComponent<GUITutorialsHook>();
            tutorialsPanel.listener = this;
        }

        protected override void OnGameFistStartBegan()
        {
            mode = gameManager.GetCurrentSceneModuleManager().GetComponent<TutorialsMode>();
            mode.centerArea.listener = this;
            step = 1;
            tutorialsPanel.ShowStepMove();
            mode.center.StartFlashing();
        }

        public void OnMoveIntoCenter()
        {
            if (step != 1)
            {
                return;
            }
            step = 2;
            mode.center.EndFlashing();
            mode.box.StartFlashing();
            tutorialsPanel.ShowStepThrowBox();
        }

        /// <summary>
        /// Status 5 is a thrown weapon and 3 a held one (BaseWeapon).
        /// </summary>
        protected override void OnGameFixedUpdate()
        {
            if (step == 2 && mode.boxWeapon.status == 5)
            {
                step = 3;
                mode.box.EndFlashing();
                mode.axe.StartFlashing();
                tutorialsPanel.ShowStepTakeAxe();
            }
            else if (step == 3 && mode.axeWeapon.status == 3)
            {
                step = 4;
                mode.axe.EndFlashing();
                mode.man.StartFlashing();
            }
            else if (step == 4 && mode.manHp.hp <= 0)
            {
                step = 5;
                mode.man.EndFlashing();
                tutorialsPanel.ShowStepClose();
            }
        }

        /// <summary>
        /// Escape confirms a step panel, so the game menu opens only while none is showing.
        /// </summary>
        protected override bool OnShouldOpenForSub()
        {
            return !tutorialsPanel.stepMove.activeInHierarchy && !tutorialsPanel.stepThrowBox.activeInHierarchy
                && !tutorialsPanel.stepTakeAxe.activeInHierarchy && !tutorialsPanel.stepClose.activeInHierarchy;
        }

        #region GUIListenerTutorialPanel
        public void OnPlayMenuSound_Confirm()
        {
            OnPlayMenuSound();
        }

        // A confirm only closes its panel (the panel does that); the props move the steps on.
        public void OnStepMoveConfirm()
        {
        }

        public void OnStepThrowBoxConfirm()
        {
        }

        public void OnStepTakeAxeConfirm()
        {
        }

        public void OnCloseTutorials()
        {
            OnMenuQuitGame();
        }
        #endregion
    }
}
