/*
 * Moves an object along a wandering direction until its lifetime ends. Initiate sets the owner,
 * lifetime, a random unit direction and a 1–2 s wait before the first drift. Each frame, Move
 * advances the direction timer, runs the obstacle raycasts, then translates. LifeTimer destroys
 * the object once its lifetime reaches zero.
 */
using UnityEngine;
public class TwisterAI : MonoBehaviour {

	/// <summary>
	/// Units per second. After drift curDirection is no longer unit length, so the actual speed
	/// varies.
	/// </summary>
	float moveSpeed = 200f;
	float lifeTime = 2f;
	float directionTime = 1f;

	public LayerMask obstacleMask;
	Vector2 curDirection;
	PlayerHero playerHero;

	bool active;

	void Update () {
		Move ();
		LifeTimer ();
	}

	public void Initiate( PlayerHero _playerHero, float _lifeTime, int _damage ) {
		playerHero = _playerHero;
		directionTime = Random.Range( 1f, 2f );
		lifeTime = _lifeTime;
		curDirection = Random.insideUnitCircle.normalized;
		active = true;
	}

	private void Move () {
		ChangeDirectionTimer ();
		CheckForObstacles ();
		// The Vector2 is used as a local-space translation.
		transform.Translate ( curDirection * moveSpeed * Time.deltaTime );
	}

	void OnTriggerEnter2D( Collider2D col ) {
		if( (col.tag == "Player" || col.tag == "Monster") && col.GetComponent<GameCharacter>().TeamId != playerHero.TeamId ) {

		} else if( col.tag == "Breakable" ) {

		}
	}

	private void LifeTimer () {
		lifeTime -= Time.deltaTime;
		if( lifeTime <= 0 ) {
			active = false;
			Destroy( gameObject );
		}
	}

	private void ChangeDirectionTimer () {
		if ( directionTime > 0 ) {
			directionTime -= Time.deltaTime;
		} else {
			ChangeDirection();
		}
	}

	private void ChangeDirection () {
		directionTime = Random.Range( 1f, 2f );
		// Each axis drifts by up to ±0.1 and is clamped to [-1, 1]. For example, (0.6, 0.8) plus
		// (0.05, -0.1) gives (0.65, 0.7), with no renormalising.
		curDirection.x += Random.Range ( -0.1f, 0.1f );
		curDirection.y += Random.Range ( -0.1f, 0.1f );

		curDirection.x = Mathf.Clamp ( curDirection.x, -1, 1);
		curDirection.y = Mathf.Clamp ( curDirection.y, -1, 1);
	}

	public void FlipY () {
		// Negates y. A zero component is left unchanged.
		if ( curDirection.y > 0 ) curDirection.y = -curDirection.y; else if ( curDirection.y < 0 ) curDirection.y = Mathf.Abs(curDirection.y);
	}

	public void FlipX () {
		if ( curDirection.x > 0 ) curDirection.x = -curDirection.x; else if ( curDirection.x < 0 ) curDirection.x = Mathf.Abs(curDirection.x);
	}

	public void CheckForObstacles () {
		// Y CAST
		if ( curDirection.y > 0 ) {
			// Casts five rays from x offsets -6 to 6 in steps of 3, starting 3 units above the
			// centre, each 32 long along curDirection. On the first hit the direction drifts and
			// then y flips, which also restarts the direction timer.
			for ( int i = -6; i <= 6; i += 3 ) {
				Vector2 castPos = new Vector2 ( transform.position.x + i, transform.position.y + 3);	// +/ - Y

				RaycastHit2D hit = Physics2D.Raycast( castPos, curDirection, 32 * 1, obstacleMask );
				if ( hit.collider != null ) {
					ChangeDirection();
					FlipY();
					break;
				}
			}
		} else if ( curDirection.y < 0 ) {
			for ( int i = -6; i <= 6; i += 3 ) {
				Vector2 castPos = new Vector2 ( transform.position.x + i, transform.position.y - 3);	// +/ - Y
				
				RaycastHit2D hit = Physics2D.Raycast( castPos, curDirection, 32 * 1, obstacleMask );
				if ( hit.collider != null ) {
					ChangeDirection();
					FlipY();
					break;
				}
			}
		}

		// X CAST
		if ( curDirection.x > 0 ) {
			// Casts thirteen rays from y offsets -6 to 6, starting 3 units to the side, each 9
			// long. Because this runs after the Y check, both axes can flip in the same frame.
			for ( int i = -6; i <= 6; i+=1 ) {
				Vector2 castPos = new Vector2 ( transform.position.x + 3, transform.position.y + i);	// +/ - X
				
				RaycastHit2D hit = Physics2D.Raycast( castPos, curDirection, 9f, obstacleMask );
				if ( hit.collider != null ) {
					ChangeDirection();
					FlipX();
					break;
				}
			}


		} else if (curDirection.x < 0 ) {
			for ( int i = -6; i <= 6; i+=1 ) {
				Vector2 castPos = new Vector2 ( transform.position.x - 3, transform.position.y + i);	// +/ - X
				
				RaycastHit2D hit = Physics2D.Raycast( castPos, curDirection, 9f, obstacleMask );
				if ( hit.collider != null ) {
					ChangeDirection();
					FlipX();
					break;
				}
			}
		}
	}

}
