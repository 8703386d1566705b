using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the host's scenes as the player does: each launch is a fresh scene, started and run for
/// one frame, over a data folder that a test may keep across launches.
/// </summary>
public static class Game
{
    public static string NewDataFolder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fluid-tests", Guid.NewGuid().ToString("N"))).FullName;
    }

    /// <summary>
    /// A new process would start with the project's static state empty; the tests share one.
    /// </summary>
    public static void Launch(string scene = "Main", string dataFolder = null, Action setUp = null)
    {
        Player.DataPath = dataFolder ?? NewDataFolder();
        Player.ScreenWidth = 600;
        Player.ScreenHeight = 800;
        Player.MaxTextureSize = 4096;
        Player.SupportsARGB32 = true;
        GlobalFlags.ProVersionFluidSelected = false;
        GlobalFlags.ProVersionColorSelected = false;
        typeof(TrialVersionService).GetProperty("TrialVersionStartDate").SetValue(null, null);
        if (setUp != null)
        {
            setUp();
        }
        Scenes.Load(scene);
        Player.RunFrame();
    }

    /// <summary>
    /// Runs the host program in this process with these options and no typed input.
    /// </summary>
    public static int Host(params string[] args)
    {
        var input = Console.In;
        Console.SetIn(new StringReader(""));
        try
        {
            return Program.Main(args);
        }
        finally
        {
            Console.SetIn(input);
        }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Player.RunFrame();
        }
    }

    public static void Click(string path)
    {
        Program.Click(path);
    }

    public static T Get<T>(string path)
    {
        return Program.FindPath(path).GetComponent<T>();
    }

    /// <summary>
    /// The frame's passes by shader, without the "Fluid/" prefix.
    /// </summary>
    public static string[] PassNames()
    {
        return Player.Passes.Select(p => p.Shader.Substring("Fluid/".Length)).ToArray();
    }

    public static BlitPass[] Passes(string shader)
    {
        return Player.Passes.Where(p => p.Shader == "Fluid/" + shader).ToArray();
    }

    public static bool DialogShown(string name)
    {
        int slides;
        GameObject.Find(name).GetComponent<Animator>().Triggers.TryGetValue("slide", out slides);
        return slides % 2 == 1;
    }

    public static bool ProBadgeShown(string path)
    {
        return Get<Image>(path + "/ProVersionIcon").enabled;
    }

    /// <summary>
    /// Presses at a screen point and drags by a step for a few frames.
    /// </summary>
    public static void Drag(float x, float y, float dx, float dy)
    {
        Player.MousePosition = new Vector3(x, y, 0);
        Player.MouseButton = true;
        Frames(2);
        Player.MousePosition = new Vector3(x + dx, y + dy, 0);
        Player.RunFrame();
    }

    public static string CaptureLog(Action action)
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
