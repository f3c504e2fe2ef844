// Stand-in for BeardedManStudios.Network.Networking of Forge Networking (outside add-on, not rebuilt): see README.md.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

namespace BeardedManStudios.Network
{
    /// <summary>
    /// Starts and tracks the sockets of this program. Everything runs over the loopback address
    /// (TCP for connections, UDP for LAN discovery), so only programs on this machine meet; no
    /// other address is ever contacted, whatever address the caller names. Two settings, read from
    /// the environment, let two programs play on one machine: FORGE_PORT replaces every port the
    /// game asks for, and FORGE_ROLE=client makes a LAN search wait until a host answers.
    /// </summary>
    public static class Networking
    {
        public enum TransportationProtocolType
        {
            UDP
        }

        internal const string LanQuery = "forge-lan-query";
        internal const string LanAnswer = "forge-lan-host";
        private const int ClientSearchLimit = 60000;

        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly List<NetWorker> sockets = new List<NetWorker>();
        private static readonly List<LanSearch> searches = new List<LanSearch>();

        public static event Action NetworkReset;
        public static event Action<IPEndPoint> lanEndPointFound;
        public static event Action<IPEndPoint[]> multipleLanEndPointFound;

        public static NetWorker PrimarySocket { get; private set; }

        internal static long Now
        {
            get { return clock.ElapsedMilliseconds; }
        }

        /// <summary>True while a socket is open or a LAN search runs.</summary>
        internal static bool Active
        {
            get { return sockets.Count > 0 || searches.Count > 0; }
        }

        /// <summary>Would ask an outside server whether the port is reachable; nothing outside is asked here.</summary>
        public static void InitializeFirewallCheck(ushort port)
        {
        }

        /// <summary>This machine's first active non-loopback IPv4 address, read locally, or 127.0.0.1 if it has none.</summary>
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

        /// <summary>Starts a server on 127.0.0.1 and the port, or returns null if the port is taken.</summary>
        public static NetWorker Host(ushort port, TransportationProtocolType protocolType = TransportationProtocolType.UDP, bool natPunchthrough = false, bool isWinRT = false)
        {
            NetWorker socket = new NetWorker(SettingPort(port), true);
            if (!socket.StartServer())
            {
                return null;
            }
            sockets.Add(socket);
            return socket;
        }

        /// <summary>A client socket that keeps trying 127.0.0.1 and the port until ConnectTimeout; ip is not contacted.</summary>
        public static NetWorker Connect(string ip, ushort port, TransportationProtocolType protocolType, bool isWinRT = false, bool natPunchthrough = false)
        {
            NetWorker socket = new NetWorker(SettingPort(port), false);
            socket.StartClient();
            sockets.Add(socket);
            return socket;
        }

        /// <summary>
        /// Asks for hosts on this machine for responseWindow milliseconds, then raises
        /// lanEndPointFound (the first, or null) and multipleLanEndPointFound (all).
        /// </summary>
        public static void LanDiscovery(ushort port, int responseWindow, TransportationProtocolType protocolType, bool isWinRT = false)
        {
            bool client = string.Equals(Environment.GetEnvironmentVariable("FORGE_ROLE"), "client", StringComparison.OrdinalIgnoreCase);
            searches.Add(new LanSearch(SettingPort(port), responseWindow, client ? ClientSearchLimit : 0));
        }

        /// <summary>Closes every socket of this program, telling the other ends, then raises NetworkReset.</summary>
        public static void Disconnect()
        {
            foreach (NetWorker socket in sockets.ToArray())
            {
                socket.Shutdown();
            }
            sockets.Clear();
            foreach (LanSearch search in searches)
            {
                search.Close();
            }
            searches.Clear();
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

        /// <summary>Polls every socket and LAN search once; called on the main thread each frame.</summary>
        internal static void Poll()
        {
            foreach (NetWorker socket in sockets.ToArray())
            {
                try
                {
                    socket.Poll();
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
            sockets.RemoveAll(s => s.Closed);
            foreach (LanSearch search in searches.ToArray())
            {
                if (search.Poll())
                {
                    searches.Remove(search);
                    IPEndPoint[] found = search.Found.ToArray();
                    if (lanEndPointFound != null)
                    {
                        lanEndPointFound(found.Length > 0 ? found[0] : null);
                    }
                    if (multipleLanEndPointFound != null)
                    {
                        multipleLanEndPointFound(found);
                    }
                }
            }
        }

        private static ushort SettingPort(ushort port)
        {
            ushort setting;
            if (ushort.TryParse(Environment.GetEnvironmentVariable("FORGE_PORT"), out setting) && setting > 0)
            {
                return setting;
            }
            return port;
        }

        /// <summary>Asks 127.0.0.1 on the port every quarter second and collects the hosts that answer.</summary>
        private sealed class LanSearch
        {
            private readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            private readonly IPEndPoint target;
            private readonly long end;
            private readonly long limit;
            private long nextQuery;

            internal LanSearch(ushort port, int window, int waitForHost)
            {
                target = new IPEndPoint(IPAddress.Loopback, port);
                end = Now + window;
                limit = Now + Math.Max(window, waitForHost);
            }

            internal List<IPEndPoint> Found { get; } = new List<IPEndPoint>();

            /// <summary>True when the search is over: its window has passed with hosts found, or its limit.</summary>
            internal bool Poll()
            {
                try
                {
                    if (Now >= nextQuery)
                    {
                        nextQuery = Now + 250;
                        byte[] query = Encoding.ASCII.GetBytes(LanQuery);
                        udp.Send(query, query.Length, target);
                    }
                    while (udp.Available > 0)
                    {
                        IPEndPoint from = null;
                        byte[] answer = udp.Receive(ref from);
                        if (IPAddress.IsLoopback(from.Address) && Encoding.ASCII.GetString(answer) == LanAnswer && !Found.Exists(e => e.Equals(from)))
                        {
                            Found.Add(from);
                        }
                    }
                }
                catch (SocketException)
                {
                }
                bool over = Now >= limit || (Found.Count > 0 && (Now >= end || limit > end));
                if (over)
                {
                    Close();
                }
                return over;
            }

            internal void Close()
            {
                udp.Close();
            }
        }
    }
}
