// Stand-in for the Unity engine (UnityEngine): camera, renderers, sound, effects, animator, settings, logging and attributes, with no devices behind them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TransparencySortMode
    {
        Default,
        Perspective,
        Orthographic,
        CustomAxis
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

        public TransparencySortMode transparencySortMode;
        public Vector3 transparencySortAxis;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Stands in for the speakers: a one-shot prints the clip's name.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip != null) Console.WriteLine($"♪ {clip.name}");
        }
    }

    /// <summary>
    /// Plays for its duration; no particles are drawn.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        private float _playedAt = float.NegativeInfinity;

        public bool isPlaying => Time.time < _playedAt + duration;

        public void Play()
        {
            _playedAt = Time.time;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetBool(int id, bool value)
        {
            _bools[id] = value;
        }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> Ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Ints.Remove(key);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine($"Error: {message}");
        public static void LogException(Exception exception) => Console.WriteLine($"Exception: {exception}");
    }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        internal int buildIndex;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class MultilineAttribute : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
        public string fileName;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
