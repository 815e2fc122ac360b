using System.Linq;
using BepInEx;
using HarmonyLib;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The plugins are loaded once per test process, as the example loads them: a second PatchAll would
// stack every patch again.
public static class World
{
    public static readonly Game Game = Game.Start();
}

public class StartTests
{
    [Fact]
    public void ChainloaderRunsEveryPluginAndEachAppliesAllItsPatches()
    {
        Assert.NotNull(World.Game);

        Assert.Equal(4, Resources.FindObjectsOfTypeAll<BaseUnityPlugin>().Length);
        var patchesByOwner = Harmony.GetAllPatchedMethods()
            .SelectMany(method => Harmony.GetPatchInfo(method).Owners)
            .GroupBy(owner => owner)
            .ToDictionary(group => group.Key, group => group.Count());
        Assert.Equal(1, patchesByOwner["ir.sellenor.loctabel.text"]);
        Assert.Equal(2, patchesByOwner["ir.sellenor.linefixer"]);
        Assert.Equal(5, patchesByOwner["ir.sellenor.localization"]);
        Assert.Equal(4, patchesByOwner["ir.sellenor.font"]);
    }
}
