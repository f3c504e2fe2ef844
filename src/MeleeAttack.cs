/*
 * Resolves a melee hit in one batch after a delay instead of on contact. OnTriggerEnter2D only
 * records tagged colliders while the attack is enabled; ApplyAttackDelay waits half the attack's
 * lifetime, then on every physics step resolves the recorded characters, breakables and incoming
 * attacks. Either Initialise overload starts that coroutine and keeps its handle, so DisposeAttack
 * can stop it before the base disposal runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeleeAttack : AttackBase
{
    Coroutine ApplyAttackDelayCoroutine;
    /// <summary>
    /// Contacts collected since the last pass; entries are removed once they are handled, so each
    /// is acted on once.
    /// </summary>
    List<Collider2D> collidersEntered = new List<Collider2D>();

    public override AttackBase.AttackBaseType attackBaseType
    {
        get { return AttackBase.AttackBaseType.Melee; }
    }

    public override void Initialise(GameCharacter _gameCharacter, Collider2D _attackerCol, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false)
    {
        base.Initialise(_gameCharacter, _attackerCol, _attackDamage, _teamId, _attackEffects, useDestroyTimer);

        // With an attackLifeTime of 0.4, hits are resolved from 0.2 seconds after the swing
        // starts.
        ApplyAttackDelayCoroutine = StartCoroutine(ApplyAttackDelay(attackLifeTime * 0.5f));
    }

    public override void Initialise(GameCharacter.EntityDamageType _entityDamage, Direction _facingDirection, Collider2D _attackerCol, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false)
    {
        base.Initialise(_entityDamage, _facingDirection, _attackerCol, _attackDamage, _teamId, _attackEffects, useDestroyTimer);

        ApplyAttackDelayCoroutine = StartCoroutine(ApplyAttackDelay(attackLifeTime * 0.5f));
    }

    public override void OnTriggerEnter2D(Collider2D col)
    {
        if (attackEnabled)
        {
            if (col.tag == "Monster" || col.tag == "Player" || col.tag == "CharacterEntity")
            {
                // Characters, breakables and attacks are stored alike here; ApplyAttackDelay sorts
                // them by tag when it resolves them.
                collidersEntered.Add(col);
            }
            else if (col.tag == "Breakable")
            {
                collidersEntered.Add(col);
            }
            else if (col.tag == "Attack")
            {
                collidersEntered.Add(col);
            }
        }
    }

    IEnumerator ApplyAttackDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Each pass resolves characters, then breakables, then other attacks, in that order. A
        // non-persistent attack ends the coroutine after its first character hit or reflect, so
        // nothing further is hit.
        while (true)
        {
            // Collects what this pass handled, so it can be dropped from collidersEntered between
            // the stages.
            List<Collider2D> removeColliders = new List<Collider2D>();

            //characters
            for (int i = 0; i < collidersEntered.Count; i++)
            {
                // Entries whose collider has since been destroyed compare equal to null and are
                // skipped.
                if (collidersEntered[i] != null)
                {
                    if (collidersEntered[i].tag == "Monster" || collidersEntered[i].tag == "Player" || collidersEntered[i].tag == "CharacterEntity")
                    {
                        GameCharacter character = collidersEntered[i].gameObject.GetComponent<GameCharacter>();
                        // A teamId of -1 hits characters on every team, including the attacker's.
                        if (teamId != character.TeamId || teamId == -1)
                        {
                            removeColliders.Add(collidersEntered[i]);
                            DealAttack(character);
                            // This break leaves only the for loop; the check after the loop then
                            // ends the coroutine.
                            if (!AttackPersistant())
                                break;
                        }
                    }
                }
            }

            //If the attack does not penetrate targets, skip checking for breakables and reflect projectiles
            if (removeColliders.Count > 0 && !AttackPersistant())
                break;

            // Except also returns distinct elements, so a collider recorded twice is kept once
            // after this.
            collidersEntered = collidersEntered.Except(removeColliders).ToList();
            removeColliders.Clear();

            //breakables
            for (int i = 0; i < collidersEntered.Count; i++)
            {
                if (collidersEntered[i] != null)
                {
                    if (collidersEntered[i].tag == "Breakable")
                    {
                        removeColliders.Add(collidersEntered[i]);
                        // Breakables are processed only after no character hit has ended a
                        // non-persistent attack.
                        HitBreakable(collidersEntered[i].GetComponent<Breakable>());
                        if (!AttackPersistant())
                            break;
                    }
                }
            }

            collidersEntered = collidersEntered.Except(removeColliders).ToList();
            removeColliders.Clear();

            //reflect attacks
            for (int i = 0; i < collidersEntered.Count; i++)
            {
                if (collidersEntered[i] != null)
                {
                    if (collidersEntered[i].tag == "Attack")
                    {
                        removeColliders.Add(collidersEntered[i]);
                        // Unlike the other stages, every recorded attack is reflected in this pass
                        // even when this attack is not persistent.
                        ReflectAttack(collidersEntered[i].GetComponent<AttackBase>());
                    }
                }
            }

            //If the attack does not penetrate targets, skip checking for reflected projectiles
            if (removeColliders.Count > 0 && !AttackPersistant())
                break;

            collidersEntered = collidersEntered.Except(removeColliders).ToList();
            removeColliders.Clear();

            // Waits a physics step so triggers entered meanwhile are added before the next pass.
            yield return new WaitForFixedUpdate();
        }
    }

    public override void OnReflectedAttack()
    {
        // A persistent melee attack survives being reflected; any other is disposed.
        if (!AttackPersistant())
            DisposeAttack();
    }

    public override void DisposeAttack(Transform hit = null)
    {
        // Stopping the coroutine keeps it from dealing hits after disposal.
        if (ApplyAttackDelayCoroutine != null)
            StopCoroutine(ApplyAttackDelayCoroutine);
        ApplyAttackDelayCoroutine = null;

        base.DisposeAttack(hit);
    }
}
