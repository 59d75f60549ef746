/*
 * Builds a level's tile grid, either from rooms, props and creatures already placed under this
 * object (LoadFromPrefab) or from an XML text asset (LoadFromXml). Props and creatures are
 * initialised, given sprites and, in LoadFromPrefab, linked onto the Walkable tile under them.
 * GetNextStep runs an A* search over Grid and returns the first tile a Mover should step to toward
 * a target. The open and closed lists are static, so all Map instances share them, and they are
 * created only by the two loaders; one loader must run before GetNextStep. Search state (Score,
 * Cost, CameFrom) lives on the tiles and is reset after each query.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[ExecuteInEditMode]
public class Map : MonoBehaviour
{
    /// <summary>
    /// Four orthogonal offsets added to a tile's coordinates in getPath, so paths never move
    /// diagonally, which fits the Manhattan heuristic.
    /// </summary>
    readonly static Vector2[] NEIGHBOURS =
    {
        Vector2.up,
        Vector2.down,
        Vector2.right,
        Vector2.left
    };

    public Walkable Start;
    public Room Entrance;
    public List<Room> Rooms;
    public Transform Creatures;
    public Transform Props;
    /// <summary>
    /// Indexed [x, y] and sized Width by Height; a null cell is a hole the search skips.
    /// </summary>
    public Tile[,] Grid;

    public int Width;
    public int Height;

    /// <summary>
    /// Kept sorted by Score, so index 0 is always the most promising tile; the comparer lets tiles
    /// with equal scores coexist.
    /// </summary>
    static SortedList<int, Tile> open;
	static List<Tile> closed;

    public Tile GetTileAt(int x, int y)
    {
        // No bounds check: coordinates outside Width by Height throw IndexOutOfRangeException.
        return Grid[x, y];
    }

    public void LoadFromPrefab()
    {
        Grid = new Tile[Width, Height];
        open = new SortedList<int, Tile>(new DuplicateKeyComparer<int>());
        closed = new List<Tile>(); 

        foreach (Room room in Rooms)
        {
            for (int i = 0; i < room.transform.childCount; i++)
            {
                // Expects every room child to carry a Tile whose X and Y lie inside the grid.
                Tile t = room.transform.GetChild(i).gameObject.GetComponent<Tile>();
                room.roomTiles.Add(t);
                Grid[t.X, t.Y] = t; 
            }
            room.SetupSprites();
        }

        for (int i = 0; i < Props.childCount; i++)
        {
            Prop p = Props.GetChild(i).gameObject.GetComponent<Prop>();
            p.Init();
            p.SetupSprite();
            p.PostLoad();
            // Positions are rounded to whole tiles, so a prop at x = 3.6 lands on column 4; the
            // tile found there must be Walkable or the cast below throws.
            p.SetPosition(Mathf.RoundToInt(p.transform.position.x), Mathf.RoundToInt(p.transform.position.y));
            ((Walkable)Utils.GetTileAt(p.X, p.Y)).Prop = p;
        }
        for (int i = 0; i < Creatures.childCount; i++)
        {
            // Children are read through their Enemy component, then handled as plain Creatures.
            Creature c = Creatures.GetChild(i).gameObject.GetComponent<Enemy>();
            c.Init();
            c.SetupSprite();
            c.SetPosition(Mathf.RoundToInt(c.transform.position.x), Mathf.RoundToInt(c.transform.position.y));
            ((Walkable)Utils.GetTileAt(c.X, c.Y)).Creature = c;
            Debug.Log("Setupping creature: " +  c.name + "at " + c.X + ", " + c.Y);


        }

    }
    /// <summary>
    /// Links each prop to the tile at its current X and Y without repositioning it or setting up
    /// its sprite.
    /// </summary>
    private void prepareProps()
    {
        for (int i = 0; i < Props.childCount; i++)
        {
            Prop p = Props.GetChild(i).gameObject.GetComponent<Prop>();
            p.Init();
            ((Walkable)Utils.GetTileAt(p.X, p.Y)).Prop = p;
        }
    }

    private void prepareCreatures()
    {
        for (int i = 0; i < Creatures.childCount; i++)
        {
            Enemy c = Creatures.GetChild(i).gameObject.GetComponent<Enemy>();
            c.Init();
            ((Walkable)GameManager.Instance.Map.GetTileAt(c.X, c.Y)).Creature = c;
        }
    }
    /// <summary>
    /// Only calls Init; unlike LoadFromPrefab, no tile is told about the prop.
    /// </summary>
    public void initProps()
    {
        for (int i = 0; i < Props.childCount; i++)
        {
            Prop p = Props.GetChild(i).gameObject.GetComponent<Prop>();
            p.Init();
        }
    }

    public void initCreatures()
    {
        for (int i = 0; i < Creatures.childCount; i++)
        {
            Enemy c = Creatures.GetChild(i).gameObject.GetComponent<Enemy>();
            c.Init();
        }
    }
    /// <summary>
    /// Collects tiles outward from start, excluding start itself, stopping at the first null,
    /// non-Walkable or blocked tile. From (2,2) going RIGHT with (3,2) and (4,2) open and a wall at
    /// (5,2), the result is [(3,2), (4,2)]; checkProp is passed to IsBlocked.
    /// </summary>
    public List<Tile> GetTilesInDirection(Tile start, Utils.Direction dir, bool checkProp)
    {
        List<Tile> ret = new List<Tile>();
        int dirmod_x = 0, dirmod_y = 0;
        switch (dir)
        {
            case Utils.Direction.UP:
                dirmod_y = 1;
                break;
            case Utils.Direction.RIGHT:
                dirmod_x = 1;
                break;
            case Utils.Direction.DOWN:
                dirmod_y = -1;
                break;
            case Utils.Direction.LEFT:
                dirmod_x = -1;
                break;
            default:
                break;
        }
        int cur_x = start.X + dirmod_x;
        int cur_y = start.Y + dirmod_y;
        Tile next;
        while ((next = Utils.GetTileAt(cur_x, cur_y)) != null && next is Walkable && !next.IsBlocked(checkProp))
        {
            ret.Add(next);
            cur_x += dirmod_x;
            cur_y += dirmod_y;
        }


        return ret;
    }

    /// <summary>
    /// On success Step is the first tile after start and cost is the target's accumulated Cost;
    /// when no path exists Step is null and cost is int.MaxValue.
    /// </summary>
    public bool GetNextStep(Tile start, Tile target, Mover mover, out Tile Step, out int cost)
    {
        //Prepare
        Tile current = getPath(start, target, mover);
        if (current == null)
        {
            Step = null;
            cost = int.MaxValue;
            //free up tiles
            foreach (Tile t in open.Values)
            {
                t.Reset();
            }
            foreach (Tile t in closed)
            {
                t.Reset();
            }
            return false;
        }
        // Read before the reset loops below clear the tiles' search state.
        cost = target.Cost;

        Step = reconstructPath(current);

        //free up tiles
        foreach (Tile t in open.Values)
        {
            t.Reset();
        }
        foreach (Tile t in closed)
        {
            t.Reset();
        }
        // A target equal to start yields a found path but a null Step, so this returns false.
        return Step != null;

    }

    /// <summary>
    /// Returns the target only once it reaches the front of open, not when it is first discovered,
    /// so its Cost and CameFrom are final for this search.
    /// </summary>
    private Tile getPath(Tile start, Tile target, Mover m)
    {
        open.Clear();
        closed.Clear();
        Tile current = start;
        current.Score = getHeuristicDistance(current.X, current.Y, target.X, target.Y);
        current.Cost = 0;
        open.Add(current.Score, current);
        while (open.Count > 0)
        {
            current = open.Values[0];

            if (current == target)
            {
                return current;
            }
            open.RemoveAt(0);
            closed.Add(current);

            foreach (Vector2 dir in NEIGHBOURS)
            {
                // Offsets are floats, so the cast truncates them back to the unit steps listed in
                // NEIGHBOURS.
                Tile neighbour = Grid[(int)dir.x + current.X, (int)dir.y + current.Y];
                if (neighbour == null)
                {
                    continue;
                }
                // The target is always let through even when the mover would not step on it, so a
                // tile holding something the mover wants to reach still ends the search.
                if (neighbour != target && (!m.WillMoveOn(neighbour) || closed.Contains(neighbour)))
                {
                    continue;
                }
                // Cost + 1 is only a unit-step check; the real cost comes from the mover and may
                // be larger.
                if (!open.ContainsValue(neighbour) || current.Cost + 1 < neighbour.Cost)
                {
                    int cost = m.GetNextTileCost(neighbour, current, target);
                    int score = cost + getHeuristicDistance(neighbour.X, neighbour.Y, target.X, target.Y);
                    if (open.ContainsValue(neighbour))
                    {
                        // SortedList keys cannot be changed in place, so the old entry is removed
                        // by index before re-adding; IndexOfValue is a linear scan.
                        open.RemoveAt(open.IndexOfValue(neighbour));
                    }
                    if (neighbour.Score < score)
                    { //The neighbour node is not necessarily more promising than the current one, we are better off with the neighbour so we keep it in open and keep the old parameters
                        open.Add(neighbour.Score, neighbour);
                    }
                    else
                    {
                        neighbour.CameFrom = current;
                        neighbour.Score = score;
                        neighbour.Cost = cost;
                        open.Add(neighbour.Score, neighbour);

                    }
                }
            }

        }

        //no path found, returning null

        return null;
    }

    /// <summary>
    /// Walks back to the tile whose parent is the start, which is the first step. For
    /// start→A→B→target it returns A. This relies on the start tile's CameFrom being null, so a
    /// target equal to the start gives no step.
    /// </summary>
    private Tile reconstructPath(Tile tile)
    {
        if (tile.CameFrom == null)
            return null;
        while (tile.CameFrom.CameFrom != null)
            tile = tile.CameFrom;

        return tile;
    }
    private int getHeuristicDistance(int start_x, int start_y, int end_x, int end_y)
    {
        // For (1,1) to (4,3) this gives 3 + 2 = 5.
        return Mathf.Abs(start_x - end_x) + Mathf.Abs(start_y - end_y); //Manhattan
    }



    // READ XML FILE //
    public void LoadFromXml(string file)
    {
        // Expects a root element with Width, Height, Start_x and Start_y, followed by Rooms,
        // Creatures and Props sections in that order; Rooms is required, the other two may be
        // empty.
        name = file;
        int start_x, start_y;

        GameObject enemies = new GameObject("Creatures");
        enemies.transform.SetParent(transform);
        GameObject props = new GameObject("Props");
        props.transform.SetParent(transform);
        GameObject rooms = new GameObject("Rooms");
        rooms.transform.SetParent(transform);
        Creatures = enemies.transform;
        Props = props.transform;
        Rooms = new List<Room>();


        // Resources.Load with "as TextAsset" yields null for a missing level, and reading .text
        // then throws.
        XmlReader reader = XmlReader.Create(new StringReader((Resources.Load("Levels/" + file) as TextAsset).text));


        reader.MoveToContent();
        Width = int.Parse(reader.GetAttribute("Width"));
        Height = int.Parse(reader.GetAttribute("Height"));
        start_x = int.Parse(reader.GetAttribute("Start_x"));
        start_y = int.Parse(reader.GetAttribute("Start_y"));

        reader.Read();
        // These two reads must land on the Rooms element, otherwise the exception below is thrown.
        reader.Read(); //skip if first nodes are <xml> and <data>


        int depth = reader.Depth;

        //Rooms
        if (reader.Name == "Rooms" && !reader.IsEmptyElement)
        {
            reader.Read();
            // Reads until the reader returns to the Rooms element's depth, that is its end tag;
            // each child element becomes a Room GameObject named after the element, and
            // Room.LoadFromXml consumes that element through the shared reader.
            while (depth != reader.Depth)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    GameObject currentRoom = new GameObject(reader.Name);
                    currentRoom.transform.SetParent(rooms.transform);

                    Room room = currentRoom.AddComponent<Room>();

                    Rooms.Add(room);
                    room.LoadFromXml(ref reader);

                }
                reader.Read();
            }
        }
        else
            throw new Exception("nessuna stanza nell'xml (goddamit bob)");


        // Filled only after all rooms have loaded, copying each cell from Utils.GetTileAt.
        Grid = new Tile[Width, Height];

        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                Grid[x, y] = Utils.GetTileAt(x, y);
            }
        }
        Start = (Walkable)Grid[start_x, start_y];

        //Creatures
        reader.Read();
        reader.Read(); //skip if first nodes are <xml> and <data>
        depth = reader.Depth;
        if (reader.Name == "Creatures" && !reader.IsEmptyElement)
        {
            reader.Read();
            while (depth != reader.Depth)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The element name picks the prefab under Prefab/Creatures, and the instance
                    // is parented to Creatures.
                    GameObject currentEnemy = Instantiate(Resources.Load("Prefab/Creatures/" + reader.Name), Creatures) as GameObject;

                    currentEnemy.GetComponent<Creature>().LoadFromXml(ref reader);

                }
                reader.Read();
            }
        }
        //Props
        reader.Read();
        reader.Read(); //skip if first nodes are <xml> and <data>
        depth = reader.Depth;
        if (reader.Name == "Props" && !reader.IsEmptyElement)
        {
            reader.Read();
            while (depth != reader.Depth)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Prop element names likewise choose a prefab under Prefab/Prop.
                    GameObject currentProp = Instantiate(Resources.Load("Prefab/Prop/" + reader.Name), Props) as GameObject;

                    currentProp.GetComponent<Prop>().LoadFromXml(ref reader);
                }
                reader.Read();
            }
        }
        // Sprites are set up before the search lists exist and before PostLoad runs on the props.
        SetupSprites();
        open = new SortedList<int, Tile>(new DuplicateKeyComparer<int>());
        closed = new List<Tile>();
        for (int i = 0; i < Props.childCount; i++)
        {
            Prop p = Props.GetChild(i).gameObject.GetComponent<Prop>();
            p.PostLoad();
        }

        reader.Close();
        // Init runs after parsing ends, creatures before props; this method itself assigns no Prop
        // or Creature to any tile.
        initCreatures();
        initProps();



    }
    /// <summary>
    /// Rooms first, then props, then creatures; each child of Props and Creatures must carry the
    /// matching component.
    /// </summary>
    public void SetupSprites()
    {
        foreach (Room r in Rooms)
        {
            r.SetupSprites();
        }
        for (int i = 0; i < Props.childCount; i++)
        {
            Prop p = Props.GetChild(i).gameObject.GetComponent<Prop>();
            p.SetupSprite();
        }
        for (int i = 0; i < Creatures.childCount; i++)
        {
            Creature c = Creatures.GetChild(i).gameObject.GetComponent<Creature>();
            c.SetupSprite();
        }

    }
    /// <summary>
    /// Never reports two keys as equal, so SortedList accepts duplicate scores; as a result lookups
    /// by key cannot find entries, which is why getPath removes by index.
    /// </summary>
    private class DuplicateKeyComparer<TKey> : IComparer<TKey> where TKey : IComparable
    {
        #region IComparer<TKey> Members

        public int Compare(TKey x, TKey y)
        {

            int result = x.CompareTo(y);
            return result == 0 ? 1 : result;   // Handle equality as beeing greater
        }

        #endregion
    }
}
