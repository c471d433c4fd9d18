namespace DraroNor.Core.Character
{
    /// <summary>
    /// The owner of a MixedCharacter.
    /// </summary>
    public interface MCharacterListener
    {
    }
}
