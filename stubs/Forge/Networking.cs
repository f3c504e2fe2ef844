// Stand-in for BeardedManStudios.Network.Networking of Forge Networking (outside add-on, not rebuilt): see README.md.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BeardedManStudios.Network
{
    /// <summary>
    /// Starts and tracks the sockets of this program. There is no network transport yet: a host
    /// is up at once with no remote players, a client never connects, and LAN discovery finds
    /// nothing.
    /// </summary>
    public static class Networking
    {
        public enum TransportationProtocolType
        {
            UDP
        }

        private static readonly List<NetWorker> sockets = new List<NetWorker>();

        public static event Action NetworkReset;
        public static event Action<IPEndPoint> lanEndPointFound;
        public static event Action<IPEndPoint[]> multipleLanEndPointFound;

        public static NetWorker PrimarySocket { get; private set; }

        /// <summary>Would ask an outside server whether the port is reachable; there is none to ask here.</summary>
        public static void InitializeFirewallCheck(ushort port)
        {
        }

        /// <summary>This machine's first active non-loopback IPv4 address, or 127.0.0.1 if it has none.</summary>
        public static string GetExternalIPAddress()
        {
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.OperationalStatus != OperationalStatus.Up || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation address in networkInterface.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return address.Address.ToString();
                    }
                }
            }
            return IPAddress.Loopback.ToString();
        }

        /// <summary>Starts a server on the port, or returns null if this program already hosts on it.</summary>
        public static NetWorker Host(ushort port, TransportationProtocolType protocolType = TransportationProtocolType.UDP, bool natPunchthrough = false, bool isWinRT = false)
        {
            for (int i = 0; i < sockets.Count; i++)
            {
                if (sockets[i].IsServer && sockets[i].Port == port)
                {
                    return null;
                }
            }
            NetWorker socket = new NetWorker(port, true);
            socket.Me = new NetworkingPlayer(0, GetExternalIPAddress());
            socket.SetConnected();
            sockets.Add(socket);
            return socket;
        }

        /// <summary>A client socket for the host at ip and port; it stays unconnected until a transport connects it.</summary>
        public static NetWorker Connect(string ip, ushort port, TransportationProtocolType protocolType, bool isWinRT = false, bool natPunchthrough = false)
        {
            NetWorker socket = new NetWorker(port, false);
            socket.HostAddress = ip;
            sockets.Add(socket);
            return socket;
        }

        /// <summary>Reports the hosts that answered on the LAN: none, having no transport.</summary>
        public static void LanDiscovery(ushort port, int responseWindow, TransportationProtocolType protocolType, bool isWinRT = false)
        {
            if (lanEndPointFound != null)
            {
                lanEndPointFound(null);
            }
            if (multipleLanEndPointFound != null)
            {
                multipleLanEndPointFound(new IPEndPoint[0]);
            }
        }

        /// <summary>Closes every socket of this program, then raises NetworkReset.</summary>
        public static void Disconnect()
        {
            for (int i = 0; i < sockets.Count; i++)
            {
                sockets[i].Close();
            }
            sockets.Clear();
            PrimarySocket = null;
            if (NetworkReset != null)
            {
                NetworkReset();
            }
        }

        public static void SetPrimarySocket(NetWorker socket)
        {
            PrimarySocket = socket;
        }
    }
}
