using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (CharacterController2D))]
[RequireComponent (typeof (Rigidbody2D))]

public class RoamAI : MonoBehaviour {

	public float moveSpeed;
	[HideInInspector]
	public int teamId;
	private AINavigator navigator;
	private GameCharacterAnimator animator;
	private Direction facingDirection;


	/// <summary>
	/// moveSpeed is read here, so it has to be set in the inspector before Awake; later changes do
	/// not reach the navigator.
	/// </summary>
	private void Awake () {
		// Get the animator component
		animator = GetComponentInChildren<GameCharacterAnimator> ();

		// Get the navigator component
		navigator = GetComponentInChildren<AINavigator> ();

		// Setup the navigator component with the move speed
		navigator.SetUp (moveSpeed, 0.1f, new LayerMask ());
	}

	/// <summary>
	/// Waits one fixed step before roaming, so other components finish their own start-up first.
	/// </summary>
	private void OnEnable () {
		StartCoroutine (StartRoamRoutine ());
	}

	/*
	 * 
	 * A function to stop listening for navigation complete events
	 * 
	 * */
	private void OnDisable () {
		// Pairs with the subscription in StartRoam. Each completed path starts a new one, so
		// roaming loops until the component is disabled.
		navigator.OnNavigateComplete -= RoamNavigateComplete;
	}


	/*
	 * 
	 * A function to calculate the AI facing direction
	 * 
	 * */
	private void CalculateAIFacing () {
		// Only calculate the facing direction if the navigator is navigating
		if (navigator.navigateActive) {
			// Get the current target position
			Vector3 curTargetPos = navigator.currentTargetPos;

			// Calculate the direction
			FacingDirection = DirectionHelper.CalculateDirection (curTargetPos - transform.position);

		}
	}

	/******************************
	 * 
	 * Properties
	 * 
	 * ****************************/
	protected Direction FacingDirection {

		get {
			return facingDirection;
		}

		set {
			// Only pushes to the animator on an actual change, so assigning the same direction
			// every frame leaves the animation alone.
			if (facingDirection != value) {
				facingDirection = value;
				animator.animationDirection = facingDirection;
			}
		}
	}



	/*
	 * 
	 * A coroutine to wait for pawn start function to execute first
	 * 
	 * */
	private IEnumerator StartRoamRoutine () {
		yield return new WaitForFixedUpdate ();
		// Every StartRoam call subscribes RoamNavigateComplete again, and OnDisable removes only
		// one subscription.
		StartRoam ();
	}



	/*
	 * 
	 * A function to start roaming
	 * 
	 * */
	public void StartRoam () {
		// Set the animation to walking
		animator.SetAnimation (GameCharacterAnimator.AnimationAction.Walk, GameCharacterAnimator.AnimationType.Whole, null);

		// Registerfor navigation complete event
		navigator.OnNavigateComplete += RoamNavigateComplete;

		// Call the random navigate function
		navigator.StartRoamNavigate (null);
	}

	/*
	 * 
	 * A function to roam about
	 * 
	 * */
	private void RoamNavigateComplete () {
		// Call the random navigate function
		navigator.StartRoamNavigate (null);
	}

}
