/*
 * Provides a passive item that raises a character's Block and Armour by set amounts while applied
 * and lowers them by the same amounts on removal. Initiate keeps the character reference used by
 * OnPassive and Remove, so it has to be called first. Its active, attack, ability and consume
 * hooks are empty or return null.
 */
using UnityEngine;

public class ItemBuckler : Item
{
    /// <summary>
    /// Both bonuses are set outside this class; at their default of 0 the item shows "+0" lines and
    /// changes no stats.
    /// </summary>
    public int blockBonus;
    public int armourBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemBuckler() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.Buckler;
        }
    }

    public override string itemName
    {
        get
        {
            return "Buckler";
        }
    }

    public override string description
    {
        get
        {
            // For blockBonus 2 and armourBonus 4 the text is "+2 Block ", a newline, and "+4
            // Armour".
            return "+" + blockBonus + " Block " + "\n+" + armourBonus + " Armour";
        }
    }

    public override string Information(Color textColour)
    {
        string hexColour = ColourHelper.ColorToHex(textColour);
        return description;
    }

    public override ItemTier itemTier {
        get {
            return ItemTier.Tier1;
        }
    }

    public override float dropRate
    {
        get
        {
            return 0.3f;
        }
    }

    public override bool itemStack
    {
        get
        {
            return false;
        }
    }

    public override int itemStackCount
    {
        get
        {
            return stackCount;
        }
        set
        {
            stackCount = value;
        }
    }

    public override int passiveDamage
    {
        get
        {
            return 0;
        }
    }

    public override int passiveArmour
    {
        get
        {
            // Only the armour bonus is exposed here; the block bonus reaches the character solely
            // through OnPassive.
            return armourBonus;
        }
    }

    public override int passiveMoveSpeed
    {
        get
        {
            return 0;
        }
    }

    public override int passiveHealth
    {
        get
        {
            return 0;
        }
    }

    // BASE
    public override ActiveType activeType
    {
        get
        {
            return ActiveType.Null;
        }
    }

    public override BaseType baseType
    {
        get
        {
            return BaseType.Passive;
        }
    }

    public override void Initiate(GameCharacter _gameCharacter)
    {
        base.Initiate(_gameCharacter);

        gameCharacter = _gameCharacter;
    }

    public override void OnPassive()
    {
        // Adds on every call, so it must be balanced by one Remove per call to leave Block and
        // Armour where they started.
        gameCharacter.Block += blockBonus;
        gameCharacter.Armour += armourBonus;
    }

    public override void Remove()
    {
        gameCharacter.Block -= blockBonus;
        gameCharacter.Armour -= armourBonus;
    }

    public override void OnActive()
    {

    }

    public override AttackEffect[] OnAttackEffects()
    {
        return null;
    }

    public override void OnAttackActive()
    {

    }

    public override AttackEffect[] OnAbilityEffects()
    {
        return null;
    }

    public override void OnAbilityActive(int abilityIndex)
    {

    }

	public override void OnConsume(GameCharacter gameCharacter)
	{

	}
}
