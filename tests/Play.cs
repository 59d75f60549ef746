/*
 * Runs the game through GameHost for tests, giving each instance its own PlayerPrefs file and,
 * when levels are passed, a private resource folder holding just those levels. The constructor
 * builds the resources, writes any saved prefs, creates the host and keeps its first screen. Do
 * then feeds text commands to the host. Level turns ASCII rows into the level XML the game loads,
 * and the static helpers reach the live GameManager and components.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started through the host, with its own PlayerPrefs file and, if given, its own levels.</summary>
public class Play
{
    /// <summary>
    /// Computed once per run by walking up from the output folder to the directory holding
    /// Dungeon.sln, so tests must run somewhere beneath it.
    /// </summary>
    public static readonly string Root = FindRoot();
    public readonly GameHost Host;
    /// <summary>
    /// The GUID keeps each instance's prefs file and its "-res" folder apart from every other
    /// test's.
    /// </summary>
    public readonly string Prefs = Path.Combine(Path.GetTempPath(), "dungeon-test-" + Guid.NewGuid().ToString("N"));
    public string Screen;

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Dungeon.sln"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>levels: name, file content pairs; the first level's map is given as rows of tiles.</summary>
    public Play(string savedLevel = null, params (string name, string xml, bool checkpoint)[] levels)
    {
        string resources = Path.Combine(Root, "src", "Resources");
        // Without levels the shipped src/Resources are used. With levels, a private folder whose
        // Sprites link back to the shipped sprites is used, so only the levels and their order
        // differ.
        if (levels.Length > 0)
        {
            resources = Prefs + "-res";
            Directory.CreateDirectory(Path.Combine(resources, "Levels"));
            Directory.CreateSymbolicLink(Path.Combine(resources, "Sprites"), Path.Combine(Root, "src", "Resources", "Sprites"));
            // Each entry uses its name as both file and name, and the checkpoint flag is written
            // lowercase: ("a", xml, true) gives file="a" name="a" checkpoint="true".
            File.WriteAllText(Path.Combine(resources, "LevelOrder.xml"), "<Levels>\n" + string.Concat(levels.Select(l =>
                $"  <Level file=\"{l.name}\" name=\"{l.name}\" tip=\"tip\" checkpoint=\"{l.checkpoint.ToString().ToLower()}\" />\n")) + "</Levels>\n");
            foreach (var l in levels) File.WriteAllText(Path.Combine(resources, "Levels", l.name + ".xml"), l.xml);
        }
        // Written before the host is created, so it is already in place at the prefs path the host
        // is given.
        if (savedLevel != null) File.WriteAllText(Prefs, savedLevel);
        Host = new GameHost(resources, Prefs);
        Host.RunFor(GameHost.Stretch);
        Screen = Host.Screen();
    }

    public string Do(params string[] commands)
    {
        // Each command's screen replaces the previous one, so only the screen after the last
        // command is returned.
        foreach (string c in commands) Screen = Host.Run(c);
        return Screen;
    }

    /// <summary>From the menu into the first level's entrance room.</summary>
    public Play Start()
    {
        Do("click Play", "click Tap");
        return this;
    }

    public static GameManager Game => GameManager.Instance;

    public static IEnumerable<T> Find<T>() => Engine.AllObjects().SelectMany(go => go.GetComponents<T>());

    /// <summary>
    /// A level file: rows top to bottom, '#' wall, '~' pit, anything else floor, '@' the start. Tiles
    /// right of column split form a second room, "Back"; the first, "Front", is the entrance.
    /// </summary>
    public static string Level(string[] rows, string creatures = "", string props = "", int split = int.MaxValue)
    {
        // start packs the '@' position as x * 100 + y, which decodes correctly only while the map
        // has fewer than 100 rows. For example, '@' at column 1 of row 3 in five rows gives 100 +
        // 1 = 101, so Start_x 1 and Start_y 1.
        var rooms = new StringBuilder();
        int start = 0;
        // Front is built first and Back second. A room with no tiles is left out, so the default
        // split yields only Front.
        foreach (var (room, entrance) in new[] { ("Front", " Entrance=\"true\""), ("Back", "") })
        {
            var room1 = new StringBuilder();
            foreach (var (kind, mark) in new[] { ("Floor", ' '), ("Wall", '#'), ("Pit", '~') })
            {
                var tiles = new StringBuilder();
                for (int r = 0; r < rows.Length; r++)
                    for (int x = 0; x < rows[r].Length; x++)
                    {
                        char c = rows[r][x];
                        // Anything that is not a wall or pit counts as floor, so '@' and letters
                        // marking creatures or props still get a floor tile.
                        bool isKind = kind == "Floor" ? c != '#' && c != '~' : c == mark;
                        // Columns up to and including split go to Front. Y is flipped so the first
                        // row is the top: row 0 of 5 rows becomes Y=4.
                        if (isKind && (x <= split) == (room == "Front"))
                            tiles.Append($"<Tile X=\"{x}\" Y=\"{rows.Length - 1 - r}\" style=\"{x % 6}\" />\n");
                        if (c == '@') start = x * 100 + rows.Length - 1 - r;
                    }
                if (tiles.Length > 0) room1.Append($"<{kind}>\n{tiles}</{kind}>\n");
            }
            if (room1.Length > 0) rooms.Append($"<{room}{entrance}>\n{room1}</{room}>\n");
        }
        return $"<Map Width=\"{rows[0].Length}\" Height=\"{rows.Length}\" Start_x=\"{start / 100}\" Start_y=\"{start % 100}\">\n"
            + $"<Rooms>\n{rooms}</Rooms>\n<Creatures>\n{creatures}\n</Creatures>\n<Props>\n{props}\n</Props>\n</Map>\n";
    }
    public static Player Hero => GameManager.Instance.Player;
}
