/*
 * Spawns coloured floating text on a canvas from a prefab. Every public overload funnels into the
 * four-argument InstantiateText, which creates a prefab copy and passes message, colour, size,
 * world position and mainCanvas to CombatText.Initiate. Colours come from two inspector arrays
 * indexed by TextColour or Team, and TextSize maps to inspector-set ints. Tokens bundle a message,
 * colour, size and transform so the text can be spawned later at wherever that transform then is.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CombatTextController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null before any controller wakes; with several controllers the
    /// last one to wake overwrites it.
    /// </summary>
    public static CombatTextController instance;

    /// <summary>
    /// Indexed by the integer value of TextColour, so the order must match the enum and it needs at
    /// least six entries or lookups throw.
    /// </summary>
    public Color[] textColours;

    public enum TextColour //names given for what the text is more normally coloured, but these are all variable
    {
        MonsterDamage, MonsterDamageStrong,
        PlayerDamage, PlayerDamageStrong,
        Heal, Gold
    }

    /// <summary>
    /// Indexed by the cast Team value, so it needs one entry per Team value passed in, in enum
    /// order.
    /// </summary>
    public Color[] teamTextColours;

    public int regularSize;
    public enum TextSize { Regular, Large, Giant }
    public int largeSize;
    public int giantSize;

    public GameObject combatTextPrefab;
    public Canvas mainCanvas;

    public GameObject debugTextTransform;

    List<GameObject> activeTextObjs = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    [Serializable]
    public class CombatTextToken
    {
        public String message;
        public Color col;
        /// <summary>
        /// Overwritten by the GetCombatTextToken factories with the mapped TextSize value.
        /// </summary>
        public int size = 100;
        public Transform transform;
    }

    /// <summary>
    /// A default of 0 means TextSize.Regular, the enum's first member.
    /// </summary>
    public CombatTextToken GetCombatTextToken(string _message, Team _team, Transform _transform, TextSize textSize = 0)
    {
        return new CombatTextToken
        {
            message = _message,
            col = teamTextColours[(int)_team],
            size = TextSizeToInt(textSize),
            transform = _transform
        };
    }

    public CombatTextToken GetCombatTextToken(string _message, TextColour textColour, Transform _transform, TextSize textSize = 0)
    {
        return new CombatTextToken
        {
            message = _message,
            col = textColours[(int)textColour],
            size = TextSizeToInt(textSize),
            transform = _transform
        };
    }

    public void InstantiateText(string message, Team _team, Vector3 worldPos, TextSize textSize = 0)
    {
        InstantiateText(message, teamTextColours[(int)_team], TextSizeToInt(textSize), worldPos);
    }

    public void InstantiateText(string message, TextColour textColour, Vector3 worldPos, TextSize textSize = 0)
    {
        InstantiateText(message, textColours[(int)textColour], TextSizeToInt(textSize), worldPos);
    }

    public void InstantiateText(CombatTextToken token)
    {
        // Position is read now, not when the token was built, so text appears at the transform's
        // current location; a destroyed transform would fail here.
        InstantiateText(token.message, token.col, token.size, token.transform.position);
    }

    public void InstantiateText(string message, Color _col, int size, Vector3 worldPos)
    {
        GetNewTextObject().GetComponent<CombatText>().Initiate(message, _col, size, worldPos, mainCanvas);
    }

    public void DebugText(string _msg)
    {
        DebugText(_msg, Color.cyan);
    }

    public void DebugText(string _msg, Color _col)
    {
        // Spawns at the debug object's current position rather than at a combat target.
        InstantiateText(_msg, _col, TextSizeToInt(TextSize.Regular), debugTextTransform.transform.position);
    }

    public void DebugText(string _msg, TextColour textColour)
    {
        InstantiateText(_msg, textColour, debugTextTransform.transform.position);
    }

    GameObject GetNewTextObject()
    {
        GameObject newTextObj = Instantiate(combatTextPrefab, Vector3.zero, Quaternion.identity);
        // Removes entries whose objects have been destroyed, since Unity's null comparison is true
        // for those; this keeps the list from growing with dead texts.
        activeTextObjs.RemoveAll(obj => obj == null);
        activeTextObjs.Add(newTextObj);
        return newTextObj;
    }

    int TextSizeToInt(TextSize _textSize)
    {
        switch (_textSize)
        {
            case TextSize.Regular:
                return regularSize;

            case TextSize.Large:
                return largeSize;

            case TextSize.Giant:
                return giantSize;
        }

        // Reached only for values outside the enum, such as (TextSize)5, which fall back to
        // regular size.
        return regularSize;
    }
}
