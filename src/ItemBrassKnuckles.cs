/*
 * Tier 1 passive equipment whose only effect is adding criticalBonus to the holder's
 * CriticalChance while held. Initiate must run before OnPassive because it stores the character.
 * OnPassive and Remove add and subtract the same amount, so each application needs exactly one
 * matching removal to leave the stat where it started.
 */
using UnityEngine;

public class ItemBrassKnuckles : Item {

    public int criticalBonus;
    GameCharacter gameCharacter;

    public override ItemType itemType { get { return ItemType.BrassKnuckles; } }
    public override string itemName { get { return "Brass Knuckles"; } }

    /// <summary>
    /// Example: criticalBonus 5 reads "+5 Critical Strike".
    /// </summary>
    public override string description { get { return "+" + criticalBonus + " Critical Strike"; } }
    /// <summary>
    /// Returns the description text whatever colour is passed.
    /// </summary>
    public override string Information(Color textColour) {
        string textString = ColourHelper.ColorToHex((Color32)textColour);
        return description;
    }

    public override ItemTier itemTier { get { return ItemTier.Tier1; } }
    public override float dropRate { get { return 0.2f; } }

    public override bool itemStack { get { return false; } }
    public override int itemStackCount { get { return stackCount; } set { stackCount = value; } }
    int stackCount = 1;

    public override int passiveDamage { get { return 0; } }
    public override int passiveArmour { get { return 0; } }
    public override int passiveMoveSpeed { get { return 0; } }
    public override int passiveHealth { get { return 0; } }

    public override ActiveType activeType { get { return ActiveType.Null; } }
    public override BaseType baseType { get { return BaseType.Passive; } }

    public override void Initiate(GameCharacter _gameCharacter) {
        base.Initiate(_gameCharacter);
        gameCharacter = _gameCharacter;
    }
     
    /// <summary>
    /// Adds to the stat rather than setting it, so bonuses from several items stack; Remove takes
    /// back only this item's share.
    /// </summary>
    public override void OnPassive() {
        gameCharacter.CriticalChance += criticalBonus;
    }

    public override void Remove() {
        gameCharacter.CriticalChance -= criticalBonus;
    }

    public override void OnActive() {
       
    }

    public override AttackEffect[] OnAttackEffects() {
        return null;
    }

    public override void OnAttackActive() {
        
    }

    public override AttackEffect[] OnAbilityEffects() {
        return null;
    }

    public override void OnAbilityActive(int abilityIndex) {
        
    }

    public override void OnConsume(GameCharacter gameCharacter) {
        
    }
}
