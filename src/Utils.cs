/*
 * Shared helpers for level data and grid movement: a record for each level entry and four
 * clockwise directions with rotation and turning helpers. There is also direction finding between
 * tiles, a physics lookup of the tile under a point, an adjacency test and a name cleaner.
 */
using System;
using System.Linq;
using UnityEngine;

public class Utils
{

    /// <summary>
    /// One entry read from the level order XML by MainMenuManager.LoadLevelsFromXml.
    /// </summary>
    public class Level
    {

        public string Name;
        public string Tip;
        public string File;
        public bool Checkpoint;




    }

    /// <summary>
    /// Declared in clockwise order, so adding 1 turns right and subtracting 1 turns left.
    /// </summary>
    public enum Direction
    {
        UP, RIGHT, DOWN, LEFT
    };

    public static Quaternion GetAnimationRotation(Direction dir)
    {
        Vector2 dest = Vector2.up;
        switch (dir)
        {
            case Direction.UP:
                dest = Vector2.up;
                break;
            case Direction.RIGHT:
                dest = Vector2.right;
                break;
            case Direction.DOWN:
                dest = Vector2.down;
                break;
            case Direction.LEFT:
                dest = Vector2.left;
                break;
        }
        // The result turns the left vector onto the chosen one, so LEFT gives no rotation and
        // RIGHT gives a half turn.
        return Quaternion.FromToRotation(Vector2.left, dest);
    }

    /// <summary>
    /// Finds direction from start tile to target tile
    /// </summary>
    /// <returns>Returns starting direction from start tile to targer tile</returns>
    public static Direction getDirection(Vector2 start, Vector2 target)
    {
        // The vertical difference wins: start (0,0) and target (3,1) give UP even though the
        // target is further right. Equal points fall through to DOWN.
        Vector2 vector = start - target;

        // Gets vector to check direction
        if (vector.y < 0)
        {
            return Direction.UP;
        }
        else if (vector.y > 0)
        {
            return Direction.DOWN;
        }

        if (vector.x > 0)
        {
            return Direction.LEFT;
        }
        else if (vector.x < 0)
        {
            return Direction.RIGHT;
        }


        return Direction.DOWN;
    }

    public static Direction GetDirection(Tile start, Tile target) {
        return getDirection(new Vector2(start.X, start.Y), new Vector2(target.X, target.Y));
    }

    public static Direction SpinClockwise(Direction starting)
    {
        // LEFT (3) plus 1 is 4, which wraps to 0, UP.
        Direction newD = starting + 1;
        int length = Enum.GetNames(typeof(Direction)).Length;
        int dirIdx = (int)newD % length;
        return (Direction)dirIdx;
    }
    public static Direction SpinCounterclockwise(Direction starting)
    {
        // Adding the count keeps the value non-negative before the modulo: UP (0) gives 0 - 1 + 4
        // = 3, LEFT.
        Direction newD = starting - 1 + Enum.GetNames(typeof(Direction)).Length;
        int length = Enum.GetNames(typeof(Direction)).Length;
        int dirIdx = (int)newD % length;
        return (Direction)dirIdx;
    }

    public static Tile GetTileAt(float x, float y)
    {

        // OverlapPoint returns a single collider, so where several overlap only that one is
        // checked. The result is null if there is no hit or the hit object has no Tile.
        Collider2D hit = Physics2D.OverlapPoint(new Vector2(x, y));
        if (hit)
        {
            var hitTile = hit.transform.gameObject.GetComponent<Tile>();
            if (hitTile != null)
            {
                return hitTile;
            }
        }
        return null;
    }

    public static bool AreAdjacent(Vector3 p1, Vector3 p2)
    {
        // Tests for a Manhattan distance of exactly 1 in x and y, ignoring z. (2,3) and (2,4) are
        // adjacent, while diagonal (2,3) and (3,4) sum to 2 and are not. Exact float equality
        // suits whole-unit grid positions.
        return Math.Abs(p1.x - p2.x) + Math.Abs(p1.y - p2.y) == 1f;
    }

    public static string GetXmlName(string s)
    {
        // "Box (1)" becomes "Box1".
        s = s.Replace("(", string.Empty);
        s = s.Replace(")", string.Empty);
        s = s.Replace(" ", string.Empty);
        return s;
    }
}
