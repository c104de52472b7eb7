using UnityEngine;

/// <summary>
/// Grows the object from zero along the curve once spawnDelay seconds have passed since the level
/// loaded.
/// </summary>
public class SpawnAnimator : MonoBehaviour
{
	//Data Members
	public AnimationCurve spawnCurve;
	public float spawnDelay;

	// Use this for initialization
	void Start ()
	{
		transform.localScale = new Vector3(0,0,1);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Time.timeSinceLevelLoad >= spawnDelay)
		{
			// The curve runs from the end of the delay, so its value at time 0 is the first
			// visible scale.
			float scale = spawnCurve.Evaluate(Time.timeSinceLevelLoad - spawnDelay);
			transform.localScale = new Vector3(scale,scale,1);
		}
	}
}
