// Stand-in for the Unity engine's player loop (UnityEngine): frames, messages, coroutines, deferred destruction, time and touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Host side: the example and the tests run frames through this.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float due)> Doomed = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        private static int _loading;

        public static void Run(float seconds)
        {
            for (var i = 0; i < Mathf.RoundToInt(seconds / Time.deltaTime); i++) Frame();
        }

        /// <summary>
        /// Pending scene switch, Starts, Updates, coroutines, then destruction due.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * Time.deltaTime;
            SceneManager.SwitchIfDue();
            foreach (var behaviour in Behaviours().Where(b => b.awoken && !b.started).ToList())
            {
                if (!Live(behaviour)) continue;
                behaviour.started = true;
                if (Send(behaviour, "Start") is IEnumerator routine) StartCoroutine(behaviour, routine);
            }
            foreach (var behaviour in Behaviours().Where(b => b.started).ToList())
            {
                if (Live(behaviour)) Send(behaviour, "Update");
            }
            foreach (var coroutine in Coroutines.ToList())
            {
                // A coroutine ends here only when its owner is destroyed or it finishes, unlike
                // Unity, where deactivating the owner's GameObject also stops it.
                if (coroutine.owner == null || coroutine.Ready() && !coroutine.Advance()) Coroutines.Remove(coroutine);
            }
            foreach (var doomed in Doomed.Where(d => d.due <= Time.time).ToList())
            {
                Doomed.Remove(doomed);
                DestroyNow(doomed.target);
            }
            Input.touches = new Touch[0];
        }

        /// <summary>
        /// Runs a scene's builder; Awake waits until it has set every field.
        /// </summary>
        internal static void Build(Action builder)
        {
            _loading++;
            try
            {
                builder();
            }
            finally
            {
                _loading--;
            }
            foreach (var root in objects.Where(g => g.transform.parent == null).ToList()) AwakeTree(root);
        }

        internal static void UnloadScene()
        {
            foreach (var root in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) DestroyNow(root);
        }

        internal static void AwakeTree(GameObject root)
        {
            if (_loading > 0 || !root.activeInHierarchy) return;
            foreach (var gameObject in root.Tree().Where(g => g.activeInHierarchy).ToList())
            {
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target != null) Doomed.Add((target, Time.time + delay));
        }

        private static void DestroyNow(Object target)
        {
            if (target == null) return;
            if (target is Component component && !(component is Transform))
            {
                Kill(component);
                component.gameObject.components.Remove(component);
                return;
            }
            var root = target as GameObject ?? ((Component)target).gameObject;
            foreach (var gameObject in root.Tree().ToList())
            {
                foreach (var c in gameObject.components.ToList()) Kill(c);
                gameObject.destroyed = true;
                objects.Remove(gameObject);
            }
            root.transform.SetParent(null);
        }

        private static void Kill(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.awoken) Send(behaviour, "OnDestroy");
            component.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            if (coroutine.Advance()) Coroutines.Add(coroutine);
            return coroutine;
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(g => g.components).OfType<MonoBehaviour>();
        }

        private static bool Live(MonoBehaviour behaviour)
        {
            return behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Calls a message found by reflection, any visibility; an exception is logged, as Unity does.
        /// </summary>
        private static object Send(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!Messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                Messages[key] = method;
            }
            try
            {
                return method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        private float _resumeAt;
        private int _frame;

        internal bool Ready()
        {
            if (_frame == Time.frameCount) return false;
            switch (routine.Current)
            {
                case WaitForSeconds _:
                    return Time.time >= _resumeAt - 1e-4f;
                case WaitUntil wait:
                    return wait.predicate();
                default:
                    return true;
            }
        }

        /// <summary>
        /// Runs to the next yield; false once the routine is over.
        /// </summary>
        internal bool Advance()
        {
            try
            {
                if (!routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            _frame = Time.frameCount;
            if (routine.Current is WaitForSeconds wait) _resumeAt = Time.time + wait.seconds;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step, unlike Unity, where deltaTime is the measured length of each frame;
        /// Time.time here is always frameCount times this step.
        /// </summary>
        public static readonly float deltaTime = 1f / 60;
        /// <summary>
        /// Writable fields here, where Unity's Time.time and Time.frameCount are read-only
        /// properties.
        /// </summary>
        public static float time;
        public static int frameCount;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// The host sets this frame's touches; they are cleared after the frame.
    /// </summary>
    public static class Input
    {
        /// <summary>
        /// A writable field here, where Unity's Input.touches is a read-only property.
        /// </summary>
        public static Touch[] touches = new Touch[0];
    }
}
