using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BepInEx;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Loc = sellenor.loc.Plugin;

public class LocTests : WorldTests
{
    [Fact]
    public void TextSetThroughEachSetterIsReplacedByItsPersianEntry()
    {
        var hud = World.Game.Texts.Skip(4).ToArray();

        Assert.Equal("تنظیمات", ((Text)hud[0]).text);
        Assert.Equal("• خروج", ((TextMeshProUGUI)hud[1]).text);
        Assert.Equal("Press any key", ((TextMesh)hud[2]).text);
    }

    [Fact]
    public void TableWithABulletEntryBeforeItsPlainFormLoadsAndKeepsTheFirstEntryForEachKey()
    {
        string output = World.RunGame(plugins =>
        {
            WriteTable(Path.Combine(plugins, "te.sellenor"), "• Quit", "Quit", "Options");
            WriteTable(Path.Combine(plugins, "tf.sellenor"), "• بستن", "خروج", "تنظیمات");
        });

        Assert.DoesNotContain("[Error", output);
        Assert.Contains("Menu/TextMesh: \"خروج\"", output);
        Assert.Contains("Hud/TextMeshProUGUI: \"• بستن\"", output);
    }

    static void WriteTable(string file, params string[] entries)
    {
        using Aes aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes("PLACEHOLDER_KEY_0000000000000000");
        byte[] table = aes.EncryptEcb(Encoding.UTF8.GetBytes(string.Join("ءءءءء", entries)), PaddingMode.PKCS7);
        File.WriteAllText(file, Convert.ToBase64String(table));
    }

    [Fact]
    public void SceneTextIsTranslatedWhenItsComponentIsEnabled()
    {
        var menu = World.Game.Texts.Take(4).ToArray();

        Assert.Equal("شروع بازی", ((Text)menu[0]).text);
        Assert.Equal("تنظیمات", ((TextMeshProUGUI)menu[1]).text);
        Assert.Equal("سپاس از شما\nبرای بازی", ((TextMeshPro)menu[2]).text);
        Assert.Equal("خروج", ((TextMesh)menu[3]).text);
    }

    [Fact]
    public void FormatStringThatIsAnEntryIsTranslatedInBothForms()
    {
        Assert.Equal("مرحله 3", World.Game.LevelText);
        Assert.Equal("مرحله 4", World.Game.LevelArrayText);
    }

    [Fact]
    public void ProcessTextIgnoresCaseAndSpaceOnAHitAndReturnsAnythingElseAsGiven()
    {
        Assert.Equal("شروع بازی", Loc.ProcessText("\tstart GAME  "));
        Assert.Equal("  Press any key ", Loc.ProcessText("  Press any key "));
        Assert.Null(Loc.ProcessText(null));
        Assert.Equal("", Loc.ProcessText(""));
    }

    [Fact]
    public void LogTxtAppendsEachTextAndABlankLineBesideThePlugin()
    {
        string logFile = Path.Combine(Paths.PluginPath, "log.txt");
        File.Delete(logFile);

        Loc.Log_txt("first");
        Loc.Log_txt("second");

        string newLine = Environment.NewLine;
        Assert.Equal("first" + newLine + newLine + "second" + newLine + newLine, File.ReadAllText(logFile));
        File.Delete(logFile);
    }
}
