using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the attached Image's alpha over about fadeTime seconds along the curve.
/// </summary>
public class Fader : MonoBehaviour {

	// Exposed
	public AnimationCurve fadeCurve;
	public float fadeTime = 1;

	//Data Members
	private Image image;
	private float finalAlpha;
	private Color color;

	//==========================================================
	// MonoBehaviour CallBacks
	//==========================================================
	void Start()
	{
		image = GetComponent<Image>();
		color = image.color;
	}
		
	//==========================================================
	// Public Interface
	//==========================================================
	public void fadeOut()
	{
		if( enabled )
		{
			// fadeOut heads to alpha 1, covering the screen; fadeIn heads to 0, revealing it.
			finalAlpha = 1;
			StartCoroutine(fadeRoutine());
		}
	}

	public void fadeIn()
	{
		if( enabled )
		{
			image.enabled = true;
			finalAlpha = 0;
			StartCoroutine(fadeRoutine());
		}
	}

	//==========================================================
	// Private Helpers
	//==========================================================
	
	private IEnumerator fadeRoutine()
	{
		// The step count is taken from the current frame time, so the real duration follows later
		// frame rates; e.g. 1 s at 0.016 s per frame gives 62 steps.
		float steps = (int)(fadeTime/Time.deltaTime);
		
		float startAlpha = color.a;
		for(float i = 1; i <= steps ;i++)
		{
			// i/steps runs from 1/steps up to 1, so the last step reaches the curve's end; with no
			// whole step the loop does not run.
			float factor = fadeCurve.Evaluate(i/steps);
			color.a = Mathf.Lerp(startAlpha,finalAlpha,factor);
			image.color = color;
			yield return null;
		}
	}
}
