/*
 * Makes a UI element briefly grow and then return to its resting size. Pulse starts the cycle, and
 * Update scales linearly up to maxScale times the resting size, then back down.
 */
using UnityEngine;

public class TextPulse : MonoBehaviour {

	public enum ScaleState { grow, shrink, stable }
	private ScaleState scaleState = ScaleState.stable;
	public float scaleSpeed = 0.75f;

	private RectTransform rect;
	private float minSize;
	private float maxSize;
	private float curSize;
	public float maxScale = 2f;

	private void Awake() {
		rect = GetComponent<RectTransform>();
		// The resting size comes from the x scale at Awake. Every scale written after that is
		// uniform on all three axes.
		minSize = rect.localScale.x;
		curSize = minSize;
		maxSize = minSize * maxScale;
	}

	private void Update() {
		if (scaleState == ScaleState.grow)  {
			if (curSize >= maxSize) {
				scaleState = ScaleState.shrink;
			} else {
				// With rest 1, maxScale 2 and scaleSpeed 0.75, growing takes about 1.33 s, and
				// shrinking takes about the same.
				curSize += Time.deltaTime * scaleSpeed;
				rect.localScale = new Vector3(curSize, curSize, curSize);
			}
		} else if (scaleState == ScaleState.shrink) {
			if (curSize <= minSize) {
				scaleState = ScaleState.stable;
				// Snaps to the exact resting size to undo the last step's overshoot.
				curSize = minSize;
				rect.localScale = new Vector3(curSize, curSize, curSize);
			} else {
				curSize -= Time.deltaTime * scaleSpeed;
				rect.localScale = new Vector3(curSize, curSize, curSize);
			}
		}
	}

	public void Pulse() {
		// Calling Pulse mid-pulse restarts it from the resting size.
		curSize = minSize;
		scaleState = ScaleState.grow;
	}
}
