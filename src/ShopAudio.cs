/*
 * Plays shop sounds through AudioSourceManager: fixed effect clips on the FX mixer and rotating
 * voice lines on the NPC mixer. Each voice category pairs a public clip array with a private flag
 * array. GetAudioClip picks a random unplayed clip from that category and marks it played,
 * starting a new round once every clip in the category has played.
 */
using UnityEngine;
using System.Linq;

public class ShopAudio : MonoBehaviour
{
    #region Variables

    public static ShopAudio instance;

    public AudioClip shopEnterFx;
    public AudioClip shopBuyFx;

    public AudioClip[] shopEnter;
    private bool[] usedEnterFX;

    public AudioClip[] shopExit;
    private bool[] usedExitFX;

    public AudioClip[] shopFail;
    private bool[] usedFailFX;

    public AudioClip[] shopPurchase;
    private bool[] usedPurchaseFX;

    public AudioClip[] shopSoldOut;
    private bool[] usedSoldOutFX;

    public AudioClip[] shopBribe;
    private bool[] usedBribeFX;

    #endregion
    #region Unity Methods

    void Awake()
    {
        instance = this;
    }

    #endregion
    #region Game Methods

    public void PlaySoldOut()
    {
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref shopSoldOut, ref usedSoldOutFX), AudioSourceManager.MixerType.NPC);
    }

    public void PlayBribe()
    {
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref shopBribe, ref usedBribeFX), AudioSourceManager.MixerType.NPC);
    }


    /// <summary>
    /// The fixed purchase effect and a voice line are started back to back, one per mixer.
    /// </summary>
    public void PlayPurchase()
    {
        AudioSourceManager.instance.PlayAudio(shopBuyFx, AudioSourceManager.MixerType.FX);
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref shopPurchase, ref usedPurchaseFX), AudioSourceManager.MixerType.NPC);
    }

    public void PlayEnter()
    {
        AudioSourceManager.instance.PlayAudio(shopEnterFx, AudioSourceManager.MixerType.FX);
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref shopEnter, ref usedEnterFX), AudioSourceManager.MixerType.NPC);
    }

    public void PlayExit()
    {
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref shopExit, ref usedExitFX), AudioSourceManager.MixerType.NPC);
    }

    public void PlayFail()
    {
        AudioSourceManager.instance.PlayAudio(GetAudioClip(ref shopFail, ref usedFailFX), AudioSourceManager.MixerType.NPC);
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

        // Example with three clips: after indices 2 and 0 have played, the only usable index is 1.
        // On the next call all flags are true, so a fresh array clears them and any of the three,
        // including 1 again, can be picked.
        if (usableIndices.Count == 0)
        {
            // All clips used, let's reset
            clipsUsed = new bool[clipsUsed.Length];
            usableIndices = clipsUsed.ToList().Select((v, i) => new { Index = i, Value = v }).Where(p => !p.Value).Select(p => p.Index).ToList();
        }

        // Random.Range with int arguments excludes the upper bound, so the result indexes
        // usableIndices; an empty clips array leaves the list empty and this lookup throws.
        int chosenIndex = usableIndices[Random.Range(0, usableIndices.Count)];
        clipsUsed[chosenIndex] = true; // Register as used

        return clips[chosenIndex];
    }

    #endregion
}
