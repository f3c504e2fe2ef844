/*
 * Decides which living hero gets an item by rolling 1 to 100 for each, then plays staggered
 * per-player roll panels, marks the winner and passes the item notification to
 * ItemNotificationController. Ties are broken at random, and the shown rolls are nudged so the
 * winner's is the unique highest. With one or no living hero there is no roll, and the first
 * living hero, if any, is notified at once. GetPlayerRollWinner repeats the rolling without
 * animation and counts every non-null hero, alive or not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemRollController : MonoBehaviour {

	public static ItemRollController instance;

	public Animator[] rollAnimator;
	public Image[] rollItemIcon;
	public Text[] rollText;
	public GameObject[] winnerText;
	public AudioClip fxRoll;
	public AudioClip fxWin;

	/// <summary>
	/// The running roll animation; RollItem stops it before starting another, and
	/// ForceEndRollAnimation stops it early.
	/// </summary>
	private Coroutine animationRoutine;


	void Awake()
	{
		instance = this;
	}

	public void RollItem(ItemType _itemType)
	{
		PlayerHero[] playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;
		int[] playerRolls = new int[playerHeroes.Length];
		int highestRoll = 0;
		int winnerIndex = 0;
		bool draw = false;
		int alivePlayerCount = 0;

		for (int i = 0; i < playerHeroes.Length; i++)
		{
			if (playerHeroes[i] != null && playerHeroes[i].alive)
			{
				alivePlayerCount++;
			}
		}

		if (alivePlayerCount > 1)
		{
			for (int i = 0; i < playerHeroes.Length; i++)
			{
				if (playerHeroes[i] != null && playerHeroes[i].alive)
				{
					playerRolls[i] = Random.Range(1, 101);
					// A strictly higher roll takes the lead and clears any earlier tie, so rolls
					// 50, 50, 80 end with no draw; an equal roll only marks a draw.
					if (i == 0 || playerRolls[i] > highestRoll)
					{
						winnerIndex = i;
						highestRoll = playerRolls[i];
						draw = false;
					}
					else if (playerRolls[i] == highestRoll)
					{
						draw = true;
					}
				}
			}

			if (draw)
			{
				List<int> drawPlayerIndexes = new List<int>();
				for (int i = 0; i < playerHeroes.Length; i++)
				{
					if (playerHeroes[i] != null && playerRolls[i] == highestRoll && playerHeroes[i].alive)
					{
						drawPlayerIndexes.Add(i);
					}
				}

				// Every living hero on the highest roll is a candidate, and one is picked
				// uniformly; the integer Random.Range excludes its upper bound, so every index can
				// be drawn.
				winnerIndex = drawPlayerIndexes[Random.Range(0, drawPlayerIndexes.Count)];

				// Adjusts the displayed rolls so the chosen winner stands alone: with rolls 70,
				// 70, 40 and hero 1 picked, hero 0 drops to 69, while a tie on 1 cannot go lower,
				// so the winner is raised to 2 instead.
				bool roll100 = highestRoll == 1;
				for (int i = 0; i < drawPlayerIndexes.Count; i++)
				{
					if (roll100)
					{
						if (drawPlayerIndexes[i] == winnerIndex)
						{
							playerRolls[drawPlayerIndexes[i]]++;
						}
					}
					else if (drawPlayerIndexes[i] != winnerIndex)
					{
						playerRolls[drawPlayerIndexes[i]]--;
					}
				}
			}

			if (animationRoutine != null)
			{
				StopCoroutine(animationRoutine);
			}
			animationRoutine = StartCoroutine(ItemRollAnimation(_itemType, playerHeroes, playerRolls, winnerIndex));
		}
		else
		{
			for (int i = 0; i < playerHeroes.Length; i++)
			{
				if (playerHeroes[i] != null && playerHeroes[i].alive)
				{
					ItemNotificationController.instance.RunRollNotification(playerHeroes[i]);
					return;
				}
			}
		}
    }

    /// <summary>
    /// Panels are addressed by each hero's playerId, while rolls are read by array position; each
    /// living hero's panel appears a quarter second after the previous one, with its own roll
    /// sound.
    /// </summary>
    IEnumerator ItemRollAnimation(ItemType _itemType, PlayerHero[] playerHeroes, int[] playerRolls, int winnerIndex)
	{
		Item item = ItemAtlas.instance.GetItemPrefab(_itemType).GetComponent<Item>();

		for(int i = 0; i < playerHeroes.Length; i++)
		{
			if(playerHeroes[i] != null && playerHeroes[i].alive)
			{
				rollAnimator[playerHeroes[i].playerId].SetTrigger("AnimateIn");
				rollItemIcon[playerHeroes[i].playerId].sprite = item.itemIcon;
				rollText[playerHeroes[i].playerId].text = "Roll: " + playerRolls[i];
				rollText[playerHeroes[i].playerId].GetComponent<TextPulse>().Pulse();
				winnerText[playerHeroes[i].playerId].SetActive(false);
				AudioSourceManager.instance.PlayAudio(fxRoll, AudioSourceManager.MixerType.FX);
				yield return new WaitForSeconds(0.25f);
			}
		}

		yield return new WaitForSeconds(0.5f);
		winnerText[winnerIndex].SetActive(true);
		winnerText[winnerIndex].GetComponent<TextPulse>().Pulse();

		AudioSourceManager.instance.PlayAudio(fxWin, AudioSourceManager.MixerType.FX);

		// The notification comes 0.3 seconds after the winner text, and the panels leave two
		// seconds after that.
		yield return new WaitForSeconds(0.3f);
		ItemNotificationController.instance.RunRollNotification(playerHeroes[winnerIndex]);

		yield return new WaitForSeconds(2f);
		for (int i = 0; i < playerHeroes.Length; i++)
		{
			if (playerHeroes[i] != null && playerHeroes[i].alive)
			{
				rollAnimator[playerHeroes[i].playerId].SetTrigger("AnimateOut");
			}
		}

		animationRoutine = null;
	}

	/// <summary>
	/// Plays the exit animation on every non-null hero's panel, alive or not, but only while a roll
	/// animation is stored as running.
	/// </summary>
	public void ForceEndRollAnimation()
	{
		if(animationRoutine != null)
		{
			StopCoroutine(animationRoutine);

			PlayerHero[] playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;
			for (int i = 0; i < playerHeroes.Length; i++)
			{
				if(playerHeroes[i] != null)
				{
					rollAnimator[playerHeroes[i].playerId].SetTrigger("AnimateOut");
				}
			}
		}
	}

	public PlayerHero GetPlayerRollWinner()
	{
		PlayerHero[] playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;
		int[] playerRolls = new int[playerHeroes.Length];
		int highestRoll = 0;
		int winnerIndex = 0;
		bool draw = false;
		int alivePlayerCount = 0;

		for (int i = 0; i < playerHeroes.Length; i++)
		{
			if (playerHeroes[i] != null)
			{
				alivePlayerCount++;
			}
		}

		if (alivePlayerCount > 1)
		{
			for (int i = 0; i < playerHeroes.Length; i++)
			{
				if (playerHeroes[i] != null)
				{
					playerRolls[i] = Random.Range(1, 101);
					if (i == 0 || playerRolls[i] > highestRoll)
					{
						winnerIndex = i;
						highestRoll = playerRolls[i];
						draw = false;
					}
					else if (playerRolls[i] == highestRoll)
					{
						draw = true;
					}
				}
			}

			if (draw)
			{
				List<int> drawPlayerIndexes = new List<int>();
				for (int i = 0; i < playerHeroes.Length; i++)
				{
					if (playerHeroes[i] != null && playerRolls[i] == highestRoll)
					{
						drawPlayerIndexes.Add(i);
					}
				}

				winnerIndex = drawPlayerIndexes[Random.Range(0, drawPlayerIndexes.Count)];

				bool roll100 = highestRoll == 1;
				for (int i = 0; i < drawPlayerIndexes.Count; i++)
				{
					if (roll100)
					{
						if (drawPlayerIndexes[i] == winnerIndex)
						{
							playerRolls[drawPlayerIndexes[i]]++;
						}
					}
					else if (drawPlayerIndexes[i] != winnerIndex)
					{
						playerRolls[drawPlayerIndexes[i]]--;
					}
				}
			}

			return playerHeroes[winnerIndex];
		}

		for (int i = 0; i < playerHeroes.Length; i++)
		{
			if (playerHeroes[i] != null)
			{
				return playerHeroes[i];
			}
		}

		return null;
	}
}
