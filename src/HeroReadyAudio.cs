/*
 * Plays a spoken ready line for a hero through the shared AudioSourceManager on its NPC mixer.
 * PlayReady maps the hero to that hero's clip array and its own flag array. GetAudioClip then
 * picks a random clip not yet used in the current round, so a hero repeats no line until all of
 * its lines have played. The flag arrays start null and are created on first use.
 */
using UnityEngine;
using System.Linq;

public class HeroReadyAudio : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Set in Awake, so callers must not use it before this component has awoken; with several
    /// copies it holds the last one to wake.
    /// </summary>
    public static HeroReadyAudio instance;

    public AudioClip[] albertReady;
    /// <summary>
    /// Parallel to albertReady: true at an index means that clip has played in the current round.
    /// Each hero keeps a separate array, so one hero's rotation does not affect another's.
    /// </summary>
    private bool[] usedAlbertFX;

    public AudioClip[] cosmosReady;
    private bool[] usedCosmosFX;

    public AudioClip[] drakeReady;
    private bool[] usedDrakeFX;

    public AudioClip[] freyaReady;
    private bool[] usedFreyaFX;

    public AudioClip[] gasketReady;
    private bool[] usedGasketFX;

    public AudioClip[] helgaReady;
    private bool[] usedHelgaFX;

    public AudioClip[] lunaReady;
    private bool[] usedLunaFX;

    public AudioClip[] reginaldReady;
    private bool[] usedReginaldFX;

    #endregion
    #region Unity Methods

    void Awake()
    {
        instance = this;
    }

    #endregion
    #region Game Methods

    public void PlayReady(HeroType _hero)
    {
        switch (_hero)
        {
            case HeroType.Albert:
                AudioSourceManager.instance.PlayAudio(GetAudioClip(ref albertReady, ref usedAlbertFX), AudioSourceManager.MixerType.NPC);
                break;
            case HeroType.Cosmos:
                AudioSourceManager.instance.PlayAudio(GetAudioClip(ref cosmosReady, ref usedCosmosFX), AudioSourceManager.MixerType.NPC);
                break;
            case HeroType.Drake:
                AudioSourceManager.instance.PlayAudio(GetAudioClip(ref drakeReady, ref usedDrakeFX), AudioSourceManager.MixerType.NPC);
                break;
            case HeroType.Freya:
                AudioSourceManager.instance.PlayAudio(GetAudioClip(ref freyaReady, ref usedFreyaFX), AudioSourceManager.MixerType.NPC);
                break;
            case HeroType.Gasket:
                AudioSourceManager.instance.PlayAudio(GetAudioClip(ref gasketReady, ref usedGasketFX), AudioSourceManager.MixerType.NPC);
                break;
            case HeroType.Helga:
                AudioSourceManager.instance.PlayAudio(GetAudioClip(ref helgaReady, ref usedHelgaFX), AudioSourceManager.MixerType.NPC);
                break;
            case HeroType.Luna:
                AudioSourceManager.instance.PlayAudio(GetAudioClip(ref lunaReady, ref usedLunaFX), AudioSourceManager.MixerType.NPC);
                break;
            case HeroType.Reginald:
                AudioSourceManager.instance.PlayAudio(GetAudioClip(ref reginaldReady, ref usedReginaldFX), AudioSourceManager.MixerType.NPC);
                break;
            // Hero types without a case play nothing.
            default:
                break;
        }
    }

    /// <returns>The audiclip.</returns>
    /// <param name="clips">Clips.</param>
    /// <param name="clipsUsed">Clips used.</param>
    AudioClip GetAudioClip(ref AudioClip[] clips, ref bool[] clipsUsed)
    {
        // clipsUsed is passed by ref so the array created here, and the reset below, are stored
        // back into the caller's field and persist between calls.
        if (clipsUsed == null || clipsUsed.Length == 0)
        {
            clipsUsed = new bool[clips.Length];
        }

        // Collects the indices still false; for flags [true, false, false] this yields [1, 2].
        var usableIndices = clipsUsed.ToList().Select((v, i) => new { Index = i, Value = v }).Where(p => !p.Value).Select(p => p.Index).ToList();

        if ( usableIndices.Count == 0)
        {
            // All clips used, let's reset
            clipsUsed = new bool[clipsUsed.Length];
            usableIndices = clipsUsed.ToList().Select((v, i) => new { Index = i, Value = v }).Where(p => !p.Value).Select(p => p.Index).ToList();
        }

        int chosenIndex = usableIndices[Random.Range(0, usableIndices.Count)];
        clipsUsed[chosenIndex] = true; // Register as used

        return clips[chosenIndex];
    }

    #endregion
}
