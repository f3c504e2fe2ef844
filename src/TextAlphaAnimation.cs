/*
 * Fades a text's alpha from 1 to 0 over 0.6 s and back, again and again, using a circular ease.
 * Enabling restarts it from full opacity, fading out.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAlphaAnimation : MonoBehaviour {

	private float curAlphaDuration;
	private float curAlpha;
	private bool alphaOut = true;

	private float alphaDuration = 0.6f;

	private Text animateText;

	private void OnEnable() {
		curAlphaDuration = alphaDuration;
		alphaOut = true;
		if (animateText == null) {
			animateText = GetComponent<Text>();
		}

		Color tempColor = animateText.color;
		curAlpha = 1f;
		tempColor.a = curAlpha;
		animateText.color = tempColor;
	}

	private void OnDisable() {
		// Puts alpha back to 1, so text disabled mid-fade is not left see-through.
		animateText.color = new Color(animateText.color.r, animateText.color.g ,animateText.color.b, 1f);
	}

	private void Update() {
		Animate();
	}

	private void Animate() {
		curAlphaDuration -= Time.deltaTime;

		Color tempColor = GetComponent<Text>().color;

		if (alphaOut){
			// The alpha goes down from 1 while fading out and up from 0 while fading in, both
			// driven by elapsed time in the current leg.
			curAlpha = 1f - Ease.CircEaseInOut(alphaDuration - curAlphaDuration, 0f, 1f, alphaDuration);
		} else {
			curAlpha = Ease.CircEaseInOut(alphaDuration - curAlphaDuration, 0f, 1f, alphaDuration);
		}

		// At the leg switch, this frame's alpha has already been computed, so the flip takes
		// effect next frame.
		if (curAlphaDuration <= 0f) {
			alphaOut = !alphaOut;
			curAlphaDuration = alphaDuration;
		}

		tempColor.a = curAlpha;
		GetComponent<Text>().color = tempColor;
	}
}
