using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, as Unity scripts do: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started as the host starts it, driven by the host's typed commands. Levels of a test's
/// own replace revenge's while it runs.
/// </summary>
public class Play : IDisposable
{
    static readonly string[] revengeMaps;
    static Play() => revengeMaps = revenge.maps;
    public Scene scene;
    readonly StringWriter output = new StringWriter(), log = new StringWriter();
    readonly Commands commands;

    public Play(string prefsFile = null, params string[] levels)
    {
        revenge.maps = levels.Length > 0 ? levels : revengeMaps;
        Console.SetOut(output);
        Console.SetError(log);
        PlayerPrefs.UseFile(prefsFile);
        scene = Scene.Build();
        commands = new Commands(scene, output);
    }

    /// <summary>
    /// Runs the commands, one a line, and returns what they printed.
    /// </summary>
    public string Do(string lines)
    {
        output.GetStringBuilder().Clear();
        foreach (var line in lines.Split('\n')) commands.Execute(line);
        return output.ToString();
    }

    public string Screen => commands.Screen();

    // The map's rows as show draws them
    public string[] Rows => Screen.Split('\n').Where(l => l.StartsWith("|")).Select(l => l.Substring(1, 28)).ToArray();

    /// <summary>
    /// A level from its top rows; each is padded to 28 with spaces, and solid fills the rows below.
    /// </summary>
    public static string Level(params string[] rows) =>
        string.Concat(Enumerable.Range(0, 16).Select(y => y < rows.Length ? rows[y].PadRight(28) : new string('@', 28)));

    /// <summary>
    /// A script's exception, which the engine logs and goes on from, fails the test.
    /// </summary>
    public void Dispose()
    {
        revenge.maps = revengeMaps;
        PlayerPrefs.UseFile(null);
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
