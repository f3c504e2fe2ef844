using UnityEngine;

/// <summary>
/// Title, icon and experience value of every token kind, monster and hero kill tokens included
/// (ExperienceManager gives their numbers).
/// </summary>
public class ExperienceAtlas : MonoBehaviour
{
    public static ExperienceAtlas instance;

    [System.Serializable]
    public class XpToken
    {
        public XpTokenType tokenType;
        public string title;
        public int xpValue;
        public Sprite xpSprite;
    }

    public XpToken[] xpTokens;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The first entry of that kind, or null when the atlas has none.
    /// </summary>
    public XpToken GetXpToken(XpTokenType tokenType)
    {
        for (int i = 0; i < xpTokens.Length; i++)
        {
            if (xpTokens[i].tokenType == tokenType)
            {
                return xpTokens[i];
            }
        }
        return null;
    }
}
