/*
 * Maps a character's sound events to randomly chosen clips and plays them through the shared
 * AudioSourceManager. Ordinary effects go to the FX pool. Kill and the five abilities go to the
 * single hero-words source under this character's heroType, so only one hero line sounds at a
 * time. PlayAudio remembers the last index played for each event and avoids repeating it, while
 * PlayPlayerAbilityAudio picks freely and speaks as a given hero.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCharacterAudio : MonoBehaviour
{
	public enum Clip
	{
		Attack,
		AttackExt,
		Block,
		DamageIn,
		Kill,
		Death,
		Spawn,
		Critical,
		PhysDam,
		FireDam,
		ColdDam,
		ShockDam,
		PoisonDam,
		Ability1,
		Ability2,
		Ability3,
		Ability4,
		Ability5
	}

	public HeroType heroType;

	public AudioClip[] fxAttack;
	public AudioClip[] fxAttackExt;
	public AudioClip[] fxBlock;
	public AudioClip[] fxDamageIn;
	public AudioClip[] fxKill;
	public AudioClip[] fxDeath;
	public AudioClip[] fxSpawn;
	public AudioClip[] fxCriticalIn;
	public AudioClip[] fxPhysDam;
	public AudioClip[] fxFireDam;
	public AudioClip[] fxColdDam;
	public AudioClip[] fxShockDam;
	public AudioClip[] fxPoisonDam;

	public AudioSourceManager.MixerType abilityMixType;

	public AudioClip[] fxAbility1;
	public AudioClip[] fxAbility2;
	public AudioClip[] fxAbility3;
	public AudioClip[] fxAbility4;
	public AudioClip[] fxAbility5;

	/// <summary>
	/// Last clip index played per Clip value, indexed by the enum's integer value; empty until the
	/// first call.
	/// </summary>
	int[] prevIndexPlayed = new int[0];

	public void PlayAudio(Clip _clip)
	{
		// Sized on first use to the number of Clip members, 18, with each entry starting at 0.
		if (prevIndexPlayed.Length == 0)
			prevIndexPlayed = new int[System.Enum.GetValues(typeof(Clip)).Length];

		// Default used only if _clip matches no case.
		AudioClip[] clipArr = fxAttack;
		AudioSourceManager.MixerType _mixType = AudioSourceManager.MixerType.FX;
		bool playerWords = false;

		switch (_clip)
		{
			case Clip.Attack:
				clipArr = fxAttack;
				break;
			case Clip.AttackExt:
				clipArr = fxAttackExt;
				break;
			case Clip.Block:
				clipArr = fxBlock;
				break;
			case Clip.DamageIn:
				clipArr = fxDamageIn;
				break;
			case Clip.Kill:
				_mixType = AudioSourceManager.MixerType.HeroWords;
				clipArr = fxKill;
				playerWords = true;
				break;
			case Clip.Death:
				clipArr = fxDeath;
				break;
			case Clip.Spawn:
				clipArr = fxSpawn;
				break;
			case Clip.Critical:
				clipArr = fxCriticalIn;
				break;
			case Clip.PhysDam:
				clipArr = fxPhysDam;
				break;
			case Clip.FireDam:
				clipArr = fxFireDam;
				break;
			case Clip.ColdDam:
				clipArr = fxColdDam;
				break;
			case Clip.ShockDam:
				clipArr = fxShockDam;
				break;
			case Clip.PoisonDam:
				clipArr = fxPoisonDam;
				break;
			case Clip.Ability1:
				_mixType = AudioSourceManager.MixerType.HeroWords;
				clipArr = fxAbility1;
				playerWords = true;
				break;
			case Clip.Ability2:
				_mixType = AudioSourceManager.MixerType.HeroWords;
				clipArr = fxAbility2;
				playerWords = true;
				break;
			case Clip.Ability3:
				_mixType = AudioSourceManager.MixerType.HeroWords;
				clipArr = fxAbility3;
				playerWords = true;
				break;
			case Clip.Ability4:
				_mixType = AudioSourceManager.MixerType.HeroWords;
				clipArr = fxAbility4;
				playerWords = true;
				break;
			case Clip.Ability5:
				_mixType = AudioSourceManager.MixerType.HeroWords;
				clipArr = fxAbility5;
				playerWords = true;
				break;
		}

		// An event with an empty array plays nothing.
		if (clipArr.Length > 0)
		{
			if (clipArr.Length > 1) // Get Random Index
			{
				// Builds the candidate indices and drops the previous one, e.g. 3 clips with
				// previous 1 leaves 0 and 2. Entries start at 0, so an event with more than one
				// clip never uses clip 0 on its first play.
				List<int> indexArr = new List<int>();

				for (int i = 0; i < clipArr.Length; i++)
					indexArr.Add(i);

				indexArr.Remove(prevIndexPlayed[(int)_clip]);
				prevIndexPlayed[(int)_clip] = indexArr[Random.Range(0, indexArr.Count)];
			}
			else
			{
				// With a single clip there is nothing to avoid, so index 0 is used.
				prevIndexPlayed[(int)_clip] = 0;
			}

			if (playerWords)
			{
				// Goes through the hero overload, which drops the clip if any hero line is already
				// playing.
				AudioSourceManager.instance.PlayAudio(clipArr[prevIndexPlayed[(int)_clip]], heroType);
			}
			else
			{
				AudioSourceManager.instance.PlayAudio(clipArr[prevIndexPlayed[(int)_clip]], _mixType);
			}
		}
	}

	/// <summary>
	/// Unlike PlayAudio, repeats are allowed and the speaker is the hero passed in, not heroType; a
	/// non-ability value falls back to fxAbility1.
	/// </summary>
	public void PlayPlayerAbilityAudio(Clip _clip, HeroType hero)
	{
		AudioClip[] clipArr = fxAbility1;

		switch (_clip)
		{
			case Clip.Ability1:
				clipArr = fxAbility1;
				break;
			case Clip.Ability2:
				clipArr = fxAbility2;
				break;
			case Clip.Ability3:
				clipArr = fxAbility3;
				break;
			case Clip.Ability4:
				clipArr = fxAbility4;
				break;
			case Clip.Ability5:
				clipArr = fxAbility5;
				break;
		}
        
		if (clipArr.Length > 0)
		{
			AudioSourceManager.instance.PlayAudio(clipArr[Random.Range(0, clipArr.Length)], hero);
		}
	}

	/// <summary>
	/// Stops the hero-words line only if it belongs to the given hero.
	/// </summary>
	public void StopAudio(HeroType hero)
	{
		AudioSourceManager.instance.StopHeroWordsAudio(hero);
	}

    /// <summary>
    /// Any attack type not listed plays the physical damage event.
    /// </summary>
    public void PlayAudio(AttackType attackType)
    {
        switch(attackType)
        {
            case AttackType.Critical:
                PlayAudio(GameCharacterAudio.Clip.Critical);
                break;
            case AttackType.Physical:
                PlayAudio(GameCharacterAudio.Clip.PhysDam);
                break;
            case AttackType.Fire:
                PlayAudio(GameCharacterAudio.Clip.FireDam);
                break;
            case AttackType.Cold:
                PlayAudio(GameCharacterAudio.Clip.ColdDam);
                break;
            case AttackType.Shock:
                PlayAudio(GameCharacterAudio.Clip.ShockDam);
                break;
            case AttackType.Poison:
                PlayAudio(GameCharacterAudio.Clip.PoisonDam);
                break;
            default:
                PlayAudio(GameCharacterAudio.Clip.PhysDam);
                break;
        }
    }
}
