namespace DraroNor.Core.Other
{
    /// <summary>
    /// A seat that keeps a score (GamePlayer, AiPlayer).
    /// </summary>
    public interface ScoreHostPerson
    {
    }
}
