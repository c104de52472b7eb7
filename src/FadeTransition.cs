/*
 * Fades UI texts and images in together. Start records each element's alpha and sets it to zero.
 * enter activates the object and restarts the clock. On every later frame, each element's alpha is
 * its recorded alpha times the curve.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeTransition : Transition {

	public AnimationCurve growCurve;	
	public Text[] texts;
	public Image[] images;

	private float startTime;

	private float[] finalTextAlpha;
	private float[] finalImageAlpha;

	void Start () 
	{
		initialize();	
	}

	void Update () 
	{
		
		for(int i = 0; i < texts.Length; i++)
		{
			// A recorded alpha of 0.8 with the curve at 0.5 gives 0.4, and an element reaches its
			// recorded alpha only where the curve reads 1.
			float alpha = finalTextAlpha[i] * growCurve.Evaluate(Time.time-startTime);
			Color color = texts[i].color;
			texts[i].color = new Color(color.r,color.g,color.b,alpha);
		}
		for(int i = 0; i < images.Length; i++)
		{
			float alpha = finalImageAlpha[i] * growCurve.Evaluate(Time.time-startTime);
			Color color = images[i].color;
			images[i].color = new Color(color.r,color.g,color.b,alpha);
		}	
	}

	public override void enter () {
		gameObject.SetActive(true);
		startTime = Time.time;
	}
	public override void exit () {
		gameObject.SetActive(false);
	}

	private void initialize()
	{
		if(texts != null && texts.Length>0)
		{
			finalTextAlpha = new float[texts.Length];
			for(int i = 0; i < texts.Length; i++)
			{
				// The alpha is read before it is zeroed. Because Start runs only once, every later
				// enter fades toward these same recorded values.
				finalTextAlpha[i] = texts[i].color.a;
				Color color = texts[i].color;
				texts[i].color = new Color(color.r,color.g,color.b,0);
			}
		}
		if(images != null && images.Length>0)
		{
			finalImageAlpha = new float[images.Length];
			for(int i = 0; i < images.Length; i++)
			{
				finalImageAlpha[i] = images[i].color.a;
				Color color = images[i].color;
				images[i].color = new Color(color.r,color.g,color.b,0);
			}
		}
	}
}
