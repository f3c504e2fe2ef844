/*
 * Drives the match HUD, reached through the static instance set in Awake. SetUpInterface picks the
 * tournament or gauntlet layout, then plays the "InterfaceIn" trigger. For any other mode it only
 * plays the trigger. Per-team text and portrait arrays are indexed by the Team enum's integer
 * value. scoreXPositions is indexed by the team's slot in the current team list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreInterface : MonoBehaviour {

	/// <summary>
	/// Each Awake overwrites this, so it points at the most recently woken instance.
	/// </summary>
	public static ScoreInterface instance;
	public Text countDownText;
	public Text questHudText;
	public Transform scoreRootTrans;
	public Transform countdownRootTrans;
	public Transform[] teamPortraitTransforms;
	public Text[] teamWinsText;
	public Text[] teamScoreText;
	public float[] scoreXPositions;

	private Team[] curTeams;

	private void Awake() {
		instance = this;
	}

	public void SetUpInterface(GameData gameData) {
		if (gameData.CurrentGameMode == GameMode.ModeType.Tournament || gameData.CurrentGameMode == GameMode.ModeType.TournamentRookie) {
			SetUpTournamentInterface(gameData);
		} else if (gameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
			SetUpGauntletInterface(gameData);
		}

		GetComponent<Animator>().SetTrigger("InterfaceIn");
	}

	public void CloseInterface() {
		GetComponent<Animator>().SetTrigger("InterfaceOut");
	}

	public void UpdateCountDown(string txt) {
		countDownText.text = txt;
	}

	public void UpdateCountDown(int countDownTime) {
		countDownText.text = string.Empty + countDownTime;
	}

	public void SetUpGauntletInterface(GameData gameData) {
		scoreRootTrans.gameObject.SetActive(false);

		GauntletSettings gauntletSettings = GauntletDungeon.GetGauntletSettings(gameData.GauntletType);

		// Sections below 4 show their level after the name. Higher sections show the short name
		// only.
		if (gameData.DungeonSection < 4) {
			UpdateQuestHud(gauntletSettings.GetSectionShortName(gameData.DungeonSection) + " Lv." + gameData.DungeonLevel);
		} else {
			UpdateQuestHud(gauntletSettings.GetSectionShortName(gameData.DungeonSection));
		}
	}

	private void SetUpTournamentInterface(GameData gameData) {
		// Every portrait is hidden first, so only teams in this game are shown.
		for (int i = 0; i < teamPortraitTransforms.Length; i++) {
			teamPortraitTransforms[i].gameObject.SetActive(false);
		}

		curTeams = gameData.CurrentTeams();

		for (int i = 0; i < curTeams.Length; i++) {
			teamPortraitTransforms[(int)curTeams[i]].gameObject.SetActive(true);
			Vector3 newTeamPos = teamPortraitTransforms[(int)curTeams[i]].position;
			// The i-th current team is placed at the i-th x position, whatever its enum value.
			newTeamPos.x = scoreXPositions[i];
			teamPortraitTransforms[(int)curTeams[i]].position = newTeamPos;

			teamWinsText[(int)curTeams[i]].text = string.Empty + gameData.ScoreData.TeamWinCount[(int)curTeams[i]];
			// Scores start at the zero-padded "00".
			teamScoreText[(int)curTeams[i]].text = "00";

			countDownText.text = string.Empty + QuestMode.GetQuestModeSettings(gameData.CurrentQuestMode).RoundTime;
		}

		UpdateQuestHud(QuestMode.GetQuestModeSettings(gameData.CurrentQuestMode).ShortName);		
	}

	public void UpdateScores(int[] scores) {
		// scores[i] is written to teamScoreText[i], so the array must be in Team enum order.
		for (int i = 0; i < scores.Length; i++) {
			string scoreString = scores[i].ToString();

			// Values 0–9 get a leading zero: 7 becomes "07", while 12 stays "12" and −3 stays
			// "−3".
			if (scores[i] < 10 && scores[i] > -1) {
				scoreString = "0" + scores[i].ToString();
			}

			teamScoreText[i].text = scoreString;
		}
	}

	public void EjectTeam(Team _team) {
		if (curTeams != null && curTeams.Length > 0) {
			Team[] newTeams = new Team[curTeams.Length - 1];
			int addIndex = 0;
			for (int i = 0; i < curTeams.Length; i++) {
				if (curTeams[i] != _team) {
					newTeams[addIndex] = curTeams[i];
					addIndex++;
				} else {
					// Hides the portrait of the given team.
					teamPortraitTransforms[(int)curTeams[i]].gameObject.SetActive(false);
				}
			}
		}
	}

	public void UpdateQuestHud(string text) {
		// The quest text is always shown in upper case.
		questHudText.text = text.ToUpper();
	}
}
