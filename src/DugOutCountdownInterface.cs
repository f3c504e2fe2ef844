using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Time left in the dugout before the next round starts.
/// </summary>
public class DugOutCountdownInterface : MonoBehaviour
{
    public Text countDownText;

    public void SetCountDownText(float remainingTime)
    {
        // The cast truncates, so 4.9 seconds shows "4".
        countDownText.text = (int)remainingTime + string.Empty;
    }

    /// <summary>
    /// Shown in the Gauntlet, where the dugout has no time limit.
    /// </summary>
    public void SetInfiniteText()
    {
        countDownText.text = "∞";
    }
}
