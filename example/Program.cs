/*
 * The host's part: registers the scene "Game", loads it and runs the commands typed on standard
 * input until it ends or the game quits. --demo builds the scene as the demo.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        GameScene.demo = Array.IndexOf(args, "--demo") >= 0;
        Engine.RegisterScene("Game", GameScene.Build);
        SceneManager.LoadScene("Game");
        Engine.RunFrame();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Commands.Execute(line);
    }
}
