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
}
