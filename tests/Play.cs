using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes as a player would, for the tests.</summary>
static class Play
{
    /// <summary>Hides the scripts' print() log, which goes to standard error.</summary>
    [ModuleInitializer]
    internal static void Quiet() => System.Console.SetError(TextWriter.Null);

    /// <summary>The game scene after its first frame; without waves its WaveSystem stays off.</summary>
    public static Scenes Game(bool waves = true)
    {
        Scenes s = Scenes.Game();
        s.waveSystem.enabled = waves;
        Engine.Frame();
        return s;
    }

    /// <summary>Holds the key for one frame.</summary>
    public static void Press(KeyCode key)
    {
        Engine.Hold(key);
        Engine.Frame();
        Engine.Release(key);
    }

    public static GameObject Spawn(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity);

    /// <summary>Plays the seconds and returns each T that lived in any frame, in the order they came.</summary>
    public static List<T> Collect<T>(float seconds) where T : Object
    {
        List<T> seen = new List<T>();
        for (float end = Time.time + seconds; Time.time < end - 0.001f;)
        {
            Engine.Frame();
            foreach (T t in Object.FindObjectsOfType<T>())
                if (!seen.Contains(t)) seen.Add(t);
        }
        return seen;
    }

    /// <summary>A private field, read as the Inspector shows it.</summary>
    public static T Field<T>(object target, string name)
    {
        for (System.Type t = target.GetType(); ; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
    }

    public static string Clip(AudioSource source) => source.played[source.played.Count - 1].name;
}
