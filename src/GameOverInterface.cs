/*
 * Shows one player's end-of-match card. SetPortrait picks the team-coloured hero portrait and
 * fills in the victory or defeat header, the hero name and the matching message. Update closes the
 * card through the player interface when that player presses A.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverInterface : MonoBehaviour
{
    public enum PortraitHeroType
    {
        Reginald,
        Luna,
        Drake,
        Cosmos,
        Gasket,
        Albert,
        Freya,
        Helga
    }
    public enum PortraitTeamType
    {
        Dragon,
        Griffon,
        Viper,
        Unicorn
    }

    public PlayerInterfaceController playerInterface;
    public int playerId;

    Player rewire;

    public Image portraitImage;

    public Text headerText;
    public Text heroText;
    public Text infoText;

    public Texture protraitSpriteSheet;
    public Sprite[] portraitSprites;

    void Awake()
    {
        rewire = ReInput.players.GetPlayer(playerId);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale > 0 && rewire.GetButtonDown("A"))
        {
            InterfaceAudio.instance.PlaySelectAudio();
            playerInterface.CloseGameOver();
        }
    }

    public void SetPortrait(HeroType _hero, Team _team, bool _winner)
    {
        // Portraits from index 12 are grouped four teams per hero: Luna on Viper gives 12 + 4*1 +
        // 2 = 18. With 8 heroes and 4 teams, portraitSprites needs at least 44 entries.
        int portraitId = 12 + ((4 * HeroToPortraitHeroIndex(_hero)) + TeamToPortraitTeamIndex(_team));
        portraitImage.sprite = portraitSprites[portraitId];

        HeroBase heroBase = HeroBase.GetHeroBaseFromType(_hero);

        if (_winner) headerText.text = "VICTORY";
        else headerText.text = "DEFEAT";

        heroText.text = heroBase.HeroType.ToString().ToUpper();

        if (_winner) infoText.text = heroBase.WinMessage;
        else infoText.text = heroBase.LoserMessage;
    }

    int HeroToPortraitHeroIndex(HeroType _hero)
    {
        // Maps by name, so a HeroType or Team name missing from the portrait enums makes
        // Enum.Parse throw.
        return (int)Enum.Parse(typeof(PortraitHeroType), _hero.ToString());
    }

    int TeamToPortraitTeamIndex(Team _team)
    {
        return (int)Enum.Parse(typeof(PortraitTeamType), _team.ToString());
    }
}
