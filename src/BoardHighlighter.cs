/*
 * Shows the selected-slot highlight and an animated guide pointing from one slot to another. It
 * subscribes to selection and session events through the core's dispatcher, so initialize must run
 * before those events fire. showGuide places and aims the guide and arms Update's animation,
 * immediately or after a delay; hideGuide cancels both.
 */
using UnityEngine;

public class BoardHighlighter : MonoBehaviour {

    public GameObject highlightImage;
    public GameObject guide;
    public GameObject outline;

    public AnimationCurve guideAnim;
    public AnimationCurve guideAlpha;
    public float guideSpeed = 1f;
    private BoardCore core;
    private float guideOffset;
    private Vector3 guideDirection;
    private float guideRange;
    private bool animateGuide = false;
    private SpriteRenderer guideRenderer;
    private float startTime;
    
    public void initialize(BoardCore core) {
        this.core = core;
        core.getDispatcher().register<SelectionChangeEvent>(onSelectionChangeEvent);
        core.getDispatcher().register<SessionEvent>(onSessionEvent);
        // Null if the guide's renderer is not a SpriteRenderer, which Update needs for its alpha
        // changes.
        guideRenderer = guide.GetComponent<Renderer>() as SpriteRenderer;
        // The guide's half height; it is taken off the travel distance so the guide stops short of
        // the end slot's centre.
        guideOffset = guide.GetComponent<Renderer>().bounds.extents.y;
    }

    void onSelectionChangeEvent(GameEvent evt) {
        SelectionChangeEvent slotEvt = evt as SelectionChangeEvent;
        highlightSlot(slotEvt.getSelectedSlot());
    }

    void onSessionEvent(GameEvent evt) {
        SessionEvent sessionEvent = evt as SessionEvent;
        // Any session state other than PLAYING clears the highlight.
        if (sessionEvent.getState() != BoardSession.GameState.PLAYING) {
            highlightSlot(null);
        }
    }

    public void highlightSlot(SlotControl slot) {
        if (highlightImage != null) {
            if (slot == null) {
                highlightImage.GetComponent<Renderer>().enabled = false;
            }
            else {
                highlightImage.GetComponent<Renderer>().enabled = true;
                // The image is re-parented to the slot so it follows that slot; its z comes from
                // this highlighter's own transform.
                highlightImage.transform.parent = slot.transform;
                // To preserve local z
                highlightImage.transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
            }
        }
    }

    public void showGuide(SlotControl start, SlotControl end, float delay = 0) {
        // Setup parent and base position
        guide.transform.parent = start.transform;
        guide.transform.localPosition = Vector3.zero;

        // Compute direction and necessary rotation
        guideDirection = end.transform.position - start.transform.position;
        guideRange = guideDirection.magnitude - guideOffset;
        guideDirection.Normalize();

        float angle = Mathf.Atan2(guideDirection.y, guideDirection.x) * Mathf.Rad2Deg;
        // The sprite points along its local up axis, hence the 90 degree offset: a direction of
        // (1, 0) gives atan2 0 and a rotation of -90, turning local up toward +x.
        guide.transform.rotation = Quaternion.Euler(0, 0, angle - 90);

        if (end != null) {
            outline.transform.parent = end.transform;
            outline.transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
        }

        if (delay <= 0) {
            showGuideNow();
        }
        else {
            Invoke("showGuideNow", delay);
        }
    }

    void showGuideNow() {
        startTime = Time.time;
        guide.GetComponent<Renderer>().enabled = true;
        outline.GetComponent<Renderer>().enabled = true;
        animateGuide = true;
    }

    public void hideGuide() {
        // A guide still waiting on its delay must not show after it was hidden.
        CancelInvoke();
        guide.GetComponent<Renderer>().enabled = false;
        outline.GetComponent<Renderer>().enabled = false;
        animateGuide = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (animateGuide) {
            // Both curves are sampled at elapsed time times guideSpeed; Vector3.Lerp clamps
            // progress to 0..1, so the guide stays between the start slot and guideRange along the
            // direction.
            float progress = guideAnim.Evaluate((Time.time - startTime) * guideSpeed);
            guide.transform.localPosition = Vector3.Lerp(Vector3.zero, guideDirection * guideRange, progress);
            Color c = guideRenderer.color;
            c.a = guideAlpha.Evaluate((Time.time - startTime) * guideSpeed);
            guideRenderer.color = c;
        }
	}
}
