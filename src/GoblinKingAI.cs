/*
 * Runs a boss character as a state machine (idle, step back, roam, fart, horny, stun, dead) on top
 * of GameCharacter's combat and update logic. Every assignment to AIState calls the old state's
 * Exit handler and then the new state's Enter handler. Update ticks the current state only while
 * the gauntlet is in its game state. Hits push the boss into stepping back or, off cooldown and on
 * a 25% roll, into a fleeing fart cloud. A separate countdown periodically triggers the horny
 * state, which opens the arena gates and spawns minions.
 */
using UnityEngine;
using System.Collections;

public class GoblinKingAI : GameCharacter
{
	// State machine
	public enum State
	{
		Null,
		Idle,
		StepBack,
		Roam,
		Fart,
		Horny,
		Dead,
		Stun
	}
	private State currentAIState;

	public GameObject championTagPrefab;
	
	// Properties
	State AIState 
	{
		get{ return currentAIState; }
		// Once the state is Dead, every later assignment is ignored, so death is final. Assigning
		// the current state again still runs its Exit and Enter handlers and restarts it.
		set
		{
			if( currentAIState != State.Dead )
			{
				ExitState( currentAIState );
				currentAIState = value;
				EnterState( currentAIState );
			}
		}
	}
	
	// Idle timer
	private Vector2 idleTimer = new Vector2( 1f, 3f );
	
	// Monster
	private AINavigator navigator;
	private GameCharacterAnimator animator;
	public LayerMask losLayerMask;
	private bool inCombat = false;
	private float curIdleTimer = 0;
	
	// Fart
	public LayerMask fartLayerMask;
	public GameObject fartAttackObj;
	private Vector2 randomFartDirection = Vector2.zero;
	/// <summary>
	/// Both bounds are 2, so every fart lasts exactly 2 seconds: 1.5 seconds of running and then
	/// 0.5 seconds standing still.
	/// </summary>
	private Vector2 randomFartDuration = new Vector2( 2f, 2f );
	private float fartMoveSpeed = 80f;
	private float fartDuration = 0f;
	/// <summary>
	/// Starts at 6, so no fart can trigger until six seconds of game-state updates have passed.
	/// EnterFart sets it back to 6 each time.
	/// </summary>
	private float fartCooldown = 6f;
	private Vector2 fartCloudTimerRange = new Vector2( 7f, 10f );
	
	// Horny
	private float curHornDuration = 0f;
	private Vector2 randomHornDuration = new Vector2( 16f, 21f );
	/// <summary>
	/// Both arrays stay empty until the first horny state, when EnterHorny fills them from the
	/// scene once and then reuses them.
	/// </summary>
	private GoblinKingAISpawn[] aiSpawns = new GoblinKingAISpawn[ 0 ];
	private GoblinKingGates[] aiGates = new GoblinKingGates[ 0 ];
    public AudioClip fxGateOpen;
    public AudioClip fxGateClose;
	
	// Step back
	private Transform curStepBackTarget;
	private Vector2 stepBackTimer = new Vector2( 3f, 5f );
	private float curStepBacktimer;
	
	private Rigidbody2D rigid;
	
	// Stun
	private State prevStunState = State.Idle;

	#region Main

	public override void Awake()
	{
		base.Awake();
		
		navigator = GetComponentInChildren<AINavigator>();
		animator = GetComponentInChildren<GameCharacterAnimator>();
		rigid = GetComponent<Rigidbody2D>();
		
		FacingDirection = Direction.South;
	}

	public override void Start () 
	{
		base.Start();

		GameObject tag = Instantiate( championTagPrefab, Vector3.zero, Quaternion.identity );
		tag.GetComponent<ChampionTag>().Initiate( this );

		// Adds itself to the atlas list so that enemy-team queries include the boss.
		GameCharacterAtlas.instance.activeMonsters.Add( gameObject );
        	
		navigator.SetUp( MoveSpeed, 20f, losLayerMask );
		navigator.SetStepBackPathScores( 90000, 40000, 10000 );
		// currentAIState starts as Null, which has no Exit case, so this only runs EnterIdle.
		AIState = State.Idle;
	}
	
