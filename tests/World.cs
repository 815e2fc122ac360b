using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The plugins are loaded once per test process, as the example loads them: a second PatchAll would
// stack every patch again.
public static class World
{
    public static readonly Game Game;
    public static readonly string Log;

    static World()
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Game = Game.Start();
        }
        finally
        {
            Console.SetOut(console);
        }
        Log = log.ToString();
    }

    // Runs the example game in a process of its own, from a copy of this folder whose plugins
    // folder changePlugins has altered first, hands that folder to checkPlugins after the run,
    // and returns what the game prints.
    public static string RunGame(Action<string> changePlugins, Action<string> checkPlugins = null)
    {
        string game = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(game, Path.GetRelativePath(AppContext.BaseDirectory, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string plugins = Path.Combine(game, "BepInEx", "plugins");
        changePlugins(plugins);
        var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(game, "example.dll") }) { RedirectStandardOutput = true };
        using Process process = Process.Start(start);
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        checkPlugins?.Invoke(plugins);
        Directory.Delete(game, true);
        return output;
    }
}

// The plugins' types bind only once the chainloader has loaded them, so a test class that names
// them starts the world before its tests run.
public abstract class WorldTests
{
    protected WorldTests()
    {
        Assert.NotNull(World.Game);
    }
}
