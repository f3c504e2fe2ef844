/*
 * Runs one player's path through the pre-game load-out screens as a state machine over
 * InterfaceState. Setting CurrentInterfaceState hides the old state's panel and shows the new one
 * through SetInterfaceActive, which also does per-state setup such as resetting player data on
 * hero select. The child panels call the public methods here to move between states and notify
 * GameLoadOutController, and which state comes next often depends on the game mode. Player data is
 * found by id in the controller's tempPlayerData on every read.
 */
using UnityEngine;
using System.Collections;

public class PlayerInterfaceController : MonoBehaviour {

	public int playerId;

	public GameObject joinInterfaceObj;
	public GameObject totemInterfaceObj;
	public GameObject teamInterfaceObj;
	public GameObject heroInterfaceObj;
	public GameObject experienceInterfaceObj;
	public GameObject dugoutCountdownInterfaceObj;

	public GameObject dugoutInterfaceObj;
	public GameObject trainerInterfaceObj;
	public GameObject shopInterfaceObj;
	public GameObject inventoryObj;

	public GameObject readyInterfaceObj;

	public GameObject gameOverInterfaceObj;

	public PlayerCardInterface playerCardInterface;

	public GameLoadOutController gameLoadOutController;

	/// <summary>
	/// Starts at Null, which has no case in SetInterfaceActive, so the first real assignment only
	/// activates a panel.
	/// </summary>
	private InterfaceState _currentInterfaceState;

	void OnEnable(){

		// Subscribed while enabled and removed in OnDisable, so the static event never reaches a
		// disabled controller.
		GameLoadOutController.OnHeroSelectUpdate += OnHeroSelectUpdate;

		playerCardInterface.gameObject.SetActive (false);

	}

	void OnDisable(){

		GameLoadOutController.OnHeroSelectUpdate -= OnHeroSelectUpdate;
	}



	/// <summary>
	/// Linear search of the shared tempPlayerData array by playerId; it returns null when none
	/// matches, so every caller here relies on an entry for this id existing.
	/// </summary>
	public PlayerData ThisPlayerData{

		get{ 

			PlayerData[] _placedPlayers = GameLoadOutController.instance.tempPlayerData;

			for (int i = 0; i < _placedPlayers.Length; i++) {

				if (_placedPlayers [i].playerId == playerId) {

					return _placedPlayers [i];

				}

			}

			return null;
		
		}

	}

	private void ResetPlayerData(){
	
		// Each field is taken from a fresh PlayerData, restoring the default points, ability
		// levels, gold and items.
		ThisPlayerData.AbilityPoints = new PlayerData ().AbilityPoints;
		ThisPlayerData.HeroAbilityLevels = new PlayerData().HeroAbilityLevels;
		ThisPlayerData.Gold = new PlayerData().Gold;
		ThisPlayerData.PlayerItemIds = new PlayerData().PlayerItemIds;

		// Rookie tournament games start with ability slot 1 already at level 1.
		if(ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.TournamentRookie)
			ThisPlayerData.HeroAbilityLevels[1] = 1;
		
		shopInterfaceObj.GetComponent<ShopInterface> ().UpdateInterface ();

	}

	public void PlayerJoin(){

		if(ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet){

			ThisPlayerData.playerId = playerId;

			// Gauntlet mode skips team selection: the team is the player id cast to Team, except
			// ids 2 and 3, which become Viper and Unicorn.
			Team startTeam = (Team)playerId;

			if (playerId == 3)
				startTeam = Team.Unicorn;

			else if (playerId == 2)
				startTeam = Team.Viper;

			ThisPlayerData.Team = startTeam;

			CurrentInterfaceState = InterfaceState.HeroSelect;

			heroInterfaceObj.GetComponent<HeroInterface> ().SetStartHero (GameLoadOutController.instance.GetRandomAvailableHero ());
			heroInterfaceObj.GetComponent<HeroInterface> ().InfiniteTimer ();

		}else
			CurrentInterfaceState = InterfaceState.TeamSelect;

		GameLoadOutController.instance.PlayerReady ();

		GameLoadOutController.instance.UpdatePlayerActive ();

	}

