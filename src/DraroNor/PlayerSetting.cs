/*
 * Loads and saves the player's options as a small text file. GetSettings starts from the field
 * defaults and overwrites a field only when its key is present and parses. Save writes every field
 * back in the same key=value form, so the two methods must agree on keys and formats. Nothing is
 * cached: each call reads or rewrites the whole file, and file errors are not caught here.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace DraroNor
{
    /// <summary>
    /// The player's options, kept as key=value lines in persistentDataPath/settings beside
    /// userdata. A missing file or key gives the default.
    /// </summary>
    public class PlayerSetting
    {
        /// <summary>
        /// Renaming a key leaves the value stored under the old name unread, so that setting falls
        /// back to its default.
        /// </summary>
        private static readonly string KEY_EFFECT_SOUND = "effect.sound";
        private static readonly string KEY_MUSIC_SOUND = "music.sound";
        private static readonly string KEY_OUTLINE = "outline";
        private static readonly string KEY_RESOLUTION_RATE = "resolution.rate";
        private static readonly string KEY_FULLSCREEN = "fullscreen";
        private static readonly string KEY_ANTI_ALIASING = "anti.aliasing";
        private static readonly string KEY_COLOR_GRADING = "color.grading";
        private static readonly string KEY_IGNORE_FORCE_SYNC = "ignore.force.sync";

        // Volumes 0 to 100
        public int effectSound = 80;
        public int musicSound = 60;
        public bool outline = true;
        // 0 to 1: 1024 px wide up to 95% of the display
        public float resolutionRate = 1f;
        public bool fullscreen;
        public bool antiAliasing = true;
        public bool colorGranding = true;
        public bool ignoreForceSync;

        private static string GetFileName()
        {
            return Application.persistentDataPath + "/settings";
        }

        /// <summary>
        /// Read from the file on every call, so a Save is seen at once.
        /// </summary>
        public static PlayerSetting GetSettings()
        {
            PlayerSetting s = new PlayerSetting();
            string filename = GetFileName();
            // No file yet, as before the first Save: every field keeps its default.
            if (!File.Exists(filename))
            {
                return s;
            }
            Hashtable ht = Common.Util.KeyValueStringToHash(File.ReadAllText(filename));
            if (ht == null)
            {
                // A null table from the parser also gives all defaults.
                return s;
            }
            int i;
            float f;
            bool b;
            // A missing key gives null from the Hashtable, and TryParse fails on null, so only
            // that field keeps its default. Parsed values are taken as they are, with no range
            // check.
            if (int.TryParse((string)ht[KEY_EFFECT_SOUND], out i)) s.effectSound = i;
            if (int.TryParse((string)ht[KEY_MUSIC_SOUND], out i)) s.musicSound = i;
            // Save writes bools as True or False, and bool.TryParse reads either back regardless
            // of case.
            if (bool.TryParse((string)ht[KEY_OUTLINE], out b)) s.outline = b;
            // Invariant culture on both sides, so 0.75 is written and read as 0.75 whatever the
            // system's decimal separator.
            if (float.TryParse((string)ht[KEY_RESOLUTION_RATE], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) s.resolutionRate = f;
            if (bool.TryParse((string)ht[KEY_FULLSCREEN], out b)) s.fullscreen = b;
            if (bool.TryParse((string)ht[KEY_ANTI_ALIASING], out b)) s.antiAliasing = b;
            if (bool.TryParse((string)ht[KEY_COLOR_GRADING], out b)) s.colorGranding = b;
            if (bool.TryParse((string)ht[KEY_IGNORE_FORCE_SYNC], out b)) s.ignoreForceSync = b;
            return s;
        }

        public void Save()
        {
            // Overwrites the whole file with one line per key.
            File.WriteAllLines(GetFileName(), new string[] {
                KEY_EFFECT_SOUND + "=" + effectSound,
                KEY_MUSIC_SOUND + "=" + musicSound,
                KEY_OUTLINE + "=" + outline,
                KEY_RESOLUTION_RATE + "=" + resolutionRate.ToString(CultureInfo.InvariantCulture),
                KEY_FULLSCREEN + "=" + fullscreen,
                KEY_ANTI_ALIASING + "=" + antiAliasing,
                KEY_COLOR_GRADING + "=" + colorGranding,
                KEY_IGNORE_FORCE_SYNC + "=" + ignoreForceSync,
            });
        }
    }
}
