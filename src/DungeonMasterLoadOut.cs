/*
 * Plays loadout announcer lines for teams and heroes through the shared manager's DungeonMaster
 * pool. The clip array is indexed by VoiceType: the first four entries are team lines and the next
 * eight are hero lines, in enum order. The Team and HeroType overloads map by matching names
 * case-insensitively.
 */
using UnityEngine;

public class DungeonMasterLoadOut : MonoBehaviour 
{
	public enum VoiceType
	{
		Dragon,
		Griffon,
		Unicorn,
		Viper,
		Albert,
		Cosmos,
		Drake,
		Freya,
		Gasket,
		Luna,
		Reginald,
		Helga
	}

	public static DungeonMasterLoadOut instance;

	public AudioClip[] dugeonMasterLoadOutClips;

	void Awake()
	{
		instance = this;
	}
    
	public void PlayVoice(VoiceType _voiceType)
	{
		AudioClip _clip = dugeonMasterLoadOutClips[(int)_voiceType];
		AudioSourceManager.instance.PlayAudio(_clip, AudioSourceManager.MixerType.DungeonMaster);
	}

	public void PlayVoice(Team team)
	{
		PlayVoice((VoiceType)System.Enum.Parse(typeof(VoiceType), team.ToString(), true));
	}

	public void PlayVoice(HeroType hero)
	{
		PlayVoice((VoiceType)System.Enum.Parse(typeof(VoiceType), hero.ToString(), true));
	}
}
