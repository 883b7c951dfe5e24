using UnityEngine.Events;

namespace Singletons
{
    /// <summary>
    /// Carries the swipes that SwipeDetector reads from touches to whoever listens, across scene
    /// loads.
    /// </summary>
    public class SwipeDetectorSingleton
    {
        public static SwipeDetectorSingleton Instance { get; } = new SwipeDetectorSingleton();

        public bool isDisabled;

        public readonly UnityEvent onSwipeUp = new UnityEvent();
        public readonly UnityEvent onSwipeDown = new UnityEvent();
        public readonly UnityEvent onSwipeLeft = new UnityEvent();
        public readonly UnityEvent onSwipeRight = new UnityEvent();
    }
}
