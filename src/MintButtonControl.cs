/*
 * Drives the mint button through the Animator's "Show" flag in response to game events. A score
 * update stores its next delay. The next words-formed event with at least one word, outside game
 * over, shows the button after that delay and then resets the delay to 0. Game over or minting
 * hides it, and minting also sends a MintEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class MintButtonControl : MonoBehaviour {

	public BoardCore core;
	private Animator animator;
	private float showDelay;

	// Use this for initialization
	void Start () {
		core.getDispatcher().register<WordsFormedEvent>(onWordsFormedEvent);
		core.getDispatcher().register<ScoreUpdateEvent>(1,onScoreUpdateEvent);
		core.getDispatcher().register<GameOverEvent>(1,onGameOverEvent);
		animator = GetComponent<Animator>();
	}
	
	private void onWordsFormedEvent(GameEvent evt) {
		WordsFormedEvent wordsFormedEvent = (evt as WordsFormedEvent);
		if (wordsFormedEvent.getWordCount()>0 && core.getSession().getSessionState() != BoardSession.GameState.GAME_OVER) {
			Invoke ("showMintButtonNow",showDelay);
		} else {
			showMintButton(false); // initial state needed for game init sequence.
		}
		// Reset so a delay from one score update applies only to the next words-formed event.
		showDelay = 0;
	}

	private void onScoreUpdateEvent(GameEvent evt) {
		showDelay = evt.getNextDelay();
	}

	private void onGameOverEvent(GameEvent evt) {
		showMintButton(false);
	}
	
	private void showMintButtonNow() {
		animator.SetBool("Show",true);
	}

	public void showMintButton(bool show) {
		animator.SetBool("Show",show);
	}

	public void mintWords() {
		showMintButton(false);
		core.getDispatcher().notify<MintEvent>();
	}

}