	public void SetCoin(int coinIndex){
		
		totemInterfaceObj.GetComponent<TotemInterface> ().SetPickCoin (coinIndex);

	}

	public void SetupTotemInterface () {
	
		totemInterfaceObj.GetComponent<TotemInterface> ().SetUpTotem (ThisPlayerData.Team, ThisPlayerData.Name);

	}

	public void TeamSelect(Team _team){

		ThisPlayerData.playerId = playerId;

		ThisPlayerData.Team = _team;

		DungeonMasterLoadOut.instance.PlayVoice (_team);

		CurrentInterfaceState = InterfaceState.HeroSelect;

		heroInterfaceObj.GetComponent<HeroInterface> ().SetStartHero (GameLoadOutController.instance.GetRandomAvailableHero ());

	}

	public void ActivateTimedHeroInterface(HeroType rndStartHero, float time){

		CurrentInterfaceState = InterfaceState.HeroSelect;

		heroInterfaceObj.GetComponent<HeroInterface> ().SetStartHero (rndStartHero);

		StartCoroutine (HeroSelectTimer (time));


	}

	/// <summary>
	/// Counts down once per physics step and sends remaining time plus one to the hero panel, so
	/// 2.3 s left is sent as 3.3; it stops when time runs out or when the state leaves HeroSelect,
	/// such as after a pick.
	/// </summary>
	IEnumerator HeroSelectTimer(float time){

		float heroSelectTimer = time;

		while (heroSelectTimer > 0) {

			if (heroSelectTimer > 0)
				SetHeroTimer (heroSelectTimer + 1);
			else
				SetHeroTimer (0);

			heroSelectTimer -= Time.deltaTime;

			yield return new WaitForFixedUpdate ();

			if (CurrentInterfaceState != InterfaceState.HeroSelect)
				break;

		}



	}

	public void SetHeroTimer(float remainingTime){

		// While the hero panel is randomising, countdown updates are dropped.
		if (heroInterfaceObj.GetComponent<HeroInterface> ().isRandoming)
			return;

		heroInterfaceObj.GetComponent<HeroInterface> ().SetCountDownText(remainingTime);

	}

	public void RandomHeroSelect(int targetHero = -1){

		heroInterfaceObj.GetComponent<HeroInterface> ().RandomHero(targetHero);

	}


	public void HeroSelect(HeroType _hero){

		ThisPlayerData.Hero = _hero;

		DungeonMasterLoadOut.instance.PlayVoice (_hero);

		// Rookie tournament goes straight to Ready, Gauntlet to the dugout, and every other mode
		// waits for the dugout phase.
		if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.TournamentRookie) {

			CurrentInterfaceState = InterfaceState.Ready;

			GameLoadOutController.instance.PlayerReady ();

		}else if(ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet){

			CurrentInterfaceState = InterfaceState.Dugout;

		}else{

			CurrentInterfaceState = InterfaceState.WaitForDugOut;

		}

		gameLoadOutController.PlayerHeroSelect (playerId);

