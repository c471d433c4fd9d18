/*
 * Static helpers for sizing the game window from a player setting, parsing hex colors, wrapping
 * angles, rotating about a pivot, and reading Name=Value text, either directly or from a Resources
 * text asset, into a Hashtable.
 */
using System.Collections;
using UnityEngine;

namespace DraroNor.Common {
    public class Util {

        /// <summary>
        /// 设置 Screen Reso
        /// </summary>
        public static void SetScreenResolution(PlayerSetting setting) {
            float rt = setting.resolutionRate;
            int maxWidth = 0;
            if(Display.main != null) {
                // Caps the width at 95% of the display, but never below 1280.
                maxWidth = (int)(Display.main.systemWidth * 0.95f);
            } else {
                maxWidth = 1280;
            }

            if(maxWidth < 1280) {
                maxWidth = 1280;
            }
            int minWidth = 1024;
            int targetWidth = 0;
            int targetHeight = 0;

            if (rt >= 1) {
                targetWidth = maxWidth;
            }else if(rt <= 0.0001f) {
                targetWidth = minWidth;
            } else {
                // Linear blend between 1024 and the max; e.g. max 1280 and rate 0.5 give
                // 1024+128=1152.
                targetWidth = (int)(minWidth + (maxWidth - minWidth) * rt);
            }

            // 0.5625 is 9/16, so 1152 wide gives 648 tall.
            targetHeight = (int)(targetWidth * 0.5625f);
            if (setting.fullscreen) {
                // 获取全屏的大小
                if(Display.main != null) {
                    // Fullscreen uses the display's native size and ignores the computed target.
                    Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, true);
                } else {
                    Screen.SetResolution(targetWidth, targetHeight, true);
                }
                
            } else {
                Screen.SetResolution(targetWidth, targetHeight,false);
            }
        }


        public static Color HexToColor(string hex) {
            // Accepts '#RRGGBB', '0xRRGGBB' or eight digits with alpha last; alpha defaults to
            // 255, and fewer than six digits make Substring throw.
            hex = hex.Replace ("0x", "");
            hex = hex.Replace ("#", "");
            byte a = 255;
            byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
            if (hex.Length == 8) {
                a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
            }

            return new Color32(r, g, b, a);
        }

        /// <summary>
        /// 将给定的角度限制到 180 度到 -180 度之间

        /// </summary>
        public static float WrapAngle(float angle) {
            // The C# remainder keeps the sign, so -540 becomes -180 and 540 becomes 180; both are
            // returned unchanged.
            angle %= 360;
            if (angle > 180) {
                // Results fall in the range -180 to 180 inclusive.
                return angle - 360;
            }
            if (angle < -180) {
                return angle + 360;
            }
            return angle;
        }

        /// <summary>
        /// 绕制定点旋转
        /// </summary>
        public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angle) {
            //Get Distance Between Them
            Vector3 Direction = point - pivot;
            //Rotate It
            Direction = Quaternion.Euler(angle) * Direction;
            //Calculate Rotated Value
            point = Direction + pivot;
            //Return Calculated Value
            return point;
        }
        /// <summary>
        /// 转换文本到HashTable
        /// 
        /// </summary>
        public static Hashtable KeyValueStringToHash(string txt) {
            // Default format: one Name=Value pair per line.
            return KeyValueStringToHash(txt, '\n', '=');
        }
        
        /// <summary>
        /// Returns null for null or empty text; otherwise it returns a table, possibly empty.
        /// </summary>
        public static Hashtable KeyValueStringToHash(string txt, char split, char splitSec) {
            if(txt == null || txt.Length <= 0) {
                return null;
            }
            string[] items = txt.Split(split);
            if(items == null || items.Length == 0) {
                return null;
            }

            string item = null;
            string[] nameValue = null;
            Hashtable nameValueHash = new Hashtable();
            
            for(int i = 0; i < items.Length; i ++) {
                item = items[i].Trim();

                // Lines with no separator or more than one, such as 'a=b=c', are skipped, as are
                // empty keys or values.
                nameValue = item.Split(splitSec);
                // 格式
                // Name=Value
                if(nameValue == null || nameValue.Length != 2) {
                    continue;
                }

                string key = nameValue[0].Trim();
                string val = nameValue[1].Trim();

                if(key.Length == 0 || val.Length == 0) {
                    continue;
                }

                // A repeated key keeps its last value.
                nameValueHash[key] = val;
            }

            return nameValueHash;
        }

        public static Hashtable LoadKeyValueConfig(string path) {
            // path is a Resources path; a missing asset or unparsable text yields an empty table,
            // never null.
            TextAsset txt = Resources.Load<TextAsset>(path);

            if(txt == null || txt.text == null) {
                return new Hashtable();
            }

            Hashtable configs = KeyValueStringToHash(txt.text);

            if(configs == null) {
                configs = new Hashtable();
            }

            return configs;
        }
    }
}
