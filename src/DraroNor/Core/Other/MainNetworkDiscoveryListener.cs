/*
 * Callback interface receiving a broadcast's sender address and data string.
 */
namespace DraroNor.Core.Other
{
    public interface MainNetworkDiscoveryListener
    {
        void OnNetReceivedBroadcast(string fromAddress, string data);
    }
}
