/*
 * Plays the game's jobs end to end through the Play host, one test per job, each starting from the
 * menu or from tiny levels and asserting on the text screen, the active scene and live objects. L
 * builds a level from ASCII rows plus XML-like creature and prop lines. In these maps y counts up
 * from the bottom row, so "up" raises Hero.Y. The asserts read Game, Hero and Find as statics of
 * Play. After a second Play is built they describe that one's level, as the tick checks in Job07
 * show.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>One short test a job of shared/JOBS.md, played through the host.</summary>
public class JobTests
{
    /// <summary>
    /// Returns (name, level text, checkpoint), so the flag moves from the second parameter to the
    /// last place in the tuple. split defaults to int.MaxValue and is set only in Job10, where it
    /// equals the column of the door or fake wall.
    /// </summary>
    static (string, string, bool) L(string name, bool checkpoint, string[] rows, string creatures = "", string props = "", int split = int.MaxValue)
        => (name, Level(rows, creatures, props, split), checkpoint);

    /// <summary>
    /// Follows the readme walk: Play leads to the tap prompt of The cellar, and the hero starts at
    /// (2,4). One step right puts him at (3,4) with the player_1_right sprite. The test fails if
    /// any exception was logged along the way.
    /// </summary>
    [Fact]
    public void ReadmeExampleWalksIntoTheFirstLevel()
    {
        var play = new Play();
        Assert.Contains("[Play]", play.Screen);
        Assert.Contains("Tap to start...", play.Do("click Play"));
        Assert.Contains("The cellar", play.Screen);
        play.Do("click Tap");
        Assert.Contains("Player (2,4)", play.Screen);
        Assert.Contains("Player (3,4) player_1_right", play.Do("right"));
        Assert.Empty(Engine.LoggedExceptions);
    }

    /// <summary>
    /// Presses the button directly and runs the host by time, so the fade can be caught half way.
    /// After 0.5 s the CanvasGroup alpha is between 0.3 and 0.7 and the main scene is still active.
    /// One second later the game scene runs level 0. A second Play checks that Quit sets Host.Quit.
    /// </summary>
    [Fact]
    public void Job01_PlayFadesTheMenuIntoLevelOneAndQuitEnds()
    {
        var play = new Play();
        var fade = Find<MainMenuManager>().Single().GetComponent<CanvasGroup>();
        GameHost.FindButton("Play").Press();
        play.Host.RunFor(0.5f);
        Assert.InRange(fade.alpha, 0.3f, 0.7f);
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        play.Host.RunFor(1f);
        Assert.Equal("game", SceneManager.GetActiveScene().name);
        Assert.Equal(0, Game.CurrentLevel);

        var quit = new Play();
        quit.Do("click Quit");
        Assert.True(quit.Host.Quit);
    }

    /// <summary>
    /// Uses twenty tiny levels with checkpoints at indices 0 and 5, and a save of level=7. Buttons
    /// are labelled lvlNum + 1, since clicking 3 opens l2. The first page holds 18 of them; labels
    /// up to 6 press and 7 does not. lvlNum 5 (a checkpoint) gets the check sprite and lvlNum 4 the
    /// plain one. Page two holds only 18 and 19, so Next is off there, while Prev is off on page
    /// one.
    /// </summary>
    [Fact]
    public void Job02_LevelPickerPagesLocksAndStarts()
    {
        string[] tiny = { "####", "#@.#", "####" };
        var levels = Enumerable.Range(0, 20).Select(i => L("l" + i, i == 0 || i == 5, tiny)).ToArray();
        var play = new Play("level=7", levels);
        play.Do("click Levels");
        Assert.Contains("  \"1\"", play.Screen);
        Assert.Contains("[6]\n", play.Screen);
        Assert.Contains("[7] (can't press)", play.Screen);
        Assert.Contains("[Prev] (can't press)", play.Screen);
        Assert.Contains("[Next]\n", play.Screen);
        var buttons = Find<LevelButton>().ToList();
        Assert.Equal(18, buttons.Count);
        Assert.EndsWith("checkbtn_normal", buttons.Single(b => b.lvlNum == 5).btn.image.sprite.name);
        Assert.EndsWith("levelbtn_normal", buttons.Single(b => b.lvlNum == 4).btn.image.sprite.name);

        play.Do("click Next");
        Assert.Equal(new[] { 18, 19 }, Find<LevelButton>().Select(b => b.lvlNum));
        Assert.Contains("  \"2\"", play.Screen);
        Assert.Contains("[Next] (can't press)", play.Screen);
        play.Do("click Prev", "click Back");
        Assert.Contains("[Play]", play.Screen);
        play.Do("click Levels", "click 3");
        Assert.Contains("\"l2\"", play.Screen);
        Assert.Equal(2, Game.CurrentLevel);
    }

    /// <summary>
    /// The Scroller's object starts at y 0.9 and reads 0.2 one second later, compared to three
    /// decimals.
    /// </summary>
    [Fact]
    public void Job03_MenuBackgroundScrollsAndWraps()
    {
        var play = new Play();
        Transform background = Find<Scroller>().Single().transform;
        Assert.Equal(0.9f, background.position.y, 3);
        play.Do("wait 1");
        Assert.Equal(0.2f, background.position.y, 3);
    }

    /// <summary>
    /// At 1.3 s after Play the screen still says Loading.... A second later the panel shows the
    /// level number, name, hint, checkpoint mark and prompt over an overlay. The level has rooms
    /// Hall and Cellar, 2 enemies and 7 props. The tap removes overlay and prompt, reveals the row
    /// #.@..D and leaves the start's sprite fully opaque.
    /// </summary>
    [Fact]
    public void Job04_LoadPanelShowsTheLevelThenATapRevealsTheEntrance()
    {
        var play = new Play();
        GameHost.FindButton("Play").Press();
        play.Host.RunFor(1.3f);
        Assert.Contains("\"Loading...\"", play.Host.Screen());
        string screen = play.Do("wait 1");
        foreach (string shown in new[] { "\"1\"", "\"The cellar\"", "\"Walk into things to hit them.\"", "\"Checkpoint\"", "\"Tap to start...\"", "(overlay" })
            Assert.Contains(shown, screen);
        Assert.Equal(new[] { "Hall", "Cellar" }, Game.Map.Rooms.Select(r => r.name));
        Assert.Equal((2, 7), (Find<Enemy>().Count(), Find<Prop>().Count()));

        screen = play.Do("click Tap");
        Assert.DoesNotContain("(overlay", screen);
        Assert.DoesNotContain("Tap to start", screen);
        Assert.Contains("#.@..D", screen);
        Assert.True(Game.Map.Start.GetComponent<SpriteRenderer>().color.a >= 1);
    }

    /// <summary>
    /// The hero starts at (2,1) beside a FireTrap at (1,1). The step right flips trap.armed, so a
    /// turn passed. Bumping the walls to the right and above keeps him at (3,1) and leaves the flag
    /// as it was after that first step. A touch at (60, 690) leaves him in place; one at (200, 400)
    /// moves him left to (2,1).
    /// </summary>
    [Fact]
    public void Job05_KeysAndTouchesMoveAWallCostsNoTurn()
    {
        var play = new Play(null, L("a", true, new[] { "#####", "#T@.#", "#####" }, "",
            "<FireTrap X=\"1\" Y=\"1\" mode=\"1\" turns_number=\"2\" current_turn=\"0\" armed=\"true\" />")).Start();
        var trap = Find<FireTrap>().Single();
        bool armed = trap.armed;
        play.Do("right");
        Assert.Equal((3, 1), (Hero.X, Hero.Y));
        Assert.NotEqual(armed, trap.armed);
        play.Do("right", "up");
        Assert.Equal((3, 1), (Hero.X, Hero.Y));
        Assert.NotEqual(armed, trap.armed);
        play.Do("touch 60 690");
        Assert.Equal((3, 1), (Hero.X, Hero.Y));
        play.Do("touch 200 400");
        Assert.Equal((2, 1), (Hero.X, Hero.Y));
    }

    /// <summary>
    /// Goblins at x 1 and 2 walk toward the hero at x 9. After his step left they stand at 2 and 3,
    /// which needs the goblin at 2 to move before the one behind it. The trap flips and the state
    /// returns to PlayerTurn. The Chain part queues an animation whose update queues a second one
    /// for the same actor; two updates of 0.1 s finish that second one.
    /// </summary>
    [Fact]
    public void Job06_EnemiesActInTurnOrderThenPropsThenThePlayer()
    {
        var play = new Play(null, L("a", true, new[] { "############", "#gg......@T#", "############" },
            "<Goblin X=\"1\" Y=\"1\" facing=\"1\" />\n<Goblin X=\"2\" Y=\"1\" facing=\"1\" />",
            "<FireTrap X=\"10\" Y=\"1\" mode=\"1\" turns_number=\"2\" current_turn=\"0\" armed=\"true\" />")).Start();
        var trap = Find<FireTrap>().Single();
        bool armed = trap.armed;
        play.Do("left");
        Assert.Equal(new[] { 2, 3 }, Find<Goblin>().Select(g => g.X).OrderBy(x => x));
        Assert.NotEqual(armed, trap.armed);
        Assert.Equal(GameManager.GameState.PlayerTurn, Game.CurrentGameState);
        play.Do("left");
        Assert.Equal(new[] { 3, 4 }, Find<Goblin>().Select(g => g.X).OrderBy(x => x));

        var queued = new Chain(Hero);
        AnimationManager.EnqueueAnimation(Hero, new Chain(Hero, queued));
        AnimationManager.Update(0.1f);
        AnimationManager.Update(0.1f);
        Assert.True(queued.isDone);
    }

    /// <summary>An animation that, as it plays, queues the next one for its actor.</summary>
    class Chain : Anim
    {
        readonly Anim next;
        public Chain(Actor actor, Anim next = null) : base(actor) { this.next = next; }
        public override void Update(float deltaTime)
        {
            // Marks itself done before queueing next, so next joins the actor's queue while the
            // manager is still handling this one.
            isDone = true;
            if (next != null) AnimationManager.EnqueueAnimation(Actor, next);
        }
    }

    /// <summary>
    /// Counting y from the bottom, the hero is at (3,3), with the pot at (3,4), the statue at
    /// (3,5), the boulder at (3,2) and a pit at (3,1). A bump breaks the pot, and the statue stops
    /// him at (3,4) and stays. The second step down sends the boulder into the pit, where it is
    /// gone, and leaves the hero on (3,2). The barrel at (1,3) first cracks, then breaks. In the
    /// tick map, stepping left puts the hero at (1,1) with one tick left at x 3. Stepping right
    /// leaves no ticks and the hero at 2 health.
    /// </summary>
    [Fact]
    public void Job07_BumpsBreakPushBlockAndTickTrades()
    {
        var play = new Play(null, L("a", true, new[] { "#######", "#..S..#", "#..P..#", "#B.@..#", "#..O..#", "#..~..#", "#######" }, "",
            "<Statue X=\"3\" Y=\"5\" style=\"0\" />\n<Pot X=\"3\" Y=\"4\" style=\"2\" />\n<Barrel X=\"1\" Y=\"3\" damaged=\"false\" />\n<Boulder X=\"3\" Y=\"2\" />")).Start();
        play.Do("up");
        Assert.Empty(Find<Pot>());
        play.Do("up", "up");
        Assert.Equal((3, 4), (Hero.X, Hero.Y));
        Assert.Single(Find<Statue>());
        play.Do("down", "down");
        Assert.Empty(Find<Boulder>());
        Assert.Equal((3, 2), (Hero.X, Hero.Y));
        play.Do("up", "left", "left");
        Assert.Contains("Barrel (1,3) prop_barrel_cracked", play.Screen);
        play.Do("left");
        Assert.Empty(Find<Barrel>());

        var ticks = new Play(null, L("a", true, new[] { "######", "#t@.t#", "######" },
            "<Tick X=\"1\" Y=\"1\" facing=\"1\" />\n<Tick X=\"4\" Y=\"1\" facing=\"3\" />")).Start();
        ticks.Do("left");
        Assert.Equal((1, 1), (Hero.X, Hero.Y));
        Assert.Equal(new[] { 3 }, Find<Tick>().Select(t => t.X));
        ticks.Do("right");
        Assert.Empty(Find<Tick>());
        Assert.Equal(2, Hero.health.Current);
    }

    /// <summary>
    /// The bat ends at x 3, a pit cell. The skeleton's first turn only turns it to face LEFT; it
    /// steps to 4 on the next. After up and down, the minotaur leaves the hero at (1,1) with 2
    /// health. A Beholder with sequence 0 hurts him once, then faces UP and later RIGHT without
    /// another hit. One without a sequence faces LEFT and has cost him two health after two steps.
    /// </summary>
    [Fact]
    public void Job08_EachEnemyMovesItsOwnWay()
    {
        var bat = new Play(null, L("a", true, new[] { "#######", "#@.~~b#", "#######" }, "<Bat X=\"5\" Y=\"1\" facing=\"3\" />")).Start();
        bat.Do("right", "left");
        Assert.Equal(3, Find<Bat>().Single().X);

        var skeleton = new Play(null, L("a", true, new[] { "#######", "#@...k#", "#######" }, "<Skeleton X=\"5\" Y=\"1\" facing=\"0\" />")).Start();
        skeleton.Do("right");
        Assert.Equal((5, Utils.Direction.LEFT), (Find<Skeleton>().Single().X, Find<Skeleton>().Single().facing));
        skeleton.Do("left");
        Assert.Equal(4, Find<Skeleton>().Single().X);

        var minotaur = new Play(null, L("a", true, new[] { "#######", "#.....#", "#.@.m.#", "#######" }, "<Minotaur X=\"4\" Y=\"1\" facing=\"3\" />")).Start();
        minotaur.Do("up", "down");
        Assert.Equal(((1, 1), 2), ((Hero.X, Hero.Y), Hero.health.Current));

        var beholder = new Play(null, L("a", true, new[] { "#######", "#@...e#", "#######" }, "<Beholder X=\"5\" Y=\"1\" facing=\"3\" sequence=\"0\" />")).Start();
        beholder.Do("right");
        Assert.Equal(2, Hero.health.Current);
        beholder.Do("left");
        Assert.Equal(Utils.Direction.UP, Find<Beholder>().Single().facing);
        beholder.Do("right", "left");
        Assert.Equal((Utils.Direction.RIGHT, 2), (Find<Beholder>().Single().facing, Hero.health.Current));

        var shooter = new Play(null, L("a", true, new[] { "#######", "#@...e#", "#######" }, "<Beholder X=\"5\" Y=\"1\" facing=\"3\" />")).Start();
        shooter.Do("right", "right");
        Assert.Equal((Utils.Direction.LEFT, 1), (Find<Beholder>().Single().facing, Hero.health.Current));
    }

    /// <summary>
    /// The armed FireTrap at (2,2) costs the hero one health. The teleporter's destination (6,1) is
    /// not drawn until after three steps right, then shows prop_teleport_3. The next step moves him
    /// through the teleporter to (6,1). Five steps left from there end on the pit at (1,1), leaving
    /// 0 health, Game over and three empty hearts.
    /// </summary>
    [Fact]
    public void Job09_TrapsTeleportersAndPits()
    {
        var play = new Play(null, L("a", true, new[] { "########", "#@T..X.#", "#~.....#", "########" }, "",
            "<FireTrap X=\"2\" Y=\"2\" mode=\"0\" armed=\"true\" />\n<Teleporter X=\"5\" Y=\"2\" style=\"3\" destination_x=\"6\" destination_y=\"1\" />")).Start();
        Assert.DoesNotContain("New Game Object (6,1)", play.Screen);
        play.Do("right");
        Assert.Equal(2, Hero.health.Current);
        play.Do("right", "right");
        Assert.Contains("New Game Object (6,1) prop_teleport_3", play.Screen);
        play.Do("right");
        Assert.Equal((6, 1), (Hero.X, Hero.Y));
        Assert.Contains("Player (6,1)", play.Screen);
        play.Do("left", "left", "left", "left", "left");
        Assert.Equal(0, Hero.health.Current);
        Assert.Contains("\"Game over\"", play.Screen);
        Assert.Contains("HP: empty empty empty", play.Screen);
    }

    /// <summary>
    /// Before the door at x 3 is entered, the screen stops at #@.D and the goblin is hidden and
    /// inactive. Standing on the door opens it, shows the rest of the row and wakes the goblin;
    /// stepping off closes it. In the second map the Altar's Targets is 4-1, the FakeWall's X and
    /// Y. Bumping the altar removes the wall and wakes the goblin behind it.
    /// </summary>
    [Fact]
    public void Job10_ADoorWakesItsRoomWhileSomeoneStandsInIt()
    {
        var play = new Play(null, L("a", true, new[] { "#######", "#@.D.g#", "#######" }, "<Goblin X=\"5\" Y=\"1\" facing=\"3\" />",
            "<Door X=\"3\" Y=\"1\" room=\"Back\" />", split: 3)).Start();
        Assert.DoesNotContain("Goblin", play.Screen);
        Assert.Contains("#@.D\n", play.Screen);
        Assert.False(Find<Goblin>().Single().Active);
        play.Do("right", "right");
        Assert.Contains("Door (3,1) prop_door_v_open", play.Screen);
        Assert.Contains("#..@.g#", play.Screen);
        Assert.True(Find<Goblin>().Single().Active);
        play.Do("left");
        Assert.Contains("Door (3,1) prop_door_v_closed", play.Screen);

        var secret = new Play(null, L("a", true, new[] { "########", "#A@.F.g#", "########" }, "<Goblin X=\"6\" Y=\"1\" facing=\"3\" />",
            "<Altar X=\"1\" Y=\"1\" Targets=\"4-1\" singleUse=\"true\" />\n<FakeWall X=\"4\" Y=\"1\" room=\"Back\" />", split: 4)).Start();
        Assert.DoesNotContain("Goblin", secret.Screen);
        secret.Do("left");
        Assert.Contains("#A@...g#", secret.Screen);
        Assert.True(Find<Goblin>().Single().Active);
    }

    /// <summary>
    /// The trap at (2,1) empties one heart and the Potion at (3,1) refills it. The potion is then
    /// gone from the scene, from Game.props and from its Walkable tile's Prop.
    /// </summary>
    [Fact]
    public void Job11_HeartsFollowHealth()
    {
        var play = new Play(null, L("a", true, new[] { "#####", "#@T+#", "#####" }, "",
            "<FireTrap X=\"2\" Y=\"1\" mode=\"0\" armed=\"true\" />\n<Potion X=\"3\" Y=\"1\" />")).Start();
        Assert.Contains("HP: full full full", play.Screen);
        Assert.Contains("HP: full full empty", play.Do("right"));
        Assert.Contains("HP: full full full", play.Do("right"));
        Assert.Empty(Find<Potion>());
        Assert.DoesNotContain(Game.props, p => p is Potion);
        Assert.Null(((Walkable)Game.Map.GetTileAt(3, 1)).Prop);
    }

    /// <summary>
    /// Three-row maps with the hero at (1,1) and a pit or stair at (2,1). Stair places a downward
    /// Stair prop on that cell.
    /// </summary>
    static readonly string[] PitNext = { "####", "#@~#", "####" };
    static readonly string[] StairNext = { "####", "#@>#", "####" };
    const string Stair = "<Stair X=\"2\" Y=\"1\" GoingDown=\"true\" />";

    /// <summary>
    /// Only the first level is a checkpoint, so dying by the pit in the second restarts at level 0
    /// with 3 health and full hearts. Later runs die the same way, checking that Menu returns to
    /// the main scene and that Exit quits.
    /// </summary>
    [Fact]
    public void Job12_GameOverRestartsFromTheCheckpointAtFullHealth()
    {
        var levels = new[] { L("first", true, StairNext, "", Stair), L("second", false, PitNext) };
        var play = new Play(null, levels).Start();
        play.Do("right", "click Tap", "right");
        Assert.Contains("\"Game over\"", play.Screen);
        play.Do("click Restart");
        Assert.Contains("\"first\"", play.Screen);
        Assert.Equal((0, 3), (Game.CurrentLevel, Hero.health.Current));
        Assert.Contains("HP: full full full", play.Screen);
        play.Do("click Tap", "right", "click Tap", "right", "click Menu");
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        play.Do("click Play", "click Tap", "right", "click Tap", "right", "click Exit");
        Assert.True(play.Host.Quit);
    }

    /// <summary>
    /// With the default levels the hero starts at x 2. While paused, a step right is ignored; after
    /// Resume it takes him to 4. Restart level returns him to the start, so one step gives 3 again.
    /// After Main menu and Play, two presses of Escape end with Host.Quit set.
    /// </summary>
    [Fact]
    public void Job13_EscapePausesResumesRestartsAndQuits()
    {
        var play = new Play().Start();
        play.Do("right", "esc");
        Assert.Contains("\"Pause\"", play.Screen);
        play.Do("right");
        Assert.Equal(3, Hero.X);
        play.Do("click Resume", "right");
        Assert.Equal(4, Hero.X);
        play.Do("esc", "click Restart level");
        Assert.Contains("Tap to start...", play.Screen);
        play.Do("click Tap", "right");
        Assert.Equal(3, Hero.X);
        play.Do("esc", "click Main menu");
        Assert.Equal("main", SceneManager.GetActiveScene().name);
        play.Do("click Play", "click Tap", "esc", "esc");
        Assert.True(play.Host.Quit);
    }

    /// <summary>
    /// Stepping on the Toilet moves to the second level and writes level=1 to the prefs file. The
    /// stair of the last level shows The end, whose Restart goes to the main menu. A new Play built
    /// from the saved text can press level 2 in the picker straight away.
    /// </summary>
    [Fact]
    public void Job14_ProgressIsSavedAndTheLastLevelEnds()
    {
        var levels = new[] { L("first", true, new[] { "####", "#@W#", "####" }, "", "<Toilet X=\"2\" Y=\"1\" GoingDown=\"false\" />"),
            L("second", true, StairNext, "", Stair) };
        var play = new Play(null, levels).Start();
        play.Do("right");
        Assert.Contains("\"second\"", play.Screen);
        Assert.Contains("level=1", File.ReadAllText(play.Prefs));
        play.Do("click Tap", "right");
        Assert.Contains("\"The end\"", play.Screen);
        play.Do("click Restart");
        Assert.Equal("main", SceneManager.GetActiveScene().name);

        var again = new Play(File.ReadAllText(play.Prefs), levels);
        Assert.Contains("[2]\n", again.Do("click Levels"));
        again.Do("click 2", "click Tap", "right", "click Exit");
        Assert.True(again.Host.Quit);
    }

    /// <summary>
    /// Six steps take the hero from x 1 to 7, and the camera follows to 7. While he lunges at the
    /// barrel at x 8, his transform leaves 7 but the camera stays there. A hero placed at (6.53,
    /// 1.01) is drawn at (6.5, 1), while his transform keeps 6.53, so snapping changes only what is
    /// drawn.
    /// </summary>
    [Fact]
    public void Job15_CameraFollowsHoldsDuringALungeAndPixelSnapSnaps()
    {
        var play = new Play(null, L("a", true, new[] { "##########", "#@......B#", "##########" }, "",
            "<Barrel X=\"8\" Y=\"1\" damaged=\"false\" />")).Start();
        Transform cam = Camera.main.transform;
        play.Do("right", "right", "right", "right", "right", "right");
        Assert.Equal(7f, cam.position.x, 2);
        // The key is held for the next frame only, so this gives a single bump into the barrel.
        Input.Press(KeyCode.RightArrow);
        play.Host.RunFor(0.1f);
        Assert.NotEqual(7f, Hero.transform.position.x, 2);
        Assert.Equal(7f, cam.position.x, 2);

        play.Host.RunFor(1f);
        Hero.transform.position = new Vector3(6.53f, 1.01f, 0);
        Drawn drawn = Engine.Render().Single(d => d.renderer.gameObject == Hero.gameObject);
        Assert.Equal(6.5f, drawn.position.x, 4);
        Assert.Equal(1f, drawn.position.y, 4);
        Assert.Equal(6.53f, Hero.transform.position.x, 4);
    }
}
