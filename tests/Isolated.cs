using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's static events outlive a scene, so each test runs again in a fresh copy of the game,
/// the engine stand-in, the start and this assembly, loaded in a context of its own.
/// </summary>
public static class Isolated
{
    public static bool Inside;

    /// <summary>In the outer run, runs the named test method of this test object in a fresh
    /// context and returns true; inside that context it returns false.</summary>
    public static bool Rerun(object test, [System.Runtime.CompilerServices.CallerMemberName] string method = null)
    {
        if (Inside) return false;
        Run(test.GetType(), method);
        return true;
    }

    public static void Run(Type type, string method, params object[] args)
    {
        var context = new Context();
        var output = Console.Out;
        try
        {
            var assembly = context.LoadFromAssemblyPath(type.Assembly.Location);
            assembly.GetType(typeof(Isolated).FullName).GetField(nameof(Inside)).SetValue(null, true);
            var copy = assembly.GetType(type.FullName);
            var m = copy.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            m.Invoke(m.IsStatic ? null : Activator.CreateInstance(copy), args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            Console.SetOut(output);
            context.Unload();
        }
    }

    private class Context : AssemblyLoadContext
    {
        public Context() : base(isCollectible: true) { }

        protected override Assembly Load(AssemblyName name)
            => name.Name is "Game" or "Stubs" or "Example" or "Tests"
                ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
                : null;
    }
}

/// <summary>The start's scene and play script, with what they print kept for the test.</summary>
public class Play
{
    public readonly GameScene Scene;
    public readonly PlayScript Script;
    private readonly StringWriter m_output = new StringWriter();

    public Play(string prefsFile = null)
    {
        PlayerPrefs.FilePath = prefsFile ?? Path.GetTempFileName();
        Console.SetOut(m_output);
        Scene = SceneBuilder.Build();
        Script = new PlayScript(Scene);
    }

    /// <summary>Runs play script lines and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        int start = m_output.GetStringBuilder().Length;
        foreach (var line in lines) Script.Execute(line);
        return m_output.ToString().Substring(start);
    }

    public string Printed => m_output.ToString();

    /// <summary>A new prefs file holding the given "key\tvalue" lines.</summary>
    public static string Prefs(params string[] lines)
    {
        var prefs = Path.GetTempFileName();
        File.WriteAllLines(prefs, lines);
        return prefs;
    }

    public Car Car => Scene.Spawner.CurrentCar;

    /// <summary>A stroke from the vehicle forward: one touch, then drags of 60 px.</summary>
    public string[] Stroke(int drags, float x = 540, float y = 900)
    {
        var lines = new string[drags + 2];
        lines[0] = $"touch {x} {y}";
        for (int i = 1; i <= drags; i++) lines[i] = $"drag {x + i * 60} {y}";
        lines[drags + 1] = "release";
        return lines;
    }
}
