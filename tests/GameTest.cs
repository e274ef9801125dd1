using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world with its own save folder, the example's scenes registered,
/// and the log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected readonly string save = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(save);
        Console.SetOut(log);
        Host.Reset(save);
        Scenes.Register();
    }

    public void Dispose()
    {
        Host.Reset(save);
        Console.SetOut(console);
        Directory.Delete(save, true);
    }

    protected string Log { get { return log.ToString(); } }

    // The title, its animation played out.
    protected void Title()
    {
        Host.LoadScene(0);
        Player.Wait(4f);
    }

    // Stage select, reached from the title.
    protected void StageSelect()
    {
        Title();
        Player.Click("StartButton");
        Player.Wait(1f);
    }

    // Stage 1 of a difficulty, its countdown over.
    protected void Game(string difficulty = "EasyButton", int cell = 1)
    {
        StageSelect();
        Player.Click(difficulty);
        Player.Click("StageCell", cell);
        Player.Wait(4f);
    }

    protected static T Find<T>(string name) where T : Component
    {
        foreach (T c in UnityEngine.Object.FindObjectsOfType<T>()) if (c.name == name) return c;
        return null;
    }

    protected static ImageManager Image { get { return UnityEngine.Object.FindObjectOfType<ImageManager>(); } }
}
