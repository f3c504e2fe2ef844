/*
 * Plays a one-time entrance for an item when it is enabled: it spins one turn, rises, then drops
 * to local height 0. While it plays, the hover animation is switched off and the parent sprite's
 * layerMod is raised. Both are restored when the drop ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSpiralInAnimation : MonoBehaviour {

	public DynamicSprite dynamicSprite;
	private ItemHoverAnimation hoverAnim;

	private bool animActive;
	private float duration = 2f;
	private float curDuration;

	private bool animUp = true;

	private float animUpDuration = 0.3f;
	private float upStartHeight = 5f;
	private float topHeight = 35f;
	private float curAnimUpDuration;

	private float animDownDuration = 0.3f;
	private float downStartHeight = 28f;
	private float curAnimDownDuration;

	private float spinDuration = 0.6f;
	private float curSpinDuration;

	private void Awake() {
		// Replaces any value set in the inspector with the parent's DynamicSprite, so the parent
		// must have one.
		dynamicSprite = transform.parent.GetComponent<DynamicSprite>();
	}

	private void OnEnable() {
		StartSpiralIn();
	}

	private void Update() {
		Animate();
	}

	private void StartSpiralIn() {
		hoverAnim = GetComponent<ItemHoverAnimation>();
		// The hover animation also writes localPosition, so it is disabled until the spiral
		// finishes.
		if (hoverAnim != null) { hoverAnim.enabled = false; }

		// This is reset to 0 at the end of the drop.
		dynamicSprite.layerMod = 15;

		curAnimUpDuration = animUpDuration;
		curAnimDownDuration = animDownDuration;
		curSpinDuration = spinDuration;

		animActive = true;
		animUp = true;

		Vector3 tempPos = transform.localPosition;
		tempPos.y = upStartHeight;
		transform.localPosition = tempPos;

		transform.localEulerAngles = Vector3.zero;
	}

	private void Animate() {
		if (animActive) {
			if (curSpinDuration > 0f) {
				curSpinDuration -= Time.deltaTime;

				Vector3 tempAngle = transform.localEulerAngles;
				// The angle runs linearly from 0 towards 355.1 degrees over 0.6 s. It is then set
				// to exactly 0, so the item ends upright.
				tempAngle.z = Ease.Linear(spinDuration - curSpinDuration, 0f, 355.1f, spinDuration);
				if (curSpinDuration <= 0f) {
					tempAngle.z = 0f;
				}
				transform.localEulerAngles = tempAngle;
			}

			if (animUp) {
				Vector3 tempPos = transform.localPosition;
				// The item rises from 5 to 35 with an ease-out over 0.3 s, using elapsed time
				// (animUpDuration − remaining) as the easing time.
				tempPos.y = upStartHeight + Ease.QuadEaseOut(animUpDuration - curAnimUpDuration, 0f, topHeight - upStartHeight, animUpDuration);
				transform.localPosition = tempPos;

				curAnimUpDuration -= Time.deltaTime;

				if (curAnimUpDuration <= 0f) {
					animUp = false;
				}
			} else if (!animUp) {
				Vector3 tempPos = transform.localPosition;
				// The drop starts at 28, not 35, and subtracts up to downStartHeight over 0.3 s
				// with an ease-in, so it ends near y = 0.
				tempPos.y = downStartHeight - Ease.QuadEaseIn(animDownDuration - curAnimDownDuration, 0f, downStartHeight, animDownDuration);
				transform.localPosition = tempPos;

				curAnimDownDuration -= Time.deltaTime;

				if (curAnimDownDuration <= 0f) {
					animActive = false;
					// Re-enabling the hover runs its OnEnable, which takes the current height as
					// its new centre.
					if (hoverAnim != null) { hoverAnim.enabled = true; }

					dynamicSprite.layerMod = 0;
				}
			}
		}
	}
}
