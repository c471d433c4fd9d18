/*
 * Shows one tutorial step panel at a time and forwards the player's confirmations to listener.
 * Each Show method turns on its own panel and turns off the other three.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DraroNor
{
    public class GUITutorialsHook : MonoBehaviour
    {
        public GameObject stepMove;
        public GameObject stepThrowBox;
        public GameObject stepTakeAxe;
        public GameObject stepClose;

        public GUIListenerTutorialPanel listener;

        public void ShowStepMove()
        {
            stepMove.SetActive(true);
            stepThrowBox.SetActive(false);
            stepTakeAxe.SetActive(false);
            stepClose.SetActive(false);
        }

        public void ShowStepThrowBox()
        {
            stepMove.SetActive(false);
            stepThrowBox.SetActive(true);
            stepTakeAxe.SetActive(false);
            stepClose.SetActive(false);
        }

        public void ShowStepTakeAxe()
        {
            stepMove.SetActive(false);
            stepThrowBox.SetActive(false);
            stepTakeAxe.SetActive(true);
            stepClose.SetActive(false);
        }

        public void ShowStepClose()
        {
            stepMove.SetActive(false);
            stepThrowBox.SetActive(false);
            stepTakeAxe.SetActive(false);
            stepClose.SetActive(true);
        }

        /// <summary>
        /// Plays the confirm sound, notifies the listener and hides only this step's panel. None of
        /// the confirm handlers shows the next step.
        /// </summary>
        public void OnStepMoveConfirm()
        {
            listener.OnPlayMenuSound_Confirm();
            listener.OnStepMoveConfirm();
            stepMove.SetActive(false);
        }

        public void OnStepThrowBoxConfirm()
        {
            listener.OnPlayMenuSound_Confirm();
            listener.OnStepThrowBoxConfirm();
            stepThrowBox.SetActive(false);
        }

        public void OnStepTakeAxeConfirm()
        {
            listener.OnPlayMenuSound_Confirm();
            listener.OnStepTakeAxeConfirm();
            stepTakeAxe.SetActive(false);
        }

        /// <summary>
        /// Unlike the other steps, the close step has no Escape shortcut in Update, so it can only
        /// be left through this handler.
        /// </summary>
        public void OnCloseTutorials()
        {
            listener.OnPlayMenuSound_Confirm();
            listener.OnCloseTutorials();
            stepClose.SetActive(false);
        }

        void Update()
        {
            // Without a listener, Escape is not handled at all, since every confirm handler calls
            // the listener.
            if(listener == null){return;}
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Only the first active step in this order is confirmed per key release.
                if(this.stepMove.gameObject.activeInHierarchy)
                {
                    OnStepMoveConfirm();
                    return;
                }
                if(this.stepThrowBox.gameObject.activeInHierarchy)
                {
                    OnStepThrowBoxConfirm();
                    return;
                }
                if(this.stepTakeAxe.gameObject.activeInHierarchy)
                {
                    OnStepTakeAxeConfirm();
                    return;
                }
            }
        }
    }
}
