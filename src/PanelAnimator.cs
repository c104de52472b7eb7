/*
 * Slides a panel vertically between its starting anchored y and zero. show activates the panel and
 * switches to SHOWN, where y is initialY times one minus the slide-in curve. hide switches to
 * HIDDEN, where y is initialY times the slide-out curve. Both states measure time from the last
 * call and use triggerTime to fire their callback.
 */
using UnityEngine;

public class PanelAnimator : MonoBehaviour
{

	public AnimationCurve slideInAnim;
	public AnimationCurve slideOutAnim;

	public float triggerTime = 1;

	public enum State{HIDDEN, SHOWN}

	// Data Members
	private System.Action onShownCallback;
	private System.Action onHideCallback;
	RectTransform rectTransform;
	/// <summary>
	/// If neither show nor hide has been called, the state defaults to HIDDEN, the first member of
	/// the enum.
	/// </summary>
	private State state;
	private float startTime;
	private float initialY;
	// Use this for initialization
	void Start()
	{
		rectTransform = GetComponent<RectTransform>();
		initialY = rectTransform.anchoredPosition.y;
	}
	
	// Update is called once per frame
	void Update()
	{
		switch(state)
		{
		case State.SHOWN:
		{
			// With initialY at -400 and the curve at 0.25, y becomes -300, and the curve reaching
			// 1 puts the panel at 0.
			float deltaY = initialY * (1-slideInAnim.Evaluate(Time.time - startTime));
			rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x,deltaY);
			// The shown callback fires once, on the first frame past the trigger time.
			if(Time.time - startTime >= triggerTime && onShownCallback != null)
			{
				System.Action callback = onShownCallback;
				onShownCallback = null;
				callback();
			}
			break;
		}
		case State.HIDDEN:
		{
			float deltaY = initialY * (slideOutAnim.Evaluate(Time.time - startTime));
			rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x,deltaY);
			// Once triggerTime has passed, the hide callback runs and the object is deactivated.
			// Deactivation stops Update, so neither the callback nor the deactivation repeats.
			if(Time.time - startTime >= triggerTime)
			{
				if(onHideCallback != null)
					onHideCallback();
				disable();
			}
			break;
		}
		}
	}
	public void show(System.Action callback = null)
	{
		onShownCallback = callback;
		startTime = Time.time;
		state = State.SHOWN;
		this.gameObject.SetActive(true);
	}
	public void hide(System.Action callback = null)
	{
		onHideCallback = callback;
		startTime = Time.time;
		state = State.HIDDEN;
	}

	public void disable()
	{
		this.gameObject.SetActive(false);
	}
}
