using UnityEngine;

public class TranslateAnimator : MonoBehaviour {
	public float speed;
	public float distance;
	private float startTime;
	private Vector3 startPos, endPos;
	
	// Use this for initialization
	void Start () {
		startTime = Time.time;
		startPos = transform.localPosition;
		// The end point is distance units along the object's local right axis, so rotating the
		// object changes the direction of travel.
		endPos = startPos+(transform.localRotation*Vector2.right*distance);
	}
	
	// Update is called once per frame
	void Update () {
		// The lerp factor grows with speed; at speed 2 the end is reached after half a second.
		transform.localPosition = Vector3.Lerp(startPos, endPos, (Time.time-startTime)*speed);
		// Lerp clamps at the end point; once the lerp factor reaches 1 the loop restarts from the
		// start position.
		if((Time.time-startTime)*speed >= 1f){
			transform.localPosition = startPos;
			startTime = Time.time;
		}
	}
}
