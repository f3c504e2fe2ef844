// Stand-in for BeardedManStudios.Network.NetworkingPlayer of Forge Networking (outside add-on, not rebuilt): see README.md.
namespace BeardedManStudios.Network
{
    /// <summary>One peer of a connection: its id on the network (the host is 0) and its IP address.</summary>
    public class NetworkingPlayer
    {
        public NetworkingPlayer(ulong networkId, string ip)
        {
            NetworkId = networkId;
            Ip = ip;
        }

        public ulong NetworkId { get; private set; }
        public string Ip { get; private set; }
    }
}
