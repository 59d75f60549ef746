// The start: plays the Unity player's part, running frames from typed commands and printing the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameHost
{
    /// <summary>
    /// Each Engine.Frame advances the game by this step, so one Stretch of 3 seconds comes to 90
    /// frames.
    /// </summary>
    public const float FrameTime = 1f / 30;
    /// <summary>Game time run after each command.</summary>
    public const float Stretch = 3f;

    /// <summary>
    /// Letter looks components up by their exact runtime type, so a subclass of a listed type shows
    /// as '?' unless it is listed itself.
    /// </summary>
    static readonly Dictionary<Type, char> Letters = new Dictionary<Type, char>
    {
        { typeof(Player), '@' }, { typeof(Bat), 'b' }, { typeof(Goblin), 'g' }, { typeof(Skeleton), 'k' }, { typeof(Minotaur), 'm' },
        { typeof(Tick), 't' }, { typeof(Beholder), 'e' }, { typeof(Barrel), 'B' }, { typeof(Pot), 'P' }, { typeof(Statue), 'S' },
        { typeof(Boulder), 'O' }, { typeof(Door), 'D' }, { typeof(FakeWall), 'F' }, { typeof(Lever), 'L' }, { typeof(Altar), 'A' },
        { typeof(FireTrap), 'T' }, { typeof(Hatch), 'H' }, { typeof(Orb), 'Q' }, { typeof(Potion), '+' }, { typeof(Teleporter), 'X' },
        { typeof(Stair), '>' }, { typeof(Toilet), 'W' }, { typeof(Particle), '*' }, { typeof(Wall), '#' }, { typeof(Floor), '.' }, { typeof(Pit), '~' },
    };

    /// <summary>
    /// Order matters: Reset clears what an earlier host left, the resource root and prefs path are
    /// set before anything loads, and prefabs are registered before the first scene is built,
    /// because the main scene's builder loads the LevelButton prefab. LoadFirstScene builds "main"
    /// at once, before any frame runs.
    /// </summary>
    public GameHost(string resources, string prefsFile)
    {
        Engine.Reset();
        Resources.Root = resources;
        PlayerPrefs.FilePath = prefsFile;
        Prefabs.Register();
        Scenes.Register();
        Engine.LoadFirstScene("main");
    }

    public bool Quit => Application.isQuitting;

    public void RunFor(float seconds)
    {
        // The 1e-4 margin absorbs float drift from adding 1/30 again and again: for 3 seconds, t
        // can end a hair under 3.0 after the 90th frame, which would otherwise run a 91st. The
        // loop also stops once the game asks to quit.
        for (float t = 0; t < seconds - 1e-4f && !Quit; t += FrameTime) Engine.Frame(FrameTime);
    }

    /// <summary>Carries out one typed command, runs the fixed stretch of frames and returns the screen.</summary>
    public string Run(string command)
    {
        // At most two parts, the verb and the rest: "touch 640 360" gives "touch" and "640 360".
        // The verb is matched without regard to case, and an empty line falls to the
        // unknown-command case.
        string[] words = command.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        float stretch = Stretch;
        switch (words[0].ToLowerInvariant())
        {
            // Engine.Frame clears input at the end of every frame, so a key press is seen only by
            // the first frame of the stretch.
            case "up": Input.Press(KeyCode.UpArrow); break;
            case "down": Input.Press(KeyCode.DownArrow); break;
            case "left": Input.Press(KeyCode.LeftArrow); break;
            case "right": Input.Press(KeyCode.RightArrow); break;
            case "esc": Input.Press(KeyCode.Escape); break;
            case "touch":
                string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var at = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                Input.AddTouch(new Touch { fingerId = 0, position = at, phase = TouchPhase.Began });
                // The press and the release land on different frames: this frame sees Began, and
                // the first frame of the stretch sees Ended.
                Engine.Frame(FrameTime);
                Input.AddTouch(new Touch { fingerId = 0, position = at, phase = TouchPhase.Ended });
                break;
            case "click":
                Button button = FindButton(arg);
                // No frames run when no active button matches.
                if (button == null) return "no active button " + arg + "\n" + Screen();
                button.Press();
                break;
            // Replaces the fixed stretch, so "wait 0.5" runs 15 frames with no input.
            case "wait": stretch = float.Parse(arg, CultureInfo.InvariantCulture); break;
            default: return "unknown command: " + command + "\n" + Screen();
        }
        RunFor(stretch);
        return Screen();
    }

    static IEnumerable<GameObject> Active()
    {
        var all = new List<GameObject>();
        void Walk(Transform t)
        {
            // An inactive object hides its whole subtree, and each parent is listed before its
            // children.
            if (!t.gameObject.activeInHierarchy) return;
            all.Add(t.gameObject);
            foreach (Transform c in t) Walk(c);
        }
        foreach (var root in Roots()) Walk(root.transform);
        return all;
    }

    static IEnumerable<GameObject> Roots()
    {
        var seen = new HashSet<GameObject>();
        foreach (var go in Engine.AllObjects())
        {
            var root = go.transform.root.gameObject;
            // Many objects share a root, and the set keeps each root only once.
            if (seen.Add(root)) yield return root;
        }
    }

    /// <summary>The active button whose name or text is label, or null.</summary>
    public static Button FindButton(string label) => Active().Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null
        && (Label(b).Equals(label, StringComparison.OrdinalIgnoreCase) || b.name.Equals(label, StringComparison.OrdinalIgnoreCase)));

    /// <summary>
    /// A button's label is its first child's Text, or else its own name.
    /// </summary>
    static string Label(Button b)
    {
        foreach (Transform c in b.transform)
            if (c.GetComponent<Text>() != null) return c.GetComponent<Text>().text;
        return b.name;
    }

    /// <summary>
    /// Values within 0.005 of a whole number print as integers, and others print with two decimals:
    /// 2.003 gives "2", 2.5 gives "2.50", -0.004 gives "0".
    /// </summary>
    static string Number(float f) => Math.Abs(f - Mathf.Round(f)) < 0.005f ? Mathf.RoundToInt(f).ToString() : f.ToString("0.00", CultureInfo.InvariantCulture);

    static char Letter(GameObject go)
    {
        foreach (var c in go.GetComponents<Component>())
            if (Letters.TryGetValue(c.GetType(), out char ch)) return ch;
        return '?';
    }

    /// <summary>The screen as text: scene, the camera's grid, the sprites on it, and the active UI.</summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        sb.AppendLine("== scene: " + SceneManager.GetActiveScene().name + " ==");
        List<Drawn> drawn = Engine.Render();
        Camera cam = UnityEngine.Camera.main;
        // The grid is drawn only when some tile is visible, so menu scenes print no map.
        if (cam != null && drawn.Any(d => d.renderer.GetComponent<Tile>() != null))
        {
            var (left, bottom, columns, rows) = cam.Cells();
            // Sprites are bucketed by rounding to the nearest cell, so a sprite at (2.4, -0.6)
            // lands in cell (2, -1). Halves round to even, so 2.5 goes to 2.
            var cells = drawn.ToLookup(d => (Mathf.RoundToInt(d.position.x), Mathf.RoundToInt(d.position.y)));
            for (int y = bottom + rows - 1; y >= bottom; y--)
            {
                var line = new StringBuilder();
                for (int x = left; x < left + columns; x++)
                {
                    // Tiles rank 0, props 1 and everything else 2, and the last item after a
                    // stable sort wins. A creature hides the prop under it, which hides the floor,
                    // and among equals the one drawn last is shown.
                    var here = cells[(x, y)].OrderBy(d => d.renderer.GetComponent<Tile>() != null ? 0 : d.renderer.GetComponent<Prop>() != null ? 1 : 2).LastOrDefault();
                    line.Append(here == null ? ' ' : Letter(here.renderer.gameObject));
                }
                sb.AppendLine(line.ToString().TrimEnd());
            }
        }
        foreach (var d in drawn.Where(d => d.renderer.GetComponent<Tile>() == null))
        {
            // Actors and particles are named by their first MonoBehaviour's type, and anything
            // else by its object name.
            string what = d.renderer.GetComponent<Actor>() != null || d.renderer.GetComponent<Particle>() != null
                ? d.renderer.GetComponent<MonoBehaviour>().GetType().Name : d.renderer.name;
            sb.AppendLine($"{what} ({Number(d.position.x)},{Number(d.position.y)}) {d.sprite.name.Split('/').Last()}");
        }
        foreach (var go in Active())
        {
            var text = go.GetComponent<Text>();
            // Text under a button is skipped, because the button's own line already prints it.
            if (text != null && text.enabled && text.text.Length > 0 && go.transform.parent?.GetComponent<Button>() == null)
                sb.AppendLine("  \"" + text.text + "\"");
            var button = go.GetComponent<Button>();
            if (button != null) sb.AppendLine("  [" + Label(button) + "]" + (button.interactable ? "" : " (can't press)"));
            var group = go.GetComponent<CanvasGroup>();
            if (group != null && group.alpha < 1) sb.AppendLine($"  ({go.name} faded to {Number(Math.Max(0, group.alpha))})");
            // An alpha above one prints as 1. This line expects the Overlay object to carry an
            // Image, as Scenes builds it.
            if (go.name == "Overlay") sb.AppendLine($"  (overlay, alpha {Number(Math.Min(1, go.GetComponent<Image>().color.a))})");
            var bar = go.GetComponent<HPBar>();
            // A heart counts as full only while its sprite is the bar's Full sprite.
            if (bar != null) sb.AppendLine("  HP: " + string.Join(" ", bar.Hearts.Select(h => h.sprite == bar.Full ? "full" : "empty")));
        }
        return sb.ToString();
    }
}
