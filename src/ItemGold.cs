/*
 * A gold pickup whose value is set by InitiateGold after spawning. When consumed, it shares that
 * value among the living heroes on the consumer's team. Its base type is Consumable, so the base
 * pickup trigger routes it to the player's OnEquip rather than the activity feed. Initiate is
 * overridden to do nothing, leaving children and collider untouched.
 */
using UnityEngine;
using System.Linq;

public class ItemGold : Item {

	public AudioClip fxGold;

    public override ItemType itemType { get { return ItemType.Gold; } }
    public override string itemName { get { return "Gold"; } }

    public override string description { get { return "$$$$"; } }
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
    
    /// <summary>
    /// Stays 0 until InitiateGold runs; OnConsume then treats 0 as 1.
    /// </summary>
    int goldDropValue;
    public void InitiateGold(int _goldValue) {
        goldDropValue = _goldValue;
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
    /// Heroes are sorted nearest first from the gold's position, so the nearest one receives the
    /// remainder of the split.
    /// </summary>
    public override void OnConsume(GameCharacter gameCharacter) {
        var closestHeroesList = PlayerSpawnController.instance.currentPlayerHeroes.ToList()
            .Where(obj => obj != null && obj.alive && obj.TeamId == gameCharacter.TeamId)
            .ToList();
        closestHeroesList.Sort(delegate(PlayerHero obj1, PlayerHero obj2) { 
            return Vector3.Distance(transform.position, obj1.transform.position).CompareTo(Vector3.Distance(transform.position, obj2.transform.position));
        });

        // An unset value is raised to 1 so a pickup always pays something.
        if (goldDropValue == 0) {
            goldDropValue = 1;
            Debug.Log("goldDropValue == 0");
        }

        // Example: 7 gold and 3 heroes give 2 each, with the nearest getting 2 + 1 = 3. When there
        // is less gold than heroes, e.g. 2 gold for 3 heroes, the share floors to 0 and the
        // consumer alone takes everything.
        int goldPerPerson = Mathf.FloorToInt(goldDropValue / closestHeroesList.Count); 
        if (goldPerPerson <= 0) {
            PlayerHero howMuch = gameCharacter.GetComponent<PlayerHero>();
            howMuch.PickUpGold(goldDropValue);
        }
        else {
            for (int i = 0; i < closestHeroesList.Count; i++) {
                int adjustedGoldPerPerson = Mathf.FloorToInt(goldDropValue / closestHeroesList.Count);
                if (i == 0) {
                    adjustedGoldPerPerson += goldDropValue % closestHeroesList.Count;
                }
                closestHeroesList[i].PickUpGold(adjustedGoldPerPerson);
            }
        }

        AudioSourceManager.instance.PlayAudio(fxGold, AudioSourceManager.MixerType.FX); 
        Destroy(gameObject);
    }
}
