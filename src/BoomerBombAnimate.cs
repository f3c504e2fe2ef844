/*
 * Animates a bomb the character is still holding and makes it flicker faster as its timer runs
 * down. Initiate sets the countdown and copies the holder's body animation, and while held
 * AnimatorUpdate mirrors the holder's facing and animation every frame. BombReleased stops that
 * mirroring and switches to a fixed north-facing animation. FlickerUpdate swaps between the two
 * renderers, A for the normal look and B for the glow.
 */
using UnityEngine;

public class BoomerBombAnimate : MonoBehaviour {

	public GameCharacterAnimator bombAAnimator;
	public GameCharacterAnimator bombBAnimator;

	public SpriteRenderer rendererA;
	public SpriteRenderer rendererB;

	public DynamicSprite bombADynamic;
	public DynamicSprite bombBDynamic;	

	public Animator animator;

	private	float timeSet;
	private	float curTimer;
	private bool bombGlow;
	private float flickerRate;
	private float flickerTime;
	private bool bombReleased;

	private GameCharacterAnimator characterAnimator;
	private GameCharacter gameCharacter;
	private GameCharacterAnimator.AnimationAction curAnimationAction;
	
	void Update () {
		AnimatorUpdate();
		FlickerUpdate();
	} 

	public void Initiate (float timer, GameCharacter _gameCharacter, GameCharacterAnimator _characterAnimator) {
		curTimer = timeSet = timer;
		gameCharacter = _gameCharacter;
		characterAnimator = _characterAnimator;
		curAnimationAction = characterAnimator.bodyAnimationAction;
		bombAAnimator.SetAnimation(curAnimationAction, GameCharacterAnimator.AnimationType.Whole);
		bombBAnimator.SetAnimation(curAnimationAction, GameCharacterAnimator.AnimationType.Whole);

		// bombGlow starts false, so only renderer A shows at first.
		rendererA.enabled = !bombGlow;
		rendererB.enabled = bombGlow;
	}

	public void BombReleased () {
		bombReleased = true;
		rendererA.sortingLayerName = "Dynamic";
		rendererB.sortingLayerName = "Dynamic";
		animator.enabled = true;
		curAnimationAction = GameCharacterAnimator.AnimationAction.Ability1;
		bombAAnimator.animationDirection = Direction.North;
		bombBAnimator.animationDirection = Direction.North;
		bombAAnimator.SetAnimation(curAnimationAction, GameCharacterAnimator.AnimationType.Whole);
		bombBAnimator.SetAnimation(curAnimationAction, GameCharacterAnimator.AnimationType.Whole);
	}

	private void AnimatorUpdate () {
		if ((characterAnimator != null) && !bombReleased) {
			bombAAnimator.animationDirection = gameCharacter.FacingDirection;
			bombBAnimator.animationDirection = gameCharacter.FacingDirection;
			curAnimationAction = characterAnimator.bodyAnimationAction;
			bombAAnimator.SetAnimation(characterAnimator.bodyAnimationAction, GameCharacterAnimator.AnimationType.Whole);
			bombBAnimator.SetAnimation(characterAnimator.bodyAnimationAction, GameCharacterAnimator.AnimationType.Whole);
		}
	}

	private void FlickerUpdate () {
		if (curTimer > 0f) {
			curTimer -= Time.deltaTime;
			
			// percentage is the fraction of time left, e.g. with 5 seconds set and 2.25 left it is
			// 0.45, which gives a flicker rate of 0.3.
			float percentage = curTimer / timeSet;

			if (percentage > 0.6f) {
				flickerRate = 0f;
			}
			else if (percentage > 0.5f) {
				flickerRate = 0.5f;
			}
			else if (percentage > 0.4f) {
				flickerRate = 0.3f;
			}
			else if (percentage > 0.2f) {
				flickerRate = 0.2f;
			}
			else if (percentage > 0f) {
				flickerRate = 0.1f;
			}
		}

		// Once curTimer reaches zero the rate keeps its last value, so the flicker goes on.
		if (flickerRate > 0f) {
			flickerTime -= Time.deltaTime;
			if (flickerTime < 0) {

				bombGlow = !bombGlow;

				// Glow phases are halved for rates above 0.2, so at 0.3 the glow shows for 0.15
				// seconds and the normal sprite for 0.3.
				flickerTime = ((bombGlow == true) && (flickerRate > 0.2f)) ? flickerRate * 0.5f : flickerRate;
				rendererA.enabled = !bombGlow;
				rendererB.enabled = bombGlow;
			}
		}
	}	
}
