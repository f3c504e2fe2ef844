/*
 * Shows the gauntlet victory screen. Enabling it turns on interfaceObjs and compares this run's
 * time with the stored best. After a one-second delay, any of controllers 0–3 pressing A calls
 * GauntletController.EndGameComplete. SetGameTime both updates the record and chooses which of two
 * panels to show.
 */
using UnityEngine.UI;
using UnityEngine;
using Rewired;
using System;
public class GauntletVictoryInterface : MonoBehaviour 
{
    public GameObject[] interfaceObjs;
    public GameObject oldTimeObj;
    public GameObject newTimeObj;

    public Text oldTimeText;
    public Text bestTimeText;
    public Text newTimeText;

    private float continueDelay = 1f;

    void OnEnable()
    {
        for(int i=0;i<interfaceObjs.Length;i++)
        {
            interfaceObjs[i].SetActive(true);
        }
        SetGameTime();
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
                // The break stops the loop, so the end call happens once even if several players
                // press A in the same frame.
                GauntletController.instance.EndGameComplete();
                break;
            }
            
        }
    }

    private void SetGameTime()
    {
        float bestTimer = ApplicationData.Gauntlet_GoblinKing_BestTime;
        TimeSpan bestSpan = TimeSpan.FromSeconds(bestTimer);
        string bestTimeString = string.Format("{0:00}:{1:00}", bestSpan.Minutes, bestSpan.Seconds);

        float timer = ApplicationData.CurrentGameData.GauntletTime;
        TimeSpan timerSpan = TimeSpan.FromSeconds(timer);
        string timerString = string.Format("{0:00}:{1:00}", timerSpan.Minutes, timerSpan.Seconds);

        Debug.Log("Timer: " + timer + "  besttime: " + bestTimer);
        
        // Only a strictly lower time wins, so equalling the best keeps the old record. With a best
        // of 95 s and a run of 90 s, it stores 90 and shows the new-time panel with 01:30.
        if (timer < bestTimer)
        {
            ApplicationData.Gauntlet_GoblinKing_BestTime = timer;
            
            newTimeObj.SetActive(true);
            oldTimeObj.SetActive(false);

            newTimeText.text = timerString;
        }
        else 
        {
            // Otherwise the old-time panel shows this run beside the unchanged best.
            oldTimeObj.SetActive(true);
            newTimeObj.SetActive(false);

            oldTimeText.text = timerString;
            bestTimeText.text = bestTimeString;
        }
    }
}
