/*
 * Runs one team's flag in capture the flag. When a living player touches it outside SuddenDeath,
 * an enemy player who is carrying nothing picks it up. A teammate returns it if it is away from
 * home. A teammate who is carrying something while it sits at home completes a capture. While
 * carried, the flag is parented to the carrier and placed again whenever the carrier's facing
 * changes. FlagReturn restores the parent found in Start and the local position read in Awake.
 */
using UnityEngine;

public class Flag : MonoBehaviour
{
	public int teamId;
	private Transform homeParent;
	/// <summary>
	/// Becomes false on pickup or drop and true only in FlagReturn; it decides whether a teammate's
	/// touch returns the flag or captures.
	/// </summary>
	private bool isHome = true;
	private bool isPickedUp = false;
	private BoxCollider2D col;
	private Vector3 homeSpawn;
	private PlayerHero playerHero;
	/// <summary>
	/// Holds the last facing applied, so placement runs only on a change; Direction.Null forces the
	/// first Update after pickup to apply it.
	/// </summary>
	private Direction previousDirection;
	public GameObject shadow;
	public GameObject[] spawnParticles;
	public AudioClip fxReturn;
	public AudioClip fxTaken;

	void Awake ()
	{
		homeSpawn = transform.localPosition;
		col = GetComponent<BoxCollider2D> ();
	}

	void Start ()
	{
		homeParent = transform.parent;
	}

	void Update ()
	{
		if (isPickedUp) {
			FlagPositionUpdate ();
		}
	}

	/// <summary>
	/// Setting questObjTrans marks the player as a carrier, which the null check in
	/// OnTriggerEnter2D uses to stop a second pickup.
	/// </summary>
	public void FlagPickUp (Transform player)
	{
		isHome = false;
		transform.position = player.position;
		transform.parent = player;
		isPickedUp = true;
		col.enabled = false;
		shadow.SetActive (false);
		playerHero = player.GetComponent<PlayerHero> ();
		previousDirection = Direction.Null;
		playerHero.questObjTrans = transform;
		playerHero.FlagPickUp (teamId);
	}

	public void FlagDrop ()
	{
		// Unparenting leaves the flag at the carrier's last position, and isHome stays false so a
		// teammate can return it from there.
		transform.parent = null;
		isHome = false;
		col.enabled = true;
		shadow.SetActive (true);
		isPickedUp = false;
		playerHero = null;
		previousDirection = Direction.Null;
		GetComponentInChildren<DynamicSprite> ().layerMod = -9;
	}

	public void FlagReturn ()
	{
		// The parent must be restored before localPosition, because homeSpawn was recorded
		// relative to that parent.
		transform.parent = homeParent;
		col.enabled = true;
		shadow.SetActive (true);
		transform.localPosition = homeSpawn;
		isHome = true;
		isPickedUp = false;
		playerHero = null;
		previousDirection = Direction.Null;
		GetComponentInChildren<DynamicSprite> ().layerMod = -9;
		// Particles are indexed by teamId, so spawnParticles needs an entry for each team id in
		// use.
		Instantiate (spawnParticles [teamId], transform.position, Quaternion.identity);
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		if (TournamentController.instance.gameState != TournamentController.GameState.SuddenDeath) {
			if (col.tag == "Player") {
				PlayerHero scriptPH = col.GetComponent<PlayerHero> ();
				if (scriptPH.alive) {
					// Branch order matters: an enemy touch is checked first. A team 0 player
					// carrying team 1's flag who touches team 0's flag at home reaches the third
					// branch.
					if (scriptPH.TeamId != teamId && scriptPH.questObjTrans == null) {
						FlagPickUp (col.transform);
						AudioSourceManager.instance.PlayAudio (fxTaken, AudioSourceManager.MixerType.FX);
					} else if (!isHome && scriptPH.TeamId == teamId) {
						FlagReturn ();
						scriptPH.FlagReturn ();
						AudioSourceManager.instance.PlayAudio (fxReturn, AudioSourceManager.MixerType.FX);
					} else if (isHome && scriptPH.TeamId == teamId && scriptPH.questObjTrans != null) {
						scriptPH.FlagCapture ();
						Instantiate (spawnParticles [teamId], transform.position, Quaternion.identity);
					}
				}
			}
		}
	}

	/// <summary>
	/// North and South centre the flag on the carrier, East shifts it -4 on x and West +2; any
	/// other facing keeps the previous placement.
	/// </summary>
	void FlagPositionUpdate ()
	{
		if (previousDirection != playerHero.FacingDirection) {
			previousDirection = playerHero.FacingDirection;
			if (previousDirection == Direction.North) {
				GetComponentInChildren<DynamicSprite> ().layerMod = 15;
				transform.localPosition = Vector3.zero;
			} else if (previousDirection == Direction.East) {
				GetComponentInChildren<DynamicSprite> ().layerMod = 13;
				transform.localPosition = new Vector3 (-4f, 0, 0f);
			} else if (previousDirection == Direction.South) {
				GetComponentInChildren<DynamicSprite> ().layerMod = 13;
				transform.localPosition = Vector3.zero;
			} else if (previousDirection == Direction.West) {
				GetComponentInChildren<DynamicSprite> ().layerMod = 13;
				transform.localPosition = new Vector3 (2f, 0, 0f);
			}
		}
	}
}
