// The start: builds the level, then reads one command a line from standard input and hands each to
// the stand-in host, as the engine would deliver the player's touches and keys.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var level = Level.Build();
        Host.Step();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            if (!Run(level, words)) Console.WriteLine("? " + line.Trim());
        }
        Host.ApplicationQuit();
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command; false when it is not understood or names nothing on the screen.</summary>
    public static bool Run(Level level, string[] words)
    {
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                Host.Run(Number(words[1]));
                return true;
            case "tap":
                int n;
                if (words.Length > 2 && int.TryParse(words[words.Length - 1], out n))
                    return Host.Tap(string.Join(" ", words.Skip(1).Take(words.Length - 2)), n);
                return Host.Tap(rest);
            case "key":
                Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                return true;
            case "axis":
                Host.Hold(words[1], Number(words[2]));
                return true;
            case "slide":
                return Host.Slide(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Number(words[words.Length - 1]));
            case "look":
                var target = Host.Find(rest);
                if (target == null) return false;
                level.Movement.LookAt(target);
                return true;
            case "show":
                Console.Write(Host.Screenshot());
                return true;
        }
        return false;
    }
}
