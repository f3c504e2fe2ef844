public class GauntletDungeon
{
    public enum GauntletType
    {
        GoblinKing = 0
    }

    /// <summary>
    /// Unknown types fall back to the Goblin King.
    /// </summary>
    public static GauntletSettings GetGauntletSettings(GauntletDungeon.GauntletType _gauntletType)
    {
        switch (_gauntletType)
        {
            case GauntletType.GoblinKing:
                return new GauntletGoblinKing();
            default:
                return new GauntletGoblinKing();
        }
    }
}
