// The online lobby's party rules, and a networked load-out reached from the lobby over loopback with the other program as a raw Forge peer.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using BeardedManStudios.Network;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    [Fact]
    public void PartyJoinRefusesDuplicatesAndLeaves()
    {
        Host.Load("Lobby");
        Assert.Contains("Slot1: Player 2", Host.Run("press 0 A", "press 1 A", "show"));
        MultiplayerUserGroupManager party = LobbyController.instance.multiplayerLobby;
        Assert.False(party.JoinGroup("Player 3", 1, "", "", 0));
        Assert.True(party.JoinGroup("Remote", networkId: 5));
        Assert.False(party.JoinGroup("Remote again", networkId: 5));
        Assert.True(party.LeaveGroup(networkId: 5));
        Assert.Contains("Slot0: Player 2\nCanvas/LobbyInterface/Slot1: Press A to join", Host.Run("press 0 B", "show"));
    }

    // This program joins the other program's host through the lobby; the other program (a raw Forge peer on the
    // same machine) merges the parties, starts the game, and buys in its player's shop.
    [Fact]
    public void ShopPurchaseOnTheOtherPeerReachesThisPeersShop()
    {
        OnLoopback(other =>
        {
            Peer.LobbyController lobby = OnSocket<Peer.LobbyController>(other);
            Peer.ShopNetworkedInterface shop = OnSocket<Peer.ShopNetworkedInterface>(other);
            Host.Run("press 0 A", "press 0 Start");
            RunUntil(() => lobby.party != null);

            var members = new List<MultiplayerUser> { new MultiplayerUser { Name = "Other", ControllerId = 0 } };
            members.AddRange(JsonConvert.DeserializeObject<MultiplayerUser[]>(lobby.party));
            lobby.Send("ReceiveLobby", JsonConvert.SerializeObject(members));
            lobby.Send("ReceiveStartGame", 1234);
            RunUntil(() => GameLoadOutController.instance != null);
            Assert.False(ApplicationData.CurrentLobbyData.GetGroupMembers()[0].LocalUser);

            RunUntil(() => Host.Run("show").Contains("Canvas/P0/Card/"), "press 0 A");

            Item item = ItemAtlas.instance.GetStartingItems()[0].GetComponent<Item>();
            PlayerData seat0 = GameLoadOutController.instance.playerInterfaceControllers[0].ThisPlayerData;
            int gold = seat0.Gold;
            shop.Send("ReceiveUpdateInterface", 0, "{\"tier1Items\":[],\"tier2Items\":[],\"tier3Items\":[]}");
            shop.Send("ReceivePurchase", 0, 0, (int)item.itemType);
            RunUntil(() => seat0.PlayerItemIds.Contains((int)item.itemType));
            Assert.Equal(gold - item.goldValue, seat0.Gold);
        });
    }

    // This program's two local players join the other program's host, which merges them as
    // LobbyController.ReceiveParty does; a second A on controller 0 adds no one.
    [Fact]
    public void ClientsSecondLocalPlayerReachesTheMergedParty()
    {
        OnLoopback(other =>
        {
            Peer.LobbyController lobby = OnSocket<Peer.LobbyController>(other);
            Host.Run("press 0 A", "press 1 A", "press 0 A", "press 0 Start");
            RunUntil(() => lobby.party != null);

            var merged = new MultiplayerUserGroupManager();
            merged.JoinGroup("Other", controllerId: 0, localUser: true);
            MultiplayerUser[] members = JsonConvert.DeserializeObject<MultiplayerUser[]>(lobby.party);
            foreach (MultiplayerUser member in members)
                member.LocalUser = false;
            Assert.True(merged.AddGroup(members));
            lobby.Send("ReceiveLobby", JsonConvert.SerializeObject(merged.GetGroupMembers()));
            lobby.Send("ReceiveStartGame", 1234);
            RunUntil(() => GameLoadOutController.instance != null);
            Assert.Equal(3, ApplicationData.CurrentGameData.PlayerGameData.Length);
        });
    }

    // This program is the client, on a free port; the other program hosts on it in-process.
    static void OnLoopback(Action<NetWorker> body)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Environment.SetEnvironmentVariable("FORGE_PORT", port.ToString());
        Environment.SetEnvironmentVariable("FORGE_ROLE", "client");
        try
        {
            Host.Load("Lobby");
            body(Networking.Host(15937));
        }
        finally
        {
            Networking.Disconnect();
            Environment.SetEnvironmentVariable("FORGE_PORT", null);
            Environment.SetEnvironmentVariable("FORGE_ROLE", null);
        }
    }

    static T OnSocket<T>(NetWorker socket) where T : SimpleNetworkedMonoBehavior, new()
    {
        T behaviour = EngineHost.CreatePrefab(typeof(T).Name).AddComponent<T>();
        behaviour.Setup(socket, true, 0, 0, false);
        return behaviour;
    }

    // Runs the commands and 0.1 s at a time until done, at most 10 s.
    static void RunUntil(Func<bool> done, params string[] commands)
    {
        for (int i = 0; i < 100 && !done(); i++)
        {
            Host.Run(commands);
            Host.Run("wait 0.1");
        }
        Assert.True(done());
    }
}

// The other program's networked behaviours, by the same type names, set up on its own socket.
namespace Peer
{
    public class LobbyController : SimpleNetworkedMonoBehavior
    {
        public string party;
        [BRPC] public void ReceiveParty(string json) { party = json; }
        [BRPC] public void ReceiveLobby(string json) { }
        [BRPC] public void ReceiveStartGame(int seed) { }
        public void Send(string method, params object[] args) { RPC(method, NetworkReceivers.Others, args); }
    }

    public class ShopNetworkedInterface : SimpleNetworkedMonoBehavior
    {
        [BRPC] public void ReceiveUpdateInterface(int playerId, string json) { }
        [BRPC] public void ReceivePurchase(int playerId, int interfaceId, int itemType) { }
        public void Send(string method, params object[] args) { RPC(method, NetworkReceivers.Others, args); }
    }
}
