/*
 * Checks game rules on tiny ASCII maps loaded through Play. Each test builds a level, drives the
 * hero with text commands or calls turn methods directly, and asserts on positions, flags and
 * screen text. Start covers the common setup of one checkpoint level entered from the menu. The
 * last test instead loads the shipped levels and compares what is drawn with what their XML files
 * hold.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules the jobs rest on: pathfinding, traps, spawners, triggers, health, checkpoints, the picker and the shipped levels.</summary>
public class RuleTests
{
    /// <summary>
    /// One level named "a", marked as a checkpoint, entered through the menu.
    /// </summary>
    static Play Start(string[] rows, string creatures = "", string props = "")
        => new Play(null, ("a", Level(rows, creatures, props), true)).Start();

    [Fact]
    public void PathsGoAroundWallsCountTurnsAndFallBackToTheNearestTile()
    {
        // The hero is at (1,1) and the goblin at (3,1), with walls at (2,1) and (3,2). The
        // goblin's only way is right to (4,1), then up column 5 and along the top row.
        Start(new[] { "#######", "#.....#", "#.###.#", "#@#g..#", "#######" }, "<Goblin X=\"3\" Y=\"1\" facing=\"1\" />");
        Goblin goblin = Find<Goblin>().Single();
        Assert.True(Game.Map.GetNextStep(goblin.Tile, Hero.Tile, goblin, out Tile step, out int cost));
        Assert.Equal((4, 1, 23), (step.X, step.Y, cost));

        // Column 2 is wall in both rows, which cuts the hero at (1,2) off from the goblin at
        // (4,2). The map's finder therefore returns no step, a null tile and int.MaxValue cost.
        var play = Start(new[] { "#######", "#@#.g.#", "#.#...#", "#######" }, "<Goblin X=\"4\" Y=\"2\" facing=\"3\" />");
        goblin = Find<Goblin>().Single();
        Assert.False(Game.Map.GetNextStep(goblin.Tile, Hero.Tile, goblin, out step, out cost));
        Assert.Equal((null, int.MaxValue), (step, cost));
        foreach (var finder in new[] { new Pathfinder(), new PathfinderA() })
            Assert.False(finder.GetNextStep(goblin.Tile, goblin.Tile, goblin, out step, out cost));
        Assert.False(Game.Map.GetNextStep(goblin.Tile, goblin.Tile, goblin, out step, out cost));
        // PathfinderA falls back to the reachable tile nearest the hero, (3,2), and the goblin
        // takes that step on the next turn.
        Assert.True(new PathfinderA().GetNextStep(goblin.Tile, Hero.Tile, goblin, out step, out cost));
        Assert.Equal((3, 2), (step.X, step.Y));
        play.Do("down");
        Assert.Equal((3, 2), (goblin.X, goblin.Y));
        play.Do("up");
        // With the goblin already on that nearest tile, no step remains.
        Assert.False(new PathfinderA().GetNextStep(goblin.Tile, Hero.Tile, goblin, out step, out cost));
    }

    [Fact]
    public void FireTrapsFollowTheirModes()
    {
        // The hero starts on the mode 2 sequence trap at (1,1). Traps are sorted by X, so each
        // armed string reads left to right.
        Start(new[] { "######", "#@...#", "######" }, "",
            "<FireTrap X=\"1\" Y=\"1\" mode=\"2\" sequence=\"011\" sequence_index=\"0\" armed=\"false\" />\n"
            + "<FireTrap X=\"2\" Y=\"1\" mode=\"0\" armed=\"false\" />\n"
            + "<FireTrap X=\"3\" Y=\"1\" mode=\"1\" turns_number=\"3\" current_turn=\"0\" armed=\"true\" />");
        var traps = Find<FireTrap>().OrderBy(t => t.X).ToArray();
        var armed = new List<string>();
        var health = new List<int> { Hero.health.Current };
        for (int turn = 0; turn < 4; turn++)
        {
            armed.Add(string.Concat(traps.Select(t => t.armed ? '1' : '0')));
            foreach (var t in traps) t.StartTurn();
            health.Add(Hero.health.Current);
        }
        Assert.Equal(new[] { "100", "100", "001", "100" }, armed);
        Assert.Equal(new[] { 2, 1, 1, 0, 0 }, health);
        Assert.EndsWith("firetrap_on", traps[0].GetComponent<SpriteRenderer>().sprite.name);

        // Trigger arms the mode 0 trap and disarms the timed one, resetting its count to
        // turns_number, 3. One more StartTurn takes that count to 2 and leaves the trap disarmed.
        traps[1].Trigger(Hero);
        traps[2].Trigger(Hero);
        traps[0].Trigger(Hero);
        Assert.Equal((true, false, true, 3), (traps[1].armed, traps[2].armed, traps[0].armed, traps[2].current_turn));
        foreach (var t in traps) t.StartTurn();
        Assert.Equal((true, false, 2), (traps[1].armed, traps[2].armed, traps[2].current_turn));
    }

    [Fact]
    public void HatchesCountDownPreviewSpawnAndStopWhenHit()
    {
        // The hatch at (4,2) spawns bats at (4,1). After entering the level its current_turn reads
        // 1, one below the file's 2, and a downward bat preview shows on an object with Unity's
        // default name.
        Start(new[] { "######", "#@..H#", "#...~#", "######" }, "",
            "<Hatch X=\"4\" Y=\"2\" spawn_delay=\"3\" current_turn=\"2\" enemy_prefab=\"Bat\" spawn_x=\"4\" spawn_y=\"1\" />");
        Hatch hatch = Find<Hatch>().Single();
        Assert.Equal(1, hatch.current_turn);
        Assert.Contains(Find<SpriteRenderer>(), r => r.name == "New Game Object" && r.gameObject.activeInHierarchy && r.sprite.name.EndsWith("Bat_1_down"));
        var spawned = new List<int>();
        for (int turn = 0; turn < 4; turn++)
        {
            hatch.StartTurn();
            spawned.Add(Find<Bat>().Count());
        }
        Assert.Equal(new[] { 1, 1, 1, 1 }, spawned);
        Assert.Equal(Utils.Direction.DOWN, Find<Bat>().Single().facing);
        // After one hit, three turns, the bat's death and one more turn, the hatch no longer
        // blocks and one Bat is found.
        hatch.Damage(1, Hero);
        for (int turn = 0; turn < 3; turn++) hatch.StartTurn();
        Find<Bat>().Single().Die();
        hatch.StartTurn();
        Assert.False(hatch.IsBlocking());
        Assert.Single(Find<Bat>());

        // With current_turn 1 and spawn_delay 2, a bat is already present once the level starts,
        // facing UP for spawn_direction 0.
        var play = Start(new[] { "#####", "#@.Q#", "#...#", "#####" }, "",
            "<Orb X=\"3\" Y=\"2\" spawn_delay=\"2\" current_turn=\"1\" enemy_prefab=\"Bat\" spawn_x=\"3\" spawn_y=\"1\" spawn_direction=\"0\" />");
        Assert.Equal(Utils.Direction.UP, Find<Bat>().Single().facing);
        // The hero moves to (2,2) and then into the orb at (3,2). Afterwards the orb and every
        // active preview object are gone.
        play.Do("right", "right");
        Assert.Empty(Find<Orb>());
        Assert.DoesNotContain(Find<SpriteRenderer>(), r => r.name == "New Game Object" && r.gameObject.activeInHierarchy);
        play.Do("left", "right", "left");
        Assert.True(Find<Bat>().Count() <= 1);
    }

    [Fact]
    public void LeversAndAltarsTriggerTheirTargets()
    {
        // The hero starts at (3,2). Targets give the X-Y of what each object triggers: the left
        // lever drives the fire trap at (3,3), the right lever drives the left lever, and the
        // altar drives the fake wall at (5,1).
        var play = Start(new[] { "#######", "#L.T.l#", "#..@..#", "#A...F#", "#######" }, "",
            "<Lever X=\"1\" Y=\"3\" Targets=\"3-3\" singleUse=\"false\" />\n<FireTrap X=\"3\" Y=\"3\" mode=\"0\" armed=\"true\" />\n"
            + "<Lever X=\"5\" Y=\"3\" Targets=\"1-3\" singleUse=\"true\" />\n<Altar X=\"1\" Y=\"1\" Targets=\"5-1\" singleUse=\"true\" />\n"
            + "<FakeWall X=\"5\" Y=\"1\" room=\"Front\" />");
        FireTrap trap = Find<FireTrap>().Single();
        // From (2,3) a move left bumps the lever at (1,3) and disarms the trap. A second bump
        // rearms it.
        play.Do("left", "up", "left");
        Assert.False(trap.armed);
        Assert.Contains("Lever (1,3) lever_right", play.Screen);
        play.Do("left");
        Assert.True(trap.armed);
        // The final move bumps the single-use lever from (4,3). It toggles the left lever, which
        // disarms the trap again, and then shows as disabled.
        play.Do("down", "right", "right", "up", "right");
        Assert.Equal((4, 3), (Hero.X, Hero.Y));
        Assert.False(trap.armed);
        Assert.Contains("Lever (5,3) lever_disabled", play.Screen);
        Assert.Contains("Lever (1,3) lever_right", play.Screen);
        play.Do("right");
        Assert.Equal((4, 3), (Hero.X, Hero.Y));
        Assert.True(Find<FakeWall>().Single().IsBlocking());
        // The hero walks to (2,1) and pushes into the altar, after which the fake wall stops
        // blocking.
        play.Do("down", "down", "left", "left", "left", "left");
        Assert.False(Find<FakeWall>().Single().IsBlocking());
        Assert.Contains("Altar (1,1) prop_altar_active", play.Screen);
    }

    [Fact]
    public void StatStaysWithinZeroAndMax()
    {
        // The stat starts at 2 and tops out at 3. Adding returns the same object, so the later
        // subtraction starts from 3 and floors at 0.
        var stat = new Stat(2, 3);
        Assert.Same(stat, stat + 5);
        Assert.Equal(3, stat.Current);
        Assert.Equal(0, (stat - 5).Current);
    }

    [Fact]
    public void LastCheckpointClampsAndWalksBack()
    {
        new Play();
        var menu = Find<MainMenuManager>().Single();
        // Checkpoints sit at indexes 1 and 3. Each level maps to the nearest checkpoint at or
        // before it, or 0 when none precedes, and 9 (past the end) still gives 3.
        var levels = new[] { false, true, false, true, false }.Select(c => new Utils.Level { Checkpoint = c }).ToList();
        Assert.Equal(new[] { 0, 1, 1, 3, 3, 3 }, new[] { 0, 2, 1, 3, 4, 9 }.Select(l => menu.GetLastCheckpoint(l, levels)));

        string[] tiny = { "####", "#@.#", "####" };
        // Only l2 is a checkpoint: restarting from 4 or 2 returns to l2, and from 1 to l0. The
        // restart screen names that level before Tap enters it.
        var play = new Play(null, Enumerable.Range(0, 5).Select(i => ("l" + i, Level(tiny), i == 2)).ToArray()).Start();
        foreach (var (from, to) in new[] { (4, 2), (2, 2), (1, 0) })
        {
            Game.CurrentLevel = from;
            Game.RestartFromCheckpoint();
            Assert.Contains($"\"l{to}\"", play.Do("wait 3"));
            play.Do("click Tap");
            Assert.Equal(to, Game.CurrentLevel);
        }
    }

    [Fact]
    public void PickerWithOnePageAndNoProgressOpensOnlyTheFirstLevel()
    {
        string[] tiny = { "####", "#@.#", "####" };
        // With eighteen levels on one page and no saved progress, only level 0 can be pressed and
        // both page buttons are disabled.
        var play = new Play(null, Enumerable.Range(0, 18).Select(i => ("l" + i, Level(tiny), i == 3)).ToArray());
        play.Do("click Levels");
        Assert.Equal(18, Find<LevelButton>().Count());
        Assert.Equal(new[] { 0 }, Find<LevelButton>().Where(b => b.btn.interactable).Select(b => b.lvlNum));
        Assert.Contains("[Prev] (can't press)", play.Screen);
        Assert.Contains("[Next] (can't press)", play.Screen);
    }

    [Fact]
    public void ShippedLevelsLoadAndShowWhatTheirFilesHold()
    {
        var order = XDocument.Load(Path.Combine(Root, "src", "Resources", "LevelOrder.xml")).Root.Elements().ToList();
        Assert.Equal(new[] { "true", "false", "true" }, order.Select(l => l.Attribute("checkpoint").Value));
        for (int n = 0; n < order.Count; n++)
        {
            // Each shipped level gets a fresh game and is opened through the picker by its 1-based
            // button.
            var play = new Play("level=2");
            play.Do("click Levels", "click " + (n + 1), "click Tap");
            // Every room is activated and animations are advanced ten steps of 0.2 s before
            // sprites are read, and only fully opaque actors count as drawn.
            foreach (Room room in Game.Map.Rooms) room.ActivateRoom();
            for (int i = 0; i < 10; i++) AnimationManager.Update(0.2f);
            var drawn = Find<Actor>().Where(a => a.spriteRenderer.isActiveAndEnabled && a.spriteRenderer.sprite != null && a.spriteRenderer.color.a >= 1)
                .Select(a => (a.GetType().Name, Mathf.RoundToInt(a.transform.position.x), Mathf.RoundToInt(a.transform.position.y))).ToList();
            var file = XDocument.Load(Path.Combine(Root, "src", "Resources", "Levels", order[n].Attribute("file").Value + ".xml")).Root;
            // Every creature and prop except FakeWall must appear among drawn actors with the same
            // type name and rounded X, Y.
            foreach (var thing in file.Element("Creatures").Elements().Concat(file.Element("Props").Elements()).Where(e => e.Name != "FakeWall"))
                Assert.Contains((thing.Name.LocalName, (int)thing.Attribute("X"), (int)thing.Attribute("Y")), drawn);
            Assert.Empty(Engine.LoggedExceptions);
        }
    }
}
