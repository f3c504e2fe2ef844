/*
 * Plays interface sound effects on the FX mixer through AudioSourceManager, reached by other
 * scripts via the static instance set in Awake.
 */
using UnityEngine;

public class InterfaceAudio : MonoBehaviour
{
    #region Variables

    public static InterfaceAudio instance;

    public enum AudioType { Select, Back, Move, Fail, Crowd };

    public AudioClip[] fxAudio;
    public AudioClip[] fxCrowd;

    #endregion
    #region Unity Methods

    void Awake()
    {
        instance = this;
    }

    #endregion
    #region Game Methods

    public void PlayAudio(InterfaceAudio.AudioType audioType)
    {
        // The enum value is the index, so fxAudio must be ordered Select, Back, Move, Fail at 0 to
        // 3; Crowd maps to index 4 here, not to fxCrowd.
        AudioSourceManager.instance.PlayAudio(fxAudio[(int)audioType], AudioSourceManager.MixerType.FX);
    }

    public void PlaySelectAudio()
    {
        PlayAudio(AudioType.Select);
    }

    public void PlayBackAudio()
    {
        PlayAudio(AudioType.Back);
    }

    public void PlayMoveAudio()
    {
        PlayAudio(AudioType.Move);
    }

    public void PlayFailAudio()
    {
        PlayAudio(AudioType.Fail);
    }

    public void PlayCrowdAudio()
    {
        AudioSourceManager.instance.PlayAudio(fxCrowd[Random.Range(0, (fxCrowd.Length))], AudioSourceManager.MixerType.FX);
    }

    #endregion
}
