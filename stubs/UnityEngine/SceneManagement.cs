// Stand-in for UnityEngine.SceneManagement: the build list the host registers, each scene with a builder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        internal static readonly List<(string path, Action build)> Scenes = new List<(string, Action)>();
        private static int _active = -1;
        private static int _pending = -1;
        private static AsyncOperation _async;

        public static int sceneCountInBuildSettings => Scenes.Count;

        /// <summary>
        /// Host side: adds a scene to the build list, or gives a listed path a new builder.
        /// </summary>
        public static void AddToBuild(string path, Action build)
        {
            var index = SceneUtility.GetBuildIndexByScenePath(path);
            if (index < 0) Scenes.Add((path, build));
            else Scenes[index] = (path, build);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = _active, name = _active < 0 ? "" : Name(Scenes[_active].path) };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            _pending = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            var index = IndexOf(sceneName);
            if (index < 0) Debug.LogError($"Scene '{sceneName}' is not in the build list");
            else LoadScene(index);
        }

        /// <summary>
        /// The switch waits for allowSceneActivation.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return _async = new AsyncOperation { buildIndex = IndexOf(sceneName) };
        }

        /// <summary>
        /// At the start of a frame: every object not kept is destroyed, then the builder runs.
        /// </summary>
        internal static void SwitchIfDue()
        {
            if (_async != null && _async.allowSceneActivation) _pending = _async.buildIndex;
            if (_pending < 0) return;
            _active = _pending;
            _pending = -1;
            _async = null;
            Engine.UnloadScene();
            Engine.Build(Scenes[_active].build);
        }

        private static string Name(string path) => Path.GetFileNameWithoutExtension(path);

        private static int IndexOf(string nameOrPath) => Scenes.FindIndex(s => s.path == nameOrPath || Name(s.path) == nameOrPath);
    }

    public static class SceneUtility
    {
        public static int GetBuildIndexByScenePath(string scenePath) => SceneManager.Scenes.FindIndex(s => s.path == scenePath);
    }
}
