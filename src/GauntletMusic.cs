/*
 * Loops a random dungeon track on this GameObject's AudioSource and keeps the object alive across
 * scene loads. After each load it destroys itself unless the active scene is named Gauntlet.
 */
using UnityEngine;

public class GauntletMusic : MonoBehaviour
{
	public static GauntletMusic instance;

	AudioSource audioSource;
	public AudioClip[] dungeonMusic;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		audioSource.loop = true;
		instance = this;
	}

	void Start()
	{
		DontDestroyOnLoad(this);
	}

	void OnLevelWasLoaded(int level)
	{
		// Destroy if the loaded scene is not the Gauntlet
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Gauntlet")
		{
			Destroy(gameObject);
		}
	}
    
	public void PlayMusic()
	{
		// Each call picks a random track, possibly the same one again, and restarts playback.
		audioSource.clip = dungeonMusic[Random.Range(0, dungeonMusic.Length)];
		audioSource.Play();
	}

	public void StopMusic()
	{
		audioSource.Stop();
	}
}
