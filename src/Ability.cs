/*
 * Base class for abilities: subclasses supply the names, descriptions, setup and casting, while
 * this class keeps the cooldown. A cast sets curCoolDown to coolDown, Update counts it down each
 * frame, and CanCast reopens once it reaches zero or below.
 */
using UnityEngine;

public abstract class Ability : MonoBehaviour {

	public Sprite abilityIcon;
	
	public abstract string abilityName { get; }

	public abstract string shortDescription { get; }
	
	public abstract string description { get; }
	
	[HideInInspector]
	public int abilityLevel;

	private float _coolDown = 1f;
	[HideInInspector]
	public float baseCoolDown;

	[HideInInspector]
	public float curCoolDown;

	public abstract string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour);
	
	public abstract void Initiate (PlayerHero _playerHero, int _abilityLevel);

	public abstract bool CastAbility ();

	public bool CanCast {
		get { return curCoolDown <= 0f; }
	}

	public float coolDown {
		get { return _coolDown; }
		set { _coolDown = value; }
	}
	
	public virtual void Update () {
		if (curCoolDown > 0f) {
			curCoolDown -= Time.deltaTime;
		}
	}

	public void SetBaseCoolDown (float _amount) {
		baseCoolDown = _amount;
		coolDown = _amount;
	}

	/// <summary>
	/// Scales from baseCoolDown, so SetBaseCoolDown must run first; percent is clamped to 0.25–2,
	/// e.g. base 4 with 0.1 gives 4 × 0.25 = 1.
	/// </summary>
	public void AdjustCoolDown (float percent) {
		percent = Mathf.Clamp(percent, 0.25f, 2f);
		coolDown = baseCoolDown * percent;
	}

	public void RefreshCooldown () {
		curCoolDown = 0f;
	}

	public virtual void AbilityOnDeath () {
		
	}
}
