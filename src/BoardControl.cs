/*
 * Runs one round of a grid-based word game in Unity. It builds the slot grid, spawns letter tiles
 * and a preview queue, and turns pointer input into tile moves. After each move, it highlights
 * words formed in rows and columns. A mint step scores and removes the matched tiles. A round ends
 * when moves run out, time runs out, or the board fills with no match; the result is then saved to
 * persistent stats and the game-over display is shown. Delayed steps run through Invoke, so
 * spawning, game-over tiles and the end panel happen a fixed time after the move or event that
 * triggers them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BoardControl : MonoBehaviour {
    /// <summary>
    /// Collider tags checked on raycast hits: slot colliders accept picks and drops, and the
    /// preview collider reports a tap to the helper.
    /// </summary>
    const string TAG_SLOT = "Slot";
    const string TAG_PREVIEW = "Preview";

    public GameObject boardTop; // used to determine distance of tile from the board top
    public GameObject[] slotPrefabs;
    public GameObject tilePrefab; // tile prefab
    public GameObject gameOverTilePrefab;
    public GameObject previewSlot; // holder of the preview tile
    public GameObject previewTilePrefab; // preview tile prefab
    public GameObject highlightImage;
    public UnityEngine.UI.Text movesText; 
    public ScoreUp scoreUp;
    public SoundManager soundManager;
    public DialogControl dialogControl;
    public EncouragementControl encouragementControl;
    public TextFlashAnimator moveTextFlasher;
    public ScreenFader screenFader;
    public GameOverPanelControl gameOverPanel;
    public MyWordsControl myWordsControl;
    public Animator mintButtonAnimator;
    public SettingsButton settingButton;
    public PopupManager popupManager;
    public string[] gameOverLines;
    public int previewCount = 1;
    public float playTime = 120.0f; // for play time mode
    public int warningMoves = 10;
    public int warningTime = 10;
    public bool forceFirstTime = false;
    public bool forceGameOver = false;
    public string titleScene = "scene_title";

    /// <summary>
    /// Indexed [row, col]. A non-null entry is the tile currently sitting in that slot; updateGrid,
    /// attachTile and detachTile keep it in step with mActiveTiles.
    /// </summary>
    private TileControl[,] mTileGrid; // for keeping track of tile locations
    private SlotControl[,] mSlotGrid; // for keeping track of slot locations
    /// <summary>
    /// Queue of preview tiles. spawnTile consumes the first entry's letter, and spawnPreview
    /// appends a new one, so the player sees what spawns next.
    /// </summary>
    private List<TileControl> mNextTiles; // hold the next tiles to spawn
    private List<TileControl> mActiveTiles; // all tiles currently present on the board
    private WordEngine mEngine;
    private WordMatcher mMatcher;
    private GameState mGameState;
    private BoardState mBoardState;
    private BoardHelper boardHelper;
    private System.Random mRand;
    private int mNumStartTiles;
    private int mNumRows;
    private int mNumCols;
    /// <summary>
    /// Starts at rows*cols*2, so a 5x5 board gives 50 moves; mTotalMoves keeps that starting value
    /// for the banner check.
    /// </summary>
    private int mMovesLeft; // for move based play mode
    private int mMovesMade;
    private int mLastHiScore;
    private TileControl mSelectedTile; // currently selected tile
    private TileControl mLastSelectedTile;
    private SlotControl mTargetSlot; 
    /// <summary>
    /// Set by highlightWordMatches to whether any word is currently matched, and cleared after a
    /// mint removes the matched tiles.
    /// </summary>
    private bool mMatchedAlready;
    /// <summary>
    /// Collects every scored word across the round; gameOver hands it to local storage.
    /// </summary>
    private HashSet<string> mWordMatches; // contains all the new words
    /// <summary>
    /// Becomes true on the first tile pick and false when the app pauses, so the timed countdown
    /// only runs while the player is active.
    /// </summary>
    private bool mUserEngaged = false;
    /// <summary>
    /// Largest cluster already praised since the last mint; snapWords resets it, so the same
    /// cluster size is not praised twice in one cycle.
    /// </summary>
    private int mMaxClusterSize = 0;
    /// <summary>
    /// Running maximum cluster size for the round, passed to notifyMint.
    /// </summary>
    private int mMaxIntersections = 0;
    private bool bannerShown = false;
    private bool interstitialRequested = false;
    private TutorialControl tutorialControl;

    // Analytics variables
    private int mTotalMoves;
    private int mTotalTime;
    private int mSpawnCount;
    private GameOverReason mGameOverReason;

    // Tutorial variables
    private bool mFirstTime;
    private bool mFirstMatch;
    private bool mFirstMint;
    private bool mFirstGame;

    public enum GameState { READY, PLAYING, PAUSED, GAME_OVER };
    public enum BoardState { IDLE, PICKED };

    enum GameOverReason { NO_MOVES_LEFT, TIME_UP, BOARD_FILLED };

    void Awake() {
    }

	// Use this for initialization
	void Start () {
        print("Time is: " + Time.time);
        // Unity's int Range excludes its upper bound, so the seed lies in 100..9999 and tile
        // placement varies between rounds.
        mRand = new System.Random(UnityEngine.Random.Range(100, 10000));

        mFirstTime = TutorialControl.isFirstTimePlay() || forceFirstTime;
        // All three tutorial flags start equal to the first-time flag; each is cleared on its own
        // event (first match, first mint) so its analytics fire once.
        mFirstGame = mFirstMatch = mFirstMint = mFirstTime;

        mNumRows = DataManager.instance.config.rows;
        mNumCols = DataManager.instance.config.cols;

        mMovesLeft = mNumRows * mNumCols * 2;
        mTotalMoves = mMovesLeft;
        mTotalTime = (int)playTime;

        mSlotGrid = new SlotControl[mNumRows, mNumCols];
        mTileGrid = new TileControl[mNumRows, mNumCols];
        mNextTiles = new List<TileControl>();
        mActiveTiles = new List<TileControl>();
        mWordMatches = new HashSet<string>();

        mEngine = new FixedWordEngine();
        // The third argument is FLAG_FIRST_TIME in a first-time game and 0 otherwise.
        mEngine.init(mNumRows, mNumCols, mFirstTime ? WordEngine.FLAG_FIRST_TIME : 0, null);

        mMatcher = new WordMatcher(mNumRows, mNumCols);
        // The game stays READY until beginGame or beginTutorial runs, so Update ignores input and
        // the timer during the 0.3 s delay.
        setGameState(GameState.READY);
        setBoardState(BoardState.IDLE);

        // The number of tiles spawned at the start, and again whenever a mint clears the whole
        // board.
        mNumStartTiles = 2;

        buildSlotGrid(mNumRows, mNumCols);

        tutorialControl = GetComponent<TutorialControl>();

        // beginGame and beginTutorial run 0.3 s later through Invoke; boardHelper is fetched
        // below, before either of them can run.
        if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) {
            Invoke("beginGame", 0.3f);
        } else {
            Invoke("beginTutorial", 0.3f);
        }
        boardHelper = GetComponent<BoardHelper>();
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            print("ESC");
                // Escape quits the app until the tutorial is completed; after that it goes through
                // the exit confirmation in onBackPressed.
                if (!TutorialControl.isTutorialCompleted()) {
                    Application.Quit();
                } else {
                    onBackPressed();
                }
        }
        if (mGameState == GameState.PLAYING) { // only then allow taking input
            if (myWordsControl == null || !myWordsControl.isShown) { // backlog panel not shown
                if (settingButton == null || !settingButton.opened) { // settings not open
                    // The board state decides how the current pointer event is read: IDLE waits
                    // for a tile to be picked, and PICKED tracks a drop target until release.
                    switch (mBoardState) {
                        case BoardState.IDLE:
                            handleIdleAction();
                            break;
                        case BoardState.PICKED:
                            handlePickedAction();
                            break;
                    }
                    checkForPreviewTileTap();
                }
            }
        }
        // updateTime returns false once playTime has reached zero, which ends the round with
        // TIME_UP; it is only consulted in timed mode.
        if (mGameState == GameState.PLAYING && DataManager.instance.config.playMode == BoardConfig.PlayMode.TIMED && !updateTime()) {
            mGameOverReason = GameOverReason.TIME_UP;
            gameOver();
        }

        // Debug switch set in the inspector; it ends a running game on the next frame.
        if (mGameState == GameState.PLAYING && forceGameOver) {
            gameOver();
        }
    }

    void OnApplicationPause(bool paused) {
        if (paused) {
            // Clearing engagement pauses the timed countdown until the player picks a tile again.
            mUserEngaged = false;
            if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) {
            }
        }
    }

    public void beginGame() {
        if (TutorialControl.updateFirstTimePlay()) {
        }
        
        // Places the start tiles first, then queues one preview letter, so the engine sees the
        // placed tiles when it picks the preview.
        spawnTilesInitial();
        spawnPreview();

        if (movesText != null) {
            if (DataManager.instance.config.playMode == BoardConfig.PlayMode.MOVES) {
                movesText.text = mMovesLeft + " MOVES LEFT";
            } else {
                movesText.text = playTime + " SECONDS";
            }
        }

        setGameState(GameState.PLAYING);

        screenFader.reset();

        // analytics
        Analytics.logScreen("Play Screen");
    }

    public void beginTutorial() {
        tutorialControl.action(TutorialControl.TutorialAction.BEGIN);

        setGameState(GameState.PLAYING);

        screenFader.reset();
    }

    /// <summary>
    /// Runs every playing frame after the board handlers, so a tap on the preview tile is reported
    /// whatever the board state is.
    /// </summary>
    private void checkForPreviewTileTap() {
        if (Input.GetButtonDown("Fire1")) {
            var touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(touchPoint, Vector2.zero);
            if (hit) {
                if (hit.collider.tag.Equals(TAG_PREVIEW)) {
                    boardHelper.notifyPreviewTileTapped();
                }
            }
        }
    }

    /// <summary>
    /// Picks a tile on press. If the pointer is dragged onto another slot while held, or released
    /// with a tile picked, the board enters PICKED. This supports both drag-and-drop and
    /// tap-then-tap moves.
    /// </summary>
    private void handleIdleAction() {
        if (Input.GetButton("Fire1")) {
            var touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(touchPoint, Vector2.zero);
            if (hit) {
                if (hit.collider.tag.Equals(TAG_SLOT)) {
                    // Picking only happens on the frame the button goes down. Locked tiles and
                    // tiles not in the IDLE state (filtered by getAttachedTile) leave nothing
                    // selected.
                    if (Input.GetButtonDown("Fire1")) {
                        SlotControl slot = hit.collider.GetComponent<SlotControl>();
                        mSelectedTile = getAttachedTile(slot);
                        if (mSelectedTile != null && mSelectedTile.isLocked) {
                            mSelectedTile = null;
                        }
                        if (mSelectedTile != null) {
                            pickTile(mSelectedTile);
                        }
                    } else {
                        if (mSelectedTile != null) {
                            SlotControl targetSlot = hit.collider.GetComponent<SlotControl>();
                            // While the pointer stays on the picked tile's own slot, the state
                            // remains IDLE, so a plain tap is finished by the button-up branch
                            // below instead.
                            if (mSelectedTile.slot != targetSlot) { // this check is to allow idle tap action to go through
                                setBoardState(BoardState.PICKED);
                            }
                        }
                    }
                }
            }
        } else if (Input.GetButtonUp("Fire1")) {
            if (mSelectedTile != null) {
                setBoardState(BoardState.PICKED);
            }
        }
    }

    /// <summary>
    /// While the button is held, this tracks the hovered slot as the drop target. On release, it
    /// either commits the move or drops the tile back in place.
    /// </summary>
    private void handlePickedAction() {
        if (Input.GetButton("Fire1")) {
            var touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(touchPoint, Vector2.zero);
            if (hit) {
                if (hit.collider.tag.Equals(TAG_SLOT)) {
                    SlotControl slot = hit.collider.GetComponent<SlotControl>();
                    // Only empty slots are valid targets, so the tile's own slot and occupied
                    // slots clear the target and hide the highlight.
                    if (isValidTarget(slot)) {
                        mTargetSlot = slot;
                    } else {
                        mTargetSlot = null;
                    }
                    highlightSlot(mTargetSlot);
                } else {
                    mTargetSlot = null;
                }
            }
        } else if (Input.GetButtonUp("Fire1")) {
            // A successful move counts as made. Then, 0.6 s later, either the game ends for lack
            // of moves or the next tile spawns, and spawning triggers match detection.
            if (updateGrid()) {
                setBoardState(BoardState.IDLE);
                mMovesMade++;
                if (DataManager.instance.config.playMode == BoardConfig.PlayMode.MOVES && !updateMoves()) {
                    mGameOverReason = GameOverReason.NO_MOVES_LEFT;
                    Invoke("gameOver", 0.6f);
                } else {
                    Invoke("spawnTileAsync", 0.6f);
                }

            } else {
                // With no valid target, the tile is dropped back and no move is counted.
                dropTile(mSelectedTile);
                setBoardState(BoardState.IDLE);
            }
            // The matcher uses the last moved tile as its starting point in highlightWordMatches,
            // so it is kept after the selection is cleared.
            mLastSelectedTile = mSelectedTile;
            mSelectedTile = null;
            mTargetSlot = null;
            highlightSlot(null);
        }
    }

    private void highlightTile(TileControl tile, bool highlight) {
        tile.highlight(highlight);
    }

    private void pickTile(TileControl tile) {
        mUserEngaged = true;
        tile.pick();
        soundManager.playPickSound();
    }

    private void dropTile(TileControl tile) {
        tile.drop();
        soundManager.playDropSound();
    }

    /// <summary>
    /// Passing null hides the highlight. Otherwise the highlight image is re-parented to the slot
    /// and centred on it, with its z taken from the board's local position.
    /// </summary>
    private void highlightSlot(SlotControl slot) {
        if (highlightImage != null) {
            if (slot == null) { // turn highlight off
                highlightImage.GetComponent<Renderer>().enabled = false;
            } else { // move highlight to target slot
                    highlightImage.GetComponent<Renderer>().enabled = true;
                    highlightImage.transform.parent = slot.transform;
                    highlightImage.transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
            }
        }
    }

    private bool isValidTarget(SlotControl slot) {
        // The slot must exist and its grid cell must be empty. A tile's own slot is occupied, so
        // dropping a tile where it started is rejected.
        return (slot != null && mTileGrid[slot.row, slot.col] == null);
    }

    private bool updateGrid() {
        bool result = false;
        if (mSelectedTile != null) {
            if (isValidTarget(mTargetSlot)) {
                // The old cell is cleared before the new one is written, so the grid never holds
                // the same tile twice.
                mTileGrid[mSelectedTile.slot.row, mSelectedTile.slot.col] = null;
                mSelectedTile.moveTo(mTargetSlot);
                mTileGrid[mTargetSlot.row, mTargetSlot.col] = mSelectedTile;
                soundManager.playSlideSound();
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Outside the tutorial, this spends one move, refreshes the label, and warns once the count is
    /// at or below warningMoves. It returns false when no moves remain. In the tutorial, the count
    /// never drops, so this always returns true unless mMovesLeft is already zero.
    /// </summary>
    private bool updateMoves() {
        if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) { 
            // don't update moves during tutorial mode
            if (mMovesLeft > 0) {
                mMovesLeft--;
            }
            if (movesText != null) {
                movesText.text = mMovesLeft + " MOVES LEFT";
            }
            if (mMovesLeft <= warningMoves && moveTextFlasher != null) {
                moveTextFlasher.flash(true);
                soundManager.playWarningSound();
            }

            // The banner shows once exactly 10 moves have been spent; with 50 starting moves, that
            // is when 40 remain.
            if (mTotalMoves - mMovesLeft == 10) {
                AdsManager.instance.showBannerAd(true);
            }
        }
        // mMovesLeft is clamped at zero above, so reaching zero ends the round.
        return mMovesLeft != 0;
    }

    /// <summary>
    /// This returns false only when playTime has already reached zero or below. The clock only runs
    /// outside the tutorial, after the player has engaged, and while the encouragement, word-list
    /// and settings overlays are all closed.
    /// </summary>
    private bool updateTime() {
        if (playTime > 0.0f) {
            if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) {
                if (mUserEngaged && !encouragementControl.isShowing && !myWordsControl.isShown && !settingButton.opened) {
                    playTime -= Time.deltaTime;
                }
                int currentSeconds = (int)playTime;
                if (movesText != null) {
                    movesText.text = (int)playTime + " SECONDS";
                }
                // At or below warningTime, the flash and warning sound are triggered on every
                // frame this branch runs.
                if (playTime <= warningTime) {
                    moveTextFlasher.flash(true);
                    soundManager.playWarningSound();
                }

                // Elapsed whole seconds against the start time. For example, with 120 s and
                // playTime 109.6, currentSeconds is 109 and elapsed is 11, so the banner appears
                // once.
                int timeElapsed = mTotalTime - currentSeconds;
                if (timeElapsed >= 10 && !bannerShown) {
                    AdsManager.instance.showBannerAd(true);
                    bannerShown = true;
                }
            }
            return true;
        }
        return false;
    }

    private void updateScore(int score) {
        if (scoreUp != null) {
            scoreUp.setScore(score);
        }
    }

    /*
     * Should be called AFTER any change in grid state, except when tiles are mint
     */
    public bool highlightWordMatches() {
        // Rescans the whole grid and marks every row and column run of three or more tiles that
        // the matcher accepts. It then re-highlights the tiles, checks for bonuses, and reports
        // whether any word is matched.
        List<TileControl> tiles = new List<TileControl>();
        bool result = false;

        mMatcher.begin(mLastSelectedTile);

        foreach (TileControl tile in mActiveTiles) {
            // Clears the matched flags before the scan, so tiles that no longer form a word lose
            // their mark.
            tile.resetMatched();
        }

        // horizontal matches
        for (int i = 0; i < mNumRows; i++) {
            for (int j = 0; j < mNumCols; j++) {
                if (mTileGrid[i, j] != null) {
                    tiles.Clear();
                    // The inner loop collects a maximal run of adjacent tiles and leaves j on the
                    // blank cell or past the row's end. For example, in A B _ C D E, the run [A,B]
                    // is too short and skipped, and [C,D,E] goes to the matcher.
                    for (; j < mNumCols && mTileGrid[i, j] != null; j++) {
                        tiles.Add(mTileGrid[i, j]);
                    }
                    if (tiles.Count >= 3) {
                        if (mMatcher.match(tiles, WordMatcher.Direction.LEFT_RIGHT)) {
                            foreach (TileControl tile in tiles) {
                                tile.isMatched = true;
                            }
                            result = true;
                        }
                    }
                    
                    // Without this step back, the outer j++ would skip the cell just after the
                    // run; here that cell is the blank or out of range, so nothing is lost.
                    j--; // come back by 1, for loop will increment j
                }
            }
        }

        // vertical matches
        for (int j = 0; j < mNumCols; j++) {
            for (int i = 0; i < mNumRows; i++) {
                if (mTileGrid[i, j] != null) {
                    tiles.Clear();
                    for (; i < mNumRows && mTileGrid[i, j] != null; i++) {
                        tiles.Add(mTileGrid[i, j]);
                    }
                    if (tiles.Count >= 3) {
                        if (mMatcher.match(tiles, WordMatcher.Direction.TOP_BOTTOM)) {
                            foreach (TileControl tile in tiles) {
                                tile.isMatched = true;
                            }
                            result = true;
                        }
                    }
                    
                    i--; // come back by 1, for loop will increment i
                }
            }
        }


        // Tiles whose matched state is unchanged, and all unmatched tiles, are refreshed at once.
        // Tiles that have just become matched are left for the staggered loop below.
        foreach (TileControl tile in mActiveTiles) {
            if (tile.isMatched == tile.wasMatchedBefore || !tile.isMatched) {
                tile.highlightMatched();
            }
        }

        float delay = 0.0f;
        // Each letter of a new word lights 0.1 s after the previous one, with an extra 0.3 s
        // between words. Two three-letter words get delays of 0, 0.1 and 0.2, then 0.6, 0.7 and
        // 0.8.
        foreach (List<TileControl> matchedWord in mMatcher.getNewMatchedTiles()) {
            foreach (TileControl tile in matchedWord) {
                tile.highlightMatched(delay);
                delay += 0.1f;
            }
            delay += 0.3f;
        }
        

        int highestClusterSize = checkBonus();
        if (mMatcher.hasNewMatches()) {
            soundManager.playMatchSound();
            if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) {
                // The first word of a first-time player is logged to analytics only once, because
                // the flag is cleared here.
                if (mFirstMatch) {
                    mFirstMatch = false;
                    if (mMatcher.getMatchedWords().Count > 0) {
                        Analytics.logTutorialStats(mMatcher.getMatchedWords()[0].wordInfo.word, "First Word", (int)Time.timeSinceLevelLoad);
                        print("First Word: " + mMatcher.getMatchedWords()[0].wordInfo.word);
                    }
                }
                boardHelper.notifyWordsFormed(highestClusterSize);
            }
        }

        mMatchedAlready = result;
        return result;
    }

    /// <summary>
    /// Finds the largest cluster touched by a newly matched word and shows at most one
    /// encouragement. Full-row and full-column words take priority, and a cluster of four or more
    /// is praised only if it beats the largest cluster praised since the last mint.
    /// </summary>
    private int checkBonus() {
        int highestClusterSize = 0;
        foreach (List<TileControl> matched in mMatcher.getNewMatchedTiles()) {
            int clusterSize = mMatcher.getClusterSize(matched[0]);
            if (highestClusterSize < clusterSize) {
                highestClusterSize = clusterSize;
            }
        }

        switch (mMatcher.isNewFullLengthWord) {
            case WordMatcher.FullLengthMatch.COL:
                if (mMatcher.hasFullLengthRow) {
                    encouragementControl.showEncouragement(EncouragementControl.EncouragementType.DARN_GOOD, "Full row & column! You rock!");
                } else {
                    encouragementControl.showEncouragement(EncouragementControl.EncouragementType.GOOD_GOING, "Your word covered a full column!");
                }
                break;
            case WordMatcher.FullLengthMatch.ROW:
                if (mMatcher.hasFullLengthCol) {
                    encouragementControl.showEncouragement(EncouragementControl.EncouragementType.DARN_GOOD, "Full row & column! You rock!");
                } else {
                    encouragementControl.showEncouragement(EncouragementControl.EncouragementType.GOOD_GOING, "Your word covered a full row!");
                }
                break;
            default:
                if (highestClusterSize >= 4 && highestClusterSize > mMaxClusterSize) {
                    encouragementControl.showEncouragement(EncouragementControl.EncouragementType.GREAT_STUFF, highestClusterSize + " connected words. Yay!");
                    mMaxClusterSize = highestClusterSize;
                }
                break;
        }

        // The running maximum for the round, sent with notifyMint.
        if (mMaxIntersections < highestClusterSize) {
            mMaxIntersections = highestClusterSize;
        }

        return highestClusterSize;
    }



    /// <summary>
    /// Removes every tile flagged as matched and returns how many tiles remain on the board. The
    /// matched tiles are gathered first, because detachTile removes entries from mActiveTiles,
    /// which cannot be changed while it is being enumerated.
    /// </summary>
    public int removeWordMatches() {
        // transfer all tiles to remove to another list
        List<TileControl> tilesToRemove = new List<TileControl>();
        foreach (TileControl tile in mActiveTiles) {
            if (tile.isMatched) {
                tilesToRemove.Add(tile);
            }
        }

        // this is needed only to remove from the active tiles
        foreach (TileControl tile in tilesToRemove) {
            detachTile(tile);
            removeTile(tile);
        }

        mMatchedAlready = false;
        // The next match scan then starts with no reference tile until another move is made.
        mLastSelectedTile = null;
        return mActiveTiles.Count;
    }

    public void removeAllTiles() {
        // A copy is iterated for the same reason as in removeWordMatches, since detachTile shrinks
        // mActiveTiles.
        List<TileControl> tilesToRemove = new List<TileControl>(mActiveTiles);
        foreach (TileControl tile in tilesToRemove) {
            detachTile(tile);
            removeTile(tile);
        }
    }

    private bool isBoardFilled() {
        return mActiveTiles.Count == mNumRows * mNumCols;
    }

    private void scoreWords() {
        // The current matches are added to the round's word set before the engine scores them, and
        // the score display is updated to the engine's running total.
        mMatcher.fillMatches(mWordMatches);
        mEngine.scoreMatches(mMatcher);
        updateScore(mEngine.totalScore);
    }

    /* 
     * This game logic is a bit convoluted. There are a few rules here:
     * 1. If this is called during middle of a game, then the matches must be scored
     * 2. If the game is over, then the matches need not be scored
     */
    public void snapWords() {
        // Outside the tutorial, this scores and then removes the matched tiles, in that order, so
        // scoring still sees the matches. An emptied board is restocked with the start tiles. In
        // the tutorial, the mint is only passed on as a tutorial action.
        if (mGameState == GameState.PLAYING) {
            soundManager.playSnapSound();
            if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) {
                if (mFirstMint) {
                    mFirstMint = false;
                    if (mMatcher.getMatchedWords().Count > 0) {
                        Analytics.logTutorialStats(mMatcher.getMatchedWords()[0].wordInfo.word, "First Mint", mMatcher.getMatchedWords().Count);
                        print("First Mint: " + mMatcher.getMatchedWords()[0].wordInfo.word);
                    }
                }
                boardHelper.notifyMint(mMaxIntersections);
                scoreWords();
                if (removeWordMatches() == 0) {
                    spawnTilesInitial();
                }
            } else {
                tutorialControl.action(TutorialControl.TutorialAction.MINT);
            }
            // The board is rescanned after the mint, and the mint button stays visible only if
            // words still remain matched.
            if (!highlightWordMatches()) {
                showMintButton(false);
            }
        }
        // Resetting this lets the next cycle praise clusters of any size from four upward again.
        mMaxClusterSize = 0;
    }

    private void buildSlotGrid(int nRows, int nCols) {
        // The slot prefab is chosen by a board-size index from the row and column counts.
        GameObject prefab = slotPrefabs[BoardConfig.getBoardSize(mNumRows, mNumCols)];
        Vector3 slotHalfSize = prefab.GetComponent<Renderer>().bounds.extents;
        float slotWidth = slotHalfSize.x * 2;
        float slotHeight = slotHalfSize.y * 2;
        float boardWidth = slotWidth * nCols;
        float boardHeight = slotHeight * nRows;
        print(boardWidth + "," + boardHeight);

        float x, y;
        // The grid is centred horizontally on this object, and its top edge is aligned to
        // boardTop. For example, with slot width 1 and 5 columns, the first centre is at board x -
        // 2.5 + 0.5, so columns sit at offsets -2 to 2.
        x = transform.position.x - (boardWidth / 2) + slotHalfSize.x;
        y = boardTop.transform.position.y - slotHalfSize.y;
        for (int i = 0; i < nRows; i++) {
            for (int j = 0; j < nCols; j++) {
                GameObject obj = Instantiate(prefab, new Vector3(
                    x + slotWidth * j,
                    y - slotHeight * i,
                    0
                ), Quaternion.identity);
                SlotControl slot = obj.GetComponent<SlotControl>();
                slot.initialize(transform, i, j);
                mSlotGrid[i, j] = slot;
            }
        }
    }

    private TileControl makeTile(string letter) {
        return makeTile(letter, tilePrefab);
    }

    /// <summary>
    /// A null letter produces no tile and returns null; spawnTile relies on this to report a failed
    /// spawn.
    /// </summary>
    private TileControl makeTile(string letter, GameObject prefab) {
        TileControl tile = null;
        if (letter != null) {
            GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            tile = obj.GetComponent<TileControl>();
            tile.setLetter(new LetterInfo(letter));
            tile.soundManager = soundManager;
        }
        return tile;
    }

    private void removeTile(TileControl tile) {
        tile.kill();
    }

    private void spawnTileAsync() {
        if (mGameState == GameState.GAME_OVER) {
            return; // no need to spawn any tiles anytime
        }
        if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) {
            if (spawnTile()) {
                spawnPreview();
                bool highlighted = highlightWordMatches();
                showMintButton(highlighted);
                if (!highlighted && isBoardFilled()) {
                    mGameOverReason = GameOverReason.BOARD_FILLED;
                    gameOver();
                }
            } else {
                mGameOverReason = GameOverReason.BOARD_FILLED;
                gameOver();
            }
        } else {
            tutorialControl.action(TutorialControl.TutorialAction.TILE_MOVED);
        }
    }

    private void spawnTilesInitial() {
        for (int i = 0; i < mNumStartTiles; i++) {
            spawnTile();
        }
    }
    
    /// <summary>
    /// Uses the first queued preview letter and destroys that preview tile, or asks the engine when
    /// the queue is empty. It returns false if no tile was created or no cell was free.
    /// </summary>
    private bool spawnTile() {
        string letter = null;
        if (mNextTiles.Count > 0) {
            TileControl tile = mNextTiles[0];
            letter = tile.letterInfo.letter;
            mNextTiles.Remove(tile);
            removeTile(tile);
        } else {
            letter = mEngine.getNextLetter(mActiveTiles, mNextTiles);
        }
        TileControl newTile = makeTile(letter, tilePrefab);
        if (newTile != null) {
            return placeTile(newTile);
        }
        return false;
    }

    private void spawnPreview() {
        if (previewSlot != null) {
            // The engine receives both the board tiles and the queued previews when it chooses the
            // next letter.
            TileControl tile = makeTile(mEngine.getNextLetter(mActiveTiles, mNextTiles), previewTilePrefab);
            mNextTiles.Add(tile);
            tile.attach(previewSlot);
            tile.preview();
        }
    }

    public TileControl placeTile(string letter, int row, int col) {
        TileControl tile = makeTile(letter, tilePrefab);
        attachTile(tile, row, col);
        return tile;
    }

    public TileControl placeTile(string letter, int row, int col, GameObject prefab) {
        TileControl tile = makeTile(letter, prefab);
        attachTile(tile, row, col);
        return tile;
    }

    /// <summary>
    /// Placement runs in three stages. First it tries random cells with no orthogonal neighbour, up
    /// to rows*cols times. Then it tries random empty cells, up to twice that many times. Finally
    /// it scans the grid in order.
    /// </summary>
    private bool placeTile(TileControl tile) {
        bool placed = false;
        if (tile != null) {
            int row = mRand.Next(mNumRows);
            int col = mRand.Next(mNumCols);
            // A first-time player's first spawn goes to the middle row, column 1; on 5 rows, that
            // is row 2.
            if (mFirstTime && mSpawnCount == 0) {
                row = mNumRows/2;
                col = 1;
            }
            for (int i = 0; i < mNumRows * mNumCols; i++) {
                placed = canPlace(row, col);
                if (placed) {
                    attachTile(tile, row, col);
                    break;
                }
                row = mRand.Next(mNumRows);
                col = mRand.Next(mNumCols);
            }
            if (!placed) {
                for (int i = 0; i < mNumRows * mNumCols * 2; i++) {
                    if (mTileGrid[row, col] == null) {
                        attachTile(tile, row, col);
                        placed = true;
                        break;
                    }
                    row = mRand.Next(mNumRows);
                    col = mRand.Next(mNumCols);
                }
            }
            // Last resort scans row by row for any empty cell, so a tile is always placed while
            // one is free; the row loop stops too once the tile is attached.
            if (!placed) {
                for (row = 0; row < mNumRows && !placed; row++) {
                    for (col = 0; col < mNumCols; col++) {
                        if (mTileGrid[row, col] == null) {
                            attachTile(tile, row, col);
                            placed = true;
                            break;
                        }
                    }
                }
            }
            if (placed) {
                tile.appear();
                soundManager.playSpawnSound();
                mSpawnCount++;
            }
        }
        return placed;
    }

    /// <summary>
    /// A cell qualifies only if it is empty and none of its four orthogonal neighbours holds a
    /// tile. Neighbours outside the grid are ignored, so edge cells are checked against fewer
    /// cells.
    /// </summary>
    private bool canPlace(int row, int col) {
        int[] offsetRows = { -1, 0, 1, 0 };
        int[] offsetCols = { 0, -1, 0, 1 };
        bool result = true;
        if (mTileGrid[row, col] != null) {
            return false;
        }
        for (int i = 0; i < 4; i++) {
            int adjRow = row + offsetRows[i];
            int adjCol = col + offsetCols[i];
            if (adjRow >= 0 && adjCol >= 0 && adjRow < mNumRows && adjCol < mNumCols && mTileGrid[adjRow, adjCol] != null) {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Grid cell, active list and the tile's slot are updated together; detachTile reverses all
    /// three.
    /// </summary>
    private void attachTile(TileControl tile, int row, int col) {
        mTileGrid[row, col] = tile;
        mActiveTiles.Add(tile);
        tile.attach(mSlotGrid[row, col]);
    }

    private void detachTile(TileControl tile) {
        // A tile with no slot, such as a preview tile, is left unchanged.
        if (tile.slot != null) {
            mTileGrid[tile.slot.row, tile.slot.col] = null;
            mActiveTiles.Remove(tile);
            tile.detach();
        }
    }

    // Returns null if a tile is not associated with a slot
    private TileControl getAttachedTile(SlotControl slot) {
        TileControl result = null;
        if (slot != null) {
            TileControl tile = mTileGrid[slot.row, slot.col];
            // Only tiles in the IDLE state are returned, so getTile and picking ignore tiles in
            // any other state.
            if (tile != null && tile.state == TileControl.State.IDLE) {
                result = tile;
            }
        }
        return result;
    }

    private void setBoardState(BoardState boardState) {
        mBoardState = boardState;
    }

    public void setGameState(GameState gameState) {
        mGameState = gameState;
    }

    /// <summary>
    /// Guarded so it runs only once per round. Remaining words are highlighted and scored before
    /// all tiles are cleared. The game-over tiles appear after 1 s, and the end panel after 3 s,
    /// both through Invoke.
    /// </summary>
    private void gameOver() {
        if (mGameState != GameState.GAME_OVER) {
            setGameState(GameState.GAME_OVER);
            highlightSlot(null);
            highlightWordMatches();
            scoreWords();
            removeAllTiles();
            Invoke("showGameOverTiles", 1.0f);
            if (mSelectedTile != null) {
                mSelectedTile.drop();
            }
            moveTextFlasher.flash(false);
            soundManager.stopWarningSound();
            soundManager.playGameOverSound();

            updateStats();
            // Stores this round's score and keeps the returned value, then saves the round's words
            // before persisting.
            mLastHiScore = DataManager.instance.localProvider.updateScores(mNumRows, mNumCols, DataManager.instance.config.playMode, mEngine.totalScore);
            DataManager.instance.localProvider.updateMyWords(mWordMatches);
            DataManager.instance.localProvider.save();
            SocialControl.updateScore(mEngine.totalScore);
            SocialControl.updateAchievements();
            AdsManager.instance.showBannerAd(false);
            Invoke("showGameOverPanelAsync", 3.0f);
            boardHelper.notifyGameOver();
        }
    }

    private void updateStats() {
        DataManager.instance.localProvider.totalGamesPlayed++;
        DataManager.instance.localProvider.totalScore += mEngine.totalScore;
        DataManager.instance.localProvider.totalWordsFormed += mEngine.totalWords;
        DataManager.instance.localProvider.totalBonus += mEngine.bonusPoints;
        int boardSize = DataManager.instance.config.getBoardSize();
        // The best mint score is stored per board size and replaced only when this round beats it.
        if (DataManager.instance.localProvider.highestMint[boardSize] < mEngine.maxMintScore) {
            DataManager.instance.localProvider.highestMint[boardSize] = mEngine.maxMintScore;
        }
    }

    private void showGameOverTiles() {
        int row = 1, col = 0;
        for (int i = 0; i < gameOverLines.Length; i++) {
            for (int j = 0; j < gameOverLines[i].Length; j++) {
                TileControl tile = makeTile(gameOverLines[i].Substring(j, 1), gameOverTilePrefab);
                attachTile(tile, row + i, col + j);
                tile.appear(0.1f * j + 0.6f * i);                
            }
            col++;
        }
    }

    public void showGameOverPanelAsync() {
        showGameOverPanel();
    }

    public void showGameOverPanel() {
    }

    public void toggleMyWords() {
        // The word list toggles only during play, which also keeps board input paused while the
        // list is shown.
        if (mGameState == GameState.PLAYING) {
            myWordsControl.toggle();
            soundManager.playUISlideSound();
            Analytics.logUIAction("Words Minted", "Click");
        }
    }

    public void showMintButton(bool show) {
        mintButtonAnimator.SetBool("Show", show);
    }

    public void restartGame() {
        if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) {
            AdsManager.instance.showInterstitialAd("REPLAY");
        }

        // Reloading the current scene resets every field through Start; outside the tutorial, an
        // interstitial is requested first.
        Application.LoadLevel (Application.loadedLevel);
    }

    public void onBackPressed() {
        if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) {
            // Outside the tutorial, exiting needs confirmation through a popup; in the tutorial,
            // the title screen loads at once.
            popupManager.getPopup().show("Do you really want to exit?", "YES", "NO", delegate (bool yes) {
                onExitPopupAction(yes);
            });
        } else {
            gotoTitleScreen();
        }
    }

    public void onHomePressed() {
        gotoTitleScreen();
    }

    public void onExitPopupAction(bool exit) {
        if (exit) {
            gotoTitleScreen();
        }
    }

    public void gotoTitleScreen() {
        // Outside the tutorial, ads and notifications are handled and local data is saved before
        // the title scene loads.
        if (tutorialControl.tutorialMode == TutorialControl.TutorialMode.OFF) {
            AdsManager.instance.showInterstitialAd("TITLE");
            AdsManager.instance.showBannerAd(false);
            DataManager.instance.localProvider.save();
            boardHelper.notifyExit();
        }
        Application.LoadLevel(titleScene);
    }

    public SlotControl getSlot(int r, int c) {
        return mSlotGrid[r, c];
    }

    public TileControl getTile(int r, int c) {
        // Returns null for an empty slot or for a tile that is not IDLE.
        return getAttachedTile(mSlotGrid[r, c]);
    }

    public int getScore() {
        return mEngine.totalScore;
    }
}
