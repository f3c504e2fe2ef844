/*
 * Fades a set of UI Images, RawImages and Texts from fully transparent up to defaultAlpha each
 * time the object is enabled. OnEnable zeroes every alpha and arms a half-second timer, and Update
 * first waits out delay, then ramps alpha as the timer counts down, keeping each element's RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeInOnEnable : MonoBehaviour {

	public Image[] images;
	public Text[] texts;
	public RawImage[] rawImages;

	public float delay;

	private float curFadeTime;

	private float fadeTime = 0.5f;

	public float defaultAlpha = 1f;

	void OnEnable(){

		for (int i = 0; i < images.Length; i++) {
			images [i].color = new Color (images [i].color.r, images [i].color.g, images [i].color.b, 0);

		}

		for (int i = 0; i < rawImages.Length; i++) {
			rawImages [i].color = new Color (rawImages [i].color.r, rawImages [i].color.g, rawImages [i].color.b, 0);

		}

		for (int i = 0; i < texts.Length; i++) {
			texts [i].color = new Color (texts [i].color.r, texts [i].color.g, texts [i].color.b, 0);

		}

		// Re-arming the timer here is what makes the fade replay on every enable.
		curFadeTime = fadeTime;

	}

	void Update(){

		FadeInUpdate ();

	}

	void FadeInUpdate(){

		if (delay > 0) {

			// delay is spent in place and OnEnable never restores it, so only the first enable
			// after it is set waits.
			delay -= Time.deltaTime;

		} else if (curFadeTime > 0) {


			curFadeTime -= Time.deltaTime;

			// r falls from 1 toward 0, so alpha is defaultAlpha * (1 - r); with defaultAlpha 1 and
			// 0.25 s left, r is 0.5 and alpha 0.5.
			float r = (curFadeTime) / fadeTime;

			for (int i = 0; i < images.Length; i++) {

				images [i].color = new Color (images [i].color.r, images [i].color.g, images [i].color.b, defaultAlpha - (defaultAlpha * r));

			}

			for (int i = 0; i < rawImages.Length; i++) {

				rawImages [i].color = new Color (rawImages[i].color.r, rawImages[i].color.g, rawImages[i].color.b, defaultAlpha - (defaultAlpha * r));		

			}
			for (int i = 0; i < texts.Length; i++) {

				texts[i].color = new Color (texts[i].color.r, texts[i].color.g, texts[i].color.b, defaultAlpha - (defaultAlpha * r));		

			}

}




	}


}
