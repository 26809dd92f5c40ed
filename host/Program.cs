using System;
using System.IO;
using System.Globalization;
using UnityEngine;

// The start: plays the engine's part. Sets the app's folders, registers the scene builders,
// loads the first scene and runs frames until Application.Quit or the frame count.
// Usage: Host [--frames N] [--step seconds] [--data <Assets dir>] [--save <dir>]
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = 600;
        float step = 1f / 30f;
        string data = null;
        string save = Path.GetFullPath("save");
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--frames": frames = int.Parse(args[++i]); break;
                case "--step": step = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                case "--data": data = Path.GetFullPath(args[++i]); break;
                case "--save": save = Path.GetFullPath(args[++i]); break;
                default:
                    Console.Error.WriteLine("Usage: Host [--frames N] [--step seconds] [--data <Assets dir>] [--save <dir>]");
                    return 2;
            }
        }

        EngineHost.Reset();
        EngineHost.DataPath = data ?? SceneBuilders.FindAssets();
        EngineHost.PersistentDataPath = save;
        EngineHost.TemporaryCachePath = Path.Combine(save, "cache");
        Directory.CreateDirectory(EngineHost.TemporaryCachePath);
        Console.WriteLine("[host] data " + EngineHost.DataPath + ", save " + save);

        SceneBuilders.SceneBuilt += name => Console.WriteLine("[host] frame " + EngineHost.FrameCount + ": scene " + name);
        SceneBuilders.RegisterAll();
        EngineHost.LoadScene(SceneBuilders.FirstScene);
        while (EngineHost.FrameCount < frames && !EngineHost.QuitRequested)
        {
            EngineHost.Frame(step);
        }
        if (FrontendManager.TryInstance() != null)
        {
            Console.WriteLine("[host] frontend panel: " + FrontendManager.TryInstance().CurrentMenu);
        }
        // Only a quit of the game's own sends OnApplicationQuit; reaching the frame count cuts the
        // run off, as a killed process is.
        if (EngineHost.QuitRequested)
        {
            Console.WriteLine("[host] frame " + EngineHost.FrameCount + ": Application.Quit, sending OnApplicationQuit");
            EngineHost.SendApplicationQuit();
        }
        else
        {
            Console.WriteLine("[host] frame " + EngineHost.FrameCount + ": frame count reached");
        }
        Console.WriteLine("[host] done, " + EngineHost.Exceptions.Count + " exception(s)");
        return EngineHost.Exceptions.Count == 0 ? 0 : 1;
    }
}