		InterfaceAudio.instance.PlayCrowdAudio();

	}

	public void DugOutTrainerSelect(){

		CurrentInterfaceState = InterfaceState.Trainer;

	}

	public void DugOutShopSelect(){

		CurrentInterfaceState = InterfaceState.Shop;

	}

	public void DugOutInventorySelect(){

		CurrentInterfaceState = InterfaceState.Inventory;

	}

	public void SetDugOutTimer(float remainingTime){

		dugoutCountdownInterfaceObj.GetComponent<DugOutCountdownInterface> ().SetCountDownText (remainingTime);

	}

	public void DugOutReadySelect(){

		CurrentInterfaceState = InterfaceState.Ready;

		GameLoadOutController.instance.PlayerReady ();

	}

	public bool DugOutBack(){

		// Backing out of the dugout works only in the first Gauntlet section: it reopens hero
		// select with the hero deselected and returns true; otherwise nothing changes and it
		// returns false.
		if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet && ApplicationData.CurrentGameData.DungeonSection == 1) {

			gameLoadOutController.PlayerHeroSelect (playerId);

			CurrentInterfaceState = InterfaceState.HeroSelect;

			heroInterfaceObj.GetComponent<HeroInterface> ().DeselectHero ();

			return true;


		}

		return false;

	}

	public void TrainerBack(){

		CurrentInterfaceState = InterfaceState.Dugout;

	}

	public void ShopBack(){

		CurrentInterfaceState = InterfaceState.Dugout;

	}

	public void InventoryBack(){

		CurrentInterfaceState = InterfaceState.Dugout;

	}

	public void ReadyBack(){

		// Ignored once the load-out controller locks ready states.
		if (GameLoadOutController.instance.dugoutReadyLocked)
			return;
		
		InterfaceAudio.instance.PlayAudio (InterfaceAudio.AudioType.Back);

		// Rookie tournament games go back to hero select and others to the dugout; PlayerReady
		// runs after the state changes in both branches.
		if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.TournamentRookie) {

			CurrentInterfaceState = InterfaceState.HeroSelect;

			GameLoadOutController.instance.PlayerReady ();

 		}else{

			CurrentInterfaceState = InterfaceState.Dugout;

			GameLoadOutController.instance.PlayerReady ();

		}

	}

	public void Back(){

		// Join and Totem ignore Back, and HeroSelect only returns to Join in Gauntlet mode; Rookie
		// tournament returns early.
		if (CurrentInterfaceState == InterfaceState.Join || CurrentInterfaceState == InterfaceState.Totem || CurrentInterfaceState == InterfaceState.HeroSelect) {

			if (CurrentInterfaceState == InterfaceState.HeroSelect) {

				if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.TournamentRookie)
					return;

				if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
					CurrentInterfaceState = InterfaceState.Join;

					if (CurrentInterfaceState == InterfaceState.Join) {

						GameLoadOutController.instance.UpdatePlayerActive ();

						GameLoadOutController.instance.PlayerReady ();

					}

				}

			}

		} else {

			// Every other state steps back to the enum value one lower, e.g. TeamSelect (3) to
			// Totem (2) or Dugout (7) to Experience (6).
			InterfaceState nextState = (InterfaceState)((int)CurrentInterfaceState - 1);

			CurrentInterfaceState = nextState;

			if (CurrentInterfaceState == InterfaceState.Join) {

				GameLoadOutController.instance.UpdatePlayerActive ();

				GameLoadOutController.instance.PlayerReady ();

			}

			InterfaceAudio.instance.PlayAudio (InterfaceAudio.AudioType.Back);
		}

	}

	public void CloseGameOver(){
		
		GameLoadOutController.instance.GameOverReady ();


	}

	#region NAVIGATION
	public InterfaceState CurrentInterfaceState{

		get{ return _currentInterfaceState; }

		set{ 

			// Assigning the current state again does nothing, so setup such as ResetPlayerData
			// runs only on a real change.
			if (_currentInterfaceState != value) {

				// The old panel is switched off before the new one is switched on, so Winner and
				// Loser, which share the game-over panel, leave it active when switching between
				// them.
				SetInterfaceActive (_currentInterfaceState, false);

				_currentInterfaceState = value;

				SetInterfaceActive (_currentInterfaceState, true);

			}

		}

	}

	private void SetInterfaceActive(InterfaceState _state, bool _active){

		switch (_state) {

		case InterfaceState.Join:

			// The player card is hidden when Join, Totem or TeamSelect open and shown again from
			// HeroSelect, Experience and Dugout.
			if (_active && playerCardInterface.gameObject.activeSelf) {

				playerCardInterface.Disable ();

			}

			joinInterfaceObj.SetActive (_active);

			break;

		case InterfaceState.Totem:

			if (_active && playerCardInterface.gameObject.activeSelf) {

				playerCardInterface.Disable ();

			}

			totemInterfaceObj.SetActive (_active);

			if (_active) {
			
				SetupTotemInterface ();

			}

			break;

		case InterfaceState.TeamSelect:

			if (_active && playerCardInterface.gameObject.activeSelf) {

				playerCardInterface.Disable ();

			}

			teamInterfaceObj.SetActive (_active);

			break;

		case InterfaceState.HeroSelect:

			if (_active) {

				// Every entry to hero select re-runs PlayerHeroSelect and ResetPlayerData, so
				// returning here from the dugout restores points, levels, gold and items to their
				// defaults.
				dugoutCountdownInterfaceObj.SetActive (false);

				playerCardInterface.gameObject.SetActive (true);

				playerCardInterface.Enable ();

				gameLoadOutController.PlayerHeroSelect (playerId);

				ResetPlayerData ();

			}

			heroInterfaceObj.SetActive (_active);

			break;

		case InterfaceState.Experience:

			experienceInterfaceObj.SetActive (_active);

			if (_active) {

				// An inactive parent would keep the panel hidden even after SetActive(true), so
				// the parent is switched on first when needed.
				if (!experienceInterfaceObj.transform.parent.gameObject.activeSelf)
					experienceInterfaceObj.transform.parent.gameObject.SetActive (true);

				dugoutCountdownInterfaceObj.SetActive (true);

				playerCardInterface.gameObject.SetActive (true);

				playerCardInterface.Initiate (ThisPlayerData.Hero, ThisPlayerData.Team, ThisPlayerData);

				playerCardInterface.Enable ();


			}

			break;

		case InterfaceState.Dugout:

			if (_active) {

				dugoutCountdownInterfaceObj.SetActive (true);

				if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {

					dugoutCountdownInterfaceObj.GetComponent<DugOutCountdownInterface> ().SetInfiniteText ();

				}

				playerCardInterface.gameObject.SetActive (true);

				playerCardInterface.Enable ();

			}

			dugoutInterfaceObj.SetActive (_active);
			break;

		case InterfaceState.Trainer:

			trainerInterfaceObj.SetActive (_active);

			break;

		case InterfaceState.Shop:

			shopInterfaceObj.SetActive (_active);

			break;

		case InterfaceState.Inventory:

			inventoryObj.SetActive (_active);

			break;

			

		case InterfaceState.Ready:

			// This runs on exit as well as entry; leaving Ready for the dugout still shows the
			// countdown because the new state is activated afterwards.
			dugoutCountdownInterfaceObj.SetActive (false);

			readyInterfaceObj.SetActive (_active);

			if (_active) {

				HeroReadyAudio.instance.PlayReady (ThisPlayerData.Hero);

			}

			break;

		case InterfaceState.Winner:

			gameOverInterfaceObj.SetActive (_active);

			gameOverInterfaceObj.GetComponent<GameOverInterface> ().SetPortrait (ThisPlayerData.Hero, ThisPlayerData.Team, true);

			break;

		case InterfaceState.Loser:

			gameOverInterfaceObj.SetActive (_active);

			gameOverInterfaceObj.GetComponent<GameOverInterface> ().SetPortrait (ThisPlayerData.Hero, ThisPlayerData.Team, false);

			break;

		}
			

	}

	public void OnHeroSelectUpdate(int _playerId){

		// The event fires for any player id, so the card is refreshed only for this controller's
		// player and only while it is visible.
		if (playerCardInterface.gameObject.activeSelf && playerId == _playerId) {

			playerCardInterface.Initiate (ThisPlayerData.Hero, ThisPlayerData.Team, ThisPlayerData);

		}

	}

	/// <summary>
	/// Back relies on this order, so reordering or inserting states changes where Back leads.
	/// </summary>
	public enum InterfaceState { Null, Join, Totem, TeamSelect, HeroSelect, WaitForDugOut, Experience, Dugout, Trainer, Inventory, Shop, Ready, Winner, Loser }

	#endregion

}
