/*
 * Encodes strings and numbers as text with a Base64-style scheme over a custom alphabet, and
 * decodes them back. Initialize fills the two lookup tables once; EncodeString and DecodeAsString
 * call it, then convert between text and Encoding.Default bytes and pass them to Encode or Decode.
 * The number helpers round-trip through ToString and Parse of the current culture.
 */
using System.Text;
using System.Security.Cryptography;
using System;

namespace DraroNor {
    public class SimpleSecret {

	    /// <summary>
	    /// Maps each 6-bit value to its output character; filled by Initialize.
	    /// </summary>
	    private static char [] value2char = new char [64];
	    /// <summary>
	    /// Maps a character code to its 6-bit value, or to ignore or apendent.
	    /// </summary>
	    private static int [] char2value = new int [256];

	    private static int ignore  = -1;
	    private static int apendent = -2;

	    private static bool initialized = false;

	    private static void Initialize() {
		    if (initialized)
			    return;

		    for (int i = 0; i <= 25; ++i) {
			    // Uppercase letters go in reverse, so value 0 is 'Z' and 25 is 'A'.
			    value2char [i] = (char) ('Z' - i);	// <A..Z>
		    }
		    for (int i = 0; i <= 25; ++i) {
			    value2char [i + 26] = (char) ('a' + i); // <a..z>
		    }
		    for (int i = 0; i <= 9; ++i) {
			    value2char [i + 52] = (char) ('0' + i); // <0..9>
		    }
		    value2char [62] = ':';
		    value2char [63] = '$';

		    for (int i = 0; i < 256; ++i) {
			    char2value [i] = ignore;
		    }

		    for (int i = 0; i < 64; ++i) {
			    char2value [value2char [i]] = i;
		    }

		    // '=' marks padding, counted in Decode and read as zero.
		    char2value ['='] = apendent;

		    initialized = true;
	    }

	    /// <summary>
	    /// Reads the lookup tables without initializing them, so it relies on an earlier
	    /// EncodeString or DecodeAsString call; Decode does too.
	    /// </summary>
	    public static string Encode(byte [] b) {
		    string str = string.Empty;
		    int processed = 0;

		    // Whole 3-byte groups; e.g. 5 bytes give len 3 and len2 2.
		    int len = b.Length / 3 * 3;
		    int len2 = b.Length - len;

		    for (int i = 0; i < len; i += 3) {
			    processed += 4;
			    // Packs three bytes into 24 bits, then emits four 6-bit values, highest first.
			    int accu = ((int) (b [i]) & 0xFF);
			    accu = (accu << 8) | ((int) (b [i + 1]) & 0xFF);
			    accu = (accu << 8) | ((int) (b [i + 2]) & 0xFF);

			    {
				    int d = accu & 0x3F;
				    accu = accu >> 6;
				    int c = accu & 0x3F;
				    accu = accu >> 6;
				    int b2 = accu & 0x3F;
				    accu = accu >> 6;
				    int a = accu & 0x3F;
				    str += value2char [a];
				    str += value2char [b2];
				    str += value2char [c];
				    str += value2char [d];
			    }
		    }

		    if (len2 == 0)
			    return str;

		    processed += 4;

		    if (len2 == 1) {
			    // A lone trailing byte is zero-padded to a group; only two characters carry data,
			    // then '==' follows.
			    str += Encode(new byte [] { b [len], 0, 0 }).Substring(0, 2);
			    str += '=';
			    str += '=';
		    } else if (len2 == 2) {
			    str += Encode(new byte [] { b [len], b [len + 1], 0 }).Substring(0, 3);
			    str += '=';
		    }

		    return str;
	    }

	    public static byte[] Decode(string s) {
		    if (s == null)
			    return null;

		    char []  chars = s.ToCharArray();
		    // Sized from the full input length, so ignored characters make it too long; the copy
		    // at the end trims it.
		    byte [] b = new byte [s.Length / 4 * 3];

		    int state = 0;
		    int temp = 0;
		    int ppos = 0;

		    int i;
		    int count = s.Length;
		    int appendentCount = 0;

		    for (i = 0; i < count; ++i) {

			    int value = (int) chars [i];
			    int encoded = (value > 255 ? ignore : char2value [value]);

			    // Characters above 255 or outside the alphabet are skipped, so line breaks or
			    // spaces do not break decoding.
			    if (encoded == ignore)
				    continue;

			    if (encoded == apendent) {
				    encoded = 0;
				    ++appendentCount;
			    }

			    if (state == 0) {
				    temp = encoded;
				    state = 1;
			    } else if (state == 1) {
				    temp = temp << 6;
				    temp |= encoded;
				    state = 2;
			    } else if (state == 2) {
				    temp = temp << 6;
				    temp |= encoded;
				    state = 3;
			    } else if (state == 3) {
				    temp = temp << 6;
				    temp |= encoded;

				    b [ppos + 2] = (byte) temp;
				    temp = temp >> 8;
				    b [ppos + 1] = (byte) temp;
				    temp = temp >> 8;
				    b [ppos + 0] = (byte) temp;
				    ppos += 3;
				    state = 0;
			    }
		    }

		    // A leftover partial group of significant characters makes the input invalid.
		    if (state != 0)
			    return null;

		    // Each '=' removes one byte of output; e.g. four characters ending in '==' yield 3-2=1
		    // byte.
		    ppos = ppos - appendentCount;

		    if (b.Length == ppos)
			    return b;

		    byte [] n = new byte [ppos];

		    if (b.Length < ppos) {
			    b.CopyTo(n, 0);
			    b = n;
			    return b;
		    }

		    for (i = 0; i < ppos; ++i) {
			    n [i] = b [i];
		    }

		    b  = n;
		    return b ;
	    }
        
        /// <summary>
        /// 编码数字
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string EncodeInt(int number) {
		    return EncodeString(number.ToString());
	    }
        /// <summary>
        /// 解码数字
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
	    public static int DecodeAsInt(string s) {
		    // A null decode gives 0; text that is not a number makes int.Parse throw.
		    string strResult = DecodeAsString(s);
		    if(strResult == null) {
			    return 0;
		    }

		    return int.Parse(strResult);
	    }

        /// <summary>
        /// float 加密
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
	    public static string EncodeFloat(float number) {
		    return EncodeString(number.ToString());
	    }

        public static float DecodeAsFloat(string s) {
		    string strResult = DecodeAsString(s);
		    if(strResult == null) {
			    return 0;
		    }

		    return float.Parse(strResult);
	    }
	    
        public static string EncodeDouble(double number) {
		    return EncodeString(number.ToString());
	    }

        public static double DecodeAsDouble(string s) {
		    string strResult = DecodeAsString(s);
		    if(strResult == null) {
			    return 0;
		    }

		    return double.Parse(strResult);
	    }
	    
        public static string EncodeLong(long number) {
		    return EncodeString(number.ToString());
	    }

        public static long DecodeAsLong(string s) {
		    string strResult = DecodeAsString(s);
		    if(strResult == null) {
			    return 0;
		    }

		    return long.Parse(strResult);
	    }
	    public static string DecodeAsString(string s) {
		    Initialize();

		    if (s == null || s.Length == 0)
			    return null;

		    byte [] b = Decode(s);
		    if (b == null)
			    return null;

		    return UnicodeEncoding.Default.GetString(b);
	    }

	    public static string EncodeString(string str) {
		    Initialize();

		    // Null or empty input returns null rather than an empty string.
		    if (str == null || str.Length == 0)
			    return null;

		    byte [] b = UnicodeEncoding.Default.GetBytes(str);
		    return Encode(b);
	    }

    }
}
