/*
 * Runs the local match lobby for four controller slots. X joins, B leaves or cancels, and L1/R1
 * change team; public calls pick Tourney or Battle Royale and try to start. Every join, leave,
 * team change or mode switch ends in UpdateOverlaysAndWarnings, which keeps the warnings and
 * overlays in step with playerActive, playerTeam and playerCount. A valid start runs a 3.5 s
 * countdown; when it completes, the joined slots are written into a new GameData and the scene
 * fades to GameLoadOut.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Rewired;

public class LocalLobbyController : MonoBehaviour {

	public int playerCount;
	public MatchType curMatchType;
	
	
	
	
	public Text matchTitle;
	public Text matchInfo;
	public Text matchConditions;
	public Text matchLoading;
	public Text BackButtonText;

	string[] matchDescriptions;

	public GameObject lobbyGui;
	public GameObject[] matchOverlays;

	public GameObject[] joinButtons;

	public Image[] playerRankIcons;
	public Text[] playerRanks;
	public Text[] playerTags;
	public Sprite[] teamPanels;
	public Image[] playerPanels;

	public Sprite[] teamIcons;
	public Image[] playerTeamIcons;
	public Text[] teamTexts;

	/// <summary>
	/// Per-slot state indexed by controller id 0–3. playerTeam keeps a value even for slots that
	/// have not joined, so a later join reuses it.
	/// </summary>
	private bool[] playerActive = new bool[4];
	private Team[] playerTeam = new Team[4];


	public bool isQueing = false;
	float queTimer = 0;
	Coroutine countdownRoutine;
	public AudioClip fxCountdown;

	public enum MatchType
	{
		tourney,
		battle
	}

	public Image[] lbIcons;
	public Image[] rbIcons;

	public InterfaceCursor handCursor;

	
	Player[] rewire = new Player[4];



	void Start()
	{
		matchDescriptions = new string[2];
		matchDescriptions[0] = "Players face off in teams of two.";
		matchDescriptions[1] = "Players battle it out in a free for all.";

		lobbyGui.SetActive(true);

		SetMatchTourney();

		for(int i=0;i<4;i++)
		{
			rewire[i] = ReInput.players.GetPlayer(i);
		}
		
	}

	void Update()
	{
		if (!PauseController.instance.gamePaused)
		{
			for (int i=0;i<4;i++)
			{
				if (rewire[i].GetButtonDown("X"))
				{
					// Joining during a countdown cancels it silently, so only the join's select
					// sound plays.
					if (isQueing)
					{
						CancelQueCountdown(false);
						JoinPlayer(i);
					}
					else 
					{
						JoinPlayer(i);
					}
				}
				if (rewire[i].GetButtonDown("B"))
				{
					// During a countdown, B from any controller cancels it instead of removing
					// that player. Outside a countdown, RemovePlayer opens the pause menu for
					// slots that never joined.
					if (isQueing)
					{
						CancelQueCountdown();
					}
					else 
					{
						RemovePlayer(i);
					}
				}
				if (rewire[i].GetButtonDown("L1"))
				{
					ScrollTeam(i, -1);
				}
				if (rewire[i].GetButtonDown("R1"))
				{
					ScrollTeam(i, 1);
				}
			}
		}

		
	}

	public void SetMatchTourney()
	{
		curMatchType = MatchType.tourney;

		matchTitle.text = "Tourney";
		matchInfo.text = matchDescriptions[0];

		SetDefaultTourneyTeams();
		UpdateOverlaysAndWarnings();
	}
	public void SetMatchBattle()
	{
		curMatchType = MatchType.battle;

		matchTitle.text = "Battle Royale";
		matchInfo.text = matchDescriptions[1];

		SetDefaultBattleTeams();
		UpdateOverlaysAndWarnings();
	}

	/// <summary>
	/// Counts joined players per team and rejects any team holding exactly one or all four. With
	/// four players only a 2–2 split passes: 3+1 and 2+1+1 both return false.
	/// </summary>
	public bool CheckIfTeamsAreBalanced()
	{
		int[] teamCounts = new int[4];

		for (int i=0;i<4;i++)
		{
			if (playerActive[i])
			{
				teamCounts[(int)playerTeam[i]] += 1;
			}
		}
		for(int i=0;i<4;i++)
		{
			if (teamCounts[i] == 1 || teamCounts[i] == 4)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Ignored while already counting down, so a second coroutine cannot start. Tourney needs
	/// exactly four players with balanced teams and battle needs at least two; otherwise the fail
	/// sound plays.
	/// </summary>
	public void AttemptQue()
	{
		if (isQueing) return;

		if (curMatchType == MatchType.tourney)
		{
			if (playerCount == 4)
			{
				if (CheckIfTeamsAreBalanced() == true)
				{
					matchLoading.gameObject.SetActive(true);
					matchLoading.text = "Starting Tourney";
					countdownRoutine = StartCoroutine(StartQueCountdown());
				}
				else 
				{
					InterfaceAudio.instance.PlayFailAudio();
					FlashMatchConditions();
				}
			}
			else 
			{
				InterfaceAudio.instance.PlayFailAudio();
				FlashMatchConditions();
			}	
		}
		else 
		{		
			
			if (playerCount >= 2)
			{
				matchLoading.gameObject.SetActive(true);
				matchLoading.text = "Starting Battle Royale";

                countdownRoutine = StartCoroutine(StartQueCountdown());
			}
			else
			{
				InterfaceAudio.instance.PlayFailAudio();
				FlashMatchConditions();
			}
		}
	}


	/// <summary>
	/// isQueing is set before the first wait, so Update and ScrollTeam treat the lobby as counting
	/// down. The text grows through 3, 2, 1 and Go! over three seconds, and the game launches half
	/// a second later.
	/// </summary>
	IEnumerator StartQueCountdown()
	{
		isQueing = true;
		handCursor.DisableCursor(false);
		InterfaceAudio.instance.PlaySelectAudio();
		BackButtonText.text = "Cancel";

		GetComponent<AudioSource>().clip = fxCountdown;
		GetComponent<AudioSource>().Play();

		matchLoading.text += "\n3";
		yield return new WaitForSeconds(1f);
		matchLoading.text += " 2";
		yield return new WaitForSeconds(1f);
		matchLoading.text += " 1";
		yield return new WaitForSeconds(1f);
		matchLoading.text += " Go!";

		yield return new WaitForSeconds(0.5f);
		LaunchGame();
	}
	void LaunchGame()
	{
		ApplyPlayerData();
		FadeController.instance.StartFadeIn("GameLoadOut");
	}
	/// <summary>
	/// Builds PlayerData in slot order. playerDataIndex is the position among joined players, and
	/// TeamIndexId is the order in which each team first appears. For example, slots 0 Dragon, 2
	/// Griffon and 3 Griffon give indices 0, 1, 2 and team ids 0, 1, 1.
	/// </summary>
	void ApplyPlayerData()
	{
		// A new GameData replaces any earlier run's data before the player list is filled.
		ApplicationData.CurrentGameData = new GameData();
		ApplicationData.CurrentGameData.CurrentGameMode = GameMode.ModeType.Tournament;

		System.Collections.Generic.List<PlayerData> playerData = new System.Collections.Generic.List<PlayerData>();
		System.Collections.Generic.List<Team> teams = new System.Collections.Generic.List<Team>();

		for (int i=0; i < playerActive.Length; i++)
		{
			if (playerActive[i])
			{
				PlayerData newPlayer = new PlayerData();
				newPlayer.playerId = i;
				newPlayer.playerDataIndex = playerData.Count;
				newPlayer.Team = playerTeam[i];
				if (!teams.Contains(playerTeam[i]))
					teams.Add(playerTeam[i]);

				playerData.Add(newPlayer);
			}
		}
		for (int i=0; i < playerData.Count; i++)
		{
			playerData[i].TeamIndexId = teams.IndexOf(playerData[i].Team);
		}

		ApplicationData.CurrentGameData.PlayerGameData = playerData.ToArray();
	}
	/// <summary>
	/// Undoes StartQueCountdown's UI changes and stops the countdown sound. The coroutine is
	/// stopped only if one is stored, so calling this with no countdown running just resets the UI.
	/// </summary>
	public void CancelQueCountdown(bool playAudio = true)
	{
		isQueing = false;
		handCursor.EnableCursor();
		matchLoading.gameObject.SetActive(false);
		if(playAudio)
		{
			InterfaceAudio.instance.PlayBackAudio();
		}
		BackButtonText.text = "Back";

		GetComponent<AudioSource>().Stop();
		if (countdownRoutine != null)
		{
			StopCoroutine(countdownRoutine);
			countdownRoutine = null;
		}
	}
	public void FlashMatchConditions()
	{
	}
	
	/// <summary>
	/// First sets the warning text for the current match type, then the overlays. Overlay 1 is
	/// shown below two players; overlay 0 is hidden only with four players whose teams are balanced
	/// or who are in battle mode.
	/// </summary>
	public void UpdateOverlaysAndWarnings()
	{	
		if (curMatchType == MatchType.tourney)
		{	
			if (playerCount == 4)
			{
				if (CheckIfTeamsAreBalanced() == true)
				{
					matchConditions.enabled = false;
				}
				else 
				{
					matchConditions.enabled = true;
					matchConditions.text = "Teams are unbalanced";
				}
			}
			else 
			{
				matchConditions.enabled = true;	
				matchConditions.text = "Requires 4 Players";
			}
		}
		else 
		{
			if (playerCount >= 2)
			{
				matchConditions.enabled = false;
			}
			else 
			{
				matchConditions.enabled = true;
				matchConditions.text = "Minimum 2 Players";
			}
		}

		if(playerCount >= 2)
		{
			matchOverlays[1].SetActive(false);

			if (playerCount == 4)
			{
				if (CheckIfTeamsAreBalanced() == true || curMatchType == MatchType.battle)
				{
					matchOverlays[0].SetActive(false);
				}
				else 
				{
					matchOverlays[0].SetActive(true);
				}
			}
			else
			{
				matchOverlays[0].SetActive(true);
			}
		}
		else
		{
			matchOverlays[0].SetActive(true);
			matchOverlays[1].SetActive(true);
		}

		

	}

	/// <summary>
	/// Duplicate joins are ignored. The slot's stored team is reapplied through SetTeam only after
	/// the slot is marked active, because SetTeam skips inactive slots.
	/// </summary>
	public void JoinPlayer(int playerId, string gamerTag, int rank)
	{
		if (playerActive[playerId]) return;

		playerActive[playerId] = true;
		playerCount++;

		

		joinButtons[playerId].SetActive(false);

		playerTags[playerId].text = gamerTag;
		playerRanks[playerId].gameObject.SetActive(true);
		playerRankIcons[playerId].gameObject.SetActive(true);
		playerRanks[playerId].text = rank.ToString();


		SetTeam(playerId, playerTeam[playerId]);
		InterfaceAudio.instance.PlaySelectAudio();

		UpdateOverlaysAndWarnings();
	}

	public void JoinPlayer(int playerId)
	{
		JoinPlayer(playerId, "Player " + (playerId+1), 1);
	}

	public void RemovePlayer(int playerId)
	{
		// A back press on a slot that never joined opens the pause menu for that controller
		// instead.
		if (!playerActive[playerId]) 
		{
			PauseController.instance.PauseGame(true, playerId);
			return;
		}

		playerActive[playerId] = false;
		playerCount--;

	
		joinButtons[playerId].SetActive(true);
		playerTags[playerId].text = "Join";
		playerRanks[playerId].gameObject.SetActive(false);
		playerRankIcons[playerId].gameObject.SetActive(false);
		playerTeamIcons[playerId].gameObject.SetActive(false);
		teamTexts[playerId].gameObject.SetActive(false);

		// Index 4 of teamPanels is the empty-slot panel; indices 0–3 follow the team values.
		playerPanels[playerId].sprite = teamPanels[4];

		InterfaceAudio.instance.PlayBackAudio();

		UpdateOverlaysAndWarnings();

		lbIcons[playerId].gameObject.SetActive(false);
		rbIcons[playerId].gameObject.SetActive(false);
	}
	
	public void PressBack(int playerId)
	{
		PauseController.instance.PauseGame(true, playerId);
	}

	/// <summary>
	/// Steps the team by scroll and wraps within 0–3, so 3 with +1 goes to 0 and 0 with −1 goes to
	/// 3. Inactive slots and battle mode are ignored, and during a countdown the fail sound plays
	/// instead.
	/// </summary>
	public void ScrollTeam(int playerId, int scroll)
	{
		if (!playerActive[playerId]) return;

		if (curMatchType == MatchType.battle) return;

		if (isQueing) 
		{
			InterfaceAudio.instance.PlayFailAudio();
			return;
		}

		int newTeam = (int)playerTeam[playerId];

		newTeam += scroll;

		if (newTeam < 0)
		{
			newTeam = 3;
		}
		if (newTeam > 3)
		{
			newTeam = 0;
		}
		SetTeam(playerId, (Team)newTeam);
	}
	/// <summary>
	/// Does nothing for inactive slots, so callers that must remember a team write playerTeam
	/// themselves first.
	/// </summary>
	public void SetTeam(int playerId, Team team)
	{
		if (!playerActive[playerId]) 
		{
			return;
		}

		playerTeam[playerId] = team;

		playerPanels[playerId].sprite = teamPanels[(int)team];
		playerTeamIcons[playerId].sprite = teamIcons[(int)team];
		playerTeamIcons[playerId].gameObject.SetActive(true);

		teamTexts[playerId].text = team.ToString();
		teamTexts[playerId].gameObject.SetActive(true);

		UpdateOverlaysAndWarnings();

		if (curMatchType == MatchType.tourney)
		{
			lbIcons[playerId].gameObject.SetActive(true);
			rbIcons[playerId].gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Slots 0–1 default to Dragon and slots 2–3 to Griffon, which gives a balanced 2–2 once all
	/// four join. lbIcons and rbIcons are shown only for joined slots.
	/// </summary>
	public void SetDefaultTourneyTeams()
	{
		for (int i=0;i<4;i++)
		{
			if (i < 2)
			{
				playerTeam[i] = Team.Dragon;
			}
			else 
			{
				playerTeam[i] = Team.Griffon;
			}
			SetTeam(i, playerTeam[i]);

			if (playerActive[i])
			{
				lbIcons[i].gameObject.SetActive(true);
				rbIcons[i].gameObject.SetActive(true);
			}	
			else 
			{
				lbIcons[i].gameObject.SetActive(false);
				rbIcons[i].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Each slot gets the team whose value equals its index, with Unicorn and Viper exchanged, so
	/// the four slots hold four different teams. lbIcons and rbIcons are hidden because ScrollTeam
	/// does nothing in battle.
	/// </summary>
	public void SetDefaultBattleTeams()
	{
		for (int i=0;i<4;i++)
		{
			playerTeam[i] = (Team)i;
			if (playerTeam[i] == Team.Unicorn)
			{
				playerTeam[i] = Team.Viper;
			}
			else if (playerTeam[i] == Team.Viper)
			{
				playerTeam[i] = Team.Unicorn;
			}
			SetTeam(i, playerTeam[i]);
		}

		for (int i=0;i<lbIcons.Length;i++)
		{
			lbIcons[i].gameObject.SetActive(false);
		}
		for (int i=0;i<rbIcons.Length;i++)
		{
			rbIcons[i].gameObject.SetActive(false);
		}

	}

}
