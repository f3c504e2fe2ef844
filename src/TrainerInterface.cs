/*
 * Lets a player spend ability points on four hero abilities, a passive plus three, and shows the
 * chosen ability's name, next-rank description and rank gauge. On enable it reads the player's
 * data, resolves the four Ability prefabs for the hero and builds a stats snapshot from hero base
 * values plus held items for the descriptions. Spending checks for points and the rank cap of 4,
 * then broadcasts in networked games or otherwise applies the change through ProcessAbilityPoint,
 * which checks both limits again before changing data.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainerInterface : MonoBehaviour {

	public PlayerInterfaceController playerInterfaceController;

	public AbilityAtlas abilityAtlas;

	private int playerId;
	private PlayerData playerData;
	private PlayerHero curPlayerHeroStats;

	public Text abilityNameText;
	public Text abilityDescriptionText;

	public Image[] abilityImages;
	public Text skillPointText;

	public GameObject[] gaugeRankObjs;
	public GameObject gaugeRootObj;

	public Color[] textColour;

	public Color longDescColour;

	private Ability passiveAbility;
	private Ability ability1;
	private Ability ability2;
	private Ability ability3;

	public InterfaceCursor cursor;

	void OnEnable(){

		UpdateInterface ();

	}

	void UpdateInterface(){

		playerId = GetComponent<InterfacePlayerId> ().playerId;

		TrainerAudio.instance.PlayEnter ();

		playerData = playerInterfaceController.ThisPlayerData;

		// Built once per enable and reused by every HighlightAbility call.
		curPlayerHeroStats = GetPlayerStats (playerData);

		HeroBase heroBase = HeroBase.GetHeroBaseFromType (playerData.Hero);

		passiveAbility = abilityAtlas.GetAbilityPrefab (heroBase.PassiveAbility).GetComponent<Ability> ();
		ability1 = abilityAtlas.GetAbilityPrefab (heroBase.Ability1).GetComponent<Ability> ();
		ability2 = abilityAtlas.GetAbilityPrefab (heroBase.Ability2).GetComponent<Ability> ();
		ability3 = abilityAtlas.GetAbilityPrefab (heroBase.Ability3).GetComponent<Ability> ();

		// Index 0 is the passive and 1 to 3 the abilities, matching HeroAbilityLevels and the
		// abilityId used by the spend and highlight methods.
		abilityImages [0].sprite = passiveAbility.abilityIcon;
		abilityImages [1].sprite = ability1.abilityIcon;
		abilityImages [2].sprite = ability2.abilityIcon;
		abilityImages [3].sprite = ability3.abilityIcon;

		skillPointText.text = playerData.AbilityPoints + string.Empty;

		HighlightAbility (0);

	}

	public void SpendAbilityPoint(int abilityId){

		if (playerData.AbilityPoints > 0) {

			if (playerData.HeroAbilityLevels [abilityId] < 4) {

				// In networked games nothing changes locally here; data changes only when
				// ProcessAbilityPoint runs.
				if (ApplicationData.CurrentGameData.NetworkedGame) {

					TrainerNetworkedInterface.instance.BroadcastSpendAbility (playerId, abilityId);

				} else {

					ProcessAbilityPoint (abilityId);

				}

			} else {

				InterfaceAudio.instance.PlayFailAudio ();

			}

		} else {

			InterfaceAudio.instance.PlayFailAudio ();

			TrainerAudio.instance.PlayFail ();

		}

	}

	public void ProcessAbilityPoint(int abilityId){

		// The checks are repeated because ProcessAbilityPoint is public and can run without
		// SpendAbilityPoint; if either fails it does nothing and plays no sound.
		if (playerData.AbilityPoints > 0) {

			if (playerData.HeroAbilityLevels [abilityId] < 4) {



				playerData.HeroAbilityLevels [abilityId]++;

				playerData.AbilityPoints--;

				skillPointText.text = playerData.AbilityPoints + string.Empty;

				InterfaceAudio.instance.PlaySelectAudio ();

				TrainerAudio.instance.PlayRank ();

				HighlightAbility (abilityId);

				// Refreshes this player's card so it shows the new rank.
				PlayerCardController.instance.playerCards [playerId].UpdateAbilities ();

			}

		}

	}
		
	public void HighlightAbility(int abilityId){

		// Does nothing before UpdateInterface has loaded player data; an id outside 0 to 3 changes
		// the colours and gauge root but leaves the texts as they were.
		if (playerData != null) {

			abilityNameText.color = textColour [0];
			abilityDescriptionText.color = textColour [1];
			gaugeRootObj.SetActive(true);

			if (abilityId == 0) {

				int ability0Level = Mathf.Clamp (playerData.HeroAbilityLevels [0], 0, 4);

				abilityNameText.text = passiveAbility.abilityName.ToUpper ();

				// Describes the next rank, capped at 4: level 0 shows rank 1, level 2 shows rank
				// 3, and both 3 and 4 show rank 4.
				abilityDescriptionText.text = passiveAbility.LongDescription(Mathf.Clamp(ability0Level + 1, 1, 4), curPlayerHeroStats, longDescColour);

				for (int i = 0; i < gaugeRankObjs.Length; i++) {

					// Lights the first level-many gauge segments, so level 2 turns on segments 0
					// and 1, and any segment past the fourth stays off.
					gaugeRankObjs [i].SetActive ((i < Mathf.Clamp (ability0Level, 0, 4)));

				}


			} else if (abilityId == 1) {

				int ability1Level = Mathf.Clamp (playerData.HeroAbilityLevels [1], 0, 4);

				abilityNameText.text = ability1.abilityName.ToUpper();

				abilityDescriptionText.text = ability1.LongDescription(Mathf.Clamp(ability1Level + 1, 1, 4), curPlayerHeroStats, longDescColour);

				for (int i = 0; i < gaugeRankObjs.Length; i++) {

					gaugeRankObjs [i].SetActive ((i < Mathf.Clamp (ability1Level, 0, 4)));

				}

			} else if (abilityId == 2) {

				int ability2Level = Mathf.Clamp (playerData.HeroAbilityLevels [2], 0, 4);

				abilityNameText.text = ability2.abilityName.ToUpper();

				abilityDescriptionText.text = ability2.LongDescription(Mathf.Clamp(ability2Level + 1, 1, 4), curPlayerHeroStats, longDescColour);

				for (int i = 0; i < gaugeRankObjs.Length; i++) {

					gaugeRankObjs [i].SetActive ((i < Mathf.Clamp (ability2Level, 0, 4)));

				}

			} else if (abilityId == 3) {

				int ability3Level = Mathf.Clamp (playerData.HeroAbilityLevels [3], 0, 4);

				abilityNameText.text = ability3.abilityName.ToUpper();

				abilityDescriptionText.text = ability3.LongDescription(Mathf.Clamp(ability3Level + 1, 1, 4), curPlayerHeroStats, longDescColour);

				for (int i = 0; i < gaugeRankObjs.Length; i++) {

					gaugeRankObjs [i].SetActive ((i < Mathf.Clamp (ability3Level, 0, 4)));

				}

			}
		}

	}

	public void ExitHighLight(){
		// Exit uses colour entries 2 and 3; HighlightAbility sets entries 0 and 1 back.
		abilityNameText.color = textColour [2];
		abilityDescriptionText.color = textColour [3];
		gaugeRootObj.SetActive(false);
		abilityNameText.text = "EXIT TRAINER";
		abilityDescriptionText.text = "You quittin on me worm?";
	}

	public void Back(){

		playerInterfaceController.TrainerBack ();

	}

	/// <summary>
	/// Sums passive health, armour, damage and move speed over held items, then adds hero base
	/// values at the player's hero level; MaxHealth copies Health after both, so an item with 20
	/// health on a base of 100 gives 120 for each.
	/// </summary>
	public PlayerHero GetPlayerStats(PlayerData playerData){

		PlayerHero playerStats = new PlayerHero();

		int[] heldItems = playerData.PlayerItemIds.ToArray();

		for (int i = 0; i < heldItems.Length; i++) {

			Item item = ItemAtlas.instance.GetItemPrefab ((ItemType)heldItems [i]).GetComponent<Item> ();

			playerStats.Health += item.passiveHealth;
			playerStats.Armour += item.passiveArmour;
			playerStats.Damage += item.passiveDamage;
			playerStats.BaseMoveSpeed += item.passiveMoveSpeed;

		}

		HeroBase heroBase = HeroBase.GetHeroBaseFromType (playerData.Hero);

		playerStats.Health += heroBase.Health (playerData.HeroLevel);
		playerStats.MaxHealth = playerStats.Health;
		playerStats.Armour += heroBase.Armour (playerData.HeroLevel);
		playerStats.Damage += heroBase.Damage (playerData.HeroLevel);
		playerStats.BaseMoveSpeed += heroBase.MoveSpeed;

		return playerStats;


	}

}
