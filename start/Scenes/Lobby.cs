// The online "Lobby" scene builder (party slots, the network manager kept across scenes) and the networked parts of "GameLoadOut".
using BeardedManStudios.Network.Unity;
using UnityEngine;

public static partial class Scenes
{
    // Inspector numbers of the online lobby.
    const float LobbyStartDelay = 3f;

    static void BuildLobby()
    {
        AddFade();
        AddInterfaceAudio();

        GameObject network = Build.Obj("MultiplayerNetworkManager");
        network.AddComponent<MainThreadManager>();
        Build.Add<MultiplayerNetworkManager>(network);

        LobbyController lobby = Build.Add<LobbyController>(Build.Obj("LobbyController"));
        lobby.startDelay = LobbyStartDelay;

        LobbyInterfaceController ui = Build.Add<LobbyInterfaceController>(Build.Obj("LobbyInterface", Canvas().transform));
        ui.titleText = Build.Text("Title", ui.transform, "ONLINE LOBBY");
        ui.slotText = new UnityEngine.UI.Text[MultiplayerUserGroupManager.MAX_GROUP_USER_COUNT];
        for (int i = 0; i < ui.slotText.Length; i++)
        {
            ui.slotText[i] = Build.Text("Slot" + i, ui.transform, i <= 1 ? "Press A to join" : "Slot " + i);
            ui.slotText[i].transform.localPosition = new Vector3(0, -i - 1, 0);
        }
    }

    // The networked interfaces of a networked game's load-out, and its player slots cut to the lobby's seats (the interfaces set up a cursor per slot from the seat's lobby member). Nothing in a local game, where their Start would still take over the cursors.
    public static void AddNetworkedLoadOut(GameLoadOutController controller)
    {
        if (ApplicationData.CurrentGameData == null || !ApplicationData.CurrentGameData.NetworkedGame)
        {
            return;
        }
        System.Array.Resize(ref controller.playerInterfaceControllers, ApplicationData.CurrentLobbyData.GetGroupCount());
        GameObject go = Build.Obj("NetworkedLoadOut");
        Build.Add<ShopNetworkedInterface>(go);
        Build.Add<TrainerNetworkedInterface>(go);
        Build.Add<InventoryNetworkedInterface>(go);
        Build.Add<DugoutNetworkedInterface>(go);
        Build.Add<NetworkedGameLoadOutManager>(go);
    }
}
