/*
 * Runs an attack made of several collider parts that counts as a single hit per character.
 * ParentChildAttack sits on each part and forwards its trigger events to the ParentAttack. The
 * parent counts, per character, how many parts currently touch it: the first contact deals damage,
 * later contacts only raise the count, and the character can be hit again only after it has left
 * every part. SetUpAttack and DestroyChild are empty hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParentAttack : AttackBase
{
    public GameObject childAttackPrefab;

    /// <summary>
    /// Characters already hit and still touching at least one part.
    /// </summary>
    List<GameCharacter> charactersInAttack = new List<GameCharacter>();

    /// <summary>
    /// Number of part contacts each character currently has with this attack.
    /// </summary>
    Dictionary<GameCharacter, int> overlapCounts = new Dictionary<GameCharacter, int>();

    public override void Initialise(GameCharacter _gameCharacter, Collider2D _attackerCol, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false)
    {
        base.Initialise(_gameCharacter, _attackerCol, _attackDamage, _teamId, _attackEffects, useDestroyTimer);

        // Runs after the base Initialise, so overrides can read the attacker, damage and team it
        // set.
        SetUpAttack();
    }

    public override void Initialise(GameCharacter.EntityDamageType _entityDamage, Direction facingDirection, Collider2D _attackerCol, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false)
    {
        base.Initialise(_entityDamage, facingDirection, _attackerCol, _attackDamage, _teamId, _attackEffects, useDestroyTimer);

        SetUpAttack();
    }

    public virtual void SetUpAttack()
    {
    }

    public override void OnTriggerEnter2D(Collider2D col)
    {
        if (attackEnabled)
        {
            if (col.tag == "Monster" || col.tag == "Player")
            {
                // Drops characters that were destroyed while listed.
                charactersInAttack.RemoveAll(obj => obj == null);

                GameCharacter character = col.gameObject.GetComponent<GameCharacter>();
                if (teamId != character.TeamId || teamId == -1)
                {
                    int overlaps;
                    // TryGetValue leaves overlaps at 0 for a character not yet counted.
                    overlapCounts.TryGetValue(character, out overlaps);
                    // Counted on every entry, even when the character was already hit, so exits
                    // can balance it.
                    overlapCounts[character] = overlaps + 1;
                    // E.g. entering part A counts 1 and hits; entering part B counts 2 without a
                    // hit; leaving A drops to 1, leaving B removes the entry.
                    if (!charactersInAttack.Contains(character))
                    {
                        charactersInAttack.Add(character);
                        DealAttack(character);
                    }
                }
            }
            else if (col.tag == "Block")
            {
                // Blocks and breakables are handled on each contact, without the per-character
                // counting.
                HitBlock(col.transform);
            }
            else if (col.tag == "Breakable")
            {
                HitBreakable(col.GetComponent<Breakable>());
            }
            else if (col.tag == "Attack")
            {
            }
        }
    }

    public virtual void OnTriggerExit2D(Collider2D col)
    {
        if (col != null)
        {
            if (col.tag == "Player" || col.tag == "Monster" || col.tag == "CharacterEntity")
            {
                GameCharacter character = col.GetComponent<GameCharacter>();
                if (character != null)
                {
                    // Only listed characters are counted down, which skips any that were on the
                    // attacker's team.
                    if (charactersInAttack.Contains(character))
                    {
                        int overlaps;
                        overlapCounts.TryGetValue(character, out overlaps);
                        if (overlaps > 1)
                        {
                            overlapCounts[character] = overlaps - 1;
                        }
                        else
                        {
                            overlapCounts.Remove(character);
                            // Leaving every part clears the entry, so re-entering the attack hits
                            // again.
                            charactersInAttack.Remove(character);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empty here; subclasses override it to handle removal of a part.
    /// </summary>
    public virtual void DestroyChild(GameObject childObj)
    {
    }
}

public class ParentChildAttack : MonoBehaviour
{
    [HideInInspector] public ParentAttack parentAttack;

    public void Initiate(ParentAttack _parentAttack)
    {
        parentAttack = _parentAttack;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Parts that were never given a parent ignore their contacts.
        if(parentAttack != null)
                parentAttack.OnTriggerEnter2D(col);
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if(parentAttack != null)
            parentAttack.OnTriggerExit2D(col);
    }
}
