using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine with its own persistent data folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        EngineHost.Reset();
        EngineHost.SetPersistentDataPath(dataPath);
    }

    public virtual void Dispose()
    {
        EngineHost.Reset();
        if (Directory.Exists(dataPath))
            Directory.Delete(dataPath, true);
    }
}
