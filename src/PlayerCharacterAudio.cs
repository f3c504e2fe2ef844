/*
 * Spawns a hero-specific audio object as a child of this object and gives its GameCharacterAudio
 * component to the PlayerHero on the parent object. SetPlayerCharacterAudio picks its prefab by
 * hero type and destroys any earlier audio object first. SetFreyaBearAudio spawns its own separate
 * prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class PlayerCharacterAudio : MonoBehaviour
{
	public GameObject[] chracterAudioPrefab;
	public GameObject freyaBearCharacterAudioPrefab;

	PlayerHero playerHero;
	GameObject characterAudioObj;

	public void SetPlayerCharacterAudio(HeroType heroType)
	{
		if (characterAudioObj != null)
		{
			Destroy(characterAudioObj);
		}

		// The enum value is used as the array index, so the prefab order must match the HeroType
		// order.
		characterAudioObj = Instantiate(chracterAudioPrefab[(int) heroType]);

		if (playerHero == null)
		{
			playerHero = transform.parent.gameObject.GetComponent<PlayerHero>();
		}

		characterAudioObj.transform.SetParent(transform);
		playerHero.gameCharacterAudio = characterAudioObj.GetComponent<GameCharacterAudio>();
	}
	public void SetFreyaBearAudio()
	{
		characterAudioObj = Instantiate(freyaBearCharacterAudioPrefab);

		if (playerHero == null)
		{
			playerHero = transform.parent.gameObject.GetComponent<PlayerHero>();
		}

		characterAudioObj.transform.parent = this.transform;
		playerHero.gameCharacterAudio = characterAudioObj.GetComponent<GameCharacterAudio>();
	}
}
