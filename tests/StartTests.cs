/*
 * Feeds Host.Main a scripted console input together with the level name, and captures what it
 * prints. Checks that an unknown command and a bad key each report an error, that "state" prints
 * the scene and entity lines, and that "quit" ends the run before the final "state".
 */
using System;
using System.IO;
using Xunit;

/// <summary>The start builds a scene, runs frames on typed commands and prints the screen.</summary>
public class StartTests
{
    [Fact]
    public void StartRunsTypedCommandsAndPrintsTheScreen()
    {
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetIn(new StringReader("hold W 30\njump\nhold Nothing\nstate\nquit\nstate\n"));
        Console.SetOut(output);
        try { Host.Main(new[] { Scenes.Level1 }); }
        finally { Console.SetOut(stdout); }

        var screen = output.ToString();
        Assert.Contains("unknown command: jump", screen);
        Assert.Contains("error:", screen);
        Assert.Matches(@"\nPlayer \(0\.00, 1\.00, [12]\.\d\d\)", screen);
        Assert.Contains("BulbHead (0.00, 1.00, 14.00) sprite=bulbhead anim=idle 0", screen);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "scene=level1 timeScale=1 cursor=Locked visible=True health=100 water=10 keys=\\[\\] augments=\\[\\]"));
    }
}
