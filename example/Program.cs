using System;
using UnityEngine;

/// <summary>Starts the game at the splash scene and reads the player's input lines from stdin.</summary>
public static class Program
{
    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Host.Start();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.Write(Host.Execute(line));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.WriteLine(e.Message);
            }
        }
        if (quit)
            Console.WriteLine("quit");
    }
}
