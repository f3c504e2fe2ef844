/*
 * Shows one hero's card: portrait, team frame, ability icons and rank pips, level stats, gold and
 * item bonuses. Initiate fills the card from PlayerData and must run first, because it builds the
 * overlay image array that later code uses. InitiateInGame then binds the card to a live
 * PlayerHero and starts the per-frame cooldown overlays. UpdateStatsInGame refreshes the stats
 * from that hero. Each label pulses through its TextPulse only when its text actually changes. An
 * Animator with an "Active" bool and "Enter"/"Exit" triggers shows and hides the card, and a short
 * coroutine deactivates it after exit.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerCardInterface : MonoBehaviour {

	private PlayerData playerData;
	private PlayerHero playerHero;
	/// <summary>
	/// Index 0 is the passive ability and 1–3 are the active ones. The same order is used by the
	/// overlay arrays, the cooldown arrays and HeroAbilityLevels.
	/// </summary>
	private Ability[] playerAbilities;

	public Image cardFrameImage;
	public Sprite[] teamCardFrameSprites;

	public Image passiveAbilityImage;

	public Image ability1Image;
	public Image ability2Image;
	public Image ability3Image;

	public Text playerLevelText;
	public Text heroNameText;
	public Text healthText;
	public Text damageText;
	public Text armourText;
	public Text moveSpeedText;
	public Text goldText;

	/// <summary>
	/// These hold base stat plus item bonuses, so AddItem can build on the values UpdateLevel set.
	/// </summary>
	private int curDamage;
	private int curArmour;
	private int curMoveSpeed;
	private int curHealth;

	public GameObject[] passiveAbilityRankObjs;
	public GameObject[] ability1RankObjs;
	public GameObject[] ability2RankObjs;
	public GameObject[] ability3RankObjs;

	/// <summary>
	/// Holds the full cooldown, captured when a cooldown begins. It is the denominator for the
	/// overlay fill.
	/// </summary>
	private float[] curAbilityCoolDown = new float[4];
	/// <summary>
	/// Tracks whether each overlay is shown, so overlays are switched on and off once per cooldown,
	/// not every frame.
	/// </summary>
	private bool[] abilityOnCD = new bool[4];
	/// <summary>
	/// Stays false until InitiateInGame runs, so CoolDowns does not read playerAbilities while it
	/// is still null.
	/// </summary>
	private bool runCoolDowns;

	public GameObject[] abilityOverlayObjs;
	private Image[] abilityOverlayImages;
	public Text[] abilityOverlayText;

	public CoolDownOverlay deadCDOverlay;
	public GameObject deadOverlayObj;

	private Animator playerCardAnimator;
	private PortraitAnimate portraitAnimate;

	private void Awake() {
		playerCardAnimator = GetComponent<Animator>();
		portraitAnimate = GetComponentInChildren<PortraitAnimate>();
	}

	private void OnDisable() {
		StopAllCoroutines();
	}

	private void Update() {
		CoolDowns();
	}

	public void Initiate(HeroType _heroType, Team _team, PlayerData _playerData) {
		playerData = _playerData;

		// Cancels a pending DeactiveTimer, so a card being set up again is not hidden by an
		// earlier Disable.
		StopAllCoroutines();

		// Looked up again here because Awake has not run if the card has never been active.
		if (portraitAnimate == null) {
			portraitAnimate = GetComponentInChildren<PortraitAnimate>();
		}
		portraitAnimate.SetPortrait(_heroType, _team);

		heroNameText.text = string.Empty + _heroType;
		// The team enum's integer value indexes the frame sprites, so there must be one sprite per
		// team value.
		cardFrameImage.sprite = teamCardFrameSprites[(int)_team];

		AbilityAtlas aa = AbilityAtlas.instance;
		HeroBase heroBase = HeroBase.GetHeroBaseFromType(_heroType);
		Ability passiveAbility = aa.GetAbilityPrefab(heroBase.PassiveAbility).GetComponent<Ability>();
		Ability ability1 = aa.GetAbilityPrefab(heroBase.Ability1).GetComponent<Ability>();
		Ability ability2 = aa.GetAbilityPrefab(heroBase.Ability2).GetComponent<Ability>();
		Ability ability3 = aa.GetAbilityPrefab(heroBase.Ability3).GetComponent<Ability>();

		passiveAbilityImage.sprite = passiveAbility.abilityIcon;
		ability1Image.sprite = ability1.abilityIcon;
		ability2Image.sprite = ability2.abilityIcon;
		ability3Image.sprite = ability3.abilityIcon;

		// CoolDowns reads these images, so the in-game cooldown display depends on Initiate having
		// run first.
		abilityOverlayImages = new Image[abilityOverlayObjs.Length];
		for (int i = 0; i < abilityOverlayObjs.Length; i++) {
			abilityOverlayImages[i] = abilityOverlayObjs[i].GetComponent<Image>();
		}

		// UpdateLevel sets the base stat values before ApplyPlayerItems adds bonuses onto them. In
		// the reverse order, the bonuses would be overwritten.
		UpdateAbilities();
		UpdateLevel(_heroType);
		UpdateGold();

		ApplyPlayerItems(playerData);
	}

	public void InitiateInGame(PlayerHero _playerHero) {
		playerHero = _playerHero;

		// Clears any leftover cooldown state. It also hides the overlays that UpdateAbilities
		// showed for unlearned abilities.
		abilityOnCD = new bool[4];
		for (int i = 0; i < abilityOverlayObjs.Length; i++) {
			abilityOverlayObjs[i].SetActive(false);
		}

		playerAbilities = new Ability[4];
		playerAbilities[0] = playerHero.passiveAbility;
		// An ability at level 0 or below has its icon hidden, and CoolDowns skips it.
		if (playerAbilities[0].abilityLevel <= 0) {
			passiveAbilityImage.gameObject.SetActive(false);
		}

		playerAbilities[1] = playerHero.ability1;
		if (playerAbilities[1].abilityLevel <= 0) {
			ability1Image.gameObject.SetActive(false);
		}

		playerAbilities[2] = playerHero.ability2;
		if (playerAbilities[2].abilityLevel <= 0) {
			ability2Image.gameObject.SetActive(false);
		}

		playerAbilities[3] = playerHero.ability3;
		if (playerAbilities[3].abilityLevel <= 0) {
			ability3Image.gameObject.SetActive(false);
		}

		runCoolDowns = true;
	}

	public void UpdateAbilities() {
		for (int i = 0; i < passiveAbilityRankObjs.Length; i++) {
			// One pip per rank: with level 2 and three pip objects, the first two are shown.
			passiveAbilityRankObjs[i].SetActive((i+1) <= playerData.HeroAbilityLevels[0]);
		}
		passiveAbilityImage.gameObject.SetActive(playerData.HeroAbilityLevels[0] != 0);
		// The overlay covers abilities that are not yet learned (level 0).
		abilityOverlayObjs[0].SetActive(playerData.HeroAbilityLevels[0] == 0);

		for (int i = 0; i < ability1RankObjs.Length; i++) {
			ability1RankObjs[i].SetActive((i + 1) <= playerData.HeroAbilityLevels[1]);
		}
		ability1Image.gameObject.SetActive(playerData.HeroAbilityLevels[1] != 0);
		abilityOverlayObjs[1].SetActive(playerData.HeroAbilityLevels[1] == 0);

		for (int i = 0; i < ability2RankObjs.Length; i++) {
			ability2RankObjs[i].SetActive((i + 1) <= playerData.HeroAbilityLevels[2]);
		}
		ability2Image.gameObject.SetActive(playerData.HeroAbilityLevels[2] != 0);
		abilityOverlayObjs[2].SetActive(playerData.HeroAbilityLevels[2] == 0);

		for (int i = 0; i < ability3RankObjs.Length; i++) {
			ability3RankObjs[i].SetActive((i + 1) <= playerData.HeroAbilityLevels[3]);
		}
		ability3Image.gameObject.SetActive(playerData.HeroAbilityLevels[3] != 0);
		abilityOverlayObjs[3].SetActive(playerData.HeroAbilityLevels[3] == 0);
	}

	public void CoolDowns() {
		if (!runCoolDowns) { return; }

		for (int i = 0; i < playerAbilities.Length; i++) {
			if (playerAbilities[i].abilityLevel > 0) {
				// Example: coolDown 10 and curCoolDown 7.3 give the text "8" and a fill of 0.73.
				float curTime = playerAbilities[i].curCoolDown;
				if (curTime > 0f) {
					if (!abilityOnCD[i]) {
						abilityOnCD[i] = true;
						// The full cooldown is read only on the first frame the cooldown is
						// running, then reused for the fill ratio.
						curAbilityCoolDown[i] = playerAbilities[i].coolDown;
						abilityOverlayObjs[i].SetActive(true);
					}

					abilityOverlayText[i].text = string.Empty + Mathf.CeilToInt(curTime);
					abilityOverlayImages[i].fillAmount = playerAbilities[i].curCoolDown / curAbilityCoolDown[i];
				} else {
					if (abilityOnCD[i]) {
						abilityOnCD[i] = false;
						abilityOverlayObjs[i].SetActive(false);
						abilityOverlayText[i].text = string.Empty;
						abilityOverlayImages[i].fillAmount = 0f;
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the hero stored in playerData.
	/// </summary>
	public void UpdateLevel() {
		UpdateLevel(playerData.Hero);
	}

	/// <summary>
	/// Sets curHealth, curDamage, curArmour and curMoveSpeed back to base values for the level. Any
	/// item bonuses added earlier drop out until AddItem runs again.
	/// </summary>
	public void UpdateLevel(HeroType _heroType) {
		HeroBase heroBase = HeroBase.GetHeroBaseFromType(_heroType);

		playerLevelText.text = string.Empty + playerData.HeroLevel;

		curHealth = heroBase.Health(playerData.HeroLevel);
		string newHealthString = string.Empty + curHealth;
		// The string compare means only stats that changed get a pulse.
		if (healthText.text != newHealthString) {
			healthText.text = newHealthString;
			healthText.gameObject.GetComponent<TextPulse>().Pulse();
		}

		curDamage = heroBase.Damage(playerData.HeroLevel);
		string newDamageString = string.Empty + curDamage;
		if (damageText.text != newDamageString) {
			damageText.text = newDamageString;
			damageText.gameObject.GetComponent<TextPulse>().Pulse();
		}

		curArmour = heroBase.Armour(playerData.HeroLevel);
		string newArmourString = string.Empty + curArmour;
		if (armourText.text != newArmourString) {
			armourText.text = newArmourString;
			armourText.gameObject.GetComponent<TextPulse>().Pulse();
		}

		// Move speed does not depend on level.
		curMoveSpeed = heroBase.MoveSpeed;
		string newMoveSpeedString = string.Empty + heroBase.MoveSpeed;
		if (moveSpeedText.text != newMoveSpeedString) {
			moveSpeedText.text = newMoveSpeedString;
			moveSpeedText.gameObject.GetComponent<TextPulse>().Pulse();
		}

		string newGoldString = string.Empty + playerData.Gold;
		if (goldText.text != newGoldString) {
			goldText.text = newGoldString;
			goldText.gameObject.GetComponent<TextPulse>().Pulse();
		}
	}

	public void UpdateStatsInGame() {
		// Does nothing until InitiateInGame has set playerHero.
		if (playerHero != null) {
			if (playerLevelText.text != string.Empty + playerHero.level) {
				playerLevelText.text = string.Empty + playerHero.level;
				playerLevelText.gameObject.GetComponent<TextPulse>().Pulse();
			}

			string newHealthString = string.Empty + playerHero.MaxHealth;
			if (healthText.text != newHealthString) {
				healthText.text = newHealthString;
				healthText.gameObject.GetComponent<TextPulse>().Pulse();
			}

			string newDamageString = string.Empty + playerHero.Damage;
			if (damageText.text != newDamageString) {
				damageText.text = newDamageString;
				damageText.gameObject.GetComponent<TextPulse>().Pulse();
			}

			string newArmourString = string.Empty + playerHero.Armour;
			if (armourText.text != newArmourString) {
				armourText.text = newArmourString;
				armourText.gameObject.GetComponent<TextPulse>().Pulse();
			}

			string newMoveSpeedString = string.Empty + playerHero.InterfaceMoveSpeed;
			if (moveSpeedText.text != newMoveSpeedString) {
				moveSpeedText.text = newMoveSpeedString;
				moveSpeedText.gameObject.GetComponent<TextPulse>().Pulse();
			}
		}
	}

	private void ApplyPlayerItems(PlayerData _playerData) {		

		for (int i = 0; i < _playerData.PlayerItemIds.Count; i++) {
			// Stored item ids are cast to ItemType. Only Passive and ActivePassive items change
			// the card.
			Item tempItem = ItemAtlas.instance.GetItemPrefab((ItemType)_playerData.PlayerItemIds[i]).GetComponent<Item>();
			if (tempItem.baseType == Item.BaseType.Passive || tempItem.baseType == Item.BaseType.ActivePassive) {
				AddItem(tempItem);
			}
		}

	}

	public void AddItem(Item _item) {
		if (_item.baseType != Item.BaseType.Consumable) {
			// Only the first positive stat is applied, checked in the order damage, armour, move
			// speed, health. An item with damage 5 and armour 3 adds just 5 damage.
			if (_item.passiveDamage > 0) {
				curDamage += _item.passiveDamage;				
				string newDamageString = string.Empty + curDamage;
				if (damageText.text != newDamageString) {
					damageText.text = newDamageString;
					damageText.gameObject.GetComponent<TextPulse>().Pulse();
				}
			} else if (_item.passiveArmour > 0) {
				curArmour += _item.passiveArmour;
				string newArmourString = string.Empty + curArmour;
				if (armourText.text != newArmourString) {
					armourText.text = newArmourString;
					armourText.gameObject.GetComponent<TextPulse>().Pulse();
				}
			} else if (_item.passiveMoveSpeed > 0) {
				curMoveSpeed += _item.passiveMoveSpeed;
				string newMoveSpeedString = string.Empty + curMoveSpeed;
				if (moveSpeedText.text != newMoveSpeedString) {
					moveSpeedText.text = newMoveSpeedString;
					moveSpeedText.gameObject.GetComponent<TextPulse>().Pulse();
				}
			} else if (_item.passiveHealth > 0) {
				curHealth += _item.passiveHealth;
				string newHealthString = string.Empty + curHealth;
				if (healthText.text != newHealthString) {
					healthText.text = newHealthString;
					healthText.gameObject.GetComponent<TextPulse>().Pulse();
				}
			}
		}
	}

	public void UpdateGold() {
		string newGoldString = string.Empty + playerData.Gold;
		if (goldText.text != newGoldString) {
			goldText.text = newGoldString;
			goldText.gameObject.GetComponent<TextPulse>().Pulse();
		}
	}

	public void Enable() {
		if (playerCardAnimator == null) {
			playerCardAnimator = GetComponent<Animator>();
		}

		// Enter fires only when the card is not already active, so repeated calls don't restart
		// the animation.
		if (playerCardAnimator.GetBool("Active") == false) {
			playerCardAnimator.SetTrigger("Enter");
			playerCardAnimator.SetBool("Active", true);
		}
	}

	public void Disable() {
		if (playerCardAnimator == null) {
			playerCardAnimator = GetComponent<Animator>();
		}

		playerCardAnimator.SetTrigger("Exit");
		playerCardAnimator.SetBool("Active", false);

		// Coroutines can't start on an inactive object, so the delayed deactivation is only
		// scheduled while active.
		if (gameObject.activeSelf == true) {
			StartCoroutine(DeactiveTimer(0.3f));
		}
	}

	/// <summary>
	/// Keeps the object active for about the given time after the Exit trigger, then deactivates
	/// it.
	/// </summary>
	IEnumerator DeactiveTimer(float timer) {
		while (timer > 0f) {
			timer -= Time.deltaTime;

			yield return new WaitForFixedUpdate();
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the countdown overlay. That overlay hides itself when the respawn time runs out.
	/// </summary>
	public void PlayerDead(int _respawnTime) {
		deadCDOverlay.gameObject.SetActive(true);
		deadCDOverlay.SetCoolDown(_respawnTime);
	}

	/// <summary>
	/// Shows the dead overlay with no countdown.
	/// </summary>
	public void PlayerDead() {
		deadOverlayObj.SetActive(true);
	}

	public void PlayerRespawn() {
		// Disabling the countdown overlay runs its OnDisable, which stops any countdown in
		// progress.
		deadCDOverlay.gameObject.SetActive(false);
		deadOverlayObj.SetActive(false);
	}
}
