/*
 * Plays announcer lines on this GameObject's AudioSource, each new line stopping the one before.
 * Most VoiceType values index dugeonMasterGameClips directly, so that array must follow the enum
 * order. The four Score values instead draw from per-team bags that give out clips without repeats
 * until empty, then refill. Two overloads turn a quest mode, or a voice type plus a team, into a
 * VoiceType by name and pass it to the main PlayVoice.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonMasterGame : MonoBehaviour 
{
	public enum VoiceType
	{
		FlagDrop_Dragon,
		FlagDrop_Griffon,
		FlagDrop_Unicorn,
		FlagDrop_Viper,
		FlagReturn_Dragon,
		FlagReturn_Griffon,
		FlagReturn_Unicorn,
		FlagReturn_Viper,
		FlagTaken_Dragon,
		FlagTaken_Griffon,
		FlagTaken_Unicorn,
		FlagTaken_Viper,
		LeadTaken_Dragon,
		LeadTaken_Griffon,
		LeadTaken_Unicorn,
		LeadTaken_Viper,
		Score_Dragon,
		Score_Griffon,
		Score_Unicorn,
		Score_Viper,
		Victory_Dragon,
		Victory_Griffon,
		Victory_Unicorn,
		Victory_Viper,
		WitchesEye_Dropped,
		WitchesEye_Taken,
		ObeliskCapture_Dragon,
		ObeliskCapture_Griffon,
		ObeliskCapture_Unicorn,
		ObeliskCapture_Viper,
		Win_Dragon,
		Win_Griffon,
		Win_Unicorn,
		Win_Viper,
		CaptureTheFlag,
		DeathMatch,
		KingOfTheHill,
		Obelisk,
		Race,
		WitchesEye,
		SuddenDeath,

        AllDead
	}

	public static DungeonMasterGame instance;

	AudioSource audioSource;

	public AudioClip[] dugeonMasterGameClips;

	public AudioClip[] dragonScoreClips;
	public AudioClip[] griffonScoreClips;
	public AudioClip[] unicornScoreClips;
	public AudioClip[] viperScoreClips;

	/// <summary>
	/// Working bags emptied by GetScoreClip; empty at start and refilled from the matching array
	/// when they run out.
	/// </summary>
	List<AudioClip> dragonScoreClipList = new List<AudioClip>();
	List<AudioClip> griffonScoreClipList = new List<AudioClip>();
	List<AudioClip> unicorncoreClipList = new List<AudioClip>();
	List<AudioClip> viperScoreClipList = new List<AudioClip>();

	void Awake()
	{
		instance = this;
		audioSource = gameObject.GetComponent<AudioSource>();
	}
    
	public void PlayVoice(VoiceType _voiceType)
	{
		AudioClip nextClip = null;

		if (_voiceType == VoiceType.Score_Dragon)
		{
			// Refills only when empty, so each of a team's clips plays once before any repeats;
			// e.g. 3 clips give 3 different lines, then a new cycle.
			if (dragonScoreClipList.Count == 0)
				dragonScoreClipList.AddRange(dragonScoreClips);
			
			nextClip = GetScoreClip(ref dragonScoreClipList);
		}
		else if (_voiceType == VoiceType.Score_Griffon)
		{
			if (griffonScoreClipList.Count == 0)
				griffonScoreClipList.AddRange(griffonScoreClips);

			nextClip = GetScoreClip(ref griffonScoreClipList);
		}
		else if (_voiceType == VoiceType.Score_Unicorn)
		{
			if (unicorncoreClipList.Count == 0)
				unicorncoreClipList.AddRange(unicornScoreClips);

			nextClip = GetScoreClip(ref unicorncoreClipList);
		}
		else if (_voiceType == VoiceType.Score_Viper)
		{
			if (viperScoreClipList.Count == 0)
				viperScoreClipList.AddRange(viperScoreClips);

			nextClip = GetScoreClip(ref viperScoreClipList);
		}
		else
		{
			// Example: FlagTaken_Dragon has value 8, so element 8 plays.
			nextClip = dugeonMasterGameClips[(int)_voiceType];
		}

		// Stopping first keeps the announcer from talking over itself.
		audioSource.Stop();
		audioSource.clip = nextClip;
		audioSource.Play();
	}
    
	public void PlayVoice(QuestMode.QuestType questMode)
	{
		// Case-insensitive name match; the quest type's name must equal a VoiceType member such as
		// Race or Obelisk.
		VoiceType nextVoice = (VoiceType)System.Enum.Parse(typeof(VoiceType), questMode.ToString(), true);
		PlayVoice(nextVoice);
	}

	public void PlayVoice(VoiceType _voiceType, Team team)
	{
		char[] splitters = { '_' };
		// Keeps the part before the first underscore and appends the team name, e.g.
		// FlagDrop_Viper with a team named Griffon becomes FlagDrop_Griffon; a value with no
		// underscore keeps its full name as the prefix.
		string[] arr = _voiceType.ToString().Split(splitters);

		_voiceType = (VoiceType)System.Enum.Parse(typeof(VoiceType), (arr[0] + "_" + team.ToString()), true);
		PlayVoice(_voiceType);
	}

	AudioClip GetScoreClip(ref List<AudioClip> scoreClipList)
	{
		// Removing the pick keeps that clip out until the bag refills.
		int randIndex = Random.Range(0, scoreClipList.Count);
		AudioClip clip = scoreClipList[randIndex];
		scoreClipList.RemoveAt(randIndex);
		return clip;
	}
}
