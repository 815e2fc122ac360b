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
}
