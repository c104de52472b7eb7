/*
 * initialize must be called with the board core before any other method, since it stores the core,
 * registers this object as key and aux input listener and subscribes to post-game and score update
 * events. Back presses pause the session and ask to exit; the answer resumes it and then quits on
 * the first game or returns to the title scene. Score updates show floating texts for each
 * non-zero bonus, staggered one second apart.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class UIControl : MonoBehaviour, BoardInput.KeyListener, BoardInput.AuxInputListener {
	public string titleScreen = "scene_title";
	public GameOverPanelControl gameOverPanel;
	public PopupManager popupManager;
	public FloatOutText floatOutText;
	public float showPanelDelay = 3;
	public float showPointsDelay = 0.2f;
	public float floatKillTime = 3;
	public Color[] floatColors;

	public GameObject preview;
	public BubbleManager bubbleManager;
	public string previewBubbleText;

	protected BoardCore core;
    private BoardInput input;
    private Bubble previewBubble = null;

	public virtual void initialize (BoardCore core) {
        UnityEngine.Debug.Log("UIControl initialize");
		this.core = core;

		this.input = core.getInput ();
		this.input.setKeyListener (this);
        this.input.setAuxInputListener(this);

		core.getDispatcher ().register<PostGameEvent> (this.onPostGameEvent);
		core.getDispatcher ().register<ScoreUpdateEvent> (this.onScoreUpdateEvent);
		gameOverPanel.initialize ();
	}

	public void onBackPressed() {
		// A back press while already paused is ignored, so popups do not pile up.
		if (core.getSession ().getSessionState () != BoardSession.GameState.PAUSED) {
			core.getSession ().pause ();
			popupManager.getPopup2Btn ().show("Do you really want to exit?", "YES", "NO", onExitPopupAction);
		}
	}

	public void onPreviewTileTapped (GameObject previewTile) {
		// Any earlier bubble is killed even when not playing, so a tap outside play only clears
		// it.
		if (previewBubble != null) {
			previewBubble.kill ();
		}
		if (core.getSession().getSessionState() == BoardSession.GameState.PLAYING) {
			previewBubble = bubbleManager.attachBubble (previewBubbleText, preview, BubbleManager.BubbleType.SMALL_ARROW_TR);
			previewBubble.hideIn (3);
		}
	}

	public void showMessage (string messageText, string buttonText, Action callback, float delay = 0) {
		popupManager.getPopup1Btn().show (messageText, buttonText, callback, delay);
	}

	public void showMessage (string titleText, string messageText, string buttonText, Action callback, float delay = 0) {
		popupManager.getPopup1Btn().show (titleText, messageText, buttonText, callback, delay);
	}

	private void onScoreUpdateEvent (GameEvent evt) {
		ScoreUpdateEvent scoreEvent = (evt as ScoreUpdateEvent);
		// The letter score shows at the base delay, and each later bonus adds one second; for
		// example, with 0.2 and a kill time of 3, a letter score plus an interlocking bonus show
		// at 0.2 and 1.2, and the next delay becomes 2.7.
		float delay = showPointsDelay;
		if (scoreEvent.getTotalBaseScore() > 0) {
			floatOutText.make ("LETTER SCORE: " + scoreEvent.getTotalBaseScore (), floatColors[0], floatKillTime).show (delay);
		}
		if (scoreEvent.getConnectionBonus() > 0) {
			delay += 1;
			floatOutText.make ("INTERLOCKING BONUS: " + scoreEvent.getConnectionBonus (), floatColors[0], floatKillTime).show (delay);
		}
		if (scoreEvent.getFullLengthBonus() > 0) {
			delay += 1;
			floatOutText.make ("FULL LENGTH BONUS: " + scoreEvent.getFullLengthBonus (), floatColors[0], floatKillTime).show (delay);
		}
		if (scoreEvent.getBoosterTileBonus() > 0) {
			delay += 1;
			floatOutText.make ("BOOSTER TILE BONUS: " + scoreEvent.getBoosterTileBonus (), floatColors[0], floatKillTime).show (delay);
		}
		if (scoreEvent.getSpecialWordBonus() > 0) {
			delay += 1;
			floatOutText.make ("SURPRISE WORD BONUS: " + scoreEvent.getSpecialWordBonus (), floatColors[0], floatKillTime).show (delay);
		}
		scoreEvent.setNextDelay (delay + floatKillTime / 2);
	}

	private void onPostGameEvent (GameEvent evt) {
		showGameOverPanel ();
	}

    public void onExitPopupAction(bool exit) {
		// The session is resumed for either answer, before any quit or scene change.
		core.getSession().resume ();
        if (exit) {
			if (DataManager.instance.policy.isFirstGame ()) {
				Application.Quit ();
			} else
				gotoTitleScreen ();
		}
    }

    private void showGameOverPanel() {
		gameOverPanel.show ();
	}

	public void gotoTitleScreen () {
		// Ads are handled and the session exited before the title scene is loaded by name.
		AdsManager.instance.showInterstitialAd ("Game Exit");
		AdsManager.instance.showBannerAd (false);
		core.getSession ().exit ();
        Application.LoadLevel (titleScreen);
    }
}
