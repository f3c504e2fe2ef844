/*
 * Animates a hero portrait by stepping through six sprite frames chosen by hero and team.
 * SetPortrait picks the block of frames, and Update moves to the next frame every `speed` seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortraitAnimate : MonoBehaviour {

	public Texture2D portraitSpriteSheet;
	/// <summary>
	/// Frames are stored as a flat array: 24 per hero row, made of four team columns of six frames
	/// each.
	/// </summary>
	public Sprite[] portraitSprites;

	private HeroType curHero = HeroType.Reginald;
	private int albertRow = 5;
	private int reginaldRow = 0;
	private int cosmowRow = 3;
	private int drakeRow = 2;
	private int freyaRow = 6;
	private int gasketRow = 4;
	private int lunaRow = 1;
	private int helgaRow = 7;

	public float speed = 0.1f;
	private float curTimer;
	private int animationIndex;
	private int curRow;
	private int curCol;

	private Image portraitImage;

	private void Awake() {
		portraitImage = GetComponent<Image>();
	}

	private void Update() {
		AnimatePortrait();
	}

	private void AnimatePortrait() {
		curTimer -= Time.deltaTime;
		if (curTimer <= 0f) {
			curTimer = speed;
			animationIndex += 1;
			// The frame index wraps after six frames, back to 0.
			if (animationIndex >= 6) {
				animationIndex = 0;
			}
			// Example: Drake (row 2), Griffon (column 1) and frame 3 give 2*24 + 1*6 + 3 = 57.
			portraitImage.sprite = portraitSprites[curRow * 24 + curCol * 6 + animationIndex];
		}
	}

	public void SetPortrait(HeroType _hero, Team _team) {
		// The frame and timer reset only when the hero changes, so a team change keeps the current
		// frame.
		if (curHero != _hero) {
			animationIndex = 0;
			curTimer = speed;
			curHero = _hero;
		}

		// A hero not listed here keeps the previous row.
		switch(_hero) {
			case HeroType.Albert: curRow = albertRow; break;
			case HeroType.Cosmos: curRow = cosmowRow; break;
			case HeroType.Drake: curRow = drakeRow; break;
			case HeroType.Freya: curRow = freyaRow; break;
			case HeroType.Gasket: curRow = gasketRow; break;
			case HeroType.Luna: curRow = lunaRow; break;
			case HeroType.Reginald: curRow = reginaldRow; break;
			case HeroType.Helga: curRow = helgaRow; break;
		}

		switch(_team) {
			case Team.Dragon: curCol = 0; break;
			case Team.Griffon: curCol = 1; break;
			case Team.Viper: curCol = 2; break;
			case Team.Unicorn: curCol = 3; break;
		}

		portraitImage.sprite = portraitSprites[curRow*24 + curCol*6 + animationIndex];
	}
}
