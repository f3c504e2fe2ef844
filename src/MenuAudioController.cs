/*
 * Plays menu interface sounds. Each public method passes one of the assigned clips to the shared
 * AudioSourceManager on its FX mixer channel. MenuInterfaceController calls PlayWelcome on start
 * and after returning to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuAudioController : MonoBehaviour 
{
    public AudioClip interfaceSelect;
    public AudioClip interfaceBack;
    public AudioClip interfaceMove;
    public AudioClip interfaceFail;

    public AudioClip fxWelcome;
    public void PlaySelect()
    {
        AudioSourceManager.instance.PlayAudio(interfaceSelect, AudioSourceManager.MixerType.FX);
    }
    public void PlayBack()
    {
        AudioSourceManager.instance.PlayAudio(interfaceBack, AudioSourceManager.MixerType.FX);
    }
    public void PlayMove()
    {
        AudioSourceManager.instance.PlayAudio(interfaceMove, AudioSourceManager.MixerType.FX);
    }
    public void PlayFail()
    {
        AudioSourceManager.instance.PlayAudio(interfaceFail, AudioSourceManager.MixerType.FX);
    }
    public void PlayWelcome()
    {
        AudioSourceManager.instance.PlayAudio(fxWelcome, AudioSourceManager.MixerType.FX);
    }
}
