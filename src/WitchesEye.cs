/*
 * Runs a carryable objective. A living hero not already holding a quest object picks it up by
 * touching its trigger, and while it is carried it credits the carrier every three seconds with a
 * tick sound. DropEye leaves it on the ground at the carrier's position with neutral visuals and
 * its trigger re-enabled. Index 0 of sprites and lightColours is the neutral look; a team uses
 * TeamId + 1.
 */
using UnityEngine;

public class WitchesEye : MonoBehaviour {
    private PlayerHero curPlayer;
    public Light glow;
    private SpriteRenderer spriteRend;
    private GameObject curParticle;
    public Sprite[] sprites;
    public GameObject[] particlePrefabs;
    public Color[] lightColours;
    private BoxCollider2D box;
    private float tickRate = 3.0f;
    private float curTickTimer;
    public AudioClip fxTick;

    // Use this for initialization
    void Awake () { box = GetComponent<BoxCollider2D>(); }
	
	// Update is called once per frame
	void Update () { if (TournamentController.instance.gameState == TournamentController.GameState.Game) { TickEye(); } }

    public void TickEye() {
        if (curPlayer != null) {
            curTickTimer -= Time.deltaTime;
            if(curTickTimer <= 0.0f) {
                // Resets to the full rate rather than carrying over the overshoot.
                curTickTimer = tickRate;
                curPlayer.WitchesEyeScore();
                AudioSourceManager.instance.PlayAudio(fxTick, AudioSourceManager.MixerType.FX);
            }
        }
    }

    public void DropEye() {
        if(curPlayer != null) {
            // Placed at the carrier before unparenting, so it lands where the hero stood.
            transform.position = curPlayer.transform.position;
            curPlayer.questObjTrans = null;
            curPlayer.WitchesEyeDrop();
            curPlayer = null;
        }
        transform.SetParent(null);
        // Re-enabling the trigger lets the next hero pick it up.
        box.enabled = true;
        glow.color = lightColours[0];
        spriteRend.sprite = sprites[0];
    }

    public void PickUpEye(PlayerHero player) {
        curPlayer = player;
        curPlayer.WitchesEyePickUp();
        curPlayer.questObjTrans = transform;
        transform.SetParent(player.transform);
        transform.position = player.transform.position + new Vector3(0, 20, 0);
        // Disabled while carried so the trigger cannot fire again for other heroes.
        box.enabled = false;
        // The first score comes a full 3 s after pickup.
        curTickTimer = tickRate;
        glow.color = lightColours[player.TeamId + 1];
        if(spriteRend == null) {
            spriteRend = GetComponent<SpriteRenderer>();
        }
        spriteRend.sprite = sprites[player.TeamId + 1];
        player.WitchesEyePickUp();
        ActivityFeedController.instance.WitchesEyePickUp(player);
    }

    void OnTriggerEnter2D(Collider2D col) {
        if(col.tag == "Player") {
            PlayerHero player = col.gameObject.GetComponent<PlayerHero>();
            // A hero who is dead or already carrying a quest object cannot take it.
            if(player.questObjTrans == null && player.alive) {
                PickUpEye(player);
            }
        }
    }
}
