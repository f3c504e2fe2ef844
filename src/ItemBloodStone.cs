/*
 * Tier 1 equipment that raises both current and maximum health by healthBonus while held, and
 * contributes a lifesteal attack effect of strength lifesteal. Initiate must run first because it
 * stores the character that OnPassive and Remove modify. Those two apply and undo the same
 * amounts, so they must be called in matching pairs.
 */
using UnityEngine;

public class ItemBloodStone : Item {

    public int lifesteal;
    public int healthBonus;
    GameCharacter gameCharacter;

    public override ItemType itemType { get { return ItemType.BloodStone; } }
    public override string itemName { get { return "Blood Stone"; } }

    /// <summary>
    /// Built from the inspector values; for example, lifesteal 3 and healthBonus 20 give "+3
    /// Lifesteal" and "+20 Health" on two lines.
    /// </summary>
    public override string description { get { return "+" + lifesteal + " Lifesteal " + "\n+" + healthBonus + " Health"; } }
    /// <summary>
    /// Returns the description text whatever colour is passed.
    /// </summary>
    public override string Information(Color textColour) {
        string textString = ColourHelper.ColorToHex((Color32)textColour);
        return description;
    }

    public override ItemTier itemTier { get { return ItemTier.Tier1; } }
    public override float dropRate { get { return 0.3f; } }

    public override bool itemStack { get { return false; } }
    public override int itemStackCount { get { return stackCount; } set { stackCount = value; } }
    int stackCount = 1;

    public override int passiveDamage { get { return 0; } }
    public override int passiveArmour { get { return 0; } }
    public override int passiveMoveSpeed { get { return 0; } }
    public override int passiveHealth { get { return healthBonus; } }

    public override ActiveType activeType { get { return ActiveType.Null; } }
    public override BaseType baseType { get { return BaseType.AttackEffectPassive; } }

    public override void Initiate(GameCharacter _gameCharacter) {
        base.Initiate(_gameCharacter);
        gameCharacter = _gameCharacter;
    }
    
    
    /// <summary>
    /// Raises Health alongside MaxHealth so the bonus arrives filled rather than as empty capacity;
    /// Remove subtracts both again.
    /// </summary>
    public override void OnPassive() {
        gameCharacter.Health += healthBonus;
        gameCharacter.MaxHealth += healthBonus;
    }

    public override void Remove() {
        gameCharacter.Health -= healthBonus;
        gameCharacter.MaxHealth -= healthBonus;
    }

    public override void OnActive() {
       
    }
    
    /// <summary>
    /// A fresh single-element array is built on each call, with lifesteal as the inflict rate.
    /// </summary>
    public override AttackEffect[] OnAttackEffects() {
        return new AttackEffect[1] {
            new AttackEffect() {
                effectType = AttackEffectType.LifeSteal,
                inflictRate = lifesteal
            }
        };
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