	public override void Update() 
	{
		// If we are in game mode, perform at 100%
		if( GauntletController.instance != null
			&& GauntletController.instance.gameState != GauntletController.GameState.Game )
		{
			// If we were not idle before, set to idle, then do not perform character updates
			if( AIState != State.Idle && alive )
			{
				// Outside the game state the boss is forced to idle and its navigator is halted,
				// once per change.
				AIState = State.Idle;
				navigator.StopNavigator();
			}
			// Returning here skips base.Update, the state tick, the fart cooldown and the horn
			// timer, so all of them freeze until play resumes.
			return;
		}
		else if( GauntletController.instance != null )
		{
			// On the first game-state frame the boss enters combat and schedules its first horny
			// state 6 seconds later.
			if( GauntletController.instance.gameState == GauntletController.GameState.Game
				&& inCombat == false )
			{
				inCombat = true;
				curHornDuration = 6f;
			}
		}
		
		if( fartCooldown > 0f )
			fartCooldown -= Time.deltaTime;
		
		base.Update();
		
		// Update the AI state machine
		UpdateState();

		// The horn countdown runs only while alive, so a dead boss never re-enters Horny.
		if( alive )
			HornTimerUpdate();
	}
	
	
	
	public override bool OnHit( GameCharacter attackerGameChar, int damage, AttackType attackType, AttackBase attackBase, AttackEffect[] attackEffects = null )
	{
		// While Horny, hits deal damage but trigger neither fleeing nor stepping back.
		if( AIState == State.Horny )
			return base.OnHit( attackerGameChar, damage, attackType, attackBase, attackEffects );
		
		// Set to combat mode on first hit
		if( inCombat == false )
		{
			inCombat = true;
			// A first hit outside the game-state path arms the horn timer for 16 to 21 seconds.
			curHornDuration = Random.Range( randomHornDuration.x, randomHornDuration.y );
		}
		
		// Try to fart on player
		if( AIState != State.Fart && fartCooldown <= 0f )
		{
			// The integer range yields 1 to 100, so values up to 25 give a 25% chance.
			int rng = Random.Range( 1, 101 );
			if( rng <= 25 )
			{
				curStepBackTarget = attackerGameChar.transform;
				AIState = State.Fart;
				// Returns early so that the step-back branch below cannot override the new Fart
				// state.
				return base.OnHit( attackerGameChar, damage, attackType, attackBase, attackEffects );
			}
		}
		
		// Later hits during a step back or a fart do not restart it, so a steady stream of damage
		// cannot lock the boss in place.
		if( AIState != State.StepBack && AIState != State.Fart )
		{
			curStepBackTarget = attackerGameChar.transform;
			AIState = State.StepBack;
		}
	
		return base.OnHit( attackerGameChar, damage, attackType, attackBase, attackEffects );
	}
	
	public override void OnDead( GameCharacter _killedByGameChar = null )
	{
		base.OnDead( _killedByGameChar );
		
		// The setter still accepts this assignment because the current state is not yet Dead.
		AIState = State.Dead;

		StartCoroutine( OpenPortal() );
	}

	IEnumerator OpenPortal()
	{
		yield return new WaitForSeconds( 1 );

		// The boss portal is activated one second after death.
		FindObjectOfType<DungeonBossPortal>().SetPortalActive( true );
	}

	public override void OnStun( float stunDuration )
	{
		// Horny is immune to stun
        if (AIState == State.Horny)
		{
			return;
		}

		base.OnStun( stunDuration );
		
		// Repeated stuns keep the state recorded by the first stun, so recovery never returns to
		// Stun.
		if( AIState != State.Stun )
		{
			prevStunState = AIState;
			AIState = State.Stun;
		}
	}
	
	public override void OnStunComplete()
	{
        if (AIState == State.Horny)
		{
			return;
		}

		base.OnStunComplete();
		
		if( AIState != State.Dead )
		{
			// Fart is replaced by Roam, because re-entering Fart would spawn another cloud and
			// reset the cooldown.
			if( prevStunState == State.Fart )
				prevStunState = State.Roam;
			AIState = prevStunState;
		}
	}
	
	
	#endregion
	
	
	#region State Machine

	public void EnterState( State aiState )
	{
		// Null has no case, so entering or leaving it does nothing.
		switch( aiState )
		{
		case State.Idle:		EnterIdle();		break;
		case State.StepBack:	EnterStepBack(); 	break;
		case State.Roam:		EnterRoam();		break;
		case State.Fart: 		EnterFart(); 		break;
		case State.Horny:		EnterHorny();		break;
		case State.Stun:		EnterStun();		break;
		case State.Dead:		EnterDead();		break;
		}
	}

	public void UpdateState()
	{
		switch( currentAIState )
		{
		case State.Idle:		UpdateIdle();		break;
		case State.StepBack:	UpdateStepBack();	break;
		case State.Roam:		UpdateRoam();		break;
		case State.Fart: 		UpdateFart(); 		break;
		case State.Horny:		UpdateHorny();		break;
		case State.Stun:		UpdateStun();		break;
		case State.Dead:		UpdateDead();		break;
		}
	}

