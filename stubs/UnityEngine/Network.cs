// Stand-in for UnityEngine.Network and NetworkPlayer (engine, not rebuilt): see README.md.
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
    public static class Network
    {
        // This machine: its first IPv4 address on an active, non-loopback interface, else
        // 0.0.0.0, which is no address a host is found at.
        public static NetworkPlayer player
        {
            get
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    {
                        continue;
                    }
                    foreach (UnicastIPAddressInformation address in ni.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return new NetworkPlayer(address.Address.ToString());
                        }
                    }
                }
                return new NetworkPlayer("0.0.0.0");
            }
        }
    }

    public struct NetworkPlayer
    {
        public NetworkPlayer(string ipAddress)
        {
            this.ipAddress = ipAddress;
        }

        public string ipAddress { get; }
    }
}
