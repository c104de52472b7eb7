/*
 * Slides a UI panel in from its starting anchored position to one with x or y zeroed, scaling it
 * by a second curve, and can slide it out again. enter shows an optional companion screen and
 * starts the slide in. exit hides that screen and then either slides back along slideOutCurve,
 * deactivating after outTime, or snaps back and deactivates at once.
 */
using UnityEngine;

public class SlideTransition : Transition
{
	public enum SlideType
	{
		HORIZONTAL,VERTICAL
	}
	
	public enum State
	{
		HIDDEN,SHOWN
	}
	
	public AnimationCurve slideCurve;
	public AnimationCurve scaleCurve;
	public AnimationCurve slideOutCurve;
	public SlideType slideType;
	public bool hasSlideOut;
	public GameObject optScreen;

	public float outTime = 2;

	private float startTime;
	private State state;
	
	RectTransform rectTransform;
	
	Vector2 initialPosition;
	Vector2 finalPosition;
	
	
	// Use this for initialization
	void Start()
	{
		rectTransform = transform as RectTransform;
		initialPosition = rectTransform.anchoredPosition;

		// A horizontal slide from (800,50) ends at (0,50), and a vertical slide from (0,-600) ends
		// at (0,0).
		if(slideType == SlideType.HORIZONTAL)
			finalPosition = new Vector2(0,initialPosition.y);
		else
			finalPosition = new Vector2(initialPosition.x,0);

	}
	
	// Update is called once per frame
	void Update()
	{
		if(state == State.SHOWN)
		{
			float delta = slideCurve.Evaluate(Time.time-startTime);
			float scale = scaleCurve.Evaluate(Time.time-startTime);
			rectTransform.anchoredPosition = Vector2.Lerp(initialPosition,finalPosition, delta);
			rectTransform.localScale = new Vector3(scale,scale,1);
		}
		else if(state == State.HIDDEN)
		{
			float delta = slideOutCurve.Evaluate(Time.time-startTime);
			rectTransform.anchoredPosition = Vector2.Lerp(finalPosition,initialPosition, delta);
			if(Time.time-startTime > outTime)
				gameObject.SetActive(false);
		}
	}

	public override void enter()
	{
		if(optScreen != null)
			optScreen.SetActive(true);
		state = State.SHOWN;
		this.gameObject.SetActive(true);
		startTime = Time.time;
	}
	
	public override void exit()
	{
		if(optScreen != null)
			optScreen.SetActive(false);
		if(hasSlideOut)
		{
			startTime = Time.time;
			state = State.HIDDEN;
		}
		else
		{
			// rectTransform is still null if exit runs before Start. Otherwise, snapping back lets
			// the next enter begin from the starting position.
			if(rectTransform != null) 
				rectTransform.anchoredPosition = initialPosition;
			gameObject.SetActive(false);
		}
	}
}
