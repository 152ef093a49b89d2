// Stand-in for Unity's engine (UnityEngine.dll): SceneManager, Scene and AsyncOperation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A scene load in progress: progress climbs to 0.9 over a few frames, then the scene loads.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int buildIndex;
        internal int frames;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> builders = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static int pending = -1;
        static Scene active = new Scene { buildIndex = -1, name = string.Empty };

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        /// <summary>
        /// A name with no registered builder makes First throw InvalidOperationException here,
        /// where Unity logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName) => pending = builders.First(b => b.Value.Key == sceneName).Key;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation { buildIndex = sceneBuildIndex };
            loads.Add(op);
            return op;
        }


        internal static void ProcessPending()
        {
            foreach (var op in loads.ToList())
            {
                op.frames++;
                op.progress = Math.Min(0.9f, op.frames * 0.3f);
                if (op.frames >= 3)
                {
                    loads.Remove(op);
                    Load(op.buildIndex);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            if (pending >= 0)
            {
                int index = pending;
                pending = -1;
                Load(index);
            }
        }

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        internal static void Load(int buildIndex)
        {
            if (!builders.TryGetValue(buildIndex, out var builder))
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded: it is not in the build settings.");
                return;
            }
            foreach (var root in Engine.Roots.ToArray())
                if (!root.gameObject.keptOnLoad)
                    Engine.DestroyNow(root.gameObject);
            active = new Scene { buildIndex = buildIndex, name = builder.Key };
            Debug.Log("Scene loaded: " + buildIndex + " " + builder.Key);
            builder.Value();
        }

        internal static void ResetAll()
        {
            builders.Clear();
            loads.Clear();
            pending = -1;
            active = new Scene { buildIndex = -1, name = string.Empty };
        }
    }
}