	public void ExitState( State aiState )
	{
		switch( aiState )
		{
		case State.Idle:		ExitIdle();			break;
		case State.StepBack:	ExitStepBack();		break;
		case State.Roam:		ExitRoam();			break;
		case State.Fart: 		ExitFart(); 		break;
		case State.Horny:		ExitHorny();		break;
		case State.Stun:		ExitStun();			break;
		case State.Dead:		ExitDead();			break;
		}
	}
	#endregion

	
	#region Idle
	
	private void EnterIdle()
	{
		animator.SetAnimation( GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole );
		// Waits 1 to 3 seconds before roaming again.
		curIdleTimer = Random.Range( idleTimer.x, idleTimer.y );
	}
	
	private void UpdateIdle()
	{
		// The countdown runs only in combat, so before play starts or the first hit lands the boss
		// stays idle.
		if( inCombat )
		{
			if( curIdleTimer > 0f )
			{
				curIdleTimer -= Time.deltaTime;
				if( curIdleTimer <= 0f )
				{
					AIState = State.Roam;
				}
			}
		}
		
	}
	
	private void ExitIdle()
	{
	}
	
	#endregion
	
	
	
	#region StepBack
	
	private void EnterStepBack()
	{
		animator.SetAnimation( GameCharacterAnimator.AnimationAction.Walk, GameCharacterAnimator.AnimationType.Whole );
		
		curStepBacktimer = Random.Range( stepBackTimer.x, stepBackTimer.y );
		
		// The handler is subscribed here and removed in ExitStepBack, so an arrival reported later
		// does not fire in another state.
		navigator.OnNavigateComplete += StepBackNavigateComplete;
        // Passes the vector pointing from the attacker to the boss, so the step back moves away
        // from the attacker.
        navigator.StartStepBackNavigate(transform.position - curStepBackTarget.position);
	}
	
	private void UpdateStepBack()
	{
		curStepBacktimer -= Time.deltaTime;
		if( curStepBacktimer <= 0f )
		{
		}
	}
	
	private void ExitStepBack()
	{
		// Without this removal, the handler would stay attached and set Idle on navigations
		// started by other states.
		navigator.OnNavigateComplete -= StepBackNavigateComplete;
	}
	
	private void StepBackNavigateComplete()
	{
		AIState = State.Idle;
	}
	#endregion	
	
	
	#region Roam
	
	private void EnterRoam()
	{
		animator.SetAnimation( GameCharacterAnimator.AnimationAction.Walk, GameCharacterAnimator.AnimationType.Whole );
		// Roam follows the same subscribe-on-enter, remove-on-exit pairing as step back.
		navigator.OnNavigateComplete += RoamNavigateComplete;
		navigator.StartRoamNavigate();
	}
	
	private void UpdateRoam()
	{
	}
	
	private void ExitRoam()
	{
		navigator.OnNavigateComplete -= RoamNavigateComplete;
	}
	
	private void RoamNavigateComplete()
	{
		AIState = State.Idle;
	}
	#endregion
	
	
	#region Fart
	
	private void EnterFart()
	{
		if( CameraShake.instance != null )
			CameraShake.instance.ShakeCamera( 1f );
		animator.SetAnimation( GameCharacterAnimator.AnimationAction.Ability2, GameCharacterAnimator.AnimationType.Whole );
		navigator.StopNavigator();
		gameCharacterAudio.PlayAudio( GameCharacterAudio.Clip.Ability1 );
		
		// The cloud spawns where the boss stands, on its team, lasts a random 7 to 10 seconds, and
		// gets the value 20.
		GameObject fart = Instantiate( fartAttackObj, transform.position, Quaternion.identity );
		fart.GetComponent<FartCloudAttack>().Initiate( this, TeamId, Random.Range( fartCloudTimerRange.x, fartCloudTimerRange.y ), 
			20 );
		
		// Set fart direction away from player attacker
		randomFartDirection = ( transform.position - curStepBackTarget.position ).normalized;
		

		
		fartDuration = Random.Range( randomFartDuration.x, randomFartDuration.y );
		fartCooldown = 6f;
		
	}
	
