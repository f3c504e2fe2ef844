using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class PlayerSpawnArrow : MonoBehaviour {

	private Image arrowImg;							
	public Sprite[] arrowSprites;					// List of available arrow sprites

	private Animator anim;

	void Start() {

	}

	void Update() {

	}


	// Set the the arrow sprite to match the player
	public void InitArrow(int playerId, int teamId) {
		arrowImg = this.GetComponent<Image>();
		// Sprites are grouped four per team. For example, team 1, player 2 uses index 1*4+2 = 6.
		arrowImg.sprite = arrowSprites[(teamId*4) + playerId];

		anim = this.GetComponent<Animator>();
	}

	public void AnimateArrow() {
		anim.SetTrigger("spawn");
	}

}
