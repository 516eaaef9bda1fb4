using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the example's scene as the host does, with prefs of its own, and types the host's commands.
public abstract class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected Play()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.path);
    }

    // a platform saved before starts the game at once on it, as after a restart
    protected void Start(int platform = -1, bool demo = false)
    {
        if (platform >= 0)
            PlayerPrefs.SetInt("SelectedPlatform", platform);
        PlatformSelection.showSelection = platform < 0;
        GameScene.demo = demo;
        Time.timeScale = 1;
        Engine.quit = false;
        Run("axis Horizontal 0", "axis Vertical 0");
        Engine.RegisterScene("Game", GameScene.Build);
        SceneManager.LoadScene("Game");
        Engine.RunFrame();
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Execute(line);
    }

    protected static GameObject Find(string name)
    {
        return Engine.Find(name);
    }

    protected static T Get<T>(string name)
    {
        return Engine.Find(name).GetComponent<T>();
    }

    // what was printed since the last call
    protected string Printed()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }
}
