/*
 * Converts between the Direction enum, unit grid offsets, vectors and list indices, and picks
 * random directions. CalculateDirection reduces any vector to its dominant cardinal direction.
 * DirectionToPoint and PointToDirection map all eight compass directions to and from steps whose
 * components are -1, 0 or 1. IndexToDirection and DirectionToIndex number only the four cardinals,
 * 0 to 3 clockwise from North. The random helpers draw from Unity's shared random state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class DirectionHelper {

    public static Direction CalculateDirection(Vector3 dir)
    {
        // Equal magnitudes such as (1,1) fall to the vertical branch, and a zero vector yields
        // South because its y is not above zero.
        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
        {
            // Horizontal movement
            if (dir.x > 0)
            {
                return Direction.East;
            }
            else
            {
                return Direction.West;
            }
        }
        else
        {
            // Vertical movement
            if (dir.y > 0)
            {
                return Direction.North;
            }
            else
            {
                return Direction.South;
            }
        }
    }

    public static Vector2 DirectionToPoint(Direction direction)
    {
        switch (direction)
        {
            case Direction.North: return new Vector2(0, 1);
            case Direction.NorthEast: return new Vector2(1, 1);
            case Direction.East: return new Vector2(1, 0);
            case Direction.SouthEast: return new Vector2(1, -1);
            case Direction.South: return new Vector2(0, -1);
            case Direction.SouthWest: return new Vector2(-1, -1);
            case Direction.West: return new Vector2(-1, 0);
            case Direction.NorthWest: return new Vector2(-1, 1);
        }

        // Reached only for values with no case, such as Direction.Null. Debug.Break pauses the
        // editor and the caller receives a zero vector.
        Debug.LogError("Null direction. You are using this wrong, fix your code dickhead.");
        Debug.Break();
        return Vector2.zero;
    }

    public static Direction PointToDirection(int xPoint, int yPoint)
    {
        // Dividing by the absolute value reduces each nonzero component to its sign, so (5,-3)
        // becomes (1,-1) and maps to SouthEast, while (0,0) matches no case and returns
        // Direction.Null.
        xPoint = xPoint == 0 ? 0 : xPoint / Mathf.Abs(xPoint);
        yPoint = yPoint == 0 ? 0 : yPoint / Mathf.Abs(yPoint);

        if (xPoint == 0 && yPoint == 1)
            return Direction.North;
        if (xPoint == 1 && yPoint == 1)
            return Direction.NorthEast;
        if (xPoint == 1 && yPoint == 0)
            return Direction.East;
        if (xPoint == 1 && yPoint == -1)
            return Direction.SouthEast;
        if (xPoint == 0 && yPoint == -1)
            return Direction.South;
        if (xPoint == -1 && yPoint == -1)
            return Direction.SouthWest;
        if (xPoint == -1 && yPoint == 0)
            return Direction.West;
        if (xPoint == -1 && yPoint == 1)
            return Direction.NorthWest;

        return Direction.Null;
    }

    public static Direction RandomDirection(Direction excludeDirection = Direction.Null, bool useDiagonal = false)
    {
        int enumLength = Enum.GetNames(typeof(Direction)).Length;

        List<Direction> availableDirections = new List<Direction>();
        availableDirections.Add(Direction.North);
        availableDirections.Add(Direction.East);
        availableDirections.Add(Direction.South);
        availableDirections.Add(Direction.West);

        if (useDiagonal)
        {
            availableDirections.Add(Direction.NorthEast);
            availableDirections.Add(Direction.SouthEast);
            availableDirections.Add(Direction.SouthWest);
            availableDirections.Add(Direction.NorthWest);
        }

        // Remove does nothing when the value is absent, such as the default Null, or a diagonal
        // while useDiagonal is false, so every listed choice stays available.
        availableDirections.Remove(excludeDirection);

        // The integer overload of Random.Range excludes its upper bound, so this picks a valid
        // index from 0 to Count - 1.
        Direction direction = availableDirections[UnityEngine.Random.Range(0, availableDirections.Count)];
        return direction;
    }

    public static Direction RandomTurnDirection(Direction currentDirection)
    {
        int rng = UnityEngine.Random.Range(0, 2);

        Direction result = Direction.Null;

        // Any other value, including diagonals and Null, counts as horizontal and turns to North
        // or South.
        if(currentDirection == Direction.North || currentDirection == Direction.South)
        {
            if(rng == 0) result = Direction.West;
            else result = Direction.East;
        }
        else
        {
            if(rng == 0) result = Direction.North;
            else result = Direction.South;
        }
        return result;
    }

    public static Vector2 RandomDirectionPoint()
    {
        // Components come from a square before normalizing, so angles are not evenly spread, and a
        // near-zero draw gives a zero vector.
        return new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
    }

    public static Direction IndexToDirection(int _index)
    {
        // Uses the same order as DirectionToIndex; any other index returns Null.
        if (_index == 0) return Direction.North;
        if (_index == 1) return Direction.East;
        if (_index == 2) return Direction.South;
        if (_index == 3) return Direction.West;

        return Direction.Null;
    }

    public static int DirectionToIndex(Direction _direction)
    {
        if (_direction == Direction.North) return 0;
        if (_direction == Direction.East) return 1;
        if (_direction == Direction.South) return 2;
        if (_direction == Direction.West) return 3;

        // Diagonals and Null log an error and return -1, which is not a usable index.
        Debug.LogError("Get off the keybaord. " + _direction + " Is not a real direction");
        return -1;
    }
}
