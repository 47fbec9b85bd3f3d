// The start: builds the scene, then reads commands from standard input, one a line, until it
// ends. PlayerPrefs live in playerprefs.txt in the working folder, or in the file the first
// argument names.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        PlayerPrefs.UseFile(args.Length > 0 ? args[0] : "playerprefs.txt");
        var commands = new Commands(Scene.Build(), Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null)
            commands.Execute(line);
    }
}
