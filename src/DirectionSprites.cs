/*
 * Serializable holder of sprite arrays for each cardinal direction, so they can be set in the
 * Unity inspector; GetSprites picks the array matching a direction.
 */
using UnityEngine;
using System;

[Serializable]
public class DirectionSprites {

    public Sprite[] NorthSprites;
    public Sprite[] EastSprites;
    public Sprite[] SouthSprites;
    public Sprite[] WestSprites;

    public Sprite[] GetSprites(Direction direction)
    {
        if (direction == Direction.North)
            return NorthSprites;
        if (direction == Direction.East)
            return EastSprites;
        if (direction == Direction.South)
            return SouthSprites;
        if (direction == Direction.West)
            return WestSprites;

        // Diagonal directions and Null have no array and yield null.
        return null;
    }
}
