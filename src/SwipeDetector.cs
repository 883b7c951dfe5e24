/*
 * Turns finished touches into four-way swipe events on the shared swipe singleton, unless that
 * singleton is disabled.
 */
using Singletons;
using UnityEngine;

public class SwipeDetector : MonoBehaviour
{
	private Vector2 _startPos;
	private Vector2 _endPos;

	private SwipeDetectorSingleton _swipeDetectorSingleton;

	private void Awake()
	{
		_swipeDetectorSingleton = SwipeDetectorSingleton.Instance;
	}

	private void Update()
	{
		// All touches share one start and end position, so overlapping touches overwrite each
		// other's start.
		foreach (var touch in Input.touches)
		{
			switch (touch.phase)
			{
				case TouchPhase.Began:
					_startPos = touch.position;
					_endPos = touch.position;
					break;
				
				case TouchPhase.Ended:
					_endPos = touch.position;
					CheckSwipe();
					break;
				
				case TouchPhase.Canceled:
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					break;

				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}
	}
	
	// Detects the swipe direction and raises the matching event
	void CheckSwipe()
	{
		if(_swipeDetectorSingleton.isDisabled) return;
		var currentSwipe = _endPos - _startPos;
		
		var absX = Mathf.Abs(currentSwipe.x);
		var absY = Mathf.Abs(currentSwipe.y);
		
		// Both axes must fall under the threshold to be ignored: with the default 50, a drag of
		// (40, 40) raises nothing.
		if(absX < minSwipeDistance && absY < minSwipeDistance) return;

		// The longer axis wins and a tie goes vertical: (-80, 30) raises left, (60, 60) raises up.
		if (absX > absY)
		{
			//right or left swipe
			if(currentSwipe.x < 0) _swipeDetectorSingleton.onSwipeLeft.Invoke();
			else _swipeDetectorSingleton.onSwipeRight.Invoke();
		}
		else
		{
			if(currentSwipe.y < 0) _swipeDetectorSingleton.onSwipeDown.Invoke();
			else _swipeDetectorSingleton.onSwipeUp.Invoke();
		}
	}

	public float minSwipeDistance = 50;
}
