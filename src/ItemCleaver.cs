/*
 * Implements a passive item that raises the character's IncMonsterDamage by monsterDamageBonus
 * while applied and lowers it by the same amount on removal. Initiate must run first, since it
 * stores the character that OnPassive and Remove both modify. No active, attack or ability
 * behaviour is attached.
 */
using UnityEngine;

public class ItemCleaver : Item
{
    /// <summary>
    /// Assigned by whoever creates the item; at 0 the item has no effect beyond its description.
    /// </summary>
    public int monsterDamageBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemCleaver() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.Cleaver;
        }
    }

    public override string itemName
    {
        get
        {
            return "Cleaver";
        }
    }

    public override string description
    {
        get
        {
            // For a bonus of 6 this gives "+6 Damage against Monsters".
            return "+" + monsterDamageBonus + " Damage against Monsters";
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
            // Stays 0: the monster bonus is applied to IncMonsterDamage in OnPassive, not reported
            // as passive damage.
            return 0;
        }
    }

    public override int passiveArmour
    {
        get
        {
            return 0;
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
        // Each call adds the bonus once more; pair every call with one Remove to keep
        // IncMonsterDamage consistent.
        gameCharacter.IncMonsterDamage += monsterDamageBonus;
    }

    public override void Remove()
    {
        // Uses the current monsterDamageBonus, so changing that field between OnPassive and Remove
        // leaves a remainder, e.g. add 6, subtract 4, net +2.
        gameCharacter.IncMonsterDamage -= monsterDamageBonus;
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
