// Starts the game: boots into the menu, then plays the commands read from standard input until
// the game quits or the input ends.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Player.Do(line);
        if (!Engine.quit)
        {
            Application.Quit();
            Engine.Frame();
        }
    }
}
