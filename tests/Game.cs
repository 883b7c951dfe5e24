/*
 * Drives the example's scenes from tests through simulated engine time. The static constructor
 * registers the scenes and a "Custom" build entry, which builds a level from the _moves and _rows
 * that Map stores just before loading it, then runs the optional extra step. Load, Roll and Click
 * each advance the engine after acting, so the result can be checked at once. Output captures
 * console text, where sounds show up as "♪" lines. Tests run one at a time because they share
 * these fields, the console and the singletons.
 */
using System;
using System.IO;
using System.Linq;
using Singletons;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes as a player would: loads, swipes, clicks and frames.
/// </summary>
public static class Game
{
    private static string[] _rows;
    private static int _moves;
    private static Action _extra;

    static Game()
    {
        Scenes.Register();
        SceneManager.AddToBuild("Assets/Scenes/Custom.unity", () =>
        {
            Scenes.Level("Custom", _moves, _rows);
            _extra?.Invoke();
        });
    }

    public static GameplayStatics Statics => GameplayStatics.Instance;
    public static Vector3Int Player => Statics.Player.Position;
    public static int Moves => Statics.CurrentLevelSettings.remainingMoves;
    public static string Scene => SceneManager.GetActiveScene().name;
    public static string Board => Program.Board();

    public static void Load(string scene, bool tutorial = false)
    {
        Statics.ShouldShowTutorial = tutorial;
        SceneManager.LoadScene(scene);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// A level of the given rows, top row first, as the last scene of the build list.
    /// </summary>
    public static void Map(int moves, string[] rows, Action extra = null)
    {
        (_moves, _rows, _extra) = (moves, rows, extra);
        Load("Custom");
    }

    public static void Roll(params string[] directions)
    {
        foreach (var direction in directions)
        {
            Program.Command(new[] { direction });
            // Each roll gets 1.5 seconds so it ends before the next direction is sent.
            Engine.Run(1.5f);
        }
    }

    public static void Click(string name)
    {
        Program.Click(name);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// The board text lists the top row first, so y counts from the bottom: y = 0 gives the last
    /// line and y = Scenes.Height - 1 the first.
    /// </summary>
    public static string Row(int y) => Board.Split('\n')[Scenes.Height - 1 - y];

    /// <summary>
    /// Gives null when no component has that name, and the first match when several do.
    /// </summary>
    public static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);

    public static string Output(Action act)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            // Restored in finally so a failing action does not leave later tests writing into this
            // buffer.
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
