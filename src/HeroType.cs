/// <summary>
/// Eight heroes; GetRandomAvailableHero draws from those no player has taken.
/// </summary>
public enum HeroType
{
    Albert,
    Cosmos,
    Drake,
    Freya,
    Gasket,
    Luna,
    Reginald,
    Helga
}
