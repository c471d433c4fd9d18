/*
 * Callback interface receiving an integer hit point value on change.
 */
namespace DraroNor.Core
{
    public interface HurtableListener
    {
        void OnHpChanged(int hp);
    }
}
