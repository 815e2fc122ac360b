using System.IO;
using BepInEx;
using UnityEngine;
using Xunit;

public class LocTabelTests
{
    [Fact]
    public void TextAssetReturnsTheFileNamedAfterIt()
    {
        string intro = File.ReadAllText(Path.Combine(Paths.PluginPath, "sellenor", "Intro.txt"));

        Assert.Equal(intro, World.Game.TextAssets[0].text);
        Assert.Equal(File.ReadAllText(Path.Combine(Paths.PluginPath, "sellenor", "Subtitles.srt")), World.Game.TextAssets[1].text);
        Assert.Equal("Patch notes.", World.Game.TextAssets[2].text);
        Assert.Equal(intro, new TextAsset("Welcome.") { name = "Intro.txt" }.text);
        Assert.Contains("تعداد 2 فایل ترجمه آماده تزریق است.", World.Log);
    }

    [Fact]
    public void OnlySellenorTxtCsvAndSrtFilesLoad()
    {
        string output = World.RunGame(plugins =>
        {
            File.WriteAllText(Path.Combine(plugins, "sellenor", "Notes.json"), "یادداشت");
            File.WriteAllText(Path.Combine(plugins, "sellenor", "Credits.csv"), "سازندگان");
            File.WriteAllText(Path.Combine(plugins, "sellenor", "Menu.sellenor"), "منو");
        });

        Assert.Contains("TextAsset Notes: Patch notes.", output);
        Assert.Contains("تعداد 4 فایل ترجمه آماده تزریق است.", output);
    }

    [Fact]
    public void MissingFolderIsCreatedAndChangesNoAsset()
    {
        string output = World.RunGame(
            plugins => Directory.Delete(Path.Combine(plugins, "sellenor"), true),
            plugins => Assert.True(Directory.Exists(Path.Combine(plugins, "sellenor"))));

        Assert.Contains("[Warning:sellenor Localization Tabel Text replacer]", output);
        Assert.Contains("TextAsset Intro: Welcome to the game.", output);
    }
}
