using UnityEngine;
using Singletons;

public class SwipeHint : MonoBehaviour
{
    private SwipeDetectorSingleton _swipeDetectorSingleton;
    
    private void Awake()
    {
        _swipeDetectorSingleton = SwipeDetectorSingleton.Instance;
        // The hint removes itself on the first right swipe; its listener goes with it.
        _swipeDetectorSingleton.onSwipeRight.AddListener(OnSwipeRight);
    }

    private void OnDestroy()
    {
        _swipeDetectorSingleton.onSwipeRight.RemoveListener(OnSwipeRight);
    }
    
    private void OnSwipeRight()
    {
        Destroy(gameObject);
    }
}
