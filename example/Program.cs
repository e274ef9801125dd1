using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: loads scene 0, then plays the commands read from standard
/// input (see README.md). The first argument is the save folder, by default ./save.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string save = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Directory.CreateDirectory(save);
        Host.Reset(save);
        Scenes.Register();
        Host.LoadScene(0);
        Host.Step();

        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            bool done = true;
            switch (w[0])
            {
                case "wait": Player.Wait(Number(w[1])); break;
                case "click": done = Player.Click(w[1], w.Length > 2 ? int.Parse(w[2]) : 1); break;
                case "press": Player.Press(Number(w[1]), Number(w[2])); break;
                case "move": Player.Move(Number(w[1]), Number(w[2])); break;
                case "release": Player.Release(); break;
                case "pinch": Player.Pinch(Number(w[1]), Number(w[2])); break;
                case "swipe": done = Player.Swipe(w[1], Number(w[2])); break;
                case "key": Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
                case "show": foreach (string s in Player.Show()) Console.WriteLine("  " + s); break;
                case "quit": return;
                default: done = false; break;
            }
            if (!done) Console.WriteLine("? nothing to do for: " + line.Trim());
        }
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
