/*
 * Bobs an object up and down around the height it had when enabled. Each leg eases over 0.8 s and
 * alternates direction.
 */
using UnityEngine;

public class ItemHoverAnimation : MonoBehaviour {

	private float duration = 0.8f;
	private float moveDist = 4f;
	private float startingYPos;
	private bool animUp = true;
	private float curDuration;

	private bool firstAnim = true;

	private void OnEnable() {
		startingYPos = transform.localPosition.y;
		animUp = false;
		firstAnim = true;
	}

	private void Update() {
		Animate();
	}

	private void Animate() {
		// The first leg goes half the distance, so with moveDist 4 the object drops 2 and then
		// swings between start−2 and start+2.
		float curMoveDist = (firstAnim) ? moveDist * 0.5f : moveDist;

		Vector3 tempPos = transform.localPosition;
		tempPos.y = startingYPos + Ease.QuadEaseInOut(duration - curDuration, 0f, curMoveDist, duration) * ((animUp) ? 1 : -1);
		transform.localPosition = tempPos;

		curDuration -= Time.deltaTime;

		if (curDuration <= 0f) {
			firstAnim = false;
			curDuration = duration;
			animUp = !animUp;

			// The start height is taken again at the end of each leg, so the next leg begins where
			// this one ended.
			startingYPos = transform.localPosition.y;
		}
	}
}
