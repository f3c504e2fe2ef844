/*
 * Drives a short-lived projectile. InitFairy stores the caster, damage and AbilityFairy, enables
 * the collider and sets up the AttackBase. Update then moves it along its own up axis until the
 * duration runs out or a "Block" trigger is hit. EndFairyTeleport disables the collider and
 * switches Update to fading the sprite. When the fade ends, the AbilityFairy is notified if set
 * and the object is destroyed. InitFairy must run first, since it caches the sprite renderer the
 * fade uses.
 */
using UnityEngine;

public class FairyAI : MonoBehaviour {
	
	private bool isFlying;
	private float duration;
	private float flySpeed = 100f;
	private float fadeSpeed = 2f;

	/* PARTICLES */
	private ParticleSystem partSystem;
	private SpriteRenderer spriteRend;
	private float fadeVal;

	/* CASTER */
	PlayerHero playerHero;
	AbilityFairy abilityFairy;

	/* CASTER INFO */
	int damage;
	GameCharacter gameCharacter;

	void Update () {
		if( isFlying ) {
			transform.Translate( Vector3.up * flySpeed * Time.deltaTime );
			duration -= Time.deltaTime;

			if( duration <= 0 ) {
				EndFairyTeleport();
			}
		} else {
			// Alpha starts at 1 and drops by 2 per second, so the fade lasts 0.5 s.
			fadeVal -= Time.deltaTime * fadeSpeed;
			Color tempColor = spriteRend.color;
			spriteRend.color = new Color ( tempColor.r, tempColor.g, tempColor.b, fadeVal );
			
			if( fadeVal <= 0 ) {
				if(abilityFairy != null) {
					abilityFairy.FairyComplete();
				}
				Destroy( gameObject );
			}
		}
	}

	public void InitFairy(PlayerHero _playerHero, int _damage, float _duration, AbilityFairy _abilityFairy,
	                          AttackEffect[] attackEffects) {
		gameCharacter = _playerHero;
		playerHero = _playerHero;
		damage = _damage;
		duration = _duration;
		abilityFairy = _abilityFairy;

		isFlying = true;
		fadeVal = 1f;
		GetComponent<Collider2D>().enabled = true;

		GetComponent<AttackBase>().Initialise(playerHero, damage, playerHero.TeamId , attackEffects, false);
		
		// Components are looked up on the first call only; later calls keep the cached references.
		if( partSystem == null )	{ partSystem = GetComponentInChildren<ParticleSystem>(); }
		if( spriteRend == null )	{ spriteRend = GetComponentInChildren<SpriteRenderer>(); }

		partSystem.GetComponent<Renderer>().sortingLayerName = "Effect";
	}

	public void EndFairyTeleport() {
		GetComponent<Collider2D>().enabled = false;
		isFlying = false;
	}

	void OnTriggerEnter2D( Collider2D col ) {
		if( col.tag == "Block" ) {
			EndFairyTeleport();
		} else if ( col.tag == "Breakable" ) {
			// Breakables are destroyed using the caster's drop-rate increase, and they do not stop
			// the flight.
			col.gameObject.GetComponent<Breakable>().DestroyBreakable( gameCharacter.DropRateIncrease );
		}
	}

}
