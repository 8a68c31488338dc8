using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for each test: its own data folder, the host's build list, booted into the menu,
/// and the player's commands as the start command reads them.
/// </summary>
public static class World
{
    public static StringWriter Out;
    public static string Folder;

    public static void Start(Action before = null)
    {
        Folder = Path.Combine(Path.GetTempPath(), "archery-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        Engine.Reset(Folder);
        Player.changed.Clear();
        AdmobAds.Ads.banners.Clear();
        Out = new StringWriter();
        Console.SetOut(Out);
        before?.Invoke();
        Scenes.Start();
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Player.Do(line);
        Assert.Empty(Engine.exceptions);
    }

    // A drag from the middle of the screen, as `press`, `drag` and `release` give it.
    public static void Shoot(string x, string y, string wait = "2.5")
    {
        Do("press 0.5 0.5", $"drag {x} {y}", $"release {x} {y}", "wait " + wait);
    }

    public static T Find<T>() where T : Component
    {
        return Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).First(c => c != null);
    }

    public static GameObject Named(string name) => Engine.objects.Last(go => go.name == name);

    public static string SaveFile => File.ReadAllText(Path.Combine(Folder, "gameData.dat"));
}
