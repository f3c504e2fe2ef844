/*
 * Drives one player's hero-select panel: a carousel over HeroType that shows the current hero's
 * portrait, four abilities and a taken overlay, plus select, back and random actions. Input is
 * read only when this player has a local controller. In networked games each action is first
 * broadcast and then applied locally. ChangeHero, ArrowPress and the random scroll share the
 * changeInProcess and isRandoming flags, which gate both input and the carousel. SetHeroInterface
 * redraws everything, and it also runs whenever GameLoadOutController raises its hero-select
 * update.
 */
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroInterface : MonoBehaviour
{
    public GameLoadOutController gameLoadOutController;
    public PlayerInterfaceController playerInterfaceController;
    public AbilityAtlas abilityAtlas;
    public int playerId;

    Player rewire;

    /// <summary>
    /// False for lobby members on other machines; Update then ignores input entirely.
    /// </summary>
    bool controllerActive;

    bool networkedGame;
    [HideInInspector] public HeroType curPlayerHero;
    bool curHeroTaken;
    [HideInInspector] public bool isRandoming;

    public Text heroNameText;
    public Text[] abilityNameTexts;
    public Text[] abilityDescriptionTexts;
    public Image[] abilityImages;
    public Sprite[] heroPortraitSprites_Dragon;
    public Sprite[] heroPortraitSprites_Griffon;
    public Sprite[] heroPortraitSprites_Viper;
    public Sprite[] heroPortraitSprites_Unicorn;

    bool heroSelected;
    bool changeInProcess;

    public GameObject takenOverlayObj;

    public Image leftArrowImage;
    public Image rightArrowImage;

    public Sprite leftArrowPressSprite;
    public Sprite rightArrowPressSprite;

    public Text countDownText;
    public Image heroPortraitImage;

    public PortraitAnimate portraitAnimate;
    public PlayerCardInterface playerCard;

    void Awake()
    {
        if (ApplicationData.CurrentGameData.NetworkedGame)
        {
            networkedGame = true;

            // using playerId to get multiplayer user so we have control over lobby repsonse
            MultiplayerUser[] mUsers = ApplicationData.CurrentLobbyData.GetGroupMembers();
            // playerId indexes the lobby member list, so panel order must match group order; a
            // local member's own ControllerId picks the Rewired player.
            MultiplayerUser mUser = mUsers[playerId];

            if (mUser.LocalUser)
            {
                Debug.Log("Controller active - player: " + playerId);
                rewire = ReInput.players.GetPlayer(mUser.ControllerId);
                controllerActive = true;
            }
            else
            {
                controllerActive = false;
            }
        }
        else
        {
            // Local games map playerId straight to a Rewired player.
            rewire = ReInput.players.GetPlayer(playerId);
            controllerActive = true;
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a hidden panel is not redrawn by other players'
        // changes.
        GameLoadOutController.OnHeroSelectUpdate += SetHeroInterface;
    }

    void OnDisable()
    {
        GameLoadOutController.OnHeroSelectUpdate -= SetHeroInterface;
        // Disabling stops the ArrowPress and RandomScrollAndSelect coroutines before they clear
        // their flags. Clearing them here keeps the carousel from staying locked.
        changeInProcess = false;
        isRandoming = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!controllerActive)
        {
            return;
        }

        if (Time.timeScale > 0 && !isRandoming) //turning off all inputs while randoming action
        {
            if (rewire.GetButtonDown("A") && !changeInProcess)
            {
                // A hero that another player has locked in cannot be chosen; the press only plays
                // the fail sound.
                if (!curHeroTaken)
                {
                    if (networkedGame)
                    {
                        // Broadcast before applying locally so that other machines mirror the same
                        // selection.
                        NetworkedGameLoadOutManager.instance.BroadcastHeroSelect(playerId, (int)curPlayerHero);
                    }
                    SelectHero(curPlayerHero);
                }
                else
                {
                    InterfaceAudio.instance.PlayFailAudio();
                }
            }
            if (rewire.GetButtonDown("B"))
            {
                playerInterfaceController.Back();
            }
            if (rewire.GetButtonDown("Y"))
            {
                //Get a random hero we haven't used.
                HeroType _hero = GameLoadOutController.instance.GetRandomAvailableHero();

                if (networkedGame)
                {
                    // The chosen hero is sent as an index so that every machine scrolls to the
                    // same target rather than rolling its own.
                    NetworkedGameLoadOutManager.instance.BroadcastRandomHero(playerId, (int)_hero);
                }

                RandomHero((int)_hero);
            }
            // ArrowPress keeps changeInProcess set for 0.2 s, which sets the repeat rate while the
            // stick is held past 0.3.
            if (Mathf.Abs(rewire.GetAxis("Move Horizontal")) > 0.3f && !changeInProcess)
            {
                if (networkedGame)
                {
                    NetworkedGameLoadOutManager.instance.BroadcastChangeHero(playerId, rewire.GetAxis("Move Horizontal"));
                }
                ChangeHero(rewire.GetAxis("Move Horizontal"));
            }
        }
    }

    public void SetCountDownText(float timer)
    {
        // The cast truncates, so 4.9 seconds shows as 4.
        countDownText.text = (int)timer + string.Empty;
    }

    public void InfiniteTimer()
    {
        countDownText.text = "∞";
    }

    public void SelectHero(HeroType _hero)
    {
        // heroSelected stops ChangeHero from moving the carousel until DeselectHero clears it.
        heroSelected = true;
        Debug.Log("selectHero: " + _hero);
        curPlayerHero = _hero;
        SetHeroInterface(playerId);
        InterfaceAudio.instance.PlayAudio(InterfaceAudio.AudioType.Select);
        playerInterfaceController.HeroSelect(_hero);
    }

    public void DeselectHero()
    {
        heroSelected = false;
    }

    public void ChangeHero(float direction)
    {
        // && binds tighter than ||, so a random scroll moves the carousel even while a hero is
        // selected or an arrow press is running.
        if (!heroSelected && !changeInProcess || isRandoming)
        {
            InterfaceAudio.instance.PlayAudio(InterfaceAudio.AudioType.Move);

            int curHeroIndex = (int)curPlayerHero;

            if (direction > 0)
            {
                curHeroIndex += 1;
                // Wraps around at both ends and treats HeroType values as running from 0 without
                // gaps. With 8 values, stepping right from 7 gives 0, and stepping left from 0
                // gives 7.
                if (curHeroIndex >= Enum.GetValues(typeof(HeroType)).Length) curHeroIndex = 0;

                // Skipped during random scrolls so that changeInProcess is not set, and skipped
                // when inactive because Unity cannot start a coroutine on an inactive object.
                if (!isRandoming && gameObject.activeSelf)
                {
                    StartCoroutine(ArrowPress(rightArrowImage, rightArrowPressSprite));
                }
            }
            else
            {
                curHeroIndex -= 1;
                if (curHeroIndex < 0) curHeroIndex = Enum.GetValues(typeof(HeroType)).Length - 1;

                if (!isRandoming && gameObject.activeSelf)
                {
                    StartCoroutine(ArrowPress(leftArrowImage, leftArrowPressSprite));
                }
            }

            curPlayerHero = (HeroType)curHeroIndex;
            SetHeroInterface(playerId);
        }             
    }

    IEnumerator ArrowPress(Image _curImage, Sprite _curPressSprite)
    {
        changeInProcess = true;
        Sprite oldSprite = _curImage.sprite;
        _curImage.sprite = _curPressSprite;
        // 0.1 s pressed plus 0.1 s restored keeps changeInProcess set for 0.2 s in all.
        yield return new WaitForSeconds(0.1f);
        _curImage.sprite = oldSprite;
        yield return new WaitForSeconds(0.1f);
        changeInProcess = false;
    }

    public void SetStartHero(HeroType _hero)
    {
        curPlayerHero = _hero;
        SetHeroInterface(playerId);
    }

    void RandomStartHero()
    {
        // Rolls an available hero and shows it without the scroll animation.
        curPlayerHero = GameLoadOutController.instance.GetRandomAvailableHero();
        SetHeroInterface(playerId);
    }

    public void RandomHero(int _tarHeroIndex = -1)
    {
        //If this player is already randoming, don't random hero
        if(isRandoming)
        {
            return;
        }

        // Outside Gauntlet, randoming passes 0 to SetHeroTimer and shows the infinity sign in the
        // countdown.
        if (ApplicationData.CurrentGameData.CurrentGameMode != GameMode.ModeType.Gauntlet)
        {
            playerInterfaceController.SetHeroTimer(0);
            InfiniteTimer();
        }

        isRandoming = true;
        HeroType _tarHero = GameLoadOutController.instance.GetRandomAvailableHero();

        // A supplied index, from the Y press or from the network, overrides the locally rolled
        // hero.
        if (_tarHeroIndex != -1) _tarHero = (HeroType)_tarHeroIndex;

        StartCoroutine(RandomScrollAndSelect(_tarHero));
    }

    IEnumerator RandomScrollAndSelect(HeroType targetHero)
    {
        Debug.Log("Target Hero: " + targetHero.ToString());
        yield return new WaitForSeconds(0.2f);

        bool heroSet = false;
        int scrollCount = 0;

        while(!heroSet)
        {
            // Stops only on the target after more than 15 steps. If HeroType had 8 values, going
            // from index 2 to 5 lands on the target after 3, 11 and 19 steps, so the scroll stops
            // at 19.
            if (curPlayerHero == targetHero && scrollCount > 15)
            {
                heroSet = true;
            }
            else
            {
                ChangeHero(1);
                scrollCount++;
            }
            yield return new WaitForSeconds(0.05f);
        }
        isRandoming = false;
        SetHeroInterface(playerId);
        // Selection goes straight to HeroSelect rather than through SelectHero, so heroSelected is
        // left as it was.
        playerInterfaceController.HeroSelect(curPlayerHero);
        InterfaceAudio.instance.PlayAudio(InterfaceAudio.AudioType.Select);
    }

    public void SetHeroInterface(int _playerId)
    {
        // Also bound to OnHeroSelectUpdate, so a change by any player refreshes this panel and its
        // taken overlay.
        heroNameText.text = curPlayerHero.ToString();

        HeroBase heroBase = HeroBase.GetHeroBaseFromType(curPlayerHero);

        // Slot 0 holds the passive and slots 1 to 3 the three abilities, so each UI array needs at
        // least four entries.
        Ability passiveAbility = abilityAtlas.GetAbilityPrefab(heroBase.PassiveAbility).GetComponent<Ability>();
        Ability ability1 = abilityAtlas.GetAbilityPrefab(heroBase.Ability1).GetComponent<Ability>();
        Ability ability2 = abilityAtlas.GetAbilityPrefab(heroBase.Ability2).GetComponent<Ability>();
        Ability ability3 = abilityAtlas.GetAbilityPrefab(heroBase.Ability3).GetComponent<Ability>();

        abilityNameTexts[0].text = passiveAbility.abilityName;
        abilityDescriptionTexts[0].text = passiveAbility.shortDescription;
        abilityImages[0].sprite = passiveAbility.abilityIcon;

        abilityNameTexts[1].text = ability1.abilityName;
        abilityDescriptionTexts[1].text = ability1.shortDescription;
        abilityImages[1].sprite = ability1.abilityIcon;

        abilityNameTexts[2].text = ability2.abilityName;
        abilityDescriptionTexts[2].text = ability2.shortDescription;
        abilityImages[2].sprite = ability2.abilityIcon;

        abilityNameTexts[3].text = ability3.abilityName;
        abilityDescriptionTexts[3].text = ability3.shortDescription;
        abilityImages[3].sprite = ability3.abilityIcon;

        // Must run before the overlay at the end reads curHeroTaken.
        UpdateHeroTaken();

        //Set the hero portrait
        if(playerInterfaceController.ThisPlayerData.Team == Team.Dragon) heroPortraitImage.sprite = heroPortraitSprites_Dragon[(int)curPlayerHero];
        else if(playerInterfaceController.ThisPlayerData.Team == Team.Griffon) heroPortraitImage.sprite = heroPortraitSprites_Griffon[(int)curPlayerHero];
        else if (playerInterfaceController.ThisPlayerData.Team == Team.Unicorn) heroPortraitImage.sprite = heroPortraitSprites_Unicorn[(int)curPlayerHero];
        else heroPortraitImage.sprite = heroPortraitSprites_Viper[(int)curPlayerHero];

        //Set Player card
        playerCard.Initiate(curPlayerHero, playerInterfaceController.ThisPlayerData.Team, playerInterfaceController.ThisPlayerData);

        takenOverlayObj.SetActive(curHeroTaken);
    }

    public void UpdateHeroTaken()
    {
        curHeroTaken = false;
        // A hero counts as taken only when a player holding it has moved past the HeroSelect state. One
        // still browsing blocks no one.
        for (int i = 0; i < GameLoadOutController.instance.tempPlayerData.Length; i++)
        {
            if (GameLoadOutController.instance.tempPlayerData[i].Hero == curPlayerHero)
            {
                // This player's own entry counts too, so a hero this player has already moved past
                // HeroSelect with shows as taken. The stored playerId indexes
                // playerInterfaceControllers directly.
                int playId = GameLoadOutController.instance.tempPlayerData[i].playerId;
                if (gameLoadOutController.playerInterfaceControllers[playId].CurrentInterfaceState > PlayerInterfaceController.InterfaceState.HeroSelect)
                {
                    curHeroTaken = true;
                    break;
                }
            }
        }
    }
}
