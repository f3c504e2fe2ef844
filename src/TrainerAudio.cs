/*
 * Plays trainer sounds through AudioSourceManager: a fixed entry effect on the FX mixer and
 * randomly chosen voice lines for entering, exiting, failing and ranking on the NPC mixer. Voice
 * lines rotate per category without repeats until each clip in the category has played once. It
 * uses the same flag-array scheme as the shop and hero audio.
 */
using UnityEngine;
using System.Linq;

public class TrainerAudio : MonoBehaviour
{
    #region Variables

    public static TrainerAudio instance;

    public AudioClip trainerEnterFx;

    public AudioClip[] trainerEnter;
    /// <summary>
    /// Created by GetAudioClip on the first PlayEnter call, with the length trainerEnter has then,
    /// and not resized if that array changes later.
    /// </summary>
    private bool[] usedEnterFX;

    public AudioClip[] trainerExit;
    private bool[] usedExitFX;

    public AudioClip[] trainerFail;
    private bool[] usedFailFX;

    public AudioClip[] trainerRank;
    private bool[] usedRankFX;

    #endregion
    #region Unity Methods

    void Awake()
    {
        instance = this;
    }

    #endregion
    #region Game Methods

    public void PlayRank()
    {
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref trainerRank, ref usedRankFX), AudioSourceManager.MixerType.NPC);
    }

    public void PlayEnter()
    {
        AudioSourceManager.instance.PlayAudio(trainerEnterFx, AudioSourceManager.MixerType.FX);
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref trainerEnter, ref usedEnterFX), AudioSourceManager.MixerType.NPC);
    }

    public void PlayExit()
    {
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref trainerExit, ref usedExitFX), AudioSourceManager.MixerType.NPC);
    }


    public void PlayFail()
    {
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref trainerFail, ref usedFailFX), AudioSourceManager.MixerType.NPC);
    }

    /// <returns>The audiclip.</returns>
    /// <param name="clips">Clips.</param>
    /// <param name="clipsUsed">Clips used.</param>
    AudioClip GetAudioClip(ref AudioClip[] clips, ref bool[] clipsUsed)
    {
        if (clipsUsed == null || clipsUsed.Length == 0)
        {
            clipsUsed = new bool[clips.Length];
        }

        var usableIndices = clipsUsed.ToList().Select((v, i) => new { Index = i, Value = v }).Where(p => !p.Value).Select(p => p.Index).ToList();

        if (usableIndices.Count == 0)
        {
            // All clips used, let's reset
            clipsUsed = new bool[clipsUsed.Length];
            usableIndices = clipsUsed.ToList().Select((v, i) => new { Index = i, Value = v }).Where(p => !p.Value).Select(p => p.Index).ToList();
        }

        int chosenIndex = usableIndices[Random.Range(0, usableIndices.Count)];
        // Marking the flag through the ref parameter updates the field's array, so the next call
        // for this category skips this clip.
        clipsUsed[chosenIndex] = true; // Register as used

        return clips[chosenIndex];
    }

    #endregion
}
