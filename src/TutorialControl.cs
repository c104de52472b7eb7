/*
 * Runs a scripted three-stage tutorial on the board: forming one word, forming two connected
 * words, and moving a tile to uncover a word. The game reports events through action, and each
 * stage is a small state machine over curStep. BEGIN lays out fixed tiles and a hint bubble, a
 * TILE_MOVED that produces a word match shows a mint hint, and MINT removes the word and schedules
 * nextMode. After the last stage the tutorial is marked complete in PlayerPrefs, closing tiles
 * appear and a scene loads. Only one hint bubble is tracked at a time, through lastBubble.
 */
using UnityEngine;

public class TutorialControl : MonoBehaviour {
	private const string KEY_TUTORIAL_COMPLETED = "tutorial-completed";
	private const string KEY_FIRSTTIME_PLAY 	= "firsttime-play";

	public string titleScene 						= "scene_title";
	public string playScene							= "scene_main";

	public GameObject nextButton;
	public BubbleManager bubbleManager;
	public GameObject goTilePrefab;

	private BoardControl boardControl;
	private Bubble lastBubble;

	/// <summary>
	/// Chooses which stage handler action calls; nextMode advances it, and OFF makes action ignore
	/// every event.
	/// </summary>
	public TutorialMode tutorialMode;

	private TutorialAction lastAction;

	public enum TutorialAction {
		BEGIN,
		TILE_MOVED,
		MINT,
		INC
	}
	private TutorialStep curStep;
	public enum TutorialMode {
		OFF,
		SINGLE_WORD,
		CONNECTED_WORDS,
		UNCOVER_WORD
	}
	private enum TutorialStep {
		EMPTY,
		INITIAL_LAYOUT,
		FIRST_WORD_FORMED,
		SECOND_WORD_FORMED,
		WORD_MINTED
	}

	private TileControl letterMoved;

	public GameObject backButton;

	// Use this for initialization
	void Start () {
		boardControl = GetComponent<BoardControl>();
		if (tutorialMode != TutorialMode.OFF) {
			Analytics.logScreen("Tutorial Screen");
		}
		curStep = TutorialStep.EMPTY;
		// The back button is shown only after the first-time-play flag has been cleared in
		// PlayerPrefs.
		if (backButton != null && !isFirstTimePlay()) {
			backButton.SetActive(true);
		}
	}

	/// <summary>
	/// Sends an event to the current stage's step handler. Each handler reacts only to the single
	/// action its current step waits for and ignores all others.
	/// </summary>
	public void action(TutorialAction tutorialAction) {
		switch(tutorialMode) {
		case TutorialMode.SINGLE_WORD:
			handleSingleWordAction(tutorialAction);
			break;
		case TutorialMode.CONNECTED_WORDS:
			handleConnectedWordsAction(tutorialAction);
			break;
		case TutorialMode.UNCOVER_WORD:
			handleUncoverWordAction(tutorialAction);
			break;
		}
		lastAction = tutorialAction;
	}

	public void handleSingleWordAction(TutorialAction action) {
		switch(curStep) {
		case TutorialStep.EMPTY:
			if (action == TutorialAction.BEGIN) {
				TileControl tile;
				tile = boardControl.placeTile("P", 1, 0); tile.appear(); tile.setLocked();
				tile = boardControl.placeTile("L", 1, 1); tile.appear(); tile.setLocked();
				// 'A' is the only tile in this layout that is not locked.
				tile = boardControl.placeTile("A", 0, 2); tile.appear();
				tile = boardControl.placeTile("Y", 1, 3); tile.appear(); tile.setLocked();

				boardControl.soundManager.playSpawnSound();

				showBubble("Move 'A' to form a word", boardControl.getSlot(0, 2).gameObject, BubbleManager.BubbleType.SMALL_ARROW_BM);
				curStep = TutorialStep.INITIAL_LAYOUT;
			}
			break;

		case TutorialStep.INITIAL_LAYOUT:
			if (action == TutorialAction.TILE_MOVED) {
				bool hasMatch = boardControl.highlightWordMatches();
				boardControl.showMintButton(hasMatch);

				if (hasMatch) {
					hideLastBubble();
					boardControl.getTile(1,2).setLocked();
					showBubble("Great! Press to mint the word", BubbleManager.Marker.MINT_BUTTON, BubbleManager.BubbleType.SMALL_ARROW_BM);
					curStep = TutorialStep.FIRST_WORD_FORMED;
				}
			}
			break;

		case TutorialStep.FIRST_WORD_FORMED:
			if (action == TutorialAction.MINT) {
				boardControl.removeWordMatches();

				hideLastBubble();
				curStep = TutorialStep.WORD_MINTED;
				// nextMode is looked up by name and runs 0.6 s later, starting the next stage with
				// BEGIN. No case handles WORD_MINTED, so further events are ignored until then.
				Invoke("nextMode", 0.6f);
			}
			break;
		}
	}

