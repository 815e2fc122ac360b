// The example game: it does the game's part and no more. It builds its scene as the engine has it,
// runs BepInEx's chainloader over BepInEx/plugins, plays, and prints what each text ends up as.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BepInEx.Bootstrap;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game
{
    public readonly TMP_FontAsset GameFont = TMP_FontAsset.CreateFontAsset(new UnityEngine.Font("LiberationSans"));
    public readonly TextAsset[] TextAssets =
    {
        new TextAsset("Welcome to the game.") { name = "Intro" },
        new TextAsset("1\n00:00:01,000 --> 00:00:03,000\nHello, hero!") { name = "Subtitles" },
        new TextAsset("Patch notes.") { name = "Notes" }
    };
    public readonly UnityEngine.Font Arial = new UnityEngine.Font("Arial");
    public readonly GameObject Menu = new GameObject("Menu");
    public readonly GameObject Hud = new GameObject("Hud");
    public readonly List<Component> Texts = new List<Component>();
    public string LevelText;
    public string LevelArrayText;

    // The scene as a saved scene holds it, before BepInEx starts.
    public Game()
    {
        GameFont.name = "LiberationSans SDF";
        GameFont.fallbackFontAssetTable.Add(TMP_FontAsset.CreateFontAsset(new UnityEngine.Font("NotoSans")));
        new TMP_Settings();
        TMP_Settings.fallbackFontAssets.Add(GameFont);

        Menu.SetActive(false);
        var start = Menu.AddComponent<Text>();
        start.text = "Start Game";
        start.font = Arial;
        var options = Menu.AddComponent<TextMeshProUGUI>();
        options.text = "Options";
        options.font = GameFont;
        var thanks = Menu.AddComponent<TextMeshPro>();
        thanks.text = "Thanks for playing";
        thanks.font = GameFont;
        var quit = Menu.AddComponent<TextMesh>();
        quit.text = "Quit";
        quit.font = Arial;
        Texts.AddRange(new Component[] { start, options, thanks, quit });
    }

    public static void Main()
    {
        Start().Show();
    }

    // The game starts: its scene is loaded, BepInEx runs the plugins, then the game plays.
    public static Game Start()
    {
        var game = new Game();
        Chainloader.Start();
        game.Play();
        return game;
    }

    public void Play()
    {
        Menu.SetActive(true);
        SceneManager.LoadScene("Menu");

        var options = Hud.AddComponent<Text>();
        options.text = "  OPTIONS ";
        var quit = Hud.AddComponent<TextMeshProUGUI>();
        quit.text = "• Quit";
        var hint = Hud.AddComponent<TextMesh>();
        hint.text = "Press any key";
        hint.font = Arial;
        LevelText = string.Format("Level {0}", 3);
        LevelArrayText = string.Format("Level {0}", new object[] { 4 });

        var thanks = Hud.AddComponent<TextMeshProUGUI>();
        thanks.font = GameFont;
        thanks.text = "Thanks for playing";
        Texts.AddRange(new Component[] { options, quit, hint, thanks });

        foreach (var text in Texts.OfType<TMP_Text>())
        {
            text.ForceMeshUpdate();
        }
    }

    // The lines of a TMP text from top to bottom, as its mesh draws them.
    public static string[] DrawnLines(TMP_Text text)
    {
        TMP_TextInfo info = text.textInfo;
        Vector3[] vertices = info.meshInfo[0].mesh.vertices;
        return text.text.Split('\n')
            .Select((line, i) => new
            {
                line,
                y = info.characterInfo.Where(c => c.lineNumber == i && c.isVisible).Select(c => vertices[c.vertexIndex].y).DefaultIfEmpty(-i).First()
            })
            .OrderByDescending(l => l.y)
            .Select(l => l.line)
            .ToArray();
    }

    private void Show()
    {
        foreach (var asset in TextAssets)
        {
            Console.WriteLine($"TextAsset {asset.name}: {asset.text.Trim().Replace("\n", " / ")}");
        }
        Console.WriteLine($"string.Format: {LevelText}; object[] form: {LevelArrayText}");
        foreach (var component in Texts)
        {
            string label = component.gameObject.name + "/" + component.GetType().Name;
            if (component is TMP_Text tmp)
            {
                Console.WriteLine($"{label}: \"{tmp.text.Replace("\n", " / ")}\" on {tmp.font?.name}, drawn: {string.Join(" / ", DrawnLines(tmp))}");
            }
            else if (component is Text text)
            {
                Console.WriteLine($"{label}: \"{text.text}\" on {Path.GetFileName(text.font?.name)}");
            }
            else if (component is TextMesh mesh)
            {
                Console.WriteLine($"{label}: \"{mesh.text}\" on {Path.GetFileName(mesh.font?.name)}");
            }
        }
        Console.WriteLine("Game font's fallbacks: " + string.Join(", ", GameFont.fallbackFontAssetTable.Select(f => f.name)));
        Console.WriteLine("Global fallbacks: " + string.Join(", ", TMP_Settings.fallbackFontAssets.Select(f => f.name)));
    }
}
