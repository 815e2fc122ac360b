using System.IO;
using System.Linq;
using aldaVo;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FontTests : WorldTests
{
    [Fact]
    public void EveryTextGetsTheCustomFontWhichIsTheOnlyFallback()
    {
        var plugin = Plugin_font.Instance;
        var menu = World.Game.Texts.Take(4).ToArray();
        var laterMesh = new GameObject("Next").AddComponent<TextMesh>();
        laterMesh.font = World.Game.Arial;

        SceneManager.LoadScene("Next");

        Assert.Equal("font_Dynamic", plugin.CustomTMPFont.name);
        Assert.Same(plugin.CustomStandardFont, ((Text)menu[0]).font);
        Assert.Same(plugin.CustomTMPFont, ((TMP_Text)menu[1]).font);
        Assert.Same(plugin.CustomTMPFont, ((TMP_Text)menu[2]).font);
        Assert.Same(plugin.CustomStandardFont, ((TextMesh)menu[3]).font);
        Assert.Same(plugin.CustomStandardFont, laterMesh.font);
        Assert.Equal(new[] { plugin.CustomTMPFont }, World.Game.GameFont.fallbackFontAssetTable);
        Assert.Equal(new[] { plugin.CustomTMPFont }, TMP_Settings.fallbackFontAssets);
    }

    [Fact]
    public void TextsEnabledLaterAndLaterFontAssignmentsGetTheCustomFont()
    {
        var plugin = Plugin_font.Instance;
        var later = new GameObject("Later");

        Assert.Same(plugin.CustomStandardFont, later.AddComponent<Text>().font);
        Assert.Same(plugin.CustomTMPFont, later.AddComponent<TextMeshPro>().font);
        Assert.Same(plugin.CustomTMPFont, World.Game.Texts.OfType<TextMeshProUGUI>().Last().font);
    }

    [Fact]
    public void WithoutFullReplacementOnlyFallbackTablesAreRewritten()
    {
        var plugin = Plugin_font.Instance;
        var ownFont = TMP_FontAsset.CreateFontAsset(new Font("Own"));
        ownFont.fallbackFontAssetTable.Add(World.Game.GameFont);
        plugin.IsFullReplacement = false;
        try
        {
            var own = new GameObject("Own");
            var tmp = own.AddComponent<TextMeshProUGUI>();
            tmp.font = ownFont;
            var text = own.AddComponent<Text>();
            text.font = World.Game.Arial;

            plugin.ApplyFontToLoadedAssets();

            Assert.Same(ownFont, tmp.font);
            Assert.Same(World.Game.Arial, text.font);
            Assert.Equal(new[] { plugin.CustomTMPFont }, ownFont.fallbackFontAssetTable);
        }
        finally
        {
            plugin.IsFullReplacement = true;
        }
    }

    [Fact]
    public void SweepLeavesANullFallbackTableAndNeverMakesTheCustomFontItsOwnFallback()
    {
        var plugin = Plugin_font.Instance;
        var bare = TMP_FontAsset.CreateFontAsset(new Font("Bare"));
        bare.fallbackFontAssetTable = null;

        plugin.ApplyFontToLoadedAssets();

        Assert.Null(bare.fallbackFontAssetTable);
        Assert.Empty(plugin.CustomTMPFont.fallbackFontAssetTable);
    }

    [Fact]
    public void MissingFontIsLoggedAndChangesNothing()
    {
        string output = World.RunGame(plugins => File.Delete(Path.Combine(plugins, "font.sellenor")));

        Assert.Contains("[Error  :sellenor fontmp] Font file not found at path:", output);
        Assert.Contains("Menu/Text: \"شروع بازی\" on Arial", output);
        Assert.Contains("Menu/TextMeshProUGUI: \"تنظیمات\" on LiberationSans SDF", output);
        Assert.Contains("Game font's fallbacks: NotoSans", output);
        Assert.Contains("Global fallbacks: LiberationSans SDF", output);
    }
}
