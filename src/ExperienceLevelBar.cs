using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level number and experience bar of one player's experience panel.
/// </summary>
public class ExperienceLevelBar : MonoBehaviour
{
    public Image fillImage;
    public Text levelText;
    public Text experienceText;

    /// <summary>
    /// At the maximum level the bar is full and the text reads "MAX".
    /// </summary>
    public void SetLevelBar(int heroLevel, int experiencePoints, int experienceRequirement)
    {
        levelText.text = string.Empty + heroLevel;

        if (heroLevel >= PlayerData.MaxHeroLevel)
        {
            fillImage.fillAmount = 1f;
            experienceText.text = "MAX";
        }
        else
        {
            fillImage.fillAmount = (float)experiencePoints / experienceRequirement;
            experienceText.text = experiencePoints + "/" + experienceRequirement;
        }
    }

    /// <summary>
    /// Shows the new level with an empty bar towards the next one.
    /// </summary>
    public void LevelUp(int newLevel)
    {
        SetLevelBar(newLevel, 0, newLevel * PlayerData.ExperienceReqPerLevel);
    }
}
