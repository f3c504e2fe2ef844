/*
 * Runs a capture point that teams take by standing near it. Each frame in the Game state,
 * PlayerRadiusCheck tracks the living heroes within captureDistance. CaptureCheck then decides
 * whether the single team present drains or fills the six runes, and UpdateRunes steps runeCount
 * on a timer and refreshes the visuals. The first obelisk fully captured while none in obelisks is
 * chief becomes the chief. Its six-second ScoreUpdate timer makes every obelisk in obelisks award
 * a point to its owning team.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

public class Obelisk : MonoBehaviour {
    [HideInInspector] public bool firstCapture = true;
    public SpriteRenderer skull;
    public SpriteRenderer[] runes;
    public Light baseLight;
    private GameObject curFlameObj;
    /// <summary>
    /// -1 until a team first starts capturing. The capture branch calls SetTeam before adding any
    /// rune, so it is a valid index whenever a flame is spawned.
    /// </summary>
    [HideInInspector] public int curTeamId = -1;
    public Sprite[] skullSprites;
    public GameObject[] flamePrefabs;
    public Sprite[] runeSprites;
    public Color[] lightColours;
    /// <summary>
    /// Radius in world units for counting a hero as present.
    /// </summary>
    private float captureDistance = 32.0f;
    private int runeCount;
    /// <summary>
    /// Seconds per rune step at unit rate; UpdateRunes drains curRuneTimer at half speed per hero
    /// in range.
    /// </summary>
    private float runeTimer = 0.25f;
    private float curRuneTimer;
    private List<PlayerHero> radiusPlayers = new List<PlayerHero>();
    private PlayerHero[] playerHeroes = new PlayerHero[0];
    [HideInInspector] public bool chiefObelisk;
    /// <summary>
    /// Assigned from outside and shared by the obelisks, so the chief can drive scoring and a first
    /// capture can check for an existing chief.
    /// </summary>
    [HideInInspector] public Obelisk[] obelisks;
    private float obeliskScoreRate = 6.0f;
    private float obeliskScoreTime;
  
    private void Awake() {
        // The chief's first point comes a full 6 seconds after it starts counting.
        obeliskScoreTime = obeliskScoreRate;
    }

    // Update is called once per frame
    void Update () {
        if (TournamentController.instance != null && TournamentController.instance.gameState == TournamentController.GameState.Game) {
            PlayerRadiusCheck();
            ScoreUpdate();
        }
    }

    private void PlayerRadiusCheck() {
        if (TournamentController.instance.gameState == TournamentController.GameState.Game) {
            // Built once, on the first Game-state frame: each PlayerData's playerId picks that
            // player's spawned object.
            if (playerHeroes.Length == 0) {
                PlayerData[] playerData = ApplicationData.CurrentGameData.PlayerGameData;
                GameObject[] playerObjs = PlayerSpawnController.instance.currentPlayerObjs;
                playerHeroes = new PlayerHero[playerData.Length];
                for (int i = 0; i < playerData.Length; i++) {
                    playerHeroes[i] = playerObjs[playerData[i].playerId].GetComponent<PlayerHero>();
                }
            }

            for (int i = 0; i < playerHeroes.Length; i++) {
                // Dead or out-of-range heroes are removed, so radiusPlayers holds only living
                // heroes inside the radius, each once.
                if (playerHeroes[i].alive) {
                    if (Vector3.Distance(this.transform.position, playerHeroes[i].transform.position) < captureDistance) {
                        if(!radiusPlayers.Contains(playerHeroes[i])) {
                            radiusPlayers.Add(playerHeroes[i]);
                        }
                    } else if (radiusPlayers.Contains(playerHeroes[i])) {
                        radiusPlayers.Remove(playerHeroes[i]);
                    }
                } else if(radiusPlayers.Contains(playerHeroes[i])) {
                    radiusPlayers.Remove(playerHeroes[i]);
                }
            }

            CaptureCheck();
        }
    }

    private void CaptureCheck() {
        if (radiusPlayers.Count > 0) {
            for (int i = 0; i < radiusPlayers.Count; i++) {
                // A second team in range contests the point and nothing changes this frame.
                if (radiusPlayers[i].TeamId != radiusPlayers[0].TeamId) {
                    return;
                }
            }

            // A different team first drains the owner's runes to 0; only then does the capture
            // branch switch the team and start filling.
            if (radiusPlayers[0].TeamId != curTeamId && runeCount > 0) { // Neutralise
                UpdateRunes(radiusPlayers.Count, false);
            } else if (runeCount < 6) {// Capture
                if(curTeamId != radiusPlayers[0].TeamId) {
                    SetTeam(radiusPlayers[0].TeamId);
                }
                UpdateRunes(radiusPlayers.Count, true);
                // Reaching six credits the capture to the first hero in range.
                if (runeCount == 6) {
                    radiusPlayers[0].ObeliskCapture();
                }
            }
        } else if(runeCount == 6) {
            UpdateRunes(radiusPlayers.Count, true);
        }
    }

    private void UpdateRunes(int rate, bool increaseAmount) {
        // Rate is the number of heroes in range: one hero drains 0.25 in 0.5 s, so six runes take
        // 3 s; two heroes take 1.5 s.
        curRuneTimer -= Time.deltaTime * rate * 0.5f;
        if(curRuneTimer <= 0.0f) {
            if (increaseAmount) {
                runeCount = runeCount < 6 ? runeCount + 1 : 6;
            } else {
                runeCount = runeCount > 0 ? runeCount - 1 : 0;
            }
            
            // Only this obelisk's first full capture can make it chief, and only if no obelisk in
            // the shared array already is.
            if(runeCount == 6 && firstCapture) {
                firstCapture = false;
                bool hasObelisk = false;
                for (int i = 0; i < obelisks.Length; i++) {
                    if (obelisks[i].chiefObelisk) {
                        hasObelisk = true;
                        break;
                    }
                }
                if (!hasObelisk) {
                    chiefObelisk = true;
                }
            }
            
            UpdateDisplay();
            // The timer resets only after a step, so leftover negative time is discarded.
            curRuneTimer = runeTimer;
        }
    }

    public void UpdateDisplay() {
        for(int i = 0; i < runes.Length; i++) {
            if(i < runeCount) {
                runes[i].gameObject.SetActive(true);
            } else {
                runes[i].gameObject.SetActive(false);
            }
        }
        
        // The flame is spawned once and parented to the obelisk; dropping below six removes it and
        // hides the skull.
        if(runeCount >= 6) {
            skull.gameObject.SetActive(true);
            if(curFlameObj == null) {
                curFlameObj = Instantiate(flamePrefabs[curTeamId], transform.position + new Vector3(0, 48, -20), Quaternion.identity);
                curFlameObj.transform.parent = transform;
            }
            if(radiusPlayers.Count > 0) {
                ActivityFeedController.instance.ObeliskCapture(radiusPlayers[0]);
            }
        } else {
            if(skull.gameObject.activeSelf) {
                skull.gameObject.SetActive(false);
            }
            if(curFlameObj != null) {
                Destroy(curFlameObj);
            }
        }
    }

    private void SetTeam(int teamId) {
        curTeamId = teamId;

        for(int i = 0; i < runes.Length; i++) {
            // Rune sprites for a team start at index 5 × teamId.
            runes[i].sprite = runeSprites[i + (5 * teamId)];
        }
        skull.sprite = skullSprites[teamId];
        baseLight.color = lightColours[teamId];
    }

    private void ScoreUpdate() {
        // Only the chief keeps the clock; each obelisk then scores on its own through ScorePoint.
        if (chiefObelisk) {
            obeliskScoreTime -= Time.deltaTime;
            if (obeliskScoreTime < 0.0f) {
                obeliskScoreTime = obeliskScoreRate;
                for (int i = 0; i < obelisks.Length; i++) {
                    obelisks[i].ScorePoint();
                }
            }
                
        }
    }

    private void ScorePoint() {
        // A fully captured obelisk gives one point to the first hero found on its team, shown as
        // combat text above it.
        if(runeCount == 6) {
            for(int i = 0; i < playerHeroes.Length; i++) {
                if(playerHeroes[i].TeamId == curTeamId) {
                    CombatTextController.instance.InstantiateText("Score +1", (Team)playerHeroes[i].TeamId, transform.position + new Vector3(0.0f, 54.0f, 0.0f), CombatTextController.TextSize.Giant);
                    playerHeroes[i].ObeliskScore();
                    break;
                }
            }
        }
    }
}
