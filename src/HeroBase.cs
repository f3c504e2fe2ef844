/// <summary>
/// Describes each playable hero as a subclass. Each one returns fixed stats, level-scaled health
/// and damage, two end-of-match messages and five abilities: a main attack, a passive and three
/// actives. GetHeroBaseFromType maps a HeroType to a new instance of the matching class, falling
/// back to Albert. Across the eight heroes here, health grows linearly as base plus per-level gain
/// times (level − 1), and damage grows by 1 per level. Armour ignores the level, AttackSpeed is 0,
/// and Evade, Block and CriticalChance are 1.
/// </summary>
public abstract class HeroBase
{
    public abstract HeroType HeroType { get; }
    public abstract string WinMessage { get; }
    public abstract string LoserMessage { get; }
    public abstract int Health(int heroLevel);
    public abstract int Armour(int heroLevel);
    public abstract int Damage(int heroLevel);
    public abstract int MoveSpeed { get; }
    public abstract float BaseAttackSpeed { get; }
    public abstract int AttackSpeed { get; }
    public abstract int Block { get; }
    public abstract int Evade { get; }
    public abstract int Accuracy { get; }
    public abstract int CriticalChance { get; }
    public abstract AbilityType MainAttack { get; }
    public abstract AbilityType PassiveAbility { get; }
    public abstract AbilityType Ability1 { get; }
    public abstract AbilityType Ability2 { get; }
    public abstract AbilityType Ability3 { get; }

    /// <summary>
    /// Builds a new object on every call, so callers never share an instance; any HeroType without
    /// a case yields an Albert.
    /// </summary>
    public static HeroBase GetHeroBaseFromType(HeroType _heroType)
    {
        switch (_heroType)
        {
            case HeroType.Albert:
                return new Albert();

            case HeroType.Cosmos:
                return new Cosmos();

            case HeroType.Drake:
                return new Drake();

            case HeroType.Freya:
                return new Freya();

            case HeroType.Gasket:
                return new Gasket();

            case HeroType.Luna:
                return new Luna();

            case HeroType.Reginald:
                return new Reginald();

            case HeroType.Helga:
                return new Helga();
        }
        return new Albert();
    }
}

/// <summary>
/// Albert has the highest MoveSpeed here, 19, with a BaseAttackSpeed of 0.3 and accuracy 2.
/// </summary>
public class Albert : HeroBase
{
    public override HeroType HeroType { get { return HeroType.Albert; } }
    /// <summary>
    /// Both messages are fixed strings per class and do not depend on level or match state.
    /// </summary>
    public override string WinMessage { get { return "Tonight I will prance in the blood of one hundred kittens."; } }
    public override string LoserMessage { get { return "I can't wait to lick my wounds clean."; } }

    public override int Health(int heroLevel)
    {
        // Level 1 gives 38 and each level adds 13, so level 5 gives 38 + 13 × 4 = 90; level 0
        // would give 25.
        return 38 + (13 * (heroLevel - 1));
    }

    public override int Armour(int heroLevel)
    {
        // Armour stays 6 at every level; heroLevel is not read.
        int armor = 6;
        return armor; 
    }

    public override int Damage(int heroLevel)
    {
        // Level 1 gives 6, level 10 gives 15.
        return 6 + (1 * (heroLevel - 1));
    }

    /// <summary>
    /// BaseAttackSpeed is a float that differs per hero, while the integer AttackSpeed is 0 for
    /// every hero here.
    /// </summary>
    public override float BaseAttackSpeed { get { return 0.3f; } }

    public override int AttackSpeed { get { return 0; } }

    public override int MoveSpeed { get { return 19; } }

    public override int Evade { get { return 1; } }

    public override int Block { get { return 1; } }

    public override int CriticalChance { get { return 1; } }

    public override int Accuracy { get { return 2; } }

    public override AbilityType MainAttack { get { return AbilityType.BasicAttack_Albert; } }

    public override AbilityType PassiveAbility { get { return AbilityType.Bubble; } }

