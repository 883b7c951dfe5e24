using UnityEngine;
using Singletons;

public class SwipeHint : MonoBehaviour
{
    private SwipeDetectorSingleton _swipeDetectorSingleton;
    
    private void Awake()
    {
        _swipeDetectorSingleton = SwipeDetectorSingleton.Instance;
        // The hint removes itself on the first right swipe; the listener is never removed.
        _swipeDetectorSingleton.onSwipeRight.AddListener(OnSwipeRight);
    }
    
    private void OnSwipeRight()
    {
        Destroy(gameObject);
    }
}
