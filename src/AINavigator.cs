/*
 * Moves an AI character toward goals, either along paths requested from the Pathfinding library's
 * Seeker or, when pathfindingActive is false, straight at a chosen point. Each Start method
 * records a callback, sets runNavigate and requests a path; OnPathComplete stores the result,
 * raises the penalty of its nodes and sets navigateActive, after which Navigate advances through
 * waypoints each frame and moves the parent's CharacterController2D. Pursue and Follow run after
 * Navigate in Update; they re-request paths toward a moving target on a timer and end navigation
 * with OnFollowComplete once the target is gone, in range or visible. The flags runNavigate,
 * navigateActive, followTarget and pursueTarget decide which of these steps act. SetUp supplies
 * dungeonData, which roaming needs when canNavInTeamZone is false.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// Awake reads the Seeker with GetComponent, so the attribute keeps that lookup from failing.
/// </summary>
[RequireComponent (typeof(Seeker))]
public class AINavigator : MonoBehaviour {
	public bool pathfindingActive = true;
	public delegate void NavigateComplete();
	public event NavigateComplete OnNavigateComplete;
	public delegate void FollowComplete();
	public event FollowComplete OnFollowComplete;
	/// <summary>
	/// A waypoint nearer than this to the root counts as reached; in direct mode it is also the
	/// arrival radius.
	/// </summary>
	private const float nextWaypointDistance = 9;
	[HideInInspector] public float moveSpeed;
	private GameCharacter rootCharacter;
	private AIBase aiBase;
	private Transform rootTransform;
	private Seeker seeker;
	private Path path;
	/// <summary>
	/// Index into path.vectorPath of the point being steered toward; it may briefly equal Count,
	/// which Navigate treats as past the end.
	/// </summary>
	private int currentWayPoint = 0;
	public float curDistance;
	/// <summary>
	/// currentLookAtPos is taken this many waypoints ahead, clamped to the last waypoint.
	/// </summary>
	private int lookForwardOffset = 8;
	/// <summary>
	/// Snapshots taken in Awake so SetRandomPathDefault can undo RandomPathScores.
	/// </summary>
	private int defRndPathSpread;
	private int defRndPathGScore;
	/// <summary>
	/// Roam target score is randomPathGScore plus Random.Range(0, randomPathSpread); with these
	/// values that is 30000 to 74999, since the int overload excludes its upper bound.
	/// </summary>
	private int randomPathSpread = 45000;
	private int randomPathGScore = 30000;
	/// <summary>
	/// Step-back scores; StartFollowSideStep halves both.
	/// </summary>
	private int stepBackPathSpread = 30000;
	private int stepBackPathGScore = 20000;
	private int aimStrength = 10000;
	/// <summary>
	/// OnPathComplete ignores successful results while this is false.
	/// </summary>
	[HideInInspector] public bool runNavigate;
	public bool navigateActive;
	public Vector3 currentTargetPos;
	public Vector3 currentLookAtPos;
	private CharacterController2D controller;
	[HideInInspector] public bool canNavInTeamZone;
	/// <summary>
	/// Invoked on every successful path result while runNavigate is set, including re-paths issued
	/// by Follow and Pursue; each Start method overwrites it.
	/// </summary>
	private System.Action PathFoundAction;
	//Following
	private Transform followTransform;
	private bool followTarget = false;
	private bool attackRangeFollow = false;
	/// <summary>
	/// StartFollowNavigate draws followCurStopDist between followStopMinDistance and this value.
	/// </summary>
	[HideInInspector]public float followStopDist = 40;
	private float followStopMinDistance = 15;
	private float followCurStopDist = 15;
	public float attackRangeStopDist = 20;
	/// <summary>
	/// Seconds between follow re-path requests; OnPathComplete also restores the timer to this.
	/// </summary>
	private float followTickRate = 0.6f;
	private float curFollowTickRate= 0;
	/// <summary>
	/// Countdown to the next completion check; with followCompleteTickRate at (0, 0) it is reset to
	/// 0 and goes negative the next frame, so the check runs every frame.
	/// </summary>
	private float followCompleteRate = 0;
	private Vector2 followCompleteTickRate = new Vector2(0, 0);
	//Pursue
	private GameCharacter pursueGChar;
	private bool pursueTarget = false;
	private float pursueTickRate = 1f;
	/// <summary>
	/// Nav point on the pursued character that the path currently targets.
	/// </summary>
	private Transform curNavPointTrans;

	/// <summary>
	/// Layers hit by the LocalAvoidance rays; losLayerMask is the one passed to the line-of-sight
	/// checks.
	/// </summary>
	public LayerMask laLayerMask;
	private Collider2D thisNavCollider;
	public LayerMask losLayerMask;
	/// <summary>
	/// Holds the directions last tested by LocalAvoidance, one per ray angle.
	/// </summary>
	public Vector3[] rayEndPoints;
	private DungeonData dungeonData;
	//debug
	public bool debugSetPath;
	public int debugPathGScore = 10;
	public int debugPathRange = 20;
	/// <summary>
	/// This component sits on a child object; the parent holds the controller and GameCharacter,
	/// while the collider toggled by StopNavigator is on this object.
	/// </summary>
	void Awake() {
		seeker = GetComponent<Seeker>();
		rootTransform = transform.parent;
		controller = rootTransform.GetComponent<CharacterController2D>();
		thisNavCollider = GetComponent<Collider2D>();
		rootCharacter = rootTransform.GetComponent<GameCharacter>();
		if (rootCharacter != null){
			aiBase = rootCharacter.GetComponent<AIBase>();
		}

		defRndPathSpread = randomPathSpread;
		defRndPathGScore = randomPathGScore;
	}

	void OnEnable() {
		// Subscribing here and removing in OnDisable keeps exactly one handler across enable
		// cycles.
		seeker.pathCallback += OnPathComplete;
	}
	
	void OnDisable() {
		seeker.pathCallback -= OnPathComplete;
	}

	/// <summary>
	/// Navigate moves first; Pursue and Follow may then re-path or clear navigateActive, which
	/// stops movement from the next frame.
	/// </summary>
	void Update() {
		if(debugSetPath){
			debugSetPath = false;
			RandomPathScores(debugPathGScore, debugPathRange);
		}

		Navigate();
		Pursue();
		Follow();
	}
	
	public void SetUp(float _moveSpeed, float _attackRangeStopDist, LayerMask _losLayerMask = new LayerMask())
	{
		moveSpeed = _moveSpeed;
		attackRangeStopDist = _attackRangeStopDist;
		losLayerMask = _losLayerMask;

		// dungeonData is read from the builder singleton here only.
		dungeonData = DungeonEnvironmentBuilder.instance.dungeonData;
	}
	
	public void SetStepBackPathScores(int pathGScore, int pathSpread, int aim = 10000)
	{
		stepBackPathSpread = pathSpread;
		stepBackPathGScore = pathGScore;
		aimStrength = aim;
	}

	public void RandomPathScores(int pathGScore, int pathSpread)
	{
		randomPathSpread = pathSpread;
		randomPathGScore = pathGScore;
	}

	public void SetRandomPathDefault()
	{
		randomPathSpread = defRndPathSpread;
		randomPathGScore = defRndPathGScore;
	}

	/// <summary>
	/// In pathfinding mode a RandomPath grows from the root until its score reaches the target,
	/// with its aim set from direction scaled by 10; in direct mode direction is not used and a
	/// random DirectionHelper direction scaled by stepBackPathGScore is taken instead.
	/// </summary>
	public void StartStepBackNavigate(Vector3 direction, System.Action _pathFoundAction = null)
	{
		PathFoundAction = _pathFoundAction;
		followTarget = false;
		runNavigate = true;

		if(pathfindingActive){
			// With the defaults the target is 20000 plus 0 to 29999.
			int target = stepBackPathGScore + Random.Range(0, stepBackPathSpread);
			RandomPath path = RandomPath.Construct(rootTransform.position, target);
			path.aim = direction * 10;
			path.aimStrength = aimStrength;
			seeker.StartPath(path);
		}
		else {
			Vector2 randomDir = DirectionHelper.DirectionToPoint(DirectionHelper.RandomDirection(Direction.Null, true)) * stepBackPathGScore;
			currentTargetPos = rootTransform.position + (Vector3)randomDir;
			// Keeping the character's own z makes distance checks and movement stay in its plane.
			currentTargetPos.z = rootTransform.position.z;

			navigateActive = true;
		}
	}

	/// <summary>
	/// Clears followTarget and the callback so Follow stops during the step; callers subscribe
	/// CallFollowEvent first so arriving reports follow completion.
	/// </summary>
	void StartFollowSideStep(Vector3 direction)
	{
		PathFoundAction = null;
		followTarget = false;
		runNavigate = true;
		if(pathfindingActive){
			// Halves both scores, so the defaults give 10000 plus 0 to 14999.
			int target = (int)(stepBackPathGScore*0.5f) + Random.Range(0, (int)(stepBackPathSpread*0.5f));
			RandomPath path = RandomPath.Construct(rootTransform.position, target);
			path.aim = direction * 100000;
			path.aimStrength = aimStrength;
			seeker.StartPath(path);
		}
		else {
			Vector2 randomDir = DirectionHelper.DirectionToPoint(DirectionHelper.RandomDirection(Direction.Null, true)) * stepBackPathGScore;
			currentTargetPos = rootTransform.position + (Vector3)randomDir;
			currentTargetPos.z = rootTransform.position.z;

			navigateActive = true;
		}
	}

	public void StartRoamNavigate(System.Action _pathFoundAction = null)
	{
		PathFoundAction = _pathFoundAction;
		followTarget = false;
		runNavigate = true;
		
		if(pathfindingActive){

			// A character barred from team zones that is within 30 units of any team zone center
			// heads for a random free floor node in a random active non-team zone instead of
			// roaming.
			if(!canNavInTeamZone){
				bool closerToTeam = false;
				if(dungeonData == null){
					// Without dungeonData nothing is requested.
					return;
				}
				for(int i=0; i<dungeonData.dungeonZones.Length; i++){
					if(dungeonData.IsZoneIdTeamZone(i)){
						if(Vector3.Distance(rootTransform.position, dungeonData.dungeonZones[i].GetZoneCenterPosition()) < 30){
							closerToTeam = true;
							break;
						}
					}
				}

				if(closerToTeam){
					List<int> enemyWaypointIds = new List<int>();
					for(int i=0; i<dungeonData.dungeonZones.Length; i++){
						if(!dungeonData.IsZoneIdTeamZone(i) && dungeonData.dungeonZones[i].zoneActive && NodeAvailable(dungeonData.dungeonZones[i])){
							enemyWaypointIds.Add(i);
						}
					}
					// With no candidate zone no path is requested.
					if(enemyWaypointIds.Count == 0){
						return;
					}

					int nodeId = Random.Range(0, enemyWaypointIds.Count);
					// RandomAvailableNode cannot return null here, because NodeAvailable accepted
					// the same zone.
					currentTargetPos = RandomAvailableNode(dungeonData.dungeonZones[enemyWaypointIds[nodeId]]).WorldPosition;
					currentTargetPos.z = rootTransform.position.z;

					// The return skips the random roam below.
					seeker.StartPath(rootTransform.position, currentTargetPos);
					return;
				}
			}

			int target = randomPathGScore + Random.Range(0, randomPathSpread);
			RandomPath path = RandomPath.Construct(rootTransform.position, target);
			seeker.StartPath(path);
		}
		else {
			Vector2 randomDir = DirectionHelper.DirectionToPoint(DirectionHelper.RandomDirection(Direction.Null, true)) * randomPathGScore;
			currentTargetPos = rootTransform.position + (Vector3)randomDir;
			currentTargetPos.z = rootTransform.position.z;
			navigateActive = true;
		}
	}
	
	/// <summary>
	/// In pathfinding mode the random path starts at the master's position, but the direct-mode
	/// offset is taken from this character's own root.
	/// </summary>
	public void StartRoamFromMaster(Transform masterTrans, System.Action _pathFoundAction = null)
	{
		PathFoundAction = _pathFoundAction;
		followTarget = false;
		runNavigate = true;
		
		if(pathfindingActive){
			int target = randomPathGScore + Random.Range(0, randomPathSpread);
			RandomPath path = RandomPath.Construct(masterTrans.position, target);
			seeker.StartPath(path);
		}
		else {
			Vector2 randomDir = DirectionHelper.DirectionToPoint(DirectionHelper.RandomDirection(Direction.Null, true)) * randomPathGScore;
			currentTargetPos = rootTransform.position + (Vector3)randomDir;
			currentTargetPos.z = rootTransform.position.z;
			navigateActive = true;
		}
	}
	
	public void StartPositionNavigate(Vector3 targetPosition, System.Action _pathFoundAction = null)
	{
		PathFoundAction = _pathFoundAction;
		followTarget = false;
		runNavigate = true;
		
		if(pathfindingActive){
			seeker.StartPath(rootTransform.position, targetPosition);
		}
		else {
			currentTargetPos = targetPosition;
			currentTargetPos.z = rootTransform.position.z;
			navigateActive = true;
		}
	}
	
	public void StartFollowNavigate(Transform targetTransform, bool _attackRangeFollow, System.Action _pathFoundAction = null)
	{
		PathFoundAction = _pathFoundAction;
		runNavigate = true;

		// A GameCharacter target is approached at its center transform rather than its root.
		Vector3 followPos = targetTransform.position;
		GameCharacter gChar = targetTransform.GetComponent<GameCharacter>();
		if(gChar != null){
			followPos = gChar.characterCenterTransform.position;
		}
		if(pathfindingActive){
			seeker.StartPath(rootTransform.position, followPos);
		} else {
			currentTargetPos = followPos;
			currentTargetPos.z = rootTransform.position.z;
			navigateActive = true;
		}
		// Float Random.Range, so the stop distance is anywhere from 15 to followStopDist.
		followCurStopDist = Random.Range(followStopMinDistance, followStopDist);
		followTarget = true;
		followTransform = targetTransform;
		attackRangeFollow = _attackRangeFollow;
		// The first re-path happens followTickRate seconds after this call.
		curFollowTickRate = followTickRate;
	}

	public void StartPursueNavigate(GameCharacter tarChar, System.Action _pathFoundAction)
	{
		PathFoundAction = _pathFoundAction;
		runNavigate = true;

		// Aims at a nav point on the target rather than the target itself.
		curNavPointTrans = tarChar.GetAvailableNavPoint();
		Vector3 followPos = curNavPointTrans.position;
		if(pathfindingActive){
			seeker.StartPath(rootTransform.position, followPos);
		} else {
			currentTargetPos = followPos;
			currentTargetPos.z = rootTransform.position.z;
			navigateActive = true;
		}
		pursueTarget = true;
		pursueGChar = tarChar;
	}
	
	/// <summary>
	/// Also removes the penalties of the stored path and disables this object's collider;
	/// pursueTarget is left unchanged.
	/// </summary>
	public void StopNavigator()
	{
		runNavigate = false;
		navigateActive = false;
		followTarget = false;
		currentWayPoint = 0;
		NavigatePathComplete();
		thisNavCollider.enabled = false;
		PathFoundAction = null;
	}

	/// <summary>
	/// On success the previous path's penalties are removed before the new path's nodes gain 100,
	/// so each stored path adds its penalty once. On error every navigation flag is cleared and
	/// both completion events fire.
	/// </summary>
	void OnPathComplete (Path p) {
		if (!p.error){
			if(runNavigate){
				NavigatePathComplete();
				path = p;
				AdjustPathPenality(ref path, 100);
				// The path may begin behind the character, so movement starts from the nearest
				// waypoint.
				currentWayPoint = GetFirstWayPoint(path);
				navigateActive = true;
				curFollowTickRate = followTickRate;
				if(PathFoundAction != null)
					PathFoundAction();
			}
		} else {
			runNavigate = false;
			navigateActive = false;
			followTarget = false;
			if(OnFollowComplete != null){
				OnFollowComplete();
			}
			if(OnNavigateComplete != null){
				OnNavigateComplete();
			}
		}
	}

	/// <summary>
	/// Returns the index of the waypoint nearest the root; i == 0 seeds the minimum, ties keep the
	/// earlier index, and an empty path gives 0.
	/// </summary>
	int GetFirstWayPoint(Path _path)
	{
		int curWayPoint = 0;
		float curDist = 0;
		for(int i=0; i<_path.vectorPath.Count; i++){
			Vector3 v3pos = _path.vectorPath[i];
			float distance = Vector3.Distance(rootTransform.position, v3pos);
			if(distance < curDist || i == 0){
				curWayPoint = i;
				curDist = distance;
			}
		}
		return curWayPoint;
	}

	/// <summary>
	/// Nulling path makes further calls do nothing, so penalties are never removed twice.
	/// </summary>
	public void NavigatePathComplete()
	{
		if(path != null){
			AdjustPathPenality(ref path, -100);
			path = null;
		}
	}

	void AdjustPathPenality(ref Path _path, int value)
	{
		for(int i = 0; i<_path.path.Count; i++) {
			// The result is clamped to 0..150000; a penalty of 40 lowered by 100 becomes 0, not
			// negative.
			_path.path[i].Penalty = (uint)Mathf.Clamp(_path.path[i].Penalty + value, 0, 150000);
		}
	}

	/// <summary>
	/// Casts three rays of length 8 from the root: straight, then -45 and +45 degrees. It returns
	/// the first direction whose rays hit nothing but this object's own collider, or Vector3.zero
	/// when all three are blocked.
	/// </summary>
	Vector3 LocalAvoidance(Vector3 _curDir)
	{
		float avoidanceRayDist = 8;
		Vector3 avoidanceRayOrigin = rootTransform.position;
		Vector3 avoidanceRayTarget = avoidanceRayOrigin + (_curDir * avoidanceRayDist);
		
	    float[] angles = new float[]{0, -45, 45};
	    Color[] rayColours = new Color[]{Color.cyan, Color.red, Color.blue};
	    bool lineClear = false;
	    Vector3 successfulDirection = Vector3.zero;
	    rayEndPoints = new Vector3[angles.Length];

	    for(int i = 0; i < angles.Length; i++){
	    	Vector3 endPoint = DirectionFromAngle(avoidanceRayOrigin, avoidanceRayTarget, angles[i]);
	    	rayEndPoints[i] = endPoint;
			Debug.DrawRay(avoidanceRayOrigin, endPoint * avoidanceRayDist, rayColours[i]);
			RaycastHit2D[] hits = Physics2D.RaycastAll(avoidanceRayOrigin, endPoint, avoidanceRayDist, laLayerMask);
			bool hitAnything = false;
			for(int j=0; j<hits.Length; j++){
				if(hits[j].collider != null && hits[j].collider != thisNavCollider){
					hitAnything = true;
				}
			}
		    if(!hitAnything && !lineClear){
		    	lineClear = true;
				successfulDirection = endPoint;
		    }
		}
		return successfulDirection;
	}

	/// <summary>
	/// Adds angle to the first-quadrant angle of the absolute x and y offsets, wraps the sum into
	/// 0..360, rotates the origin-to-target vector about z by it and normalizes. Target (8, 0) with
	/// angle -45 gives 0 - 45 = -45, wrapped to 315, so the result is about (0.707, -0.707).
	/// </summary>
	Vector3 DirectionFromAngle(Vector3 _originPos, Vector3 _tarPos, float angle)
	{
		float originPosXdiff = Mathf.Abs(_originPos.x - _tarPos.x);
		float originPosYdiff = Mathf.Abs(_originPos.y - _tarPos.y);
		
		float angleToTarget = Mathf.Atan2(originPosYdiff, originPosXdiff) * Mathf.Rad2Deg;
		float finalAngle = angleToTarget + angle;
		if (finalAngle < 0)
			finalAngle = 360 + finalAngle;
		else if (finalAngle > 360)
			finalAngle -= 360;
		
		Vector3 dir = _tarPos - _originPos;
		return (Quaternion.AngleAxis(finalAngle, Vector3.forward) * dir).normalized;
	}

	void Navigate()
	{
		if(navigateActive){
			if(pathfindingActive){
				if(path == null)
					return;
				int curWaypointChange = currentWayPoint;
				// Skips every consecutive waypoint within nextWaypointDistance, so several can be
				// passed in one frame.
				for(int i = currentWayPoint; i < path.vectorPath.Count; i ++) {
					Vector3 v3pos = path.vectorPath[i];
					
					curDistance = Vector3.Distance (rootTransform.position,v3pos);
					if (Vector3.Distance (rootTransform.position,v3pos) < nextWaypointDistance){
						// The clamp upper bound is Count, allowing the index one past the end to
						// signal arrival.
						curWaypointChange = Mathf.Clamp(curWaypointChange+1, 0, path.vectorPath.Count);
					} else {
						break;
					}
				}
				currentWayPoint = curWaypointChange;
				if(currentWayPoint >= path.vectorPath.Count){
					// Plain navigation finishes here; while following or pursuing, the last
					// waypoint is held until the next re-path.
					if(!followTarget && !pursueTarget){
						runNavigate = false;
						navigateActive = false;
						NavigatePathComplete();
						if(OnNavigateComplete != null){
							OnNavigateComplete();
						}
						return;
					}
					currentWayPoint = path.vectorPath.Count - 1;
				}

				// Count 20, current 15: 15 + 8 = 23 is past 19, so index 19 is used.
				int l4pos = (currentWayPoint+lookForwardOffset >= path.vectorPath.Count-1) ? path.vectorPath.Count-1 : currentWayPoint+lookForwardOffset;
				currentLookAtPos = path.vectorPath[l4pos];

				currentTargetPos = path.vectorPath[currentWayPoint];
				currentTargetPos.z = rootTransform.position.z;
			} else if(Vector3.Distance(rootTransform.position, currentTargetPos) < nextWaypointDistance && !followTarget && !pursueTarget) {
				runNavigate = false;
				navigateActive = false;
				NavigatePathComplete();
				if(OnNavigateComplete != null)
					OnNavigateComplete();
			}
			
			// Within 1.3 units no step is taken.
			if(Vector3.Distance (currentTargetPos, rootTransform.position) < 1.3f)
				return;
			Vector3 dir =  (currentTargetPos - rootTransform.position).normalized;
			// Unit direction times moveSpeed times deltaTime gives a frame-rate-independent step.
			dir *= moveSpeed * Time.deltaTime;
			controller.move(dir);
		}
	}

	void Pursue()
	{
		// The re-path timer runs only while positive. The request sets it to pursueTickRate, then
		// OnPathComplete resets it to followTickRate on success, so the next re-path comes that
		// long after each result.
		if(navigateActive && pursueTarget){
			if(curFollowTickRate > 0){
				curFollowTickRate -= Time.deltaTime;
				if(curFollowTickRate <= 0 && pursueGChar != null){
					// A nav point that is no longer available is swapped for a new one before
					// re-pathing.
					if(!pursueGChar.IsNavPointAvailable(curNavPointTrans)){
						curNavPointTrans = pursueGChar.GetAvailableNavPoint();
					}
					seeker.StartPath(rootTransform.position, curNavPointTrans.position);
					curFollowTickRate = pursueTickRate;
				}
			}

			followCompleteRate -= Time.deltaTime;
			if(followCompleteRate < 0){
				followCompleteRate = Random.Range(followCompleteTickRate.x, followCompleteTickRate.y);
				bool rangeAttack = (aiBase == null) ? false : aiBase.rangeAttack;
				bool pursueComplete = false;
				// Completion: a missing or dead target always ends the pursuit. A ranged attacker
				// ends it once it has line of sight, or otherwise side-steps when a direction is
				// given. A melee attacker ends it within attackRangeStopDist of the target's feet.
				if(pursueGChar == null || !pursueGChar.alive){
					pursueComplete = true;
				}
				else if(rangeAttack){
					Vector3 sideStepDir = Vector3.zero;
					if(RangeInLineOfSight(pursueGChar.gameObject, out sideStepDir)){
						pursueComplete = true;
					} else {
						if(sideStepDir != Vector3.zero){
							// Removing before adding keeps a single subscription when this runs
							// repeatedly.
							OnNavigateComplete -= CallFollowEvent;
							OnNavigateComplete += CallFollowEvent;
							StartFollowSideStep(sideStepDir);
						}
					}
				} else {
					if(FollowInRange(pursueGChar.characterFeetTransform)){
						pursueComplete = true;
					}
				}
				
				if(pursueComplete){
					navigateActive = false;
					pursueTarget = false;
					runNavigate = false;
					NavigatePathComplete();
					if(OnFollowComplete != null)
						OnFollowComplete();
				}
			}
		}
	}

	void Follow()
	{
		if(navigateActive && followTarget){
			if(curFollowTickRate > 0){
				curFollowTickRate -= Time.deltaTime;
				if(curFollowTickRate <= 0 && followTransform != null){
					// Only direct mode resets the timer here; in pathfinding mode OnPathComplete
					// restores it when the new path arrives.
					if(pathfindingActive){
						seeker.StartPath(rootTransform.position, followTransform.position);
					} else {
						currentLookAtPos = followTransform.position;
						currentTargetPos = followTransform.position;
						currentTargetPos.z = rootTransform.position.z;
						curFollowTickRate = followTickRate;
					}
				}
			}

			followCompleteRate -= Time.deltaTime;
			if(followCompleteRate < 0){
				followCompleteRate = Random.Range(followCompleteTickRate.x, followCompleteTickRate.y);
				bool rangeAttack = (aiBase == null) ? false : aiBase.rangeAttack;
				bool followComplete = false;
				// Same completion rules as Pursue, except melee followers must be within the
				// attack or follow stop distance chosen by attackRangeFollow and also have line of
				// sight.
				if(followTransform == null || !TargetAlive(followTransform.gameObject)){
					followComplete = true;
				} else if(rangeAttack){
					Vector3 sideStepDir = Vector3.zero;
					if(RangeInLineOfSight(followTransform.gameObject, out sideStepDir)){
						followComplete = true;
					} else {
						if(sideStepDir != Vector3.zero){
							Debug.Log("Side stepping");
							OnNavigateComplete -= CallFollowEvent;
							OnNavigateComplete += CallFollowEvent;
							StartFollowSideStep(sideStepDir);
						}
					}
				} else {
					if(FollowInRange(followTransform, attackRangeFollow)){
						if(InLineOfSight(followTransform.gameObject)){
							followComplete = true;
						}
					}
				}
				
				if(followComplete){
					navigateActive = false;
					followTarget = false;
					runNavigate = false;
					NavigatePathComplete();
					if(OnFollowComplete != null)
						OnFollowComplete();
				}
			}
		}
	}

	/// <summary>
	/// Measures from this character's center; attackRange selects attackRangeStopDist, otherwise
	/// the randomly drawn followCurStopDist.
	/// </summary>
	public bool FollowInRange(Transform targetTransform, bool attackRange = true)
	{
		Vector3 characterCenter = rootTransform.GetComponent<GameCharacter>().characterCenterTransform.position;
		float distToFollow = Vector3.Distance(characterCenter, targetTransform.position);
		if(attackRange){
			return distToFollow < attackRangeStopDist;
		} else {
			return distToFollow < followCurStopDist;
		}
	}

	/// <summary>
	/// Unsubscribes itself before raising OnFollowComplete, so it fires once per side step.
	/// </summary>
	void CallFollowEvent()
	{
		OnNavigateComplete -= CallFollowEvent;
		if(OnFollowComplete != null)
			OnFollowComplete();
	}
	
	/// <summary>
	/// Casts from this character's center when there is one; when blocked it draws the reported hit
	/// point in red and the target in green for one second.
	/// </summary>
	bool InLineOfSight(GameObject tarObj)
	{
		Vector3 origin = transform.position;
		if(rootCharacter != null){
			origin = rootCharacter.characterCenterTransform.position;
		}

		Vector3 validRay;

			bool cast = GameCharacter.InLineOfSight(origin, tarObj, losLayerMask, out validRay);
			if(!cast){
				Vector3 tarPos = tarObj.transform.position;
				GameCharacter gChar = tarObj.GetComponent<GameCharacter>();
				if(gChar != null){
					tarPos = gChar.characterCenterTransform.position;
				}
				Debug.DrawLine(origin, validRay, Color.red, 1);
				Debug.DrawLine(origin, tarPos, Color.green, 1);
			}
			return cast;

	}
	
	/// <summary>
	/// Needs two passing checks. If the plain check passes but the call with the extra true
	/// argument fails, sideStepDir is the vector from this object to the target. If the plain check
	/// fails, sideStepDir is zero and no side step happens.
	/// </summary>
	bool RangeInLineOfSight(GameObject tarObj, out Vector3 sideStepDir)
	{
		Vector3 origin = transform.position;
		if(rootCharacter != null){
			origin = rootCharacter.characterCenterTransform.position;
		}

		if(GameCharacter.InLineOfSight(origin, tarObj, losLayerMask))
		{
			Vector3 relativePoint;
			if(GameCharacter.InLineOfSight(origin, tarObj, losLayerMask, out relativePoint, true)){
				sideStepDir = Vector3.zero;
				return true;

			} else {
				Vector3 tarPos = tarObj.transform.position;
				GameCharacter gChar = tarObj.GetComponent<GameCharacter>();
				if(gChar != null){
					tarPos = gChar.characterCenterTransform.position;
				}
				Debug.DrawLine(origin, relativePoint, Color.red, 1);
				Debug.DrawLine(origin, tarPos, Color.green, 1);
				sideStepDir = tarObj.transform.position - transform.position;
			}
		} else {
			sideStepDir = Vector3.zero;
		}
		return false;
	}
	
	/// <summary>
	/// Objects without a GameCharacter count as alive, so following them ends only by range or
	/// destruction.
	/// </summary>
	bool TargetAlive(GameObject tarObj)
	{
		GameCharacter gChar = tarObj.GetComponent<GameCharacter>();
		if(gChar != null){
			return gChar.alive;
		}
		return true;
	}
	
	/// <summary>
	/// A zone qualifies when at least one node is floor with no feature; RandomAvailableNode picks
	/// uniformly among the same nodes and returns null when there are none.
	/// </summary>
	bool NodeAvailable(DungeonZone _zone)
	{
		for(int i=0; i<_zone.nodes.Length; i++){
			if(_zone.nodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.Null
			   && _zone.nodes[i].nodeType == DungeonNode.NodeType.Floor){
				return true;
			}
		}
		return false;
	}
	
	DungeonNode RandomAvailableNode(DungeonZone _zone)
	{
		List<int> newNodeIds = new List<int>();
		for(int i=0; i<_zone.nodes.Length; i++){
			if(_zone.nodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.Null
			   && _zone.nodes[i].nodeType == DungeonNode.NodeType.Floor){
				newNodeIds.Add(i);
			}
		}
		if(newNodeIds.Count > 0){
			int nodeId = Random.Range(0, newNodeIds.Count);
			return _zone.nodes[newNodeIds[nodeId]];
		}
		return null;
	}
}
