using UnityEngine;

/// <summary>
/// The King's banner of King of the Hill. Every scoreRate seconds of play, a team with living
/// heroes near it and no rival beside them scores a point.
/// </summary>
public class KingOfTheHillGoblin : MonoBehaviour
{
    private DungeonData dungeonData;
    private int zoneId;

    private float captureDistance = 32.0f;
    private float scoreRate = 3.0f;
    private float scoreTime;

    public void Initiate(DungeonData _dungeonData, int _zoneId)
    {
        dungeonData = _dungeonData;
        zoneId = _zoneId;
        scoreTime = scoreRate;
    }

    void Update()
    {
        // The timer only runs in play and once the banner's zone has been opened.
        if (TournamentController.instance != null && TournamentController.instance.gameState == TournamentController.GameState.Game && dungeonData.dungeonZones[zoneId].zoneActive)
        {
            scoreTime -= Time.deltaTime;
            if (scoreTime <= 0f)
            {
                scoreTime = scoreRate;
                ScorePoint();
            }
        }
    }

    /// <summary>
    /// Heroes of two teams in range contest the banner, and nobody scores.
    /// </summary>
    private void ScorePoint()
    {
        PlayerHero scorer = null;
        PlayerHero[] playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;
        for (int i = 0; i < playerHeroes.Length; i++)
        {
            if (playerHeroes[i] != null && playerHeroes[i].alive && Vector3.Distance(transform.position, playerHeroes[i].transform.position) < captureDistance)
            {
                if (scorer == null)
                {
                    scorer = playerHeroes[i];
                }
                else if (playerHeroes[i].TeamId != scorer.TeamId)
                {
                    return;
                }
            }
        }

        if (scorer != null)
        {
            scorer.HillCapture();
        }
    }
}
