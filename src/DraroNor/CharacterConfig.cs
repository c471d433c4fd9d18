/*
 * Read-only description of one playable character: a byte code, asset paths for hat, back and
 * belt, and a color. One constructor parses the color from hex text through
 * Common.Util.HexToColor; the other takes a ready Color, which Config uses when copying entries.
 */
using UnityEngine;

namespace DraroNor
{
    public class CharacterConfig
    {
        public CharacterConfig(byte code,string hatPath,string backPath,string beltPath,string colorHex){
            this.code = code;
            this.hatPath = hatPath;
            this.backPath = backPath;
            this.beltPath = beltPath;
            this.color = Common.Util.HexToColor (colorHex);
        }

        public CharacterConfig(byte code,string hatPath,string backPath,string beltPath,Color color){
            this.code = code;
            this.hatPath = hatPath;
            this.backPath = backPath;
            this.beltPath = beltPath;
            this.color = color;
        }

        public byte code { get; private set; }

        public string hatPath { get; private set; }

        public string backPath { get; private set; }

        public string beltPath { get; private set; }

        public Color color { get; private set; }
    }
}
