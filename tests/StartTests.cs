using System.IO;
using System.Linq;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void ChainloaderRunsEveryPluginAndEachAppliesAllItsPatches()
    {
        Assert.NotNull(World.Game);

        Assert.DoesNotContain("[Error", World.Log);
        Assert.Equal(4, Resources.FindObjectsOfTypeAll<BaseUnityPlugin>().Length);
        var patchesByOwner = Harmony.GetAllPatchedMethods()
            .SelectMany(method => Harmony.GetPatchInfo(method).Owners)
            .GroupBy(owner => owner)
            .ToDictionary(group => group.Key, group => group.Count());
        Assert.Equal(1, patchesByOwner["ir.sellenor.loctabel.text"]);
        Assert.Equal(2, patchesByOwner["ir.sellenor.linefixer"]);
        Assert.Equal(8, patchesByOwner["ir.sellenor.localization"]);
        Assert.Equal(4, patchesByOwner["ir.sellenor.font"]);
    }

    [Fact]
    public void PluginWithoutItsTableFailsAloneAndTheOthersLoad()
    {
        string output = World.RunGame(plugins => File.Delete(Path.Combine(plugins, "tf.sellenor")));

        Assert.Contains("[Error  :BepInEx] Error loading [sellenor localization]: System.IO.FileNotFoundException", output);
        Assert.Contains("Menu/Text: \"Start Game\"", output);
        Assert.Contains("[Info   :sellenor Line Fixer]", output);
        Assert.Contains("TextAsset Intro: به دنیای بازی خوش آمدید.", output);
        Assert.Contains("Global fallbacks: font_Dynamic", output);
    }
}
