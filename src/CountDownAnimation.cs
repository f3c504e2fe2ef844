using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Counts "3", "2", "1" down in its text, a second apart, then shows "Go!".
/// </summary>
public class CountDownAnimation : MonoBehaviour
{
    public static CountDownAnimation instance;

    public Text countDownText;
    public int countFrom = 3;
    /// <summary>
    /// How long "Go!" stays on screen after the countdown has returned.
    /// </summary>
    public float goTime = 1f;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns as "Go!" appears, so play can start while it is still shown.
    /// </summary>
    public IEnumerator CountDownProcess()
    {
        countDownText.gameObject.SetActive(true);

        for (int i = countFrom; i > 0; i--)
        {
            countDownText.text = i.ToString();
            yield return new WaitForSeconds(1f);
        }

        countDownText.text = "Go!";
        StartCoroutine(HideText());
    }

    private IEnumerator HideText()
    {
        yield return new WaitForSeconds(goTime);
        countDownText.gameObject.SetActive(false);
    }
}
