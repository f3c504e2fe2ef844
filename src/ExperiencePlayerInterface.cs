/*
 * Runs one player's post-game experience panel. Initiate must run first: it stores the player's
 * data, totals the XP that the earned tokens grant and groups the tokens by type. AddToken then
 * shows one token type per UI slot. StartXpAnimation feeds the total into PlayerData step by step
 * while the level bar follows, and CanContinue arms the A button that closes the panel.
 * xpGainTotal is shared between Initiate and the animation, which counts it down to zero.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExperiencePlayerInterface : MonoBehaviour
{
    public int playerId;
    PlayerData playerData;
    int round;

    Player rewire;

    // Creates a reference to displaying mechanics
    public ExperienceInterface experienceInterface;

    [Header ("Player XP token UI")]
    public GameObject[] tokenInterfaceObjs;
    public GameObject levelBarObj;
    public GameObject canContinueObj;

    /// <summary>
    /// Every earned token value, duplicates included; AddToken counts matches here to get each
    /// type's quantity.
    /// </summary>
    List<int> xpTokens = new List<int>();
    /// <summary>
    /// Despite its name, this holds each distinct token value once, in first-seen order, and its
    /// indices are the slot indices AddToken uses.
    /// </summary>
    List<int> xpTokenCount = new List<int>();
    int tokenCount = 0;

    int xpGainTotal = 0;
    bool animatingXp = false;

    bool canContinue;

    // Update is called once per frame
    void Update()
    {
        // If the player pressed A during the post-game
        if (Time.timeScale > 0 && canContinue)
        {
            // canContinue is only set by CanContinue, which also fetches rewire, so Continue never
            // runs before the Rewired player has been looked up.
            Continue();
        }
    }

    public void Initiate(List<int> _xpTokens, int _round, PlayerData _playerData)
    {
        playerData = _playerData;
        round = _round;
        xpGainTotal = 0;

        int xpRequired = 0;
        // Sums i*25 for every level from the current one up to 9, then subtracts the points
        // already held. At level 8 with 30 XP that is 200 + 225 - 30 = 395. At the max level the
        // cap becomes zero.
        for (int i = _playerData.HeroLevel; i < 10; i++)
        {
            xpRequired += (i * 25);
        }
        xpRequired -= _playerData.ExperiencePoints;
        if (_playerData.HeroLevel == PlayerData.MaxHeroLevel) xpRequired = 0;

        xpTokenCount = new List<int>();
        for (int i = 0; i < _xpTokens.Count; i++)
        {
            if (!xpTokenCount.Contains(_xpTokens[i])) xpTokenCount.Add(_xpTokens[i]);

            XpTokenType _xpToken = (XpTokenType)_xpTokens[i];
            var token = ExperienceAtlas.instance.GetXpToken(_xpToken);
            if (token != null)
            {
                xpGainTotal += ExperienceManager.GetExperience(_xpToken, token.xpValue, round, playerData.HeroLevel);
                // Clamped after every token, so the running total never passes the XP still
                // needed; once it reaches the cap, later tokens add nothing.
                xpGainTotal = Mathf.Clamp(xpGainTotal, 0, xpRequired);
            }
        }

        ExperienceLevelBar levelBar = levelBarObj.GetComponent<ExperienceLevelBar>();
        levelBar.SetLevelBar(playerData.HeroLevel, playerData.ExperiencePoints, playerData.ExperienceRequirement);

        xpTokens = _xpTokens;
        tokenCount = xpTokenCount.Count;
    }

    public bool AddToken(int index)
    {
        // False tells the caller there are no more token types. An index past the UI slots but
        // within the types returns true without showing anything.
        if (index >= tokenCount)
        {
            return false;
        }
        else if (index < tokenInterfaceObjs.Length)
        {
            //get quantity
            int quantity = xpTokens.Where(val => val == xpTokenCount[index]).Count();

            XpTokenType _xpToken = (XpTokenType)xpTokenCount[index];
            var token = ExperienceAtlas.instance.GetXpToken(_xpToken);

            if (token == null)
            {
                Debug.Log("<color=green>Could not find xpToken: " + _xpToken + "</color>");
                return false;
            }

            int curXpValue = ExperienceManager.GetExperience(_xpToken, ExperienceAtlas.instance.GetXpToken(_xpToken).xpValue, round, playerData.HeroLevel);

            // activate interface object
            tokenInterfaceObjs[index].SetActive(true);
            // Shows one token's value times its count: tokens [2, 2, 5] put type 2 in slot 0 with
            // quantity 2 and twice a single token's XP.
            tokenInterfaceObjs[index].GetComponent<XpInterfaceToken>().SetUpToken(token.xpSprite, token.title, curXpValue * quantity, quantity);
        }
        return true;
    }

    public int StartXpAnimation(float speed)
    {
        StartCoroutine(XpAnimate(speed));

        // StartCoroutine runs the coroutine up to its first yield before returning, and the
        // coroutine keeps counting xpGainTotal down after this read.
        return xpGainTotal;
    }

    IEnumerator XpAnimate(float speed)
    {
        animatingXp = true;
        levelBarObj.SetActive(true);

        ExperienceLevelBar levelBar = levelBarObj.GetComponent<ExperienceLevelBar>();
        levelBar.SetLevelBar(playerData.HeroLevel, playerData.ExperiencePoints, playerData.ExperienceRequirement);

        int prevExp = 0;
        float curExp = 0;
        int prevLevel = playerData.HeroLevel;

        while (xpGainTotal > 0)
        {
            // curExp grows by speed XP per second, and only its whole-number part is applied. With
            // speed 50 and a 0.02 s step, one point is added per step.
            curExp += Time.deltaTime * speed;

            if (prevExp < Mathf.FloorToInt(curExp))
            {
                // Capped by what is left so the last step cannot overshoot: if 3 whole points
                // accrued but 1 remains, only 1 is added.
                int gainedExp = Mathf.Min(Mathf.FloorToInt(curExp) - prevExp, xpGainTotal);
                playerData.ExperiencePoints += gainedExp;
                xpGainTotal -= gainedExp;
                prevExp = Mathf.FloorToInt(curExp);

                //play a sound when they level up 
                if (playerData.HeroLevel > prevLevel)
                {
                    // A rise in HeroLevel after points are added triggers the sound, the card
                    // update and the bar's level-up, once per check in which the level changed.
                    prevLevel = playerData.HeroLevel;

                    ExperienceAudio.instance.PlayLevel();
                    GameLoadOutController.instance.playerInterfaceControllers[playerId].playerCardInterface.UpdateLevel();
                    levelBar.LevelUp(playerData.HeroLevel);
                }
            }

            levelBar.SetLevelBar(playerData.HeroLevel, playerData.ExperiencePoints, playerData.ExperienceRequirement);

            yield return new WaitForFixedUpdate();
        }

        animatingXp = false;
        // If CanContinue was called during the animation, it left the prompt hidden; the prompt is
        // shown here once the bar is done.
        if (canContinue && !canContinueObj.activeSelf)
        {
            Debug.LogError("can continue was set before animating finished. May need to solve this another way.");
            canContinueObj.SetActive(true);
        }
    }

    public void CanContinue()
    {
        canContinue = true;
        if (!animatingXp) canContinueObj.SetActive(true);
        // Fetched here rather than in Awake; Update only calls Continue after this has run.
        rewire = ReInput.players.GetPlayer(playerId);
    }

    public void Continue()
    {
        if(rewire.GetButtonDown("A"))
        {
            InterfaceAudio.instance.PlayAudio(InterfaceAudio.AudioType.Select);
            experienceInterface.CloseExperienceInterface(playerId);
        }
    }
}
