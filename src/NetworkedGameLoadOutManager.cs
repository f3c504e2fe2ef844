using BeardedManStudios.Network;
using UnityEngine;

/// <summary>
/// Relays hero select actions in a networked load-out. The sender applies each action itself, so
/// only the other peers receive it. It also puts this scene's networked interfaces on the
/// network manager's socket.
/// </summary>
public class NetworkedGameLoadOutManager : SimpleNetworkedMonoBehavior
{
    public static NetworkedGameLoadOutManager instance;

    HeroInterface[] heroInterfaces;

    void Awake()
    {
        instance = this;

        if (MultiplayerNetworkManager.instance == null || MultiplayerNetworkManager.instance.GetThisPlayer() == null)
            return;
        foreach (SimpleNetworkedMonoBehavior behaviour in FindObjectsOfType<SimpleNetworkedMonoBehavior>())
        {
            MultiplayerNetworkManager.instance.SetUpNetworkedBehaviour(behaviour);
        }
    }

    /// <summary>
    /// Runs in Start, after every Awake, so GameLoadOutController.instance can be read. Hero
    /// interface i belongs to player interface i.
    /// </summary>
    void Start()
    {
        heroInterfaces = new HeroInterface[GameLoadOutController.instance.playerInterfaceControllers.Length];
        for (int i = 0; i < heroInterfaces.Length; i++)
        {
            heroInterfaces[i] = GameLoadOutController.instance.playerInterfaceControllers[i].heroInterfaceObj.GetComponent<HeroInterface>();
        }
    }

    public void BroadcastHeroSelect(int playerId, int heroType)
    {
        RPC("ReceiveHeroSelect", NetworkReceivers.Others, playerId, heroType);
    }

    [BRPC]
    public void ReceiveHeroSelect(int playerId, int heroType)
    {
        if (playerId < 0 || playerId >= heroInterfaces.Length)
            return;
        heroInterfaces[playerId].SelectHero((HeroType)heroType);
    }

    public void BroadcastRandomHero(int playerId, int heroType)
    {
        RPC("ReceiveRandomHero", NetworkReceivers.Others, playerId, heroType);
    }

    [BRPC]
    public void ReceiveRandomHero(int playerId, int heroType)
    {
        if (playerId < 0 || playerId >= heroInterfaces.Length)
            return;
        heroInterfaces[playerId].RandomHero(heroType);
    }

    public void BroadcastChangeHero(int playerId, float direction)
    {
        RPC("ReceiveChangeHero", NetworkReceivers.Others, playerId, direction);
    }

    [BRPC]
    public void ReceiveChangeHero(int playerId, float direction)
    {
        if (playerId < 0 || playerId >= heroInterfaces.Length)
            return;
        heroInterfaces[playerId].ChangeHero(direction);
    }
}
