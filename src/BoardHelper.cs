/*
 * Shows timed hint bubbles to players judged to need help, and keeps two counters in PlayerPrefs:
 * how many times the player has minted, and the most connected words minted at once. Start decides
 * once, from the local data provider, whether help is needed. Minting bumps and saves both
 * counters and removes any mint hint. Forming words may show a new hint at the mint button, which
 * replaces the previous one and hides itself after bubbleShowTime seconds.
 */
using UnityEngine;

public class BoardHelper : MonoBehaviour {

	private const string KEY_MINT_COUNT = "bh-mic";
	private const string KEY_MAX_CONN 	= "bh-mac";

	public BubbleManager bubbleManager;

	private Bubble mintButtonBubble;
	private Bubble previewTileBubble;

	public bool needsAssist;

	private int mintCount;
	private int maxConnects;

	public float bubbleShowTime = 5;

	public int highScoreHelpThresh 		= 250;
	public int connPromptInterval 		= 4;

	// Use this for initialization
	void Start () {
		loadMetrics();
	}

	public void notifyMint(int connectedWords) {
		incrementMints();
		updateMaxConnects(connectedWords);
		clearMintButtonBubble();
	}

	public void notifyGameOver() {

	}

	public void notifyWordsFormed(int connectedWords) {
		if (needsAssist) {
			if (mintCount == 0) {
				// This prompt is shown again on every word formed until the first mint is
				// recorded.
				mintButtonBubble = showBubble("Press MINT\nto submit", BubbleManager.Marker.MINT_BUTTON, BubbleManager.BubbleType.SMALL_ARROW_BM, mintButtonBubble);
			} else if (maxConnects < 2 && mintCount %connPromptInterval == 0) {
				if (connectedWords < 2) {
					mintButtonBubble = showBubble("Connect 2 or more words for bonus points", BubbleManager.Marker.MINT_BUTTON, BubbleManager.BubbleType.SMALL_ARROW_BM, mintButtonBubble);
				} else if (connectedWords < 3) {
					mintButtonBubble = showBubble("Awesome! Mint connected words for bonus points", BubbleManager.Marker.MINT_BUTTON, BubbleManager.BubbleType.SMALL_ARROW_BM, mintButtonBubble);
				}
			}
		}
	}

	public void notifyPreviewTileTapped() {
		// Only notifyExit clears this field; the bubble hiding itself does not. Later taps
		// therefore show nothing until the player exits.
		if (previewTileBubble == null) {
			previewTileBubble = showBubble("This is a preview of the next letter", BubbleManager.Marker.NEXT_BUTTON, BubbleManager.BubbleType.SMALL_ARROW_TR);
		}
	}

	public void notifyExit() {
		clearMintButtonBubble();
		clearPreviewTileBubble();
	}

	private Bubble showBubble(string text, BubbleManager.Marker marker, BubbleManager.BubbleType type, Bubble old = null) {
		if (old != null) {
			old.kill();
		}
		Bubble ret = bubbleManager.attachBubble(text, marker, type);
		ret.hideIn(bubbleShowTime);
		return ret;
	}

	private void incrementMints() {
		this.mintCount++;
		PlayerPrefs.SetInt(KEY_MINT_COUNT, mintCount);
	}

	private void updateMaxConnects(int count) {
		if (maxConnects < count) {
			this.maxConnects = count;
			PlayerPrefs.SetInt(KEY_MAX_CONN, maxConnects);
		}
	}

	private void loadMetrics() {
		needsAssist = !DataManager.instance.localProvider.hasConnectedWords() 
						&& DataManager.instance.localProvider.getHighScore() < highScoreHelpThresh;

		this.mintCount = PlayerPrefs.GetInt(KEY_MINT_COUNT, 0);
		this.maxConnects = PlayerPrefs.GetInt(KEY_MAX_CONN, 0);
	}

	private void clearMintButtonBubble() {
		if (mintButtonBubble != null) {
			mintButtonBubble.kill();
			mintButtonBubble = null;
		}
	}

	private void clearPreviewTileBubble() {
		if (previewTileBubble != null) {
			previewTileBubble.kill();
			previewTileBubble = null;
		}
	}
}