    public override AbilityType Ability1 { get { return AbilityType.UniDash; } }

    public override AbilityType Ability2 { get { return AbilityType.Fairy; } }

    public override AbilityType Ability3 { get { return AbilityType.HornBeam; } }

}

/// <summary>
/// Cosmos pairs the highest armour here, 12, with accuracy 4, base health 44 and BaseAttackSpeed
/// 0.5.
/// </summary>
public class Cosmos : HeroBase
{
    public override HeroType HeroType { get { return HeroType.Cosmos; } }
    public override string WinMessage { get { return "Faith will always prevail."; } }
    public override string LoserMessage { get { return "This is an injustice!"; } }

    public override int Health(int heroLevel)
    {
        // Grows by 16 per level, so level 10 gives 44 + 144 = 188.
        return 44 + (16 * (heroLevel - 1));
    }

    public override int Armour(int heroLevel)
    {
        int armor = 12;
        return armor;
    }

    public override int Damage(int heroLevel)
    {
        // Level 1 gives 7, level 10 gives 16, the same curve as Reginald.
        return 7 + (1 * (heroLevel - 1));
    }

    public override float BaseAttackSpeed { get { return 0.5f; } }

    public override int AttackSpeed { get { return 0; } }

    public override int MoveSpeed { get { return 17; } }

    public override int Evade { get { return 1; } }

    public override int Block { get { return 1; } }

    public override int CriticalChance { get { return 1; } }

    public override int Accuracy { get { return 4; } }

    public override AbilityType MainAttack { get { return AbilityType.BasicAttack_Cosmos; } }

    public override AbilityType PassiveAbility { get { return AbilityType.DivineAura; } }

    public override AbilityType Ability1 { get { return AbilityType.HolyHammer; } }

    public override AbilityType Ability2 { get { return AbilityType.HealingLight; } }

    public override AbilityType Ability3 { get { return AbilityType.Wrath; } }
}

/// <summary>
/// Drake has the lowest armour, 6, shared with Albert, alongside a base damage of 8.
/// </summary>
public class Drake : HeroBase
{
    public override HeroType HeroType { get { return HeroType.Drake; } }
    public override string WinMessage { get { return "Feel the burn of my 3 step victory program."; } }
    public override string LoserMessage { get { return "I guess I will go back to sweeping chimneys."; } }

    public override int Health(int heroLevel)
    {
        // Same per-level gain as Albert but starting two higher, so level 10 gives 157 against
        // Albert's 155.
        return 40 + (13 * (heroLevel - 1));
    }

    public override int Armour(int heroLevel)
    {
        int armor = 6;
        return armor;
    }

    public override int Damage(int heroLevel)
    {
        // Level 1 gives 8, level 10 gives 17.
        return 8 + (1 * (heroLevel - 1));
    }

    public override float BaseAttackSpeed { get { return 0.4f; } }

    public override int AttackSpeed { get { return 0; } }

    public override int MoveSpeed { get { return 17; } }

    public override int Evade { get { return 1; } }

    public override int Block { get { return 1; } }

    public override int CriticalChance { get { return 1; } }

    public override int Accuracy { get { return 2; } }

    public override AbilityType MainAttack { get { return AbilityType.BasicAttack_Drake; } }

    public override AbilityType PassiveAbility { get { return AbilityType.EmberHeart; } }

    public override AbilityType Ability1 { get { return AbilityType.Phoenix; } }

    public override AbilityType Ability2 { get { return AbilityType.FireWall; } }

    public override AbilityType Ability3 { get { return AbilityType.MoltenGolem; } }
}

/// <summary>
/// Freya shares Gasket's health curve but has armour 7, damage 6 and MoveSpeed 17.
/// </summary>
public class Freya : HeroBase
{
    public override HeroType HeroType { get { return HeroType.Freya; } }
    public override string WinMessage { get { return "Nature has taken its course."; } }
    public override string LoserMessage { get { return "I guess I will make like a tree and leave."; } }

