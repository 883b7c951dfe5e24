// The start: plays the engine's part for the game's scripts. It reads commands, turns them into touches and clicks, runs frames and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Singletons;
using Tiles;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        var quit = false;
        Application.quitting += () => quit = true;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Run(3);
        Console.Write(Screen());
        for (var line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !Command(words)) continue;
            if (quit) break;
            Engine.Run(3);
            Console.Write(Screen());
        }
    }

    /// <summary>
    /// A swipe, a click, a slider value or a wait; false for a command it does not know.
    /// </summary>
    public static bool Command(string[] words)
    {
        var hasNumber = float.TryParse(words.Last(), NumberStyles.Float, CultureInfo.InvariantCulture, out var number);
        switch (words[0])
        {
            case "up":
                Swipe(0, 100);
                return true;
            case "down":
                Swipe(0, -100);
                return true;
            case "left":
                Swipe(-100, 0);
                return true;
            case "right":
                Swipe(100, 0);
                return true;
            case "click" when words.Length == 2:
                Click(words[1]);
                return true;
            case "slide" when words.Length == 3 && hasNumber:
                var slider = Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.name == words[1]);
                if (slider == null) Console.WriteLine($"no slider {words[1]}");
                else slider.value = number;
                return true;
            case "wait" when words.Length == 2 && hasNumber:
                Engine.Run(number);
                return true;
        }
        Console.WriteLine($"unknown command: {string.Join(' ', words)}");
        return false;
    }

    /// <summary>
    /// A touch that begins and, a frame later, ends that many pixels away.
    /// </summary>
    public static void Swipe(float dx, float dy)
    {
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(500, 500) } };
        Engine.Frame();
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(500 + dx, 500 + dy) } };
        Engine.Frame();
    }

    public static void Click(string name)
    {
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        if (button == null) Console.WriteLine($"no button {name}");
        else if (!button.interactable) Console.WriteLine($"{name} is locked");
        else button.onClick.Invoke();
    }

    public static string Screen()
    {
        var screen = new StringBuilder($"== {SceneManager.GetActiveScene().name} ==\n");
        if (GameplayStatics.Instance.CurrentGameMap != null) screen.Append(Board());
        foreach (var text in Object.FindObjectsOfType<Graphic>().Where(g => !(g is Image)))
            screen.AppendLine($"{text.name}: {(text as Text)?.text ?? ((TextMeshProUGUI)text).text}");
        foreach (var image in Object.FindObjectsOfType<Image>())
            screen.AppendLine($"{image.name}: {(image.sprite ? image.sprite.name : "none")} {image.color.a:0.00}");
        foreach (var button in Object.FindObjectsOfType<Button>())
            screen.AppendLine($"[{button.name}]{(button.interactable ? "" : " locked")}");
        foreach (var slider in Object.FindObjectsOfType<Slider>())
            screen.AppendLine($"{slider.name}: {slider.value:0.##}");
        return screen.ToString();
    }

    /// <summary>
    /// Top row first: the player, a danger hint, else the objects tile over the floor tile.
    /// </summary>
    public static string Board()
    {
        var map = GameplayStatics.Instance.CurrentGameMap;
        var player = GameplayStatics.Instance.Player;
        var hints = Object.FindObjectsOfType<SpriteRenderer>()
                          .Where(r => r.sprite && r.sprite.name.StartsWith("danger-hint"))
                          .Select(r => new Vector3Int((int)Math.Floor(r.transform.position.x), (int)Math.Floor(r.transform.position.y)))
                          .ToList();
        var board = new StringBuilder();
        for (var y = Scenes.Height - 1; y >= 0; y--)
        {
            for (var x = 0; x < Scenes.Width; x++)
            {
                var cell = new Vector3Int(x, y);
                board.Append(player && player.Position == cell ? '@'
                             : hints.Contains(cell) ? '!'
                             : Glyph(map.GetObjectsTile(cell)) ?? Glyph(map.GetFloorTile(cell)) ?? '.');
            }
            board.AppendLine();
        }
        return board.ToString();
    }

    private static char? Glyph(BasicTile tile) => tile && Scenes.Glyphs.TryGetValue(tile, out var glyph) ? glyph : (char?)null;
}
