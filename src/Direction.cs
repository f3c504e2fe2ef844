/// <summary>
/// Eight compass directions, with Null as the zero default first.
/// </summary>
public enum Direction
{
    Null = 0,
    North,
    East,
    South,
    West,
    NorthEast,
    SouthEast,
    SouthWest,
    NorthWest
}
