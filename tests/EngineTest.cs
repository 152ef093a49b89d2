using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh start of the program: an empty engine, the game's static state back
/// to its initial values, its own persistent data folder, and the log captured.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected EngineTest()
    {
        StartAgain();
        Console.SetOut(log);
    }

    /// <summary>The program starts again on the same saves: an empty engine and the game's statics reset.</summary>
    protected void StartAgain()
    {
        EngineHost.Reset();
        ResetGameStatics();
        EngineHost.SetPersistentDataPath(dataPath);
    }

    static Dictionary<FieldInfo, Func<object>> initialStatics;

    /// <summary>Puts the game's static fields back to the values the first test found; empty collections are made anew.</summary>
    protected static void ResetGameStatics()
    {
        var fields = typeof(SaveManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral);
        if (initialStatics == null)
        {
            initialStatics = fields.ToDictionary(f => f, f =>
            {
                var value = f.GetValue(null);
                return value is ICollection c && c.Count == 0 ? () => Activator.CreateInstance(c.GetType()) : (Func<object>)(() => value);
            });
            return;
        }
        foreach (var pair in initialStatics)
        {
            if (!pair.Key.IsInitOnly)
                pair.Key.SetValue(null, pair.Value());
            else if (pair.Key.GetValue(null) is IDictionary d)
                d.Clear();
            else if (pair.Key.GetValue(null) is IList l)
                l.Clear();
        }
    }

    /// <summary>Makes a component on an inactive object, sets its fields, then activates it, as a scene loads.</summary>
    protected static T Make<T>(string name, System.Action<T> set = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent, false);
        var component = go.AddComponent<T>();
        set?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>A touch on the object's screen position, and the frame that handles it.</summary>
    protected static void Tap(Component target)
    {
        var p = target.transform.position;
        EngineHost.PointerDown(p.x, p.y);
        EngineHost.PointerUp();
        EngineHost.Frame();
    }

    /// <summary>Runs frames of half a second, for the given seconds of game time.</summary>
    protected static void Seconds(float seconds) => EngineHost.Frames((int)System.Math.Round(seconds * 2), 0.5f);

    protected int Count(string text)
    {
        string all = log.ToString();
        int count = 0;
        for (int i = all.IndexOf(text); i >= 0; i = all.IndexOf(text, i + text.Length))
            count++;
        return count;
    }

    public virtual void Dispose()
    {
        Console.SetOut(console);
        EngineHost.Reset();
        if (Directory.Exists(dataPath))
            Directory.Delete(dataPath, true);
    }
}
