using System.Linq;
using TMPro;
using Xunit;

public class LineFixerTests
{
    [Fact]
    public void MultiLineTextIsDrawnBottomLineFirstInBothKinds()
    {
        string[] reversed = { "برای بازی", "سپاس از شما" };

        Assert.Equal(reversed, Game.DrawnLines(World.Game.Texts.OfType<TextMeshPro>().Single()));
        Assert.Equal(reversed, Game.DrawnLines(World.Game.Texts.OfType<TextMeshProUGUI>().Last()));
    }

    [Fact]
    public void SingleLineTextIsLeftAsLaidOut()
    {
        var options = World.Game.Texts.OfType<TextMeshProUGUI>().First();

        Assert.Equal("تنظیمات", options.text);
        Assert.All(options.textInfo.meshInfo[0].mesh.vertices, vertex => Assert.InRange(vertex.y, 0f, 1f));
    }
}
