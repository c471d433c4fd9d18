namespace DraroNor
{
    /// <summary>
    /// SHELL: to be written.
    /// </summary>
    public class PlayerSetting
    {
        public int effectSound = 80;
        public int musicSound = 60;
        public bool outline = true;
        public float resolutionRate = 1f;
        public bool fullscreen;
        public bool antiAliasing = true;
        public bool colorGranding = true;
        public bool ignoreForceSync;

        public static PlayerSetting GetSettings()
        {
            return new PlayerSetting();
        }
    }
}
