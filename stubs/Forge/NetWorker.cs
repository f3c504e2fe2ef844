// Stand-in for BeardedManStudios.Network.NetWorker of Forge Networking (outside add-on, not rebuilt): see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

namespace BeardedManStudios.Network
{
    /// <summary>
    /// One socket over the loopback address: a server (IsServer) with its connected Players, or a
    /// client of the server on its port. It works only while polled by Networking (from the
    /// MainThreadManager), so every event is raised on the main thread.
    /// </summary>
    public class NetWorker
    {
        private const int PingInterval = 1000;
        private const int RetryInterval = 250;

        public event Action connected;
        public event Action connectTimeout;
        public event Action timeoutDisconnected;
        public event Action<string> serverDisconnected;
        public event Action<NetworkingPlayer> playerConnected;
        public event Action<NetworkingPlayer> playerDisconnected;
        public event Action<NetworkingPlayer> clientReady;

        private readonly List<Link> clients = new List<Link>();
        private readonly List<SimpleNetworkedMonoBehavior> behaviours = new List<SimpleNetworkedMonoBehavior>();
        private TcpListener listener;
        private UdpClient lanResponder;
        private ulong nextNetworkId = 1;
        private Link server;
        private long connectStarted;
        private long nextAttempt;

        internal NetWorker(ushort port, bool isServer)
        {
            Port = port;
            IsServer = isServer;
            ConnectTimeout = 5000;
        }

        internal ushort Port { get; private set; }
        internal bool Closed { get; private set; }
        public bool IsServer { get; private set; }
        public bool Connected { get; private set; }
        public NetworkingPlayer Me { get; internal set; }

        /// <summary>The remote players connected to this server.</summary>
        public List<NetworkingPlayer> Players { get; } = new List<NetworkingPlayer>();

        public int Connections
        {
            get { return Players.Count; }
        }

        /// <summary>Milliseconds a client keeps trying to reach the host before connectTimeout.</summary>
        public int ConnectTimeout { get; set; }

        /// <summary>
        /// Kept but never reached: over loopback a program that goes away closes its connection,
        /// which is reported at once, while a program that only waits for typed commands is not lost.
        /// </summary>
        public int ReadTimeout { get; set; }

        /// <summary>Round trip of the last ping to the server, in milliseconds.</summary>
        public long PreviousServerPing { get; protected set; }

        /// <summary>Drops a player from this server, telling it the reason, and raises playerDisconnected.</summary>
        public virtual void Disconnect(NetworkingPlayer player, string reason)
        {
            foreach (Link link in clients.ToArray())
            {
                if (link.Player == player)
                {
                    link.Send(Link.Bye, w => w.Write(reason ?? string.Empty));
                    DropClient(link);
                }
            }
        }

        /// <summary>Listens on the loopback address for clients and for LAN discovery; false if the port is taken.</summary>
        internal bool StartServer()
        {
            try
            {
                // The host listens on the loopback address only, so programs on other machines
                // cannot join, unlike Forge, whose host accepts connections from other machines.
                listener = new TcpListener(IPAddress.Loopback, Port);
                listener.Start();
                lanResponder = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
            }
            catch (SocketException)
            {
                Close();
                return false;
            }
            Me = new NetworkingPlayer(0, IPAddress.Loopback.ToString());
            Connected = true;
            return true;
        }

        internal void StartClient()
        {
            connectStarted = Networking.Now;
            nextAttempt = connectStarted;
        }

        internal void Register(SimpleNetworkedMonoBehavior behaviour)
        {
            if (!behaviours.Contains(behaviour))
            {
                behaviours.Add(behaviour);
            }
        }

        internal void Unregister(SimpleNetworkedMonoBehavior behaviour)
        {
            behaviours.Remove(behaviour);
        }

        /// <summary>Sends an RPC of the behaviour's type to every other peer.</summary>
        internal void SendRpc(string typeName, string methodName, object[] args)
        {
            Action<BinaryWriter> fields = w =>
            {
                w.Write(typeName);
                w.Write(methodName);
                Link.WriteArguments(w, args);
            };
            if (IsServer)
            {
                foreach (Link link in clients)
                {
                    link.Send(Link.Rpc, fields);
                }
            }
            else if (server != null && Connected)
            {
                server.Send(Link.Rpc, fields);
            }
        }

        /// <summary>Says goodbye to the other end, then closes.</summary>
        internal void Shutdown()
        {
            foreach (Link link in clients)
            {
                link.Send(Link.Bye, w => w.Write("The host disconnected"));
            }
            if (server != null)
            {
                server.Send(Link.Bye, w => w.Write(string.Empty));
            }
            Close();
        }

        internal void Close()
        {
            Closed = true;
            Connected = false;
            foreach (Link link in clients)
            {
                link.Close();
            }
            clients.Clear();
            Players.Clear();
            if (server != null)
            {
                server.Close();
            }
            if (listener != null)
            {
                listener.Stop();
            }
            if (lanResponder != null)
            {
                lanResponder.Close();
            }
        }

        internal void Poll()
        {
            if (Closed)
            {
                return;
            }
            if (IsServer)
            {
                PollServer();
            }
            else
            {
                PollClient();
            }
        }

