/*
 * Lets one player choose a team with a Rewired controller: A confirms through the interface
 * controller, B goes back, and horizontal stick input cycles through four teams, updating the
 * sprite, name and description. Each step starts a short arrow-press coroutine whose flag blocks
 * further steps until it ends, which throttles a held stick.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;

public class TeamSelectInterface : MonoBehaviour {

	public PlayerInterfaceController playerInterface;

	public int playerId;
	private Rewired.Player rewire;

	private Team currentTeam;
	public Sprite[] teamSprites;
	public string[] teamNames;
	public string[] teamDescriptions;
	public Image spriteImage;
	public Text teamNameText;
	public Text teamDescriptionText;
	public Image leftArrowImage;
	public Image rightArrowImage;
	public Sprite leftArrowPressSprite;
	public Sprite rightArrowPressSprite;

	bool changeInProcess;

	void Awake(){

		// The Rewired player is fetched only once, so playerId must be set before the object first
		// wakes.
		rewire = ReInput.players.GetPlayer(playerId);

	}

	void OnEnable(){

		SetTeam (playerInterface.ThisPlayerData.Team);

	}

	void OnDisable(){

		changeInProcess = false;

	}

	void Update(){

		// Input is ignored while the time scale is zero.
		if (Time.timeScale <= 0)
			return;

		if (rewire.GetButtonDown ("A")) {

			InterfaceAudio.instance.PlayAudio(InterfaceAudio.AudioType.Select);
			playerInterface.TeamSelect(currentTeam);

		}

		if (rewire.GetButtonDown ("B")) {

			InterfaceAudio.instance.PlayAudio(InterfaceAudio.AudioType.Back);
			playerInterface.Back();

		}

		if (Mathf.Abs (rewire.GetAxis ("Move Horizontal")) > 0.3f) {
			
			ChangeTeam (rewire.GetAxis ("Move Horizontal"));

		}

	}
		
	void ChangeTeam(float direction){

		if (changeInProcess)
			return;

		InterfaceAudio.instance.PlayAudio(InterfaceAudio.AudioType.Move);

		int newTeam = (int)currentTeam;

		if (direction > 0) {

			newTeam++;

			// Wraps around four teams: right from 3 goes to 0, and left from 0 goes to 3.
			if (newTeam > 3)
				newTeam = 0;

			StartCoroutine(ArrowPress(rightArrowImage, rightArrowPressSprite));

		} else {

			newTeam--;

			if (newTeam < 0)
				newTeam = 3;

			StartCoroutine(ArrowPress(leftArrowImage, leftArrowPressSprite));

		}

		SetTeam ((Team)newTeam);

	}

	void SetTeam(Team _curTeam){

		currentTeam = _curTeam;

		spriteImage.sprite = teamSprites [(int)_curTeam];

		teamNameText.text = teamNames [(int)_curTeam];

		teamDescriptionText.text = teamDescriptions [(int)_curTeam];

	}
		
	IEnumerator ArrowPress(Image _curImage, Sprite _curPressSprite){

		// The flag stays set for about 0.2 s across the two waits; OnDisable clears it because
		// deactivating the object stops this coroutine before it can.
		changeInProcess = true;

		Sprite oldSprite = _curImage.sprite;

		_curImage.sprite = _curPressSprite;

		yield return new WaitForSeconds (0.1f);

		_curImage.sprite = oldSprite;

		yield return new WaitForSeconds (0.1f);

		changeInProcess = false;

	}

}