	public void handleConnectedWordsAction(TutorialAction action) {
		switch(curStep) {
		case TutorialStep.EMPTY:
			if (action == TutorialAction.BEGIN) {
				hideLastBubble();
				TileControl tile;
				tile = boardControl.placeTile("R", 1, 0); tile.appear();
				tile = boardControl.placeTile("A", 0, 3); tile.appear(); tile.setLocked();
				tile = boardControl.placeTile("Y", 0, 4); tile.appear(); tile.setLocked();
				tile = boardControl.placeTile("E", 1, 2); tile.appear(); tile.setLocked();
				tile = boardControl.placeTile("D", 2, 2); tile.appear(); tile.setLocked();

				boardControl.soundManager.playSpawnSound();
				showBubble("Move 'R' to form two connected words", boardControl.getSlot(0, 2).gameObject, BubbleManager.BubbleType.SMALL_ARROW_BM);

				curStep = TutorialStep.INITIAL_LAYOUT;
			}
			break;
		case TutorialStep.INITIAL_LAYOUT:
			if (action == TutorialAction.TILE_MOVED) {
				bool hasMatch = boardControl.highlightWordMatches();
				boardControl.showMintButton(hasMatch);

				if (hasMatch) {
					hideLastBubble();

					boardControl.getTile(0,2).setLocked();
					showBubble("Awesome! Mint connected words for bonus points", BubbleManager.Marker.MINT_BUTTON, BubbleManager.BubbleType.SMALL_ARROW_BM);

					curStep = TutorialStep.FIRST_WORD_FORMED;
				}
			}
			break;

		case TutorialStep.FIRST_WORD_FORMED:
			if (action == TutorialAction.MINT) {
				boardControl.removeWordMatches();

				hideLastBubble();
				curStep = TutorialStep.WORD_MINTED;
				Invoke("nextMode", 0.6f);
			}
			break;
		}
	}

	public void handleUncoverWordAction(TutorialAction action) {
		switch(curStep) {
		case TutorialStep.EMPTY:
			if (action == TutorialAction.BEGIN) {
				TileControl tile;
				tile = boardControl.placeTile("E", 1, 0); tile.appear(); tile.setLocked();
				tile = boardControl.placeTile("A", 1, 1); tile.appear(); tile.setLocked();
				tile = boardControl.placeTile("S", 1, 2); tile.appear(); tile.setLocked();
				tile = boardControl.placeTile("Y", 1, 3); tile.appear(); tile.setLocked();
				tile = boardControl.placeTile("D", 1, 4); tile.appear();
				// The tile is kept so the moved 'D' can be locked once the hidden word is formed.
				this.letterMoved = tile;
				boardControl.soundManager.playSpawnSound();

				showBubble("Move 'D' elsewhere", boardControl.getSlot(0,4).gameObject, BubbleManager.BubbleType.SMALL_ARROW_BR);

				curStep = TutorialStep.INITIAL_LAYOUT;
			}
			break;
		case TutorialStep.INITIAL_LAYOUT:
			if (action == TutorialAction.TILE_MOVED) {
				bool hasMatch = boardControl.highlightWordMatches();
				boardControl.showMintButton(hasMatch);

				if (hasMatch) {
					hideLastBubble();
					if (letterMoved != null) {
						letterMoved.setLocked();
					}
					showBubble("Aha!\nNow you can mint 'EASY'", BubbleManager.Marker.MINT_BUTTON, BubbleManager.BubbleType.SMALL_ARROW_BM);
					curStep = TutorialStep.FIRST_WORD_FORMED;
				}
			}
			break;

		case TutorialStep.FIRST_WORD_FORMED:
			if (action == TutorialAction.MINT) {
				boardControl.removeWordMatches();

				hideLastBubble();
				curStep = TutorialStep.WORD_MINTED;
				// Clears the board so the closing tiles from showGoTiles start on an empty grid.
				boardControl.removeAllTiles();
				Invoke("nextMode", 0.6f);
			}
			break;
		}
	}

