/// <summary>
/// Kinds of damage an attack can carry, from Physical to Critical.
/// </summary>
public enum AttackType
{
    Physical,
    Cold,
    Shock,
    Poison,
    Fire,
    Critical
}
