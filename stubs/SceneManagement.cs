// Stand-in for Unity: scenes of ProjectSettings/EditorBuildSettings.asset, loaded at the next frame.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly string[] build = Engine.Settings("EditorBuildSettings.asset")
            .Where(l => l.Trim().StartsWith("path:"))
            .Select(l => Path.GetFileNameWithoutExtension(l.Split(':', 2)[1].Trim())).ToArray();
        static Scene active = new Scene { buildIndex = -1 };
        static int? pending;

        // Host: the new scene's objects are made here.
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        /// <summary>
        /// An unknown name gives -1 and fails at the next frame, while Unity logs an error and
        /// loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName) => pending = Array.IndexOf(build, sceneName);

        internal static void LoadPending()
        {
            if (pending is not int index) return;
            pending = null;
            foreach (var o in Engine.objects.Where(o => !o.kept).ToList()) o.Remove();
            active = new Scene { name = build[index], buildIndex = index };
            sceneLoaded?.Invoke(active);
        }
    }
}
