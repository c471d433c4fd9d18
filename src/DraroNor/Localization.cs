 /*
  * Loads a key=value text resource from Locales/ once into a static table and looks strings up by
  * key. When constLocaleFile is set, that locale is used; when it is null, the system language
  * selects zhcn for Chinese and enus otherwise. Lookups fall back to the key itself when the table
  * or the entry is missing.
  */
 using System;
using UnityEngine;
using System.Collections;

namespace DraroNor
{
    public class Localization
    {
        static Hashtable dict;
        public static string constLocaleFile = "enus";

        public static void Init()
        {
            // Later calls return at once, so changing constLocaleFile after the first Init has no
            // effect on the table.
            if (dict != null)
                return;
            dict = new Hashtable();

            string path = "Locales/";
            string selectLang = string.Empty;
            if (constLocaleFile != null)
            {
                selectLang = constLocaleFile;
            }

            else
            {
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Chinese:
                        selectLang = "zhcn";
                        break;
                    default:
                        selectLang = "enus";
                        break;
                }
            }

            path += selectLang;
            TextAsset text = (TextAsset)Resources.Load(path);
            // A missing resource leaves an empty table, so every text call returns its key.
            if (text == null || text.text == null)
            {
                return;
            }
            string[] lines = text.text.Split('\n');
            string[] texts = null;

            for (int i = 0; i < lines.Length; i++)
            {
                string s = lines[i];
                // Lines without exactly one '=' are skipped, so "a=b=c" is dropped; empty keys or
                // values are ignored, and for repeated keys the first entry is kept. Trim also
                // removes a trailing carriage return.
                texts = s.Split('=');
                if (texts.Length != 2)
                {
                    continue;
                }
                string key = texts[0].Trim();
                string value = texts[1].Trim();
                if (key.Length == 0 || value.Length == 0 || dict.ContainsKey(key))
                    continue;
                dict.Add(key, value);
            }
        }

        public static String text(String key)
        {
            if (dict == null)
                return key;
            
            String s = (string)dict[key];
            if (s == null)
                return key;

            // Turns a literal backslash followed by n in the stored text into a real newline.
            return System.Text.RegularExpressions.Regex.Replace(s, @"\\n", "\n");
        }

        public static string GetTip(int seq)
        {
            // Tip keys start at 1, for example seq 3 looks up "tip.3"; zero or a negative value
            // gives null.
            if (seq <= 0)
            {
                return null;
            }
            return text("tip." + seq);
        }
    }

}
