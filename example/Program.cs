using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DamageNumbersPro;
using TMPro;
using UnityEngine;

/// <summary>
/// The start: builds the game or tutorial scene and plays it frame by frame, feeding the input file's
/// events at their times and printing what a player would see.
/// </summary>
public static class Program
{
    /// <summary>Game seconds after which a play stops if no transition opened.</summary>
    public const float TimeLimit = 600f;

    public static int Main(string[] args)
    {
        if (args.Length == 0 || args[0] != "game" && args[0] != "tutorial")
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- game|tutorial [input-file]");
            return 2;
        }
        try
        {
            Play(args[0], args.Length > 1 ? File.ReadAllLines(args[1]) : new string[0], Console.Out);
            return 0;
        }
        catch (FormatException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
    }

    /// <summary>Plays the scene until a transition opens or TimeLimit passes; returns the transition's name.</summary>
    public static string Play(string sceneName, string[] input, TextWriter output)
    {
        List<(float time, string action, KeyCode key, float x, float y)> events = Parse(input);
        Scenes scene = sceneName == "game" ? Scenes.Game() : Scenes.Tutorial();
        HashSet<DamageNumber> popups = new HashSet<DamageNumber>();
        string[] typed = Array.ConvertAll(scene.voices.ToArray(), v => "");
        bool[] printed = new bool[scene.voices.Count];
        float[] changed = new float[scene.voices.Count];
        List<KeyCode> pressed = new List<KeyCode>();
        string end = null;

        for (int next = 0; end == null && Time.time < TimeLimit;)
        {
            foreach (KeyCode key in pressed) Engine.Release(key);
            pressed.Clear();
            for (; next < events.Count && events[next].time <= Time.time + 1e-4f; next++)
            {
                (float _, string action, KeyCode key, float x, float y) = events[next];
                if (action == "mouse") Engine.MoveMouse(x, y);
                else if (action == "release") Engine.Release(key);
                else Engine.Hold(key);
                if (action == "press") pressed.Add(key);
            }

            Engine.Frame();

            foreach (DamageNumber popup in UnityEngine.Object.FindObjectsOfType<DamageNumber>())
                if (popups.Add(popup)) output.WriteLine("popup: " + (popup.topText ?? popup.leftText));

            // A line is typed out when the next one starts over it, or when it has stood for longer
            // than the slowest typing delay.
            for (int i = 0; i < scene.voices.Count; i++)
            {
                (string name, TMP_Text text) = scene.voices[i];
                bool restarted = !text.text.StartsWith(typed[i]);
                if (typed[i] != "" && !printed[i] && (restarted || text.text == typed[i] && Time.time - changed[i] >= 0.4f))
                {
                    output.WriteLine(name + ": " + typed[i].Replace("\n", " "));
                    printed[i] = true;
                }
                if (text.text != typed[i])
                {
                    typed[i] = text.text;
                    changed[i] = Time.time;
                    printed[i] = false;
                }
            }

            if ((int)Math.Round(Time.time / Engine.FrameTime) % 50 == 0) output.WriteLine(Status(scene));
            foreach ((string name, GameObject transition) in scene.transitions)
                if (transition.activeSelf) end = name;
        }

        output.WriteLine("end: " + (end ?? "time limit"));
        if (sceneName == "game")
        {
            Scenes results = Scenes.Results();
            Engine.Frame();
            output.WriteLine("results: " + results.text.text);
        }
        return end;
    }

    private static string Status(Scenes scene)
    {
        string status = Time.time.ToString("0", CultureInfo.InvariantCulture) + "s";
        if (scene.waveSystem == null) return status;
        PlayerHealth health = scene.player.GetComponent<PlayerHealth>();
        return status + " wave " + scene.waveSystem.waveCount + ", enemies " + UnityEngine.Object.FindObjectsOfType<Enemy>().Length
            + ", health " + health.GetHealth() + "/" + health.maxHealth + " at " + (Vector2)scene.player.transform.position
            + ", revolver " + scene.player.GetComponent<PlayerHeadshotGun>().bulletsInMag
            + ", money " + (scene.tower.moneyBarFill.fillAmount * 100).ToString("0", CultureInfo.InvariantCulture) + "%"
            + ", tickets " + scene.text.text;
    }

    /// <summary>
    /// One event a line: "seconds hold|release|press key" or "seconds mouse x y"; # starts a comment.
    /// </summary>
    private static List<(float, string, KeyCode, float, float)> Parse(string[] lines)
    {
        List<(float time, string, KeyCode, float, float)> events = new List<(float, string, KeyCode, float, float)>();
        for (int i = 0; i < lines.Length; i++)
        {
            string[] words = lines[i].Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            KeyCode key = default;
            float x = 0f, y = 0f;
            bool ok = float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float time) && time >= 0 && words.Length > 1 && (words[1] == "mouse"
                ? words.Length == 4 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                : words.Length == 3 && (words[1] == "hold" || words[1] == "release" || words[1] == "press")
                    && !char.IsDigit(words[2][0]) && Enum.TryParse(words[2], out key));
            if (!ok) throw new FormatException("input line " + (i + 1) + " cannot be read: " + lines[i]);
            events.Add((time, words[1], key, x, y));
        }
        // OrderBy is stable: lines of the same time keep their file order.
        return events.OrderBy(e => e.time).ToList();
    }
}
