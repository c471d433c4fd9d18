/*
 * Callback interface with one notification for a progress bar's maximum.
 */
namespace DraroNor.Core
{
    public interface ProgressBarCallback
    {
        void OnProgressMax();
    }
}
