/*
 * Each theory runs one rule over several cases and compares the board text, the tiles, the
 * player's position or the console output. These rules cover boxes pushed onto each kind of tile,
 * doors that block by axis, archer ranges past doors and swipe thresholds. They also cover
 * progress that is never lowered and singletons that refuse a second registration. The maps come
 * from Game.Map, so each case builds a fresh custom level.
 */
using System;
using System.Linq;
using Tiles;
using UnityEngine;
using Xunit;
using static Game;
using Object = UnityEngine.Object;

/// <summary>
/// The rules, branches and error paths the jobs rest on.
/// </summary>
public class RuleTests
{
    [Theory]
    [InlineData('.', "#.@B..#", null)]
    [InlineData('O', "#..=.@#", nameof(BoxFloorTile))]
    [InlineData('b', "#.@B..#", nameof(ButtonPressedTile))]
    [InlineData('~', "#.@B..#", nameof(BreakableFloorBrokenTile))]
    [InlineData('%', "#.@B..#", nameof(PitTile))]
    [InlineData('=', "#.@B..#", nameof(BoxFloorTile))]
    [InlineData('p', "#@Bp..#", nameof(ButtonPressedTile))]
    [InlineData('#', "#@B#..#", null)]
    public void APushedBoxMovesFillsPressesCracksOrStaysByWhatIsAhead(char ahead, string row, string floorAfter)
    {
        // The player at x = 1 pushes the box at x = 2 toward the tile under test at (3, 1).
        Map(10, new[] { "#######", $"#@B{ahead}..#", "#######" });
        var output = Output(() => Roll("right"));
        // A plain floor, a button or breakable floor lets the box move one cell, and the player
        // stops behind it at x = 2. A pit swallows the box (=), and the player rolls on to x = 5.
        // A pressed button (p) or a wall leaves both where they were.
        Assert.Equal(row, Row(1));
        Assert.Equal(floorAfter, Statics.CurrentGameMap.GetFloorTile(new Vector3Int(3, 1))?.name);
        // Only an unlinked button (b) logs that it has no target, because the map links nothing.
        Assert.Equal(ahead == 'b', output.Contains("no target for (3, 1, 0)"));
    }

    [Theory]
    [InlineData(true, true, 1, 0, BasicTile.MovementStrategy.MoveNext)]
    [InlineData(true, false, -1, 0, BasicTile.MovementStrategy.StopBefore)]
    [InlineData(true, true, 0, 1, BasicTile.MovementStrategy.StopBefore)]
    [InlineData(false, true, 0, -1, BasicTile.MovementStrategy.MoveNext)]
    [InlineData(false, false, 0, 1, BasicTile.MovementStrategy.StopBefore)]
    [InlineData(false, true, 1, 0, BasicTile.MovementStrategy.StopBefore)]
    public void DoorsBlockAcrossTheirAxisAndAlwaysWhenClosed(bool horizontal, bool open, int x, int y, BasicTile.MovementStrategy expected)
    {
        var door = ScriptableObject.CreateInstance<DoorTile>();
        door.horizontal = horizontal;
        door.isOpen = open;
        // Cases: horizontal doors pass moves along x only, vertical doors pass moves along y only,
        // and a closed door stops every move.
        Assert.Equal(expected, door.GetMovementStrategy(Vector3Int.zero, new Vector3Int(x, y)));
    }

    [Theory]
    [InlineData('-', 0)]
    [InlineData('_', 3)]
    public void AnArchersRangeStopsAtAClosedDoorButNotAtAnOpenOne(char door, int hints)
    {
        Map(10, new[] { "#####", "#.v.#", $"#.{door}.#", "#...#", "#@..#", "#####" });
        // One frame lets the archer at (2, 4) draw its range down the column.
        Engine.Frame();
        // A closed door at (2, 3) hides every mark. An open one lets marks reach (2, 3), (2, 2)
        // and (2, 1), which makes 3.
        Assert.Equal(hints, Board.Count(c => c == '!'));
    }

    [Theory]
    [InlineData(40, 0, 2, 2)]
    [InlineData(40, 60, 2, 3)]
    [InlineData(60, 60, 2, 3)]
    [InlineData(-60, -50, 1, 2)]
    public void SwipesNeedFiftyPixelsOnAnAxisAndTiesGoVertical(float dx, float dy, int x, int y)
    {
        Map(10, new[] { "#####", "#...#", "#.@.#", "#...#", "#####" });
        Program.Swipe(dx, dy);
        Engine.Run(1);
        // From (2, 2): 40 pixels move nothing. 60 up gives (2, 3), and a 60/60 tie also goes up.
        // For (-60, -50), the larger x wins, so the roll goes left to (1, 2).
        Assert.Equal(new Vector3Int(x, y), Player);
    }

    [Fact]
    public void ProgressIsNeverLoweredAndTheLastSceneOfTheBuildReturnsToTheMenu()
    {
        PlayerPrefs.SetInt("progress", 6);
        Load("Level1");
        Roll("right", "left");
        Engine.Run(1.5f);
        Assert.Equal("Level2", Scene);
        // Winning Level1 would give 4, but the stored 6 stays.
        Assert.Equal(6, PlayerPrefs.GetInt("progress"));
        Map(5, new[] { "#####", "#@.G#", "#####" });
        Roll("right");
        Engine.Run(1.5f);
        // Custom is the last scene of the build, so winning it goes to MainMenu and leaves
        // progress at 6.
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(6, PlayerPrefs.GetInt("progress"));
    }

    [Theory]
    [InlineData(typeof(MapController), "Multiple game map!")]
    [InlineData(typeof(PlayerController), "Multiple players!")]
    [InlineData(typeof(HUDController), "Multiple HUD controllers!")]
    [InlineData(typeof(LevelSettings), "Multiple level settings!")]
    [InlineData(typeof(TextController), "Multiple text controllers!")]
    [InlineData(typeof(GameAudio), "Multiple game audio!")]
    public void ASecondRegistrationIsRefusedAndRemovesItself(Type type, string error)
    {
        Load("Bonus1");
        var settings = Statics.CurrentLevelSettings;
        var duplicate = new GameObject("Duplicate");
        // Adding the component prints the refusal error.
        Assert.Contains(error, Output(() => duplicate.AddComponent(type)));
        // The duplicate's removal takes effect only after a frame.
        Engine.Frame();
        Assert.False(duplicate);
        // The first registration stays in place.
        Assert.Same(settings, Statics.CurrentLevelSettings);
    }
}
