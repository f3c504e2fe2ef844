/*
 * Runs a per-frame state machine for a computer-controlled character. Update gates the AI on
 * tournament or gauntlet game state and a short start-up delay, then runs the current state's
 * update, line-of-sight scanning, aggro decay and attack cooldown. Damage and sighting feed a
 * scored aggro list, and CheckAggroTarget picks the target that moves the AI into Pursue.
 * Navigator completion callbacks then drive the Pursue, Attack and StepBack combat loop. An
 * optional follow master makes the AI adopt that character's team and stay within range of it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class AIBase : GameCharacter {

    /// <summary>
    /// Stun and Null have no enter, update or exit handlers in the switches below, so while stunned
    /// the AI does nothing per frame.
    /// </summary>
    public enum State {
        Null,
        Idle,
        Pursue,
        Attack,
        StepBack,
        Cower,
        Guard,
        Follow,
        Roam,
        Dead,
        Stun
    }

    State currentAIState;

    /// <summary>
    /// Every change runs ExitState then EnterState, even when the new value equals the current one,
    /// so event subscriptions stay balanced and a repeated Pursue restarts navigation.
    /// </summary>
    public State AIState {
        set {
			// Dead is terminal: once dead, no assignment, including Dead again, has any effect.
			if(currentAIState == State.Dead) {
				return;
			}

			// While a stun is still counting down, only death can replace it, which is why
			// OnStunComplete zeroes curStunDuration before restoring the previous state.
			if(currentAIState == State.Stun && curStunDuration > 0f && value != State.Dead) {
				return;
			}

			// During an attack animation every change except Dead or Stun is silently dropped.
			// Attack-end and force-follow transitions therefore wait until AttackAnimationComplete
			// clears the flag.
			if(!attackInAction || value == State.Dead || value == State.Stun) {
				ExitState(currentAIState);
				currentAIState = value;
				EnterState(currentAIState);
			}
        }
        get {
            return currentAIState;
        }
    }

	/// <summary>
	/// Seconds between line-of-sight scans; each scan that sees an enemy adds 2 aggro to it.
	/// </summary>
	protected float lineOfSightTickRate = 0.5f;

    public float attackRange = 15f;
    public LayerMask losLayerMask;

	protected float idleDirTimer = 0f;
	
	/// <summary>
	/// Scored threat entries, one per target object, with scores kept between 0 and 10 once an
	/// entry exists.
	/// </summary>
	protected List<Aggro> enemyAggro = new List<Aggro>();

	protected float aggroTickRate = 1f;
	protected float idleRoamTimer = 2f;
	/// <summary>
	/// Each vector is a min/max pair fed to Random.Range, for example a post-attack pause between 0
	/// and 0.2 seconds.
	/// </summary>
	protected Vector2 attackEndDelay = new Vector2(0f, 0.2f);
	protected float attackCoolDown = 0.6f;
	[HideInInspector]
	public Vector2 attackTickRate = new Vector2(0.1f, 0.2f);
	protected float corpseTimer = 10f;
	public Vector2 stepBackTimer = new Vector2(0f, 0.4f);

    protected State prevStunState = State.Idle;

    [HideInInspector]
    public bool dropItems = true;

    [HideInInspector]
    public bool hasFollowMaster = false;

    [HideInInspector]
    public GameCharacter followMasterGChar;

    protected Transform followMasterTrans;
    protected Transform followMasterPosTrans;

    protected int prevFollowTeamId;
    /// <summary>
    /// World distance from the master beyond which combat is abandoned and the AI is forced back
    /// into Follow.
    /// </summary>
    protected float forceFollowDistance = 140f;
    protected Vector3 prevMasterPos;
    /// <summary>
    /// While set, newly chosen aggro targets do not switch the AI to Pursue; it is cleared when a
    /// follow completes near the master.
    /// </summary>
    protected bool forceFollow = false;

	protected Vector3 lookAtDir;
	protected Vector3 lookAtPo;
	protected float lookAtPoDiff;

	AINavigator navigator;

	[HideInInspector]
	public GameCharacterAnimator animator;
	protected Vector2 colOffset;

	protected float curFacingTickRate = 0f;
	protected float curLineOfSightTickRate = 0f;
	[HideInInspector]
	public Aggro curAggroTarget = null;
	protected float curAggroTickRate = 0f;
	protected float curIdleRoamTimer = 0f;

	protected float curStepBacktimer = 0f;

	bool targetInSight = false;

	[HideInInspector]
	public bool rangeAttack = false;
	protected float curAttackEndDelay = 0f;
	protected float curAttackCoolDown = 0f;
	[HideInInspector]
	public float curAttackTickRate = 0f;

	protected bool attackInAction = false;

	public GameObject[] deathObjRemove = new GameObject[0];

	[HideInInspector]
	public Transform questObjTrans;

	/// <summary>
	/// Seconds after the first Update before the AI starts roaming; until then Update returns
	/// early.
	/// </summary>
	protected float aiStartUpTimer = 0.2f;

    bool useAITimer;
    float aiTimeLeft;

	public AttackType aiAttackType = AttackType.Physical;
	public AttackEffect[] aiAttackEffects = new AttackEffect[0];

    public override void Awake() {
        base.Awake();

		dropItems = true;

		// Navigator and animator come from child objects and are used without null checks, so both
		// must exist under this character.
		navigator = GetComponentInChildren<AINavigator>();
		animator = GetComponentInChildren<GameCharacterAnimator>();
    }

    /// <summary>
    /// Reactivates the objects hidden by EnterDead, so a pooled or re-enabled character shows them
    /// again.
    /// </summary>
    void OnEnable() {
        for(int i=0; i<deathObjRemove.Length; i++) {
			deathObjRemove[i].SetActive(true);
		}
    }

    public override void Start() {
        base.Start();

		// Runs after Awake has found the navigator and passes it this character's move speed,
		// attack range and sight mask.
		navigator.SetUp(MoveSpeed, attackRange, losLayerMask);
    }

    public override void Update() {
        base.Update();


        // Outside Game or SuddenDeath in a tournament, or outside Game in a gauntlet, the AI is
        // forced to Idle with navigation stopped, and the rest of the frame is skipped.
        if(TournamentController.instance != null && TournamentController.instance.gameState != TournamentController.GameState.Game && TournamentController.instance.gameState != TournamentController.GameState.SuddenDeath) {
            if(AIState != State.Idle && alive){
                AIState = State.Idle;
                navigator.StopNavigator();
            }

            return;
        }
		else if(GauntletController.instance != null && GauntletController.instance.gameState != GauntletController.GameState.Game) {
            if(AIState != State.Idle && alive){
                AIState = State.Idle;
                navigator.StopNavigator();
            }
			
			return;
		}

        // The start-up countdown ends by switching to Roam. That assignment runs on the frame it
        // reaches zero, so state updates begin that same frame.
        if(aiStartUpTimer > 0f) {
			aiStartUpTimer -= Time.deltaTime;
			if(aiStartUpTimer <= 0f) {
				AIState = State.Roam;
			}
			else {
				return;
			}
		}
		
		UpdateState();
        
        //Debugger
        if(hasFollowMaster){
            curDistance = Vector3.Distance(transform.position, followMasterPosTrans.position);
        }
		
		// Aggro and timers only tick while alive, so a dead AI only runs UpdateDead.
		if(alive) {
			LineOfSight();
			UpdateAggro();
			AttackCoolDownUpdate();

            UpdateAITimer();
		}
    }
    
	/// <summary>
	/// A hit on a dead AI reports true without reaching base. A hit while idle wakes the AI into
	/// Roam before base handling.
	/// </summary>
	public override bool OnHit(EntityDamageType entityDamageType, Transform attackTransform, int damage, AttackType attackType, AttackBase attackBase, AttackEffect[] attackEffects = null) {
        if(!alive) {
            return true;
        }

        if(AIState == State.Idle) {
            AIState = State.Roam;
        }

        return base.OnHit(entityDamageType, attackTransform, damage, attackType, attackBase, attackEffects);
    }

    public override void DealDamage(int _damage, GameCharacter attackerChar, Vector3 damageFromPos) {

        if(!alive) {
            return;
        }

        base.DealDamage(_damage, attackerChar, damageFromPos);
		
        if(attackerChar != null && attackerChar.gameObject != null) {
            // Damage dealt becomes aggro of the same amount, so a 25-damage first hit creates an
            // entry scored 25 that later additions or decay clamp into 0..10.
            GenerateAggro(attackerChar.gameObject, _damage);
		}
    }
    
    public override void OnDead(GameCharacter _killedByGameChar = null) {
        base.OnDead(_killedByGameChar);

        // Switching to Dead runs EnterDead, which stops navigation, hides death objects and turns
        // the body into a corpse.
        AIState = State.Dead;

        // A carried quest object is detached and shown in place of any item drop.
        if(questObjTrans != null) {
			questObjTrans.parent = null;
			questObjTrans.gameObject.SetActive(true);
			questObjTrans = null;
		}
		else if(ItemDropController.instance != null && CharacterType == GameCharacter.GameCharacterType.Monster) {
			// Items drop only when a tournament or gauntlet is in its Game state and dropItems is
			// set. A follower whose master passed dropItems false therefore drops nothing.
			if(!(((TournamentController.instance != null && TournamentController.instance.gameState == TournamentController.GameState.Game) || (GauntletController.instance != null && GauntletController.instance.gameState == GauntletController.GameState.Game)) && dropItems)) {
				return;
			}
			
			int monsterTier = (int)GetComponent<Monster>().monsterTier;
			int dropRateIncr = 0;
			
			if(_killedByGameChar != null) {
				// The killer's drop-rate bonus is forwarded. When the timer expires, OnDead gets
				// null, so no bonus is applied.
				dropRateIncr = _killedByGameChar.DropRateIncrease;
			}

			ItemDropController.instance.MonsterDrop(monsterTier, transform.position, dropRateIncr);
		}
    }
    
    public override void OnExperience(GameCharacter _gameCharKilled) {
        // Both branches forward to the master's GameCharacter and require followMasterTrans to be
        // set whenever either flag is on. This AI's own death uses thisExperienceToMaster, while
        // other kills use experienceToMaster.
        if(_gameCharKilled == this && thisExperienceToMaster) {
			followMasterTrans.GetComponent<GameCharacter>().OnExperience(_gameCharKilled);
		}

        if(_gameCharKilled != this && experienceToMaster) {
			followMasterTrans.GetComponent<GameCharacter>().OnExperience(_gameCharKilled);
		}
    }

    public override void OnStun(float stunDuration) {
        if(!alive) {
            return;
        }

        base.OnStun(stunDuration);

        // Only the first stun records the state to return to, so stacking stuns keeps the original
        // state rather than Stun.
        if(AIState != State.Stun) {
            prevStunState = currentAIState;
            AIState = State.Stun;
            navigator.StopNavigator();
            animator.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
        }
    }

    public override void OnStunComplete() {
        base.OnStunComplete();

        curStunDuration = 0f;

        if(AIState != State.Dead) {
            curAggroTarget = null;

            // Aggro target was just cleared, so combat states cannot resume and fall back to Idle
            // instead.
            if(prevStunState == State.Attack || prevStunState == State.Pursue || prevStunState == State.StepBack) {
				prevStunState = State.Idle;
			}
            AIState = prevStunState;
        }
    }

    /// Simplified AI time left
    public void SetAITimer(float timer){
        // Once set, the countdown runs each living frame in UpdateAITimer and kills the AI with no
        // killer when it drops below zero.
        useAITimer = true;
        aiTimeLeft = timer;
    }

    private void UpdateAITimer(){
        if(useAITimer){
            aiTimeLeft -= Time.deltaTime;
            if(aiTimeLeft < 0f){
                useAITimer = false;
                OnDead(null);
            }
        }
    }

    //Debugger
    public float curDistance;


    //Follow Master
    public void SetFollowMaster(GameCharacter _followCharacter, bool _expToMaster = false, bool _dropItems = true, bool _thisExpToMaster = false) {
        // A previous master is released first so its saved team id is restored before the new one
        // is saved.
        if(hasFollowMaster) {
			UnfollowMaster();
		}

        this.hasFollowMaster = true;
		this.dropItems = _dropItems;
		this.experienceToMaster = _expToMaster;
		this.thisExperienceToMaster = _thisExpToMaster;

        followMasterGChar = _followCharacter;
        followMasterTrans = _followCharacter.transform;
        followMasterPosTrans = _followCharacter.characterCenterTransform;

        // The AI adopts the master's team; the old id is kept for UnfollowMaster.
        prevFollowTeamId = TeamId;
        TeamId = _followCharacter.TeamId;

		if(_followCharacter.CharacterType == GameCharacter.GameCharacterType.Player) {
			navigator.canNavInTeamZone = true;
		}

        // Aggro is cleared because former enemies may now be teammates.
        ResetAggro();
    }

    public void UnfollowMaster() {

        if(hasFollowMaster) {
			hasFollowMaster = false;
			this.dropItems = true;
			this.experienceToMaster = false;
			this.thisExperienceToMaster = false;

            // Restores the team id saved when following began and clears aggro again for the same
            // reason.
            TeamId = prevFollowTeamId;
            followMasterTrans = null;

			navigator.canNavInTeamZone = false;

            ResetAggro();
        }
    }


    /// <summary>
    /// The countdown is reset to zero rather than a rate, so facing is recomputed on every call. It
    /// looks toward the navigator's look-at point while moving, and toward the target in Attack, or
    /// in Pursue within 40 units.
    /// </summary>
    private void CalculateAIFacing() {
        curFacingTickRate -= Time.deltaTime;
		if(curFacingTickRate <= 0f) {
			curFacingTickRate = 0f;
            Vector3 lookAtCalclatePos = Vector3.zero;
            if(navigator.navigateActive) {
                lookAtCalclatePos = navigator.currentLookAtPos;
            }
			
            if(
                (AIState == State.Attack && curAggroTarget != null && curAggroTarget.targetObj != null) 
                ||
                (AIState == State.Pursue && curAggroTarget != null && curAggroTarget.targetObj != null && Vector3.Distance(transform.position, curAggroTarget.targetObj.transform.position) < 40f)
            ) {

                GameCharacter gameCharacter = curAggroTarget.targetObj.GetComponent<GameCharacter>();
                if(gameCharacter != null) {
                    // Feet are preferred over center so the facing angle is taken from ground
                    // level when available.
                    if(gameCharacter.characterFeetTransform != null) {
						lookAtCalclatePos = gameCharacter.characterFeetTransform.position;
					}
					else {
						lookAtCalclatePos = gameCharacter.characterCenterTransform.position;
					}
                }
				else {
	                lookAtCalclatePos = curAggroTarget.targetObj.transform.position;
				}
            }
			
			// Distance between the previous and new 2D unit directions, from 0 for no turn to 2
			// for a full reversal.
			lookAtPoDiff = Vector2.Distance(lookAtDir.normalized, (Vector2)(lookAtCalclatePos - navigator.transform.position).normalized);
			lookAtDir = (Vector2)(lookAtCalclatePos - navigator.transform.position).normalized;
			lookAtPo = (Vector2)lookAtCalclatePos.normalized;

			FacingDirection = DirectionHelper.CalculateDirection(lookAtCalclatePos - navigator.transform.position);
		}
    }

    /// <summary>
    /// Setting the facing also pushes it to the animator so the sprite direction matches.
    /// </summary>
    public override Direction FacingDirection {
        get {
            return base.FacingDirection;
        }
        set {
            base.FacingDirection = value;
            animator.animationDirection = value;
        }
    }

    void LineOfSight() {
		curLineOfSightTickRate -= Time.deltaTime;
		if(curLineOfSightTickRate <= 0f) {
			curLineOfSightTickRate = lineOfSightTickRate;
			
			GameObject[] enemies = GameCharacterAtlas.instance.GetActiveEnemyTeamObjects(TeamId);

            //FreeForAll
            if(TeamId == -1){
                List<GameObject> freeForAllCheckList = new List<GameObject>(enemies);
                if(freeForAllCheckList.Contains(gameObject)) {
                    freeForAllCheckList.Remove(gameObject);
                }
                enemies = freeForAllCheckList.ToArray();
            }
			
			enemies = SortByDistance(enemies, characterCenterTransform.position);
			
			for(int i=0; i<enemies.Length; i++) {
				// Every visible enemy, not only the nearest, gets 2 aggro per scan. With a 0.5
				// second scan and 1 point of decay per second, a visible target nets about +3 per
				// second until it reaches the cap of 10.
				if(enemies[i] != gameObject && InLineOfSight(characterCenterTransform.position, enemies[i], losLayerMask, true)) {
					GenerateAggro(enemies[i], 2);
				}
			}
		}
    }

    void GenerateAggro(GameObject targetObj, int amount) {
        //Check to see if the enemy object is still alive
		GameCharacter targetCharacter = targetObj.GetComponent<GameCharacter>();
		
		// Dead or inactive targets gain no aggro and create no entry.
		if(!targetCharacter.alive || !targetCharacter.gameActive) {
			return;
		}
		
		Aggro targetAggro = null;
		
		for(int i=0; i<enemyAggro.Count; i++) {
			if(enemyAggro[i].targetObj == targetObj){
				targetAggro = enemyAggro[i];
				break;
			}
		}
		
		if(targetAggro == null) {
			Aggro newAggro = new Aggro();
			newAggro.score = amount;
			newAggro.targetObj = targetObj;
			enemyAggro.Add(newAggro);
		}
		else {
			//Add more to the score if already exist
			targetAggro.score = Mathf.Clamp(targetAggro.score += amount, 0, 10);
		}
		
		// Target selection reruns on every aggro change, so a new target can be picked
		// immediately.
		CheckAggroTarget();
    }

    /// <summary>
    /// Drops entries with destroyed or dead targets, then walks the rest from highest score down.
    /// The first hostile entry becomes the target when none is set; otherwise the AI switches only
    /// to an entry scoring strictly higher. With a team id of -1 any entry counts as hostile.
    /// </summary>
    void CheckAggroTarget() {
		bool newTargetFound = false;
		
		//Check to see if the object is dead or not, then clears it from enemyAggro
		enemyAggro.RemoveAll(obj => obj.targetObj == null);
		enemyAggro.RemoveAll(obj => !obj.targetObj.GetComponent<GameCharacter>().alive);
		
		List<Aggro> sortedList = SortByDescScore(enemyAggro);
		
		List<Aggro> markRemoveScores = new List<Aggro>();
		
		for(int i=0; i<sortedList.Count; i++) {
            
			if(sortedList[i].targetObj.GetComponent<GameCharacter>().alive) { 
                if((TeamId == -1) || (TeamId != -1 && sortedList[i].targetObj.GetComponent<GameCharacter>().TeamId != TeamId)) {
                    if(curAggroTarget == null) {
                        curAggroTarget = sortedList[i];
                        newTargetFound = true;
                        break;
                    }
                    else if(curAggroTarget.score < sortedList[i].score){
                        curAggroTarget = sortedList[i];
                        newTargetFound = true;
                        break;
                    }
                    else {
                        continue;
                    }
                }
            }

            //Check if character in enemy aggro list is ally
            markRemoveScores.Add(sortedList[i]);
		}
		
		for(int i=0; i<markRemoveScores.Count; i++) {
			int j = 0;
			while(i < sortedList.Count) {
				if(sortedList[j] == markRemoveScores[i]) {
					sortedList.RemoveAt(j);
					break;
				}
				j++;
			}
		}
		
		
		// A new target sends the AI into Pursue, restarting pursuit even if it was already
		// pursuing, unless forced follow is in progress.
		if(newTargetFound && !forceFollow) {
			AIState = State.Pursue;
		}
    }
    
	/// <summary>
	/// Repeated selection sort that, on each pass, takes the highest unused score. Ties keep the
	/// earlier index because only a strictly greater value replaces the pick. Example: scores
	/// [3,7,7] give indices 1, 2, 0.
	/// </summary>
	List<Aggro> SortByDescScore(List<Aggro> _aggro) {
		int[] values = new int[_aggro.Count];
		
		for(int i=0; i<values.Length; i++) {
			values[i] = _aggro[i].score;
		}
		
		List<Aggro> sortedList = new List<Aggro>();

		bool[] used = new bool[values.Length];
		
		for(int j=0; j<values.Length; j++) {
			float max = 0f;
			int index = 0;
			
			bool newMaxFound = false;
			
			for(int i=0; i<values.Length; i++) {
				if(j == 0) {
					if(values[i] > max || !newMaxFound) {
						newMaxFound = true;
						max = values[i];
						index = i;
					}
				}
				else {
					if(!used[i]) {
						if(values[i] > max || !newMaxFound) {
							newMaxFound = true;
							max = values[i];
							index = i;
						}
					}
				}
			}
			used[index] = true;
			sortedList.Add(_aggro[index]);
		}
		
		return sortedList;
	}

    /// <summary>
    /// Runs once per aggroTickRate (1 second) while any entry exists. It first drops a current
    /// target that is destroyed, dead or now a teammate and reselects. It then lowers each
    /// remaining valid entry by 1, floored at 0.
    /// </summary>
    void UpdateAggro() {
        if(enemyAggro.Count > 0) {
			curAggroTickRate -= Time.deltaTime;
            if(curAggroTickRate <= 0f) {
				curAggroTickRate = aggroTickRate;
				
				//Check if there is an aggro target, if its dead, then reset and and call the sorting
				if(curAggroTarget != null) {
					if(curAggroTarget.targetObj == null || !curAggroTarget.targetObj.GetComponent<GameCharacter>().alive || (TeamId != -1 && curAggroTarget.targetObj.GetComponent<GameCharacter>().TeamId == TeamId)) {
						curAggroTarget = null;
						CheckAggroTarget();
					}
				}
				
                //Loop through the enemies
				List<Aggro> markRemove = new List<Aggro>();
				
                foreach(Aggro tmpAggro in enemyAggro) {
					if(tmpAggro.targetObj == null || !tmpAggro.targetObj.GetComponent<GameCharacter>().alive || (TeamId != -1 && tmpAggro.targetObj.GetComponent<GameCharacter>().TeamId == TeamId)) {
						markRemove.Add(tmpAggro);
					}
					else {
						tmpAggro.score = Mathf.Clamp(tmpAggro.score -= 1, 0, 10);
					}
                }
            }
        }
    }

    /// <summary>
    /// Resetting the tick countdown to full delays the next decay by one whole period.
    /// </summary>
    public void ResetAggro() {
        enemyAggro.Clear();
        curAggroTarget = null;
		curAggroTickRate = aggroTickRate;
    }

    protected void IdleFacingDirectionTimer() {
        idleDirTimer -= Time.deltaTime;
		if(idleDirTimer < 0f) {
			FacingDirection = DirectionHelper.RandomDirection(Direction.Null, false);
			// The integer overload of Random.Range excludes its maximum, so the next change comes
			// after 1 or 2 seconds.
			idleDirTimer = UnityEngine.Random.Range(1, 3);
		}
    }

    protected void StartNavigator() {
        //Navigator anim
        animator.SetAnimation(GameCharacterAnimator.AnimationAction.Walk, GameCharacterAnimator.AnimationType.Whole);
    }

    /// <summary>
    /// Called by the navigator when pursuit arrives. It attacks if the target is visible, with
    /// rangeAttack passed to the sight check; otherwise it steps back and retries. It returns to
    /// Idle if the target is gone, allied or dead.
    /// </summary>
    protected void PursueNavigateComplete() {
        if(curAggroTarget == null || curAggroTarget.targetObj == null) {
			AIState = State.Idle;
			return;
		}
		
		GameCharacter gameCharcter = curAggroTarget.targetObj.GetComponent<GameCharacter>();
		
        if(TeamId != -1 && gameCharcter.TeamId == TeamId) {
			AIState = State.Idle;
			return;
		}

		if(!gameCharcter.alive || !gameCharcter.gameActive) {
			AIState = State.Idle;
		}
        else if(InLineOfSight(characterCenterTransform.position, curAggroTarget.targetObj, losLayerMask, rangeAttack)) {
            AIState = State.Attack;
        }
        else {
            AIState = State.StepBack;
        }
    }

    protected void AttackCoolDownUpdate() {
        if(curAttackCoolDown > 0f) {
			curAttackCoolDown -= Time.deltaTime;
		}
    }

    protected void AttackAnimationComplete() {
        //To disable a flicker problem on deaths
        if(AIState != State.Dead) {
			animator.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);

            // Starts the post-attack pause; UpdateAttack counts it down and then calls AttackEnd.
            curAttackEndDelay = UnityEngine.Random.Range(attackEndDelay.x, attackEndDelay.y);
		}
		
		attackInAction = false;
    }

    void AttackEnd() {
        attackInAction = false;
		
		// Cooldown starts only when the attack sequence fully ends, so the next attack waits
		// attackCoolDown (0.6 seconds) after that point.
		curAttackCoolDown = attackCoolDown;
		
		//Error solving, when character is null
		if(curAggroTarget == null || curAggroTarget.targetObj == null) {
			AIState = State.Idle;
			return;
		}
		
        //To disable a flicker problem on deaths
        if(AIState != State.Dead) {
			animator.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
			// Each attack is followed by a step back, which later returns to Pursue, giving the
			// Pursue → Attack → StepBack → Pursue loop.
			AIState = State.StepBack;
		}
    }

    public virtual void OnAttack() {

        gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.Attack);
        gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.AttackExt);
		
		// Setting this before the animation locks out ordinary state changes until
		// AttackAnimationComplete runs.
		attackInAction = true;
        animator.SetAnimation(GameCharacterAnimator.AnimationAction.Attack1, GameCharacterAnimator.AnimationType.Whole, AttackAnimationComplete);
    }

	void StepBackNavigateComplete() {
		animator.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
	}

	void FollowNavigateComplete() {
		// If the master has moved beyond the stop distance by arrival, following restarts instead
		// of ending.
		if(followMasterTrans != null && Vector3.Distance(transform.position, followMasterTrans.position) > navigator.followStopDist) {
			navigator.StartFollowNavigate(followMasterTrans, false);
		}
        else {
			AIState = State.Idle;
            
            // Reaching the master ends a forced follow and clears any aggro gathered on the way.
            if(forceFollow) {
				forceFollow = false;
				ResetAggro();
			}
        }
	}

    /// <summary>
    /// Roaming ends in Idle, whose timer later starts a new roam, so an untargeted AI alternates
    /// between the two.
    /// </summary>
    void RoamNavigateComplete() {
        AIState = State.Idle;
    }


    ////////////////////////////////////////////////////////////
    //     STATE MACHINE
    ////////////////////////////////////////////////////////////

    public void EnterState(State aiState) {
        // Stun and Null have no case, so entering them runs nothing here.
        switch(aiState) {
        case State.Idle:
            EnterIdle();
            break;
        case State.Pursue: 
            EnterPursue();
            break;
        case State.Attack :
            EnterAttack();
            break;
        case State.StepBack: 
            EnterStepBack();
            break;
        case State.Cower : 
            EnterCower();
            break;
        case State.Guard :
            EnterGuard();
            break;
        case State.Follow :
            EnterFollow();
            break;
        case State.Roam :
            EnterRoam();
            break;
        case State.Dead :
            EnterDead();
            break;
        }
    }

    public void UpdateState() {
        switch(currentAIState) {
        case State.Idle:
			UpdateIdle();
            break;
        case State.Pursue: 
			UpdatePursue();
            break;
        case State.Attack :
			UpdateAttack();
            break;
        case State.StepBack: 
			UpdateStepBack();
            break;
        case State.Cower : 
			UpdateCower();
            break;
        case State.Guard :
			UpdateGuard();
            break;
        case State.Follow :
			UpdateFollow();
            break;
        case State.Roam :
			UpdateRoam();
            break;
        case State.Dead :
			UpdateDead();
            break;
        }
    }

    public void ExitState(State aiState) {
        switch(aiState) {
        case State.Idle:
            ExitIdle();
            break;
        case State.Pursue: 
            ExitPursue();
            break;
        case State.Attack :
            ExitAttack();
            break;
        case State.StepBack: 
            ExitStepBack();
            break;
        case State.Cower : 
            ExitCower();
            break;
        case State.Guard :
            ExitGuard();
            break;
        case State.Follow :
            ExitFollow();
            break;
        case State.Roam :
            ExitRoam();
            break;
        case State.Dead :
            ExitDead();
            break;
        }
    }

    //IDLE
    public void EnterIdle() {
        animator.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
		// Idle lasts a random 0.2 to 2 seconds before roaming resumes.
		curIdleRoamTimer = UnityEngine.Random.Range(0.2f, idleRoamTimer);
    }
    
    public void UpdateIdle() {
		//Check if there is a master to follow
        if(hasFollowMaster && Vector3.Distance(transform.position, followMasterTrans.position) > navigator.followStopDist * 2f) {
			AIState = State.Follow;
		}
		
		curIdleRoamTimer -= Time.deltaTime;
		if(curIdleRoamTimer <= 0f) {
			AIState = State.Roam;
		}
    }
    
    public void ExitIdle() {
    }

    public void EnterPursue() {
        // Subscribed here and removed in ExitPursue. Because the setter always pairs exit with
        // enter, the handler is never attached twice.
        navigator.OnFollowComplete += PursueNavigateComplete;

        // Requires a current target; CheckAggroTarget sets one before switching to Pursue.
        // Characters are pursued directly, and other objects are followed by transform.
        GameCharacter gameCharacter = curAggroTarget.targetObj.GetComponent<GameCharacter>();
        if(gameCharacter != null) {
            navigator.StartPursueNavigate(gameCharacter, StartNavigator);
        } else {
            navigator.StartFollowNavigate(curAggroTarget.targetObj.transform, true, StartNavigator);
        }
    }
    
    public void UpdatePursue() {
        CalculateAIFacing();

        if(curAggroTarget == null || curAggroTarget.targetObj == null) {
			AIState = State.Idle;
		}
		
        // Straying more than 140 units from the master abandons combat. The same check appears in
        // Attack and StepBack.
        if(hasFollowMaster && Vector3.Distance(transform.position, followMasterTrans.position) > forceFollowDistance) {
			ResetAggro();
			forceFollow = true;
			AIState = State.Follow;
		}
    }
    
    public void ExitPursue() {
        navigator.StopNavigator();

        navigator.OnFollowComplete -= PursueNavigateComplete;
    }
    
    public virtual void EnterAttack() {
        animator.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
		// A zero tick lets the first attack fire on the next update if the cooldown has already
		// run out.
		curAttackTickRate = 0f;
		
		curFacingTickRate = 0f;
		CalculateAIFacing();
    }
	
    public virtual void UpdateAttack() {
        //Tick Checks, for stops to look at before attack
        if(curAttackEndDelay > 0f) {
			curAttackEndDelay -= Time.deltaTime;
			if(curAttackEndDelay <= 0f) {
				AttackEnd();
			}
		}
		else {
			if(curAttackTickRate > 0f) {
				curAttackTickRate -= Time.deltaTime;
			}
			else {
				// Attacks need the tick interval and cooldown to be spent and no attack already
				// playing.
				if(curAttackTickRate <= 0f && curAttackCoolDown <= 0f && !attackInAction) {
                    OnAttack();
                }
			}
		}


        if(hasFollowMaster && Vector3.Distance(transform.position, followMasterTrans.position) > forceFollowDistance) {
			ResetAggro();
			forceFollow = true;
			AIState = State.Follow;
		}
    }
    
    public void ExitAttack() {
        // Clears the lock in case the state is left mid-animation through death or stun.
        attackInAction = false;
    }
    
    public void EnterStepBack() {
        if(curAggroTarget == null || curAggroTarget.targetObj == null) {
			AIState = State.Idle;
			return;
		}
		
		// Retreat lasts a random 0 to 0.4 seconds before pursuing again.
		curStepBacktimer = UnityEngine.Random.Range(stepBackTimer.x, stepBackTimer.y);
		navigator.SetStepBackPathScores(100000, 30000, 100000);

        navigator.OnNavigateComplete += StepBackNavigateComplete;
        // The navigator gets the vector from itself to the target as the direction to back away
        // from.
        navigator.StartStepBackNavigate(curAggroTarget.targetObj.transform.position - navigator.transform.position, StartNavigator);
    }
    
    public void UpdateStepBack() {
        CalculateAIFacing();

		curStepBacktimer -= Time.deltaTime;
		
		if(curStepBacktimer <= 0f){
			if(curAggroTarget == null || curAggroTarget.targetObj == null) {
                AIState = State.Idle;
            }
            else {
                AIState = State.Pursue;
            }
		}

        if(hasFollowMaster && Vector3.Distance(transform.position, followMasterTrans.position) > forceFollowDistance) {
			ResetAggro();
			forceFollow = true;
			AIState = State.Follow;
		}
    }
    
    public void ExitStepBack() {
        // Unlike Follow and Roam exits, Pursue and StepBack exits also stop the navigator.
        navigator.StopNavigator();

        navigator.OnNavigateComplete -= StepBackNavigateComplete;
    }
    
    public void EnterCower() {
        animator.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
    }
    
    public void UpdateCower() {
        
    }
    
    public void ExitCower() {
        
    }
    
    public void EnterGuard() {
        animator.SetAnimation(GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole);
    }
    
    public void UpdateGuard() {
        
    }
    
    public void ExitGuard() {
        
    }

    public void EnterFollow() {
        navigator.OnFollowComplete += FollowNavigateComplete;

        // Path scores are randomized before each follow, presumably so followers do not take
        // identical routes.
        navigator.RandomPathScores(45000, 30000);
        navigator.StartFollowNavigate(followMasterTrans, false, StartNavigator);
    }
    
    public void UpdateFollow() {
        CalculateAIFacing();
    }
    
    public void ExitFollow() {
        navigator.OnFollowComplete -= FollowNavigateComplete;
    }

    public void EnterRoam() {
        // With a master, roaming centres on the master's body position, which is recorded so
        // UpdateRoam can detect movement.
        if(hasFollowMaster) {
			navigator.RandomPathScores(20000, 20000);
            navigator.StartRoamFromMaster(followMasterPosTrans, StartNavigator);
            prevMasterPos = followMasterPosTrans.position;
		}
		else {
            navigator.SetRandomPathDefault();
            navigator.StartRoamNavigate(StartNavigator);
		}

        navigator.OnNavigateComplete += RoamNavigateComplete;
    }
    
    public void UpdateRoam() {
        CalculateAIFacing();

        //Master moved, follow
        if(hasFollowMaster && Vector3.Distance(prevMasterPos, followMasterPosTrans.position) > 0.5f/*halfcell*/) {
			AIState = State.Follow;
		}
    }
    
    public void ExitRoam() {
        navigator.OnNavigateComplete -= RoamNavigateComplete;
    }
    
    public virtual void EnterDead() {
        animator.SetAnimation(GameCharacterAnimator.AnimationAction.Death, GameCharacterAnimator.AnimationType.Whole);
		
        navigator.StopNavigator();

        // Stops all follow checks. followMasterTrans is left set, so experience forwarding can
        // still reach the master.
        hasFollowMaster = false;
		
        for(int i=0; i<deathObjRemove.Length; i++) {
			deathObjRemove[i].SetActive(false);
		}

		SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		for(int i=0; i<spriteRenderers.Length; i++) {
			spriteRenderers[i].sortingLayerName = "Feature";
		}

        // The corpse becomes a solid collider with its Y offset zeroed; the old offset is saved
        // for ExitDead.
        Collider2D col = GetComponent<Collider2D>();
        col.isTrigger = false;
        colOffset = col.offset;
        col.offset = new Vector2(col.offset.x, 0f);	//Offset in the Y axis

        gameObject.layer = 17;
    }
    
    public void UpdateDead() {
        //Destroy the corpse after 10 seconds
        if(MenuController.instance != null) {
			corpseTimer -= Time.deltaTime;
			if(corpseTimer <= 0f) {
				Destroy(gameObject);
			}
		}
    }
    
    public void ExitDead() {
        // Reverses EnterDead's collider and layer changes.
        Collider2D col = GetComponent<Collider2D>();
        col.isTrigger = transform ? true : false;
        col.offset = colOffset;
        
        //Reset the layer
		gameObject.layer = 23;
    }
}
