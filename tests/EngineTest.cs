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
        EngineHost.Reset();
        ResetGameStatics();
        EngineHost.SetPersistentDataPath(dataPath);
        Console.SetOut(log);
    }

    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>Puts the game's static fields back to the values the first test found; empty collections are made anew.</summary>
    static void ResetGameStatics()
    {
        var fields = typeof(SaveManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral);
        if (initialStatics == null)
        {
            initialStatics = fields.ToDictionary(f => f, f => f.GetValue(null));
            return;
        }
        foreach (var pair in initialStatics)
        {
            var value = pair.Value is ICollection c && c.Count == 0 ? Activator.CreateInstance(c.GetType()) : pair.Value;
            if (!pair.Key.IsInitOnly)
                pair.Key.SetValue(null, value);
            else if (pair.Key.GetValue(null) is IDictionary d)
                d.Clear();
            else if (pair.Key.GetValue(null) is IList l)
                l.Clear();
        }
    }

    public virtual void Dispose()
    {
        Console.SetOut(console);
        EngineHost.Reset();
        if (Directory.Exists(dataPath))
            Directory.Delete(dataPath, true);
    }
}
