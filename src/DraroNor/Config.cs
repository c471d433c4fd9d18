/*
 * Loads game configuration once, through a lazily created singleton, from three key-value
 * resources read by Common.Util.LoadKeyValueConfig: a basic file holding the tip count, a scenes
 * file and a characters file. Scene and character entries use numbered keys starting at 01 and are
 * read in order until the first missing or empty code. Callers get either copies of the lists or
 * the first entry matching a byte code. Scene code 200 always maps to a built-in tutorial scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DraroNor
{
    public class Config
    {
        /// <summary>
        /// Set by the first GetConfigSingleton call and reused afterwards, so the files are read
        /// only once.
        /// </summary>
        private static Config singleton;

        private static readonly String CFG_PATH_BASIC = "Configs/ConfigBasic";

        private static readonly String CFG_PATH_SCENES = "Configs/ConfigScenes";

        private static readonly String CFG_PATH_CHARACTERS = "Configs/ConfigCharacters";

        private static readonly String CFG_KEY_BASIC_TIP_COUNT = "tip.count";

        /// <summary>
        /// Templates take the 1-based entry number padded to two digits: entry 1 reads
        /// "01.scene.code", entry 12 reads "12.scene.code".
        /// </summary>
        private static readonly String CFG_KEY_SCENES_SCENE_CODE = "{0:D2}.scene.code";
        private static readonly String CFG_KEY_SCENES_SCENE_PATH = "{0:D2}.scene.path";

        private static readonly String CFG_KEY_CHARACTERS_CHARACTER_CODE = "{0:D2}.character.code";
        private static readonly String CFG_KEY_CHARACTERS_CHARACTER_HAT = "{0:D2}.character.hat";
        private static readonly String CFG_KEY_CHARACTERS_CHARACTER_BACK = "{0:D2}.character.back";
        private static readonly String CFG_KEY_CHARACTERS_CHARACTER_BELT = "{0:D2}.character.belt";
        private static readonly String CFG_KEY_CHARACTERS_CHARACTER_COLOR = "{0:D2}.character.color";

        private List<SceneConfig> sceneConfigs;
        private List<CharacterConfig> characterConfigs;

        private Config(){
            Load();
        }
            
        public byte tipCount{ get; private set;}

        public static Config GetConfigSingleton(){
            if (singleton == null) {
                singleton = new Config ();
            }

            return singleton;
        }

        private void Load(){
            Hashtable ht_basic = Common.Util.LoadKeyValueConfig (CFG_PATH_BASIC);
            // byte.Parse throws when the key is missing or when the text is not a number from 0 to
            // 255, so the basic file has to define tip.count.
            this.tipCount = byte.Parse((string)ht_basic[CFG_KEY_BASIC_TIP_COUNT]);

            Hashtable ht_scenes = Common.Util.LoadKeyValueConfig (CFG_PATH_SCENES);
            this.sceneConfigs = new List<SceneConfig>();
            // The loop has no upper limit; it ends at the first index whose code key is absent or
            // empty, so numbering has to be contiguous. With 01 and 03 defined, only 01 is loaded.
            for (int i = 0; i >= 0; i++) {
                /* 读取key */
                string scene_code = (string)ht_scenes [string.Format (CFG_KEY_SCENES_SCENE_CODE, (i + 1))];
                if(scene_code == null || scene_code.Length == 0){
                    break;
                }

                /* 读取对应value */
                byte _scene_code = byte.Parse (scene_code);
                // A missing path key gives a null path rather than an error.
                string scene_path = (string)ht_scenes [string.Format (CFG_KEY_SCENES_SCENE_PATH, (i + 1))];

                /* 组装对象并插入集合 */
                this.sceneConfigs.Add (new SceneConfig(_scene_code, scene_path));
            }

            Hashtable ht_characters = Common.Util.LoadKeyValueConfig (CFG_PATH_CHARACTERS);
            this.characterConfigs = new List<CharacterConfig> ();
            for (int i = 0; i >= 0; i++) {
                /* 读取key */
                string character_code = (string)ht_characters [string.Format (CFG_KEY_CHARACTERS_CHARACTER_CODE, (i + 1))];
                if(character_code == null || character_code.Length == 0){
                    break;
                }

                /* 读取对应value */
                byte _character_code = byte.Parse (character_code);
                string hat = (string)ht_characters [string.Format (CFG_KEY_CHARACTERS_CHARACTER_HAT, (i + 1))];
                string back = (string)ht_characters [string.Format (CFG_KEY_CHARACTERS_CHARACTER_BACK, (i + 1))];
                string belt = (string)ht_characters [string.Format (CFG_KEY_CHARACTERS_CHARACTER_BELT, (i + 1))];
                // Each hex color is parsed by the CharacterConfig constructor as the entry is
                // built.
                string color = (string)ht_characters [string.Format (CFG_KEY_CHARACTERS_CHARACTER_COLOR, (i + 1))];

                /* 组装对象并插入集合 */
                this.characterConfigs.Add (new CharacterConfig(_character_code, hat, back, belt, color));
            }
        }

        /// <summary>
        /// Returns new objects holding code and path, so changes to the returned list don't affect
        /// the cached one.
        /// </summary>
        public List<SceneConfig> GetSceneConfigsAsCopy(){
            List<SceneConfig> list = new List<SceneConfig> ();
            foreach (SceneConfig origin in this.sceneConfigs) {
                list.Add (new SceneConfig (origin.code, origin.path));
            }
            return list;
        }

        public List<CharacterConfig> GetCharacterConfigsAsCopy(){
            List<CharacterConfig> list = new List<CharacterConfig> ();
            foreach (CharacterConfig origin in this.characterConfigs) {
                list.Add (new CharacterConfig (origin.code, origin.hatPath, origin.backPath, origin.beltPath, origin.color));
            }
            return list;
        }

        public SceneConfig GetSceneConfigByCode(byte code){
            // Code 200 bypasses the loaded list and returns a fresh tutorial scene config, even if
            // the scenes file also defines 200.
            if (code == 200) {
                return GetTutorialsSceneConfig ();
            }

            // The first match wins when codes repeat; the result is null when nothing matches.
            SceneConfig ret = null;
            foreach (SceneConfig item in this.sceneConfigs) {
                if (item.code == code) {
                    ret = item;
                    break;
                }
            }
			return ret;
        }

        public SceneConfig GetTutorialsSceneConfig(){
            return new SceneConfig (200, "Scenes/SceneTutorials");
        }

        /// <summary>
        /// Returns the cached instance itself, not a copy; null if no entry has the code, and the
        /// first match when codes repeat.
        /// </summary>
        public CharacterConfig GetCharacterConfigByCode(byte code){
            CharacterConfig ret = null;
            foreach (CharacterConfig item in this.characterConfigs) {
                if (item.code == code) {
                    ret = item;
                    break;
                }
            }
            return ret;
        }
    }
}
