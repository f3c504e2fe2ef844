using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stackable item that adds health while worn. On activation it may resurrect the holder, at most
/// once per 15-second cooldown.
/// </summary>
public class ItemGoldenChalice : Item
{
	public int procChance;
	public int healthBonus;
	public AudioClip fxRespawn;
	public GameObject chaliceEffect;

	private PlayerHero playerHero;
	private float curCoolDown;

	private GameCharacter gameCharacter;

	private float coolDown = 15;

	private int stackCount = 1;

	/// <summary>
	/// Counts the cooldown down every frame, whether or not the hero is alive.
	/// </summary>
	void Update()
	{
		if (curCoolDown > 0)
		{
			curCoolDown -= Time.deltaTime;
		}
	}

	public override ItemType itemType
	{
		get
		{
			return ItemType.GoldenChalice;
		}
	}

	public override string itemName
	{
		get
		{
			return "Goldne Chalice";
		}
	}

	//Description 
	public override string description
	{
		get
		{
			return procChance + "% Chance to Resurrect when Killed";
		}
	}

    public override string Information(Color textColour)
    {
        //Convert colour for stat text to hex
        string hexColour = ColourHelper.ColorToHex(textColour);

        // The health line sits outside the colour tag; only the resurrect text takes textColour.
        string information = "+" + healthBonus + " Health ";
        string detail = "<color=#" + hexColour + ">" + description + "</color>";

        information = string.Format("{0}\n\n{1}", information, detail);
        return information;
    }

	//Drop rate
	public override ItemTier itemTier
	{
		get
		{
			return ItemTier.Tier3;
		}
	}

	public override float dropRate
	{
		get
		{
			return 0.25f;
		}
	}

	//Stackin
	public override bool itemStack
	{
		get
		{
			return true;
		}
	}

	public override int itemStackCount
	{
		get
		{
			return stackCount;
		}
		set
		{
			stackCount = value;
		}
	}

	//Passive stats
	public override int passiveDamage
	{
		get
		{
			return 0;
		}
	}

	public override int passiveArmour
	{
		get
		{
			return 0;
		}
	}

	public override int passiveMoveSpeed
	{
		get
		{
			return 0;
		}
	}

	public override int passiveHealth
	{
		get
		{
			return healthBonus;
		}
	}

	//Activation
	public override ActiveType activeType
	{
		get
		{
			return ActiveType.OnDeath;
		}
	}

	public override BaseType baseType
	{
		get
		{
			return BaseType.Active;
		}
	}

	public override void Initiate(GameCharacter _gameCharacter)
	{
		base.Initiate(_gameCharacter);

		// Resurrection reads playerHero, so the holder must carry a PlayerHero component.
		playerHero = _gameCharacter.GetComponent<PlayerHero>();
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.MaxHealth += healthBonus;
		gameCharacter.Health += healthBonus;
	}

	public override void Remove()
	{
		gameCharacter.MaxHealth -= healthBonus;
		gameCharacter.Health -= healthBonus;
	}

	public override void OnConsume(GameCharacter gameCharacter)
	{

	}

	public override void OnActive()
	{
		Chalice();
	}

	public override AttackEffect[] OnAttackEffects()
	{
		return null;
	}

	public override void OnAttackActive()
	{

	}

    public override AttackEffect[] OnAbilityEffects()
    {
        return null;
    }

    public override void OnAbilityActive(int abilityIndex)
    {

    }

    private void Chalice()
	{
		// Integer Random.Range excludes the max, so proc runs from 1 to 100. procChance 25 passes
		// on 25 of 100 rolls, 0 never passes and 100 always does.
		int proc = Random.Range(1, 101);

		if (curCoolDown <= 0)
		{
			if (proc <= procChance)
			{
				// The cooldown is set before the coroutine starts, so a second death during the
				// wait cannot start another resurrection.
				curCoolDown = coolDown;
				StartCoroutine(Resurrection());
			}
		}
	}

	IEnumerator Resurrection()
	{
		//Fix particle affects as they need instigator to show up
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();

		//If we're in a tournament, we want to interupt the game over call
		TournamentController.GameState tournamentGameState = TournamentController.GameState.Game;
		if (TournamentController.instance != null)
		{
			TournamentController.instance.InterruptSuddenDeathGameOver(playerHero.team);

			//Save the game state so we can potentially abort
			tournamentGameState = TournamentController.instance.gameState;
		}

		//Wait for one second
		yield return new WaitForSeconds(1);

		//Cache if we need to abort
		bool abort = false;
		//If we ARE in a tournament, then check that we've not already been through the resurrect code, which would mean our game over state would have been switched. We don't want to resurrect twice if we have already proccd this
		if (TournamentController.instance != null && tournamentGameState == TournamentController.GameState.Game && TournamentController.instance.gameState == TournamentController.GameState.GameOver)
		{
			// Skips the resurrect when the tournament moved from Game to GameOver during the
			// one-second wait.
			abort = true;
		}

		//If we aren't aborting, carry on with the ressurect
		if (!abort)
		{
			// Unity stops this coroutine if the item's GameObject is destroyed or deactivated
			// during the waits, and then nothing below runs.
			PlayerSpawnController.instance.RessurectPlayer(playerHero.playerId);
			AudioSourceManager.instance.PlayAudio(fxRespawn, AudioSourceManager.MixerType.FX);
			Instantiate(chaliceEffect, playerHero.transform.position, Quaternion.identity);

			//show notification
			playerHero.playerTag.AbilityNotification(itemIcon);
		}
	}
}
