using System.Collections;
using System.Collections.Generic;
using System.Net;
using BeardedManStudios.Network;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Online party lobby. Local controllers join and leave the party. Matchmaking joins a host found
/// on the LAN or hosts one; a joining peer sends its party to the host, which merges it, sends the
/// merged party back and, startDelay seconds later, starts the networked game on every peer.
/// Party order is the host's on every peer, since the seat index is the playerId of every RPC.
/// </summary>
public class LobbyController : SimpleNetworkedMonoBehavior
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

    /// <summary>
    /// Seconds between a merged party and the start of the game.
    /// </summary>
    public float startDelay = 3f;

    bool matchmaking;
    bool starting;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        MultiplayerNetworkManager.OnPlayerUpdate += OnPlayerUpdate;
        MultiplayerNetworkManager.OnDisconnected += OnDisconnected;
    }

    void OnDisable()
    {
        MultiplayerNetworkManager.OnPlayerUpdate -= OnPlayerUpdate;
        MultiplayerNetworkManager.OnDisconnected -= OnDisconnected;
    }

    public void LocalJoin(int controllerId)
    {
        if (multiplayerLobby == null)
        {
            SetLobby(new MultiplayerUser[0]);
        }

        // All of a program's members share its network id, so the ones after the first join as
        // guests; a controller already in the party is turned away by its name.
        if (multiplayerLobby.JoinGroup("Player " + (controllerId + 1), guest: multiplayerLobby.GetLocalUserCount() > 0, controllerId: controllerId, localUser: true))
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
    /// Invites go through the sign-in service.
    /// </summary>
    public void Invite(int controllerId)
    {
        SignIn.SignInService.SendInvite(controllerId);
    }

    public void StartMatchMaking()
    {
        if (matchmaking || multiplayerLobby == null || multiplayerLobby.GetLocalUserCount() == 0)
        {
            return;
        }
        matchmaking = true;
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
    /// Local members joined before the connection had a network id; they get it now. A joining
    /// peer then sends its party to the host.
    /// </summary>
    void OnConnectComplete(bool success)
    {
        if (!success)
        {
            matchmaking = false;
            return;
        }

        MultiplayerNetworkManager.instance.SetUpNetworkedBehaviour(this);
        multiplayerLobby.AddUserNetworkId(MultiplayerNetworkManager.instance.GetThisPlayer().NetworkId, string.Empty, string.Empty);
        LobbyUpdated();

        if (!MultiplayerNetworkManager.instance.IsHost())
        {
            RPC("ReceiveParty", NetworkReceivers.Others, JsonConvert.SerializeObject(multiplayerLobby.GetGroupMembers()));
        }
    }

    /// <summary>
    /// Host: merges a joining peer's party, sends the merged party to every peer and starts the
    /// game after startDelay.
    /// </summary>
    [BRPC]
    public void ReceiveParty(string json)
    {
        if (!MultiplayerNetworkManager.instance.IsHost())
            return;
        MultiplayerUser[] members = JsonConvert.DeserializeObject<MultiplayerUser[]>(json);
        for (int i = 0; i < members.Length; i++)
        {
            members[i].LocalUser = false;
        }
        multiplayerLobby.AddGroup(members);
        LobbyUpdated();
        RPC("ReceiveLobby", NetworkReceivers.Others, JsonConvert.SerializeObject(multiplayerLobby.GetGroupMembers()));

        if (!starting)
        {
            starting = true;
            StartCoroutine(StartGameCountdown());
        }
    }

    /// <summary>
    /// Peers: the host's party, in its order; the members with this peer's network id are local.
    /// </summary>
    [BRPC]
    public void ReceiveLobby(string json)
    {
        SetLobby(JsonConvert.DeserializeObject<MultiplayerUser[]>(json));
    }

    IEnumerator StartGameCountdown()
    {
        yield return new WaitForSeconds(startDelay);
        RPC("ReceiveStartGame", NetworkReceivers.All, Random.Range(0, 99999999));
    }

    /// <summary>
    /// Every peer: one player per seat, each on its own team, and the same seed, so the load-out's
    /// draws agree on every peer.
    /// </summary>
    [BRPC]
    public void ReceiveStartGame(int seed)
    {
        MultiplayerUser[] members = multiplayerLobby.GetGroupMembers();
        GameData gameData = new GameData();
        gameData.NetworkedGame = true;
        gameData.CurrentGameMode = GameMode.ModeType.Tournament;
        gameData.GameSeed = seed;
        gameData.PlayerGameData = new PlayerData[members.Length];
        for (int i = 0; i < members.Length; i++)
        {
            gameData.PlayerGameData[i] = new PlayerData(i, i, i, i);
            gameData.PlayerGameData[i].Name = members[i].Name;
        }
        ApplicationData.CurrentGameData = gameData;
        ApplicationData.CurrentLobbyData = multiplayerLobby;
        Random.seed = seed;
        FadeController.instance.StartFadeIn("GameLoadOut");
    }

    void OnPlayerUpdate(bool connected, NetworkingPlayer player)
    {
        if (!connected && multiplayerLobby != null && multiplayerLobby.LeaveGroup(networkId: player.NetworkId))
        {
            LobbyUpdated();
            RPC("ReceiveLobby", NetworkReceivers.Others, JsonConvert.SerializeObject(multiplayerLobby.GetGroupMembers()));
        }
    }

    /// <summary>
    /// Without a connection only this peer's members stay.
    /// </summary>
    void OnDisconnected(int type)
    {
        matchmaking = false;
        if (multiplayerLobby == null)
            return;
        List<MultiplayerUser> localMembers = new List<MultiplayerUser>();
        foreach (MultiplayerUser member in multiplayerLobby.GetGroupMembers())
        {
            if (member.LocalUser)
                localMembers.Add(member);
        }
        SetLobby(localMembers.ToArray());
    }

    void SetLobby(MultiplayerUser[] members)
    {
        NetworkingPlayer me = MultiplayerNetworkManager.instance.GetThisPlayer();
        multiplayerLobby = new MultiplayerUserGroupManager();
        ApplicationData.CurrentLobbyData = multiplayerLobby;
        for (int i = 0; i < members.Length; i++)
        {
            members[i].LocalUser = me == null ? members[i].LocalUser : members[i].NetworkId == me.NetworkId;
        }
        multiplayerLobby.AddGroup(members);
        LobbyUpdated();
    }

    void LobbyUpdated()
    {
        if (OnLobbyUpdate != null)
        {
            OnLobbyUpdate();
        }
    }
}
