/*
 * Runs a countdown on a text label and hides its own GameObject when the countdown ends.
 * SetCoolDown stores the duration and restarts the coroutine, and OnDisable stops it, so only one
 * countdown runs at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CoolDownOverlay : MonoBehaviour {

	public Text cooldownText;
	/// <summary>
	/// Whole seconds to count down from; SetCoolDown sets it, and the coroutine reads it once when
	/// it starts.
	/// </summary>
	private int curDuraction;
	private Coroutine currentCoroutine;

	private void OnDisable() {
		if (currentCoroutine != null) {
			StopCoroutine(currentCoroutine);
		}
	}

	public void SetCoolDown(int _duration) {
		curDuraction = _duration;

		// Stopping the previous coroutine stops an older countdown from also writing the text or
		// hiding the object early.
		if (currentCoroutine != null) {
			StopCoroutine(currentCoroutine);
		}

		currentCoroutine = StartCoroutine(CoolDownProcess());
	}

	IEnumerator CoolDownProcess() {
		float timeLeft = curDuraction;
		while (timeLeft > 0f) {
			timeLeft -= Time.deltaTime;

			// The remaining time is rounded up, so 0.4 s left shows "1", and 2.98 s shows "3".
			cooldownText.text = string.Empty + Mathf.Ceil(timeLeft);

			yield return new WaitForFixedUpdate();
		}

		gameObject.SetActive(false);
	}
}
