using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A game started through the host, with its own PlayerPrefs file and, if given, its own levels.</summary>
public class Play
{
    public static readonly string Root = FindRoot();
    public readonly GameHost Host;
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
        if (levels.Length > 0)
        {
            resources = Prefs + "-res";
            Directory.CreateDirectory(Path.Combine(resources, "Levels"));
            Directory.CreateSymbolicLink(Path.Combine(resources, "Sprites"), Path.Combine(Root, "src", "Resources", "Sprites"));
            File.WriteAllText(Path.Combine(resources, "LevelOrder.xml"), "<Levels>\n" + string.Concat(levels.Select(l =>
                $"  <Level file=\"{l.name}\" name=\"{l.name}\" tip=\"tip\" checkpoint=\"{l.checkpoint.ToString().ToLower()}\" />\n")) + "</Levels>\n");
            foreach (var l in levels) File.WriteAllText(Path.Combine(resources, "Levels", l.name + ".xml"), l.xml);
        }
        if (savedLevel != null) File.WriteAllText(Prefs, savedLevel);
        Host = new GameHost(resources, Prefs);
        Host.RunFor(GameHost.Stretch);
        Screen = Host.Screen();
    }

    public string Do(params string[] commands)
    {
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
    public static Player Player => GameManager.Instance.Player;
}
