using UnityEngine;

/// <summary>
/// Offsets the local Y from its start position by maxHeight times the curve; the curve sets the
/// shape and any looping.
/// </summary>
public class BounceAnimator : MonoBehaviour {

	public AnimationCurve bounceAnim;
	public float maxHeight;
	private float startTime;
	Vector3 initialPosition;

	// Use this for initialization
	void Start () {
		startTime = Time.time;
		initialPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		float deltaY = maxHeight*bounceAnim.Evaluate(Time.time-startTime);
		transform.localPosition = new Vector3(initialPosition.x,initialPosition.y+deltaY,initialPosition.z);
	}
}
