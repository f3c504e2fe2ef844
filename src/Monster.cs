/*
 * Holds a monster's type, tier, title and XP reward. It scales the attached GameCharacter's
 * health, damage and armour by game mode and player count. ApplyModifier gets a per-mode table
 * from GetGameModeModifier and indexes it by player count.
 */
using UnityEngine;

public class Monster : MonoBehaviour 
{
	#region Monster Types

	public enum MonsterType
	{
		Goblin_Warrior,
		Goblin_Archer,
		Goblin_Shaman,
		Goblin_Boomer,
		Kobold_Warrior,
		Kobold_Archer,
		Kobold_Shaman,
		Kobold_Boomer,
		Imp_Warrior,
		Imp_Archer,
		Imp_Shaman,
		Imp_Boomer,
		Gremlin_Warrior,
		Gremlin_Archer,
		Gremlin_Shaman,
		Gremlin_Boomer,
		Skeleton_Warrior,
		Skeleton_Archer,
		Scourge_Warrior,
		Scourge_Archer,
		Wight_Warrior,
		Wight_Archer,
		Reaver_Warrior,
		Reaver_Archer,
		Goopy,
		Flamey,
		Frosty,
		Sparky,
		Fang,
		Cynder,
		Buzzard,
		Blight,
		Cave_Troll,
		Minotaur,
		Evil_Eye,
		Wraith,
		Golem,
		Woodkin,
		Goblin_King,
		Rat,
		Zombie,
	}

	public MonsterType monsterType;
	
	public enum MonsterTier
	{
		Null,
		Tier1,
		Tier2,
		Tier3,
	}
	
	public MonsterTier monsterTier = MonsterTier.Tier1;

	public string title;

	public int xpValue;

	public Sprite xpIcon;

	/// <summary>
	/// Each array holds one entry per player count, from 1 to 4 players.
	/// </summary>
	public class GameModeMonsterModifier
	{
		public float[] healthModifier;
		public int[] damageModifier;
		public int[] armourModifier;
	}

	#endregion

	public void ApplyModifier( GameMode.ModeType _modeType, int playerCount )
	{
		// Apply game mode modifiers
		GameCharacter g = GetComponent<GameCharacter>();
		GameModeMonsterModifier gmod = GetGameModeModifier( _modeType );

		if( gmod == null )
			return;

		// Uses index playerCount - 1, so playerCount must be between 1 and 4. Health is rounded up
		// and refilled to the new maximum: MaxHealth 100 in Gauntlet with 3 players becomes 170,
		// and 45 in TournamentRookie becomes 22.5, rounded up to 23.
		g.Health = g.MaxHealth = ( ( int ) Mathf.Ceil( g.MaxHealth * gmod.healthModifier[ playerCount - 1 ] ) );
		// Damage and armour are added flat, and every table here adds 0.
		g.Damage = g.Damage + gmod.damageModifier[ playerCount - 1 ];
		g.Armour = g.Armour + gmod.armourModifier[ playerCount - 1 ];
	}

	// Get game mode modifiers
	GameModeMonsterModifier GetGameModeModifier( GameMode.ModeType _gameMode )
	{
		// Golem and Woodkin keep their base stats in every mode.
		if( monsterType == MonsterType.Golem 
			|| monsterType == MonsterType.Woodkin )
			return null;

		if( _gameMode == GameMode.ModeType.Tournament )
		{
			// Tournament keeps health unchanged for any player count.
			return new GameModeMonsterModifier()
			{
				healthModifier = new float[] { 1f, 1.0f, 1.0f, 1.0f },
				damageModifier = new int[] { 0, 0, 0, 0 },
				armourModifier = new int[] { 0, 0, 0, 0 }
			};
		}
		else if( _gameMode == GameMode.ModeType.TournamentRookie )
		{
			// TournamentRookie halves health regardless of player count.
			return new GameModeMonsterModifier()
			{
				healthModifier = new float[] { 0.5f, 0.5f, 0.5f, 0.5f },
				damageModifier = new int[] { 0, 0, 0, 0 },
				armourModifier = new int[] { 0, 0, 0, 0 }
			};
		}
		else if( _gameMode == GameMode.ModeType.Gauntlet )
		{
			return new GameModeMonsterModifier()
			{
				healthModifier = new float[] { 1f, 1.4f, 1.7f, 1.9f },
				damageModifier = new int[] { 0, 0, 0, 0 },
				armourModifier = new int[] { 0, 0, 0, 0 }
			};
		}

		// Any other mode also returns null, so ApplyModifier leaves the stats as they are.
		return null; 
	}
}
