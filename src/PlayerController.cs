/*
 * Reads one player's Rewired input each frame and turns it into PlayerHero calls: stick movement
 * with a facing direction, attack or interaction on A, and abilities on X, Y and B.
 * InitiateController must run first to bind the hero and its Rewired player by the hero's id. An
 * InteractiveObject set through SetInteractiveObject takes over the A button for one press.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	[HideInInspector] public int playerId;
	[HideInInspector] public InteractiveObject interactiveObj;

	Rewired.Player rewire;
	PlayerHero playerHero;
	bool active = false;

	public Vector3 debug;
	public Vector3 normalizedwhole;

	public void InitiateController()
	{
		playerHero = this.GetComponent<PlayerHero> ();

		playerId = playerHero.playerId;
		rewire = Rewired.ReInput.players.GetPlayer(playerId);
		active = true;
	}
	
	void Update ()
	{
		// Input is handled when neither match controller exists, or, once activated, while a
		// tournament is in Game or SuddenDeath or a gauntlet is in Game.
		if (TournamentController.instance == null && GauntletController.instance == null || 
			(active && TournamentController.instance != null && (TournamentController.instance.gameState == TournamentController.GameState.Game || TournamentController.instance.gameState == TournamentController.GameState.SuddenDeath)) ||
		    (active && GauntletController.instance != null && GauntletController.instance.gameState == GauntletController.GameState.Game))
		{
			if(Time.timeScale == 1f)
			{
				MoveInput();

				if (rewire.GetButtonDown("A"))
				{
					if(interactiveObj == null)
					{
						playerHero.MainAttack();
					}
					else
					{
						// A stunned hero cannot interact, and the object is kept for a later
						// press.
						if(!playerHero.Stunned)
						{
							interactiveObj.Interact(playerHero);
							interactiveObj = null;
						}
					}
				}
				
				if(rewire.GetButtonDown("X"))
				{
					playerHero.Ability1();
				}
				
				if(rewire.GetButtonDown("Y"))
				{
					playerHero.Ability2();
				}
				
				if(rewire.GetButtonDown("B"))
				{
					playerHero.Ability3();
				}
			}
		}
	}
	
	void MoveInput()
	{
		Vector3 moveAmount = Vector3.zero;
		

		// Axis values within 0.3 of zero are ignored as a dead zone. For example, vertical 0.2 and
		// horizontal 0.8 give (0.8,0,0), which is normalized to (1,0,0).
		if(Mathf.Abs(rewire.GetAxis("Move Vertical")) > 0.3f)
		{
			moveAmount += Vector3.up * rewire.GetAxis("Move Vertical");
		}
		
		if(Mathf.Abs(rewire.GetAxis("Move Horizontal")) > 0.3f)
		{
			moveAmount += Vector3.right * rewire.GetAxis("Move Horizontal");
		}
        playerHero.Move(moveAmount.normalized, MoveFacingDirection());
	}

	Vector3 NormalizeMoveAmount(Vector3 _moveAmount)
	{
		if (_moveAmount == Vector3.zero)
		{
			return Vector3.zero;
		}

		float refNumb = Mathf.Abs(_moveAmount.x) + Mathf.Abs(_moveAmount.y);

		return new Vector3(_moveAmount.x / refNumb, _moveAmount.y / refNumb, _moveAmount.z / refNumb);
	}

	/// <summary>
	/// The larger axis wins and ties go to vertical; with no input above 0.3, the hero faces South.
	/// </summary>
	Direction MoveFacingDirection()
	{
		if(Mathf.Abs(rewire.GetAxis("Move Vertical")) > 0.3f || Mathf.Abs(rewire.GetAxis("Move Horizontal")) > 0.3f)
		{
			if(Mathf.Abs(rewire.GetAxis("Move Horizontal")) > Mathf.Abs(rewire.GetAxis("Move Vertical")))
			{
				if(rewire.GetAxis("Move Horizontal") > 0.3f)
				{
					return Direction.East;
				}
				else
				{
					return Direction.West;
				}
			}
			else
			{
				if(rewire.GetAxis("Move Vertical") > 0.3f)
				{
					return Direction.North;
				}
				else
				{
					return Direction.South;
				}
			}
		}
		else
		{
			return Direction.South;
		}
	}

	public void SetInteractiveObject(InteractiveObject _interactiveObj)
	{
        interactiveObj = _interactiveObj;
	}
}
