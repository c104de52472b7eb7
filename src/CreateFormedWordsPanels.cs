/*
 * Builds a horizontally paged panel of formed words and their meanings, pausing the session while
 * it is open. startAnimatePanel fills it from the matcher's matched words, and
 * initializeMintedPanels fills it from one word. Both reset the strip to the first page, clone the
 * template once per unique word, lay the clones out side by side and set the navigation buttons.
 * hidePanel destroys the clones, clears the duplicate set, resumes the session and logs how long
 * the panel stayed open.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateFormedWordsPanels : MonoBehaviour {	
	public GameObject formedWordContents;
	public GameObject formedWordContent;
	public RectTransform formedWordContentsRect;
	Vector2 formedWordContentsAnchorMin;
	Vector2 formedWordContentsAnchorMax;
	public float ObjectGap;
	public List<GameObject> formedWordObjects;
    public Transition transition;
	public GameObject background;
	public BoardCore core;
	public FormedWordScrollScript scroll;
    public GameObject rightButton;
    public GameObject leftButton;
    private WordMatcher matcher;
    private HashSet<string> formedWordSet = new HashSet<string>();
    private float startTime;
	
	// Use this for initialization
	void Start () {
        matcher = core.getMatcher();
		// The starting anchors are kept so that each opening can return the content strip to the
		// first page.
		formedWordContentsAnchorMin = formedWordContentsRect.anchorMin;
		formedWordContentsAnchorMax = formedWordContentsRect.anchorMax;
	}

	void resetFormedWords () {
		// Focus is 1-based, and resetting it together with the anchors keeps the scroll script and
		// the strip position in step.
		scroll.currentFocusFormedWord = 1;
		formedWordContentsRect.anchorMin = formedWordContentsAnchorMin;
		formedWordContentsRect.anchorMax = formedWordContentsAnchorMax;
		formedWordContentsRect.offsetMax = Vector2.zero;
		formedWordContentsRect.offsetMin = Vector2.zero;
		formedWordContents.GetComponent<PanelMover>().initialize(formedWordContentsAnchorMin, formedWordContentsAnchorMax);
	}

	public void startAnimatePanel() {
		// This only opens while the session is PLAYING, so a paused session is not paused again or its
		// panels rebuilt.
		if (core.getSession().getSessionState() == BoardSession.GameState.PLAYING) {
			resetFormedWords();
			initializeFormedPanels();
			startTime = Time.time;
			core.getSession().pause();
			scroll.navigationButtonEnabler();
			background.SetActive(true);
			transition.enter();
			
			// Notify
			core.getDispatcher().getEvent<UIEvent>().setAction(UIEvent.Action.TAP)
				.setResponse(UIEvent.Response.POP_IN).setIdentifier("Formed Word Meanings").notify();
		}
	}

	public void hidePanel() {
		for (int i = 0; i < formedWordObjects.Count; i++) {
			Destroy(formedWordObjects[i]);
		}

		// Clearing both the list and the word set lets the next opening rebuild every panel,
		// including words shown before.
		formedWordObjects.Clear();
        formedWordSet.Clear();
        core.getSession().resume();
        background.SetActive(false);
        // Duration is logged in whole seconds and truncated, so 4.8 s open logs 4.
        Analytics.logFormedWordStats("Duration", "Formed Word Meanings", (int) (Time.time-startTime));
    }

	void initializeFormedPanels() {
		foreach(MatchInfo match in matcher.getMatchedWords()) {
		    addItem(match.wordInfo, match.isNew);
		}

		layoutItems();
	}

    public void initializeMintedPanels(WordProvider.WordInfo info) {
        resetFormedWords();
        addItem(info, false);
        startTime = Time.time;
        // Unlike startAnimatePanel, this opens without checking that the session is PLAYING.
        core.getSession().pause();
        scroll.navigationButtonEnabler();
        background.SetActive(true);
        transition.enter();
        layoutItems();
        core.getDispatcher().getEvent<UIEvent>().setAction(UIEvent.Action.TAP)
            .setResponse(UIEvent.Response.POP_IN).setIdentifier("Minted Word Meanings").notify();
    }

	void addItem(WordProvider.WordInfo wordInfo, bool isNew) {
        // Panels are keyed by word text, so a word matched more than once gets only one panel.
        if (!formedWordSet.Contains(wordInfo.word)) {
            GameObject newItem = Instantiate(formedWordContent);
            // Each clone becomes a sibling of the template, and its type text is left empty.
            newItem.transform.parent = formedWordContent.transform.parent;
            FormedWordTemplate formedWordTemplate = newItem.GetComponent<FormedWordTemplate>();
            formedWordTemplate.wordMeaning(wordInfo.word, string.Empty, wordInfo.meaning);
            formedWordSet.Add(wordInfo.word);
            newItem.transform.localPosition = Vector3.zero;
            newItem.transform.localScale = Vector3.one;
            newItem.SetActive(true);
            
            // Add new words to the front of the list
            if (isNew) {
                formedWordObjects.Insert(0, newItem);
            } else {
                formedWordObjects.Add(newItem);
            }
        }
	}

	void layoutItems() {
		for (int i = 0; i < formedWordObjects.Count; i++) {
			RectTransform panelRect = formedWordObjects[i].GetComponent<RectTransform>();
			Vector2 newPanelMin = panelRect.anchorMin;
			Vector2 newPanelMax = panelRect.anchorMax;
			// Panel i is shifted by i times ObjectGap in anchor units. With anchors 0 to 1 and a
			// gap of 1, the third panel spans 2 to 3.
			newPanelMin.x = newPanelMin.x + i * ObjectGap;
			newPanelMax.x = newPanelMax.x + i * ObjectGap;
			panelRect.anchorMin = newPanelMin;
			panelRect.anchorMax = newPanelMax;
			panelRect.offsetMax = Vector2.zero;
			panelRect.offsetMin = Vector2.zero;
		}
        // The arrow buttons appear only when there are two or more panels.
        if ((formedWordObjects.Count) <= 1)
        {
            rightButton.SetActive(false);
            leftButton.SetActive(false);
        }
        else
        {
            rightButton.SetActive(true && (formedWordObjects.Count > 1));
            leftButton.SetActive(true && (formedWordObjects.Count > 1));
        }
    }
}
