using UnityEngine;

/// <summary>
/// One player's dugout menu. Its cursor items call the DugOut* methods of the player interface;
/// Back is here because the player interface's DugOutBack returns a value.
/// </summary>
public class DugOutInterface : MonoBehaviour
{
    public PlayerInterfaceController playerInterfaceController;

    public InterfaceCursor cursor;

    /// <summary>
    /// Only the first Gauntlet section lets the player go back to hero select; elsewhere B fails.
    /// </summary>
    public void Back()
    {
        if (!playerInterfaceController.DugOutBack())
        {
            InterfaceAudio.instance.PlayFailAudio();
        }
    }
}