	private void UpdateFart()
	{
		fartDuration -= Time.deltaTime;
		// Moves only while more than 0.5 seconds remain. Between 0.5 and 0 the boss stands still,
		// and at 0 or below it returns to Idle.
		if( fartDuration > 0.5f )
		{
			// Raycast check for walls, find direction to move and run towards
			RaycastHit2D[] hit = Physics2D.RaycastAll( (Vector2) characterCenterTransform.position, randomFartDirection, 18f, fartLayerMask );
            for (int i = 0; i < hit.Length; i++)
			{
				// Ignores colliders parented to this boss. The first other hit within 18 units
				// flips the direction, at most once per frame.
				if( hit[ i ].collider != null && hit[ i ].collider.transform.parent != transform )
				{
					Debug.Log( "colHit: " + hit[ i ].collider.transform.name, hit[ i ].collider.transform.gameObject );
					
					randomFartDirection = -randomFartDirection;
					break;
				}
			}

			// Fart unmanned
			Vector3 moveToPos = transform.position + ( (Vector3) randomFartDirection * Time.deltaTime * fartMoveSpeed );

			// Moves 80 units per second through the rigidbody, for example about 1.33 units per
			// frame at 60 frames per second.
			rigid.MovePosition( moveToPos );
		}
		else if( fartDuration <= 0 )
		{
			AIState = State.Idle;
		}
	}
	
	private void ExitFart()
	{
	}
	
	#endregion
	
	
	#region Horny
	
	private void EnterHorny()
	{
		// Stop navigator
		animator.SetAnimation( GameCharacterAnimator.AnimationAction.Ability1, GameCharacterAnimator.AnimationType.Whole );
		navigator.StopNavigator();
		
		// Find all spawns and open all gates
		if( aiSpawns.Length == 0 )
			aiSpawns = GameObject.FindObjectsOfType<GoblinKingAISpawn>();
		if( aiGates.Length == 0 )
			aiGates = GameObject.FindObjectsOfType<GoblinKingGates>();
		// Spawn AI.
		StartCoroutine( SpawnAI() );
	}
	
	IEnumerator SpawnAI()
	{
		yield return new WaitForSeconds( 0.5f );
		
		if( CameraShake.instance != null )
			CameraShake.instance.ShakeCamera( 1.6f );
		
		gameCharacterAudio.PlayAudio( GameCharacterAudio.Clip.Ability3 );
		
		// The integer range gives 3 to 5, plus one per player, so 2 players give 5 to 7 minions.
		int rng = Random.Range( 3, 6 ) + ApplicationData.CurrentGameData.PlayerGameData.Length;
		
		yield return new WaitForSeconds( 1.5f );
		AudioSourceManager.instance.PlayAudio( fxGateOpen, AudioSourceManager.MixerType.FX );
		for( int i=0; i<aiGates.Length; i++ )
			aiGates[ i ].OpenDoor();
		
		yield return new WaitForSeconds( 0.5f );
		// Leaves Horny before the minions appear. ExitHorny then re-arms the horn timer, so the
		// next countdown runs while spawning continues.
		AIState = State.Idle;
		
		gameCharacterAudio.PlayAudio( GameCharacterAudio.Clip.Ability2 );
		for( int i=0; i<rng; i++ )
		{
			// Each minion uses a randomly chosen spawn point and joins the boss's team, 0.3
			// seconds apart.
			aiSpawns[ Random.Range( 0, aiSpawns.Length ) ].Spawn( TeamId );
			yield return new WaitForSeconds( 0.3f );
		}
		
		yield return new WaitForSeconds( 1f );
		// The gates close one second after the last minion spawns.
		AudioSourceManager.instance.PlayAudio( fxGateClose, AudioSourceManager.MixerType.FX );
		for( int i=0; i<aiGates.Length; i++ )
			aiGates[ i ].CloseDoor();
	}
	
	private void UpdateHorny()
	{
	}
	
	private void ExitHorny()
	{
		// Each player shortens the next wait by one second, so 2 players give 14 to 19 seconds.
		curHornDuration = Random.Range( randomHornDuration.x, randomHornDuration.y ) - ApplicationData.CurrentGameData.PlayerGameData.Length;
	}
	
	private void HornTimerUpdate()
	{
		// Counts down only while positive, so Horny fires once per arming.
		if( curHornDuration > 0f )
		{
			curHornDuration -= Time.deltaTime;
			if( curHornDuration <= 0f )
			{
				AIState = State.Horny;
			}
		}
	}
	#endregion
	
	
	#region Dead
	
	private void EnterDead()
	{
		animator.SetAnimation( GameCharacterAnimator.AnimationAction.Death, GameCharacterAnimator.AnimationType.Whole );
	}
	
	private void UpdateDead()
	{
	}
	
	private void ExitDead()
	{
	}
	#endregion
	
	
	#region Stun
	
	private void EnterStun()
	{
		// A stunned boss halts its navigation and shows the idle animation until OnStunComplete
		// restores the previous state.
		navigator.StopNavigator();
		animator.SetAnimation( GameCharacterAnimator.AnimationAction.Idle, GameCharacterAnimator.AnimationType.Whole );
	}
	
	private void UpdateStun()
	{
	}
	
	private void ExitStun()
	{
	}
	#endregion
	
	
}
