// Stand-in for Unity's SceneManagement: scenes are not written here. The host registers what
// each scene builds; loading one removes the objects not kept across loads and builds it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => true;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static readonly List<(int index, AsyncOperation op)> pending = new List<(int, AsyncOperation)>();
        static int? loadNext;

        /// <summary>Host: registers what a scene builds, at the next build index.</summary>
        public static void Register(string name, Action build) => scenes.Add((name, build));
        public static void ClearRegistry() { scenes.Clear(); pending.Clear(); loadNext = null; active = new Scene { name = "", buildIndex = -1 }; }
        public static int sceneCountInBuildSettings => scenes.Count;
        public static Scene GetActiveScene() => active;

        static int IndexOf(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Builds the scene at once (the host's first load).</summary>
        public static void Load(int index)
        {
            Engine.UnloadScene();
            active = new Scene { name = scenes[index].name, buildIndex = index };
            Engine.Build(scenes[index].build);
        }

        public static void LoadScene(string name) => LoadScene(IndexOf(name));
        /// <summary>As in Unity, the load happens at the end of the frame.</summary>
        public static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene " + index + " couldn't be loaded: not in the build"); return; }
            loadNext = index;
            Engine.endOfFrame += () => { if (loadNext == index) { loadNext = null; Load(index); } };
        }

        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(IndexOf(name));
        /// <summary>Progress rises over a few frames and holds at 0.9 until activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(int index)
        {
            var op = new AsyncOperation();
            if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene " + index + " couldn't be loaded: not in the build"); op.isDone = true; return op; }
            pending.Add((index, op));
            return op;
        }

        internal static void Tick()
        {
            foreach (var p in pending.ToArray())
            {
                var op = p.op;
                if (op.progress < 0.9f) { op.progress = Mathf.Min(0.9f, op.progress + 0.3f); continue; }
                if (!op.allowSceneActivation) continue;
                pending.Remove(p);
                Load(p.index);
                op.progress = 1; op.isDone = true;
            }
        }
    }
}
