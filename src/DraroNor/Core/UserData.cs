/*
 * Keeps the player's saved setup in a file named userdata under Application.persistentDataPath:
 * one id per clothing slot, the last chosen scene, mode, reborn and difficulty values, the player
 * name and a set of achievement counters. The constructor creates the file with defaults when it
 * is absent and then reads it back, so every instance starts from disk. Each stored line is a
 * key=value pair passed through SimpleSecret.EncodeString, after an encoded magic line that
 * LoadUserData checks before reading the rest. Setters and the public counters change memory only;
 * Save rewrites the whole file, and SyncToPartenerPlatform turns counters past fixed thresholds
 * into Steam achievements.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Steamworks;

namespace DraroNor.Core
{
    //保存玩家配置的数据
    public class UserData
    {
        /// <summary>
        /// Written encoded as the first line of the file; LoadUserData decodes that line and
        /// ignores the whole file unless it equals this value exactly.
        /// </summary>
        public static readonly string APP_MAGIC_CODE = "FYP888E6D2W5F1E7N666G2333";
        /// <summary>
        /// Key names written before '=' on each line; LoadUserData looks values up by these exact
        /// strings, so renaming one stops existing files from supplying that value.
        /// </summary>
        private static readonly string KEY_WEARING_HAT = "wearing.hat";
        private static readonly string KEY_WEARING_GLASSES = "wearing.glasses";
        private static readonly string KEY_WEARING_CLOTHES = "wearing.clothes";
        private static readonly string KEY_WEARING_PONCHO = "wearing.poncho";
        private static readonly string KEY_WEARING_GLOVES = "wearing.gloves";
        private static readonly string KEY_WEARING_TROUSERS = "wearing.trousers";
        private static readonly string KEY_WEARING_SHOES = "wearing.shoes";
        private static readonly string KEY_WEARING_DYESTUFF = "wearing.dyestuff";
        private static readonly string KEY_LAST_PLAY_SCENE = "last.play.scene";
        private static readonly string KEY_LAST_PLAY_MODE = "last.play.mode";
        private static readonly string KEY_LAST_PLAY_REBORN = "last.play.reborn";
        private static readonly string KEY_LAST_PLAY_DIFFICULTY = "last.play.difficulty";
        private static readonly string KEY_PLAYER_NAME = "player.name";

        /// <summary>
        /// The trailing comments name the Steam achievement that SyncToPartenerPlatform sets from
        /// each counter; all achievement keys are optional on load and default to 0.
        /// </summary>
        private static readonly string KEY_ACH_SINGLE_WIN = "ach.single.win"; // ACH_WIN_SINGLE
        private static readonly string KEY_ACH_MULTI_WIN = "ach.multi.win"; // ACH_WIN_MULTI
        private static readonly string KEY_ACH_SCENE1_WIN = "ach.scene1.win"; // ACH_WIN_SCENE_1
        private static readonly string KEY_ACH_SCENE2_WIN = "ach.scene2.win"; // ACH_WIN_SCENE_2
        private static readonly string KEY_ACH_SCENE3_WIN = "ach.scene3.win"; // ACH_WIN_SCENE_3
        private static readonly string KEY_ACH_SCENE4_WIN = "ach.scene4.win"; // ACH_WIN_SCENE_4
        private static readonly string KEY_ACH_SCENE5_WIN = "ach.scene5.win"; // ACH_WIN_SCENE_5
        private static readonly string KEY_ACH_SCENE6_WIN = "ach.scene6.win"; // ACH_WIN_SCENE_6
        private static readonly string KEY_ACH_SCENE7_WIN = "ach.scene7.win"; // ACH_WIN_SCENE_7
        private static readonly string KEY_ACH_SCENE8_WIN = "ach.scene8.win"; // ACH_WIN_SCENE_8
        private static readonly string KEY_ACH_ALL_KILLED = "ach.all.killed"; // ACH_WIN_KILLED

        /// <summary>
        /// These three counters are saved and loaded like the others, but SyncToPartenerPlatform
        /// does not read them.
        /// </summary>
        private static readonly string KEY_ACH_SPRINT_KILLED = "ach.sprint.killed";
        private static readonly string KEY_ACH_HYPUNCH_KILLED = "ach.hypunch.killed";
        private static readonly string KEY_ACH_FIRE_KILLED = "ach.fire.killed";

        /// <summary>
        /// Name that WriteDefaultUserData writes into a new file.
        /// </summary>
        public static readonly string DEF_PLAYERNAME = "GAMEPLAYER";

        /// <summary>
        /// Id of the item worn in each slot, read and replaced through the GetWearingOn and
        /// SetWearingOn pairs.
        /// </summary>
        private int hat;
        private int glasses;
        private int clothes;
        private int poncho;
        private int gloves;
        private int trousers;
        private int shoes;
        private int dyestuff;

        /// <summary>
        /// Selections kept between sessions; the constructor fills them from disk and Save writes
        /// them back.
        /// </summary>
        private int lastPlayScene;
        private int lastPlayMode;
        private int lastPlayReborn;
        private int lastPlayDifficulty;
        private string playerName;

        /// <summary>
        /// Public so gameplay code can add to them directly; they reach disk only through Save and
        /// Steam only through SyncToPartenerPlatform.
        /// </summary>
        public int achSingleWin;
        public int achMultiWin;
        public int achScene1Win;
        public int achScene2Win;
        public int achScene3Win;
        public int achScene4Win;
        public int achScene5Win;
        public int achScene6Win;
        public int achScene7Win;
        public int achScene8Win;
        public int achAllKilled;

        public int achSprintKilled;
        public int achHypunchKilled;
        public int achFireKilled;

        /// <summary>
        /// In the first-run case WriteDefaultUserData fills the fields and writes the file, and the
        /// load below then reads the same values straight back.
        /// </summary>
        public UserData()
        {
            string filename = Application.persistentDataPath + "/userdata";
            if (!File.Exists(filename))
            {
                WriteDefaultUserData(filename);
            }
            
            StreamReader sr = null;
            // The try covers the file vanishing between the Exists check and the open:
            // FileNotFoundException writes a fresh default file, sr stays null, and the defaults
            // just set in memory are kept. Other IO exceptions are not caught here.
            try
            {
                sr = File.OpenText(filename);
            }
            catch (FileNotFoundException)
            {
                WriteDefaultUserData(filename);
            }
            if (sr != null)
            {
                // The reader is closed only after parsing has finished.
                LoadUserData(sr);

                sr.Close();
            }
        }

        /// <summary>
        /// The setters only change fields; this call is what makes their values survive a restart.
        /// </summary>
        public void Save()
        {
            SaveUserData(Application.persistentDataPath + "/userdata");
        }

        /// <summary>
        /// Resets every field to fixed starting values and saves at once, so a newly created file
        /// always holds the full set of keys.
        /// </summary>
        private void WriteDefaultUserData(string filename)
        {
            hat = 13;
            glasses = 19;
            clothes = 1;
            poncho = 11;
            gloves = 1;
            trousers = 14;
            shoes = 3;
            dyestuff = 1;

            lastPlayScene = 0;
            lastPlayMode = 0;
            lastPlayReborn = 1;
            lastPlayDifficulty = 0;
            playerName = DEF_PLAYERNAME;

            //for steam achievement
            achSingleWin = achMultiWin = 0;
            achScene1Win = achScene2Win = achScene3Win = achScene4Win = achScene5Win = achScene6Win = achScene7Win = achScene8Win = 0;
            achAllKilled = 0;
            achSprintKilled = achHypunchKilled = achFireKilled = 0;

            SaveUserData(filename);
        }

        /// <summary>
        /// File.CreateText creates or truncates the file, so each save replaces the previous
        /// contents in full. Each line is encoded on its own, which lets LoadUserData split on
        /// newlines before decoding. The magic line must come first; the key lines may come in any
        /// order, because loading goes through a table.
        /// </summary>
        private void SaveUserData(string filename)
        {
            StreamWriter sw = null;
            sw = File.CreateText(filename);

            sw.WriteLine(SimpleSecret.EncodeString(APP_MAGIC_CODE));

            sw.WriteLine(SimpleSecret.EncodeString(KEY_WEARING_HAT + "=" + hat));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_WEARING_GLASSES + "=" + glasses));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_WEARING_CLOTHES + "=" + clothes));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_WEARING_PONCHO + "=" + poncho));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_WEARING_GLOVES + "=" + gloves));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_WEARING_TROUSERS + "=" + trousers));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_WEARING_SHOES + "=" + shoes));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_WEARING_DYESTUFF + "=" + dyestuff));

            sw.WriteLine(SimpleSecret.EncodeString(KEY_LAST_PLAY_SCENE + "=" + lastPlayScene));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_LAST_PLAY_MODE + "=" + lastPlayMode));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_LAST_PLAY_REBORN + "=" + lastPlayReborn));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_LAST_PLAY_DIFFICULTY + "=" + lastPlayDifficulty));
            // A null playerName concatenates as an empty string, so it is written as
            // "player.name=" and loads back as an empty name.
            sw.WriteLine(SimpleSecret.EncodeString(KEY_PLAYER_NAME + "=" + playerName));

            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SINGLE_WIN + "=" + achSingleWin));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_MULTI_WIN + "=" + achMultiWin));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SCENE1_WIN + "=" + achScene1Win));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SCENE2_WIN + "=" + achScene2Win));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SCENE3_WIN + "=" + achScene3Win));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SCENE4_WIN + "=" + achScene4Win));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SCENE5_WIN + "=" + achScene5Win));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SCENE6_WIN + "=" + achScene6Win));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SCENE7_WIN + "=" + achScene7Win));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SCENE8_WIN + "=" + achScene8Win));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_ALL_KILLED + "=" + achAllKilled));

            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_SPRINT_KILLED + "=" + achSprintKilled));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_HYPUNCH_KILLED + "=" + achHypunchKilled));
            sw.WriteLine(SimpleSecret.EncodeString(KEY_ACH_FIRE_KILLED + "=" + achFireKilled));

            // Close flushes the buffered lines to disk.
            sw.Close();
        }

        /// <summary>
        /// Reads the whole stream, checks the magic line, builds a key-to-value table from the
        /// remaining lines and then copies the values into the fields.
        /// </summary>
        private void LoadUserData(StreamReader reader)
        {
            string content = reader.ReadToEnd();
            // The Trim calls below strip any '\r' left before each '\n' and turn the empty element
            // after the final newline into a line that is skipped.
            string[] data = content.Split('\n');
            if (data.Length == 0)
                return;

            string magicCode = data[0].Trim();
            magicCode = SimpleSecret.DecodeAsString(magicCode);
            // On a mismatch nothing is assigned, so the fields keep what they held: the defaults
            // if WriteDefaultUserData ran, otherwise zeros and a null name.
            if (magicCode != APP_MAGIC_CODE)
            {
                return;
            }

            Hashtable table = new Hashtable();
            for (int i = 1; i < data.Length; i++)
            {
                string line = data[i].Trim();
                if (line.Length == 0)
                    continue;

                // Each line was encoded on its own by SaveUserData, so each is decoded on its own
                // here.
                line = SimpleSecret.DecodeAsString(line);

                // Only the first '=' splits: a value such as a player name may hold '=' itself.
                string[] itemArr = line.Split(new char[] { '=' }, 2);
                // A decoded line without '=' is skipped; "last.play.mode=2" splits into
                // "last.play.mode" and "2".
                if (itemArr.Length != 2)
                    continue;

                string key = itemArr[0].Trim();
                // Both parts are trimmed, so spaces at either end of a player name are lost on
                // load.
                string value = itemArr[1].Trim();
                if(key.Length==0)
                    continue;

                // Hashtable.Add throws ArgumentException if the same key appears twice, and that
                // ends the load.
                table.Add(key, value);
            }

            // The wearing and last-play keys are required: a missing key reads as null,
            // int.Parse(null) throws ArgumentNullException, and a non-numeric value throws
            // FormatException. Fields assigned before the throw keep their new values.
            hat = int.Parse((string)table[KEY_WEARING_HAT]);
            glasses = int.Parse((string)table[KEY_WEARING_GLASSES]);
            clothes = int.Parse((string)table[KEY_WEARING_CLOTHES]);
            poncho = int.Parse((string)table[KEY_WEARING_PONCHO]);
            gloves = int.Parse((string)table[KEY_WEARING_GLOVES]);
            trousers = int.Parse((string)table[KEY_WEARING_TROUSERS]);
            shoes = int.Parse((string)table[KEY_WEARING_SHOES]);
            dyestuff = int.Parse((string)table[KEY_WEARING_DYESTUFF]);

            lastPlayScene = int.Parse((string)table[KEY_LAST_PLAY_SCENE]);
            lastPlayMode = int.Parse((string)table[KEY_LAST_PLAY_MODE]);
            lastPlayReborn = int.Parse((string)table[KEY_LAST_PLAY_REBORN]);
            lastPlayDifficulty = int.Parse((string)table[KEY_LAST_PLAY_DIFFICULTY]);
            // Taken without parsing; a missing name key leaves playerName null.
            playerName = (string)table[KEY_PLAYER_NAME];

            //for steam achievement
            string str = (string)table[KEY_ACH_SINGLE_WIN];
            // Achievement keys are optional: a missing key reads as 0, so a file without these
            // lines still loads, but a present non-numeric value still throws.
            achSingleWin = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_MULTI_WIN];
            achMultiWin = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_SCENE1_WIN];
            achScene1Win = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_SCENE2_WIN];
            achScene2Win = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_SCENE3_WIN];
            achScene3Win = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_SCENE4_WIN];
            achScene4Win = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_SCENE5_WIN];
            achScene5Win = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_SCENE6_WIN];
            achScene6Win = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_SCENE7_WIN];
            achScene7Win = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_SCENE8_WIN];
            achScene8Win = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_ALL_KILLED];
            achAllKilled = str == null ? 0 : int.Parse(str);

            str = (string)table[KEY_ACH_SPRINT_KILLED];
            achSprintKilled = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_HYPUNCH_KILLED];
            achHypunchKilled = str == null ? 0 : int.Parse(str);
            str = (string)table[KEY_ACH_FIRE_KILLED];
            achFireKilled = str == null ? 0 : int.Parse(str);
        }

        /// <summary>
        /// The accessors below only read or replace fields; none checks the value or writes to
        /// disk.
        /// </summary>
        public int GetLastPlayScene()
        {
            return lastPlayScene;
        }

        public void SetLastPlayScene(int scene)
        {
            lastPlayScene = scene;
        }

        public int GetLastPlayMode()
        {
            return lastPlayMode;
        }

        public void SetLastPlayMode(int mode)
        {
            lastPlayMode = mode;
        }

        public int GetLastPlayReborn()
        {
            return lastPlayReborn;
        }

        public void SetLastPlayReborn(int reborn)
        {
            lastPlayReborn = reborn;
        }

        public int GetLastPlayDifficulty()
        {
            return lastPlayDifficulty;
        }

        public void SetLastPlayDifficulty(int difficulty)
        {
            lastPlayDifficulty = difficulty;
        }

        public int GetWearingOnDyestuff()
        {
            return dyestuff;
        }

        public void SetWearingOnDyestuff(int id)
        {
            dyestuff = id;
        }

        public int GetWearingOnShoes()
        {
            return shoes;
        }

        public void SetWearingOnShoes(int id)
        {
            shoes = id;
        }

        public int GetWearingOnTrousers()
        {
            return trousers;
        }

        public void SetWearingOnTrousers(int id)
        {
            trousers = id;
        }

        public int GetWearingOnGloves()
        {
            return gloves;
        }

        public void SetWearingOnGloves(int id)
        {
            gloves = id;
        }

        public int GetWearingOnPoncho()
        {
            return poncho;
        }

        public void SetWearingOnPoncho(int id)
        {
            poncho = id;
        }

        public int GetWearingOnHat()
        {
            return hat;
        }

        public void SetWearingOnHat(int id)
        {
            hat = id;
        }

        public int GetWearingOnGlasses()
        {
            return glasses;
        }

        public void SetWearingOnGlasses(int id)
        {
            glasses = id;
        }

        public int GetWearingOnClothes()
        {
            return clothes;
        }

        public void SetWearingOnClothes(int id)
        {
            clothes = id;
        }

        public string GetPlayerName()
        {
            return playerName;
        }

        /// <summary>
        /// Any string is accepted, but values are trimmed on load, so the name read back after Save
        /// may differ from the one set here.
        /// </summary>
        public void SetPlayerName(string n)
        {
            playerName = n;
        }

        /// <summary>
        /// Does nothing unless SteamManager.Initialized is true. Each counter at or above its
        /// threshold (10 for single and multi wins, 20 for each scene, 100 for kills) sets the
        /// matching achievement, and the call is repeated on every sync even when the achievement
        /// was already earned. Only achievements are set here; the counts themselves are not sent.
        /// </summary>
        public void SyncToPartenerPlatform()
        {
            if (SteamManager.Initialized)
            {
                if (achSingleWin >= 10)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_SINGLE");
                }

                if (achMultiWin >= 10)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_MULTI");
                }

                // An achScene3Win of 19 sets nothing; 20 or more sets ACH_WIN_SCENE_3.
                if (achScene1Win >= 20)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_SCENE_1");
                }

                if (achScene2Win >= 20)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_SCENE_2");
                }

                if (achScene3Win >= 20)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_SCENE_3");
                }

                if (achScene4Win >= 20)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_SCENE_4");
                }

                if (achScene5Win >= 20)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_SCENE_5");
                }

                if (achScene6Win >= 20)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_SCENE_6");
                }

                if (achScene7Win >= 20)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_SCENE_7");
                }

                if (achScene8Win >= 20)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_SCENE_8");
                }

                if (achAllKilled >= 100)
                {
                    SteamUserStats.SetAchievement("ACH_WIN_KILLED");
                }

                // StoreStats sends the achievement changes made above to the Steam servers.
                SteamUserStats.StoreStats();
            }
        }
    }
}
