/*
 * Base component for hitboxes that damage characters, break objects and react to reflecting
 * attacks. One Initialise family serves attacks made by a character and the other serves damage
 * from an entity type with no character; both set collider, team, damage and timers. Unity trigger
 * events route each contact by tag to DealAttack, HitBlock, HitBreakable or CheckReflect, and the
 * first three call DisposeAttack unless a Persistant effect is present. DisposeAttack switches the
 * attack off, and the object is destroyed at once or left to the animation countdown in Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AttackEffect {
	public AttackEffectType effectType;
	public int level;
	public int inflictRate;
	public float duration;
}

public class AttackBase : MonoBehaviour {

	public enum AttackBaseType{
		Null,
		Melee,
		Projectile,
		Spell,
		Healing,
	}
	[HideInInspector]
	public virtual AttackBaseType attackBaseType {
		get {
			return AttackBaseType.Null;
		}
	}

	[HideInInspector]
	public int teamId;
	public int damage;

	[HideInInspector]
	public Collider2D attackerCollider;

	/// <summary>
	/// Set from the useDestroyTimer argument of Initialise; only when true does attackLifeTime
	/// count down and dispose the attack.
	/// </summary>
	private bool useAttackLifeTime;
	public float animationTimer;
	private float curAnimationTimer;

	[HideInInspector]
	public Direction facingDirection;

	public GameObject hitEffect;

	[HideInInspector]
	public GameCharacter gameCharAttacker;
	[HideInInspector]
	public GameCharacter.EntityDamageType entityDamageType;
	public AttackType attackType = AttackType.Physical;
	public List<AttackEffect> attackEffects = new List<AttackEffect>();

	[HideInInspector]
	public bool attackEnabled = true;

	public float attackLifeTime = 0.2f;

	public virtual void Update () {
		// Example: attackLifeTime 0.2, animationTimer 0.3 and useDestroyTimer true dispose the
		// attack at 0.2 seconds and destroy the object at 0.3, when the second countdown ends with
		// attackEnabled false.
		if(attackLifeTime > 0 && useAttackLifeTime){
			attackLifeTime -= Time.deltaTime;
			if(attackLifeTime <= 0){
				DisposeAttack();
			}
		}
		if(curAnimationTimer > 0){
			curAnimationTimer -= Time.deltaTime;
			if(curAnimationTimer <= 0 && !attackEnabled){
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Shortcut for a character attacker with no own collider to ignore.
	/// </summary>
	public void Initialise (GameCharacter _gameCharacter, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false) {
		Initialise(_gameCharacter, null, _attackDamage, _teamId, _attackEffects, useDestroyTimer);
	}

	public virtual void Initialise (GameCharacter _gameCharacter, Collider2D _attackerCol, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false) {
		gameCharAttacker = _gameCharacter;
		attackerCollider = _attackerCol;
		damage = _attackDamage;
		teamId = _teamId;
		// Effects are appended to any entries already on the list, including ones set on the
		// component.
		if(_attackEffects != null){
			attackEffects.AddRange(_attackEffects);
		}

		Collider2D col = GetComponent<Collider2D>();
		// The attacker's collider is excluded so the hitbox does not touch whoever cast it.
		if(attackerCollider !=null && col != null){
			Physics2D.IgnoreCollision(attackerCollider,col);
		}
		if(col != null){
			col.enabled = true;
		}

		facingDirection = _gameCharacter.FacingDirection;

		attackEnabled = true;

		curAnimationTimer = animationTimer;

		useAttackLifeTime = useDestroyTimer;
	}


	/// <summary>
	/// Shortcut for entity damage with no facing direction and no collider.
	/// </summary>
	public void Initialise (GameCharacter.EntityDamageType _entityDamage, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false) {
		Initialise(_entityDamage, Direction.Null, null, _attackDamage, _teamId, _attackEffects, useDestroyTimer);
	}

	public virtual void Initialise (GameCharacter.EntityDamageType _entityDamage, Direction _facingDirection, Collider2D _attackerCol, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false) {
		entityDamageType = _entityDamage;
		attackerCollider = _attackerCol;
		damage = _attackDamage;
		teamId = _teamId;
		if(_attackEffects != null){
			attackEffects.AddRange(_attackEffects);
		}

		Collider2D col = GetComponent<Collider2D>();
		if(attackerCollider != null && col != null){
			Physics2D.IgnoreCollision(attackerCollider,col);
		}
		if(col != null){
			col.enabled = true;
		}
		
		facingDirection = _facingDirection;
		
		attackEnabled = true;
		
		curAnimationTimer = animationTimer;

		useAttackLifeTime = useDestroyTimer;
	}

	public virtual void OnTriggerEnter2D (Collider2D col) {
		if(attackEnabled){
			if(col.tag == "Monster" || col.tag == "Player" || col.tag == "CharacterEntity"){
				GameCharacter gChar = col.gameObject.GetComponent<GameCharacter>();
				// Team -1 hits characters of every team.
				if(teamId != gChar.TeamId || teamId == -1){
					DealAttack(gChar);
				}
			}else if(col.tag == "Block"){
				HitBlock(col.transform);
			}else if(col.tag == "Breakable"){
				HitBreakable(col.GetComponent<Breakable>());
			}else if(col.tag == "Attack"){
				CheckReflect(col.GetComponent<AttackBase>());
			}
		}
	}

	public virtual void DealAttack (GameCharacter character) {
		int attackDamage = damage;
		// With a character attacker, the result of OnHit decides whether the hit counts, and a
		// false return skips the effect and keeps the attack alive. Without one, damage is applied
		// by entity type and the hit always counts.
		if(gameCharAttacker != null){
			if(character.OnHit(gameCharAttacker,attackDamage,attackType, this,attackEffects.ToArray())){
				if(hitEffect != null){
					Instantiate(hitEffect,transform.position,transform.rotation);
				}
				if(!AttackPersistant()){
					DisposeAttack(character.transform);
				}
			}
		}else{
			if(hitEffect != null){
				Instantiate(hitEffect,transform.position,transform.rotation);
			}
			character.OnDamage(entityDamageType,transform,attackDamage,attackType,attackEffects.ToArray());
			if(!AttackPersistant()){
				DisposeAttack(character.transform);
			}
		}
	}

	public virtual void HitBlock (Transform hitTrans) {
		if(hitEffect != null){
			Instantiate(hitEffect,transform.position,transform.rotation);
		}
		if(!AttackPersistant()){
			DisposeAttack(hitTrans);
		}
	}

	public virtual void HitBreakable (Breakable _breakable) {
		if(hitEffect != null){
			Instantiate(hitEffect,transform.position,transform.rotation);
		}
		// The attacker's drop rate bonus is passed to the breakable; entity attacks pass 0.
		if(gameCharAttacker != null){
			_breakable.DestroyBreakable(gameCharAttacker.DropRateIncrease);
		}else{
			_breakable.DestroyBreakable(0);
		}
		if(!AttackPersistant()){
			DisposeAttack(_breakable.transform);
		}
	}

	public void CheckReflect (AttackBase attack) {
		if(attack == null || attack.attackEffects == null){
			return;
		}
		// ReflectAttack runs once for each Reflect entry on the other attack, so two entries
		// trigger it twice.
		for(int i=0; i < attack.attackEffects.Count; i++){
			if(attack.attackEffects[i].effectType == AttackEffectType.Reflect){
				ReflectAttack(attack);
			}
		}
	}

	/// <summary>
	/// The base reaction only plays the hit effect; overrides can add more.
	/// </summary>
	public virtual void ReflectAttack (AttackBase attack) {
		if(hitEffect != null){
			Instantiate(hitEffect,transform.position,transform.rotation);
		}
	}

	public virtual void ReflectAttack (int newTeamId, Collider2D newAttackerCollider, GameCharacter newAttacker) {
		if(hitEffect != null){
			Instantiate(hitEffect,transform.position,transform.rotation);
		}
	}

	public virtual void OnReflectedAttack () {}

	/// <summary>
	/// True when any effect is Persistant; such attacks keep going after hitting targets.
	/// </summary>
	public bool AttackPersistant () {
		for(int i=0; i < attackEffects.Count; i++){
			if(attackEffects[i].effectType == AttackEffectType.Persistant){
				return true;
			}
		}
		return false;
	}

	public virtual void DisposeAttack (Transform hit = null) {
		Collider2D col = GetComponent<Collider2D>();
		if(col != null){
			col.enabled = true;
		}

		attackEnabled = false;
		// With no animation time the object is destroyed at once; otherwise destruction is left to
		// the animation countdown in Update.
		if(animationTimer <= 0){
			Destroy(gameObject);
		}
	}
}
