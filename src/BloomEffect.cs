/*
 * Pulses an Image while animateFlag is set. Each frame, the scale and the alpha follow two curves
 * measured from changeTime, and the image keeps its starting color while only its alpha changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BloomEffect : MonoBehaviour {

	// Public Members
	public bool animateFlag;
	public float animateTimer;

	public AnimationCurve alphaCurve;
	public AnimationCurve sizeCurve;
	public Image imageAnimate;
	
	//Data Memebers
	private float changeTime;
	private Color imageColor;
	private float animateTimerCounter;

	void Start () {
		changeTime = Time.time;
		imageColor = imageAnimate.color;
	}
	
	void Update () {
		if (animateFlag) 
		{
			animateTimerCounter+= Time.deltaTime;
			float alpha = alphaCurve.Evaluate(Time.time - changeTime);
			float size = sizeCurve.Evaluate(Time.time - changeTime);
			gameObject.transform.localScale = new Vector3(size,size,1);
			imageAnimate.color =  new Color(imageColor.r,imageColor.g,imageColor.b,alpha);
			// When the fade nearly finishes, reset shrinks the object to zero and restarts the
			// curve clock. The pulse therefore repeats until animateTimer seconds have built up
			// and disable stops it.
			if(alpha < 0.05)
			{
				reset();
			}
			if(animateTimerCounter > animateTimer)
			{
				disable();
			}
		}
	}
	public void disable()
	{
		animateFlag = false;
		animateTimerCounter = 0;
		reset();
	}
	
	public void reset()
	{
		gameObject.transform.localScale = new Vector3(0,0,0);
		changeTime = Time.time;		
	}
}
