/*
 * Callback interface told which server address and host item were chosen.
 */
namespace DraroNor.Core.Other
{
    public interface ServerSelectListener
    {
        void OnServerSelect(string ip, UIHostItem item);
    }
}
