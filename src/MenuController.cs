/*
 * Drives the main menu. Each button handler either starts a fresh game session in a chosen mode
 * and fades to the matching scene, or fades to the credits, or quits. Awake clears any previous
 * session, so a player who returns to the menu begins with no game data.
 */
using UnityEngine;

public class MenuController : MonoBehaviour 
{
	public static MenuController instance;

	void Awake()
	{
		instance = this;
		ApplicationData.CurrentGameData = null;
	}

	void Start () 
	{
		Cursor.visible = false;
	}

	public void LoadTournamentLeague()
	{
		ApplicationData.CurrentGameData = new GameData();
		ApplicationData.CurrentGameData.CurrentGameMode = GameMode.ModeType.Tournament;
        // Tournament mode goes through the local lobby first, while the rookie and gauntlet modes
        // go straight to the load-out scene.
        FadeController.instance.StartFadeIn("LocalLobby");
    }

	public void LoadTournamentRookie()
	{
		ApplicationData.CurrentGameData = new GameData();
		ApplicationData.CurrentGameData.CurrentGameMode = GameMode.ModeType.TournamentRookie;
        FadeController.instance.StartFadeIn("GameLoadOut");
    }

    public void LoadGauntlet()
    {
		ApplicationData.CurrentGameData = new GameData();
		ApplicationData.CurrentGameData.CurrentGameMode = GameMode.ModeType.Gauntlet;
        FadeController.instance.StartFadeIn("GameLoadOut");
    }
	
	public void LoadCredits()
	{
        FadeController.instance.StartFadeIn("Credits");
    }

    public void QuitGame()
	{
		Application.Quit();
	}
}
