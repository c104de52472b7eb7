using UnityEngine;

/// <summary>
/// Shakes along local X around the origin, not around the original position.
/// </summary>
public class Shaker : MonoBehaviour {
	
	// Public Members
	public AnimationCurve shakeCurve;
	public bool shouldShake;
	public float shakeAmplitude = 1;
	
	//Data Members
	private float startTime;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(shouldShake)
		{
			float shake = shakeAmplitude * shakeCurve.Evaluate(Time.time-startTime);
			transform.localPosition = new Vector3(shake,0,0);

		}
	}
	
	public void shake(float duration)
	{
		startTime = Time.time;
		shouldShake = true;
		// Stop snaps the position back to zero after the duration, whatever the curve's last
		// value.
		Invoke("stopShake",duration);
	}
	
	public void stopShake()
	{
		transform.localPosition = Vector3.zero;
		shouldShake = false;
	}
}