    public override int Health(int heroLevel)
    {
        // Same formula as Gasket, so level 10 gives 41 + 126 = 167.
        return 41 + (14 * (heroLevel - 1));
    }

    public override int Armour(int heroLevel)
    {
        int armor = 7;
        return armor;
    }

    public override int Damage(int heroLevel)
    {
        // Level 1 gives 6, the same curve as Albert and Luna.
        return 6 + (1 * (heroLevel - 1));
    }

    public override float BaseAttackSpeed { get { return 0.4f; } }

    public override int AttackSpeed { get { return 0; } }

    public override int MoveSpeed { get { return 17; } }

    public override int Evade { get { return 1; } }

    public override int Block { get { return 1; } }

    public override int CriticalChance { get { return 1; } }

    public override int Accuracy { get { return 2; } }

    public override AbilityType MainAttack { get { return AbilityType.BasicAttack_Freya_Projectile; } }

    public override AbilityType PassiveAbility { get { return AbilityType.BarkSkin; } }

    public override AbilityType Ability1 { get { return AbilityType.BearForm; } }

    public override AbilityType Ability2 { get { return AbilityType.HealingTotem; } }

    public override AbilityType Ability3 { get { return AbilityType.SummonWoodkin; } }
}

/// <summary>
/// Gasket has the highest base damage, 9, and the lowest MoveSpeed, 16.
/// </summary>
public class Gasket : HeroBase
{
    public override HeroType HeroType { get { return HeroType.Gasket; } }
    public override string WinMessage { get { return "I calculated a perfect victory."; } }
    public override string LoserMessage { get { return "Was there an error in my calculations?"; } }

    public override int Health(int heroLevel)
    {
        // Level 1 gives 41, level 5 gives 41 + 56 = 97.
        return 41 + (14 * (heroLevel - 1));
    }

    public override int Armour(int heroLevel)
    {
        int armor = 9;
        return armor;
    }

    public override int Damage(int heroLevel)
    {
        // Level 1 gives 9, level 5 gives 13.
        return 9 + (1 * (heroLevel - 1));
    }

    public override float BaseAttackSpeed { get { return 0.5f; } }

    public override int AttackSpeed { get { return 0; } }

    public override int MoveSpeed { get { return 16; } }

    public override int Evade { get { return 1; } }

    public override int Block { get { return 1; } }

    public override int CriticalChance { get { return 1; } }

    public override int Accuracy { get { return 2; } }

    public override AbilityType MainAttack { get { return AbilityType.BasicAttack_Gasket; } }

    public override AbilityType PassiveAbility { get { return AbilityType.Ricochet; } }

    public override AbilityType Ability1 { get { return AbilityType.BombingRun; } }

    public override AbilityType Ability2 { get { return AbilityType.TickinChicken; } }

    public override AbilityType Ability3 { get { return AbilityType.GatlingGun; } }

}

/// <summary>
/// Helga has the largest health curve here, base 46 growing 16 per level, with accuracy 4 and
/// BaseAttackSpeed 0.5.
/// </summary>
public class Helga : HeroBase
{
    public override HeroType HeroType { get { return HeroType.Helga; } }
    public override string WinMessage { get { return "I have crushed my enemies and seen them driven before me."; } }
    public override string LoserMessage { get { return "I will not underestimate my enemies again."; } }

    public override int Health(int heroLevel)
    {
        // Level 10 gives 46 + 144 = 190, two above Cosmos at the same level.
        return 46 + (16 * (heroLevel - 1));
    }

    public override int Armour(int heroLevel)
    {
        int armor = 8;
        return armor;
    }

    public override int Damage(int heroLevel)
    {
        // Same curve as Drake, 8 at level 1.
        return 8 + (1 * (heroLevel - 1));
    }

    public override float BaseAttackSpeed { get { return 0.5f; } }

    public override int AttackSpeed { get { return 0; } }

    public override int MoveSpeed { get { return 17; } }

