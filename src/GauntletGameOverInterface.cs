/*
 * Shows the gauntlet game-over screen. Enabling it turns on every object in interfaceObjs, writes
 * the run time and plays the all-dead voice; disabling it turns them off again. After a one-second
 * wait, Update hands over to RewiredUpdate, which polls controllers 0–3 and maps A, X and Y to the
 * first three UnityEvents. The actions those choices trigger are whatever is attached to
 * interfaceEvents.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Rewired;
using System;

public class GauntletGameOverInterface : MonoBehaviour 
{
    public GameObject[] interfaceObjs;
    public Text gameTimeText;
    private int cursorIndexPos;
    public GameObject cursorObj;
    public GameObject[] cursorItems;
    public Vector3 cursorOffset;
    public UnityEvent[] interfaceEvents;
    public AudioClip fxCursorMove;
    public AudioClip fxCursorSelect;
    /// <summary>
    /// Counts down once from when the component is created, and input is ignored until it reaches
    /// zero.
    /// </summary>
    private float continueDelay = 1f;

    void OnEnable()
    {
        for(int i=0;i<interfaceObjs.Length;i++)
        {
            interfaceObjs[i].SetActive(true);
        }
        gameTimeText.text = GameTime();
        DungeonMasterGame.instance.PlayVoice(DungeonMasterGame.VoiceType.AllDead);
    }
    void OnDisable()
    {
        for(int i=0;i<interfaceObjs.Length;i++)
        {
            interfaceObjs[i].SetActive(false);
        }
     }

     
    void Update () 
    {
        if (continueDelay > 0)
        {
            continueDelay -= Time.deltaTime;
        }
        else 
        {
            RewiredUpdate();
        }
    }

    Player rewire;
    void RewiredUpdate()
    {
        for (int i=0;i<4;i++)
        {
            rewire = ReInput.players.GetPlayer(i);

            if (rewire.GetButtonDown("A"))
            {
                AudioSourceManager.instance.PlayAudio(fxCursorSelect, AudioSourceManager.MixerType.FX);
                interfaceEvents[0].Invoke();
                // Breaking means only the first controller found pressing a button fires an event
                // this frame. Within one controller, A is checked before X and X before Y.
                break;
            }
            if (rewire.GetButtonDown("X"))
            {
                AudioSourceManager.instance.PlayAudio(fxCursorSelect, AudioSourceManager.MixerType.FX);
                interfaceEvents[1].Invoke();
                break;
            }
            if (rewire.GetButtonDown("Y"))
            {
                AudioSourceManager.instance.PlayAudio(fxCursorSelect, AudioSourceManager.MixerType.FX);
                interfaceEvents[2].Invoke();
                break;
            }
            
        }
    }

    private string GameTime()
    {
        float timer = ApplicationData.CurrentGameData.GauntletTime;
        TimeSpan span = TimeSpan.FromSeconds(timer);
        // Formats the time as minutes and seconds, so 125.7 seconds gives 02:05.
        return string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
    }
    
}
