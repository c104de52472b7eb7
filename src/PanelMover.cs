/*
 * Slides a RectTransform horizontally by moving its anchor x values at scrollingSpeed per second
 * toward target anchors. move shifts the targets by scrollLength and starts the motion. Each
 * Update step snaps to the target and stops once both anchors reach or pass it in the move
 * direction. Offsets are zeroed so the rect exactly fills its anchors.
 */
using UnityEngine;

public class PanelMover : MonoBehaviour {

	public float scrollingSpeed;
	public bool movePanel;
	public float finalAnchorMinX;
	public float finalAnchorMaxX;
	private SwipeHandler.Direction moveDir;
	private RectTransform rectTransform;
	// Use this for initialization
	void Start () {
		rectTransform = transform as RectTransform;
	}
	
	// Update is called once per frame
	void Update () {
		if (movePanel) {
			animatePanel ();
		}
	}

	private void animatePanel() {
		float newMin = 0;
		float newMax = 0;
		if (moveDir == SwipeHandler.Direction.RIGHT) { 
			newMin = rectTransform.anchorMin.x + scrollingSpeed * Time.deltaTime;
			newMax = rectTransform.anchorMax.x + scrollingSpeed * Time.deltaTime;
		} else if (moveDir == SwipeHandler.Direction.LEFT) {
			newMin = rectTransform.anchorMin.x - scrollingSpeed * Time.deltaTime;
			newMax = rectTransform.anchorMax.x - scrollingSpeed * Time.deltaTime;
		}
		// Example: speed 2, target min 1 and current min 0.9 with a 0.1 s frame give 1.1, which
		// passes the target, so the anchors snap to 1 and the movement stops.
		if ((newMin >= finalAnchorMinX && newMax >= finalAnchorMaxX) && (moveDir == SwipeHandler.Direction.RIGHT)) {
			movePanel = false;
			newMin = finalAnchorMinX;
			newMax = finalAnchorMaxX;
		}
		else if ((newMin <= finalAnchorMinX && newMax <= finalAnchorMaxX) && (moveDir == SwipeHandler.Direction.LEFT)) {
			movePanel = false;
			newMin = finalAnchorMinX;
			newMax = finalAnchorMaxX;
		}
		rectTransform.anchorMin = new Vector2 (newMin, rectTransform.anchorMin.y);
		rectTransform.anchorMax = new Vector2 (newMax, rectTransform.anchorMax.y);
		rectTransform.offsetMax = Vector2.zero;
		rectTransform.offsetMin = Vector2.zero;
	}

	public void initialize(Vector2 anchorMin, Vector2 anchorMax) {
		this.finalAnchorMinX = anchorMin.x;
		this.finalAnchorMaxX = anchorMax.x;
	}

	/// <summary>
	/// Targets accumulate, so two quick moves of 0.5 add 1.0 to both targets; initialize sets the
	/// base targets.
	/// </summary>
	public void move(SwipeHandler.Direction dir,float scrollLength) {
		finalAnchorMinX+=scrollLength;
		finalAnchorMaxX+=scrollLength;
		movePanel = true;
		moveDir = dir;
	}
}
