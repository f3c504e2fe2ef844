/*
 * A drifting poison cloud that damages every enemy inside it at a fixed tick. Initialise fills the
 * attack fields, then InitiateNavigator spawns the particle cloud and sends the child AINavigator
 * toward a point ahead at initialSpeed; when that path completes, NavigateComplete drops to speed
 * and switches to roaming. Trigger enter and exit keep charsInCloud current, AttackUpdate damages
 * its living members every poisonTickRate seconds, and when attackLifeTime runs out the particles
 * stop, the collider turns off and the object is removed two seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PoisonProjectileAttack : AttackBase {

	public override AttackBaseType attackBaseType {
		get {
			return AttackBaseType.Spell;
		}
	}

	private float curTickRate;
	public GameObject poisonCloudEffect;

	private ParticleSystem cloudParticleSystem;
	private float lifeTime;
	private AINavigator navigator;
	public LayerMask losLayerMask;

	private float poisonTickRate = 0.5f;
	private List<GameCharacter> charsInCloud = new List<GameCharacter>();

	public int initialSpeed = 60;
	public int speed = 20;

	private void Awake () {
		navigator = GetComponentInChildren<AINavigator>();
	}

	private void OnDisable () {
		// Unsubscribes the handler added in InitiateNavigator so a disabled cloud no longer reacts
		// to navigation finishing.
		navigator.OnNavigateComplete -= NavigateComplete;
	}
	
	// Update is called once per frame
	public override void Update () {
		// Unlike the base, the lifetime here always counts down whatever useDestroyTimer was, and
		// the object lingers two seconds after its collider turns off.
		if(attackLifeTime > 0){
			AttackUpdate();
		
			attackLifeTime -= Time.deltaTime;
			if(attackLifeTime <= 0){
				cloudParticleSystem.Stop();
				GetComponent<Collider2D>().enabled = false;
				Destroy(gameObject,2);
			}
		}
	}

	public override void Initialise(GameCharacter.EntityDamageType _entityDamage, Direction _facingDirection, Collider2D _attackerCol, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false) {
		// Clearing the character makes ApplyAttack use the entity damage path for this cloud.
		gameCharAttacker = null;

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

		InitiateNavigator();
		
	}

	public override void Initialise(GameCharacter _gameCharacter, Collider2D _attackerCol, int _attackDamage, int _teamId, AttackEffect[] _attackEffects = null, bool useDestroyTimer = false) {
		gameCharAttacker = _gameCharacter;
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

		facingDirection = _gameCharacter.FacingDirection;

		attackEnabled = true;

		InitiateNavigator();
	}

	public void InitiateNavigator () {
		// The cloud is parented to this object so it moves with it, offset by -5 on z.
		GameObject g = Instantiate(poisonCloudEffect,transform.position + new Vector3(0,0,-5), Quaternion.identity);
		g.transform.SetParent(transform);
		cloudParticleSystem = g.GetComponent<ParticleSystem>();
		cloudParticleSystem.Play();

		navigator.SetUp(initialSpeed,15,losLayerMask);
		navigator.RandomPathScores(40000,10000);
		navigator.OnNavigateComplete += NavigateComplete;
		// The first target lies 150 units from the cloud along the facing direction.
		navigator.StartPositionNavigate(transform.position + ((Vector3)DirectionHelper.DirectionToPoint(facingDirection) * 150));
	}

	private void NavigateComplete () {
		navigator.moveSpeed = speed;
		navigator.StartRoamNavigate();
	}

	private void AttackUpdate () {
		curTickRate -= Time.deltaTime;
		// curTickRate starts at 0, so the first tick lands on the first frame; with damage 3 and a
		// 4 second lifetime, a target staying inside takes about eight ticks, 24 damage.
		if(curTickRate <= 0){
			curTickRate = poisonTickRate;

			List<GameCharacter> gCharKillList = new List<GameCharacter>();
			for(int i=0; i < charsInCloud.Count; i++){
				if(charsInCloud[i] == null || !charsInCloud[i].alive){
					gCharKillList.Add(charsInCloud[i]);
				}else{
					ApplyAttack(charsInCloud[i]);
				}
			}
			// Dead or destroyed characters are dropped after the loop so the list is not changed
			// while being indexed.
			charsInCloud = charsInCloud.Except(gCharKillList).ToList();
		}
	}

	private void ApplyAttack (GameCharacter _gChar) {
		if(gameCharAttacker != null){
			_gChar.OnDamage(gameCharAttacker,damage,AttackType.Poison,attackEffects.ToArray());
		}else{
			_gChar.OnDamage(entityDamageType,transform,damage,AttackType.Poison,attackEffects.ToArray());
		}
	}

	public override void OnTriggerEnter2D (Collider2D col) {
		// Only Player and Monster tags join the cloud, and attackEnabled is not checked here.
		if(col.transform.tag == "Player" || col.transform.tag == "Monster"){
			GameCharacter gChar = col.transform.GetComponent<GameCharacter>();
			if(teamId != gChar.TeamId || teamId == -1){
				if(!charsInCloud.Contains(gChar)){
					charsInCloud.Add(gChar);
				}
			}
		}
	}

	/// <summary>
	/// Leaving removes a character whatever its team.
	/// </summary>
	public void OnTriggerExit2D (Collider2D col) {
		if(col.transform.tag == "Player" || col.transform.tag == "Monster"){
			GameCharacter gChar = col.transform.GetComponent<GameCharacter>();
			if(charsInCloud.Contains(gChar)){
				charsInCloud.Remove(gChar);
			}
		}
	}
}
