using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// In-game banner that names the current game mode and describes it before play starts.
/// </summary>
public class GameModePanel : MonoBehaviour
{
    public static GameModePanel instance;

    public GameObject panelObj;
    public Text nameText;
    public Text descriptionText;

    public float fadeTime = 0.3f;
    public float displayTime = 3f;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Fills the texts from the mode of the current game data; a tournament round names its quest.
    /// </summary>
    public void SetGameMode()
    {
        GameData gameData = ApplicationData.CurrentGameData;
        if (gameData.CurrentGameMode == GameMode.ModeType.Tournament || gameData.CurrentGameMode == GameMode.ModeType.TournamentRookie)
        {
            QuestModeSettings quest = QuestMode.GetQuestModeSettings(gameData.CurrentQuestMode);
            nameText.text = quest.Name;
            descriptionText.text = quest.Description;
            return;
        }
        GameMode gameMode = GameMode.GetGameModeSettings(gameData.CurrentGameMode);
        nameText.text = gameMode.Name;
        descriptionText.text = gameMode.Description;
    }

    /// <summary>
    /// Fades the panel in, holds it for displayTime, fades it out and hides it. Yield on it to wait
    /// until the panel is gone.
    /// </summary>
    public IEnumerator PanelAnimate()
    {
        SetAlpha(0f);
        panelObj.SetActive(true);

        float timer = 0f;
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            SetAlpha(timer / fadeTime);
            yield return new WaitForFixedUpdate();
        }
        SetAlpha(1f);

        yield return new WaitForSeconds(displayTime);

        timer = fadeTime;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            SetAlpha(timer / fadeTime);
            yield return new WaitForFixedUpdate();
        }

        panelObj.SetActive(false);
    }

    private void SetAlpha(float alpha)
    {
        alpha = Mathf.Clamp(alpha, 0f, 1f);

        Color nameColour = nameText.color;
        nameColour.a = alpha;
        nameText.color = nameColour;

        Color descriptionColour = descriptionText.color;
        descriptionColour.a = alpha;
        descriptionText.color = descriptionColour;
    }
}
