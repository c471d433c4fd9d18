/*
 * Shows the stored player settings in sliders and toggles and writes the controls back as a new
 * PlayerSetting. Open reads PlayerSetting.GetSettings() and then activates the panel. Save builds
 * a fresh PlayerSetting and saves it. Close only hides the panel, so edits that were not saved are
 * replaced by the stored values at the next Open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DraroNor
{
    /// <summary>
    /// Options panel: Open shows the current settings, Save stores what the controls hold.
    /// </summary>
    public class UIOptions : MonoBehaviour
    {
        // Sliders 0 to 1; the volumes are stored as 0 to 100
        public Slider effectSound;
        public Slider musicSound;
        public Slider resolutionRate;
        public Toggle outline;
        public Toggle fullscreen;
        public Toggle antiAliasing;
        public Toggle colorGranding;
        public Toggle ignoreForceSync;

        public void Open()
        {
            PlayerSetting settings = PlayerSetting.GetSettings();
            // The float divisor keeps the quotient fractional: a stored 75 becomes a slider value
            // of 0.75.
            effectSound.value = settings.effectSound / 100.0f;
            musicSound.value = settings.musicSound / 100.0f;
            resolutionRate.value = settings.resolutionRate;
            outline.isOn = settings.outline;
            fullscreen.isOn = settings.fullscreen;
            antiAliasing.isOn = settings.antiAliasing;
            colorGranding.isOn = settings.colorGranding;
            ignoreForceSync.isOn = settings.ignoreForceSync;

            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void Save()
        {
            // Every field this method sets comes from a control; any field it does not set keeps
            // the value of a new PlayerSetting, not the stored one.
            PlayerSetting settings = new PlayerSetting();
            // Scales back to 0 to 100 with rounding: a slider at 0.756 stores 76.
            settings.effectSound = Mathf.RoundToInt(effectSound.value * 100);
            settings.musicSound = Mathf.RoundToInt(musicSound.value * 100);
            settings.resolutionRate = resolutionRate.value;
            settings.outline = outline.isOn;
            settings.fullscreen = fullscreen.isOn;
            settings.antiAliasing = antiAliasing.isOn;
            settings.colorGranding = colorGranding.isOn;
            settings.ignoreForceSync = ignoreForceSync.isOn;
            settings.Save();
        }
    }
}
