using System.Net;
using BeardedManStudios.Network;
using UnityEngine;

/// <summary>
/// Online party lobby. Local controllers join and leave the party; Invite opens it to other
/// machines by hosting, and matchmaking joins a game found on the LAN or hosts one. Peers that
/// connect or drop are added to or removed from the party.
/// </summary>
public class LobbyController : MonoBehaviour
{
    public static LobbyController instance;

    public delegate void LobbyUpdate();
    /// <summary>
    /// Raised whenever the party changes.
    /// </summary>
    public static event LobbyUpdate OnLobbyUpdate;

    /// <summary>
    /// Null until the first local player joins. It is also the run's lobby data.
    /// </summary>
    [HideInInspector]
    public MultiplayerUserGroupManager multiplayerLobby;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        MultiplayerNetworkManager.OnPlayerUpdate += OnPlayerUpdate;
    }

    void OnDisable()
    {
        MultiplayerNetworkManager.OnPlayerUpdate -= OnPlayerUpdate;
    }

    public void LocalJoin(int controllerId)
    {
        if (multiplayerLobby == null)
        {
            multiplayerLobby = new MultiplayerUserGroupManager();
            ApplicationData.CurrentLobbyData = multiplayerLobby;
        }

        if (multiplayerLobby.JoinGroup("Player " + (controllerId + 1), controllerId, string.Empty, string.Empty, 0))
        {
            LobbyUpdated();
        }
    }

    public void LocalLeave(int controllerId)
    {
        if (multiplayerLobby != null && multiplayerLobby.LeaveGroup(controllerId: controllerId))
        {
            LobbyUpdated();
        }
    }

    /// <summary>
    /// Hosts the party so other machines can join it. The controller id does not change who hosts.
    /// </summary>
    public void Invite(int controllerId)
    {
        if (!MultiplayerNetworkManager.instance.IsHost())
        {
            MultiplayerNetworkManager.instance.StartHost(OnConnectComplete);
        }
    }

    public void StartMatchMaking()
    {
        MultiplayerNetworkManager.instance.FindOnLan(OnLanEndPointsFound);
    }

    void OnLanEndPointsFound(IPEndPoint[] endPoints)
    {
        if (endPoints.Length > 0)
        {
            MultiplayerNetworkManager.instance.Connect(endPoints[0], OnConnectComplete);
        }
        else
        {
            MultiplayerNetworkManager.instance.StartHost(OnConnectComplete);
        }
    }

    /// <summary>
    /// Local members joined before the connection had a network id; they get it now.
    /// </summary>
    void OnConnectComplete(bool success)
    {
        if (success && multiplayerLobby != null)
        {
            multiplayerLobby.AddUserNetworkId(MultiplayerNetworkManager.instance.GetThisPlayer().NetworkId, string.Empty, string.Empty);
            LobbyUpdated();
        }
    }

    void OnPlayerUpdate(bool connected, NetworkingPlayer player)
    {
        if (multiplayerLobby == null)
        {
            return;
        }

        bool changed;
        if (connected)
        {
            changed = multiplayerLobby.JoinGroup("Player " + (multiplayerLobby.GetGroupCount() + 1), externalIp: player.Ip, networkId: player.NetworkId);
        }
        else
        {
            changed = multiplayerLobby.LeaveGroup(networkId: player.NetworkId);
        }

        if (changed)
        {
            LobbyUpdated();
        }
    }

    void LobbyUpdated()
    {
        if (OnLobbyUpdate != null)
        {
            OnLobbyUpdate();
        }
    }
}
