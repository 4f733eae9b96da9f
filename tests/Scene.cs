using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scene as the example builds it, new for each test, with its progress saved in a new folder.
/// The loader is built once: it keeps its tables in statics and refuses a second instance. Its
/// bundle server is a folder of this run.
/// </summary>
static class Scene
{
    public static readonly string Server = Directory.CreateTempSubdirectory().FullName;

    static Scene()
    {
        Host.BuildLoader("file://" + Server + "/");
    }

    public static string SavePath
    {
        get { return Application.persistentDataPath + "/PlayerLevelData"; }
    }

    public static void New(string persistentDataPath = null)
    {
        foreach (var transform in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (transform.parent == null && transform != Res_Global.link.transform)
                UnityEngine.Object.Destroy(transform.gameObject);
        }
        Application.persistentDataPath = persistentDataPath ?? Path.Combine(Directory.CreateTempSubdirectory().FullName, "save");
        Host.BuildScene();
        Engine.Run(Engine.Step);
    }

    public static void Play(params string[] events)
    {
        foreach (var line in events)
            Host.Handle(line);
    }

    /// <summary>What the console got while the action ran.</summary>
    public static string Log(Action action)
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