        private void PollServer()
        {
            while (!Closed && listener.Pending())
            {
                Link link = new Link(listener.AcceptSocket());
                link.Player = new NetworkingPlayer(nextNetworkId++, IPAddress.Loopback.ToString());
                clients.Add(link);
                link.Send(Link.Welcome, w => w.Write(link.Player.NetworkId));
                Players.Add(link.Player);
                Raise(playerConnected, link.Player);
                Raise(clientReady, link.Player);
            }
            AnswerLanDiscovery();
            foreach (Link link in clients.ToArray())
            {
                foreach (BinaryReader message in link.Receive())
                {
                    if (Closed)
                    {
                        return;
                    }
                    byte kind = message.ReadByte();
                    if (kind == Link.Rpc)
                    {
                        string typeName = message.ReadString();
                        string methodName = message.ReadString();
                        object[] args = Link.ReadArguments(message);
                        foreach (Link other in clients)
                        {
                            if (other != link)
                            {
                                other.Send(Link.Rpc, w => { w.Write(typeName); w.Write(methodName); Link.WriteArguments(w, args); });
                            }
                        }
                        Dispatch(typeName, methodName, args);
                    }
                    else if (kind == Link.Bye)
                    {
                        link.Close();
                    }
                    else
                    {
                        Answer(link, kind, message);
                    }
                }
                if (Closed)
                {
                    return;
                }
                KeepAlive(link);
                if (link.Closed && clients.Contains(link))
                {
                    DropClient(link);
                }
            }
        }

        private void PollClient()
        {
            if (server == null)
            {
                if (Networking.Now >= nextAttempt)
                {
                    nextAttempt = Networking.Now + RetryInterval;
                    Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    try
                    {
                        // The client always connects to the loopback address on this port,
                        // whatever host address the game gave, unlike Forge, which connects to the
                        // given host.
                        socket.Connect(new IPEndPoint(IPAddress.Loopback, Port));
                        server = new Link(socket);
                    }
                    catch (SocketException)
                    {
                        socket.Close();
                    }
                }
                if (server == null && Networking.Now - connectStarted > ConnectTimeout)
                {
                    Close();
                    Raise(connectTimeout);
                }
                return;
            }
            foreach (BinaryReader message in server.Receive())
            {
                if (Closed)
                {
                    return;
                }
                byte kind = message.ReadByte();
                if (kind == Link.Welcome)
                {
                    Me = new NetworkingPlayer(message.ReadUInt64(), IPAddress.Loopback.ToString());
                    Connected = true;
                    Raise(connected);
                }
                else if (kind == Link.Rpc)
                {
                    string typeName = message.ReadString();
                    string methodName = message.ReadString();
                    Dispatch(typeName, methodName, Link.ReadArguments(message));
                }
                else if (kind == Link.Bye)
                {
                    LoseServer(message.ReadString());
                    return;
                }
                else
                {
                    Answer(server, kind, message);
                }
            }
            if (Closed)
            {
                return;
            }
            KeepAlive(server);
            if (server.Closed)
            {
                LoseServer("The connection to the host was closed");
            }
            else if (!Connected && Networking.Now - connectStarted > ConnectTimeout)
            {
                Close();
                Raise(connectTimeout);
            }
        }

        private void LoseServer(string reason)
        {
            bool wasConnected = Connected;
            Close();
            if (wasConnected)
            {
                Raise(serverDisconnected, reason);
            }
            else
            {
                Raise(connectTimeout);
            }
        }

        private void Answer(Link link, byte kind, BinaryReader message)
        {
            if (kind == Link.Ping)
            {
                long stamp = message.ReadInt64();
                link.Send(Link.Pong, w => w.Write(stamp));
            }
            else if (kind == Link.Pong && !IsServer)
            {
                PreviousServerPing = Networking.Now - message.ReadInt64();
            }
        }

        private void KeepAlive(Link link)
        {
            if (!link.Closed && Networking.Now - link.LastPing >= PingInterval)
            {
                link.LastPing = Networking.Now;
                link.Send(Link.Ping, w => w.Write(Networking.Now));
            }
        }

        private void DropClient(Link link)
        {
            link.Close();
            clients.Remove(link);
            if (Players.Remove(link.Player))
            {
                Raise(playerDisconnected, link.Player);
            }
        }

        /// <summary>Hosts on this machine only: answers a LAN query that comes from the loopback address.</summary>
        private void AnswerLanDiscovery()
        {
            try
            {
                while (!Closed && lanResponder.Available > 0)
                {
                    IPEndPoint from = null;
                    byte[] query = lanResponder.Receive(ref from);
                    if (IPAddress.IsLoopback(from.Address) && Encoding.ASCII.GetString(query) == Networking.LanQuery)
                    {
                        byte[] answer = Encoding.ASCII.GetBytes(Networking.LanAnswer);
                        lanResponder.Send(answer, answer.Length, from);
                    }
                }
            }
            catch (SocketException)
            {
            }
        }

        /// <summary>Runs an RPC on the behaviours of that type name that were set up on this socket.</summary>
        private void Dispatch(string typeName, string methodName, object[] args)
        {
            behaviours.RemoveAll(b => b == null);
            foreach (SimpleNetworkedMonoBehavior behaviour in behaviours.ToArray())
            {
                // An RPC runs on every registered behaviour whose type has this name, unlike
                // Forge, which delivers it to one networked object by its id.
                if (behaviour.GetType().Name == typeName)
                {
                    behaviour.RunRpc(methodName, args);
                }
            }
        }

        private static void Raise(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        private static void Raise<T>(Action<T> handler, T arg)
        {
            if (handler != null)
            {
                handler(arg);
            }
        }
    }
}
