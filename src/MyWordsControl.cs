/*
 * Slide-in panel that shows the current game's tracker totals and the words found so far, and
 * pauses the session while shown. toggle flips between show and hide and reports a UIEvent tap
 * either way. Each show refills the list from the tracker's found words, reusing rows from earlier
 * shows and creating new ones only when more words exist than rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MyWordsControl : MonoBehaviour {

	public BoardCore core;
	public Text scoreText;
	public Text bonusText;
	public Text connectionsText;
	public Text fullLengthText;
	public Text multiplierText;
	/// <summary>
	/// Rows persist across shows; the list only grows, and spare rows are deactivated rather than
	/// destroyed.
	/// </summary>
	private List<ItemControl> items = new List<ItemControl> (30);
	public GameObject listView;
	public GameObject itemPrefab;
	public GameObject backButton;
	public GameObject settingsButton;
	private Animator animator;
	public bool isShown;
	private WordTracker tracker;
	// Use this for initialization

	void Start () {
		animator = GetComponent<Animator>();
		tracker = core.getTracker();
	}

	/// <summary>
	/// Replaces the tracker taken from core in Start, so later shows read from this one.
	/// </summary>
	public void setWordTracker(WordTracker tracker) {
		this.tracker = tracker;
	}


	public void toggle() {
		if (!isShown) {
			show();
		} else {
			hide();
		}
		// Sent after either branch, so the event does not say whether the panel opened or closed.
		core.getDispatcher().getEvent<UIEvent>().setAction(UIEvent.Action.TAP).setResponse(UIEvent.Response.SLIDE_IN).setIdentifier("Words Minted").notify();
	}

	public void show() {
		core.getSession().pause ();
		isShown = true;
		animator.SetBool ("Show",isShown);
		scoreText.text = "" + tracker.totalScore;
		bonusText.text = "" + tracker.bonusPoints;
		connectionsText.text = "" + tracker.bonusIntersections;
		fullLengthText.text = "" + tracker.bonusFullLength;
		multiplierText.text = "" + tracker.bonusMultiplier;
		refreshList (tracker.getFoundWords());
	}

	public void hide() {
		core.getSession().resume ();
		isShown = false;
		animator.SetBool ("Show",isShown);
	}

	public void onHideComplete() {
	}

	//reset would be called each time the table is opened.
	private void refreshList(HashSet<MatchInfo> foundWords) {
		// HashSet enumeration order is not defined, so words may be listed in any order.
		HashSet<MatchInfo>.Enumerator words = foundWords.GetEnumerator();
		// Rows beyond the words found are hidden, so words of an earlier tracker do not stay listed.
		foreach (ItemControl item in items) {
			// Each pooled row takes the next word. Example: 30 rows and 12 words leave rows 13 to
			// 30 inactive; 35 words fill all 30 rows and the loop below adds 5 new rows.
			bool found = words.MoveNext();
			item.gameObject.SetActive(found);
			if (found) {
				item.setWord(words.Current);
			}
		}
		while (words.MoveNext ()) {
			GameObject go = Instantiate (itemPrefab);
			go.SetActive (true);
			go.transform.SetParent(listView.transform);
			go.transform.localScale = Vector3.one;
			ItemControl item = go.GetComponent<ItemControl>();
			item.setWord(words.Current);
			items.Add (item);
		}
	}
}
