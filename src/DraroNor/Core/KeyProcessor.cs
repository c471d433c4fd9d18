using UnityEngine;

namespace DraroNor.Core
{
    /// <summary>
    /// Reads one local controller each frame and hands its state to the listener. Controller 1 is
    /// keyboard and mouse (the plain input names); pads 2 to 4 use the same names with their code
    /// added, as "Start2" to "Start4" are: "Horizontal2", "Mouse X2", "Weapon2" ...
    /// Nothing is sent while the game logic is paused.
    /// </summary>
    public class KeyProcessor : MonoBehaviour
    {
        private int controllerCode;
        private string suffix;
        private KeyProcessorListener listener;

        public void Init(int controllerCode, KeyProcessorListener listener)
        {
            this.controllerCode = controllerCode;
            suffix = controllerCode > 1 ? controllerCode.ToString() : "";
            this.listener = listener;
        }

        public int GetControllerCode()
        {
            return controllerCode;
        }

        public void SetKeyProcessListener(KeyProcessorListener listener)
        {
            this.listener = listener;
        }

        private void Update()
        {
            if (listener == null)
                return;

            GameScene scene = GameScene.GetGameSceneSingleton();
            if (scene != null && scene.logicPause)
                return;

            // Mouse deltas (or the right stick) drag the arms; one of 0.95 or more is a swing.
            listener.OnStateKeyChanged(Input.GetAxis("Mouse X" + suffix), Input.GetAxis("Mouse Y" + suffix),
                Input.GetButton("Fire1" + suffix), Input.GetButton("Fire2" + suffix),
                Input.GetAxis("Vertical" + suffix), Input.GetAxis("Horizontal" + suffix),
                Input.GetButton("Jump" + suffix));

            if (Input.GetButtonDown("Weapon" + suffix))
            {
                listener.OnWeaponKeyPressed();
            }
        }
    }
}