	public void nextAction() {
		action(TutorialAction.INC);
	}

	public void showBubble(string text, BubbleManager.Marker marker, BubbleManager.BubbleType type) {
		lastBubble = bubbleManager.attachBubble(text, marker, type);
	}

	public void showBubble(string text, GameObject parent, BubbleManager.BubbleType type) {
		lastBubble = bubbleManager.attachBubble(text, parent, type);
	}

	public void showNextButton() {
		nextButton.SetActive(true);
	}

	public void hideNextButton() {
		nextButton.SetActive(false);
	}

	/// <summary>
	/// The stage order is SINGLE_WORD, CONNECTED_WORDS, UNCOVER_WORD. Each switch resets curStep to
	/// EMPTY so the new handler's BEGIN case lays out its tiles. Finishing the last stage marks the
	/// tutorial complete, shows the closing tiles, and loads the next scene 1.5 s later.
	/// </summary>
	public void nextMode() {
		switch(tutorialMode) {
		case TutorialMode.SINGLE_WORD:
			this.tutorialMode = TutorialMode.CONNECTED_WORDS;
			curStep = TutorialStep.EMPTY;
			action(TutorialAction.BEGIN);
			break;
		case TutorialMode.CONNECTED_WORDS:
			this.tutorialMode = TutorialMode.UNCOVER_WORD;
			curStep = TutorialStep.EMPTY;
			action(TutorialAction.BEGIN);
			break;
		case TutorialMode.UNCOVER_WORD:
			hideLastBubble();
			Invoke("gotoNextScene", 1.5f);
			setTutorialComplete(true);
			showGoTiles(new string[]{"LETS", "PLAY"});
			break;
		}
	}

	private void showGoTiles(string[] goLines) {
		int startRow = 1;
		int startCol = 0;
		// Each line goes one row lower and one column further right: 'LETS' fills row 1 from
		// column 0, and 'PLAY' fills row 2 from column 1. Tiles appear 0.1 s apart within a line
		// and 0.6 s later per line, so the final 'Y' shows at 0.9 s, before the 1.5 s scene
		// change.
		for (int j = 0; j < goLines.Length; j++) {
			for (int i = 0; i < goLines[j].Length; i++) {
				TileControl tile = boardControl.placeTile(goLines[j].Substring(i, 1), startRow + j, startCol + i, goTilePrefab);
				tile.setLocked();
				tile.appear(0.1f * i + 0.6f * j);
			}
			startCol++;
		}
	}

	public void hideLastBubble() {
		if (lastBubble != null) {
			lastBubble.kill();
			lastBubble = null;
		}
	}

	/// <summary>
	/// A first play goes to the main scene in MOVES mode; otherwise the player returns to the title
	/// scene. Both scenes are loaded by the names held in playScene and titleScene.
	/// </summary>
	public void gotoNextScene() {
		if (isFirstTimePlay()) {
			DataManager.instance.config.playMode = BoardConfig.PlayMode.MOVES;
			Application.LoadLevel(playScene);
		} else {
			Application.LoadLevel(titleScene);
		}
	}

	public static bool isTutorialCompleted() {
		return PlayerPrefs.GetInt(KEY_TUTORIAL_COMPLETED, 0) == 1;
	}

	public void setTutorialComplete(bool complete) {
		// The stored flag is read before it is overwritten, so the log says "Late" only when the
		// tutorial had already been completed.
		Analytics.logTutorialStats("COMPLETION", isTutorialCompleted()? "Late": "Initial", 1);
		PlayerPrefs.SetInt(KEY_TUTORIAL_COMPLETED, complete ? 1: 0);		
	}

	public static bool isFirstTimePlay() {
		// The default is 1, so a player with no stored value counts as first-time until
		// updateFirstTimePlay runs.
		return PlayerPrefs.GetInt(KEY_FIRSTTIME_PLAY, 1) == 1;
	}

	/// <summary>
	/// Returns the value from before the flag is cleared, so after the first call every later call
	/// returns false.
	/// </summary>
	public static bool updateFirstTimePlay() {
		bool firstTime = isFirstTimePlay();
		print("First Time is " + firstTime);
		PlayerPrefs.SetInt(KEY_FIRSTTIME_PLAY, 0);
		return firstTime;
	}
}
