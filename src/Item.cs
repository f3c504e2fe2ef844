/*
 * Defines the shared contract for pickup items: each concrete item reports its type, tier, stat
 * bonuses and effect hooks, while the base class handles the physical drop and pickup. A dropped
 * item briefly disables its collider. Later, a Player-tagged collider entering the trigger sends
 * the item either to the activity feed (equipment) or straight to the player's OnEquip
 * (consumables), and the scene object is then destroyed. Initiate prepares an item to be held by
 * hiding its children and its collider.
 */
using UnityEngine;
using System.Collections;

public abstract class Item : MonoBehaviour {
    
    public Sprite itemIcon;

    public AudioClip fxPickUp;
    public AudioClip fxDrop;

    public int goldValue;

    public abstract ItemType itemType { get; }
    public abstract string itemName { get; }
    
    public abstract string description { get; }
    public abstract string Information(Color textColour);
    public abstract float dropRate { get; }
     
    public enum ItemTier { Null, Tier1, Tier2, Tier3 }
    public abstract ItemTier itemTier { get; }

    public abstract bool itemStack { get; }
    public abstract int itemStackCount { get; set; }

    public abstract int passiveDamage { get; }
    public abstract int passiveArmour { get; }
    public abstract int passiveMoveSpeed { get; }
    public abstract int passiveHealth { get; }

    public abstract void OnPassive();
    public abstract void Remove();

    public abstract void OnActive();
    public abstract AttackEffect[] OnAttackEffects();
    public abstract void OnAttackActive();
    public abstract AttackEffect[] OnAbilityEffects();
    public abstract void OnAbilityActive(int abilityIndex);
    public abstract void OnConsume(GameCharacter gameCharacter);

    public enum BaseType { Null, Passive, Consumable, Active, ActivePassive, AttackEffectPassive }
    public abstract BaseType baseType { get; }
    
    public enum ActiveType { Null, OnDamageIn, OnDamageOut, OnHitIn, OnHitOut, OnDeath, OnKill, OnAbility }  
    public abstract ActiveType activeType { get; }


    /// <summary>
    /// GetComponentsInChildren also returns this object's own Transform, so the check keeps the
    /// root active while every child GameObject is switched off. The collider is then disabled so a
    /// held item no longer fires pickups. Overrides call this before storing the character.
    /// </summary>
    public virtual void Initiate(GameCharacter gameCharacter) {
        Transform[] childTransforms = GetComponentsInChildren<Transform>();
        for (int i = 0; i < childTransforms.Length; i++) {
            if (childTransforms[i] != transform) {
                childTransforms[i].gameObject.SetActive(false);        
            }
        }
        GetComponent<Collider2D>().enabled = false;
    }


    public virtual void OnDrop() {
        StartCoroutine(DropRoutine());
    }
    /// <summary>
    /// With the collider off for 0.6 seconds, the item cannot be collected the instant it spawns on
    /// top of a player.
    /// </summary>
    private IEnumerator DropRoutine() {
        var col = GetComponent<Collider2D>();
        col.enabled = false;
        AudioSourceManager.instance.PlayAudio(fxDrop, AudioSourceManager.MixerType.FX);
        yield return new WaitForSeconds(0.6f);
        col.enabled = true;
    }
   
    /// <summary>
    /// Subclasses may override this; the health potion does, so that it refuses pickup at full
    /// health.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D col) {
        if (col.tag == "Player") {
            AudioSourceManager.instance.PlayAudio(fxPickUp, AudioSourceManager.MixerType.FX);
            PlayerHero player = col.gameObject.GetComponent<PlayerHero>();
            
            if (baseType != Item.BaseType.Consumable) {
                ActivityFeedController.instance.PickUpItem(player, this);
            }
            else if (baseType == Item.BaseType.Consumable) {
                player.OnEquip(this);
            }

            GetComponent<Collider2D>().enabled = false;
            Destroy(gameObject);
        }
    }
}
