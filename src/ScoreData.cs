using System.Collections.Generic;

// Scores of the teams across a tournament
public class ScoreData {

	/// <summary>
	/// Sized for four teams.
	/// </summary>
	public int[] TeamGameScore = new int[4];
	public int[] TeamWinCount = new int[4];
	public List<int>[] TeamScoreHistory = new List<int>[] { new List<int>(), new List<int>(), new List<int>(), new List<int>() };


	// The tournament is complete once a team has won enough games
	public bool TournamentComplete(out int winningTeamId) {
		for (int i = 0; i < TeamWinCount.Length; i++) {
			int winsRequired = 3;
			// Requires exactly three wins. The lowest team index that has them is returned.
			if (TeamWinCount[i] == winsRequired) {
				winningTeamId = i;
				return true;
			}
		}
		// The 0 carries no meaning when the result is false.
		winningTeamId = 0;
		return false;
	}

	public void CurrentScoreToHistory() {
		for (int i = 0; i < TeamGameScore.Length; i++) {
			TeamScoreHistory[i].Add(TeamGameScore[i]);
		}
	}

	public void ResetGameScore() {
		// Clears only the current game score. Win counts and history are kept.
		TeamGameScore = new int[4];
	}
}
