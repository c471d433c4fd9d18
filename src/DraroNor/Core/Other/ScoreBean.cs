namespace DraroNor.Core.Other
{
    /// <summary>
    /// One seat's line on the scoreboard.
    /// </summary>
    public class ScoreBean
    {
        public byte playerCode;
        public int kill;
        public int win;
        public byte characterCode;
    }
}
