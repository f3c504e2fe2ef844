/*
 * Pauses the game for whichever of four Rewired players presses Start. The pause sets
 * Time.timeScale to 0 and shows a menu whose cursor any player can move. Because time is frozen,
 * input delays and waits use TimeScaleIndependentUpdate instead of scaled time. Menu choices
 * invoke interfaceEvents by cursor index, and the pausing player's id is kept for handlers such as
 * GauntletController.EjectPlayer.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using UnityEngine.SceneManagement;

public class PauseController : MonoBehaviour
{
    public static PauseController instance;

    private Player rewire;
    private TimeScaleIndependentUpdate independentTime;
    [HideInInspector]
    public bool gamePaused;

    public GameObject pauseInterfaceObj;
    /// <summary>
    /// Minimum seconds between cursor steps; one countdown, curLastInputTime, is shared by all
    /// players.
    /// </summary>
    private float lastInputTime = 0.2f;
    private float curLastInputTime;
    private int cursorIndexPos;
    public GameObject cursorObj;
    public GameObject[] cursorItems;
    public Vector3 cursorOffset;

    public AudioClip fxCursorMove;
    public AudioClip fxCursorSelect;

    /// <summary>
    /// The player who opened the menu, or -1 until anyone has.
    /// </summary>
    [HideInInspector]
    public int playerPausedId = -1;

    public bool ejectPlayerActive = true;
    /// <summary>
    /// InterfaceSelect invokes the entry at the cursor's index, so this needs at least as many
    /// entries as cursorItems.
    /// </summary>
    public UnityEngine.Events.UnityEvent[] interfaceEvents;

    void Awake()
    {
        instance = this;
        independentTime = GetComponent<TimeScaleIndependentUpdate>();
    }

    void Update()
    {
        InterfaceUpdate();
    }

    /// <summary>
    /// Opening freezes time, records the player and returns the cursor to the first item. Closing
    /// sets timeScale to 1, whatever it was before the pause.
    /// </summary>
    public void PauseGame(bool pauseActive, int playerId)
    {
        gamePaused = pauseActive;
        pauseInterfaceObj.SetActive(pauseActive);
        if (CameraShake.instance != null) { CameraShake.instance.EndShake(); }

        if (pauseActive)
        {
            Time.timeScale = 0;
            playerPausedId = playerId;
            cursorIndexPos = 0;
            cursorObj.transform.position = cursorItems[cursorIndexPos].transform.position + cursorOffset;

            if(AudioSourceManager.instance != null)
            {
                AudioSourceManager.instance.SetPauseSnap();
            }
        }
        else
        {
            Time.timeScale = 1;
            if (AudioSourceManager.instance != null)
            {
                AudioSourceManager.instance.SetMainSnap();
            }
        }
    }

    private void InterfaceSelect(int indexPos)
    {
        interfaceEvents[indexPos].Invoke();
    }

    private void InterfaceUpdate()
    {
        // Unscaled delta, since Time.deltaTime is zero while timeScale is 0.
        curLastInputTime -= independentTime.deltaTime;

        if (GauntletController.instance != null && GauntletController.instance.gameState == GauntletController.GameState.GameOver)
            return;

        if (gamePaused)
        {
            for (int i = 0; i < 4; i++)
            {
                rewire = ReInput.players.GetPlayer(i);

                // An axis value past 0.3 counts as a step; positive moves up the list, which
                // lowers the index.
                if (Mathf.Abs(rewire.GetAxis("Move Vertical")) > 0.3f && curLastInputTime <= 0)
                {
                    if (rewire.GetAxis("Move Vertical") > 0f && cursorIndexPos > 0)
                    {
                        curLastInputTime = lastInputTime;
                        cursorIndexPos--;

                        // Moving up from 2 with eject hidden lands on 1, so the cursor continues
                        // to 0.
                        if (!ejectPlayerActive && cursorIndexPos == 1)
                        {
                            cursorIndexPos = 0;
                        }

                        if(AudioSourceManager.instance != null)
                        {
                            AudioSourceManager.instance.PlayAudio(fxCursorMove, AudioSourceManager.MixerType.FX);
                        }
                       
                        cursorObj.transform.position = cursorItems[cursorIndexPos].transform.position + cursorOffset;
                    }
                    else if (rewire.GetAxis("Move Vertical") < 0f && cursorIndexPos < cursorItems.Length - 1)
                    {
                        curLastInputTime = lastInputTime;
                        cursorIndexPos++;

                        // Moving down from 0 skips the hidden item 1 and lands on 2.
                        if (!ejectPlayerActive && cursorIndexPos == 1)
                        {
                            cursorIndexPos = 2;
                        }
                        
                        if(AudioSourceManager.instance != null)
                        {
                            AudioSourceManager.instance.PlayAudio(fxCursorMove, AudioSourceManager.MixerType.FX);
                        }
                       
                        cursorObj.transform.position = cursorItems[cursorIndexPos].transform.position + cursorOffset;
                    }
                }

                if (rewire.GetButtonDown("A"))
                {
                    if(AudioSourceManager.instance != null)
                    {
                        AudioSourceManager.instance.PlayAudio(fxCursorSelect, AudioSourceManager.MixerType.FX);
                    }

                    InterfaceSelect(cursorIndexPos);
                   
                }

                if (rewire.GetButtonDown("Start"))//resume
                {
                    if(AudioSourceManager.instance != null)
                    {
                        AudioSourceManager.instance.PlayAudio(fxCursorSelect, AudioSourceManager.MixerType.FX);
                    }
                   
                    PauseGame(false, playerPausedId);
                }
            }
            
        }
        else
        {
            // Only the lowest-numbered player pressing Start in a frame opens the menu.
            for (int i = 0; i < 4; i++)
            {
                rewire = ReInput.players.GetPlayer(i);

                if (rewire.GetButtonDown("Start"))
                {
                    PauseGame(true, i);
                    break;
                }
            }
        }
    }

    public void ResumeGame()
    {
        StartCoroutine(ResumeDelay(0.2f));
    }
    /// <summary>
    /// A scaled wait would never finish while timeScale is 0.
    /// </summary>
    IEnumerator ResumeDelay(float delay)
    {
        yield return StartCoroutine(independentTime.IndependentWaitForSeconds(delay));
        PauseGame(false, playerPausedId);
    }

    public void ExitGame()
    {
        StartCoroutine(ExitGameDelay(0.2f));
    }

    public void ExitGame(float delay)
    {
       
        StartCoroutine(ExitGameDelay(delay));
    }
    /// <summary>
    /// Unpausing first makes timeScale 1 in the menu scene, since Time.timeScale carries over scene
    /// loads.
    /// </summary>
    IEnumerator ExitGameDelay(float delay)
    {
        yield return StartCoroutine(independentTime.IndependentWaitForSeconds(delay));
        PauseGame(false, playerPausedId);
        SceneManager.LoadScene("Menu");
    }
}
