/*
 * Returns the first IPv4 unicast address on a network adapter that supports IPv4, is up and is not
 * loopback, scanning adapters in the order the system reports them. Returns an empty string when
 * no adapter qualifies.
 */
using UnityEngine;
using System.Net.NetworkInformation;

public static class NetUtils
{

    public static string getIP()
    {
        NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface adapter in adapters)
        {
            if (adapter.Supports(NetworkInterfaceComponent.IPv4)
                && adapter.OperationalStatus == OperationalStatus.Up
                && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            {
                UnicastIPAddressInformationCollection uniCast = adapter.GetIPProperties().UnicastAddresses;
                if (uniCast.Count > 0)
                {
                    foreach (UnicastIPAddressInformation uni in uniCast)
                    {
                        // Adapters can also list IPv6 addresses, so only InterNetwork entries are
                        // accepted.
                        if (uni.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            return uni.Address.ToString();
                        }
                    }
                }
            }
        }
        return "";
    }
}
