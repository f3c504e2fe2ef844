/*
 * Passive that may gain a rage stack when the hero takes damage. Each stack adds move percent and
 * attack speed, and RemoveRageStack takes back exactly the same amounts. Update ticks two timers.
 * The removal timer drops one stack every six seconds, and the add timer blocks gains for 0.2
 * seconds after each new stack. Every hit that procs, including hits at the stack cap, resets the
 * removal timer. All stacks are cleared as soon as the hero is dead.
 */
using UnityEngine;

public class AbilityBloodRage : AbilityPassive {
	// references
	PlayerHero playerHero;

	// variables
	public int curRageStacks = 0;
	private int procChance = 40; // chance this effect will proc on taking damage
	private float rageTimerMax = 6.0f; // time required to loose a rage stack
	private float rageRemoveTimer = 0.0f; // time remaining until next rage stak removed
	private float rageAddTimer = 0.0f; // time window until next possible rage add

	public AudioClip[] fxRageLevels;

	public override string abilityName {
		get { return "Blood Rage"; }
	}

	public override string shortDescription {
		get { return "Fly into a deadly rage"; }
	}

	public override string description {
		get { return "Gain Rage when hurt."; }	
	}

	public override PassiveType passiveType {
		get { return PassiveType.OnDamageIn; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour)
	{
		string hex = ColourHelper.ColorToHex (textColour);
		string damageText = "<color=#" + hex + ">Max Stacks: " + MaxRageStacks(_abilityLevel) + "\nAttack Speed: " + AttackSpeedBonus(_abilityLevel) + "\nMove Speed: " + MoveSpeedBonus (_abilityLevel) + "</color>";
		string fullText = description + "\n\n" + damageText;
		return fullText;
	}

	/// <summary>
	/// The stack cap equals the ability level; level 3 allows 3 stacks.
	/// </summary>
	private int MaxRageStacks (int _abilityLevel)
	{
		return _abilityLevel;
	}

	public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
	{
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	private int MoveSpeedBonus (int _abilityLevel)
	{
		return _abilityLevel * 16;
	}

	private int AttackSpeedBonus (int _abilityLevel)
	{
		return _abilityLevel * 8;
	}

	public override bool CastAbility ()
	{
		// passives do not have a cast ability
		return false;
	}

	public override void ApplyPassiveAttack(AttackBase attack)
	{
		// NOT REQUIRED
	}

	public override bool ApplyOnHitPassive(AttackBase attack)
	{
		// NOT REQUIRED
		return true;
	}

	public override void OnDamageInPassive ()
	{
		// The integer Random.Range excludes its upper bound, so this rolls 1 to 100, and rolls of
		// 40 or less proc, giving a 40% chance.
		int getProcChance = Random.Range (1, 100 + 1);
		if (getProcChance > procChance)
			return;
		
		if (curRageStacks >= MaxRageStacks (abilityLevel)) {
			// reset rage timer if the rage is at max;
			rageRemoveTimer = rageTimerMax;
		} else {
			AddRageStack ();
		}
	}

	private void AddRageStack ()
	{
		rageRemoveTimer = rageTimerMax;
		// The sound, voice and timer refresh run before the cap and lockout checks, so they happen
		// even when no stack is added.
		AudioSourceManager.instance.PlayAudio (fxRageLevels [curRageStacks], AudioSourceManager.MixerType.FX);
		playerHero.gameCharacterAudio.PlayPlayerAbilityAudio (GameCharacterAudio.Clip.Ability1, playerHero.heroType);
		if (curRageStacks >= MaxRageStacks (abilityLevel))
			return;
		
		// If a second proc lands within 0.2 seconds of the last gain, it refreshes the timer but
		// adds no stack.
		if (rageAddTimer > 0.0f)
			return;
		
		curRageStacks++;
		rageAddTimer = 0.2f;

		// Each stack adds 8 move percent and 16 attack speed; RemoveRageStack subtracts the same
		// values, keeping the hero's stats balanced.
		playerHero.AbilityAdjustMovePercent (8);
		playerHero.AttackSpeed += 16;
		playerHero.playerTag.UpdateRageIcons (curRageStacks);
		PlayerCardController.instance.playerCards [playerHero.playerId].UpdateStatsInGame();
	}

	private void RemoveRageStack ()
	{
		if (curRageStacks <= 0)
			return;

		curRageStacks--;
		playerHero.AbilityAdjustMovePercent (-8);
		playerHero.AttackSpeed -= 16;
		playerHero.playerTag.UpdateRageIcons (curRageStacks);
		PlayerCardController.instance.playerCards [playerHero.playerId].UpdateStatsInGame();
	}

	private void RemoveAllRageStacks ()
	{
		// The count is copied first because RemoveRageStack decrements curRageStacks, which would
		// otherwise shorten the loop.
		int currentStacks = curRageStacks;
		for (int i = 0; i < currentStacks; i++) {
			RemoveRageStack ();
		}
	}

	private void UpdateRage ()
	{
		if (curRageStacks > 0) {
			if (!playerHero.alive) {
				RemoveAllRageStacks ();
			} else if (rageRemoveTimer > 0.0f) {
				rageRemoveTimer -= Time.deltaTime;
			} else {
				// After a removal the timer restarts, so stacks fall one at a time, six seconds
				// apart; three stacks take 18 seconds to clear without new procs.
				RemoveRageStack ();
				rageRemoveTimer = rageTimerMax;
			}
		}
		
		if (rageAddTimer > 0.0f) {
			rageAddTimer -= Time.deltaTime;
		}
	}

	void Update ()
	{
		UpdateRage ();
	}
}
