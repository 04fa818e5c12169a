// The start: builds the game's scene and plays the script named on the command line, else the
// one on standard input. Progress is kept in game.prefs in the working folder, or in the file
// that --prefs names.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs") PlayerPrefs.FilePath = args[++i];
            else script = args[i];
        }
        var scene = SceneBuilder.Build();
        using var input = script == null ? Console.In : new StreamReader(script);
        new PlayScript(scene).Run(input);
    }
}
