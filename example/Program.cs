// The start: registers the build's scenes, loads the first and relays typed input at 60 frames
// a second of game time. Lines: click X Y | hover X Y (world units) | key K (a KeyCode name) |
// wait S (seconds) | size W H (window pixels). Each line runs its frames and prints one status
// line. A scene's name or build index begins there instead, as the editor plays the open scene;
// "--prefs FILE" keeps the saved progress in that file.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        int first = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) { PlayerPrefs.FilePath = args[++i]; continue; }
            first = Host.Scenes.FindIndex(s => s.Name == args[i]);
            if (first < 0 && int.TryParse(args[i], out int index) && index < Host.Scenes.Count) first = index;
            if (first < 0)
            {
                Console.WriteLine("usage: Example [SCENE] [--prefs FILE]; SCENE is a build index or one of: " +
                    string.Join(" ", Host.Scenes.Select(s => s.Name)));
                return;
            }
        }
        Host.Start(first);
        Console.WriteLine(Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) continue;
            try
            {
                Apply(word);
                Console.WriteLine(Status());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("? click X Y | hover X Y | key K | wait S | size W H");
            }
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Apply(string[] word)
    {
        switch (word[0])
        {
            case "click": Host.Click(new Vector2(Number(word[1]), Number(word[2]))); Host.Step(); break;
            case "hover": Host.Hover(new Vector2(Number(word[1]), Number(word[2]))); Host.Step(); break;
            case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), word[1], true)); Host.Step(); break;
            case "wait": Host.Run(Number(word[1])); break;
            case "size": Host.Resize((int)Number(word[1]), (int)Number(word[2])); Host.Step(); break;
            default: throw new FormatException();
        }
    }

    // The scene, the boy's place and state, who is selected, the saved progress.
    public static string Status()
    {
        GameManager gm = GameManager.gmInstance;
        string text = $"[{Time.time:F2}s] scene {Application.loadedLevelName}";
        PlayerController boy = gm ? gm.player : null;
        if (boy)
        {
            string state = boy.IsMoving() ? "moving" : boy.IsThinking() ? "thinking" : boy.IsIdle() ? "idle" : "busy";
            text += string.Format(CultureInfo.InvariantCulture, " | boy x {0:F2} {1}", boy.charaPosition, state);
        }
        if (gm) text += $" | selected {(gm.GetSelectedPet() < 0 ? "boy" : "pet " + gm.GetSelectedPet())} | progress {gm.LevelProgress}";
        return text;
    }
}
