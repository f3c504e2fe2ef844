/*
 * Switches the menu between screens. interfaceObjects is indexed by InterfaceState, and only the
 * current state's object is kept active. Each switch also toggles the background and clears AI
 * spawned by AISpawnController when leaving the main menu; the menu dungeon is shown only on the
 * main menu. LoadMainMenu runs a short fade transition and holds interfaceLock meanwhile, so the
 * other Load calls do nothing until it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuInterfaceController : MonoBehaviour 
{
    /// <summary>
    /// Order matters: each value's number is the index of its screen in interfaceObjects.
    /// </summary>
    public enum InterfaceState
    {
        MainMenu,
        GameMode,
        Tournament,
        Gauntlet,
        Survival,
        DungeonBall,
        Tutorial,
        Freeplay
    }
    public InterfaceState interfaceState;

    public GameObject[] interfaceObjects;
    public GameObject backgroundObject;

    private bool interfaceLock;

    private void Start()
    {
        // Everything starts hidden, so only the screen for the initial interfaceState ends up
        // visible.
        for (int i=0;i<interfaceObjects.Length;i++)
        {
            interfaceObjects[i].SetActive(false);
        }
        backgroundObject.SetActive(false);

        SetInterfaceObjects();
        GetComponent<MenuAudioController>().PlayWelcome();
    }
    public void SetInterface(InterfaceState _state)
    {
        // Selecting the current state does nothing, which leaves its screen visible instead of
        // hiding it.
        if (interfaceState != _state)
        {
            interfaceObjects[(int)interfaceState].SetActive(false);
            interfaceState = _state;
            SetInterfaceObjects();
        }
    }

    private void SetInterfaceObjects()
    {
        interfaceObjects[(int)interfaceState].SetActive(true);

        if (interfaceState == InterfaceState.MainMenu)
        {
            backgroundObject.SetActive(false);
        }
        else 
        {
            backgroundObject.SetActive(true);
        }
        if (interfaceState != InterfaceState.MainMenu)
        {
            AISpawnController.instance.RemoveAllSpawnedAI();
        }
        if (interfaceState == InterfaceState.MainMenu)
        {
            MenuDungeonController.instance.gameObject.SetActive(true);
        }
        else 
        {
            MenuDungeonController.instance.gameObject.SetActive(false);
        }
    }
    public void LoadMainMenu()
    {
        StartCoroutine(LoadMainMenuDelay());
    }
    /// <summary>
    /// Fades in for 0.2 s, switches screens behind the fade, waits one physics step, then fades out
    /// over 0.4 s. The second SetInterface call finds the state already MainMenu and does nothing.
    /// </summary>
    IEnumerator LoadMainMenuDelay()
    {
        FadeController.instance.StartFadeIn(0.2f);
        interfaceLock = true;
        yield return new WaitForSeconds(0.2f);

        SetInterface(InterfaceState.MainMenu);
        yield return new WaitForFixedUpdate();
        FadeController.instance.StartFadeOut(0.4f);
        SetInterface(InterfaceState.MainMenu);
        yield return new WaitForSeconds(0.1f);



        GetComponent<MenuAudioController>().PlayWelcome();

        // Released once the fade-out has run for 0.1 s, so Load calls made during the transition
        // are dropped.
        interfaceLock = false;
    }

    public void LoadGameMode()
    {
        if(!interfaceLock)
        {
            SetInterface(InterfaceState.GameMode);
        }
    }


    public void LoadTournament()
    {
        if (!interfaceLock)
        {
            SetInterface(InterfaceState.Tournament);
        }
    }

    public void LoadGauntlet()
    {
        if(!interfaceLock)
        {
            SetInterface(InterfaceState.Gauntlet);
        }
    }


    public void LoadSurvival()
    {
        if(!interfaceLock)
        {
            SetInterface(InterfaceState.Survival);
        }
    }
    public void LoadDungeonBall()
    {
        if(!interfaceLock)
        {
            SetInterface(InterfaceState.DungeonBall);
        }
    }

    public void LoadTutorial()
    {
        if(!interfaceLock)
        {
            SetInterface(InterfaceState.Tutorial);
        }
    }
    public void LoadFreeplay()
    {
        if(!interfaceLock)
        {
            SetInterface(InterfaceState.Freeplay);
        }
    }

}
