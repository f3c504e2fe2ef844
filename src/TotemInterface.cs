/*
 * Shows a player's team totem and name tag and plays its enter animation, and on request reveals a
 * chosen coin sprite with a sound and a camera shake; disabling hides the coin and tag again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotemInterface : MonoBehaviour {

	public GameObject gamerTagObject;
	public Text gamerTag;
	public Image totem;
	public Sprite[] totemSprites;
	public Image pickCoin;
	public Sprite[] pickSprites;

	public AudioClip coinFx;



	public void OnDisable(){

		pickCoin.gameObject.SetActive (false);

		gamerTagObject.SetActive (false);

	}

	public void SetUpTotem(Team team, string name){

		gamerTagObject.SetActive (true);

		totem.sprite = totemSprites [(int)team];

		gamerTag.text = name;

		GetComponent<Animator> ().SetTrigger ("enter");

	}

	public void SetPickCoin(int coinIndex){

		if (coinFx != null)
			AudioSourceManager.instance.PlayAudio (coinFx, AudioSourceManager.MixerType.FX);

		pickCoin.sprite = pickSprites[coinIndex];

		pickCoin.gameObject.SetActive (true);

		CameraShake.instance.ShakeCamera(0.2f);


	}


}
