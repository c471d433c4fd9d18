/*
 * Receives LAN discovery broadcasts and passes them to a listener after normalizing the sender
 * address.
 */
using UnityEngine;
using DraroNor.Core.Other;
using UnityEngine.Networking;
namespace DraroNor
{
    public class MainNetworkDiscovery : NetworkDiscovery
    {
        public MainNetworkDiscoveryListener listener;

        override public void OnReceivedBroadcast(string fromAddress, string data)
        {
            // IPV6
            fromAddress = fromAddress.ToUpper();
            // An IPv4-mapped IPv6 address is uppercased and then cut after its 7-character prefix,
            // leaving the plain IPv4 text.
            if (fromAddress.StartsWith("::FFFF:"))
            {
                fromAddress = fromAddress.Substring(7);
            }
            if(listener != null)
            {
                listener.OnNetReceivedBroadcast(fromAddress, data);
            }
        }
    }
}
