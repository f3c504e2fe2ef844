// The "LocalLobby.cs" scene builder.
// (in progress)
using UnityEngine;

public static partial class Scenes
{
    static void BuildLocalLobby()
    {
    }

}
