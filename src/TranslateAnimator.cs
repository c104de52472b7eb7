using UnityEngine;

public class TranslateAnimator : MonoBehaviour {
	public float speed;
	public float distance;
	private float startTime;
	private Vector3 startPos, endPos;
	
	// Use this for initialization
	void Start () {
		startTime = Time.time;
		startPos = transform.position;
		// The end point is distance units along the object's local right axis, so rotating the
		// object changes the direction of travel.
		endPos = startPos+(transform.rotation*Vector2.right*distance);
	}
	
	// Update is called once per frame
	void Update () {
		// The lerp factor grows with speed; at speed 2 the end is reached after half a second.
		transform.localPosition = Vector3.Lerp(startPos, endPos, (Time.time-startTime)*speed);
		// Lerp clamps at the end point, so the distance reaches exactly zero and the loop restarts
		// from the start position.
		if(Vector3.Distance(transform.localPosition,endPos)<=0f){
			transform.localPosition = startPos;
			startTime = Time.time;
		}
	}
}
