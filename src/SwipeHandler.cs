/*
 * Turns input into left and right swipe events. Each frame it follows the first touch, and on
 * release it checks distance, duration and direction before invoking onSwipe. buttonInput lets UI
 * buttons raise the same events with "left" or "right", and handleKeyInput maps the arrow keys the
 * same way. Dragging right reports RIGHT; dragging left reports LEFT.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class SwipeHandler : MonoBehaviour {

    public enum Direction
    {
        LEFT,
        RIGHT
    }

	/// <summary>
	/// Minimum travel, in screen pixels, that counts as a swipe.
	/// </summary>
	public int swipeLimit;
    public float maxSwipeDuration = 0.6f;
    public SwipeEvent onSwipe;

	private Vector2 touchStart;
	private Vector2 touchEnd;
	private float touchStartTime;

    [Serializable]
    public class SwipeEvent : UnityEvent<Direction> {}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		handleTouchInput ();
	}

    private void handleKeyInput()
    {
        if(Input.GetKeyDown("left"))
        {
            if(onSwipe != null)
            {
                onSwipe.Invoke(Direction.LEFT);
            }
        }
        else if(Input.GetKeyDown("right"))
        {
            if(onSwipe != null)
            {
                onSwipe.Invoke(Direction.RIGHT);
            }
        }
    }

    public void buttonInput(string dir)
    {
        // Any string other than "left" or "right" is ignored.
        if (dir == "left")
        {
            if(onSwipe != null)
            {
                onSwipe.Invoke(Direction.LEFT);
            }
        }
        else if (dir == "right")
        {
            if(onSwipe != null)
            {
                onSwipe.Invoke(Direction.RIGHT);
            }
        }
    }

    private void handleTouchInput()
    {
        // Only the first touch is followed; other fingers are ignored.
        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                // Start and end are both reset on touch-down, so a tap with no movement gives zero
                // distance.
                touchStartTime = Time.time;
                touchStart = Input.touches[0].position;
                touchEnd = Input.touches[0].position;
            }
            else if (Input.touches[0].phase == TouchPhase.Moved)
            {
                touchEnd = Input.touches[0].position;
            }
            else if (Input.touches[0].phase == TouchPhase.Canceled || Input.touches[0].phase == TouchPhase.Ended)
            {
                // The end position is taken first, so the distance covers the whole travel.
                touchEnd = Input.touches[0].position;
                var distance = Vector2.Distance(touchStart, touchEnd);

                var duration = (Time.time - touchStartTime);

                // A swipe needs travel beyond swipeLimit, at most maxSwipeDuration seconds, and
                // more horizontal than vertical movement. Example with swipeLimit 100: from (100,
                // 200) to (300, 230) in 0.3 s, the distance is about 202 and dx 200 exceeds dy 30,
                // so RIGHT is raised.
                if (distance > swipeLimit && duration <= maxSwipeDuration && Mathf.Abs(touchEnd.x - touchStart.x) > Mathf.Abs(touchEnd.y - touchStart.y))
                {
                    if (touchEnd.x - touchStart.x > 0)
                    {
                        if(onSwipe != null)
                        {
                            onSwipe.Invoke(Direction.RIGHT);
                        }
                    }
                    else if (touchEnd.x - touchStart.x < 0)
                    {
                        if(onSwipe != null)
                        {
                            onSwipe.Invoke(Direction.LEFT);
                        }
                    }
                }
            }
        }
    }
}
