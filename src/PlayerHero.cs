/*
 * Drives one player-controlled hero on top of GameCharacter. InitiatePlayer copies a PlayerData
 * record into the hero, builds its abilities, stats, items and floating tag, and connects it to
 * the player card UI. Overridden combat callbacks add evasion, passive checks, item triggers,
 * health bar updates and experience tokens, while OnDead and OnRespawn switch the body between
 * corpse and live states. Stat property setters push changes into ability cooldowns and attack
 * animation speed, so the abilities must exist before stats are assigned. Input arrives through
 * Move and the attack and ability methods, and quest methods report objective events to whichever
 * tournament or gauntlet controller is present.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerHero : GameCharacter
{
	/// <summary>
	/// Index used for scoring and experience tokens, while player card lookups use playerId. Both
	/// are copied from PlayerData in InitiatePlayer.
	/// </summary>
	[HideInInspector]
	public int playerDataIndex;
	public int playerId;
	public HeroType heroType;
	/// <summary>
	/// Record passed to InitiatePlayer. Equipped item ids and picked-up gold are written back into
	/// it.
	/// </summary>
	PlayerData playerData;
	public Team team;
	
	PlayerController playerController;
	
	/// <summary>
	/// While true, Move returns before moving anything. OnDead clears it.
	/// </summary>
	[HideInInspector]
	public bool lockMovement;
	
	/// <summary>
	/// While true, Move still moves the body but does not change the current animation. OnDead
	/// clears it.
	/// </summary>
	[HideInInspector]
	public bool lockMoveAnimations;
	
	[HideInInspector]
	public Rigidbody2D playerRigidbody;
	/// <summary>
	/// Collider offset restored by Awake and OnRespawn after DeathCorpseProcess sets the y
	/// component to zero.
	/// </summary>
	Vector2 defaultColOffset;
	
	[HideInInspector]
	public PlayerCharacterAnimator playerAnimator;
	
	/// <summary>
	/// Handle of the corpse coroutine, kept so OnRespawn can stop it before it freezes the body and
	/// disables the collider.
	/// </summary>
	Coroutine DeathCorpseRoutine;
	
	
	[HideInInspector]
	public PlayerCharacterAudio playerAudio;
	
	AbilityAtlas abilityAtlas;
	
	[HideInInspector]
	public int level = 1;
	
	/// <summary>
	/// Slot 0 levels both the main attack and the passive, and slots 1 to 3 level ability1 to
	/// ability3. InitiatePlayer replaces this array with the one from PlayerData, which must hold
	/// at least four entries for SetHeroAbilities.
	/// </summary>
	[HideInInspector]
	public int[] abilityLevels = new int[4];
	
	//Abilities
	[HideInInspector]
	public bool abilityInProgress;
	[HideInInspector]
	public Ability mainAttack;
	[HideInInspector]
	public AbilityPassive passiveAbility;
	[HideInInspector]
	public Ability ability1;
	[HideInInspector]
	public Ability ability2;
	[HideInInspector]
	public Ability ability3;
	
	/// <summary>
	/// Objective the hero is carrying. OnDead drops it and clears it, and FlagCapture reads its
	/// Flag component.
	/// </summary>
	[HideInInspector]
	public Transform questObjTrans;
	
	/// <summary>
	/// Next race flag the hero must touch, cycling 1, 2, 3 and back to 1 in RaceFlagCapture.
	/// </summary>
	[HideInInspector]
	public int currentRaceFlag = 1;
	
	[HideInInspector]
	public bool completedRaceSet;
	
	GameObject itemRootObj;
	/// <summary>
	/// Holds at most one instance per stackable item type; further copies only raise that
	/// instance's itemStackCount.
	/// </summary>
	List<Item> stackItems = new List<Item>();
	/// <summary>
	/// Items fired by trigger events, filtered by their activeType each time ActivateItems or its
	/// variants run.
	/// </summary>
	List<Item> activeItems = new List<Item>();
	/// <summary>
	/// Items asked for extra effects by GetItemAttackEffects and GetItemAbilityEffects.
	/// </summary>
	List<Item> attackEffectItems = new List<Item>();
	
	public GameObject playerTagPrefab;
	
	[HideInInspector]
	public PlayerTag playerTag;
	
	/// <summary>
	/// Caches components from this object and its children. GetComponentInChildren also searches
	/// this object itself. The collider offset is set to the same value OnRespawn later restores.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		playerRigidbody = GetComponent<Rigidbody2D>();
		abilityAtlas = GetComponentInChildren<AbilityAtlas>();
		playerAnimator = GetComponentInChildren<PlayerCharacterAnimator>();
		playerAudio = GetComponentInChildren<PlayerCharacterAudio>();
		
		playerController = GetComponent<PlayerController>();		
		
		
		Collider2D col = GetComponent<Collider2D>();
		col.offset = defaultColOffset;
		
	}
	
	/// <summary>
	/// Order matters here. SetPlayerHero must run before the attack animation duration is read from
	/// BaseAttackTime, and before ability1 to ability3 call RefreshCooldown. When no card
	/// controller exists in the scene, card setup is skipped.
	/// </summary>
	public void InitiatePlayer(PlayerData _playerData)
	{
		playerData = _playerData;
		
		playerDataIndex = _playerData.playerDataIndex;
		playerId = _playerData.playerId;
		
		abilityLevels = _playerData.HeroAbilityLevels;
		
		TeamId = _playerData.teamId;
		team = _playerData.Team;
		
		heroType = _playerData.Hero;
		level = _playerData.HeroLevel;
		
		playerAnimator.SetPlayerAnimations(heroType, team);
		playerAudio.SetPlayerCharacterAudio(heroType);
		SetPlayerHero(heroType);
		
		playerController.InitiateController();
		// The attack animation runs a tenth of a second shorter than the attack interval. With
		// BaseAttackTime 1.0, it lasts 0.9.
		playerAnimator.SetPlayerAttackAnimDuration(BaseAttackTime - 0.1f);
		
		if(PlayerCardController.instance != null)
		{
			PlayerCardController.instance.Initiate(playerDataIndex);
			PlayerCardController.instance.playerCards[playerData.playerId].InitiateInGame(this);
		}
		
		SetUpPlayerItems(_playerData.PlayerItemIds.ToArray());
		
		GameObject newPlayerTagPrefab = Instantiate(playerTagPrefab);
		playerTag = newPlayerTagPrefab.GetComponent<PlayerTag>();
		playerTag.Initiate(this);
		
		ability1.RefreshCooldown();
		ability2.RefreshCooldown();
		ability3.RefreshCooldown();
		
		// The race flag on the tag appears only in the two tournament modes, and only when the
		// quest is Race.
		if(TournamentController.instance != null)
		{
			if(TournamentController.instance.gameMode == GameMode.ModeType.Tournament || TournamentController.instance.gameMode == GameMode.ModeType.TournamentRookie)
			{
				if(TournamentController.instance.questMode == QuestMode.QuestType.Race)
				{
					playerTag.EnableRaceFlag();
				}
			}
		}
		
		playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
	}
	
	/// <summary>
	/// Each renderer is optional and checked for null. A hero that stays visible without controller
	/// input is set to Idle. Turning physics off makes the body kinematic and disables the
	/// collider.
	/// </summary>
	public void SetPlayerActive(bool controllerActive, bool animatorActive, bool physicsActive)
	{
		playerController.enabled = controllerActive;
		
		if(playerAnimator.bodyRenderer != null)
		{
			playerAnimator.bodyRenderer.enabled = animatorActive;
		}
		
		if(playerAnimator.armRenderer != null)
		{
			playerAnimator.armRenderer.enabled = animatorActive;
		}
		
		if(playerAnimator.glowRenderer != null)
		{
			playerAnimator.glowRenderer.enabled = animatorActive;
		}
		
		if(playerAnimator.shadowRenderer != null)
		{
			playerAnimator.shadowRenderer.enabled = animatorActive;
		}
		
		if(animatorActive)
		{
			if(!controllerActive)
			{
				playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
			}
		}
		
		GetComponent<Rigidbody2D>().isKinematic = !physicsActive;
		GetComponent<Collider2D>().enabled = physicsActive;
	}
	
	/// <summary>
	/// Removes the hero from play without destroying it. It is hidden, its physics is turned off,
	/// its tag is destroyed, and its card is disabled when a card controller exists.
	/// </summary>
	public void EjectPlayer()
	{
		SetPlayerActive(false, false, false);
		Destroy(playerTag.gameObject);
		
		if(PlayerCardController.instance != null)
		{
			PlayerCardController.instance.playerCards[playerData.playerId].Disable();
		}
		
	}
	
	/// <summary>
	/// Runs on the killer. Player victims are sent to the activity feed, and KillRoutine is
	/// restarted. A running KillRoutine is stopped first, so back-to-back kills restart it rather
	/// than running two at once.
	/// </summary>
	public override void OnKilled(GameCharacter _gameCharKilled)
	{
		base.OnKilled(_gameCharKilled);
		
		ActivateItems(Item.ActiveType.OnKill);
		
		if(_gameCharKilled.CharacterType == GameCharacter.GameCharacterType.Player)
		{
			ActivityFeedController.instance.PlayerKill(this, (PlayerHero)_gameCharKilled);
			
			if(killCoroutine != null)
			{
				StopCoroutine(killCoroutine);
			}
			
			killCoroutine = StartCoroutine(KillRoutine());
		}
	}
	
	/// <summary>
	/// Player kills give tokens only when a tournament is running, and also report the kill to it.
	/// Monster kills give tokens in any mode, using the monster's type.
	/// </summary>
	public override void OnExperience(GameCharacter _gameCharKilled)
	{
		base.OnExperience(_gameCharKilled);
		
		if(_gameCharKilled.CharacterType == GameCharacter.GameCharacterType.Player && TournamentController.instance != null) // player kill
		{
			if(TournamentController.instance != null && TournamentController.instance.questMode == QuestMode.QuestType.DeathMatch)
			{
				ExperienceManager.PlayerGetXpToken(TournamentController.instance.gameData.GameRound, playerDataIndex, XpTokenType.HeroKillDeathmatch);
			}
			else if(TournamentController.instance != null)// Tournament Mode
			{
				// In non-deathmatch tournaments, the hero kill reward depends on the victim's
				// level, read from its PlayerHero component.
				var killedHeroLevel = _gameCharKilled.gameObject.GetComponent<PlayerHero>().level;
				ExperienceManager.PlayerGetHeroKillXpToken(TournamentController.instance.gameData.GameRound, playerDataIndex, killedHeroLevel);
			}
			
			TournamentController.instance.PlayerKilled(playerId);
		}
		else if(_gameCharKilled.CharacterType == GameCharacter.GameCharacterType.Monster) // monster kill
		{
			// If neither controller exists, monster kills are rewarded for round 0. Gauntlet uses
			// the dungeon section as the round.
			var gameRound = 0;
			
			if(TournamentController.instance != null)// Tournament Mode
			{
				gameRound = TournamentController.instance.gameData.GameRound;
			}
			else if(GauntletController.instance != null)// Gauntlet Mode
			{
				gameRound = GauntletController.instance.gameData.DungeonSection;
			}
			
			var monster = _gameCharKilled.gameObject.GetComponent<Monster>();
			if(monster != null)
			{
				ExperienceManager.PlayerGetXpToken(gameRound, playerDataIndex, monster.monsterType);
			}
		}
	}
	
	/// <summary>
	/// Steps in order: drop any carried objective, end abilities, update the card, switch to corpse
	/// mode, notify the tournament, apply deathmatch penalties, fire OnDeath items, then log
	/// non-player deaths to the activity feed. Deaths caused by players are logged from the
	/// killer's OnKilled.
	/// </summary>
	public override void OnDead(GameCharacter _killedByGameChar)
	{
		base.OnDead(_killedByGameChar);
		
		// Objectives are only dropped in plain Tournament mode, but the reference is cleared in
		// every mode while a tournament controller exists.
		if(questObjTrans != null && TournamentController.instance != null)
		{
			if(TournamentController.instance.gameMode == GameMode.ModeType.Tournament)
			{
				if(TournamentController.instance.questMode == QuestMode.QuestType.CaptureTheFlag)
				{
					questObjTrans.GetComponent<Flag>().FlagDrop();
				}
				else if(TournamentController.instance.questMode == QuestMode.QuestType.WitchesEye)
				{
					questObjTrans.GetComponent<WitchesEye>().DropEye();	
				}
			}
			
			questObjTrans = null;
		}
		
		StopAbilities();
		
		// The card shows a respawn countdown only during the tournament Game state. Otherwise it
		// is marked dead with no time.
		if(GauntletController.instance != null)
		{
			GauntletController.instance.PlayerDied(playerId);
			PlayerCardController.instance.playerCards[playerData.playerId].PlayerDead();
		}
		else if(TournamentController.instance != null)
		{
			if(TournamentController.instance.gameState == TournamentController.GameState.Game)
			{
				PlayerCardController.instance.playerCards[playerData.playerId].PlayerDead((int)TournamentController.instance.GetRespawnTime());
			}
			else
			{
				PlayerCardController.instance.playerCards[playerData.playerId].PlayerDead();
			}
		}
		
		// The corpse stays rendered and physical, but input stops. Movement locks are cleared so a
		// lock held at death does not carry into the next life.
		SetPlayerActive(false, true, true);
		lockMovement = false;
		lockMoveAnimations = false;
		
		DeathCorpseRoutine = StartCoroutine(DeathCorpseProcess());
		
		playerTag.PlayerDead();
		
		playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Death, GameCharacterAnimator.AnimationType.Whole);
		
		if(TournamentController.instance != null)
		{
			TournamentController.instance.PlayerDied(playerId);
			
			if(TournamentController.instance.questMode == QuestMode.QuestType.DeathMatch)
			{
				// A death not caused by another player, including a null killer such as a trap,
				// costs this hero one deathmatch point.
				if(_killedByGameChar == null || _killedByGameChar.CharacterType != GameCharacter.GameCharacterType.Player)
				{
					DeathmatchSuicide();
				}
			}
		}
		
		ActivateItems(Item.ActiveType.OnDeath);
		
		// A null killer is logged as "Trap", and a monster killer by its title. Deaths caused by
		// players produce no entry here.
		if(_killedByGameChar == null)
		{
			ActivityFeedController.instance.PlayerKilledByDungeon(this, "Trap");
		}
		else if(_killedByGameChar.CharacterType == GameCharacter.GameCharacterType.Monster)
		{
			ActivityFeedController.instance.PlayerKilledByDungeon(this, _killedByGameChar.gameObject.GetComponent<Monster>().title);
		}
	}
	
	/// <summary>
	/// At death, the collider offset's y is set to 0 and the object moves to layer 17. After one
	/// second, a blood pool is spawned under the corpse. OnRespawn puts the object back on layer
	/// 18.
	/// </summary>
	IEnumerator DeathCorpseProcess()
	{
		Collider2D col = GetComponent<Collider2D>();
		col.offset = new Vector2(col.offset.x, 0);
		gameObject.layer = 17;
		
		yield return new WaitForSeconds(1);
		
		GameObject bloodObj = Instantiate(GameCharacterEffectAtlas.instance.GetBloodPool(), transform.position, Quaternion.identity);
		
		// Allow blood pool to stay in Gauntlet Mode
		if(ApplicationData.CurrentGameData != null && ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet)
		{
			bloodObj.GetComponent<SelfDestroy>().enabled = false;
		}
	
		
		// After the delay, the corpse is stopped in place and loses its collider. OnRespawn turns
		// both back on.
		Rigidbody2D rigid = GetComponent<Rigidbody2D>();
		rigid.velocity = Vector2.zero;
		rigid.isKinematic = true;
		
		col.enabled = false;
	}
	
	/// <summary>
	/// Notifies all five ability slots of the death, the passive included. All five must have been
	/// created by SetHeroAbilities.
	/// </summary>
	public void StopAbilities()
	{
		mainAttack.AbilityOnDeath();
		passiveAbility.AbilityOnDeath();
		ability1.AbilityOnDeath();
		ability2.AbilityOnDeath();
		ability3.AbilityOnDeath();
	}
	
	/// <summary>
	/// Undoes the corpse state step by step. It stops any pending corpse coroutine, restores the
	/// collider and physics, returns to layer 18, re-enables input, recasts the passive, and shows
	/// the tag and Idle animation.
	/// </summary>
	public override void OnRespawn()
	{
		base.OnRespawn();
		
		if(DeathCorpseRoutine != null)
		{
			StopCoroutine(DeathCorpseRoutine);
		}
		DeathCorpseRoutine = null;
		
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		
		Collider2D col = GetComponent<Collider2D>();
		col.offset = defaultColOffset;
		col.enabled = true;
		
		PlayerCardController.instance.playerCards[playerData.playerId].PlayerRespawn();
		
		Rigidbody2D rigid = GetComponent<Rigidbody2D>();
		rigid.isKinematic = false;
		
		gameObject.layer = 18;
		
		SetPlayerActive(true, true, true);
		
		// The passive is cast again on each respawn, in the same way SetPlayerHero casts it at
		// setup.
		passiveAbility.CastAbility();
		
		playerTag.gameObject.SetActive(true);
		playerTag.PlayerAlive();
		
		playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
	}
	
	/// <summary>
	/// An attack is checked in this order. Evasion is skipped if any effect is IgnoreEvade. An
	/// OnHitOut passive can then cancel the hit. Only if both pass do OnHitIn items fire and damage
	/// apply. Returns true only when damage was applied.
	/// </summary>
	public override bool OnHit(GameCharacter gameCharacter, int damage, AttackType audioAttackType, AttackBase attackBase, AttackEffect[] attackEffects = null)
	{
		bool canEvade = true;
		
		if(attackEffects != null)
		{
			for(int i=0; i<attackEffects.Length; i++)
			{
				if(attackEffects[i].effectType == AttackEffectType.IgnoreEvade)
				{
					canEvade = false;
					break;
				}
			}
		}
		
		if(canEvade && OnEvade())
		{
			OnCombatMessage("Evade");
			return false;
		}
		
		// On hit OUT will block possible incoming damage by players if unsuccessfull
		if(passiveAbility.passiveType == AbilityPassive.PassiveType.OnHitOut && passiveAbility.ApplyOnHitPassive(attackBase) == false)
		{
			return false;
		}
		
		ActivateItems(Item.ActiveType.OnHitIn);
		OnDamage(gameCharacter, damage, audioAttackType, attackEffects);
		// The attacker is told about the hit after damage is applied, so its own OnHitOut items
		// fire.
		gameCharacter.OnHitOut(this);
		
		return true;
	}
	
	/// <summary>
	/// Handles damage with no attacking character, identified by an entity damage type and
	/// transform. It follows the same evade and passive checks but notifies no attacker.
	/// </summary>
	public override bool OnHit(GameCharacter.EntityDamageType entityDamageType, Transform attackTransform, int damage, AttackType audioAttackType, AttackBase attackBase, AttackEffect[] attackEffects = null)
	{
		bool canEvade = true;
		
		if(attackEffects != null)
		{
			for(int i=0; i<attackEffects.Length; i++)
			{
				if(attackEffects[i].effectType == AttackEffectType.IgnoreEvade)
				{
					canEvade = false;
					break;
				}
			}
		}
		
		if(canEvade && OnEvade())
		{
			OnCombatMessage("Evade");
			return false;
		}
		
		// On hit OUT will block possible incoming damage by players if unsuccessfull
		if(passiveAbility.passiveType == AbilityPassive.PassiveType.OnHitOut && passiveAbility.ApplyOnHitPassive(attackBase) == false)
		{
			return false;
		}
		
		ActivateItems(Item.ActiveType.OnHitIn);
		OnDamage(entityDamageType, attackTransform, damage, audioAttackType, attackEffects);
		return true;
	}
	
	public override void OnHitOut(GameCharacter _hitGameCharacter)
	{
		base.OnHitOut(_hitGameCharacter);
		
		ActivateItems(Item.ActiveType.OnHitOut);
	}
	
	public override void OnDamage(GameCharacter gameCharacter, int damage, AttackType audioAttackType, AttackEffect[] attackEffects = null)
	{
		base.OnDamage(gameCharacter, damage, audioAttackType, attackEffects);
	}
	
	public override void DealDamage(int _damage, GameCharacter attackerChar, Vector3 attackFromPos)
	{
		base.DealDamage (_damage,attackerChar, attackFromPos );
		
		playerTag.UpdateHealthBar();
	}
	
	/// <summary>
	/// Damage taken triggers OnDamageIn items. The passive reacts only when its type is OnDamageIn.
	/// </summary>
	public override void OnDamageIn(int _damageAmount)
	{
		base.OnDamageIn(_damageAmount);
		
		ActivateItems(Item.ActiveType.OnDamageIn);
		
		if(passiveAbility.passiveType == AbilityPassive.PassiveType.OnDamageIn)
		{
			passiveAbility.OnDamageInPassive();
		}
	}
	
	/// <summary>
	/// Damage dealt by this hero triggers OnDamageOut items after the base handling.
	/// </summary>
	public override void OnDamageOut (GameCharacter _damagedGameCharacter, int _damagedAmount)
	{
		base.OnDamageOut(_damagedGameCharacter, _damagedAmount);
		ActivateItems(Item.ActiveType.OnDamageOut);
	}
	
	/// <summary>
	/// The tag may not exist yet when healing happens, so it is checked before the bar is updated.
	/// </summary>
	public override void OnHeal(int heal, bool useEffect = true) 
	{
		base.OnHeal(heal, useEffect);
		
		if(playerTag != null)
		{
			playerTag.UpdateHealthBar();
		}
	}
	
	public override bool Silenced
	{	
		set
		{
			// The current value is compared before storing the new one, so the tag's Silence
			// status changes only on real transitions. Repeated sets with the same value leave it
			// alone.
			if(Silenced == false && value == true)
			{
				playerTag.SetFixedStatus(PlayerTag.StatusNotification.Silence, true);
			}
			else if(Silenced == true && value == false)
			{
				playerTag.SetFixedStatus(PlayerTag.StatusNotification.Silence, false);
			}
			
			base.Silenced = value;
		}
		
		get
		{
			return base.Silenced;
		}
	}
	
	/// <summary>
	/// A stunned hero is shown in the full-body Idle animation.
	/// </summary>
	public override void OnStun(float stunDuration)
	{
		base.OnStun(stunDuration);
		
		playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
	}
	
	public override void OnStunComplete()
	{
		base.OnStunComplete();
	}
	
	public enum PlayerState
	{
		Idle,
		Walking,
		Attack
	}
	PlayerState playerState;
	
	bool playerWalking;
	
	/// <summary>
	/// Returns without effect while stunned, dead, disabled or movement-locked. A zero vector
	/// counts as standing still, which sets playerWalking to false and affects CurrentAccuracy.
	/// </summary>
	public void Move(Vector3 _moveAmount, Direction _newFacing)
	{
		if(Stunned)
		{
			return;
		}
		
		if(alive == false || Disabled == true)
		{
			return;
		}
		
		if(lockMovement)
		{
			return;
		}
		
		// Move Character
		if(_moveAmount != Vector3.zero)
		{
			playerWalking = true;
			
			// Example: moveAmount (1,0,0), deltaTime 0.02 and MoveSpeed 5 give an offset of 0.1
			// along x, which MovePosition applies through the rigidbody.
			Vector3 newPos = transform.position + _moveAmount * Time.deltaTime * MoveSpeed;
			playerRigidbody.MovePosition((Vector2)newPos);
			
			FacingDirection = _newFacing;		
			
			if(lockMoveAnimations == false)
			{
				// While an ability is in progress, walk and idle use the Body animation type
				// instead of Whole.
				playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Walk, abilityInProgress ? GameCharacterAnimator.AnimationType.Body : GameCharacterAnimator.AnimationType.Whole);
			}
		}
		else
		{
			playerWalking = false;
			
			if(lockMoveAnimations == false)
			{
				playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, abilityInProgress ? GameCharacterAnimator.AnimationType.Body : GameCharacterAnimator.AnimationType.Whole);
			}
		}
	}
	
	/// <summary>
	/// Gives a random spread around zero, three times wider while walking. With Accuracy 2,
	/// standing draws between -2 and 3, and walking between -6 and 9.
	/// </summary>
	public float CurrentAccuracy
	{
		get
		{
			if(playerWalking)
			{
				return Random.Range(-Accuracy * 3, (Accuracy + 1) * 3);
			}
			
			return Random.Range(-Accuracy, Accuracy + 1);
		}
	}
	
	#region Abilities
	
	/// <summary>
	/// Silently ignored while an ability is in progress or the hero is stunned. Sounds play only
	/// when CastAbility reports success.
	/// </summary>
	public void MainAttack()
	{	
		if(abilityInProgress)
		{
			return;
		}
		
		if(Stunned)
		{
			return;
		}
		
		if(mainAttack.CastAbility())
		{
			gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.AttackExt);
			
			// Random.Range with integers 0 and 4 returns 0 to 3, so the extra attack clip plays on
			// about one successful cast in four.
			int r1 = Random.Range(0,4);
			if(r1 == 0){
				gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.Attack);
			}
		}
	}
	
	/// <summary>
	/// Ability slot 1 plays the Ability2 clip, and slots 2 and 3 likewise use Ability3 and
	/// Ability4. A level of 0 or less shows Locked. Silence or stun ignores the press without
	/// feedback. A refused cast is shown as Cooldown, and a successful one fires OnAbility items
	/// with the slot number.
	/// </summary>
	public void Ability1()
	{
		if(abilityInProgress)
		{
			return;
		}
		
		if(Disabled){return;}
		
		if(ability1.abilityLevel <= 0)
		{
			playerTag.SetStatus(PlayerTag.StatusNotification.Locked);
		}
		else if(Silenced == false && Stunned == false)
		{
			if(ability1.CastAbility())
			{
				gameCharacterAudio.PlayPlayerAbilityAudio(GameCharacterAudio.Clip.Ability2, heroType);
				AbilityActivateItems(1);
			}
			else
			{
				playerTag.SetStatus(PlayerTag.StatusNotification.Cooldown);
			}
		}
	}
	
	/// <summary>
	/// Same flow as Ability1 for slot 2.
	/// </summary>
	public void Ability2()
	{
		if(abilityInProgress)
		{
			return;
		}
		
		if(Disabled){return;}
		
		if(ability2.abilityLevel <= 0)
		{
			playerTag.SetStatus(PlayerTag.StatusNotification.Locked);
		}
		else if(Silenced == false && Stunned == false)
		{
			if(ability2.CastAbility())
			{
				gameCharacterAudio.PlayPlayerAbilityAudio(GameCharacterAudio.Clip.Ability3, heroType);
				AbilityActivateItems(2);
			}
			else
			{
				playerTag.SetStatus(PlayerTag.StatusNotification.Cooldown);
			}
		}
	}
	
	/// <summary>
	/// Same flow as Ability1 for slot 3.
	/// </summary>
	public void Ability3()
	{
		if(abilityInProgress)
		{
			return;
		}
		
		if(Disabled){return;}
		
		if(ability3.abilityLevel <= 0)
		{
			playerTag.SetStatus(PlayerTag.StatusNotification.Locked);
		}
		else if(Silenced == false && Stunned == false)
		{
			if(ability3.CastAbility())
			{
				gameCharacterAudio.PlayPlayerAbilityAudio(GameCharacterAudio.Clip.Ability4, heroType);
				AbilityActivateItems(3);
			}
			else
			{
				playerTag.SetStatus(PlayerTag.StatusNotification.Cooldown);
			}
		}
	}
	
	/// <summary>
	/// Abilities must exist before stats are set, because the BaseAttackTime and AttackSpeed
	/// setters write into mainAttack. The passive is cast once both are ready.
	/// </summary>
	public void SetPlayerHero(HeroType _heroType)
	{
		heroType = _heroType;
		SetHeroAbilities();
		SetHeroStats();
		
		passiveAbility.CastAbility();
	}
	
	/// <summary>
	/// Health scales with level, and MaxHealth starts equal to it, so the hero begins at full
	/// health. Assigning BaseAttackTime and AttackSpeed runs the overridden setters below.
	/// </summary>
	private void SetHeroStats()
	{
		HeroBase heroBase = HeroBase.GetHeroBaseFromType(heroType);
		
		// BASIC STATS
		Health = heroBase.Health(level);
		MaxHealth = Health;
		Armour = heroBase.Armour(level);
		Damage = heroBase.Damage(level);
		
		// ADVANCED STATS
		BaseAttackTime = heroBase.BaseAttackSpeed;
		AttackSpeed = heroBase.AttackSpeed;
		
		BaseMoveSpeed = heroBase.MoveSpeed;
		
		Evade = heroBase.Evade;
		
		Accuracy = heroBase.Accuracy;
	}
	
	/// <summary>
	/// Each ability is instantiated from its atlas prefab at the hero's position, parented to the
	/// hero, and initiated with its level. The three active slots get base cooldowns of 4, 8 and
	/// 12.
	/// </summary>
	private void SetHeroAbilities()
	{
		HeroBase heroBase = HeroBase.GetHeroBaseFromType(heroType);
		
		GameObject mainAttackPrefab = Instantiate(abilityAtlas.GetAbilityPrefab(heroBase.MainAttack), transform.position, Quaternion.identity);
		mainAttackPrefab.transform.parent = this.transform;
		mainAttack = mainAttackPrefab.GetComponent<Ability>();
		mainAttack.Initiate(this, abilityLevels[0]);
		
		GameObject passivePrefab = Instantiate(abilityAtlas.GetAbilityPrefab(heroBase.PassiveAbility), transform.position, Quaternion.identity);
		passivePrefab.transform.parent = this.transform;
		passiveAbility = passivePrefab.GetComponent<AbilityPassive>();
		// The passive takes its level from slot 0, the same slot as the main attack.
		passiveAbility.Initiate(this, abilityLevels[0]);
		
		GameObject ability1Prefab = Instantiate(abilityAtlas.GetAbilityPrefab(heroBase.Ability1), transform.position, Quaternion.identity);
		ability1Prefab.transform.parent = this.transform;
		ability1 = ability1Prefab.GetComponent<Ability>();
		ability1.Initiate(this, abilityLevels[1]);
		ability1.SetBaseCoolDown(4f);
		
		GameObject ability2Prefab = Instantiate(abilityAtlas.GetAbilityPrefab(heroBase.Ability2), transform.position, Quaternion.identity);
		ability2Prefab.transform.parent = this.transform;
		ability2 = ability2Prefab.GetComponent<Ability>();
		ability2.Initiate(this, abilityLevels[2]);
		ability2.SetBaseCoolDown(8f);
		
		GameObject ability3Prefab = Instantiate(abilityAtlas.GetAbilityPrefab(heroBase.Ability3), transform.position, Quaternion.identity);
		ability3Prefab.transform.parent = this.transform;
		ability3 = ability3Prefab.GetComponent<Ability>();
		ability3.Initiate(this, abilityLevels[3]);
		ability3.SetBaseCoolDown(12f);
	}
	
	/// <summary>
	/// Each assignment also becomes the basic attack's base cooldown, so mainAttack must already
	/// hold an AbilityBasicAttack component.
	/// </summary>
	public override float BaseAttackTime
	{
		get {return base.BaseAttackTime;}
		
		set 
		{ 
			base.BaseAttackTime = value;
			
			mainAttack.GetComponent<AbilityBasicAttack>().SetBaseCoolDown(BaseAttackTime);
		}
	}
	
	public override int AttackSpeedSlow
	{
		get
		{
			return base.AttackSpeedSlow;
		}
		
		// Assigning AttackSpeed to itself reruns that setter, so animation speed and attack
		// cooldown are recalculated after the slow changes.
		set
		{
			base.AttackSpeedSlow = value;
			AttackSpeed = AttackSpeed; // refresh
		}
	}
	
	public override int AttackSpeed
	{
		get
		{
			return base.AttackSpeed;
		}
		
		// The speed factor is (100 - AttackSpeed) / 100, clamped to 0.1 to 2. It sets the Attack1
		// animation speed and scales the basic attack cooldown. Examples: 25 gives 0.75, 95 gives
		// 0.05 clamped to 0.1, and -150 gives 2.5 clamped to 2.
		set
		{
			base.AttackSpeed = value;
			
			float animSpeedValue = Mathf.Clamp((100 - AttackSpeed)/ 100f, 0.1f, 2f);
			playerAnimator.animations.SetAnimationSpeed(GameCharacterAnimator.AnimationAction.Attack1, animSpeedValue);
			mainAttack.GetComponent<AbilityBasicAttack>().AdjustCoolDown(animSpeedValue);
		}
	}
	
	// Abilities Speed
	public override float AbilitySpeed
	{
		get
		{
			return base.AbilitySpeed;
		}
		
		// Each point scales the passive and the three active cooldowns by one percent. For
		// example, 20 gives a factor of 0.8. The main attack is not affected here.
		set
		{
			base.AbilitySpeed = value;
			
			passiveAbility.AdjustCoolDown(1 - (base.AbilitySpeed * 0.01f));
			ability1.AdjustCoolDown(1 - (base.AbilitySpeed * 0.01f));
			ability2.AdjustCoolDown(1 - (base.AbilitySpeed * 0.01f));
			ability3.AdjustCoolDown(1 - (base.AbilitySpeed * 0.01f));
		}
	}
	
	/// <summary>
	/// Creates an "Items" child object to hold item instances, then applies each id in order.
	/// Duplicate ids stack or add separate instances, depending on the item.
	/// </summary>
	private void SetUpPlayerItems(int[] itemIds)
	{
		itemRootObj = new GameObject("Items");
		itemRootObj.transform.parent = this.transform;
		
		for (int i=0; i<itemIds.Length; i++) 
		{
			ApplyNewItem((ItemType)itemIds[i]);
		}
	}
	
	/// <summary>
	/// The prefab's Item is read first only to check stacking. A stackable type already held
	/// increments the existing count and returns without creating a new object or reapplying its
	/// passive.
	/// </summary>
	private void ApplyNewItem(ItemType _itemType)
	{
		Item newItem = ItemAtlas.instance.GetItemPrefab(_itemType).GetComponent<Item>();
		
		if(newItem.itemStack && stackItems.Any(iObj => iObj.itemType == newItem.itemType))
		{
			// Single is used here because stackItems only gains an entry when its type is absent,
			// so each type matches exactly once.
			Item referenceItem = stackItems.Where(iObj => iObj.itemType == newItem.itemType).Single();
			referenceItem.itemStackCount ++;
			return;
		}
			
		var itemObj = Instantiate(ItemAtlas.instance.GetItemPrefab(_itemType), Vector3.zero, Quaternion.identity);			
		itemObj.transform.parent = itemRootObj.transform;
		
		newItem = itemObj.GetComponent<Item>();
		newItem.Initiate(this);
		
		if(newItem.itemStack)
		{
			stackItems.Add(newItem);
			newItem.itemStackCount = 1;
		}
		
		// Base types overlap: ActivePassive applies its passive now and also joins activeItems.
		if(newItem.baseType == Item.BaseType.Passive || newItem.baseType == Item.BaseType.ActivePassive)
		{
			newItem.OnPassive();
		}
		
		if(newItem.baseType == Item.BaseType.Active || newItem.baseType == Item.BaseType.ActivePassive)
		{
			activeItems.Add(newItem);
		}
		
		if(newItem.baseType == Item.BaseType.AttackEffectPassive)
		{
			attackEffectItems.Add(newItem);
		}
	}
	
	/// <summary>
	/// Non-consumable items are recorded in PlayerData and applied as permanent items. Consumables
	/// only run OnConsume and are not recorded.
	/// </summary>
	private void EquipItem(Item _item)
	{
		if(_item.baseType != Item.BaseType.Consumable)
		{
			playerData.PlayerItemIds.Add((int)_item.itemType);
			ApplyNewItem(_item.itemType);
		}
		else if(_item.baseType == Item.BaseType.Consumable)
		{
			_item.OnConsume(this);
		}
	}
	
	/// <summary>
	/// After equipping, the card's in-game stats are refreshed. playerId matches
	/// playerData.playerId once InitiatePlayer has run.
	/// </summary>
	public override void OnEquip(Item _item)
	{
		base.OnEquip(_item);
		
		EquipItem(_item);
		
		PlayerCardController.instance.playerCards[playerId].UpdateStatsInGame();
	}

	/// <summary>
	/// Matching items are copied to an array before the loop, so the loop runs over a fixed set.
	/// </summary>
	private void ActivateItems(Item.ActiveType _activeType)
	{
        Item[] currentActiveItems = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(activeItems, iObj => iObj.activeType == _activeType));
		
		for(int i=0; i<currentActiveItems.Length; i++)
		{
			currentActiveItems[i].OnActive();
		}
	}
	
	/// <summary>
	/// Fires OnAttackActive on active items of type OnDamageOut.
	/// </summary>
	public void ActivateAttackItems(AttackBase _attack)
	{
        Item[] currentActiveItems = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(activeItems, iObj => iObj.activeType == Item.ActiveType.OnDamageOut));

		for(int i=0; i<currentActiveItems.Length; i++)
		{
			currentActiveItems[i].OnAttackActive();
		}
	}
	
	/// <summary>
	/// Merges effects from all attack-effect items, skipping items that return null.
	/// OnAttackEffects is called twice per item. With no items, it returns an empty array, not
	/// null.
	/// </summary>
	public AttackEffect[] GetItemAttackEffects()
	{
		List<AttackEffect> effects = new List<AttackEffect>();
		
		for(int i=0; i<attackEffectItems.Count; i++)
		{
			if(attackEffectItems[i].OnAttackEffects() != null)
			{
				effects.AddRange(attackEffectItems[i].OnAttackEffects());
			}
		}
		
		return effects.ToArray();
	}
	
	/// <summary>
	/// Runs OnAbilityActive on OnAbility items with the slot number 1 to 3 that was cast.
	/// </summary>
	private void AbilityActivateItems(int abilityIndex)
	{		
        Item[] currentActiveItems = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(activeItems, iObj => iObj.activeType == Item.ActiveType.OnAbility));
		
		for(int i=0; i<currentActiveItems.Length; i++)
		{
			currentActiveItems[i].OnAbilityActive(abilityIndex);
		}
	}
	
	/// <summary>
	/// Same merge as GetItemAttackEffects, using each item's OnAbilityEffects. It also calls that
	/// method twice per item.
	/// </summary>
	public AttackEffect[] GetItemAbilityEffects()
	{
		List<AttackEffect> effects = new List<AttackEffect>();
		
		for(int i=0; i<attackEffectItems.Count; i++)
		{
			if(attackEffectItems[i].OnAbilityEffects() != null)
			{
				effects.AddRange(attackEffectItems[i].OnAbilityEffects());
			}
		}
		
		return effects.ToArray();
	}
	#endregion
	
	/// <summary>
	/// Adds to the stored gold, shows text such as "+50g" for 50, and refreshes the card's gold
	/// display.
	/// </summary>
	public void PickUpGold(int goldValue)
	{
		playerData.Gold += goldValue;		
		OnCombatGoldText("+" + goldValue + "g");
		
		PlayerCardController.instance.playerCards[playerId].UpdateGold();
	}
	
	public void ConsumeItem()
	{
	}
	
	/// <summary>
	/// Movement stat changes also refresh the card's in-game stats.
	/// </summary>
	public override void MoveStatsUpdated()
	{
		base.MoveStatsUpdated();
		
		PlayerCardController.instance.playerCards[playerId].UpdateStatsInGame();
	}
	
	/// <summary>
	/// Keeps the animation direction in step with the facing stored in the base class.
	/// </summary>
	public override Direction FacingDirection
	{
		set
		{
			base.FacingDirection = value;
			
			playerAnimator.animations.animationDirection = value;
		}
		
		get
		{
			return base.FacingDirection;
		}
	}
	
	/// <summary>
	/// Gauntlet exit. It plays a spawn effect 6 units below the hero, turns off input, rendering
	/// and physics, and marks the hero not alive without going through OnDead.
	/// </summary>
	public void PlayerExit()
	{
		GauntletController.instance.PlayerExit(playerId);
		PlayerSpawnController.instance.SpawnEffect(transform.position + new Vector3(0, -6, 0), team);
		SetPlayerActive(false, false, false);
		alive = false;
		playerTag.PlayerDead();
	}
	
	/// <summary>
	/// Adds one tournament point and shows team-coloured text.
	/// </summary>
	public void DeathmatchKill()
	{
		TournamentController.instance.ScorePoint(playerDataIndex);
		OnCombatTeamText("Score +1", (Team)TeamId);
	}
	
	/// <summary>
	/// Removes one tournament point. OnDead calls this for deathmatch deaths not caused by a
	/// player.
	/// </summary>
	public void DeathmatchSuicide()
	{
		TournamentController.instance.SubtractScorePoint(playerDataIndex);
		OnCombatTeamText("Score -1", (Team)TeamId);
	}
	
	/// <summary>
	/// teamId is the team passed in by the caller, used for the voice line and feed entry. Audio
	/// and voice play only when their singletons exist.
	/// </summary>
	public void FlagPickUp(int teamId)
	{
		if(TournamentAudio.instance != null)
		{
			TournamentAudio.instance.PlayObjectiveUpdate();
		}
		
		if(DungeonMasterGame.instance != null)
		{
			DungeonMasterGame.instance.PlayVoice(DungeonMasterGame.VoiceType.FlagTaken_Dragon, (Team)teamId);
		}
		
		ActivityFeedController.instance.CTFtaken(this, (Team)teamId);
	}
	
	/// <summary>
	/// Experience, voice and audio apply only in Capture the Flag tournaments, but the feed entry
	/// is logged in every case.
	/// </summary>
	public void FlagReturn()
	{
		if(TournamentController.instance != null && TournamentController.instance.questMode == QuestMode.QuestType.CaptureTheFlag)
		{
			ExperienceManager.PlayerGetXpToken(TournamentController.instance.gameData.GameRound, playerDataIndex, XpTokenType.FlagReturned);
			
			if(DungeonMasterGame.instance != null)
			{
				DungeonMasterGame.instance.PlayVoice(DungeonMasterGame.VoiceType.FlagReturn_Dragon, (Team)TeamId);
			}
		
			if(TournamentAudio.instance != null)
			{
				TournamentAudio.instance.PlayObjectiveUpdate();
			}
		}
		
		ActivityFeedController.instance.CTFreturn(this);
	}
	
	/// <summary>
	/// Requires questObjTrans to hold a Flag. The flag is logged, returned and released before
	/// scoring, and the point and experience are given only in Capture the Flag tournaments.
	/// </summary>
	public void FlagCapture()
	{
		ActivityFeedController.instance.CTFscored(this, (Team)questObjTrans.GetComponent<Flag>().teamId);
		questObjTrans.GetComponent<Flag>().FlagReturn();
		questObjTrans = null;
		
		if(TournamentController.instance != null && TournamentController.instance.questMode == QuestMode.QuestType.CaptureTheFlag)
		{
			TournamentController.instance.ScorePoint(playerDataIndex);
			OnCombatTeamText("Score +1", (Team)TeamId);
			
			ExperienceManager.PlayerGetXpToken(TournamentController.instance.gameData.GameRound, playerDataIndex, XpTokenType.FlagCaptured);
		}
	}
	
	/// <summary>
	/// Rewards and audio apply only in Witches Eye tournaments.
	/// </summary>
	public void WitchesEyePickUp()
	{
		if(TournamentController.instance != null && TournamentController.instance.questMode == QuestMode.QuestType.WitchesEye)
		{
			ExperienceManager.PlayerGetXpToken(TournamentController.instance.gameData.GameRound, playerDataIndex, XpTokenType.WitchesEyePickUp);

			if(DungeonMasterGame.instance != null)
			{
				DungeonMasterGame.instance.PlayVoice(DungeonMasterGame.VoiceType.WitchesEye_Taken);
			}
		
			if(TournamentAudio.instance != null)
			{
				TournamentAudio.instance.PlayObjectiveUpdate();
			}
		}
	}
	
	/// <summary>
	/// Only plays the voice and audio for a dropped eye. It gives no rewards.
	/// </summary>
	public void WitchesEyeDrop()
	{
		if(TournamentController.instance != null && TournamentController.instance.questMode == QuestMode.QuestType.WitchesEye)
		{
			if(DungeonMasterGame.instance != null)
			{
				DungeonMasterGame.instance.PlayVoice(DungeonMasterGame.VoiceType.WitchesEye_Dropped);
			}
		
			if(TournamentAudio.instance != null)
			{
				TournamentAudio.instance.PlayObjectiveUpdate();
			}
		}
	}
	
	/// <summary>
	/// Scoring costs the scorer a tenth of MaxHealth, dealt with no attacker. Example: MaxHealth
	/// 250 shows and deals 25.
	/// </summary>
	public void WitchesEyeScore()
	{
		TournamentController.instance.ScorePoint(playerDataIndex);
		OnCombatTeamText("Score +1", (Team)TeamId);
		
		OnCombatDamageText(Mathf.RoundToInt(MaxHealth * 0.1f) + string.Empty, AttackType.Physical);
		DealDamage(Mathf.RoundToInt(MaxHealth * 0.1f), null, transform.position);
	}
	
	/// <summary>
	/// Only the expected flag counts. A wrong flag returns false and changes nothing. Example: at
	/// flag 2, touching 2 advances to 3, and touching 3 completes a lap, scores a point, gives lap
	/// experience, and resets to flag 1.
	/// </summary>
	public bool RaceFlagCapture(int _flagId)
	{
		if(_flagId == currentRaceFlag)
		{
			if(_flagId == 3)
			{
				completedRaceSet = true;
				
				currentRaceFlag = 1;

				TournamentController.instance.ScorePoint(playerDataIndex);
				OnCombatTeamText("Score +1", (Team)TeamId);
				
				ExperienceManager.PlayerGetXpToken(TournamentController.instance.gameData.GameRound, playerDataIndex, XpTokenType.RaceLap);
				
				ActivityFeedController.instance.RaceLap(this);
				
			}
			else
			{
				currentRaceFlag ++;
			}
			
			playerTag.UpdateRaceFlag(currentRaceFlag);
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Adds a point without any combat text, unlike the other scoring methods.
	/// </summary>
	public void ObeliskScore()
	{
		TournamentController.instance.ScorePoint(playerDataIndex);
	}
	
	/// <summary>
	/// Needs a tournament controller for the experience token. Voice and audio are optional.
	/// </summary>
	public void ObeliskCapture()
	{
		if(DungeonMasterGame.instance != null)
		{
			DungeonMasterGame.instance.PlayVoice(DungeonMasterGame.VoiceType.ObeliskCapture_Dragon, (Team)TeamId);
		}
		
		ExperienceManager.PlayerGetXpToken(TournamentController.instance.gameData.GameRound, playerDataIndex, XpTokenType.ObeliskCaptured);
		
		if(TournamentAudio.instance != null)
		{
			TournamentAudio.instance.PlayObjectiveUpdate();
		}
	}
	
	/// <summary>
	/// Adds a point and shows the team-coloured score text.
	/// </summary>
	public void HillCapture()
	{
		TournamentController.instance.ScorePoint(playerDataIndex);
		OnCombatTeamText("Score +1", (Team)TeamId);
	}
}
