// Stand-in for BeardedManStudios.Network.NetWorker of Forge Networking (outside add-on, not rebuilt): see README.md.
using System;
using System.Collections.Generic;

namespace BeardedManStudios.Network
{
    /// <summary>
    /// One socket: a server (IsServer) with its connected Players, or a client of HostAddress.
    /// A transport drives it through the Raise methods.
    /// </summary>
    public class NetWorker
    {
        public event Action connected;
        public event Action connectTimeout;
        public event Action timeoutDisconnected;
        public event Action<string> serverDisconnected;
        public event Action<NetworkingPlayer> playerConnected;
        public event Action<NetworkingPlayer> playerDisconnected;
        public event Action<NetworkingPlayer> clientReady;

        internal NetWorker(ushort port, bool isServer)
        {
            Port = port;
            IsServer = isServer;
        }

        internal ushort Port { get; private set; }
        public bool IsServer { get; private set; }
        internal string HostAddress { get; set; }
        public bool Connected { get; private set; }
        public NetworkingPlayer Me { get; internal set; }

        /// <summary>The remote players connected to this server.</summary>
        public List<NetworkingPlayer> Players { get; } = new List<NetworkingPlayer>();

        public int Connections
        {
            get { return Players.Count; }
        }

        /// <summary>Milliseconds a client waits for the host before connectTimeout.</summary>
        public int ConnectTimeout { get; set; }

        /// <summary>Milliseconds without data before the connection counts as lost.</summary>
        public int ReadTimeout { get; set; }

        /// <summary>Round trip of the last ping to the server, in milliseconds.</summary>
        public long PreviousServerPing { get; protected set; }

        /// <summary>Drops a player from this server and raises playerDisconnected.</summary>
        public virtual void Disconnect(NetworkingPlayer player, string reason)
        {
            if (Players.Remove(player))
            {
                RaisePlayerDisconnected(player);
            }
        }

        internal virtual void Close()
        {
            Connected = false;
            Players.Clear();
        }

        internal void SetConnected()
        {
            Connected = true;
        }

        protected void RaiseConnected()
        {
            Connected = true;
            if (connected != null)
            {
                connected();
            }
        }

        protected void RaiseConnectTimeout()
        {
            if (connectTimeout != null)
            {
                connectTimeout();
            }
        }

        protected void RaiseTimeoutDisconnected()
        {
            Connected = false;
            if (timeoutDisconnected != null)
            {
                timeoutDisconnected();
            }
        }

        protected void RaiseServerDisconnected(string message)
        {
            Connected = false;
            if (serverDisconnected != null)
            {
                serverDisconnected(message);
            }
        }

        protected void RaisePlayerConnected(NetworkingPlayer player)
        {
            Players.Add(player);
            if (playerConnected != null)
            {
                playerConnected(player);
            }
        }

        protected void RaisePlayerDisconnected(NetworkingPlayer player)
        {
            Players.Remove(player);
            if (playerDisconnected != null)
            {
                playerDisconnected(player);
            }
        }

        protected void RaiseClientReady(NetworkingPlayer player)
        {
            if (clientReady != null)
            {
                clientReady(player);
            }
        }
    }
}
