/*
 * Counts down a dropped object's lifetime once Initiate is called, flashes its sprite and extra
 * objects during the last three seconds, and destroys the object when time runs out.
 */
using UnityEngine;

public class ItemDropTimer : MonoBehaviour {
	
	public SpriteRenderer flashSprite;
	public GameObject[] flashObjects;
	private float duration = 15.0f;

	private float flashTimer = 0.25f;
	private float curFlashTimer;
	
	private bool runFlash;

	void Update() {
		if (runFlash) {
			if (duration > 0) {
				duration -= Time.deltaTime;
				UpdateFlash();
			}
			else {
				Destroy(gameObject);
			}
		}
	}

	public void Initiate( float _duration) {
		duration = _duration;
		runFlash = true;
	}

	public void UpdateFlash() {
		if (duration > 3) {
			return;
		}
		// Visibility toggles every flashTimer (0.25 s), so it flips about four times per second.
		if (curFlashTimer > 0) {
			curFlashTimer -= Time.deltaTime;
		}
		else {
			curFlashTimer = flashTimer;
			flashSprite.enabled = !flashSprite.enabled;
			for (int i = 0; i < flashObjects.Length; i++) {
				flashObjects[i].SetActive(!flashObjects[i].activeSelf);
			}
		}
	}

}
