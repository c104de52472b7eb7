/*
 * Shows a fixed set of tutorial panes side by side, laid out once in Start, and pauses the session
 * while the panel is open. Opening resets the dots, the focus and the strip position. Hiding
 * resumes play and logs the open time in whole seconds.
 */
using UnityEngine;

public class CreateTutorials : MonoBehaviour {	
	public GameObject tutorialContents;
	public RectTransform tutorialContentsRect;
	Vector2 tutorialContentsAnchorMin;
	Vector2 tutorialContentsAnchorMax;
	public float ObjectGap;
	public GameObject[] tutorialObjects;
    public Transition transition;
	public GameObject background;
	public BoardCore core;
	public ScrollScript scroll;
    private float startTime;
	
	// Use this for initialization
	void Start () {
		// These starting anchors are what resetTutorial restores, returning the strip to the first
		// pane each time it opens.
		tutorialContentsAnchorMin = tutorialContentsRect.anchorMin;
		tutorialContentsAnchorMax = tutorialContentsRect.anchorMax;
		initializePanes();
	}

	void resetTutorial () {
		scroll.resetDots();
		scroll.currentFocusTutorial = 1;
		tutorialContentsRect.anchorMin = tutorialContentsAnchorMin;
		tutorialContentsRect.anchorMax = tutorialContentsAnchorMax;
		tutorialContentsRect.offsetMax = Vector2.zero;
		tutorialContentsRect.offsetMin = Vector2.zero;
		tutorialContents.GetComponent<PanelMover>().initialize(tutorialContentsAnchorMin, tutorialContentsAnchorMax);
	}

	public void startAnimatePanel() {
		resetTutorial();
		startTime = Time.time;
		core.getSession().pause();
        background.SetActive(true);
        transition.enter();

		// Notify
		core.getDispatcher().getEvent<UIEvent>().setAction(UIEvent.Action.TAP)
			.setResponse(UIEvent.Response.POP_IN).setIdentifier("Static Tutorial").notify();
	}

	public void hidePanel() {
        core.getSession().resume();
        background.SetActive(false);
        Analytics.logTutorialStats("Duration", "Static Tutorial", (int)(Time.time - startTime));
    }

	void initializePanes() {
		for (int i = 0; i < tutorialObjects.Length; i++) {
			RectTransform eachTutorial = tutorialObjects[i].GetComponent<RectTransform>();
			Vector2 newPanelMin = eachTutorial.anchorMin;
			Vector2 newPanelMax = eachTutorial.anchorMax;
			// Pane i moves by i times ObjectGap in anchor units, so a gap of 1 places the second
			// pane one full anchor width to the right. Running this again would add the shifts a
			// second time.
			newPanelMin.x = newPanelMin.x + i * ObjectGap;
			newPanelMax.x = newPanelMax.x + i * ObjectGap;
			eachTutorial.anchorMin = newPanelMin;
			eachTutorial.anchorMax = newPanelMax;
			eachTutorial.offsetMax = Vector2.zero;
			eachTutorial.offsetMin = Vector2.zero;
		}
	}
}
