/*
 * Plays fxClip through the shared FX pool each time this component is enabled, so it sounds again
 * on every reactivation.
 */
using UnityEngine;

public class PlayAudioOnEnable : MonoBehaviour 
{
	public AudioClip fxClip;
    
	void OnEnable()
	{
		AudioSourceManager.instance.PlayAudio(fxClip, AudioSourceManager.MixerType.FX);
	}
}
