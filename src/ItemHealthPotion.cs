/*
 * A health potion that heals on contact instead of being equipped: its overridden trigger checks
 * the touching player and consumes the potion immediately. Its heal amount and sprite both come
 * from the tier passed to InitiateHealthPotion, which must run after spawning because healValue is
 * 0 until then.
 */
using UnityEngine;

public class ItemHealthPotion : Item {

    public AudioClip fxPotion;

    public Sprite[] potionTierSprites;
    public SpriteRenderer spirteRenderer;

    public override ItemType itemType { get { return ItemType.HealthPotion; } }
    public override string itemName { get { return "Health Potion"; } }

    public override string description { get { return "Heals player's health"; } }
    public override string Information(Color textColour) { return description; }
     
    public override ItemTier itemTier { get { return ItemTier.Null; } }
    public override float dropRate { get { return 0; } }

    public override bool itemStack { get { return false; } }
    public override int itemStackCount { get { return stackCount; } set { stackCount = value; } }
    int stackCount = 1;

    public override int passiveDamage { get { return 0; } }
    public override int passiveArmour { get { return 0; } }
    public override int passiveMoveSpeed { get { return 0; } }
    public override int passiveHealth { get { return 0; } } 

    public override ActiveType activeType { get { return ActiveType.Null; } }
    public override BaseType baseType { get { return BaseType.Consumable; } }

    public override void Initiate(GameCharacter _gameCharacter) {
    }
    
    int healValue;
    /// <summary>
    /// The tier is clamped to a valid sprite index, and heal is tier × 10. Tier 2 heals 20 with the
    /// third sprite, while tier 0 heals nothing.
    /// </summary>
    public void InitiateHealthPotion(int _tier) {
        _tier = Mathf.Clamp(_tier, 0, (potionTierSprites.Length - 1));
        healValue = _tier * 10;
        spirteRenderer.sprite = potionTierSprites[_tier];
    }


    public override void OnPassive() {
        
    }

    public override void Remove() {
        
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

    /// <summary>
    /// Heals the given character, plays the potion sound and removes the pickup from the scene.
    /// </summary>
    public override void OnConsume(GameCharacter gameCharacter) {
        gameCharacter.OnHeal(healValue, true);
        AudioSourceManager.instance.PlayAudio(fxPotion, AudioSourceManager.MixerType.FX); 
        Destroy(gameObject);
    }


    /// <summary>
    /// Players at or above MaxHealth leave the potion on the ground. Unlike the base trigger, no
    /// pickup sound plays and the item never goes through OnEquip.
    /// </summary>
    public override void OnTriggerEnter2D(Collider2D col) {
        if (col.tag == "Player") {
            var playerController = col.GetComponent<GameCharacter>();
            if (playerController.Health >= playerController.MaxHealth) {
                return;
            }
            OnConsume(col.gameObject.GetComponent<PlayerHero>()); 
        }
    }
}