    public override int Evade { get { return 1; } }

    public override int Block { get { return 1; } }

    public override int CriticalChance { get { return 1; } }

    public override int Accuracy { get { return 4; } }

    public override AbilityType MainAttack { get { return AbilityType.BasicAttack_Helga; } }

    public override AbilityType PassiveAbility { get { return AbilityType.BloodRage; } }

    public override AbilityType Ability1 { get { return AbilityType.Whirlwind; } }

    public override AbilityType Ability2 { get { return AbilityType.Throw; } }

    public override AbilityType Ability3 { get { return AbilityType.BattleCry; } }
}

/// <summary>
/// Luna has the smallest BaseAttackSpeed, 0.25, and the lowest accuracy, 1, with MoveSpeed 18.
/// </summary>
public class Luna : HeroBase
{
    public override HeroType HeroType { get { return HeroType.Luna; } }
    public override string WinMessage { get { return "I liked the part where my enemies died."; } }
    public override string LoserMessage { get { return "I think I will go sit in a dark corner now."; } }

    public override int Health(int heroLevel)
    {
        // Level 10 gives 40 + 126 = 166.
        return 40 + (14 * (heroLevel - 1));
    }

    public override int Armour(int heroLevel)
    {
        int armor = 8;
        return armor;
    }

    public override int Damage(int heroLevel)
    {
        // Level 1 gives 6, level 10 gives 15.
        return 6 + (1 * (heroLevel - 1));
    }

    public override float BaseAttackSpeed { get { return 0.25f; } }

    public override int AttackSpeed { get { return 0; } }

    public override int MoveSpeed { get { return 18; } }

    public override int Evade { get { return 1; } }

    public override int Block { get { return 1; } }

    public override int CriticalChance { get { return 1; } }

    public override int Accuracy { get { return 1; } }

    public override AbilityType MainAttack { get { return AbilityType.BasicAttack_Luna; } }

    public override AbilityType PassiveAbility { get { return AbilityType.FrostArrows; } }

    public override AbilityType Ability1 { get { return AbilityType.ShadowMeld; } }

    public override AbilityType Ability2 { get { return AbilityType.DarkFlock; } }

    public override AbilityType Ability3 { get { return AbilityType.ArrowStorm; } }
}

/// <summary>
/// Reginald's armour of 10 is second only to Cosmos, with accuracy 4.
/// </summary>
public class Reginald : HeroBase
{
    public override HeroType HeroType { get { return HeroType.Reginald; } }
    public override string WinMessage { get { return "Maidens please, Reginald loves each and every one of you."; } }
    public override string LoserMessage { get { return "My moustache is ruined."; } }

    public override int Health(int heroLevel)
    {
        // Level 10 gives 42 + 135 = 177.
        return 42 + (15 * (heroLevel - 1));
    }

    public override int Armour(int heroLevel)
    {
        int armor = 10;
        return armor;
    }

    public override int Damage(int heroLevel)
    {
        // Same curve as Cosmos, 7 at level 1.
        return 7 + (1 * (heroLevel - 1));
    }

    public override float BaseAttackSpeed { get { return 0.45f; } }

    public override int AttackSpeed { get { return 0; } }

    public override int MoveSpeed { get { return 17; } }

    public override int Evade { get { return 1; } }

    public override int Block { get { return 1; } }

    public override int CriticalChance { get { return 1; } }

    public override int Accuracy { get { return 4; } }

    public override AbilityType MainAttack { get { return AbilityType.BasicAttack_Reginald; } }

    /// <summary>
    /// AbilityType.Block names an ability and is separate from the Block stat property, which
    /// returns 1.
    /// </summary>
    public override AbilityType PassiveAbility { get { return AbilityType.Block; } }

    public override AbilityType Ability1 { get { return AbilityType.Charge; } }

    public override AbilityType Ability2 { get { return AbilityType.Bash; } }

    public override AbilityType Ability3 { get { return AbilityType.Cleave; } }
}
